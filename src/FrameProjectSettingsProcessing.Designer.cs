namespace SOLRINOR
{
	partial class FrameProjectSettingsProcessing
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsProcessing));
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelFindingAidsSection = new System.Windows.Forms.Label();
            this.labelFindingAidInstructions = new System.Windows.Forms.Label();
            this.radioButtonUseDefaultXSL = new System.Windows.Forms.RadioButton();
            this.radioButtonCustomXSL = new System.Windows.Forms.RadioButton();
            this.textBoxCustomXSL = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panelPDFConversion = new System.Windows.Forms.Panel();
            this.labelPDFPrintQuality = new System.Windows.Forms.Label();
            this.comboBoxPrintQuality = new System.Windows.Forms.ComboBox();
            this.buttonPDFPageNaming = new System.Windows.Forms.Button();
            this.radioButtonPDFConvert = new System.Windows.Forms.RadioButton();
            this.radioButtonPDFNoConvert = new System.Windows.Forms.RadioButton();
            this.labelPDFInstructions = new System.Windows.Forms.Label();
            this.labelPDFSection = new System.Windows.Forms.Label();
            this.panelPDFConversion.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelFindingAidsSection
            // 
            resources.ApplyResources(this.labelFindingAidsSection, "labelFindingAidsSection");
            this.labelFindingAidsSection.Name = "labelFindingAidsSection";
            // 
            // labelFindingAidInstructions
            // 
            resources.ApplyResources(this.labelFindingAidInstructions, "labelFindingAidInstructions");
            this.labelFindingAidInstructions.Name = "labelFindingAidInstructions";
            // 
            // radioButtonUseDefaultXSL
            // 
            resources.ApplyResources(this.radioButtonUseDefaultXSL, "radioButtonUseDefaultXSL");
            this.radioButtonUseDefaultXSL.Checked = true;
            this.radioButtonUseDefaultXSL.Name = "radioButtonUseDefaultXSL";
            this.radioButtonUseDefaultXSL.TabStop = true;
            this.radioButtonUseDefaultXSL.UseVisualStyleBackColor = true;
            this.radioButtonUseDefaultXSL.CheckedChanged += new System.EventHandler(this.radioButtonUseDefaultXSL_CheckedChanged);
            // 
            // radioButtonCustomXSL
            // 
            resources.ApplyResources(this.radioButtonCustomXSL, "radioButtonCustomXSL");
            this.radioButtonCustomXSL.Name = "radioButtonCustomXSL";
            this.radioButtonCustomXSL.UseVisualStyleBackColor = true;
            this.radioButtonCustomXSL.CheckedChanged += new System.EventHandler(this.radioButtonCustomXSL_CheckedChanged);
            // 
            // textBoxCustomXSL
            // 
            resources.ApplyResources(this.textBoxCustomXSL, "textBoxCustomXSL");
            this.textBoxCustomXSL.Name = "textBoxCustomXSL";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // panelPDFConversion
            // 
            this.panelPDFConversion.Controls.Add(this.labelPDFPrintQuality);
            this.panelPDFConversion.Controls.Add(this.comboBoxPrintQuality);
            this.panelPDFConversion.Controls.Add(this.buttonPDFPageNaming);
            this.panelPDFConversion.Controls.Add(this.radioButtonPDFConvert);
            this.panelPDFConversion.Controls.Add(this.radioButtonPDFNoConvert);
            this.panelPDFConversion.Controls.Add(this.labelPDFInstructions);
            this.panelPDFConversion.Controls.Add(this.labelPDFSection);
            resources.ApplyResources(this.panelPDFConversion, "panelPDFConversion");
            this.panelPDFConversion.Name = "panelPDFConversion";
            this.panelPDFConversion.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPDFConversion_Paint);
            // 
            // labelPDFPrintQuality
            // 
            resources.ApplyResources(this.labelPDFPrintQuality, "labelPDFPrintQuality");
            this.labelPDFPrintQuality.Name = "labelPDFPrintQuality";
            // 
            // comboBoxPrintQuality
            // 
            this.comboBoxPrintQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrintQuality.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPrintQuality, "comboBoxPrintQuality");
            this.comboBoxPrintQuality.Name = "comboBoxPrintQuality";
            // 
            // buttonPDFPageNaming
            // 
            resources.ApplyResources(this.buttonPDFPageNaming, "buttonPDFPageNaming");
            this.buttonPDFPageNaming.Name = "buttonPDFPageNaming";
            this.buttonPDFPageNaming.UseVisualStyleBackColor = true;
            this.buttonPDFPageNaming.Click += new System.EventHandler(this.buttonPDFPageNaming_Click);
            // 
            // radioButtonPDFConvert
            // 
            resources.ApplyResources(this.radioButtonPDFConvert, "radioButtonPDFConvert");
            this.radioButtonPDFConvert.Name = "radioButtonPDFConvert";
            this.radioButtonPDFConvert.UseVisualStyleBackColor = true;
            this.radioButtonPDFConvert.CheckedChanged += new System.EventHandler(this.radioButtonPDFConvert_CheckedChanged);
            // 
            // radioButtonPDFNoConvert
            // 
            resources.ApplyResources(this.radioButtonPDFNoConvert, "radioButtonPDFNoConvert");
            this.radioButtonPDFNoConvert.Checked = true;
            this.radioButtonPDFNoConvert.Name = "radioButtonPDFNoConvert";
            this.radioButtonPDFNoConvert.TabStop = true;
            this.radioButtonPDFNoConvert.UseVisualStyleBackColor = true;
            this.radioButtonPDFNoConvert.CheckedChanged += new System.EventHandler(this.radioButtonPDFNoConvert_CheckedChanged);
            // 
            // labelPDFInstructions
            // 
            resources.ApplyResources(this.labelPDFInstructions, "labelPDFInstructions");
            this.labelPDFInstructions.Name = "labelPDFInstructions";
            // 
            // labelPDFSection
            // 
            resources.ApplyResources(this.labelPDFSection, "labelPDFSection");
            this.labelPDFSection.Name = "labelPDFSection";
            // 
            // FrameProjectSettingsProcessing
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelPDFConversion);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxCustomXSL);
            this.Controls.Add(this.radioButtonCustomXSL);
            this.Controls.Add(this.radioButtonUseDefaultXSL);
            this.Controls.Add(this.labelFindingAidInstructions);
            this.Controls.Add(this.labelFindingAidsSection);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelTitle);
            this.Name = "FrameProjectSettingsProcessing";
            this.Load += new System.EventHandler(this.FrameProjectSettingsProcessing_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameProjectSettingsProcessing_Paint);
            this.panelPDFConversion.ResumeLayout(false);
            this.panelPDFConversion.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelFindingAidsSection;
        private System.Windows.Forms.Label labelFindingAidInstructions;
        private System.Windows.Forms.RadioButton radioButtonUseDefaultXSL;
        private System.Windows.Forms.RadioButton radioButtonCustomXSL;
        private System.Windows.Forms.TextBox textBoxCustomXSL;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Panel panelPDFConversion;
        private System.Windows.Forms.Button buttonPDFPageNaming;
        private System.Windows.Forms.RadioButton radioButtonPDFConvert;
        private System.Windows.Forms.RadioButton radioButtonPDFNoConvert;
        private System.Windows.Forms.Label labelPDFInstructions;
        private System.Windows.Forms.Label labelPDFSection;
        private System.Windows.Forms.Label labelPDFPrintQuality;
        private System.Windows.Forms.ComboBox comboBoxPrintQuality;
	}
}
