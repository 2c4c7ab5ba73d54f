namespace SOLRINOR
{
    partial class WizardBatchAddFullResArchive
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogDisplayDirectory;
        private System.Windows.Forms.Panel panelFullResolutionSettings;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.RadioButton radioButtonYes;
        private System.Windows.Forms.RadioButton radioButtonNo;
        private System.Windows.Forms.GroupBox groupBoxDisplayImage;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxDisplayDirectory;
        private System.Windows.Forms.Label labelInstructions2;
        private System.Windows.Forms.Label labelDirectoryName;
        private System.Windows.Forms.RadioButton radioButtonDisplay;
        private System.Windows.Forms.RadioButton radioButtonAuto;
        private System.Windows.Forms.Label labelInstructions3;
        private System.Windows.Forms.Button buttonImageOptions;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardBatchAddFullResArchive));
            this.folderBrowserDialogDisplayDirectory = new System.Windows.Forms.FolderBrowserDialog();
            this.panelFullResolutionSettings = new System.Windows.Forms.Panel();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.radioButtonYes = new System.Windows.Forms.RadioButton();
            this.radioButtonNo = new System.Windows.Forms.RadioButton();
            this.groupBoxDisplayImage = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxDisplayDirectory = new System.Windows.Forms.TextBox();
            this.labelInstructions2 = new System.Windows.Forms.Label();
            this.labelDirectoryName = new System.Windows.Forms.Label();
            this.radioButtonDisplay = new System.Windows.Forms.RadioButton();
            this.radioButtonAuto = new System.Windows.Forms.RadioButton();
            this.labelInstructions3 = new System.Windows.Forms.Label();
            this.buttonImageOptions = new System.Windows.Forms.Button();
            this.panelFullResolutionSettings.SuspendLayout();
            this.groupBoxDisplayImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFullResolutionSettings
            // 
            resources.ApplyResources(this.panelFullResolutionSettings, "panelFullResolutionSettings");
            this.panelFullResolutionSettings.BackColor = System.Drawing.Color.White;
            this.panelFullResolutionSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFullResolutionSettings.Controls.Add(this.labelInstructions);
            this.panelFullResolutionSettings.Controls.Add(this.radioButtonYes);
            this.panelFullResolutionSettings.Controls.Add(this.radioButtonNo);
            this.panelFullResolutionSettings.Controls.Add(this.groupBoxDisplayImage);
            this.panelFullResolutionSettings.Controls.Add(this.labelInstructions3);
            this.panelFullResolutionSettings.Name = "panelFullResolutionSettings";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // radioButtonYes
            // 
            resources.ApplyResources(this.radioButtonYes, "radioButtonYes");
            this.radioButtonYes.Name = "radioButtonYes";
            this.radioButtonYes.TabStop = true;
            this.radioButtonYes.UseVisualStyleBackColor = true;
            this.radioButtonYes.CheckedChanged += new System.EventHandler(this.radioButtonYes_CheckedChanged);
            // 
            // radioButtonNo
            // 
            resources.ApplyResources(this.radioButtonNo, "radioButtonNo");
            this.radioButtonNo.Name = "radioButtonNo";
            this.radioButtonNo.TabStop = true;
            this.radioButtonNo.UseVisualStyleBackColor = true;
            this.radioButtonNo.CheckedChanged += new System.EventHandler(this.radioButtonNo_CheckedChanged);
            // 
            // groupBoxDisplayImage
            // 
            resources.ApplyResources(this.groupBoxDisplayImage, "groupBoxDisplayImage");
            this.groupBoxDisplayImage.Controls.Add(this.buttonBrowse);
            this.groupBoxDisplayImage.Controls.Add(this.textBoxDisplayDirectory);
            this.groupBoxDisplayImage.Controls.Add(this.labelInstructions2);
            this.groupBoxDisplayImage.Controls.Add(this.labelDirectoryName);
            this.groupBoxDisplayImage.Controls.Add(this.radioButtonDisplay);
            this.groupBoxDisplayImage.Controls.Add(this.radioButtonAuto);
            this.groupBoxDisplayImage.Name = "groupBoxDisplayImage";
            this.groupBoxDisplayImage.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click_1);
            // 
            // textBoxDisplayDirectory
            // 
            resources.ApplyResources(this.textBoxDisplayDirectory, "textBoxDisplayDirectory");
            this.textBoxDisplayDirectory.Name = "textBoxDisplayDirectory";
            // 
            // labelInstructions2
            // 
            resources.ApplyResources(this.labelInstructions2, "labelInstructions2");
            this.labelInstructions2.Name = "labelInstructions2";
            // 
            // labelDirectoryName
            // 
            resources.ApplyResources(this.labelDirectoryName, "labelDirectoryName");
            this.labelDirectoryName.Name = "labelDirectoryName";
            // 
            // radioButtonDisplay
            // 
            resources.ApplyResources(this.radioButtonDisplay, "radioButtonDisplay");
            this.radioButtonDisplay.Name = "radioButtonDisplay";
            this.radioButtonDisplay.TabStop = true;
            this.radioButtonDisplay.UseVisualStyleBackColor = true;
            this.radioButtonDisplay.CheckedChanged += new System.EventHandler(this.radioButtonDisplay_CheckedChanged);
            // 
            // radioButtonAuto
            // 
            resources.ApplyResources(this.radioButtonAuto, "radioButtonAuto");
            this.radioButtonAuto.Name = "radioButtonAuto";
            this.radioButtonAuto.TabStop = true;
            this.radioButtonAuto.UseVisualStyleBackColor = true;
            this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.radioButtonAuto_CheckedChanged);
            // 
            // labelInstructions3
            // 
            resources.ApplyResources(this.labelInstructions3, "labelInstructions3");
            this.labelInstructions3.Name = "labelInstructions3";
            // 
            // buttonImageOptions
            // 
            resources.ApplyResources(this.buttonImageOptions, "buttonImageOptions");
            this.buttonImageOptions.Name = "buttonImageOptions";
            this.buttonImageOptions.UseVisualStyleBackColor = true;
            this.buttonImageOptions.Click += new System.EventHandler(this.buttonImageOptions_Click);
            // 
            // WizardBatchAddFullResArchive
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonImageOptions);
            this.Controls.Add(this.panelFullResolutionSettings);
            this.Name = "WizardBatchAddFullResArchive";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
            this.Load += new System.EventHandler(this.WizardBatchAddFullRes_Load);
            this.Controls.SetChildIndex(this.panelFullResolutionSettings, 0);
            this.Controls.SetChildIndex(this.buttonImageOptions, 0);
            this.panelFullResolutionSettings.ResumeLayout(false);
            this.panelFullResolutionSettings.PerformLayout();
            this.groupBoxDisplayImage.ResumeLayout(false);
            this.groupBoxDisplayImage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
