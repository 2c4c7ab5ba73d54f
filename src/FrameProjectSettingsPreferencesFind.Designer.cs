namespace SOLRINOR
{
    partial class FrameProjectSettingsPreferencesFind
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsPreferencesFind));
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.groupBoxResultsDisplay = new System.Windows.Forms.GroupBox();
            this.labelInstructionsResultsDisplay3 = new System.Windows.Forms.Label();
            this.labelInstructionsResultsDisplay2 = new System.Windows.Forms.Label();
            this.linkLabelResultsDisplayColumns = new System.Windows.Forms.LinkLabel();
            this.checkBoxGetSuggestions = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayThumbnail = new System.Windows.Forms.CheckBox();
            this.labelInstructionsResultsDisplay1 = new System.Windows.Forms.Label();
            this.groupBoxResultsDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // groupBoxResultsDisplay
            // 
            resources.ApplyResources(this.groupBoxResultsDisplay, "groupBoxResultsDisplay");
            this.groupBoxResultsDisplay.Controls.Add(this.labelInstructionsResultsDisplay3);
            this.groupBoxResultsDisplay.Controls.Add(this.labelInstructionsResultsDisplay2);
            this.groupBoxResultsDisplay.Controls.Add(this.linkLabelResultsDisplayColumns);
            this.groupBoxResultsDisplay.Controls.Add(this.checkBoxGetSuggestions);
            this.groupBoxResultsDisplay.Controls.Add(this.checkBoxDisplayThumbnail);
            this.groupBoxResultsDisplay.Controls.Add(this.labelInstructionsResultsDisplay1);
            this.groupBoxResultsDisplay.Name = "groupBoxResultsDisplay";
            this.groupBoxResultsDisplay.TabStop = false;
            // 
            // labelInstructionsResultsDisplay3
            // 
            resources.ApplyResources(this.labelInstructionsResultsDisplay3, "labelInstructionsResultsDisplay3");
            this.labelInstructionsResultsDisplay3.Name = "labelInstructionsResultsDisplay3";
            // 
            // labelInstructionsResultsDisplay2
            // 
            resources.ApplyResources(this.labelInstructionsResultsDisplay2, "labelInstructionsResultsDisplay2");
            this.labelInstructionsResultsDisplay2.Name = "labelInstructionsResultsDisplay2";
            // 
            // linkLabelResultsDisplayColumns
            // 
            resources.ApplyResources(this.linkLabelResultsDisplayColumns, "linkLabelResultsDisplayColumns");
            this.linkLabelResultsDisplayColumns.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelResultsDisplayColumns.Name = "linkLabelResultsDisplayColumns";
            this.linkLabelResultsDisplayColumns.TabStop = true;
            this.linkLabelResultsDisplayColumns.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelResultsDisplayColumns_LinkClicked);
            // 
            // checkBoxGetSuggestions
            // 
            resources.ApplyResources(this.checkBoxGetSuggestions, "checkBoxGetSuggestions");
            this.checkBoxGetSuggestions.Name = "checkBoxGetSuggestions";
            this.checkBoxGetSuggestions.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayThumbnail
            // 
            resources.ApplyResources(this.checkBoxDisplayThumbnail, "checkBoxDisplayThumbnail");
            this.checkBoxDisplayThumbnail.Name = "checkBoxDisplayThumbnail";
            this.checkBoxDisplayThumbnail.UseVisualStyleBackColor = true;
            // 
            // labelInstructionsResultsDisplay1
            // 
            resources.ApplyResources(this.labelInstructionsResultsDisplay1, "labelInstructionsResultsDisplay1");
            this.labelInstructionsResultsDisplay1.Name = "labelInstructionsResultsDisplay1";
            // 
            // FrameProjectSettingsPreferencesFind
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxResultsDisplay);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelTitle);
            this.Name = "FrameProjectSettingsPreferencesFind";
            this.Load += new System.EventHandler(this.FrameProjectSettingsPreferencesFind_Load);
            this.groupBoxResultsDisplay.ResumeLayout(false);
            this.groupBoxResultsDisplay.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.GroupBox groupBoxResultsDisplay;
        private System.Windows.Forms.Label labelInstructionsResultsDisplay3;
        private System.Windows.Forms.Label labelInstructionsResultsDisplay2;
        private System.Windows.Forms.LinkLabel linkLabelResultsDisplayColumns;
        private System.Windows.Forms.CheckBox checkBoxGetSuggestions;
        private System.Windows.Forms.CheckBox checkBoxDisplayThumbnail;
        private System.Windows.Forms.Label labelInstructionsResultsDisplay1;
    }
}
