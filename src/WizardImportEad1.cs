/*
 * Asks for the EAD file to import and for the thumbnail to use, and stores them in the finding-aid
 * batch. LoadSettings copies the batch's file, icon path and icon choice into the controls.
 * SaveSettings checks every input before it writes anything. If any check fails, it shows the
 * error, returns false and leaves the batch unchanged. The browse buttons share one file dialog
 * through browseFile, and both radio buttons call updateIconControls so the custom-icon controls
 * are enabled only when the custom option is checked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// First page of the finding-aid import: the EAD file to import and the thumbnail of the new
    /// item (the default finding-aid icon or a JPEG of the user's choice). It has no Back.
    /// </summary>
    public class WizardImportEad1 : WizardTemplate
    {
        /// <summary>
        /// Typed as cdmBatchAddEAD directly, so no cast is needed, unlike the other pages.
        /// </summary>
        private cdmBatchAddEAD p_batch;

        private Panel panelWizard;
        private Label labelInstructions;
        private Label labelEadFile;
        private TextBox textBoxEadFile;
        private Button buttonBrowseEad;
        private GroupBox groupBoxThumbnail;
        private RadioButton radioButtonDefaultIcon;
        private RadioButton radioButtonCustomIcon;
        private TextBox textBoxCustomIcon;
        private Button buttonBrowseIcon;
        private OpenFileDialog openFileDialog;

        public WizardImportEad1(cdmBatchAddEAD batch)
            : base(batch)
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            InitializeComponent();
            p_batch = batch;
            // This is the first page, so Back is turned off.
            BackButtonEnabled = false;
            SetDialogTitle(batch.WizardName, "Choose Finding Aid");
        }

        protected override void LoadSettings()
        {
            textBoxEadFile.Text = p_batch.ImportEADFile;
            textBoxCustomIcon.Text = p_batch.CustomIcon;
            if (p_batch.UseDefaultIcon)
            {
                radioButtonDefaultIcon.Checked = true;
            }
            else
            {
                radioButtonCustomIcon.Checked = true;
            }
            // Called directly because setting Checked raises CheckedChanged only when the state
            // actually changes, so the handler may not run here.
            updateIconControls();
        }

        protected override bool SaveSettings()
        {
            // Surrounding spaces are dropped before the checks, and the trimmed text is what gets
            // stored, so "  aid.xml " is saved as "aid.xml".
            string eadFile = textBoxEadFile.Text.Trim();
            if (0 == eadFile.Length)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.FileNotSpecified);
                return false;
            }
            if (!File.Exists(eadFile))
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.FileNotFound, eadFile));
                return false;
            }

            string icon = textBoxCustomIcon.Text.Trim();
            // The icon is checked only when a custom icon is chosen. With the default icon, any
            // text, even an empty or missing path, passes.
            if (radioButtonCustomIcon.Checked)
            {
                if (0 == icon.Length)
                {
                    SOLRINORMessageBox.ShowError(ErrorMessages.NoIconSpecified);
                    return false;
                }
                if (!File.Exists(icon))
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.ThumbnailNoExist, icon));
                    return false;
                }
                // The extension is compared in lower case, so "Scan.JPG" passes, while ".png" or a
                // file with no extension is refused.
                string extension = Path.GetExtension(icon).ToLowerInvariant();
                if (".jpg" != extension && ".jpeg" != extension)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.ThumbnailIllegalFileType, icon));
                    return false;
                }
            }

            p_batch.ImportEADFile = eadFile;
            p_batch.UseDefaultIcon = radioButtonDefaultIcon.Checked;
            // The trimmed icon path is kept even when the default icon is chosen, so it reappears
            // if the user switches back later.
            p_batch.CustomIcon = icon;
            return true;
        }

        private void updateIconControls()
        {
            textBoxCustomIcon.Enabled = radioButtonCustomIcon.Checked;
            buttonBrowseIcon.Enabled = radioButtonCustomIcon.Checked;
        }

        /// <summary>
        /// Returns the chosen path, or the current text when the dialog is not closed with OK, so
        /// cancelling leaves the text box as it was.
        /// </summary>
        private string browseFile(string filter, string current)
        {
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = filter;
            openFileDialog.FileName = current;
            DialogResult result;
            // A preset name the dialog refuses is dropped, so the user can still browse.
            try
            {
                result = openFileDialog.ShowDialog(this);
            }
            catch (InvalidOperationException)
            {
                openFileDialog.FileName = string.Empty;
                result = openFileDialog.ShowDialog(this);
            }
            return (DialogResult.OK == result) ? openFileDialog.FileName : current;
        }

        private void buttonBrowseEad_Click(object sender, EventArgs e)
        {
            // The XML filter comes first, so it is the one selected when the dialog opens.
            textBoxEadFile.Text = browseFile("EAD finding aids (*.xml)|*.xml|All files (*.*)|*.*", textBoxEadFile.Text);
        }

        private void buttonBrowseIcon_Click(object sender, EventArgs e)
        {
            textBoxCustomIcon.Text = browseFile(ApplicationStrings.JPEGFileFilter, textBoxCustomIcon.Text);
        }

        /// <summary>
        /// Both radio buttons use this handler. It runs for the button being cleared as well as the
        /// one being checked, and the result is the same either way.
        /// </summary>
        private void radioButtonIcon_CheckedChanged(object sender, EventArgs e)
        {
            updateIconControls();
        }

        private void WizardImportEad1_Load(object sender, EventArgs e)
        {
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        /// <summary>
        /// The icon text box and its Browse button sit in the group box with the two radio buttons,
        /// so selecting one button clears the other.
        /// </summary>
        private void InitializeComponent()
        {
            panelWizard = new Panel();
            labelInstructions = new Label();
            labelEadFile = new Label();
            textBoxEadFile = new TextBox();
            buttonBrowseEad = new Button();
            groupBoxThumbnail = new GroupBox();
            radioButtonDefaultIcon = new RadioButton();
            radioButtonCustomIcon = new RadioButton();
            textBoxCustomIcon = new TextBox();
            buttonBrowseIcon = new Button();
            openFileDialog = new OpenFileDialog();
            panelWizard.SuspendLayout();
            groupBoxThumbnail.SuspendLayout();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 10);
            labelInstructions.Size = new Size(510, 58);
            labelInstructions.Text = "Choose the EAD finding aid to import. It is converted into a compound "
                + "object whose pages show the finding aid, and added to the project.";
            labelInstructions.Name = "labelInstructions";

            labelEadFile.Location = new Point(12, 72);
            labelEadFile.Size = new Size(510, 18);
            labelEadFile.Text = "EAD file:";
            labelEadFile.Name = "labelEadFile";

            textBoxEadFile.Location = new Point(12, 92);
            textBoxEadFile.Size = new Size(410, 23);
            textBoxEadFile.Name = "textBoxEadFile";

            buttonBrowseEad.Location = new Point(430, 91);
            buttonBrowseEad.Size = new Size(92, 26);
            buttonBrowseEad.Text = "&Browse...";
            buttonBrowseEad.Name = "buttonBrowseEad";
            buttonBrowseEad.UseVisualStyleBackColor = true;
            buttonBrowseEad.Click += buttonBrowseEad_Click;

            radioButtonDefaultIcon.Location = new Point(14, 22);
            radioButtonDefaultIcon.Size = new Size(480, 22);
            radioButtonDefaultIcon.Text = "Use the &default finding aid thumbnail";
            radioButtonDefaultIcon.Name = "radioButtonDefaultIcon";
            radioButtonDefaultIcon.CheckedChanged += radioButtonIcon_CheckedChanged;

            radioButtonCustomIcon.Location = new Point(14, 48);
            radioButtonCustomIcon.Size = new Size(480, 22);
            radioButtonCustomIcon.Text = "Use this &JPEG image as the thumbnail:";
            radioButtonCustomIcon.Name = "radioButtonCustomIcon";
            radioButtonCustomIcon.CheckedChanged += radioButtonIcon_CheckedChanged;

            textBoxCustomIcon.Location = new Point(32, 76);
            textBoxCustomIcon.Size = new Size(370, 23);
            textBoxCustomIcon.Name = "textBoxCustomIcon";

            buttonBrowseIcon.Location = new Point(408, 75);
            buttonBrowseIcon.Size = new Size(92, 26);
            buttonBrowseIcon.Text = "B&rowse...";
            buttonBrowseIcon.Name = "buttonBrowseIcon";
            buttonBrowseIcon.UseVisualStyleBackColor = true;
            buttonBrowseIcon.Click += buttonBrowseIcon_Click;

            groupBoxThumbnail.Location = new Point(12, 132);
            groupBoxThumbnail.Size = new Size(510, 112);
            groupBoxThumbnail.Text = "Thumbnail";
            groupBoxThumbnail.Name = "groupBoxThumbnail";
            groupBoxThumbnail.Controls.Add(radioButtonDefaultIcon);
            groupBoxThumbnail.Controls.Add(radioButtonCustomIcon);
            groupBoxThumbnail.Controls.Add(textBoxCustomIcon);
            groupBoxThumbnail.Controls.Add(buttonBrowseIcon);

            panelWizard.BackColor = Color.White;
            panelWizard.BorderStyle = BorderStyle.FixedSingle;
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
            panelWizard.Name = "panelWizard";
            panelWizard.Controls.Add(labelInstructions);
            panelWizard.Controls.Add(labelEadFile);
            panelWizard.Controls.Add(textBoxEadFile);
            panelWizard.Controls.Add(buttonBrowseEad);
            panelWizard.Controls.Add(groupBoxThumbnail);

            Controls.Add(panelWizard);
            Name = "WizardImportEad1";
            WizardResult = WizardResultType.Cancel;
            Load += WizardImportEad1_Load;
            Controls.SetChildIndex(panelWizard, 0);
            groupBoxThumbnail.ResumeLayout(false);
            groupBoxThumbnail.PerformLayout();
            panelWizard.ResumeLayout(false);
            panelWizard.PerformLayout();
            ResumeLayout(false);
        }
    }
}
