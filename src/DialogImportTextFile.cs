/*
 * Collects a text file path and a target field for one item. The constructor fills the combo with
 * the item's non-admin text and full-text fields and preselects one; buttonOK_Click checks the
 * file and the choice before copying them into Textfile and ImportMetadata. Both properties stay
 * null unless OK passed its checks.
 */
namespace SOLRINOR
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using SOLRINOR.Resources;

    /// <summary>
    /// Asks for a text file and the text or full-text field of the item it goes into. The caller
    /// reads Textfile and ImportMetadata after OK and imports the file.
    /// </summary>
    public class DialogImportTextFile : Form
    {
        private Label labelFile;
        private TextBox textBoxFile;
        private Button buttonBrowse;
        private Label labelField;
        private ComboBox comboBoxField;
        private Button buttonOK;
        private Button buttonCancel;

        private string p_Textfile;
        private cdmMetadata p_ImportMetadata;

        /// <summary>
        /// Path of the chosen text file.
        /// </summary>
        public string Textfile
        {
            get { return p_Textfile; }
        }

        /// <summary>
        /// The field to fill. When the caller named a field, that very object is returned, since
        /// the item editor finds its row by reference.
        /// </summary>
        public cdmMetadata ImportMetadata
        {
            get { return p_ImportMetadata; }
        }

        /// <summary>
        /// With no field named, the first full-text field is preselected if the item has one.
        /// </summary>
        public DialogImportTextFile(cdmItem item)
            : this(item, null)
        {
        }

        public DialogImportTextFile(cdmItem item, cdmMetadata meta)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);
            InitializeComponent();

            // Only text and full-text fields the user may edit can take a file's contents.
            List<cdmMetadata> fields = new List<cdmMetadata>();
            // A null MetadataFields counts as no fields, leaving the combo empty with nothing
            // selected.
            cdmMetadata[] itemFields = item.MetadataFields ?? new cdmMetadata[0];
            foreach (cdmMetadata field in itemFields)
            {
                if ((field is cdmTextMetadata || field is cdmFullTextMetadata) && !field.Admin)
                {
                    // When meta matches a field by nickname, meta itself is stored in place of the
                    // item's object, so the reference test below and ImportMetadata return the
                    // caller's own object.
                    fields.Add(meta != null && meta.NickName == field.NickName ? meta : field);
                }
            }
            comboBoxField.DisplayMember = "FieldName";
            foreach (cdmMetadata field in fields)
            {
                comboBoxField.Items.Add(field);
            }

            int selected = -1;
            for (int i = 0; i < fields.Count; i++)
            {
                // With meta given, the entry that is meta by reference is chosen; otherwise the
                // first full-text field. Example: a text field then a full-text field, with no
                // meta, selects index 1.
                if (meta != null ? fields[i] == meta : fields[i] is cdmFullTextMetadata)
                {
                    selected = i;
                    break;
                }
            }
            // Falls back to the first field; with no fields, -1 leaves the combo empty and OK then
            // shows an error.
            if (selected < 0 && 0 < fields.Count)
            {
                selected = 0;
            }
            comboBoxField.SelectedIndex = selected;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = ApplicationStrings.TextFilter;
                dlg.CheckFileExists = true;
                if (!string.IsNullOrEmpty(textBoxFile.Text))
                {
                    // GetDirectoryName can throw ArgumentException on a badly formed path; that is
                    // ignored and the dialog opens without an initial folder.
                    try
                    {
                        dlg.InitialDirectory = Path.GetDirectoryName(textBoxFile.Text);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    textBoxFile.Text = dlg.FileName;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Checks run in order: empty path, missing file, no field; each shows an error and
            // leaves the dialog open.
            string file = textBoxFile.Text.Trim();
            if (string.IsNullOrEmpty(file))
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.FileNotSpecified);
                return;
            }
            if (!File.Exists(file))
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.FileNotFound, file));
                return;
            }
            if (null == comboBoxField.SelectedItem)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.OnlyTextInFullTextFields);
                return;
            }
            p_Textfile = file;
            p_ImportMetadata = (cdmMetadata)comboBoxField.SelectedItem;
            // buttonOK has no DialogResult of its own, so this assignment is what ends the dialog
            // with OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            labelFile = new Label();
            textBoxFile = new TextBox();
            buttonBrowse = new Button();
            labelField = new Label();
            comboBoxField = new ComboBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelFile.Text = "Text file:";
            labelFile.AutoSize = true;
            labelFile.Location = new Point(12, 15);
            labelFile.Name = "labelFile";

            textBoxFile.Location = new Point(100, 12);
            textBoxFile.Size = new Size(262, 23);
            textBoxFile.Name = "textBoxFile";

            buttonBrowse.Text = "Browse...";
            buttonBrowse.Location = new Point(370, 11);
            buttonBrowse.Size = new Size(84, 26);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Click += buttonBrowse_Click;

            labelField.Text = "Import into:";
            labelField.AutoSize = true;
            labelField.Location = new Point(12, 50);
            labelField.Name = "labelField";

            comboBoxField.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxField.Location = new Point(100, 47);
            comboBoxField.Size = new Size(262, 23);
            comboBoxField.Name = "comboBoxField";

            buttonOK.Text = "OK";
            buttonOK.Location = new Point(288, 88);
            buttonOK.Size = new Size(80, 26);
            buttonOK.Name = "buttonOK";
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(374, 88);
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Name = "buttonCancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(466, 126);
            Controls.Add(labelFile);
            Controls.Add(textBoxFile);
            Controls.Add(buttonBrowse);
            Controls.Add(labelField);
            Controls.Add(comboBoxField);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogImportTextFile";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Text File";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
