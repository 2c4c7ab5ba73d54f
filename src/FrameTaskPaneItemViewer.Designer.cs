using SOLRINOR.Properties;

namespace SOLRINOR
{
    partial class FrameTaskPaneItemViewer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameTaskPaneItemViewer));
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.labelCollectionName = new System.Windows.Forms.Label();
            this.linkLabelAdministration = new System.Windows.Forms.LinkLabel();
            this.labelAdministration = new System.Windows.Forms.Label();
            this.labelItemTitle = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.labelType2 = new System.Windows.Forms.Label();
            this.labelItemEditing = new System.Windows.Forms.Label();
            this.linkLabelChangeThumbnail = new System.Windows.Forms.LinkLabel();
            this.linkLabelPermissions = new System.Windows.Forms.LinkLabel();
            this.linkLabelShowImage = new System.Windows.Forms.LinkLabel();
            this.labelOtherTasks = new System.Windows.Forms.Label();
            this.linkLabelUploadManager = new System.Windows.Forms.LinkLabel();
            this.linkLabelTemplateCreator = new System.Windows.Forms.LinkLabel();
            this.linkLabelProjectSettings = new System.Windows.Forms.LinkLabel();
            this.labelProjectName = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.TabStop = false;
            // 
            // labelCollectionName
            // 
            resources.ApplyResources(this.labelCollectionName, "labelCollectionName");
            this.labelCollectionName.AutoEllipsis = true;
            this.labelCollectionName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.labelCollectionName.Name = "labelCollectionName";
            // 
            // linkLabelAdministration
            // 
            resources.ApplyResources(this.linkLabelAdministration, "linkLabelAdministration");
            this.linkLabelAdministration.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelAdministration.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelAdministration.Image = global::SOLRINOR.Properties.Resources.administration;
            this.linkLabelAdministration.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAdministration.Name = "linkLabelAdministration";
            this.linkLabelAdministration.TabStop = true;
            this.linkLabelAdministration.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelAdministration.Click += new System.EventHandler(this.linkLabelAdministration_Click);
            this.linkLabelAdministration.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // labelAdministration
            // 
            resources.ApplyResources(this.labelAdministration, "labelAdministration");
            this.labelAdministration.BackColor = System.Drawing.Color.Transparent;
            this.labelAdministration.Name = "labelAdministration";
            // 
            // labelItemTitle
            // 
            resources.ApplyResources(this.labelItemTitle, "labelItemTitle");
            this.labelItemTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelItemTitle.Name = "labelItemTitle";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.BackColor = System.Drawing.Color.Transparent;
            this.labelType.Name = "labelType";
            // 
            // labelType2
            // 
            resources.ApplyResources(this.labelType2, "labelType2");
            this.labelType2.BackColor = System.Drawing.Color.Transparent;
            this.labelType2.Name = "labelType2";
            // 
            // labelItemEditing
            // 
            resources.ApplyResources(this.labelItemEditing, "labelItemEditing");
            this.labelItemEditing.BackColor = System.Drawing.Color.Transparent;
            this.labelItemEditing.Name = "labelItemEditing";
            // 
            // linkLabelChangeThumbnail
            // 
            resources.ApplyResources(this.linkLabelChangeThumbnail, "linkLabelChangeThumbnail");
            this.linkLabelChangeThumbnail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelChangeThumbnail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelChangeThumbnail.Image = global::SOLRINOR.Properties.Resources.picts_16x16;
            this.linkLabelChangeThumbnail.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelChangeThumbnail.Name = "linkLabelChangeThumbnail";
            this.linkLabelChangeThumbnail.TabStop = true;
            this.linkLabelChangeThumbnail.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelChangeThumbnail.Click += new System.EventHandler(this.linkLabelChangeThumbnail_Click);
            this.linkLabelChangeThumbnail.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelPermissions
            // 
            resources.ApplyResources(this.linkLabelPermissions, "linkLabelPermissions");
            this.linkLabelPermissions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelPermissions.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelPermissions.Image = global::SOLRINOR.Properties.Resources.opts_16x16;
            this.linkLabelPermissions.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelPermissions.Name = "linkLabelPermissions";
            this.linkLabelPermissions.TabStop = true;
            this.linkLabelPermissions.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelPermissions.Click += new System.EventHandler(this.linkLabelPermissions_Click);
            this.linkLabelPermissions.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelShowImage
            // 
            resources.ApplyResources(this.linkLabelShowImage, "linkLabelShowImage");
            this.linkLabelShowImage.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelShowImage.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelShowImage.Name = "linkLabelShowImage";
            this.linkLabelShowImage.TabStop = true;
            this.linkLabelShowImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShowImage_LinkClicked);
            // 
            // labelOtherTasks
            // 
            resources.ApplyResources(this.labelOtherTasks, "labelOtherTasks");
            this.labelOtherTasks.BackColor = System.Drawing.Color.Transparent;
            this.labelOtherTasks.Name = "labelOtherTasks";
            // 
            // linkLabelUploadManager
            // 
            resources.ApplyResources(this.linkLabelUploadManager, "linkLabelUploadManager");
            this.linkLabelUploadManager.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelUploadManager.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelUploadManager.Image = global::SOLRINOR.Properties.Resources.upload_manager;
            this.linkLabelUploadManager.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelUploadManager.Name = "linkLabelUploadManager";
            this.linkLabelUploadManager.TabStop = true;
            this.linkLabelUploadManager.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelUploadManager.Click += new System.EventHandler(this.linkLabelUploadManager_Click);
            this.linkLabelUploadManager.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelTemplateCreator
            // 
            resources.ApplyResources(this.linkLabelTemplateCreator, "linkLabelTemplateCreator");
            this.linkLabelTemplateCreator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelTemplateCreator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelTemplateCreator.Image = global::SOLRINOR.Properties.Resources.edit;
            this.linkLabelTemplateCreator.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelTemplateCreator.Name = "linkLabelTemplateCreator";
            this.linkLabelTemplateCreator.TabStop = true;
            this.linkLabelTemplateCreator.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelTemplateCreator.Click += new System.EventHandler(this.linkLabelTemplateCreator_Click);
            this.linkLabelTemplateCreator.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelProjectSettings
            // 
            resources.ApplyResources(this.linkLabelProjectSettings, "linkLabelProjectSettings");
            this.linkLabelProjectSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelProjectSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelProjectSettings.Image = global::SOLRINOR.Properties.Resources.project_settings;
            this.linkLabelProjectSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelProjectSettings.Name = "linkLabelProjectSettings";
            this.linkLabelProjectSettings.TabStop = true;
            this.linkLabelProjectSettings.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelProjectSettings.Click += new System.EventHandler(this.linkLabelProjectSettings_Click);
            this.linkLabelProjectSettings.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // labelProjectName
            // 
            resources.ApplyResources(this.labelProjectName, "labelProjectName");
            this.labelProjectName.AutoEllipsis = true;
            this.labelProjectName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(241)))), ((int)(((byte)(198)))));
            this.labelProjectName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(154)))), ((int)(((byte)(60)))));
            this.labelProjectName.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.labelProjectName.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(154)))), ((int)(((byte)(60)))));
            this.labelProjectName.Name = "labelProjectName";
            this.labelProjectName.TabStop = true;
            this.labelProjectName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelProjectName_LinkClicked);
            // 
            // FrameTaskPaneItemViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(187)))), ((int)(((byte)(218)))));
            this.ControlBox = false;
            this.Controls.Add(this.labelProjectName);
            this.Controls.Add(this.linkLabelProjectSettings);
            this.Controls.Add(this.linkLabelTemplateCreator);
            this.Controls.Add(this.linkLabelUploadManager);
            this.Controls.Add(this.labelOtherTasks);
            this.Controls.Add(this.linkLabelShowImage);
            this.Controls.Add(this.linkLabelPermissions);
            this.Controls.Add(this.linkLabelChangeThumbnail);
            this.Controls.Add(this.labelItemEditing);
            this.Controls.Add(this.labelType2);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.labelItemTitle);
            this.Controls.Add(this.linkLabelAdministration);
            this.Controls.Add(this.labelAdministration);
            this.Controls.Add(this.labelCollectionName);
            this.Controls.Add(this.pictureBoxIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameTaskPaneItemViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.FrameTaskPaneItemViewer_Load);
            this.Resize += new System.EventHandler(this.FrameTaskPaneItemViewer_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.Label labelCollectionName;
        private System.Windows.Forms.LinkLabel linkLabelAdministration;
        private System.Windows.Forms.Label labelAdministration;
        private System.Windows.Forms.Label labelItemTitle;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label labelType2;
        private System.Windows.Forms.Label labelItemEditing;
        private System.Windows.Forms.LinkLabel linkLabelChangeThumbnail;
        private System.Windows.Forms.LinkLabel linkLabelPermissions;
        private System.Windows.Forms.LinkLabel linkLabelShowImage;
        private System.Windows.Forms.Label labelOtherTasks;
        private System.Windows.Forms.LinkLabel linkLabelUploadManager;
        private System.Windows.Forms.LinkLabel linkLabelTemplateCreator;
        private System.Windows.Forms.LinkLabel linkLabelProjectSettings;
        private System.Windows.Forms.LinkLabel labelProjectName;
    }
}
