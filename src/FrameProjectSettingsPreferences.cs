/*
 * Shows and edits the current profile's spell-check, vocabulary download, archival staging and
 * upload settings. The constructor copies values from cdmProfile.Instance into the controls. It
 * enables the archival controls only when the profile's archive file manager is enabled, and
 * enables the shared-directory box only for non-HTTP upload. SaveSettings writes the controls back
 * in order and returns false after showing an error when a number fails to parse or a required
 * directory is missing; values written before that step stay changed. Event handlers keep the
 * controls in step with the radio buttons, fill path boxes from a folder dialog and move the
 * archive file manager to its next volume.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CONTENTdm.Interfaces;

namespace SOLRINOR
{
    public partial class FrameProjectSettingsPreferences : FrameTemplate
    {
        /// <summary>
        /// Reference taken from cdmProfile.Instance in the constructor; SaveSettings writes through
        /// this field rather than re-reading Instance.
        /// </summary>
        cdmProfile prof;
        public FrameProjectSettingsPreferences() {
            // Set before InitializeComponent so child controls that inherit the parent font get
            // the system message-box font.
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();

            prof = cdmProfile.Instance;
            // The profile name has its ampersands escaped so the label does not treat a single &
            // as a mnemonic marker.
            labelTitle.Text = String.Format(Resources.ApplicationStrings.ProjectSettingsFrameOptions, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            labelTitle.Font = new Font(f.Name, f.SizeInPoints + 2, FontStyle.Bold);

            checkBoxMetadataBackgroundSpellcheck.Checked = prof.SpellCheckBackground;
            // The check box is the inverse of the profile flag: checked means full-text spell
            // check is off. SaveSettings inverts it back.
            checkBoxSpellCheckNoFullText.Checked = !prof.SpellCheckFullText;

            // The count is shown as text; SaveSettings parses whatever text the combo box holds at
            // that point.
            comboBoxTermsToDownload.Text = prof.CVocabTermsToDownload.ToString();

            //archival file manager settings
            if (prof.ArchiveFileManager == null)
                throw new ApplicationException(Resources.ErrorMessages.SettingsNotLoaded);
            
            // The staging path is loaded only when the manager is enabled. When it is disabled,
            // the archival controls are greyed and SaveSettings skips validating the staging box.
            if (prof.ArchiveFileManager.Enabled) {
                textBoxStagingArea.Text = prof.ArchiveFileManager.StagingArea;
                textBoxStagingArea.Enabled = true;
                labelArchivalFileManagement.Enabled = true;
                labelArchivalInstructions.Enabled = true;
                labelArchivalVolumeLocation.Enabled = true;
                buttonBrowse2.Enabled = true;
                buttonCloseVolume.Enabled = true;
            }
            else {
                labelArchivalFileManagement.Enabled = false;
                textBoxStagingArea.Enabled = false;
                labelArchivalInstructions.Enabled = false;
                labelArchivalVolumeLocation.Enabled = false;
                buttonCloseVolume.Enabled = false;
                buttonBrowse2.Enabled = false;
            }

            //upload method settings
            if (prof.UploadMethod == cdmTypeClass.UploadMethod.HTTP) {
                radioButtonHTTP.Checked = true;
            }
            else {
                // Any upload method other than HTTP is shown as shared directory.
                radioButtonSharedDirectory.Checked = true;
            }
            textBoxShared.Text = prof.SharedDirectory;
            // Applies the enabled state again after the shared path has been filled in.
            SetRadioButtonSettings();//sets radio buttons
        }

        /// <summary>
        /// Returns true only when every value has been written; the order is spell-check flags,
        /// vocabulary count, staging area, then upload method.
        /// </summary>
        public bool SaveSettings() {
            try {
                prof.SpellCheckBackground = checkBoxMetadataBackgroundSpellcheck.Checked;
                prof.SpellCheckFullText = !checkBoxSpellCheckNoFullText.Checked;
                // Text that is not a whole number, such as "abc", throws FormatException, which
                // the catch below reports to the user.
                prof.CVocabTermsToDownload = Convert.ToInt32(comboBoxTermsToDownload.Text);

                //archival file manager settings
                if (prof.ArchiveFileManager.Enabled) {
                    // A missing staging folder aborts the save. The spell-check flags and
                    // vocabulary count have already been written to the profile at that point.
                    if (Directory.Exists(textBoxStagingArea.Text)) {
                        prof.ArchiveFileManagerStagingArea = textBoxStagingArea.Text;
                    }
                    else {
                        SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.StagingDirectoryNoExist, textBoxStagingArea.Text));
                        return false;
                    }
                }

                if (radioButtonHTTP.Checked) {
                    // With HTTP chosen, the profile's shared directory keeps its old value.
                    prof.UploadMethod = cdmTypeClass.UploadMethod.HTTP;
                }
                else {
                    //if the new one is a shared directory, we need to check that we can move to that directory
                    prof.UploadMethod = cdmTypeClass.UploadMethod.Shared;
                    // The upload method is already set to Shared before this check. If the folder
                    // is missing, the profile stays on Shared with its previous SharedDirectory.
                    if (Directory.Exists(textBoxShared.Text)) {
                        prof.SharedDirectory = textBoxShared.Text;
                    }
                    else {
                        SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.SharedDirectoryNoExist, textBoxShared.Text));
                        return false;
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException ex) {
                SOLRINORMessageBox.ShowError(ex.Message);
                return false;
            }
            catch (FormatException ex) {
                SOLRINORMessageBox.ShowError(ex.Message);
                return false;
            }
            catch (OverflowException ex) {
                // Convert.ToInt32 on text outside the Int32 range, such as "3000000000", ends up
                // here.
                SOLRINORMessageBox.ShowError(ex.Message);
                return false;
            }
            return true;
        }

        #region "Radio button handlers"
        /// <summary>Sets the radio buttons depending on the profile settings</summary>
        private void SetRadioButtonSettings() {
            // The shared path and its browse button are editable only while the HTTP button is
            // unchecked.
            if (radioButtonHTTP.Checked) {
                textBoxShared.Enabled = false;
                buttonBrowse.Enabled = false;
            }
            else {
                textBoxShared.Enabled = true;
                buttonBrowse.Enabled = true;
            }
        }
        #endregion

        #region "Member event handlers"
        private void FrameProjectSettingsPreferences_Load(object sender, EventArgs e) {
            // Section headers use the blue color and instruction text uses the gray color, both
            // from FrameTemplate.
            labelArchivalFileManagement.ForeColor = BlueTextColor;
            labelUploadMethod.ForeColor = BlueTextColor;
            labelSpellCheck.ForeColor = BlueTextColor;
            labelControlledVocabularyDownload.ForeColor = BlueTextColor;

            labelDirectory.ForeColor = GrayTextColor;
            labelArchivalInstructions.ForeColor = GrayTextColor;
        }

        private void FrameProjectSettingsPreferences_Paint(object sender, PaintEventArgs e) {
            Pen p = new Pen(GrayTextColor);
            p.DashStyle = DashStyle.Solid;

            Point p1, p2;
            // Only the archival separator depends on its label being visible; the other three
            // lines are always drawn.
            if (labelArchivalFileManagement.Visible) {
                // The separator runs from the label's right edge at its vertical middle to x =
                // this.Right - 15. For example, Top 40 and Height 20 give y = 50.
                p1 = new Point(labelArchivalFileManagement.Right, labelArchivalFileManagement.Top + labelArchivalFileManagement.Height / 2);
                p2 = new Point((this.Right - 15), p1.Y);
                e.Graphics.DrawLine(p, p1, p2);
            }

            p1 = new Point(labelUploadMethod.Right, labelUploadMethod.Top + labelUploadMethod.Height / 2);
            p2 = new Point((this.Right - 15), p1.Y);
            e.Graphics.DrawLine(p, p1, p2);

            p1 = new Point(labelSpellCheck.Right, labelSpellCheck.Top + labelSpellCheck.Height / 2);
            p2 = new Point((this.Right - 15), p1.Y);
            e.Graphics.DrawLine(p, p1, p2);

            p1 = new Point(labelControlledVocabularyDownload.Right, labelControlledVocabularyDownload.Top + labelControlledVocabularyDownload.Height / 2);
            p2 = new Point((this.Right - 15), p1.Y);
            e.Graphics.DrawLine(p, p1, p2);
            // The pen is created on every paint and released here.
            p.Dispose();
        }

        private void buttonSpellCheckAdvanced_Click(object sender, EventArgs e) {
            // Passes this frame's window handle so the options window has an owner.
            SpellCheck.Instance.DisplayOptions(this.Handle);
        }

        private void buttonBrowse_Click(object sender, EventArgs e) {
            folderBrowserDialog1.SelectedPath = textBoxShared.Text;
            // The dialog result is not checked, so the text box takes SelectedPath whether the
            // user confirmed or cancelled.
            folderBrowserDialog1.ShowDialog(this);
            textBoxShared.Text = folderBrowserDialog1.SelectedPath;
        }

        private void buttonBrowse2_Click(object sender, EventArgs e) {
            // Uses the same dialog instance as the shared-directory browse, started from the
            // staging box's current text.
            folderBrowserDialog1.SelectedPath = textBoxStagingArea.Text;
            folderBrowserDialog1.ShowDialog(this);
            textBoxStagingArea.Text = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// When the selection switches, both radio handlers fire. SetRadioButtonSettings reads only
        /// radioButtonHTTP, so the order of the two calls does not change the final state.
        /// </summary>
        private void radioButtonHTTP_CheckedChanged(object sender, EventArgs e) {
            SetRadioButtonSettings();
        }

        private void radioButtonSharedDirectory_CheckedChanged(object sender, EventArgs e) {
            SetRadioButtonSettings();
        }

        private void buttonCloseVolume_Click(object sender, EventArgs e) {
            cdmArchiveFileManager afm = cdmProfile.Instance.ArchiveFileManager;
            try
            {
                // Captured before the switch so the confirmation names the volume that was closed.
                string oldVolume = afm.CurrentVolume;
                // End is called right after Begin with no callback, so the UI thread waits until
                // the next volume is obtained.
                IAsyncResult iar = afm.BeginGetNextVolume(null, cdmProfile.Instance);
                afm.EndGetNextVolume(iar);
                MessageBox.Show(string.Format(Resources.ApplicationStrings.CloseVolumeConfirmationMessage, oldVolume), Application.ProductName, MessageBoxButtons.OK);
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; other exceptions from the volume switch
                // propagate to the caller.
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(ex));
            }
        }
        #endregion
    }
}
