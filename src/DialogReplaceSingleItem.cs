/*
 * Lets the user choose the file that replaces the current item's file. The text box drives
 * updateDerivative on every change, which enables the display-image choice only when the trimmed
 * name is not empty and cdmItem.GetItemType reports an image. OK keeps the dialog open until the
 * name is non-empty and names an existing file; the caller then reads the three properties.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SOLRINOR.Resources;
using ItemType = CONTENTdm.Interfaces.cdmTypeClass.ItemType;

namespace SOLRINOR
{
    /// <summary>
    /// Chooses the file that replaces the current item's file, and whether to apply the metadata
    /// template and to generate a display image (images only). The caller does the replacing.
    /// </summary>
    public class DialogReplaceSingleItem : Form
    {
        private Label labelInstructions;
        private Label labelFile;
        private TextBox textBoxFile;
        private Button buttonBrowse;
        private CheckBox checkBoxApplyTemplate;
        private CheckBox checkBoxDerivative;
        private Button buttonOk;
        private Button buttonCancel;

        public DialogReplaceSingleItem()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();
            // Checked by default; updateDerivative then disables it because the box starts empty.
            checkBoxDerivative.Checked = true;
            updateDerivative();
        }

        public string ReplacementFileName
        {
            get { return textBoxFile.Text.Trim(); }
        }

        public bool ApplyTemplate
        {
            get { return checkBoxApplyTemplate.Checked; }
        }

        /// <summary>
        /// True when a display image is to be generated; only for image files.
        /// </summary>
        public bool CreateDerivative
        {
            // A checked but disabled box yields false, so a file that is not an image never
            // requests a display image.
            get { return checkBoxDerivative.Enabled && checkBoxDerivative.Checked; }
        }

        private void updateDerivative()
        {
            string file = ReplacementFileName;
            // An empty name disables the box without calling GetItemType.
            checkBoxDerivative.Enabled = file.Length > 0 && ItemType.Image == cdmItem.GetItemType(file);
        }

        private void textBoxFile_TextChanged(object sender, EventArgs e)
        {
            updateDerivative();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = false;
                dialog.CheckFileExists = true;
                // The browser starts in the folder of the current name only when that name is an
                // existing file.
                if (File.Exists(ReplacementFileName))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(ReplacementFileName);
                }
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    // Setting Text raises TextChanged, which re-evaluates the display-image
                    // choice.
                    textBoxFile.Text = dialog.FileName;
                }
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Returning without setting DialogResult keeps the dialog open for correction.
            if (0 == ReplacementFileName.Length)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.FileNotSpecified);
                return;
            }
            if (!File.Exists(ReplacementFileName))
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.FileNotFound, ReplacementFileName));
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            labelFile = new Label();
            textBoxFile = new TextBox();
            buttonBrowse = new Button();
            checkBoxApplyTemplate = new CheckBox();
            checkBoxDerivative = new CheckBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(436, 36);
            labelInstructions.Text = "Choose the file that replaces the file of this item. The item keeps its metadata "
                + "unless the template is applied.";

            labelFile.Location = new Point(12, 56);
            labelFile.Size = new Size(436, 20);
            labelFile.Text = "Replacement &file:";
            textBoxFile.Location = new Point(12, 78);
            textBoxFile.Size = new Size(342, 23);
            textBoxFile.TextChanged += textBoxFile_TextChanged;
            buttonBrowse.Location = new Point(360, 77);
            buttonBrowse.Size = new Size(88, 26);
            buttonBrowse.Text = "B&rowse...";
            buttonBrowse.Click += buttonBrowse_Click;

            checkBoxApplyTemplate.Location = new Point(12, 114);
            checkBoxApplyTemplate.Size = new Size(436, 22);
            checkBoxApplyTemplate.Text = "Apply the metadata &template";

            checkBoxDerivative.Location = new Point(12, 140);
            checkBoxDerivative.Size = new Size(436, 22);
            checkBoxDerivative.Text = "&Generate a display image from the image file";

            buttonOk.Location = new Point(292, 178);
            buttonOk.Size = new Size(75, 26);
            buttonOk.Text = "OK";
            buttonOk.Click += buttonOk_Click;
            buttonCancel.Location = new Point(373, 178);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(460, 216);
            Controls.AddRange(new Control[] {
                labelInstructions, labelFile, textBoxFile, buttonBrowse, checkBoxApplyTemplate,
                checkBoxDerivative, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Replace Item";
            Name = "DialogReplaceSingleItem";
            ResumeLayout(false);
        }
    }
}
