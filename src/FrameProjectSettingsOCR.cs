/*
 * Builds a borderless OCR settings panel for the current profile whose layout depends on whether
 * OCR is active. The constructor sets fonts, creates the controls and calls loadSettings, which
 * reads dmOCRWrapper.Instance and either shows the license code, page counts, recognition
 * languages and fast-mode box or hides them and shows the activation button. SaveSettings writes
 * only the fast-mode choice back to cdmProfile.Instance. The button and link handlers hand off to
 * dmOCRWrapper for activation, language choice and clearing the serial number.
 */
using System;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class FrameProjectSettingsOCR : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelOCRFastModeInstructions;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.CheckBox checkBoxOCRFastMode;
        private System.Windows.Forms.Button buttonOCRChangeLanguages;
        private System.Windows.Forms.TextBox textBoxRecognitionLanguages;
        private System.Windows.Forms.Label labelRecognitionLanguageInstructions;
        private System.Windows.Forms.Button buttonActivateOCR;
        private System.Windows.Forms.Label labelOCRLicenseInfo;
        private System.Windows.Forms.Label labelOCRLicenseInstructions;
        private System.Windows.Forms.Label labelPageLimitInstructions;
        private System.Windows.Forms.Label labelPageLimit;
        private System.Windows.Forms.Label labelActivateInstruction2;
        private System.Windows.Forms.Label labelResetOCRLicense;
        private System.Windows.Forms.LinkLabel linkLabelResetOCRLicense;

        public FrameProjectSettingsOCR()
        {
            // The message box font is assigned before InitializeComponent so that controls without
            // their own font inherit it as the ambient font.
            System.Drawing.Font myFont = System.Drawing.SystemFonts.MessageBoxFont;
            Font = new System.Drawing.Font(myFont.Name, myFont.SizeInPoints, myFont.Style);

            InitializeComponent();
            // The profile name comes pre-escaped because a Label treats a single ampersand as a
            // mnemonic prefix and would otherwise drop it from the title.
            labelTitle.Text = string.Format(Resources.ApplicationStrings.ProjectSettingsFrameOCR, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            // The title is two points larger and bold, so a 9 pt system font gives an 11 pt bold
            // title.
            labelTitle.Font = new System.Drawing.Font(myFont.Name, myFont.SizeInPoints + 2, System.Drawing.FontStyle.Bold);
            // Must follow InitializeComponent because it reads and moves controls that are created
            // there.
            loadSettings();
        }

        /// <summary>
        /// The layout is chosen once from dmOCRWrapper.Instance.Active. Each branch sets visibility
        /// for its own controls, but the inactive branch also changes size, anchor and position in
        /// ways the active branch does not undo.
        /// </summary>
        private void loadSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            if (dmOCRWrapper.Instance.Active)
            {
                labelActivateInstruction2.Visible = false;
                labelOCRLicenseInstructions.Visible = true;
                labelPageLimitInstructions.Visible = true;
                labelRecognitionLanguageInstructions.Visible = true;
                labelOCRFastModeInstructions.Visible = true;
                textBoxRecognitionLanguages.Visible = true;
                buttonOCRChangeLanguages.Visible = true;
                checkBoxOCRFastMode.Visible = true;
                labelPageLimit.Visible = true;

                // Aligns the license text with the page limit label in the active layout.
                labelOCRLicenseInfo.Left = labelPageLimit.Left;
                labelOCRLicenseInfo.Text = string.Format(Resources.ApplicationStrings.OCRActivatedLicenseCode, dmOCRWrapper.Instance.LicenseCode);
                labelPageLimit.Text = string.Format(Resources.ApplicationStrings.OCRPageCount, dmOCRWrapper.Instance.PagesRemaining, dmOCRWrapper.Instance.TotalPages);
                // The checkbox starts from the stored profile value, which SaveSettings later
                // writes back.
                checkBoxOCRFastMode.Checked = profile.OCRFastMode;

                populateOCRLangauages();

                buttonActivateOCR.Visible = false;
                labelInstructions.Visible = true;
                labelResetOCRLicense.Visible = true;
                linkLabelResetOCRLicense.Visible = true;
            }
            else
            {
                labelOCRLicenseInstructions.Visible = false;
                labelPageLimitInstructions.Visible = false;
                labelRecognitionLanguageInstructions.Visible = false;
                labelOCRFastModeInstructions.Visible = false;
                textBoxRecognitionLanguages.Visible = false;
                buttonOCRChangeLanguages.Visible = false;
                checkBoxOCRFastMode.Visible = false;
                labelPageLimit.Visible = false;

                labelOCRLicenseInfo.Left = labelInstructions.Left;
                // AutoSize is turned off so that the Width and Height set below are kept instead
                // of being recalculated from the text.
                labelOCRLicenseInfo.AutoSize = false;
                // Leaves equal margins on both sides, so a 400 px client area with Left at 20
                // gives a width of 360.
                labelOCRLicenseInfo.Width = this.ClientSize.Width - labelOCRLicenseInfo.Left * 2; ;
                labelOCRLicenseInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                labelOCRLicenseInfo.Text = string.Format(Resources.ApplicationStrings.ActivateOCRInstructions1);
                // Doubles the preferred height to give the wrapped activation text more vertical
                // room.
                labelOCRLicenseInfo.Height = labelOCRLicenseInfo.PreferredHeight * 2;
                // Places the label's bottom edge 3 px above the activation button.
                labelOCRLicenseInfo.Top = buttonActivateOCR.Top - labelOCRLicenseInfo.Height - 3;

                // The reset prompt sits 40 px below the second activation instruction, and the
                // link sits directly under the prompt.
                labelResetOCRLicense.Top = labelActivateInstruction2.Bottom + 40;
                linkLabelResetOCRLicense.Top = labelResetOCRLicense.Bottom;
                labelActivateInstruction2.Visible = true;
                labelActivateInstruction2.Left = labelInstructions.Left;
                
                labelInstructions.Visible = false;
                buttonActivateOCR.Visible = true;

                // The reset option is offered only when a serial number has already been entered.
                // In the active layout it is always shown.
                if(dmOCRWrapper.CheckSerialNumberEntered())
                {
                    labelResetOCRLicense.Visible = true;
                    linkLabelResetOCRLicense.Visible = true;
                }
                else
                {
                    labelResetOCRLicense.Visible = false;
                    linkLabelResetOCRLicense.Visible = false;
                }
            }
        }

        /// <summary>
        /// Joins the language names with "; ", so three languages give "A; B; C". An empty
        /// Languages collection leaves the box empty, and the first name gets no separator because
        /// the text is still empty at that point.
        /// </summary>
        private void populateOCRLangauages()
        {
            textBoxRecognitionLanguages.Text = "";
            foreach (dmOCRWrapper.OCRLanguage language in dmOCRWrapper.Instance.Languages)
            {
                if (string.IsNullOrEmpty(textBoxRecognitionLanguages.Text))
                {
                    textBoxRecognitionLanguages.Text = language.LanguageName;
                }
                else
                {
                    textBoxRecognitionLanguages.Text += "; " + language.LanguageName;
                }
            }
        }

        /// <summary>
        /// Save the dialog settings
        /// </summary>
        /// <returns>true if the settings were saved successfully. false otherwise.</returns>
        public bool SaveSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            // Only the fast-mode setting is stored here. The language box is read-only and is
            // changed through the language dialog instead.
            profile.OCRFastMode = checkBoxOCRFastMode.Checked;

            // Returns true in every case.
            return true;
        }

        private void FrameProjectSettingsOCR_Load(object sender, EventArgs e)
        {
            // These labels are recolored in the Load handler rather than in the constructor.
            this.labelRecognitionLanguageInstructions.ForeColor = FrameTemplate.GrayTextColor;
            this.labelOCRFastModeInstructions.ForeColor = FrameTemplate.GrayTextColor;
            this.labelPageLimitInstructions.ForeColor = FrameTemplate.GrayTextColor;
            this.labelOCRLicenseInstructions.ForeColor = FrameTemplate.GrayTextColor;
            this.labelInstructions.ForeColor = FrameTemplate.GrayTextColor;
            this.labelResetOCRLicense.ForeColor = FrameTemplate.GrayTextColor;
        }

        private void buttonOCRChangeLanguages_Click(object sender, EventArgs e)
        {
            DialogChooseOCRLanguages form = new DialogChooseOCRLanguages();

            // The dialog is shown modally with this form as its owner.
            DialogResult dr = form.ShowDialog(this);

            // Only OK refreshes the list from dmOCRWrapper. Any other result leaves the text
            // unchanged.
            if (DialogResult.OK == dr)
            {
                populateOCRLangauages();
            }
        }

        private void buttonActivateOCR_Click(object sender, EventArgs e)
        {
            dmOCRWrapper.ActivateOCR();
        }

        private void linkLabelResetOCRLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The user must confirm before the serial number is cleared. Choosing No does nothing.
            DialogResult result = MessageBox.Show(Resources.ApplicationStrings.ClearOCRWarning,
                Resources.ApplicationStrings.ClearOCRWarningTitle, MessageBoxButtons.YesNo);

            if (System.Windows.Forms.DialogResult.Yes == result)
            {
                dmOCRWrapper.ClearSerialNumber();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when managed cleanup is requested and the container
            // exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Each control takes its layout and text from the form's resources, keyed by the control's
        /// name, and the form itself uses "$this". The language box is read-only, and SuspendLayout
        /// holds layout until the controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsOCR));
            this.labelOCRFastModeInstructions = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.checkBoxOCRFastMode = new System.Windows.Forms.CheckBox();
            this.buttonOCRChangeLanguages = new System.Windows.Forms.Button();
            this.textBoxRecognitionLanguages = new System.Windows.Forms.TextBox();
            this.labelRecognitionLanguageInstructions = new System.Windows.Forms.Label();
            this.buttonActivateOCR = new System.Windows.Forms.Button();
            this.labelOCRLicenseInfo = new System.Windows.Forms.Label();
            this.labelOCRLicenseInstructions = new System.Windows.Forms.Label();
            this.labelPageLimitInstructions = new System.Windows.Forms.Label();
            this.labelPageLimit = new System.Windows.Forms.Label();
            this.labelActivateInstruction2 = new System.Windows.Forms.Label();
            this.labelResetOCRLicense = new System.Windows.Forms.Label();
            this.linkLabelResetOCRLicense = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelOCRFastModeInstructions
            // 
            resources.ApplyResources(this.labelOCRFastModeInstructions, "labelOCRFastModeInstructions");
            this.labelOCRFastModeInstructions.Name = "labelOCRFastModeInstructions";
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
            // checkBoxOCRFastMode
            // 
            resources.ApplyResources(this.checkBoxOCRFastMode, "checkBoxOCRFastMode");
            this.checkBoxOCRFastMode.Name = "checkBoxOCRFastMode";
            this.checkBoxOCRFastMode.UseVisualStyleBackColor = true;
            // 
            // buttonOCRChangeLanguages
            // 
            resources.ApplyResources(this.buttonOCRChangeLanguages, "buttonOCRChangeLanguages");
            this.buttonOCRChangeLanguages.Name = "buttonOCRChangeLanguages";
            this.buttonOCRChangeLanguages.UseVisualStyleBackColor = true;
            this.buttonOCRChangeLanguages.Click += new System.EventHandler(this.buttonOCRChangeLanguages_Click);
            // 
            // textBoxRecognitionLanguages
            // 
            resources.ApplyResources(this.textBoxRecognitionLanguages, "textBoxRecognitionLanguages");
            this.textBoxRecognitionLanguages.Name = "textBoxRecognitionLanguages";
            this.textBoxRecognitionLanguages.ReadOnly = true;
            // 
            // labelRecognitionLanguageInstructions
            // 
            resources.ApplyResources(this.labelRecognitionLanguageInstructions, "labelRecognitionLanguageInstructions");
            this.labelRecognitionLanguageInstructions.Name = "labelRecognitionLanguageInstructions";
            // 
            // buttonActivateOCR
            // 
            resources.ApplyResources(this.buttonActivateOCR, "buttonActivateOCR");
            this.buttonActivateOCR.Name = "buttonActivateOCR";
            this.buttonActivateOCR.UseVisualStyleBackColor = true;
            this.buttonActivateOCR.Click += new System.EventHandler(this.buttonActivateOCR_Click);
            // 
            // labelOCRLicenseInfo
            // 
            resources.ApplyResources(this.labelOCRLicenseInfo, "labelOCRLicenseInfo");
            this.labelOCRLicenseInfo.Name = "labelOCRLicenseInfo";
            // 
            // labelOCRLicenseInstructions
            // 
            resources.ApplyResources(this.labelOCRLicenseInstructions, "labelOCRLicenseInstructions");
            this.labelOCRLicenseInstructions.Name = "labelOCRLicenseInstructions";
            // 
            // labelPageLimitInstructions
            // 
            resources.ApplyResources(this.labelPageLimitInstructions, "labelPageLimitInstructions");
            this.labelPageLimitInstructions.Name = "labelPageLimitInstructions";
            // 
            // labelPageLimit
            // 
            resources.ApplyResources(this.labelPageLimit, "labelPageLimit");
            this.labelPageLimit.Name = "labelPageLimit";
            // 
            // labelActivateInstruction2
            // 
            resources.ApplyResources(this.labelActivateInstruction2, "labelActivateInstruction2");
            this.labelActivateInstruction2.Name = "labelActivateInstruction2";
            this.labelActivateInstruction2.UseMnemonic = false;
            // 
            // labelResetOCRLicense
            // 
            resources.ApplyResources(this.labelResetOCRLicense, "labelResetOCRLicense");
            this.labelResetOCRLicense.Name = "labelResetOCRLicense";
            // 
            // linkLabelResetOCRLicense
            // 
            resources.ApplyResources(this.linkLabelResetOCRLicense, "linkLabelResetOCRLicense");
            this.linkLabelResetOCRLicense.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelResetOCRLicense.Name = "linkLabelResetOCRLicense";
            this.linkLabelResetOCRLicense.TabStop = true;
            this.linkLabelResetOCRLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelResetOCRLicense_LinkClicked);
            // 
            // FrameProjectSettingsOCR
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.linkLabelResetOCRLicense);
            this.Controls.Add(this.labelResetOCRLicense);
            this.Controls.Add(this.labelActivateInstruction2);
            this.Controls.Add(this.labelPageLimit);
            this.Controls.Add(this.labelPageLimitInstructions);
            this.Controls.Add(this.labelOCRLicenseInstructions);
            this.Controls.Add(this.buttonActivateOCR);
            this.Controls.Add(this.labelOCRLicenseInfo);
            this.Controls.Add(this.labelOCRFastModeInstructions);
            this.Controls.Add(this.checkBoxOCRFastMode);
            this.Controls.Add(this.buttonOCRChangeLanguages);
            this.Controls.Add(this.textBoxRecognitionLanguages);
            this.Controls.Add(this.labelRecognitionLanguageInstructions);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameProjectSettingsOCR";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.FrameProjectSettingsOCR_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
