using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class DialogAutoUpdatesReady2Install : Form
    {
        private IContainer components;
        private Button buttonYesInstall;
        private Button buttonNoInstallLater;
        private Panel panelInstallReady;
        private Label labelInstructions;
        private CheckBox checkBoxCheckForUpdates;

        public DialogAutoUpdatesReady2Install()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style );

            InitializeComponent();
        }

        private void buttonNoInstallLater_Click(object sender, EventArgs e)
        {
            if (this.checkBoxCheckForUpdates.Checked)
            {
                cdmOptionsGlobal.Instance.CheckForUpdates = false;
            }
            else
            {
                cdmOptionsGlobal.Instance.CheckForUpdates = true;
            }

            try
            {
                cdmOptionsGlobal.Instance.SaveUserGlobalOptions();
            }
            catch (Exception)
            {

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogAutoUpdatesReady2Install));
            this.buttonYesInstall = new Button();
            this.buttonNoInstallLater = new Button();
            this.panelInstallReady = new Panel();
            this.labelInstructions = new Label();
            this.checkBoxCheckForUpdates = new CheckBox();
            this.panelInstallReady.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonYesInstall
            // 
            resources.ApplyResources(this.buttonYesInstall, "buttonYesInstall");
            this.buttonYesInstall.DialogResult = DialogResult.Yes;
            this.buttonYesInstall.Name = "buttonYesInstall";
            this.buttonYesInstall.UseVisualStyleBackColor = true;
            // 
            // buttonNoInstallLater
            // 
            resources.ApplyResources(this.buttonNoInstallLater, "buttonNoInstallLater");
            this.buttonNoInstallLater.DialogResult = DialogResult.Cancel;
            this.buttonNoInstallLater.Name = "buttonNoInstallLater";
            this.buttonNoInstallLater.UseVisualStyleBackColor = true;
            this.buttonNoInstallLater.Click += new EventHandler(this.buttonNoInstallLater_Click);
            // 
            // panelInstallReady
            // 
            resources.ApplyResources(this.panelInstallReady, "panelInstallReady");
            this.panelInstallReady.BackColor = Color.White;
            this.panelInstallReady.BorderStyle = BorderStyle.FixedSingle;
            this.panelInstallReady.Controls.Add(this.checkBoxCheckForUpdates);
            this.panelInstallReady.Controls.Add(this.labelInstructions);
            this.panelInstallReady.Name = "panelInstallReady";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // checkBoxCheckForUpdates
            // 
            resources.ApplyResources(this.checkBoxCheckForUpdates, "checkBoxCheckForUpdates");
            this.checkBoxCheckForUpdates.Name = "checkBoxCheckForUpdates";
            this.checkBoxCheckForUpdates.UseVisualStyleBackColor = true;
            // 
            // DialogAutoUpdatesReady2Install
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonNoInstallLater;
            this.ControlBox = false;
            this.Controls.Add(this.panelInstallReady);
            this.Controls.Add(this.buttonNoInstallLater);
            this.Controls.Add(this.buttonYesInstall);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogAutoUpdatesReady2Install";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.panelInstallReady.ResumeLayout(false);
            this.panelInstallReady.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
