namespace SOLRINOR {
	partial class WizardCompoundObjectSelectDirectory {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardCompoundObjectSelectDirectory));
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.panelWizard = new System.Windows.Forms.Panel();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelDirectoryName = new System.Windows.Forms.Label();
            this.textBoxDirectory = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.panelWizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWizard
            // 
            resources.ApplyResources(this.panelWizard, "panelWizard");
            this.panelWizard.BackColor = System.Drawing.Color.White;
            this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWizard.Controls.Add(this.labelInstructions);
            this.panelWizard.Controls.Add(this.labelDirectoryName);
            this.panelWizard.Controls.Add(this.textBoxDirectory);
            this.panelWizard.Controls.Add(this.buttonBrowse);
            this.panelWizard.Name = "panelWizard";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelDirectoryName
            // 
            resources.ApplyResources(this.labelDirectoryName, "labelDirectoryName");
            this.labelDirectoryName.Name = "labelDirectoryName";
            // 
            // textBoxDirectory
            // 
            resources.ApplyResources(this.textBoxDirectory, "textBoxDirectory");
            this.textBoxDirectory.Name = "textBoxDirectory";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click_1);
            // 
            // WizardCompoundObjectSelectDirectory
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelWizard);
            this.Name = "WizardCompoundObjectSelectDirectory";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
            this.Load += new System.EventHandler(this.WizardCompoundObjectSelectDirectory_Load);
            this.Controls.SetChildIndex(this.panelWizard, 0);
            this.panelWizard.ResumeLayout(false);
            this.panelWizard.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelDirectoryName;
        private System.Windows.Forms.TextBox textBoxDirectory;
        private System.Windows.Forms.Button buttonBrowse;
	}
}
