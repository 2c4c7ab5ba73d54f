/*
 * Wizard page that asks for the directory a compound-object batch add imports from. LoadSettings
 * fills the text box from the batch's ImportDirectory, and SaveSettings writes the box back.
 * SaveSettings returns false when that assignment throws DirectoryNotFoundException, so the page
 * stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public partial class WizardCompoundObjectSelectDirectory : WizardTemplate
    {
        cdmBatchAddWizardCompoundObjects p_batchAddWiz;

        public WizardCompoundObjectSelectDirectory(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {

            Font fontDeclared = System.Drawing.SystemFonts.MessageBoxFont;
            System.Drawing.Font fontRequired = new System.Drawing.Font(fontDeclared.Name,
                fontDeclared.SizeInPoints, fontDeclared.Style);
            Font = fontRequired;

            // The cast throws InvalidCastException unless the batch is a
            // cdmBatchAddWizardCompoundObjects.
            p_batchAddWiz = (cdmBatchAddWizardCompoundObjects)batch;
            InitializeComponent();
            SetDialogTitle(batch.WizardName, Resources.ApplicationStrings.SelectDirectoryTitle);
        }

        protected override bool SaveSettings()
        {           
            try
            {
                // The text goes straight to the batch property, even when it is empty. Only a
                // DirectoryNotFoundException from that assignment is caught, and its message is
                // shown.
                p_batchAddWiz.ImportDirectory = textBoxDirectory.Text;
            }
            catch ( System.IO.DirectoryNotFoundException e )
            {
                SOLRINORMessageBox.ShowError(e.Message);
                return false;
            }      
            return true;
        }
        
        protected override void LoadSettings()
        {
            textBoxDirectory.Text = p_batchAddWiz.ImportDirectory;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowDialog();            
            textBoxDirectory.Text = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// Fits the panel into the main text area supplied by the wizard template.
        /// </summary>
        private void WizardCompoundObjectSelectDirectory_Load(object sender, EventArgs e)
        {
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        /// <summary>
        /// The Browse button's Click is wired to this handler. On OK, a path that is not an
        /// existing directory is replaced by its parent directory; a cancelled dialog leaves the
        /// box as it was.
        /// </summary>
        private void buttonBrowse_Click_1(object sender, EventArgs e)
        {
            Microsoft.Samples.WinForms.Extras.FolderBrowser fb = new Microsoft.Samples.WinForms.Extras.FolderBrowser();
            fb.BrowseForEverything = true;

            DialogResult dr = fb.ShowDialog(this);
            if (DialogResult.OK == dr)
            {                
                if (System.IO.Directory.Exists(fb.DirectoryPath))
                {
                    textBoxDirectory.Text = fb.DirectoryPath;
                }
                else
                {
                    textBoxDirectory.Text = System.IO.Path.GetDirectoryName(fb.DirectoryPath);
                }
            }     
        }
    }
}
