/*
 * Asks for a destination folder and hands it to cdmProfile.Instance.Export, with the project's
 * name shown in the instructions. The folder box starts at the user's Personal folder and can be
 * filled from a folder browser. On export, the listed exception types are shown as an error and
 * leave the dialog open; success reports the path and closes with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Exports the open project's settings into a folder chosen by the user
    /// (cdmProfile.Export writes a new sub-folder named after the project there).
    /// </summary>
    public class DialogExportProject : Form
    {
        private Label labelInstructions;
        private Label labelFolder;
        private TextBox textBoxFolder;
        private Button buttonBrowse;
        private Button buttonExport;
        private Button buttonCancel;

        public DialogExportProject()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();

            // The escaped name is used because a Label treats a single & as a mnemonic marker.
            labelInstructions.Text = string.Format(
                "Choose the folder to export the settings of project \"{0}\" to. A folder named after the project "
                + "is created in it; other users can open the exported project from there.",
                cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            textBoxFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // Strips the mnemonic marker from "&Export to folder:" so the browser's
                // description reads plainly.
                dialog.Description = labelFolder.Text.Replace("&", "");
                // The browser starts at the typed folder only if it exists.
                if (Directory.Exists(textBoxFolder.Text))
                {
                    dialog.SelectedPath = textBoxFolder.Text;
                }
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    textBoxFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            string folder = textBoxFolder.Text.Trim();
            Cursor = Cursors.WaitCursor;
            try
            {
                cdmProfile.Instance.Export(folder);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException
                || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(ex.Message);
                return;
            }
            Cursor = Cursors.Default;

            // The reported path is the typed folder combined with the trimmed profile name.
            MessageBox.Show(this,
                string.Format("The project was exported to {0}.", Path.Combine(folder, cdmProfile.Instance.ProfileName.Trim())),
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            labelFolder = new Label();
            textBoxFolder = new TextBox();
            buttonBrowse = new Button();
            buttonExport = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(426, 92);

            labelFolder.Location = new Point(12, 116);
            labelFolder.Size = new Size(426, 18);
            labelFolder.Text = "&Export to folder:";

            textBoxFolder.Location = new Point(12, 137);
            textBoxFolder.Size = new Size(330, 23);

            buttonBrowse.Location = new Point(348, 135);
            buttonBrowse.Size = new Size(90, 26);
            buttonBrowse.Text = "&Browse...";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += buttonBrowse_Click;

            buttonExport.Location = new Point(282, 180);
            buttonExport.Size = new Size(75, 26);
            buttonExport.Text = "E&xport";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += buttonExport_Click;

            buttonCancel.Location = new Point(363, 180);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonExport;
            CancelButton = buttonCancel;
            ClientSize = new Size(450, 218);
            Controls.AddRange(new Control[] { labelInstructions, labelFolder, textBoxFolder, buttonBrowse, buttonExport, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogExportProject";
            Text = "Export Project";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
