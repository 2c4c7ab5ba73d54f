namespace SOLRINOR
{
	partial class WizardCompoundObjectChooseType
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardCompoundObjectChooseType));
			this.panelWizard = new System.Windows.Forms.Panel();
			this.groupBoxCompoundObjectType = new System.Windows.Forms.GroupBox();
			this.radioButtonPostcard = new System.Windows.Forms.RadioButton();
			this.radioButtonPictureCube = new System.Windows.Forms.RadioButton();
			this.radioButtonMonograph = new System.Windows.Forms.RadioButton();
			this.radioButtonDocument = new System.Windows.Forms.RadioButton();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.labelInstructions2 = new System.Windows.Forms.Label();
			this.radioButtonTabDelimitedYes = new System.Windows.Forms.RadioButton();
			this.radioButtonTabDelimitedNo = new System.Windows.Forms.RadioButton();
			this.labelInstructions3 = new System.Windows.Forms.Label();
			this.panelWizard.SuspendLayout();
			this.groupBoxCompoundObjectType.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelWizard
			// 
			resources.ApplyResources(this.panelWizard, "panelWizard");
			this.panelWizard.BackColor = System.Drawing.Color.White;
			this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelWizard.Controls.Add(this.groupBoxCompoundObjectType);
			this.panelWizard.Controls.Add(this.labelInstructions);
			this.panelWizard.Controls.Add(this.labelInstructions2);
			this.panelWizard.Controls.Add(this.radioButtonTabDelimitedYes);
			this.panelWizard.Controls.Add(this.radioButtonTabDelimitedNo);
			this.panelWizard.Controls.Add(this.labelInstructions3);
			this.panelWizard.Name = "panelWizard";
			// 
			// groupBoxCompoundObjectType
			// 
			resources.ApplyResources(this.groupBoxCompoundObjectType, "groupBoxCompoundObjectType");
			this.groupBoxCompoundObjectType.Controls.Add(this.radioButtonPostcard);
			this.groupBoxCompoundObjectType.Controls.Add(this.radioButtonPictureCube);
			this.groupBoxCompoundObjectType.Controls.Add(this.radioButtonMonograph);
			this.groupBoxCompoundObjectType.Controls.Add(this.radioButtonDocument);
			this.groupBoxCompoundObjectType.Name = "groupBoxCompoundObjectType";
			this.groupBoxCompoundObjectType.TabStop = false;
			// 
			// radioButtonPostcard
			// 
			resources.ApplyResources(this.radioButtonPostcard, "radioButtonPostcard");
			this.radioButtonPostcard.Name = "radioButtonPostcard";
			this.radioButtonPostcard.TabStop = true;
			this.radioButtonPostcard.UseVisualStyleBackColor = true;
			// 
			// radioButtonPictureCube
			// 
			resources.ApplyResources(this.radioButtonPictureCube, "radioButtonPictureCube");
			this.radioButtonPictureCube.Name = "radioButtonPictureCube";
			this.radioButtonPictureCube.TabStop = true;
			this.radioButtonPictureCube.UseVisualStyleBackColor = true;
			// 
			// radioButtonMonograph
			// 
			resources.ApplyResources(this.radioButtonMonograph, "radioButtonMonograph");
			this.radioButtonMonograph.Name = "radioButtonMonograph";
			this.radioButtonMonograph.TabStop = true;
			this.radioButtonMonograph.UseVisualStyleBackColor = true;
			// 
			// radioButtonDocument
			// 
			resources.ApplyResources(this.radioButtonDocument, "radioButtonDocument");
			this.radioButtonDocument.Name = "radioButtonDocument";
			this.radioButtonDocument.TabStop = true;
			this.radioButtonDocument.UseVisualStyleBackColor = true;
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// labelInstructions2
			// 
			resources.ApplyResources(this.labelInstructions2, "labelInstructions2");
			this.labelInstructions2.Name = "labelInstructions2";
			// 
			// radioButtonTabDelimitedYes
			// 
			resources.ApplyResources(this.radioButtonTabDelimitedYes, "radioButtonTabDelimitedYes");
			this.radioButtonTabDelimitedYes.Name = "radioButtonTabDelimitedYes";
			this.radioButtonTabDelimitedYes.TabStop = true;
			this.radioButtonTabDelimitedYes.UseVisualStyleBackColor = true;
			// 
			// radioButtonTabDelimitedNo
			// 
			resources.ApplyResources(this.radioButtonTabDelimitedNo, "radioButtonTabDelimitedNo");
			this.radioButtonTabDelimitedNo.Name = "radioButtonTabDelimitedNo";
			this.radioButtonTabDelimitedNo.TabStop = true;
			this.radioButtonTabDelimitedNo.UseVisualStyleBackColor = true;
			// 
			// labelInstructions3
			// 
			resources.ApplyResources(this.labelInstructions3, "labelInstructions3");
			this.labelInstructions3.Name = "labelInstructions3";
			// 
			// WizardCompoundObjectChooseType
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelWizard);
			this.Name = "WizardCompoundObjectChooseType";
			this.TransparencyKey = System.Drawing.Color.Gainsboro;
			this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
			this.Controls.SetChildIndex(this.panelWizard, 0);
			this.Load += new System.EventHandler(this.WizardCompoundObjectChooseType_Load);
			this.panelWizard.ResumeLayout(false);
			this.panelWizard.PerformLayout();
			this.groupBoxCompoundObjectType.ResumeLayout(false);
			this.groupBoxCompoundObjectType.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelWizard;
		private System.Windows.Forms.GroupBox groupBoxCompoundObjectType;
		private System.Windows.Forms.RadioButton radioButtonPostcard;
		private System.Windows.Forms.RadioButton radioButtonPictureCube;
		private System.Windows.Forms.RadioButton radioButtonMonograph;
		private System.Windows.Forms.RadioButton radioButtonDocument;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.Label labelInstructions2;
		private System.Windows.Forms.RadioButton radioButtonTabDelimitedYes;
		private System.Windows.Forms.RadioButton radioButtonTabDelimitedNo;
		private System.Windows.Forms.Label labelInstructions3;
	}
}
