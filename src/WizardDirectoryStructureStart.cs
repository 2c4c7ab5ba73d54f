/*
 * Lets the user pick the compound object type and the folder to import from, and copies both into
 * the directory-structure batch. LoadSettings fills the radio buttons and the folder text box from
 * the batch. SaveSettings writes them back, and it sets the folder first so that a folder the
 * batch refuses stops the page before the type is touched. The Browse button only fills the text
 * box. Nothing is checked until SaveSettings runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Samples.WinForms.Extras;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// First page of the directory-structure wizard: the type of the compound objects and the
    /// folder whose subfolders each become one compound object.
    /// </summary>
    public class WizardDirectoryStructureStart : WizardTemplate
    {
        /// <summary>
        /// The same object as the batch passed to the base class, typed so the page can reach the
        /// directory-structure properties.
        /// </summary>
        private cdmBatchAddWizardDirectoryStructure p_batchAddWiz;

        private Panel panelWizard;
        private Label labelInstructions;
        private GroupBox groupBoxCompoundObjectType;
        private RadioButton radioButtonDocument;
        private RadioButton radioButtonMonograph;
        private RadioButton radioButtonPictureCube;
        private RadioButton radioButtonPostcard;
        private Label labelDirectoryName;
        private TextBox textBoxDirectory;
        private Button buttonBrowse;

        public WizardDirectoryStructureStart(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            // Builds the page font from the message-box font's name, point size and style.
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            InitializeComponent();
            // This page needs a directory-structure wizard; any other batch type fails this cast.
            p_batchAddWiz = (cdmBatchAddWizardDirectoryStructure)batch;
            // This is the wizard's first page, so it has no page to go back to.
            BackButtonEnabled = false;
            SetDialogTitle(batch.WizardName, ApplicationStrings.ChooseTypeTitle);
        }

        protected override void LoadSettings()
        {
            // Any type not listed below, Document included, checks the Document button.
            switch (p_batchAddWiz.CompoundObjectType)
            {
                case cdmCompoundObject.CompoundObjectType.Monograph:
                    radioButtonMonograph.Checked = true;
                    break;
                case cdmCompoundObject.CompoundObjectType.PictureCube:
                    radioButtonPictureCube.Checked = true;
                    break;
                case cdmCompoundObject.CompoundObjectType.Postcard:
                    radioButtonPostcard.Checked = true;
                    break;
                default:
                    radioButtonDocument.Checked = true;
                    break;
            }
            textBoxDirectory.Text = p_batchAddWiz.ImportDirectory;
        }

        protected override bool SaveSettings()
        {
            try
            {
                // If the batch rejects the folder with DirectoryNotFoundException, the message is
                // shown and false keeps the wizard on this page, with the compound object type
                // left as it was.
                p_batchAddWiz.ImportDirectory = textBoxDirectory.Text;
            }
            catch (DirectoryNotFoundException e)
            {
                SOLRINORMessageBox.ShowError(e.Message);
                return false;
            }

            // Document is the fallback when none of the other three buttons is checked, matching
            // the default in LoadSettings.
            if (radioButtonMonograph.Checked)
            {
                p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Monograph;
            }
            else if (radioButtonPictureCube.Checked)
            {
                p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.PictureCube;
            }
            else if (radioButtonPostcard.Checked)
            {
                p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Postcard;
            }
            else
            {
                p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
            }
            // The pages come from local files in the scans folders.
            p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
            return true;
        }

        private void WizardDirectoryStructureStart_Load(object sender, EventArgs e)
        {
            // Places the panel again at load, using the template's main-area values as they are at
            // that point.
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowser folderBrowser = new FolderBrowser();
            // Lets the dialog return a file as well as a folder. The branch below turns a file
            // into its folder, so choosing scans\box1\page.tif gives scans\box1.
            folderBrowser.BrowseForEverything = true;
            if (DialogResult.OK == folderBrowser.ShowDialog(this))
            {
                // A chosen file stands for the folder it is in.
                if (Directory.Exists(folderBrowser.DirectoryPath))
                {
                    textBoxDirectory.Text = folderBrowser.DirectoryPath;
                }
                else
                {
                    textBoxDirectory.Text = Path.GetDirectoryName(folderBrowser.DirectoryPath);
                }
            }
        }

        /// <summary>
        /// All four type buttons sit in one group box, so checking one clears the others.
        /// WizardResult starts as Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            panelWizard = new Panel();
            labelInstructions = new Label();
            groupBoxCompoundObjectType = new GroupBox();
            radioButtonDocument = new RadioButton();
            radioButtonMonograph = new RadioButton();
            radioButtonPictureCube = new RadioButton();
            radioButtonPostcard = new RadioButton();
            labelDirectoryName = new Label();
            textBoxDirectory = new TextBox();
            buttonBrowse = new Button();
            panelWizard.SuspendLayout();
            groupBoxCompoundObjectType.SuspendLayout();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 10);
            labelInstructions.Size = new Size(510, 58);
            labelInstructions.Text = "Each subfolder of the folder chosen below becomes one compound object. "
                + "A subfolder holds a folder with the scanned pages and may hold a tab-delimited "
                + "metadata file named after the subfolder.";
            labelInstructions.Name = "labelInstructions";

            radioButtonDocument.Location = new Point(14, 20);
            radioButtonDocument.Size = new Size(180, 22);
            radioButtonDocument.Text = "&Document";
            radioButtonDocument.Name = "radioButtonDocument";
            radioButtonMonograph.Location = new Point(210, 20);
            radioButtonMonograph.Size = new Size(180, 22);
            radioButtonMonograph.Text = "&Monograph";
            radioButtonMonograph.Name = "radioButtonMonograph";
            radioButtonPictureCube.Location = new Point(14, 46);
            radioButtonPictureCube.Size = new Size(180, 22);
            radioButtonPictureCube.Text = "&Picture cube";
            radioButtonPictureCube.Name = "radioButtonPictureCube";
            radioButtonPostcard.Location = new Point(210, 46);
            radioButtonPostcard.Size = new Size(180, 22);
            radioButtonPostcard.Text = "P&ostcard";
            radioButtonPostcard.Name = "radioButtonPostcard";

            groupBoxCompoundObjectType.Location = new Point(12, 72);
            groupBoxCompoundObjectType.Size = new Size(510, 78);
            groupBoxCompoundObjectType.Text = "Compound object type";
            groupBoxCompoundObjectType.Name = "groupBoxCompoundObjectType";
            groupBoxCompoundObjectType.Controls.Add(radioButtonDocument);
            groupBoxCompoundObjectType.Controls.Add(radioButtonMonograph);
            groupBoxCompoundObjectType.Controls.Add(radioButtonPictureCube);
            groupBoxCompoundObjectType.Controls.Add(radioButtonPostcard);

            labelDirectoryName.Location = new Point(12, 162);
            labelDirectoryName.Size = new Size(510, 18);
            labelDirectoryName.Text = "Folder holding one subfolder per compound object:";
            labelDirectoryName.Name = "labelDirectoryName";

            textBoxDirectory.Location = new Point(12, 182);
            textBoxDirectory.Size = new Size(410, 23);
            textBoxDirectory.Name = "textBoxDirectory";

            buttonBrowse.Location = new Point(430, 181);
            buttonBrowse.Size = new Size(92, 26);
            buttonBrowse.Text = "B&rowse...";
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += buttonBrowse_Click;

            panelWizard.BackColor = Color.White;
            panelWizard.BorderStyle = BorderStyle.FixedSingle;
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
            panelWizard.Name = "panelWizard";
            panelWizard.Controls.Add(labelInstructions);
            panelWizard.Controls.Add(groupBoxCompoundObjectType);
            panelWizard.Controls.Add(labelDirectoryName);
            panelWizard.Controls.Add(textBoxDirectory);
            panelWizard.Controls.Add(buttonBrowse);

            Controls.Add(panelWizard);
            Name = "WizardDirectoryStructureStart";
            WizardResult = WizardResultType.Cancel;
            Load += WizardDirectoryStructureStart_Load;
            Controls.SetChildIndex(panelWizard, 0);
            groupBoxCompoundObjectType.ResumeLayout(false);
            panelWizard.ResumeLayout(false);
            panelWizard.PerformLayout();
            ResumeLayout(false);
        }
    }
}
