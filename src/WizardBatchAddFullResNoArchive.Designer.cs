namespace SOLRINOR {
	partial class WizardBatchAddFullResNoArchive {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardBatchAddFullResNoArchive));
            this.panelWizard = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.radioButtonNoDerivative = new System.Windows.Forms.RadioButton();
            this.radioButtonYesDerivative = new System.Windows.Forms.RadioButton();
            this.buttonImageOptions = new System.Windows.Forms.Button();
            this.panelWizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWizard
            // 
            resources.ApplyResources(this.panelWizard, "panelWizard");
            this.panelWizard.BackColor = System.Drawing.Color.White;
            this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWizard.Controls.Add(this.label1);
            this.panelWizard.Controls.Add(this.labelInstructions);
            this.panelWizard.Controls.Add(this.radioButtonNoDerivative);
            this.panelWizard.Controls.Add(this.radioButtonYesDerivative);
            this.panelWizard.Name = "panelWizard";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // radioButtonNoDerivative
            // 
            resources.ApplyResources(this.radioButtonNoDerivative, "radioButtonNoDerivative");
            this.radioButtonNoDerivative.Name = "radioButtonNoDerivative";
            this.radioButtonNoDerivative.UseVisualStyleBackColor = true;
            // 
            // radioButtonYesDerivative
            // 
            resources.ApplyResources(this.radioButtonYesDerivative, "radioButtonYesDerivative");
            this.radioButtonYesDerivative.Checked = true;
            this.radioButtonYesDerivative.Name = "radioButtonYesDerivative";
            this.radioButtonYesDerivative.TabStop = true;
            this.radioButtonYesDerivative.UseVisualStyleBackColor = true;
            // 
            // buttonImageOptions
            // 
            resources.ApplyResources(this.buttonImageOptions, "buttonImageOptions");
            this.buttonImageOptions.Name = "buttonImageOptions";
            this.buttonImageOptions.UseVisualStyleBackColor = true;
            this.buttonImageOptions.Click += new System.EventHandler(this.buttonImageOptions_Click);
            // 
            // WizardBatchAddFullResNoArchive
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonImageOptions);
            this.Controls.Add(this.panelWizard);
            this.Name = "WizardBatchAddFullResNoArchive";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
            this.Load += new System.EventHandler(this.WizardBatchAddFullResNoArchive_Load);
            this.Controls.SetChildIndex(this.panelWizard, 0);
            this.Controls.SetChildIndex(this.buttonImageOptions, 0);
            this.panelWizard.ResumeLayout(false);
            this.panelWizard.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Panel panelWizard;
		private System.Windows.Forms.RadioButton radioButtonNoDerivative;
		private System.Windows.Forms.RadioButton radioButtonYesDerivative;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Button buttonImageOptions;
        private System.Windows.Forms.Label label1;
	}
}
