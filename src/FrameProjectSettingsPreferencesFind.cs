/*
 * Shows and edits two search-result options of the current profile: thumbnails in query results
 * and fetching suggestions. The constructor fills the check boxes from cdmProfile.Instance.
 * SaveSettings writes them back without any check and always returns true. The columns link opens
 * the query-column editor and then re-reads the thumbnail flag from the profile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public partial class FrameProjectSettingsPreferencesFind : FrameTemplate
    {
        public FrameProjectSettingsPreferencesFind() {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();
            // The escaped ampersands keep the label from reading & in the profile name as a
            // mnemonic marker.
            labelTitle.Text = String.Format(Resources.ApplicationStrings.ProjectSettingsFrameSearchBrowse, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            labelTitle.Font = new Font(f.Name, f.SizeInPoints + 2, FontStyle.Bold);

            loadSettings();
        }

        //reads the profile settings to set the dialog
        private void loadSettings() {
            cdmProfile prof = cdmProfile.Instance;
            checkBoxDisplayThumbnail.Checked = prof.DisplayThumbnailInQueryResults;
            checkBoxGetSuggestions.Checked = prof.GetSuggestions;
        }

        public bool SaveSettings() {
            cdmProfile prof = cdmProfile.Instance;
            prof.DisplayThumbnailInQueryResults = checkBoxDisplayThumbnail.Checked;
            prof.GetSuggestions = checkBoxGetSuggestions.Checked;
            return true;
        }

        #region "Member event handlers"

        private void FrameProjectSettingsPreferencesFind_Load(object sender, EventArgs e) {
            labelInstructions.ForeColor = GrayTextColor;
            labelInstructionsResultsDisplay1.ForeColor = GrayTextColor;

            labelInstructionsResultsDisplay1.ForeColor = GrayTextColor;
            labelInstructionsResultsDisplay2.ForeColor = GrayTextColor;
            labelInstructionsResultsDisplay3.ForeColor = GrayTextColor;
        }

        private void linkLabelResultsDisplayColumns_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            //show the dialog
            DialogEditQueryColumns dlg = new DialogEditQueryColumns();
            // The editor is modal, so the next line runs only after it closes.
            dlg.ShowDialog(this);

            //check the thumbnail checkbox, just in case they inadvertanly chose the preview pane
            cdmProfile prof = cdmProfile.Instance;
            // The editor can change the profile's thumbnail flag, so the box is refreshed from the
            // profile. Any unsaved tick in the box is overwritten.
            checkBoxDisplayThumbnail.Checked = prof.DisplayThumbnailInQueryResults;
        }
        #endregion
    }
}
