namespace SOLRINOR
{
    partial class WizardCompoundObjectPageInfoDirectoryStructure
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
            this.buttonChange = new System.Windows.Forms.Button();
            this.labelTranscriptDirectory = new System.Windows.Forms.Label();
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
            this.panelWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelWizard.BackColor = System.Drawing.Color.White;
            this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWizard.Controls.Add(this.groupBoxPrintPDF);
            this.panelWizard.Controls.Add(this.groupBoxPageNaming);
            this.panelWizard.Controls.Add(this.groupBoxTranscript);
            this.panelWizard.Location = new System.Drawing.Point(12, 68);
            this.panelWizard.Name = "panelWizard";
            this.panelWizard.Size = new System.Drawing.Size(536, 294);
            this.panelWizard.TabIndex = 56;
            // 
            // groupBoxPrintPDF
            // 
            this.groupBoxPrintPDF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPrintPDF.Controls.Add(this.checkBoxCreatePDF);
            this.groupBoxPrintPDF.Location = new System.Drawing.Point(370, 4);
            this.groupBoxPrintPDF.Name = "groupBoxPrintPDF";
            this.groupBoxPrintPDF.Size = new System.Drawing.Size(156, 50);
            this.groupBoxPrintPDF.TabIndex = 11;
            this.groupBoxPrintPDF.TabStop = false;
            this.groupBoxPrintPDF.Text = "PDF";
            // 
            // checkBoxCreatePDF
            // 
            this.checkBoxCreatePDF.AutoSize = true;
            this.checkBoxCreatePDF.Checked = true;
            this.checkBoxCreatePDF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCreatePDF.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxCreatePDF.Location = new System.Drawing.Point(8, 22);
            this.checkBoxCreatePDF.Name = "checkBoxCreatePDF";
            this.checkBoxCreatePDF.Size = new System.Drawing.Size(104, 17);
            this.checkBoxCreatePDF.TabIndex = 0;
            this.checkBoxCreatePDF.Text = "Create print PDF";
            this.checkBoxCreatePDF.UseVisualStyleBackColor = true;
            // 
            // groupBoxPageNaming
            // 
            this.groupBoxPageNaming.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPageNaming.Controls.Add(this.labelPageStart);
            this.groupBoxPageNaming.Controls.Add(this.textBoxPageStart);
            this.groupBoxPageNaming.Controls.Add(this.textBoxPageName);
            this.groupBoxPageNaming.Controls.Add(this.checkBoxIgnorePrefix);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonTitleDelimited);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonPageSequence);
            this.groupBoxPageNaming.Controls.Add(this.radioButtonTitlesFileNames);
            this.groupBoxPageNaming.Controls.Add(this.labelPageName);
            this.groupBoxPageNaming.Location = new System.Drawing.Point(8, 4);
            this.groupBoxPageNaming.Name = "groupBoxPageNaming";
            this.groupBoxPageNaming.Size = new System.Drawing.Size(356, 172);
            this.groupBoxPageNaming.TabIndex = 9;
            this.groupBoxPageNaming.TabStop = false;
            this.groupBoxPageNaming.Text = "Specify page names";
            // 
            // labelPageStart
            // 
            this.labelPageStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPageStart.AutoSize = true;
            this.labelPageStart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPageStart.Location = new System.Drawing.Point(212, 115);
            this.labelPageStart.Name = "labelPageStart";
            this.labelPageStart.Size = new System.Drawing.Size(59, 13);
            this.labelPageStart.TabIndex = 7;
            this.labelPageStart.Text = "Begin with:";
            // 
            // textBoxPageStart
            // 
            this.textBoxPageStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPageStart.Location = new System.Drawing.Point(300, 112);
            this.textBoxPageStart.Name = "textBoxPageStart";
            this.textBoxPageStart.Size = new System.Drawing.Size(46, 26);
            this.textBoxPageStart.TabIndex = 6;
            // 
            // textBoxPageName
            // 
            this.textBoxPageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPageName.Location = new System.Drawing.Point(76, 112);
            this.textBoxPageName.Name = "textBoxPageName";
            this.textBoxPageName.Size = new System.Drawing.Size(130, 26);
            this.textBoxPageName.TabIndex = 5;
            // 
            // checkBoxIgnorePrefix
            // 
            this.checkBoxIgnorePrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxIgnorePrefix.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxIgnorePrefix.Location = new System.Drawing.Point(24, 44);
            this.checkBoxIgnorePrefix.Name = "checkBoxIgnorePrefix";
            this.checkBoxIgnorePrefix.Size = new System.Drawing.Size(324, 40);
            this.checkBoxIgnorePrefix.TabIndex = 4;
            this.checkBoxIgnorePrefix.Text = "Ignore information before underscore. Example: 001_Page1 becomes Page1";
            this.checkBoxIgnorePrefix.UseVisualStyleBackColor = true;
            // 
            // radioButtonTitleDelimited
            // 
            this.radioButtonTitleDelimited.AutoSize = true;
            this.radioButtonTitleDelimited.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonTitleDelimited.Location = new System.Drawing.Point(6, 142);
            this.radioButtonTitleDelimited.Name = "radioButtonTitleDelimited";
            this.radioButtonTitleDelimited.Size = new System.Drawing.Size(209, 17);
            this.radioButtonTitleDelimited.TabIndex = 3;
            this.radioButtonTitleDelimited.TabStop = true;
            this.radioButtonTitleDelimited.Text = "Label pages using tab-delimited text file";
            this.radioButtonTitleDelimited.UseVisualStyleBackColor = true;
            this.radioButtonTitleDelimited.CheckedChanged += new System.EventHandler(this.radioButtonTitleDelimited_CheckedChanged);
            // 
            // radioButtonPageSequence
            // 
            this.radioButtonPageSequence.AutoSize = true;
            this.radioButtonPageSequence.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonPageSequence.Location = new System.Drawing.Point(6, 86);
            this.radioButtonPageSequence.Name = "radioButtonPageSequence";
            this.radioButtonPageSequence.Size = new System.Drawing.Size(161, 17);
            this.radioButtonPageSequence.TabIndex = 2;
            this.radioButtonPageSequence.TabStop = true;
            this.radioButtonPageSequence.Text = "Label pages using sequence";
            this.radioButtonPageSequence.UseVisualStyleBackColor = true;
            this.radioButtonPageSequence.CheckedChanged += new System.EventHandler(this.radioButtonPageSequence_CheckedChanged);
            // 
            // radioButtonTitlesFileNames
            // 
            this.radioButtonTitlesFileNames.AutoSize = true;
            this.radioButtonTitlesFileNames.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonTitlesFileNames.Location = new System.Drawing.Point(6, 20);
            this.radioButtonTitlesFileNames.Name = "radioButtonTitlesFileNames";
            this.radioButtonTitlesFileNames.Size = new System.Drawing.Size(132, 17);
            this.radioButtonTitlesFileNames.TabIndex = 1;
            this.radioButtonTitlesFileNames.TabStop = true;
            this.radioButtonTitlesFileNames.Text = "Use file names as titles";
            this.radioButtonTitlesFileNames.UseVisualStyleBackColor = true;
            this.radioButtonTitlesFileNames.CheckedChanged += new System.EventHandler(this.radioButtonTitlesFileNames_CheckedChanged);
            // 
            // labelPageName
            // 
            this.labelPageName.AutoSize = true;
            this.labelPageName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPageName.Location = new System.Drawing.Point(22, 115);
            this.labelPageName.Name = "labelPageName";
            this.labelPageName.Size = new System.Drawing.Size(38, 13);
            this.labelPageName.TabIndex = 0;
            this.labelPageName.Text = "Name:";
            // 
            // groupBoxTranscript
            // 
            this.groupBoxTranscript.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTranscript.Controls.Add(this.buttonChange);
            this.groupBoxTranscript.Controls.Add(this.labelTranscriptDirectory);
            this.groupBoxTranscript.Controls.Add(this.radioButtonNoTranscripts);
            this.groupBoxTranscript.Controls.Add(this.radioButtonOCR);
            this.groupBoxTranscript.Controls.Add(this.radioButtonTranscripts);
            this.groupBoxTranscript.Location = new System.Drawing.Point(8, 182);
            this.groupBoxTranscript.Name = "groupBoxTranscript";
            this.groupBoxTranscript.Size = new System.Drawing.Size(518, 106);
            this.groupBoxTranscript.TabIndex = 10;
            this.groupBoxTranscript.TabStop = false;
            this.groupBoxTranscript.Text = "Transcript";
            // 
            // buttonChange
            // 
            this.buttonChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonChange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonChange.Location = new System.Drawing.Point(420, 46);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new System.Drawing.Size(90, 28);
            this.buttonChange.TabIndex = 6;
            this.buttonChange.Text = "C&hange";
            this.buttonChange.UseVisualStyleBackColor = true;
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // labelTranscriptDirectory
            // 
            this.labelTranscriptDirectory.AutoEllipsis = true;
            this.labelTranscriptDirectory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTranscriptDirectory.Location = new System.Drawing.Point(24, 46);
            this.labelTranscriptDirectory.Name = "labelTranscriptDirectory";
            this.labelTranscriptDirectory.Size = new System.Drawing.Size(390, 36);
            this.labelTranscriptDirectory.TabIndex = 4;
            this.labelTranscriptDirectory.Text = "Transcripts are located in";
            // 
            // radioButtonNoTranscripts
            // 
            this.radioButtonNoTranscripts.AutoSize = true;
            this.radioButtonNoTranscripts.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonNoTranscripts.Location = new System.Drawing.Point(280, 80);
            this.radioButtonNoTranscripts.Name = "radioButtonNoTranscripts";
            this.radioButtonNoTranscripts.Size = new System.Drawing.Size(90, 17);
            this.radioButtonNoTranscripts.TabIndex = 2;
            this.radioButtonNoTranscripts.TabStop = true;
            this.radioButtonNoTranscripts.Text = "No transcripts";
            this.radioButtonNoTranscripts.UseVisualStyleBackColor = true;
            this.radioButtonNoTranscripts.CheckedChanged += new System.EventHandler(this.radioButtonNoTranscripts_CheckedChanged);
            // 
            // radioButtonOCR
            // 
            this.radioButtonOCR.AutoSize = true;
            this.radioButtonOCR.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonOCR.Location = new System.Drawing.Point(6, 80);
            this.radioButtonOCR.Name = "radioButtonOCR";
            this.radioButtonOCR.Size = new System.Drawing.Size(174, 17);
            this.radioButtonOCR.TabIndex = 1;
            this.radioButtonOCR.TabStop = true;
            this.radioButtonOCR.Text = "Generate transcripts using OCR";
            this.radioButtonOCR.UseVisualStyleBackColor = true;
            this.radioButtonOCR.CheckedChanged += new System.EventHandler(this.radioButtonOCR_CheckedChanged);
            // 
            // radioButtonTranscripts
            // 
            this.radioButtonTranscripts.AutoSize = true;
            this.radioButtonTranscripts.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonTranscripts.Location = new System.Drawing.Point(6, 20);
            this.radioButtonTranscripts.Name = "radioButtonTranscripts";
            this.radioButtonTranscripts.Size = new System.Drawing.Size(196, 17);
            this.radioButtonTranscripts.TabIndex = 0;
            this.radioButtonTranscripts.TabStop = true;
            this.radioButtonTranscripts.Text = "Import transcript files from a directory";
            this.radioButtonTranscripts.UseVisualStyleBackColor = true;
            this.radioButtonTranscripts.CheckedChanged += new System.EventHandler(this.radioButtonTranscripts_CheckedChanged);
            // 
            // WizardCompoundObjectPageInfoDirectoryStructure
            // 
            this.ClientSize = new System.Drawing.Size(560, 420);
            this.Controls.Add(this.panelWizard);
            this.Name = "WizardCompoundObjectPageInfoDirectoryStructure";
            this.TransparencyKey = System.Drawing.Color.Gainsboro;
            this.WizardResult = WizardTemplate.WizardResultType.Cancel;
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
        private System.Windows.Forms.Button buttonChange;
        private System.Windows.Forms.RadioButton radioButtonNoTranscripts;
        private System.Windows.Forms.RadioButton radioButtonOCR;
        private System.Windows.Forms.RadioButton radioButtonTranscripts;
        private System.Windows.Forms.Label labelTranscriptDirectory;
    }
}
