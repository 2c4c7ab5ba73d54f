namespace SOLRINOR.ImageRights {
    partial class DialogImgRightsSearchFound {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogImgRightsSearchFound));
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.linkLabelDisplayDataSet = new System.Windows.Forms.LinkLabel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.linkLabelDisplayResultsBrowser = new System.Windows.Forms.LinkLabel();
            this.pictureBoxStatusIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatusIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // linkLabelDisplayDataSet
            // 
            resources.ApplyResources(this.linkLabelDisplayDataSet, "linkLabelDisplayDataSet");
            this.linkLabelDisplayDataSet.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelDisplayDataSet.Name = "linkLabelDisplayDataSet";
            this.linkLabelDisplayDataSet.TabStop = true;
            this.linkLabelDisplayDataSet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDisplayDataSet_LinkClicked);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // linkLabelDisplayResultsBrowser
            // 
            resources.ApplyResources(this.linkLabelDisplayResultsBrowser, "linkLabelDisplayResultsBrowser");
            this.linkLabelDisplayResultsBrowser.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelDisplayResultsBrowser.Name = "linkLabelDisplayResultsBrowser";
            this.linkLabelDisplayResultsBrowser.TabStop = true;
            this.linkLabelDisplayResultsBrowser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDisplayResultsBrowser_LinkClicked);
            // 
            // pictureBoxStatusIcon
            // 
            resources.ApplyResources(this.pictureBoxStatusIcon, "pictureBoxStatusIcon");
            this.pictureBoxStatusIcon.Name = "pictureBoxStatusIcon";
            this.pictureBoxStatusIcon.TabStop = false;
            // 
            // DialogImgRightsSearchFound
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.pictureBoxStatusIcon);
            this.Controls.Add(this.linkLabelDisplayResultsBrowser);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.linkLabelDisplayDataSet);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogImgRightsSearchFound";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DialogDeleteImgRightsSearchFound_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatusIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.LinkLabel linkLabelDisplayDataSet;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.LinkLabel linkLabelDisplayResultsBrowser;
        private System.Windows.Forms.PictureBox pictureBoxStatusIcon;
    }
}
