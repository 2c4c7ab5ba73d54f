/*
 * Collects the three first-page choices of the object-list wizard and moves them between the form
 * and the cdmBatchAddWizardObjectList it was built with. The template calls LoadSettings each time
 * the page becomes visible, so returning to the page reloads the batch values. It calls
 * SaveSettings when Next is pressed and leaves the page open if that returns false. The file is
 * stored first, then the folder, and the object type is set only after both setters accept their
 * values. The two browse handlers only fill the text boxes; nothing reaches the batch until Next.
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
    /// First page of the object-list wizard: the type of the compound objects, the tab-delimited
    /// object list (one row of object metadata per compound object) and the folder that holds
    /// one page folder per object.
    /// </summary>
    public class WizardObjectListStart : WizardTemplate
    {
        /// <summary>
        /// Same object as the template's Batch, held as the object-list type so its file, folder
        /// and object-type properties can be used without casting again.
        /// </summary>
        private cdmBatchAddWizardObjectList p_batchAddWiz;

        private Panel panelWizard;
        private Label labelInstructions;
        private GroupBox groupBoxCompoundObjectType;
        private RadioButton radioButtonDocument;
        private RadioButton radioButtonMonograph;
        private RadioButton radioButtonPictureCube;
        private RadioButton radioButtonPostcard;
        private Label labelObjectListFile;
        private TextBox textBoxObjectListFile;
        private Button buttonBrowseFile;
        private Label labelDirectoryName;
        private TextBox textBoxDirectory;
        private Button buttonBrowseDirectory;
        private OpenFileDialog openFileDialogObjectList;

        public WizardObjectListStart(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            InitializeComponent();
            // This page needs an object-list wizard; any other batch type fails this cast.
            p_batchAddWiz = (cdmBatchAddWizardObjectList)batch;
            // There is no earlier page, so Back starts disabled.
            BackButtonEnabled = false;
            // With a non-empty page title, the header shows that title and the line under it shows
            // the wizard name; the window caption is the wizard name.
            SetDialogTitle(batch.WizardName, ApplicationStrings.ChooseTypeTitle);
        }

        protected override void LoadSettings()
        {
            // Any type other than the three listed, Document included, selects the Document
            // button.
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
            // A value the batch rejected on an earlier Next is replaced here by the value the
            // batch still holds.
            textBoxObjectListFile.Text = p_batchAddWiz.AsciiImportFile;
            textBoxDirectory.Text = p_batchAddWiz.ImportDirectory;
        }

        /// <summary>
        /// If the file is accepted but the folder is not, the file stays stored in the batch while
        /// the page remains open with the error shown.
        /// </summary>
        protected override bool SaveSettings()
        {
            try
            {
                p_batchAddWiz.AsciiImportFile = textBoxObjectListFile.Text;
            }
            catch (FileNotFoundException e)
            {
                SOLRINORMessageBox.ShowError(e.Message);
                return false;
            }
            try
            {
                p_batchAddWiz.ImportDirectory = textBoxDirectory.Text;
            }
            catch (DirectoryNotFoundException e)
            {
                SOLRINORMessageBox.ShowError(e.Message);
                return false;
            }

            // The four buttons share one group box, so at most one is checked; if none is,
            // Document is stored, matching the LoadSettings default.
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
            // The pages come from local files in each object's folder.
            p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
            return true;
        }

        private void WizardObjectListStart_Load(object sender, EventArgs e)
        {
            // Puts the panel back at the template's content area, the same bounds
            // InitializeComponent set.
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            openFileDialogObjectList.Multiselect = false;
            openFileDialogObjectList.Filter = ApplicationStrings.TabDelimitedFileFilter;
            // Starts the dialog at the file already typed, which may be an incomplete or invalid
            // name.
            openFileDialogObjectList.FileName = textBoxObjectListFile.Text;
            DialogResult result;
            // A preset name the dialog refuses is dropped, so the user can still browse.
            try
            {
                result = openFileDialogObjectList.ShowDialog(this);
            }
            catch (InvalidOperationException)
            {
                openFileDialogObjectList.FileName = string.Empty;
                result = openFileDialogObjectList.ShowDialog(this);
            }
            if (DialogResult.OK == result)
            {
                textBoxObjectListFile.Text = openFileDialogObjectList.FileName;
            }
        }

        private void buttonBrowseDirectory_Click(object sender, EventArgs e)
        {
            FolderBrowser folderBrowser = new FolderBrowser();
            // Files can be picked as well as folders, which is why the result is tested with
            // Directory.Exists.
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
                    // For example, picking D:\scans\list\page1.tif puts D:\scans\list in the box.
                    textBoxDirectory.Text = Path.GetDirectoryName(folderBrowser.DirectoryPath);
                }
            }
        }

        private void InitializeComponent()
        {
            panelWizard = new Panel();
            labelInstructions = new Label();
            groupBoxCompoundObjectType = new GroupBox();
            radioButtonDocument = new RadioButton();
            radioButtonMonograph = new RadioButton();
            radioButtonPictureCube = new RadioButton();
            radioButtonPostcard = new RadioButton();
            labelObjectListFile = new Label();
            textBoxObjectListFile = new TextBox();
            buttonBrowseFile = new Button();
            labelDirectoryName = new Label();
            textBoxDirectory = new TextBox();
            buttonBrowseDirectory = new Button();
            openFileDialogObjectList = new OpenFileDialog();
            panelWizard.SuspendLayout();
            groupBoxCompoundObjectType.SuspendLayout();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 10);
            labelInstructions.Size = new Size(510, 58);
            labelInstructions.Text = "Each row of the object list describes one compound object. One column "
                + "names the object's folder, inside the folder chosen below, that holds its pages.";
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

            groupBoxCompoundObjectType.Location = new Point(12, 70);
            groupBoxCompoundObjectType.Size = new Size(510, 78);
            groupBoxCompoundObjectType.Text = "Compound object type";
            groupBoxCompoundObjectType.Name = "groupBoxCompoundObjectType";
            groupBoxCompoundObjectType.Controls.Add(radioButtonDocument);
            groupBoxCompoundObjectType.Controls.Add(radioButtonMonograph);
            groupBoxCompoundObjectType.Controls.Add(radioButtonPictureCube);
            groupBoxCompoundObjectType.Controls.Add(radioButtonPostcard);

            labelObjectListFile.Location = new Point(12, 154);
            labelObjectListFile.Size = new Size(510, 18);
            labelObjectListFile.Text = "Object list (tab-delimited file):";
            labelObjectListFile.Name = "labelObjectListFile";

            textBoxObjectListFile.Location = new Point(12, 174);
            textBoxObjectListFile.Size = new Size(410, 23);
            textBoxObjectListFile.Name = "textBoxObjectListFile";

            buttonBrowseFile.Location = new Point(430, 173);
            buttonBrowseFile.Size = new Size(92, 26);
            buttonBrowseFile.Text = "&Browse...";
            buttonBrowseFile.Name = "buttonBrowseFile";
            buttonBrowseFile.UseVisualStyleBackColor = true;
            buttonBrowseFile.Click += buttonBrowseFile_Click;

            labelDirectoryName.Location = new Point(12, 208);
            labelDirectoryName.Size = new Size(510, 18);
            labelDirectoryName.Text = "Folder holding the object folders:";
            labelDirectoryName.Name = "labelDirectoryName";

            textBoxDirectory.Location = new Point(12, 228);
            textBoxDirectory.Size = new Size(410, 23);
            textBoxDirectory.Name = "textBoxDirectory";

            buttonBrowseDirectory.Location = new Point(430, 227);
            buttonBrowseDirectory.Size = new Size(92, 26);
            buttonBrowseDirectory.Text = "B&rowse...";
            buttonBrowseDirectory.Name = "buttonBrowseDirectory";
            buttonBrowseDirectory.UseVisualStyleBackColor = true;
            buttonBrowseDirectory.Click += buttonBrowseDirectory_Click;

            panelWizard.BackColor = Color.White;
            panelWizard.BorderStyle = BorderStyle.FixedSingle;
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
            panelWizard.Name = "panelWizard";
            panelWizard.Controls.Add(labelInstructions);
            panelWizard.Controls.Add(groupBoxCompoundObjectType);
            panelWizard.Controls.Add(labelObjectListFile);
            panelWizard.Controls.Add(textBoxObjectListFile);
            panelWizard.Controls.Add(buttonBrowseFile);
            panelWizard.Controls.Add(labelDirectoryName);
            panelWizard.Controls.Add(textBoxDirectory);
            panelWizard.Controls.Add(buttonBrowseDirectory);

            Controls.Add(panelWizard);
            Name = "WizardObjectListStart";
            WizardResult = WizardResultType.Cancel;
            Load += WizardObjectListStart_Load;
            Controls.SetChildIndex(panelWizard, 0);
            groupBoxCompoundObjectType.ResumeLayout(false);
            panelWizard.ResumeLayout(false);
            panelWizard.PerformLayout();
            ResumeLayout(false);
        }
    }
}
