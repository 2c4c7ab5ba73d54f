/*
 * Lists one row for each cdmTemplateCollection.TemplateNames value that the open profile returns
 * from GetTemplateCollection without throwing, and shows each template's file types. The
 * constructor sets the fonts, builds the controls and then calls loadSettings. The row's check box
 * starts from the template's Active flag, and the Tag keeps the enum value. SaveSettings later
 * looks each template up again through that Tag and copies the check state back. So the profile
 * must still hold every listed template when SaveSettings runs. Edit and double-click both open
 * the selected template in a modal dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.Localization;
using SOLRINOR.MetadataTemplates;

namespace SOLRINOR
{
    /// <summary>
    /// Settings frame listing the project's metadata templates. The check box of a template is
    /// its Active flag; Edit opens the template in DialogTemplateCreator.
    /// </summary>
    public class FrameProjectSettingsMetadataTemplates : FrameTemplate
    {
        private Label labelTitle;
        private Label labelInstructions;
        private ListView listViewTemplates;
        private ColumnHeader columnHeaderTemplate;
        private ColumnHeader columnHeaderFileTypes;
        private Button buttonEdit;

        public FrameProjectSettingsMetadataTemplates()
        {
            Font f = SystemFonts.MessageBoxFont;
            // The frame font is rebuilt from the message box font's name, size and style; the
            // title font below uses the same values, two points larger and bold.
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();

            // The title is set after InitializeComponent because the label only exists from then
            // on.
            labelTitle.Text = string.Format("Metadata templates for {0}", cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
            labelTitle.Font = new Font(f.Name, f.SizeInPoints + 2, FontStyle.Bold);
            loadSettings();
        }

        private void loadSettings()
        {
            // Clearing first lets loadSettings run again without duplicating rows.
            listViewTemplates.Items.Clear();
            foreach (cdmTemplateCollection.TemplateNames name in Enum.GetValues(typeof(cdmTemplateCollection.TemplateNames)))
            {
                cdmTemplateCollection template;
                try
                {
                    // An ArgumentOutOfRangeException here means no row is added, so SaveSettings
                    // and Edit only ever see templates the profile returned.
                    template = cdmProfile.Instance.GetTemplateCollection(name);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Not downloaded for this project.
                    continue;
                }

                string fileTypes = "";
                if (template.FileTypes != null)
                {
                    foreach (cdmFileType.FileType fileType in template.FileTypes)
                    {
                        // Joins the types with comma and space; for example, types A then B give
                        // "A, B", and a null FileTypes leaves the column empty.
                        fileTypes = fileTypes.Length == 0 ? fileType.ToString() : fileTypes + ", " + fileType.ToString();
                    }
                }

                ListViewItem item = new ListViewItem(cdmResourceEnumLocalization.ConvertToString(name));
                item.SubItems.Add(fileTypes);
                item.Checked = template.Active;
                // Lookups go through this enum value, never through the localized display text.
                item.Tag = name;
                listViewTemplates.Items.Add(item);
            }
            if (listViewTemplates.Items.Count > 0)
            {
                listViewTemplates.Items[0].Selected = true;
            }
            // With no rows Edit is disabled; editSelectedTemplate also returns at once when
            // nothing is selected, which covers a double-click on an empty list.
            buttonEdit.Enabled = listViewTemplates.Items.Count > 0;
        }

        /// <summary>
        /// Writes the Active flags into the project's templates; the dialog saves them with the
        /// profile.
        /// </summary>
        public bool SaveSettings()
        {
            foreach (ListViewItem item in listViewTemplates.Items)
            {
                // The cast needs the Tag that loadSettings stored; the method returns true in
                // every case.
                cdmProfile.Instance.GetTemplateCollection((cdmTemplateCollection.TemplateNames)item.Tag).Active = item.Checked;
            }
            return true;
        }

        private void editSelectedTemplate()
        {
            if (listViewTemplates.SelectedItems.Count == 0)
            {
                return;
            }
            cdmTemplateCollection.TemplateNames name = (cdmTemplateCollection.TemplateNames)listViewTemplates.SelectedItems[0].Tag;
            // The dialog gets the profile and the template's name, and the using block disposes it
            // when ShowDialog returns.
            using (DialogTemplateCreator dialog = new DialogTemplateCreator(cdmProfile.Instance, name))
            {
                dialog.ShowDialog(this);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            editSelectedTemplate();
        }

        private void listViewTemplates_DoubleClick(object sender, EventArgs e)
        {
            editSelectedTemplate();
        }

        private void FrameProjectSettingsMetadataTemplates_Load(object sender, EventArgs e)
        {
            labelInstructions.ForeColor = GrayTextColor;
        }

        private void InitializeComponent()
        {
            labelTitle = new Label();
            labelInstructions = new Label();
            listViewTemplates = new ListView();
            columnHeaderTemplate = new ColumnHeader();
            columnHeaderFileTypes = new ColumnHeader();
            buttonEdit = new Button();
            SuspendLayout();

            labelTitle.AutoSize = true;
            labelTitle.Location = new Point(12, 12);

            labelInstructions.Location = new Point(12, 37);
            labelInstructions.Size = new Size(496, 80);
            labelInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelInstructions.Text = "A template fills in metadata for the items you add. Check a template to use it for "
                + "its file types; a file type without an active template uses the template above it. "
                + "Select a template and click Edit to set its field values.";

            columnHeaderTemplate.Text = "Template";
            columnHeaderTemplate.Width = 180;
            columnHeaderFileTypes.Text = "File types";
            columnHeaderFileTypes.Width = 290;

            listViewTemplates.Location = new Point(15, 124);
            listViewTemplates.Size = new Size(490, 220);
            listViewTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            listViewTemplates.View = View.Details;
            listViewTemplates.CheckBoxes = true;
            listViewTemplates.FullRowSelect = true;
            listViewTemplates.MultiSelect = false;
            listViewTemplates.HideSelection = false;
            listViewTemplates.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewTemplates.Columns.AddRange(new ColumnHeader[] { columnHeaderTemplate, columnHeaderFileTypes });
            listViewTemplates.DoubleClick += listViewTemplates_DoubleClick;

            buttonEdit.Location = new Point(430, 352);
            buttonEdit.Size = new Size(75, 26);
            buttonEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonEdit.Text = "&Edit...";
            buttonEdit.UseVisualStyleBackColor = true;
            buttonEdit.Click += buttonEdit_Click;

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(520, 392);
            Controls.AddRange(new Control[] { labelTitle, labelInstructions, listViewTemplates, buttonEdit });
            Name = "FrameProjectSettingsMetadataTemplates";
            Load += FrameProjectSettingsMetadataTemplates_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
