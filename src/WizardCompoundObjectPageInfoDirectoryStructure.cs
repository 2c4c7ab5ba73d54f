using SOLRINOR.Localization;
using SOLRINOR.Resources;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Specifies page title and transcript indexing options.
    /// </summary>
    public partial class WizardCompoundObjectPageInfoDirectoryStructure : WizardTemplate
    {
        /// <summary>
        /// Pointer back to <see cref="cdmBatchAddWizardDirectoryStructure"/> object.
        /// </summary>
        private cdmBatchAddWizardDirectoryStructure p_batchAddWiz = null;

        /// <summary>
        /// Directory in main Collection directory containing transcripts.
        /// </summary>
        string p_TranscriptDirectory;

        #region Properties

        /// <summary>
        /// Directory containing transcripts.
        /// </summary>
        private string TranscriptDirectory
        {
            get { return p_TranscriptDirectory; }

            set { p_TranscriptDirectory = value; }
        }

        #endregion

        #region Initializer

        /// <summary>
        /// Constructor for wizard.
        /// </summary>
        /// <param name="batch">Pointer to the batch add wizard</param>
        public WizardCompoundObjectPageInfoDirectoryStructure(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {
            // The page font is copied from the system message-box font before InitializeComponent
            // so the designer layout is built with that font.
            System.Drawing.Font nf = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new System.Drawing.Font(nf.Name, nf.SizeInPoints, nf.Style);
            this.InitializeComponent();

            // Save autoloaded reference to the cdmBatchAddWizard object for easier access.
            p_batchAddWiz = (cdmBatchAddWizardDirectoryStructure)batch;

            // Set the dialog titles.
            this.SetDialogTitle(batch.WizardName, ApplicationStrings.PageInformationTitle);
        }

        #endregion

        #region switch control events

        /// <summary>
        /// Ensure that the state of the controls still make sense given the current radio setting
        /// </summary>
        private void setRadioButtonStates()
        {
            // Disable all controls that are radio button dependent.
            this.textBoxPageStart.Enabled = false;
            this.textBoxPageName.Enabled = false;
            this.labelTranscriptDirectory.Enabled = false;
            this.labelPageName.Enabled = false;
            this.labelPageStart.Enabled = false;
            this.buttonChange.Enabled = false;
            this.checkBoxIgnorePrefix.Enabled = false;

            // Only one title option is honoured: the sequence name and start boxes are live only
            // for the sequence choice, and the prefix checkbox only for file names; the delimited
            // choice leaves all of them disabled.
            if (this.radioButtonPageSequence.Checked)
            {
                this.labelPageName.Enabled = true;
                this.textBoxPageStart.Enabled = true;
                this.textBoxPageName.Enabled = true;
                this.labelPageStart.Enabled = true;
            }
            else if (this.radioButtonTitlesFileNames.Checked)
            {
                this.checkBoxIgnorePrefix.Enabled = true;
            }

            // The transcript directory label and Change button depend on the transcript radio
            // alone, independent of the title choice above.
            if (this.radioButtonTranscripts.Checked)
            {
                // Enable transcript directory stuff.
                this.labelTranscriptDirectory.Enabled = true;
                this.buttonChange.Enabled = true;
            }
        }

        /// <summary>
        /// File names as titles radio button state change.
        /// </summary>
        private void radioButtonTitlesFileNames_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        /// <summary>
        /// Sequence checkbox state change.
        /// </summary>
        private void radioButtonPageSequence_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        /// <summary>
        /// Rules-based title generation checkbox state change.
        /// </summary>
        private void radioButtonTitleDelimited_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        /// <summary>
        /// Transcript tab-delimited text file checkbox state change.
        /// </summary>
        private void radioButtonTranscripts_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        /// <summary>
        /// OCR checkbox state change.
        /// </summary>
        private void radioButtonOCR_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        /// <summary>
        /// No transcripts checkbox state change.
        /// </summary>
        private void radioButtonNoTranscripts_CheckedChanged(object sender, EventArgs e)
        {
            this.setRadioButtonStates();
        }

        #endregion

        #region Ok/Cancel/Back/Help Buttons

        /// <summary>
        /// Save the wizard information as the user leaves the page.
        /// </summary>
        /// <returns>True if the information on the form is valid; False if the information is invalid, and the
        /// the user should remain on the page.</returns>
        protected override bool SaveSettings()
        {
            if (this.radioButtonPageSequence.Checked)
            {
                // Create a sequence of pages - "Page 1", "Page 2", etc.  Users specify naming scheme.
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Sequence;
                // The length check allows the root two characters beyond PAGE_TITLE_MAX_LENGTH;
                // with a limit of 100, a 102-character root passes and a 103-character root is
                // rejected.
                if (cdmCollection.PAGE_TITLE_MAX_LENGTH < this.textBoxPageName.Text.Length - 2)
                {
                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.PageRootTitleTooLong, cdmCollection.PAGE_TITLE_MAX_LENGTH));
                    return false;
                }
                p_batchAddWiz.PageSequenceRoot = this.textBoxPageName.Text;
                try
                {
                    // Convert.ToUInt32 rejects negative numbers and values above 4294967295 with
                    // OverflowException and non-numeric or empty text with FormatException; both
                    // keep the user on the page.
                    p_batchAddWiz.PageSequenceStart = Convert.ToUInt32(this.textBoxPageStart.Text);
                }
                catch (OverflowException)
                {
                    SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                    return false;
                }
                catch (FormatException)
                {
                    SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                    return false;
                }
            }
            else if (this.radioButtonTitleDelimited.Checked)
            {
                // Create a list of pages by using user-established rules.
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Delimited;
            }
            else
            {
                // File is to be generated using the file name.
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
                p_batchAddWiz.PageIgnorePrefix = this.checkBoxIgnorePrefix.Checked;
            }

            // Transcript settings.
            if (this.radioButtonOCR.Checked)
            {
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.OCR;
            }
            else if (this.radioButtonTranscripts.Checked)
            {
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.Directory;
                try
                {
                    // The transcript directory setter on the batch object can throw
                    // DirectoryNotFoundException, which is shown and keeps the user on the page.
                    p_batchAddWiz.PageTranscriptDirectory = this.TranscriptDirectory;
                }
                catch (DirectoryNotFoundException exception)
                {
                    SOLRINORMessageBox.ShowError(exception.Message);
                    return false;
                }
            }
            else
            {
                // Reaching here assumes the third transcript radio is checked, since OCR and
                // directory were ruled out above.
                Debug.Assert(this.radioButtonNoTranscripts.Checked);
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            }

            // PDF creation.
            if (this.checkBoxCreatePDF.Checked)
            {
                p_batchAddWiz.CreatePDF = true;
            }
            else
            {
                p_batchAddWiz.CreatePDF = false;
            }

            return true;
        }

        #endregion

        #region implementation of wizard

        /// <summary>
        /// Load the info from the wizard the first time the page is shown.
        /// </summary>
        protected override void LoadSettings()
        {
            // Page Titles.
            if (cdmBatchAddWizardCompoundObjects.EnumPageTitles.Delimited == p_batchAddWiz.PageTitles)
            {
                this.radioButtonTitleDelimited.Checked = true;
            }
            else if (cdmBatchAddWizardCompoundObjects.EnumPageTitles.Sequence == p_batchAddWiz.PageTitles)
            {
                this.radioButtonPageSequence.Checked = true;
            }
            else
            {
                this.radioButtonTitlesFileNames.Checked = true;
            }

            // Transcripts.
            if (-1 == cdmProfile.Instance.Collection.GetFullTextField())
            {
                // Collection doesn't have a transcript field.
                this.radioButtonNoTranscripts.Checked = true;
                // Without a full-text field (-1) transcripts cannot be stored, so the page forces
                // "No transcripts" and disables the other two choices.
                this.radioButtonOCR.Enabled = false;
                this.radioButtonTranscripts.Enabled = false;
            }
            else
            {
                if (dmOCRWrapper.Instance.Active)
                {
                    this.radioButtonOCR.Enabled = true;
                }
                else
                {
                    this.radioButtonOCR.Enabled = false;
                }

                if (cdmItem.EnumPageTranscripts.Directory == p_batchAddWiz.PageTranscripts)
                {
                    this.radioButtonTranscripts.Checked = true;
                }
                else if (cdmItem.EnumPageTranscripts.OCR == p_batchAddWiz.PageTranscripts)
                {
                    // A saved OCR choice falls back to no transcripts when the OCR engine is not
                    // active, so a disabled radio is never left checked.
                    if (dmOCRWrapper.Instance.Active == false)
                    {
                        this.radioButtonNoTranscripts.Checked = true;
                    }
                    else
                    {
                        this.radioButtonOCR.Checked = true;
                    }
                }
                else
                {
                    this.radioButtonNoTranscripts.Checked = true;
                }
            }
            // The directory is loaded in every branch so it survives even when transcripts are off
            // or unavailable.
            this.TranscriptDirectory = p_batchAddWiz.PageTranscriptDirectory;

            // PDF.
            this.checkBoxCreatePDF.Checked = p_batchAddWiz.CreatePDF;

            // Sequence.
            this.checkBoxIgnorePrefix.Checked = p_batchAddWiz.PageIgnorePrefix;
            // PageSequenceRoot is expected to be non-null before it is put into the text box.
            Debug.Assert(p_batchAddWiz.PageSequenceRoot != null);
            this.textBoxPageName.Text = p_batchAddWiz.PageSequenceRoot;
            this.textBoxPageStart.Text = p_batchAddWiz.PageSequenceStart.ToString();

            this.radioButtonTitleDelimited.Enabled = true; // Always allow delimited-based page title creation.

            // For anything but compound objects OCR and the print PDF are turned off; this runs
            // after the saved settings are applied so it overrides them.
            if (cdmBatchAddWizardCompoundObjects.EnumObjectType.Compound != p_batchAddWiz.ObjectType)
            {
                this.radioButtonOCR.Enabled = false;
                if (this.radioButtonOCR.Checked)
                {
                    this.radioButtonNoTranscripts.Checked = true;
                }
                this.checkBoxCreatePDF.Enabled = false;
                this.checkBoxCreatePDF.Checked = false;
            }

            // Control enabling is recalculated last, after all radios and the object-type override
            // are set, so the dependent controls match the final state.
            this.setRadioButtonStates();
            this.setTranscriptDirectory();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for when the window is first loaded.
        /// </summary>
        /// <param name="sender">object sending the event</param>
        /// <param name="e">event object</param>
        private void WizardCompoundObjectPageInfo_Load(object sender, EventArgs e)
		{
            // The panel is resized to the shared template position and size when the page loads,
            // replacing the designer values.
            panelWizard.Location = WizardTemplate.MainTextPanelLocation;
            panelWizard.Size = WizardTemplate.MainTextPanelSize;
		}

        /// <summary>
        /// Changes the transcript directory.
        /// </summary>
        /// <param name="sender">Object firing the event</param>
        /// <param name="e">data associated with the event</param>
        private void buttonChange_Click(object sender, EventArgs e)
        {
            // Get the folder name from the user.  Returns "" if no folder is chosen.
            DialogInputBox dlg = new DialogInputBox(cdmResourceEnumLocalization.ConvertToString(p_batchAddWiz.WizardName), ApplicationStrings.DirectoryStructureSpecifyTranscriptDir, TranscriptDirectory);
            // The limit of 80 applies to the folder name typed here, which is joined to the import
            // directory later.
            dlg.MaxTextLength = 80; // Maximum that file name should be, ignoring path

            DialogResult res = dlg.ShowDialog(this);

            // If the user chooses a folder then save the information, else leave it.
            if (DialogResult.OK == res)
            {
                string folder = dlg.InputString;
                // An empty entry is rejected and the previous directory is kept.
                if (null == folder || "" == folder)
                {
                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.DirectoryStructureScansNotSpecified, this.TranscriptDirectory));
                }
                else if (-1 != folder.IndexOfAny(Path.GetInvalidFileNameChars()))
                {
                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.DirectoryStructureScansIllegal, this.TranscriptDirectory));
                }
                else
                {
                    // update global folder information
                    this.TranscriptDirectory = folder;

                    this.setTranscriptDirectory();
                }
            }
        }

        /// <summary>
        /// Sets the transcript directory field.
        /// </summary>
        private void setTranscriptDirectory()
        {
            // The label shows the import directory, the literal placeholder [doc_directory] and
            // the transcript folder, for example "C:\Import\[doc_directory]\transcripts".
            labelTranscriptDirectory.Text = String.Format("Transcripts are located in {0}[doc_directory]\\{1}", p_batchAddWiz.ImportDirectory, TranscriptDirectory);
        }
        #endregion
    }
}
