namespace SOLRINOR
{
	partial class WizardCompoundObjectChooseItemType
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardCompoundObjectChooseItemType));
			this.openFileDialogTabDelimited = new System.Windows.Forms.OpenFileDialog();
			this.panelWizard = new System.Windows.Forms.Panel();
			this.groupBoxDelimited = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxDelimited = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxItemType = new System.Windows.Forms.GroupBox();
			this.textBoxScanDir = new System.Windows.Forms.TextBox();
			this.buttonBrowse2 = new System.Windows.Forms.Button();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.labelDirName = new System.Windows.Forms.Label();
			this.radioButtonImportURLs = new System.Windows.Forms.RadioButton();
			this.radioButtonImportNulls = new System.Windows.Forms.RadioButton();
			this.radioButtonImportFiles = new System.Windows.Forms.RadioButton();
			this.panelWizard.SuspendLayout();
			this.groupBoxDelimited.SuspendLayout();
			this.groupBoxItemType.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelWizard
			// 
			resources.ApplyResources(this.panelWizard, "panelWizard");
			this.panelWizard.BackColor = System.Drawing.Color.White;
			this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelWizard.Controls.Add(this.groupBoxDelimited);
			this.panelWizard.Controls.Add(this.groupBoxItemType);
			this.panelWizard.Name = "panelWizard";
			// 
			// groupBoxDelimited
			// 
			resources.ApplyResources(this.groupBoxDelimited, "groupBoxDelimited");
			this.groupBoxDelimited.Controls.Add(this.label2);
			this.groupBoxDelimited.Controls.Add(this.buttonBrowse);
			this.groupBoxDelimited.Controls.Add(this.textBoxDelimited);
			this.groupBoxDelimited.Controls.Add(this.label1);
			this.groupBoxDelimited.Name = "groupBoxDelimited";
			this.groupBoxDelimited.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click_1);
			// 
			// textBoxDelimited
			// 
			resources.ApplyResources(this.textBoxDelimited, "textBoxDelimited");
			this.textBoxDelimited.Name = "textBoxDelimited";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// groupBoxItemType
			// 
			resources.ApplyResources(this.groupBoxItemType, "groupBoxItemType");
			this.groupBoxItemType.Controls.Add(this.textBoxScanDir);
			this.groupBoxItemType.Controls.Add(this.buttonBrowse2);
			this.groupBoxItemType.Controls.Add(this.labelInstructions);
			this.groupBoxItemType.Controls.Add(this.labelDirName);
			this.groupBoxItemType.Controls.Add(this.radioButtonImportURLs);
			this.groupBoxItemType.Controls.Add(this.radioButtonImportNulls);
			this.groupBoxItemType.Controls.Add(this.radioButtonImportFiles);
			this.groupBoxItemType.Name = "groupBoxItemType";
			this.groupBoxItemType.TabStop = false;
			// 
			// textBoxScanDir
			// 
			resources.ApplyResources(this.textBoxScanDir, "textBoxScanDir");
			this.textBoxScanDir.Name = "textBoxScanDir";
			// 
			// buttonBrowse2
			// 
			resources.ApplyResources(this.buttonBrowse2, "buttonBrowse2");
			this.buttonBrowse2.Name = "buttonBrowse2";
			this.buttonBrowse2.UseVisualStyleBackColor = true;
			this.buttonBrowse2.Click += new System.EventHandler(this.buttonBrowse2_Click);
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// labelDirName
			// 
			resources.ApplyResources(this.labelDirName, "labelDirName");
			this.labelDirName.Name = "labelDirName";
			// 
			// radioButtonImportURLs
			// 
			resources.ApplyResources(this.radioButtonImportURLs, "radioButtonImportURLs");
			this.radioButtonImportURLs.Name = "radioButtonImportURLs";
			this.radioButtonImportURLs.TabStop = true;
			this.radioButtonImportURLs.UseVisualStyleBackColor = true;
			this.radioButtonImportURLs.CheckedChanged += new System.EventHandler(this.radioButtonImportURLs_CheckedChanged);
			// 
			// radioButtonImportNulls
			// 
			resources.ApplyResources(this.radioButtonImportNulls, "radioButtonImportNulls");
			this.radioButtonImportNulls.Name = "radioButtonImportNulls";
			this.radioButtonImportNulls.TabStop = true;
			this.radioButtonImportNulls.UseVisualStyleBackColor = true;
			this.radioButtonImportNulls.CheckedChanged += new System.EventHandler(this.radioButtonImportNulls_CheckedChanged);
			// 
			// radioButtonImportFiles
			// 
			resources.ApplyResources(this.radioButtonImportFiles, "radioButtonImportFiles");
			this.radioButtonImportFiles.Name = "radioButtonImportFiles";
			this.radioButtonImportFiles.TabStop = true;
			this.radioButtonImportFiles.UseVisualStyleBackColor = true;
			this.radioButtonImportFiles.CheckedChanged += new System.EventHandler(this.radioButtonImportFiles_CheckedChanged);
			// 
			// WizardCompoundObjectChooseItemType
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelWizard);
			this.Name = "WizardCompoundObjectChooseItemType";
			this.TransparencyKey = System.Drawing.Color.Gainsboro;
			this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
			this.Controls.SetChildIndex(this.panelWizard, 0);
			this.Load += new System.EventHandler(this.WizardCompoundObjectChooseItemType_Load);
			this.panelWizard.ResumeLayout(false);
			this.groupBoxDelimited.ResumeLayout(false);
			this.groupBoxDelimited.PerformLayout();
			this.groupBoxItemType.ResumeLayout(false);
			this.groupBoxItemType.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.OpenFileDialog openFileDialogTabDelimited;
		private System.Windows.Forms.Panel panelWizard;
		private System.Windows.Forms.GroupBox groupBoxDelimited;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxDelimited;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxItemType;
		private System.Windows.Forms.TextBox textBoxScanDir;
		private System.Windows.Forms.Button buttonBrowse2;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.Label labelDirName;
		private System.Windows.Forms.RadioButton radioButtonImportURLs;
		private System.Windows.Forms.RadioButton radioButtonImportNulls;
		private System.Windows.Forms.RadioButton radioButtonImportFiles;


	}
}
