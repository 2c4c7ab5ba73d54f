namespace SOLRINOR
{
	partial class WizardChooseCollection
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardChooseCollection));
			this.panelWizard = new System.Windows.Forms.Panel();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBarLoadingCollections = new System.Windows.Forms.ToolStripProgressBar();
			this.labelChooseCollection = new System.Windows.Forms.Label();
			this.comboBoxChooseCollection = new System.Windows.Forms.ComboBox();
			this.panelWizard.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelWizard
			// 
			resources.ApplyResources(this.panelWizard, "panelWizard");
			this.panelWizard.BackColor = System.Drawing.Color.White;
			this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelWizard.Controls.Add(this.statusStrip1);
			this.panelWizard.Controls.Add(this.labelChooseCollection);
			this.panelWizard.Controls.Add(this.comboBoxChooseCollection);
			this.panelWizard.Name = "panelWizard";
			// 
			// statusStrip1
			// 
			this.statusStrip1.BackColor = System.Drawing.Color.White;
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelProgress,
            this.toolStripProgressBarLoadingCollections});
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.SizingGrip = false;
			// 
			// toolStripStatusLabelProgress
			// 
			this.toolStripStatusLabelProgress.Name = "toolStripStatusLabelProgress";
			resources.ApplyResources(this.toolStripStatusLabelProgress, "toolStripStatusLabelProgress");
			// 
			// toolStripProgressBarLoadingCollections
			// 
			this.toolStripProgressBarLoadingCollections.Name = "toolStripProgressBarLoadingCollections";
			resources.ApplyResources(this.toolStripProgressBarLoadingCollections, "toolStripProgressBarLoadingCollections");
			this.toolStripProgressBarLoadingCollections.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// labelChooseCollection
			// 
			resources.ApplyResources(this.labelChooseCollection, "labelChooseCollection");
			this.labelChooseCollection.ForeColor = System.Drawing.Color.Blue;
			this.labelChooseCollection.Name = "labelChooseCollection";
			// 
			// comboBoxChooseCollection
			// 
			resources.ApplyResources(this.comboBoxChooseCollection, "comboBoxChooseCollection");
			this.comboBoxChooseCollection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxChooseCollection.FormattingEnabled = true;
			this.comboBoxChooseCollection.Name = "comboBoxChooseCollection";
			this.comboBoxChooseCollection.Sorted = true;
			// 
			// WizardChooseCollection
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelWizard);
			this.Name = "WizardChooseCollection";
			this.TransparencyKey = System.Drawing.Color.Gainsboro;
			this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
			this.Controls.SetChildIndex(this.panelWizard, 0);
			this.Load += new System.EventHandler(this.WizardChooseCollection_Load);
			this.panelWizard.ResumeLayout(false);
			this.panelWizard.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelWizard;
		private System.Windows.Forms.Label labelChooseCollection;
		private System.Windows.Forms.ComboBox comboBoxChooseCollection;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarLoadingCollections;


	}
}
