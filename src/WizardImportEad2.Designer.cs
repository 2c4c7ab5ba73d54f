namespace SOLRINOR
{
    partial class WizardImportEad2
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardImportEad2));
            this.panelWizard = new System.Windows.Forms.Panel();
            this.panelMetadataMap = new System.Windows.Forms.Panel();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.panelWizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWizard
            // 
            resources.ApplyResources(this.panelWizard, "panelWizard");
            this.panelWizard.BackColor = System.Drawing.Color.White;
            this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWizard.Controls.Add(this.panelMetadataMap);
            this.panelWizard.Controls.Add(this.labelInstructions);
            this.panelWizard.Name = "panelWizard";
            // 
            // panelMetadataMap
            // 
            resources.ApplyResources(this.panelMetadataMap, "panelMetadataMap");
            this.panelMetadataMap.Name = "panelMetadataMap";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // WizardImportEad2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelWizard);
            this.Name = "WizardImportEad2";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = WizardTemplate.WizardResultType.Cancel;
            this.Controls.SetChildIndex(this.panelWizard, 0);
            this.panelWizard.ResumeLayout(false);
            this.panelWizard.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.Panel panelMetadataMap;
        private System.Windows.Forms.Label labelInstructions;
    }
}
