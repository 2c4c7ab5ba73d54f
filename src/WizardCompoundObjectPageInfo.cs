/*
 * Wizard page that collects page-level settings for a compound-object batch add: how page titles
 * are built, where page transcripts come from, and whether a PDF is generated. LoadSettings copies
 * the batch object's current values into the controls. It then disables choices that the
 * collection, the OCR wrapper, the batch subclass or the object type cannot support. SaveSettings
 * validates the controls and writes them back to the same batch object, returning false to keep
 * the page open when input is rejected. Every radio button change calls setRadioButtonStates,
 * which enables only the text boxes, labels and buttons that belong to the current choices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public partial class WizardCompoundObjectPageInfo : WizardTemplate
    {
        /// <summary>
        /// The batch passed to the constructor, held as the compound-object type. LoadSettings and
        /// SaveSettings both read and write its properties, so the settings live on the batch
        /// rather than on this page.
        /// </summary>
        private cdmBatchAddWizardCompoundObjects p_batchAddWiz;

        /// <summary>
        /// Constructor
        /// </summary>
        public WizardCompoundObjectPageInfo(cdmBatchAddWizardBaseClass batch) : base(batch)
        {
            // The form font is replaced by a new Font with the system message-box font's name,
            // point size and style, before the designer code creates the controls.
            Font fontDeclared = System.Drawing.SystemFonts.MessageBoxFont;
            System.Drawing.Font fontRequired = new System.Drawing.Font(fontDeclared.Name,
                fontDeclared.SizeInPoints, fontDeclared.Style);
            Font = fontRequired;

            InitializeComponent();
            // The explicit cast throws InvalidCastException if the batch is not a
            // cdmBatchAddWizardCompoundObjects, so this page can only be built for that kind of
            // batch.
            p_batchAddWiz = (cdmBatchAddWizardCompoundObjects)batch;
            SetDialogTitle(batch.WizardName, Resources.ApplicationStrings.PageInformationTitle);
        }

        /// <summary>
        /// Save the settings and validate the data entered by the user
        /// </summary>
        protected override bool SaveSettings()
        {
            // page naming
            if (radioButtonPageSequence.Checked)
            {
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Sequence;                
                // Rejects the root only when its length minus 2 exceeds 256. A 258-character root
                // passes (256 < 256 is false), while a 259-character root fails with the message
                // formatted with 256.
                if ( 256 < textBoxPageName.Text.Length - 2 )
                {
                    SOLRINORMessageBox.ShowError(string.Format(Resources.ErrorMessages.PageRootTitleTooLong,256));
                    return false;
                }
                // The title mode and root are stored before the start number is parsed, so they
                // stay on the batch even when the parse below fails and the page returns false.
                p_batchAddWiz.PageSequenceRoot = textBoxPageName.Text; 
                try
                {
                    // Convert.ToUInt32 accepts only non-negative whole numbers up to 4294967295.
                    // An empty box or text such as "1a" gives FormatException, while "-1" or
                    // "4294967296" gives OverflowException; both show the same error.
                    p_batchAddWiz.PageSequenceStart = Convert.ToUInt32(textBoxPageStart.Text);                    
                }
                catch ( OverflowException )
                {
                    SOLRINORMessageBox.ShowError(Resources.ErrorMessages.PageStartInvalid);
                    return false;
                }
                catch ( FormatException )
                {
                    SOLRINORMessageBox.ShowError(Resources.ErrorMessages.PageStartInvalid);
                    return false;
                }
            }
            else if (radioButtonTitleDelimited.Checked)
            {
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Delimited; 
            }
            else
            {
                // This branch also runs when no title radio button is checked, so file names are
                // the fallback mode. The ignore-prefix flag is saved only here and is left
                // unchanged for the other modes.
                p_batchAddWiz.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames; 
                p_batchAddWiz.PageIgnorePrefix = checkBoxIgnorePrefix.Checked;
            }

            // page transcripts
            if (radioButtonOCR.Checked)
            {                                
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.OCR;
            }
            else if (radioButtonTranscripts.Checked)
            {                
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.Directory;
                try
                {
                    // The directory is assigned through the batch property. A
                    // DirectoryNotFoundException raised by that assignment is shown to the user
                    // and keeps the page from being left.
                    p_batchAddWiz.PageTranscriptDirectory = textBoxTrancriptDirectoryName.Text;
                }
                catch ( System.IO.DirectoryNotFoundException e )
                {
                    SOLRINORMessageBox.ShowError(e.Message);
                    return false;
                }
            }
            else
            {
                // No transcripts is the fallback whenever neither OCR nor directory is checked,
                // including when LoadSettings disabled both of them.
                p_batchAddWiz.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            }

            // should a pdf be auto generated
            if (checkBoxCreatePDF.Checked)
            {
                p_batchAddWiz.CreatePDF = true;
            }
            else
            { 
                p_batchAddWiz.CreatePDF = false;
            }
           
            return true;            
        }

        /// <summary>
        /// Load Settings
        /// </summary>
        protected override void LoadSettings()
        {
            // Title mode is restored first, and any value other than Delimited or Sequence selects
            // file names. Later steps in this method may still move a Delimited selection to file
            // names.
            if (cdmBatchAddWizardCompoundObjects.EnumPageTitles.Delimited == p_batchAddWiz.PageTitles)
            {
                radioButtonTitleDelimited.Checked = true;
            }
            else if (cdmBatchAddWizardCompoundObjects.EnumPageTitles.Sequence == p_batchAddWiz.PageTitles)
            {
                radioButtonPageSequence.Checked = true;
            }
            else
            {
                radioButtonTitlesFileNames.Checked = true;
            }

            // if there is no full text we unset and disable the option
            if ( -1 == cdmProfile.Instance.Collection.GetFullTextField() )
            {
                // A full-text field result of -1 forces no transcripts and disables both
                // transcript sources. In this case the transcript directory box is not filled from
                // the batch.
                radioButtonNoTranscripts.Checked = true;
                radioButtonOCR.Enabled = false;
                radioButtonTranscripts.Enabled = false;
            }
            else
            {
                // When a full-text field exists, OCR is offered only while the OCR wrapper reports
                // itself active.
                if (dmOCRWrapper.Instance.Active)
                {
                    radioButtonOCR.Enabled = true;
                }
                else
                {
                    radioButtonOCR.Enabled = false;
                }

                if (cdmItem.EnumPageTranscripts.Directory == p_batchAddWiz.PageTranscripts)
                {
                    radioButtonTranscripts.Checked = true;
                }
                else if (cdmItem.EnumPageTranscripts.OCR == p_batchAddWiz.PageTranscripts)
                {
                    // A saved OCR choice falls back to no transcripts when OCR is not active, so a
                    // disabled button is not left checked.
                    if (dmOCRWrapper.Instance.Active == false)
                    {
                        radioButtonNoTranscripts.Checked = true;
                    }
                    else
                    {
                        radioButtonOCR.Checked = true;
                    }                    
                }
                else
                {
                    radioButtonNoTranscripts.Checked = true;
                }

                textBoxTrancriptDirectoryName.Text = p_batchAddWiz.PageTranscriptDirectory;
            }

            checkBoxCreatePDF.Checked = p_batchAddWiz.CreatePDF;
            checkBoxIgnorePrefix.Checked = p_batchAddWiz.PageIgnorePrefix;
            textBoxPageName.Text = p_batchAddWiz.PageSequenceRoot;
            textBoxPageStart.Text = p_batchAddWiz.PageSequenceStart.ToString();

            // if we are dealing with directories or a list of files, we
            // don't need the delimited option
            if (p_batchAddWiz is cdmBatchAddWizardObjectList)
            {
                // For an object-list batch the delimited option is disabled. A selection restored
                // as Delimited is moved to file names so that a disabled choice is not left
                // checked.
                radioButtonTitleDelimited.Enabled = false;
                if (radioButtonTitleDelimited.Checked)
                {
                    radioButtonTitlesFileNames.Checked = true;
                }
            }
            else if (p_batchAddWiz is cdmBatchAddWizardDirectoryStructure)
            {
                radioButtonTitleDelimited.Enabled = true;
            }
            else if (p_batchAddWiz.ImportUsingAscii)
            {
                radioButtonTitleDelimited.Enabled = true;
            }
            else
            {
                // if we are ingest files w/o an ascii file then the delimited option no good                
                radioButtonTitleDelimited.Enabled = false;
                // Without an ASCII import, a batch that is neither an object list nor a directory
                // structure also loses the delimited option, with the same move to file names.
                if (radioButtonTitleDelimited.Checked)
                {
                    radioButtonTitlesFileNames.Checked = true;
                }                
            }

            // if this is a compound object pdf we can't do ocr or create pdfs
            if (GlobalDefinitions.ContentDmObject.Compound !=  p_batchAddWiz.ObjectType )
            {
                // This check runs after the full-text branch, so for any object type other than
                // Compound it overrides an OCR button enabled above. It also moves an OCR choice
                // to no transcripts and turns PDF creation off even if the batch had it on.
                radioButtonOCR.Enabled      = false;
                if (radioButtonOCR.Checked)
                {
                    radioButtonNoTranscripts.Checked = true;
                }
                checkBoxCreatePDF.Enabled   = false;
                checkBoxCreatePDF.Checked   = false;
            }

            // Called last because Enabled changes, and Checked assignments that leave a button's
            // state as it was, raise no CheckedChanged event. Without this call the dependent
            // controls could keep their designer state.
            setRadioButtonStates();
        }

        /// <summary>
        /// Disables every dependent control first, then re-enables only those tied to the checked
        /// buttons. Sequence enables the start number, the root name and their labels; file names
        /// enables the ignore-prefix box; directory transcripts enable the directory box, its label
        /// and Browse. Delimited, OCR and no transcripts enable nothing extra.
        /// </summary>
        private void setRadioButtonStates()
        {            
            textBoxPageStart.Enabled    = false;
            textBoxPageName.Enabled     = false;
            textBoxTrancriptDirectoryName.Enabled   = false;
            labelDirName.Enabled        = false;
            labelPageName.Enabled       = false;
            labelPageStart.Enabled      = false;
            buttonBrowse.Enabled        = false;            
            checkBoxIgnorePrefix.Enabled    = false;

            if (radioButtonPageSequence.Checked)
            {
                labelPageName.Enabled   = true;
                textBoxPageStart.Enabled = true;
                textBoxPageName.Enabled = true;
                labelPageStart.Enabled = true;
            }
            else if ( radioButtonTitlesFileNames.Checked)
            {
                checkBoxIgnorePrefix.Enabled   = true;
            }

            if (radioButtonTranscripts.Checked)
            {
                labelDirName.Enabled    = true;
                textBoxTrancriptDirectoryName.Enabled = true;
                buttonBrowse.Enabled    = true;
            }    
        }

        /// <summary>
        /// Each CheckedChanged handler runs for both the button being cleared and the one being
        /// set, so a switch calls setRadioButtonStates twice. Because it rebuilds the whole state
        /// from the Checked values each time, the second call gives the same result.
        /// </summary>
        private void radioButtonTitlesFileNames_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonPageSequence_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonTitleDelimited_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonTranscripts_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonOCR_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonNoTranscripts_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        /// <summary>
        /// On load the panel is moved and resized to the main text area given by the wizard
        /// template.
        /// </summary>
        private void WizardCompoundObjectPageInfo_Load(object sender, EventArgs e)
        {
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The folder browser can return a path that is not an existing directory. In that case
            // the parent directory of the chosen path is used, so C:\scans\page1.txt becomes
            // C:\scans. A cancelled dialog leaves the box unchanged.
            Microsoft.Samples.WinForms.Extras.FolderBrowser fb = new Microsoft.Samples.WinForms.Extras.FolderBrowser();
            fb.BrowseForEverything = true;

            DialogResult dr = fb.ShowDialog(this);
            if (DialogResult.OK == dr)
            {                
                if (System.IO.Directory.Exists(fb.DirectoryPath))
                {
                    textBoxTrancriptDirectoryName.Text = fb.DirectoryPath;
                }
                else
                {
                    textBoxTrancriptDirectoryName.Text = System.IO.Path.GetDirectoryName(fb.DirectoryPath);
                }
            }           
        }
    }
}
