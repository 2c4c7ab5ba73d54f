/*
 * Shows read-only details of the current profile and its collection on a settings page derived
 * from FrameTemplate, and opens the export dialog from a button. The constructor reads the values
 * from cdmProfile.Instance once, after InitializeComponent has created the labels, so later
 * profile changes are not reflected here. On load, the caption labels are tinted gray and the
 * three section headings blue. Paint draws a rule from the right edge of each heading across to
 * near the frame's right side.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class FrameProjectSettingsGeneral : FrameTemplate
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelAbout;
        private System.Windows.Forms.Label labelExport;
        private System.Windows.Forms.Label labelCollectionInfo;
        private System.Windows.Forms.Label labelProjectName;
        private System.Windows.Forms.Label labelSharedStatus;
        private System.Windows.Forms.Label labelCollectionServerAddress;
        private System.Windows.Forms.Label labelCollectionStatus;
        private System.Windows.Forms.Label labelCollectionPermissions;
        private System.Windows.Forms.Label labelCollectionName;
        private System.Windows.Forms.Label labelExportInstructions;
        private System.Windows.Forms.Button buttonExportSettings;
        private System.Windows.Forms.Label labelProjectNameSetting;
        private System.Windows.Forms.Label labelProjectStatusSetting;
        private System.Windows.Forms.Label labelCollectionServerAddressSetting;
        private System.Windows.Forms.Label labelCollectionNameSetting;
        private System.Windows.Forms.Label labelCollectionStatusSetting;
        private System.Windows.Forms.Label labelCollectionPermissionsSetting;

        #region COnstructor, Form Event Handlers etc
        /// <summary>
        /// constructor.
        /// </summary>
        public FrameProjectSettingsGeneral()
        {
            // Set font to that of message boxes.
            System.Drawing.Font font = SystemFonts.MessageBoxFont;
            // A new Font is built from the message-box font's name, size and style. It is set
            // before InitializeComponent so that child controls without their own font inherit it.
            this.Font = new Font(font.Name, font.SizeInPoints, font.Style);

            // Required to make the Windows Form Designer support the controls on the form
            InitializeComponent();

            // This and the assignments below must come after InitializeComponent, because the
            // label fields are null until it runs.
            labelProjectNameSetting.Text = cdmProfile.Instance.ProfileNameWithEscapedAmpersand;
            // Any profile type other than shared falls through to the local text.
            if (cdmProfile.PROFILE_TYPE.shared == cdmProfile.Instance.ProfileType)
            {
                // The profile location is passed as format argument 0 and Environment.NewLine as
                // argument 1, so the resource string can place the location on its own line.
                labelProjectStatusSetting.Text =
                    string.Format(Resources.ApplicationStrings.ProjectSettingsShared, cdmProfile.Instance.ProfileLocation, Environment.NewLine);
            }
            else
            {
                labelProjectStatusSetting.Text = Resources.ApplicationStrings.ProjectSettingsLocal;
            }
            labelCollectionServerAddressSetting.Text = cdmProfile.Instance.Collection.serverURL;
            labelCollectionNameSetting.Text = cdmProfile.Instance.Collection.CollectionName;
            // The escaped-ampersand name is used because a Label treats a single & as a mnemonic
            // prefix and would hide it.
            labelTitle.Text = string.Format(Resources.ApplicationStrings.ProjectSettingsFrameGeneral, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            // Only the title is enlarged: two points above the frame font, and bold.
            labelTitle.Font = new Font(font.Name, font.SizeInPoints + 2, System.Drawing.FontStyle.Bold);
            string permissions = cdmProfile.Instance.Collection.CollectionPermissions;
            // A null or empty permissions string is shown as the no-restrictions text rather than
            // as a blank label.
            if (string.IsNullOrEmpty(permissions))
            {
                labelCollectionPermissionsSetting.Text = Resources.ApplicationStrings.ProjectSettingsNoRestrictions;
            }
            else
            {
                labelCollectionPermissionsSetting.Text = permissions;
            }

            if (cdmProfile.Instance.Collection.IsPublished)
            {
                labelCollectionStatusSetting.Text = Resources.ApplicationStrings.ProjectSettingsPublished;
            }
            else
            {
                labelCollectionStatusSetting.Text = Resources.ApplicationStrings.ProjectSettingsNotPublished;
            }
        }

        /// <summary>
        /// Handle form load by setting various labes to correct color
        /// </summary>
        private void FrameProjectSettingsGeneral_Load(object sender, EventArgs e)
        {
            // Only caption and heading labels are recolored; the value labels keep the default
            // color.
            labelInstructions.ForeColor = GrayTextColor;
            labelProjectName.ForeColor = GrayTextColor;
            labelSharedStatus.ForeColor = GrayTextColor;
            labelCollectionServerAddress.ForeColor = GrayTextColor;
            labelCollectionName.ForeColor = GrayTextColor;
            labelCollectionStatus.ForeColor = GrayTextColor;
            labelCollectionPermissions.ForeColor = GrayTextColor;
            labelExportInstructions.ForeColor = GrayTextColor;
            labelCollectionInfo.ForeColor = BlueTextColor;
            labelAbout.ForeColor = BlueTextColor;
            labelExport.ForeColor = BlueTextColor;
        }

        /// <summary>
        /// Handle paint event by drawing the lines after the heads
        /// </summary>
        private void FrameProjectSettingsGeneral_Paint(object sender, PaintEventArgs e)
        {
            // A new pen is created on each paint and disposed at the end of this handler.
            Pen p = new Pen(GrayTextColor);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            Point pStart, pEnd;
            // Each rule starts at the heading's right edge and at its vertical midpoint. For
            // example, Top 40 and Height 17 give Y = 40 + 8 = 48, because the division is integer
            // division.
            pStart = new Point(labelAbout.Right, labelAbout.Top + labelAbout.Height / 2);
            // The end X is this.Right minus 15, and Y is copied from the start point so the line
            // stays horizontal.
            pEnd = new Point(this.Right - 15, pStart.Y);
            e.Graphics.DrawLine(p, pStart, pEnd);
            pStart = new Point(labelCollectionInfo.Right, labelCollectionInfo.Top + labelCollectionInfo.Height / 2);
            pEnd = new Point(this.Right - 15, pStart.Y);
            e.Graphics.DrawLine(p, pStart, pEnd);
            pStart = new Point(labelExport.Right, labelExport.Top + labelExport.Height / 2);
            pEnd = new Point(this.Right - 15, pStart.Y);
            e.Graphics.DrawLine(p, pStart, pEnd);
            p.Dispose();
        }
        #endregion

        #region EXPORT
        /// <summary>
        /// Show the export project dialog
        /// </summary>
        private void buttonExportSettings_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog after the modal ShowDialog call returns, and
            // this frame is passed as its owner.
            using (Form dialog = new DialogExportProject())
            {
                dialog.ShowDialog(this);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, and only if it was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsGeneral));
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelAbout = new System.Windows.Forms.Label();
            this.labelExport = new System.Windows.Forms.Label();
            this.labelCollectionInfo = new System.Windows.Forms.Label();
            this.labelProjectName = new System.Windows.Forms.Label();
            this.labelSharedStatus = new System.Windows.Forms.Label();
            this.labelCollectionServerAddress = new System.Windows.Forms.Label();
            this.labelCollectionStatus = new System.Windows.Forms.Label();
            this.labelCollectionPermissions = new System.Windows.Forms.Label();
            this.labelCollectionName = new System.Windows.Forms.Label();
            this.labelExportInstructions = new System.Windows.Forms.Label();
            this.buttonExportSettings = new System.Windows.Forms.Button();
            this.labelProjectNameSetting = new System.Windows.Forms.Label();
            this.labelProjectStatusSetting = new System.Windows.Forms.Label();
            this.labelCollectionServerAddressSetting = new System.Windows.Forms.Label();
            this.labelCollectionNameSetting = new System.Windows.Forms.Label();
            this.labelCollectionStatusSetting = new System.Windows.Forms.Label();
            this.labelCollectionPermissionsSetting = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelAbout
            // 
            resources.ApplyResources(this.labelAbout, "labelAbout");
            this.labelAbout.Name = "labelAbout";
            // 
            // labelExport
            // 
            resources.ApplyResources(this.labelExport, "labelExport");
            this.labelExport.Name = "labelExport";
            // 
            // labelCollectionInfo
            // 
            resources.ApplyResources(this.labelCollectionInfo, "labelCollectionInfo");
            this.labelCollectionInfo.Name = "labelCollectionInfo";
            // 
            // labelProjectName
            // 
            resources.ApplyResources(this.labelProjectName, "labelProjectName");
            this.labelProjectName.Name = "labelProjectName";
            // 
            // labelSharedStatus
            // 
            resources.ApplyResources(this.labelSharedStatus, "labelSharedStatus");
            this.labelSharedStatus.Name = "labelSharedStatus";
            // 
            // labelCollectionServerAddress
            // 
            resources.ApplyResources(this.labelCollectionServerAddress, "labelCollectionServerAddress");
            this.labelCollectionServerAddress.Name = "labelCollectionServerAddress";
            // 
            // labelCollectionStatus
            // 
            resources.ApplyResources(this.labelCollectionStatus, "labelCollectionStatus");
            this.labelCollectionStatus.Name = "labelCollectionStatus";
            // 
            // labelCollectionPermissions
            // 
            resources.ApplyResources(this.labelCollectionPermissions, "labelCollectionPermissions");
            this.labelCollectionPermissions.Name = "labelCollectionPermissions";
            // 
            // labelCollectionName
            // 
            resources.ApplyResources(this.labelCollectionName, "labelCollectionName");
            this.labelCollectionName.Name = "labelCollectionName";
            // 
            // labelExportInstructions
            // 
            resources.ApplyResources(this.labelExportInstructions, "labelExportInstructions");
            this.labelExportInstructions.Name = "labelExportInstructions";
            // 
            // buttonExportSettings
            // 
            resources.ApplyResources(this.buttonExportSettings, "buttonExportSettings");
            this.buttonExportSettings.Name = "buttonExportSettings";
            this.buttonExportSettings.UseVisualStyleBackColor = true;
            this.buttonExportSettings.Click += new System.EventHandler(this.buttonExportSettings_Click);
            // 
            // labelProjectNameSetting
            // 
            resources.ApplyResources(this.labelProjectNameSetting, "labelProjectNameSetting");
            this.labelProjectNameSetting.Name = "labelProjectNameSetting";
            // 
            // labelProjectStatusSetting
            // 
            resources.ApplyResources(this.labelProjectStatusSetting, "labelProjectStatusSetting");
            this.labelProjectStatusSetting.Name = "labelProjectStatusSetting";
            // 
            // labelCollectionServerAddressSetting
            // 
            resources.ApplyResources(this.labelCollectionServerAddressSetting, "labelCollectionServerAddressSetting");
            this.labelCollectionServerAddressSetting.Name = "labelCollectionServerAddressSetting";
            // 
            // labelCollectionNameSetting
            // 
            resources.ApplyResources(this.labelCollectionNameSetting, "labelCollectionNameSetting");
            this.labelCollectionNameSetting.Name = "labelCollectionNameSetting";
            // 
            // labelCollectionStatusSetting
            // 
            resources.ApplyResources(this.labelCollectionStatusSetting, "labelCollectionStatusSetting");
            this.labelCollectionStatusSetting.Name = "labelCollectionStatusSetting";
            // 
            // labelCollectionPermissionsSetting
            // 
            resources.ApplyResources(this.labelCollectionPermissionsSetting, "labelCollectionPermissionsSetting");
            this.labelCollectionPermissionsSetting.Name = "labelCollectionPermissionsSetting";
            // 
            // FrameProjectSettingsGeneral
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelCollectionPermissionsSetting);
            this.Controls.Add(this.labelCollectionStatusSetting);
            this.Controls.Add(this.labelCollectionNameSetting);
            this.Controls.Add(this.labelCollectionServerAddressSetting);
            this.Controls.Add(this.labelProjectStatusSetting);
            this.Controls.Add(this.labelProjectNameSetting);
            this.Controls.Add(this.buttonExportSettings);
            this.Controls.Add(this.labelExportInstructions);
            this.Controls.Add(this.labelCollectionName);
            this.Controls.Add(this.labelCollectionPermissions);
            this.Controls.Add(this.labelCollectionStatus);
            this.Controls.Add(this.labelCollectionServerAddress);
            this.Controls.Add(this.labelSharedStatus);
            this.Controls.Add(this.labelProjectName);
            this.Controls.Add(this.labelCollectionInfo);
            this.Controls.Add(this.labelExport);
            this.Controls.Add(this.labelAbout);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelTitle);
            this.Name = "FrameProjectSettingsGeneral";
            this.Load += new System.EventHandler(this.FrameProjectSettingsGeneral_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameProjectSettingsGeneral_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
