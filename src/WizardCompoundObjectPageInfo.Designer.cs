namespace SOLRINOR {
	partial class WizardCompoundObjectPageInfo {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardCompoundObjectPageInfo));
            this.panelWizard = new System.Windows.Forms.Panel();
            this.groupBoxPrintPDF = new System.Windows.Forms.GroupBox();
            this.checkBoxCreatePDF = new System.Windows.Forms.CheckBox();
            this.groupBoxPageNaming = new System.Windows.Forms.GroupBox();
            this.labelPageStart = new System.Windows.Forms.Label();
            this.textBoxPageStart = new System.Windows.Forms.TextBox();
            this.textBoxPageName = new System.Windows.Forms.TextBox();
            this.checkBoxIgnorePrefix = new System.Windows.Forms.CheckBox();
            this.radioButtonTitleDelimited = new System.Windows.Forms.RadioButton();
            this.radioButtonPageSequence = new System.Windows.Forms.RadioButton();
            this.radioButtonTitlesFileNames = new System.Windows.Forms.RadioButton();
            this.labelPageName = new System.Windows.Forms.Label();
            this.groupBoxTranscript = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelDirName = new System.Windows.Forms.Label();
            this.textBoxTrancriptDirectoryName = new System.Windows.Forms.TextBox();
            this.radioButtonNoTranscripts = new System.Windows.Forms.RadioButton();
            this.radioButtonOCR = new System.Windows.Forms.RadioButton();
            this.radioButtonTranscripts = new System.Windows.Forms.RadioButton();
            this.panelWizard.SuspendLayout();
            this.groupBoxPrintPDF.SuspendLayout();
            this.groupBoxPageNaming.SuspendLayout();
            this.groupBoxTranscript.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWizard
            // 
            resources.ApplyResources(this.panelWizard, "panelWizard");
            this.panelWizard.BackColor = System.Drawing.Color.White;
            this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWizard.Controls.Add(this.groupBoxPrintPDF);
            this.panelWizard.Controls.Add(this.groupBoxPageNaming);
            this.panelWizard.Controls.Add(this.groupBoxTranscript);
            this.panelWizard.Name = "panelWizard";
            // 
            // groupBoxPrintPDF
            // 
            resources.ApplyResources(this.groupBoxPrintPDF, "groupBoxPrintPDF");
            this.groupBoxPrintPDF.Controls.Add(this.checkBoxCreatePDF);
            this.groupBoxPrintPDF.Name = "groupBoxPrintPDF";
            this.groupBoxPrintPDF.TabStop = false;
            // 
            // checkBoxCreatePDF
            // 
            resources.ApplyResources(this.checkBoxCreatePDF, "checkBoxCreatePDF");
            this.checkBoxCreatePDF.Checked = true;
            this.checkBoxCreatePDF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCreatePDF.Name = "checkBoxCreatePDF";
            this.checkBoxCreatePDF.UseVisualStyleBackColor = true;
            // 
            // groupBoxPageNaming
            // 
            resources.ApplyResources(this.groupBoxPageNaming, "groupBoxPageNaming");
            this.groupBoxPageNaming.Controls.Add(this.labelPageStart);
            this.groupBoxPageNaming.Controls.Add(this.textBoxPageStart);
            this.groupBoxPageNaming.Controls.Add(this.textBoxPageName);
            this.groupBoxPageNaming.Controls.Add(this.checkBoxIgnorePrefix);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonTitleDelimited);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonPageSequence);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonTitlesFileNames);
            this.groupBoxPageNaming.Controls.Add(this.labelPageName);
            this.groupBoxPageNaming.Name = "groupBoxPageNaming";
            this.groupBoxPageNaming.TabStop = false;
            // 
            // labelPageStart
            // 
            resources.ApplyResources(this.labelPageStart, "labelPageStart");
            this.labelPageStart.Name = "labelPageStart";
            // 
            // textBoxPageStart
            // 
            resources.ApplyResources(this.textBoxPageStart, "textBoxPageStart");
            this.textBoxPageStart.Name = "textBoxPageStart";
            // 
            // textBoxPageName
            // 
            resources.ApplyResources(this.textBoxPageName, "textBoxPageName");
            this.textBoxPageName.Name = "textBoxPageName";
            // 
            // checkBoxIgnorePrefix
            // 
            resources.ApplyResources(this.checkBoxIgnorePrefix, "checkBoxIgnorePrefix");
            this.checkBoxIgnorePrefix.Name = "checkBoxIgnorePrefix";
            this.checkBoxIgnorePrefix.UseVisualStyleBackColor = true;
            // 
            // radioButtonTitleDelimited
            // 
            resources.ApplyResources(this.radioButtonTitleDelimited, "radioButtonTitleDelimited");
            this.radioButtonTitleDelimited.Name = "radioButtonTitleDelimited";
            this.radioButtonTitleDelimited.TabStop = true;
            this.radioButtonTitleDelimited.UseVisualStyleBackColor = true;
            this.radioButtonTitleDelimited.CheckedChanged += new System.EventHandler(this.radioButtonTitleDelimited_CheckedChanged);
            // 
            // radioButtonPageSequence
            // 
            resources.ApplyResources(this.radioButtonPageSequence, "radioButtonPageSequence");
            this.radioButtonPageSequence.Name = "radioButtonPageSequence";
            this.radioButtonPageSequence.TabStop = true;
            this.radioButtonPageSequence.UseVisualStyleBackColor = true;
            this.radioButtonPageSequence.CheckedChanged += new System.EventHandler(this.radioButtonPageSequence_CheckedChanged);
            // 
            // radioButtonTitlesFileNames
            // 
            resources.ApplyResources(this.radioButtonTitlesFileNames, "radioButtonTitlesFileNames");
            this.radioButtonTitlesFileNames.Name = "radioButtonTitlesFileNames";
            this.radioButtonTitlesFileNames.TabStop = true;
            this.radioButtonTitlesFileNames.UseVisualStyleBackColor = true;
            this.radioButtonTitlesFileNames.CheckedChanged += new System.EventHandler(this.radioButtonTitlesFileNames_CheckedChanged);
            // 
            // labelPageName
            // 
            resources.ApplyResources(this.labelPageName, "labelPageName");
            this.labelPageName.Name = "labelPageName";
            // 
            // groupBoxTranscript
            // 
            resources.ApplyResources(this.groupBoxTranscript, "groupBoxTranscript");
            this.groupBoxTranscript.Controls.Add(this.buttonBrowse);
            this.groupBoxTranscript.Controls.Add(this.labelDirName);
            this.groupBoxTranscript.Controls.Add(this.textBoxTrancriptDirectoryName);
            this.groupBoxTranscript.Controls.Add(this.radioButtonNoTranscripts);
            this.groupBoxTranscript.Controls.Add(this.radioButtonOCR);
            this.groupBoxTranscript.Controls.Add(this.radioButtonTranscripts);
            this.groupBoxTranscript.Name = "groupBoxTranscript";
            this.groupBoxTranscript.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelDirName
            // 
            resources.ApplyResources(this.labelDirName, "labelDirName");
            this.labelDirName.Name = "labelDirName";
            // 
            // textBoxTrancriptDirectoryName
            // 
            resources.ApplyResources(this.textBoxTrancriptDirectoryName, "textBoxTrancriptDirectoryName");
            this.textBoxTrancriptDirectoryName.Name = "textBoxTrancriptDirectoryName";
            // 
            // radioButtonNoTranscripts
            // 
            resources.ApplyResources(this.radioButtonNoTranscripts, "radioButtonNoTranscripts");
            this.radioButtonNoTranscripts.Name = "radioButtonNoTranscripts";
            this.radioButtonNoTranscripts.TabStop = true;
            this.radioButtonNoTranscripts.UseVisualStyleBackColor = true;
            this.radioButtonNoTranscripts.CheckedChanged += new System.EventHandler(this.radioButtonNoTranscripts_CheckedChanged);
            // 
            // radioButtonOCR
            // 
            resources.ApplyResources(this.radioButtonOCR, "radioButtonOCR");
            this.radioButtonOCR.Name = "radioButtonOCR";
            this.radioButtonOCR.TabStop = true;
            this.radioButtonOCR.UseVisualStyleBackColor = true;
            this.radioButtonOCR.CheckedChanged += new System.EventHandler(this.radioButtonOCR_CheckedChanged);
            // 
            // radioButtonTranscripts
            // 
            resources.ApplyResources(this.radioButtonTranscripts, "radioButtonTranscripts");
            this.radioButtonTranscripts.Name = "radioButtonTranscripts";
            this.radioButtonTranscripts.TabStop = true;
            this.radioButtonTranscripts.UseVisualStyleBackColor = true;
            this.radioButtonTranscripts.CheckedChanged += new System.EventHandler(this.radioButtonTranscripts_CheckedChanged);
            // 
            // WizardCompoundObjectPageInfo
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelWizard);
            this.Name = "WizardCompoundObjectPageInfo";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
            this.Load += new System.EventHandler(this.WizardCompoundObjectPageInfo_Load);
            this.Controls.SetChildIndex(this.panelWizard, 0);
            this.panelWizard.ResumeLayout(false);
            this.groupBoxPrintPDF.ResumeLayout(false);
            this.groupBoxPrintPDF.PerformLayout();
            this.groupBoxPageNaming.ResumeLayout(false);
            this.groupBoxPageNaming.PerformLayout();
            this.groupBoxTranscript.ResumeLayout(false);
            this.groupBoxTranscript.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.GroupBox groupBoxPrintPDF;
        private System.Windows.Forms.CheckBox checkBoxCreatePDF;
        private System.Windows.Forms.GroupBox groupBoxPageNaming;
        private System.Windows.Forms.Label labelPageStart;
        private System.Windows.Forms.TextBox textBoxPageStart;
        private System.Windows.Forms.TextBox textBoxPageName;
        private System.Windows.Forms.CheckBox checkBoxIgnorePrefix;
        private System.Windows.Forms.RadioButton radioButtonTitleDelimited;
        private System.Windows.Forms.RadioButton radioButtonPageSequence;
        private System.Windows.Forms.RadioButton radioButtonTitlesFileNames;
        private System.Windows.Forms.Label labelPageName;
        private System.Windows.Forms.GroupBox groupBoxTranscript;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelDirName;
        private System.Windows.Forms.TextBox textBoxTrancriptDirectoryName;
        private System.Windows.Forms.RadioButton radioButtonNoTranscripts;
        private System.Windows.Forms.RadioButton radioButtonOCR;
        private System.Windows.Forms.RadioButton radioButtonTranscripts;
	}
}
