namespace SOLRINOR
{
    partial class DialogSummary
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSummary));
            this.listViewWizardSummaryOld = new System.Windows.Forms.ListView();
            this.imageListSummaryIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolStripSummary = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSummary = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonWarnings = new System.Windows.Forms.ToolStripButton();
            this.buttonClose = new System.Windows.Forms.Button();
            this.toolStripSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewWizardSummaryOld
            // 
            resources.ApplyResources(this.listViewWizardSummaryOld, "listViewWizardSummaryOld");
            this.listViewWizardSummaryOld.Cursor = System.Windows.Forms.Cursors.Default;
            this.listViewWizardSummaryOld.FullRowSelect = true;
            this.listViewWizardSummaryOld.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewWizardSummaryOld.MultiSelect = false;
            this.listViewWizardSummaryOld.Name = "listViewWizardSummaryOld";
            this.listViewWizardSummaryOld.ShowGroups = false;
            this.listViewWizardSummaryOld.ShowItemToolTips = true;
            this.listViewWizardSummaryOld.SmallImageList = this.imageListSummaryIcons;
            this.listViewWizardSummaryOld.UseCompatibleStateImageBehavior = false;
            this.listViewWizardSummaryOld.View = System.Windows.Forms.View.List;
            // 
            // imageListSummaryIcons
            // 
            this.imageListSummaryIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSummaryIcons.ImageStream")));
            this.imageListSummaryIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSummaryIcons.Images.SetKeyName(0, "warning.ico");
            this.imageListSummaryIcons.Images.SetKeyName(1, "error.ico");
            this.imageListSummaryIcons.Images.SetKeyName(2, "INFO.ICO");
            // 
            // toolStripSummary
            // 
            resources.ApplyResources(this.toolStripSummary, "toolStripSummary");
            this.toolStripSummary.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSummary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAll,
            this.toolStripButtonSummary,
            this.toolStripButtonErrors,
            this.toolStripButtonWarnings});
            this.toolStripSummary.Name = "toolStripSummary";
            // 
            // toolStripButtonAll
            // 
            resources.ApplyResources(this.toolStripButtonAll, "toolStripButtonAll");
            this.toolStripButtonAll.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStripButtonAll.Checked = true;
            this.toolStripButtonAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonAll.Image = global::SOLRINOR.Properties.Resources.hd_32x32;
            this.toolStripButtonAll.Margin = new System.Windows.Forms.Padding(1, 1, 0, 2);
            this.toolStripButtonAll.Name = "toolStripButtonAll";
            this.toolStripButtonAll.Click += new System.EventHandler(this.toolStripButtonAll_Click);
            // 
            // toolStripButtonSummary
            // 
            this.toolStripButtonSummary.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStripButtonSummary.Checked = true;
            this.toolStripButtonSummary.CheckOnClick = true;
            this.toolStripButtonSummary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonSummary.Image = global::SOLRINOR.Properties.Resources.INFO;
            resources.ApplyResources(this.toolStripButtonSummary, "toolStripButtonSummary");
            this.toolStripButtonSummary.Margin = new System.Windows.Forms.Padding(3, 1, 0, 2);
            this.toolStripButtonSummary.Name = "toolStripButtonSummary";
            this.toolStripButtonSummary.Click += new System.EventHandler(this.toolStripButtonSummary_Click);
            // 
            // toolStripButtonErrors
            // 
            this.toolStripButtonErrors.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStripButtonErrors.Checked = true;
            this.toolStripButtonErrors.CheckOnClick = true;
            this.toolStripButtonErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonErrors.Image = global::SOLRINOR.Properties.Resources.error;
            resources.ApplyResources(this.toolStripButtonErrors, "toolStripButtonErrors");
            this.toolStripButtonErrors.Margin = new System.Windows.Forms.Padding(3, 1, 0, 2);
            this.toolStripButtonErrors.Name = "toolStripButtonErrors";
            this.toolStripButtonErrors.Click += new System.EventHandler(this.toolStripButtonErrors_Click);
            // 
            // toolStripButtonWarnings
            // 
            this.toolStripButtonWarnings.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.toolStripButtonWarnings, "toolStripButtonWarnings");
            this.toolStripButtonWarnings.Checked = true;
            this.toolStripButtonWarnings.CheckOnClick = true;
            this.toolStripButtonWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonWarnings.Image = global::SOLRINOR.Properties.Resources.warning;
            this.toolStripButtonWarnings.Margin = new System.Windows.Forms.Padding(3, 1, 0, 2);
            this.toolStripButtonWarnings.Name = "toolStripButtonWarnings";
            this.toolStripButtonWarnings.Click += new System.EventHandler(this.toolStripButtonWarnings_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // DialogSummary
            // 
            this.AcceptButton = this.buttonClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ControlBox = false;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.toolStripSummary);
            this.Controls.Add(this.listViewWizardSummaryOld);
            this.MaximizeBox = false;
            this.Name = "DialogSummary";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.WizardSummaryDialog_Load);
            this.toolStripSummary.ResumeLayout(false);
            this.toolStripSummary.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView listViewWizardSummaryOld;
        private System.Windows.Forms.ToolStrip toolStripSummary;
        private System.Windows.Forms.ToolStripButton toolStripButtonSummary;
        private System.Windows.Forms.ToolStripButton toolStripButtonErrors;
        private System.Windows.Forms.ToolStripButton toolStripButtonWarnings;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ImageList imageListSummaryIcons;
        private System.Windows.Forms.ToolStripButton toolStripButtonAll;
    }
}
