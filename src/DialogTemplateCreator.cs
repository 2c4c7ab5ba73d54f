/*
 * Lets the user edit a metadata template from a profile in a grid with one row per field: field
 * name, default type, optional sub-type and default value. Loading rebuilds the grid's columns and
 * adds rows. Each type cell's Tag holds the type object and its Value holds only the type's name.
 * The type is edited through the grid's combo editing control, whose selection handler may ask for
 * a folder and fills in a default sub-type. The sub-type is edited through a separate hidden
 * ComboBox laid over the cell between CellBeginEdit and CellEndEdit. On OK the Tags are written
 * back into the fields and the collection is saved.
 */
using System;
using System.Windows.Forms;
using SOLRINOR.Localization;
using SOLRINOR.MetadataTemplates;
using SOLRINOR.Resources;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Samples.WinForms.Extras;
using System.IO;

namespace SOLRINOR
{
    public partial class DialogTemplateCreator : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its level comes from the application configuration under this switch name; error-level
        /// lines report fields with no default type and grid data errors.
        /// </summary>
        private static TraceSwitch tsDialogTemplateCreator = new TraceSwitch("tsDialogTemplateCreator", "Trace for Template Dialog");
        /// <summary>
        /// Supplies the template collection and the ProfileLocation that saveTemplate saves to.
        /// </summary>
        private cdmProfile p_profile;
        /// <summary>
        /// Its fields become the grid rows, its type arrays fill the combo lists, and saveTemplate
        /// saves it.
        /// </summary>
        private cdmTemplateCollection p_currentTemplateCollection;
        /// <summary>
        /// LoadTemplate sets these column indices after rebuilding the columns: type is 1, sub-type
        /// is 2 and value is 3, with the field name staying at 0.
        /// </summary>
        private int p_DefaultTextDataColumn;
        private int p_DefaultDataTypeColumn;
        private int p_DefaultSubDataTypeColumn;
        /// <summary>
        /// Hidden drop-down list hosted inside the grid and laid over a sub-type cell while it is
        /// edited; CellEndEdit copies its selection back into that cell.
        /// </summary>
        private ComboBox p_SubDataTypeComboBox;
        /// <summary>
        /// Captured in EditingControlShowing and read in CellEndEdit, so type-column edits depend
        /// on EditingControlShowing running first for that edit.
        /// </summary>
        private ComboBox p_CurrentDefaultType;

        private int DefaultTextDataColumn
        {
            set
            {
                p_DefaultTextDataColumn = value;
            }
            get
            {
                return p_DefaultTextDataColumn;
            }
        }
        private int DefaultDataTypeColumn
        {
            set
            {
                p_DefaultDataTypeColumn = value;
            }
            get
            {
                return p_DefaultDataTypeColumn;
            }
        }
        private int DefaultSubDataTypeColumn
        {
            set
            {
                p_DefaultSubDataTypeColumn = value;
            }
            get
            {
                return p_DefaultSubDataTypeColumn;
            }
        }
        private ComboBox SubDataTypeComboBox
        {
            set
            {
                p_SubDataTypeComboBox = value;
            }
            get
            {
                return p_SubDataTypeComboBox;
            }
        }

        /// <summary>
        /// The font is set before InitializeComponent so that the controls created there inherit
        /// the message-box font. The collection is fetched before LoadTemplate because every column
        /// and row builder reads it.
        /// </summary>
        public DialogTemplateCreator(cdmProfile prof, cdmTemplateCollection.TemplateNames templateName)
        {
            Font templateFont = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new Font(templateFont.Name, templateFont.SizeInPoints, templateFont.Style);
            InitializeComponent();
            p_profile = prof;
            this.Text = string.Format(ApplicationStrings.TemplateDialogTitle, cdmResourceEnumLocalization.ConvertToString(templateName));
            p_currentTemplateCollection = prof.GetTemplateCollection(templateName);
            LoadTemplate();
        }

        private void LoadTemplate()
        {
            // Zero means there is no earlier width to carry over.
            int formerDefaultTypeColumnWidth = 0;
            DefaultDataTypeColumn = 1;
            this.dataGridViewTemplateCreator.Rows.Clear();
            // When the grid holds exactly three columns, the column at index 1 is dropped, and its
            // width is kept for the combo column that replaces it.
            if (3 == this.dataGridViewTemplateCreator.Columns.Count)
            {
                formerDefaultTypeColumnWidth = this.dataGridViewTemplateCreator.Columns[DefaultDataTypeColumn].Width;
                this.dataGridViewTemplateCreator.Columns.RemoveAt(DefaultDataTypeColumn);
            }
            DataGridViewColumn newDataTypeColumn = createDataTypeColumn();
            if (0 < formerDefaultTypeColumnWidth)
            {
                newDataTypeColumn.Width = formerDefaultTypeColumnWidth;
            }
            this.dataGridViewTemplateCreator.Columns.Insert(DefaultDataTypeColumn, newDataTypeColumn);
            // Inserting at 2 pushes the designer's value column on to 3. For example, [name,
            // value] becomes [name, type, value] and then [name, type, sub-type, value].
            DefaultSubDataTypeColumn = 2;
            DefaultTextDataColumn = 3;
            this.dataGridViewTemplateCreator.Columns.Insert(DefaultSubDataTypeColumn, PrepareSubTypeColumn());
            // Rows come last because Rows.Add places its values by column position, which needs
            // all four columns in place.
            addFieldsToTemplate();
        }

        /// <summary>
        /// Each row is added with four values in column order: name, type name, sub-type name and
        /// default value. The row's Tag keeps the field so that saveTemplate can write back into
        /// it.
        /// </summary>
        private void addFieldsToTemplate()
        {
            int newRowIndex;
            foreach (ITemplateFieldEx field in p_currentTemplateCollection)
            {
                // A field with no default type falls back to DefaultTextTypes[0], and its row is
                // traced as an error.
                if (null == field.DefaultType)
                {
                    System.Diagnostics.Trace.WriteLineIf(tsDialogTemplateCreator.TraceError, "DialogTemplateCreator::addFieldsToTemplate field.DefaultType is null");
                    newRowIndex = this.dataGridViewTemplateCreator.Rows.Add(
                                  field.FieldName,
                                  p_currentTemplateCollection.DefaultTextTypes[0].Name,
                                  "",
                                  field.FieldValue);
                    this.dataGridViewTemplateCreator[DefaultDataTypeColumn, newRowIndex].Tag =
                        p_currentTemplateCollection.DefaultTextTypes[0];
                }
                else if (null == field.DefaultType.Parent)
                {
                    // A type with no parent is top-level and has no sub-type, so the sub-type cell
                    // is locked.
                    newRowIndex = this.dataGridViewTemplateCreator.Rows.Add(
                                  field.FieldName,
                                  field.DefaultType.Name,
                                  "",
                                  field.FieldValue);
                    this.dataGridViewTemplateCreator[DefaultDataTypeColumn, newRowIndex].Tag =
                        field.DefaultType;
                    this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, newRowIndex].ReadOnly = true;
                }
                else
                {
                    // A type with a parent is shown either as itself or split into parent and
                    // sub-type.
                    newRowIndex = addRowWithDefaultValuesFromTemplate(field);
                }
                this.dataGridViewTemplateCreator.Rows[newRowIndex].Tag = field;
                // Full-text and date fields replace the type cell's list with their own type
                // lists; any other field keeps the column's text types.
                if (field is cdmTemplateFullTextField)
                {
                    populateFullTextFieldComboBox(newRowIndex);
                }
                else if (field is cdmTemplateDateField)
                {
                    populateDateFieldComboBox(newRowIndex);
                }
            }
            // Runs once, after all rows exist, because it scans every row.
            setSubTypeHeaderTextColor();
        }

        /// <summary>
        /// A parented type that is itself one of DefaultTextTypes (compared with ==) is shown as a
        /// top-level choice with the sub-type locked. Any other parented type shows its parent in
        /// the type column and itself in the editable sub-type column, with each object in its
        /// cell's Tag. Returns the index of the new row.
        /// </summary>
        private int addRowWithDefaultValuesFromTemplate(ITemplateFieldEx field)
        {
            int newRowIndex;
            bool found = Array.Exists(p_currentTemplateCollection.DefaultTextTypes, delegate(AbstractTemplateFieldDataType a) { if (a == field.DefaultType) return true; else return false; });
            if (found)
            {
                newRowIndex = this.dataGridViewTemplateCreator.Rows.Add(
                              field.FieldName,
                              field.DefaultType.Name,
                              "",
                              field.FieldValue);
                this.dataGridViewTemplateCreator[DefaultDataTypeColumn, newRowIndex].Tag =
                                        field.DefaultType;
                this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, newRowIndex].ReadOnly = true;
            }
            else
            {
                newRowIndex = this.dataGridViewTemplateCreator.Rows.Add(
                              field.FieldName,
                              field.DefaultType.Parent.Name,
                              field.DefaultType.Name,
                              field.FieldValue);
                this.dataGridViewTemplateCreator[DefaultDataTypeColumn, newRowIndex].Tag =
                    field.DefaultType.Parent;
                this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, newRowIndex].Tag =
                                        field.DefaultType;
                this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, newRowIndex].ReadOnly = false;
            }
            return newRowIndex;
        }

        /// <summary>
        /// Array.Sort reorders the returned array in place by name. With ValueMember set to Name,
        /// the cell's existing value, a name string from Rows.Add, matches one item of the new
        /// list.
        /// </summary>
        private void populateDateFieldComboBox(int rowIndex)
        {
            AbstractTemplateFieldDataType[] dataTypes = p_currentTemplateCollection.DefaultDateTypes;
            Array.Sort(dataTypes, 
                delegate(AbstractTemplateFieldDataType x, AbstractTemplateFieldDataType y) 
                { return x.Name.CompareTo(y.Name); });
            DataGridViewComboBoxCell ic
                = (DataGridViewComboBoxCell)this.dataGridViewTemplateCreator.Rows[rowIndex].Cells[DefaultDataTypeColumn];
            ic.ValueType = typeof(AbstractTemplateFieldDataType);
            ic.ValueMember = "Name";
            ic.DataSource = dataTypes;
        }

        /// <summary>
        /// Works like populateDateFieldComboBox, but binds the full-text type list to the row's
        /// type cell.
        /// </summary>
        private void populateFullTextFieldComboBox(int rowIndex)
        {
            AbstractTemplateFieldDataType[] dataTypes = p_currentTemplateCollection.DefaultFullTextTypes;
            Array.Sort(dataTypes, 
                delegate(AbstractTemplateFieldDataType x, AbstractTemplateFieldDataType y) 
                { return x.Name.CompareTo(y.Name); });
            DataGridViewComboBoxCell ic
                = (DataGridViewComboBoxCell)this.dataGridViewTemplateCreator.Rows[rowIndex].Cells[DefaultDataTypeColumn];
            ic.ValueType = typeof (AbstractTemplateFieldDataType);
            ic.ValueMember = "Name";
            ic.DataSource = dataTypes;
        }

        /// <summary>
        /// ValueMember and DisplayMember are both Name, so cell values are type-name strings, the
        /// same strings that Rows.Add writes. The type object behind each row's choice is kept in
        /// the cell's Tag instead.
        /// </summary>
        private DataGridViewColumn createDataTypeColumn()
        {
            DataGridViewComboBoxColumn ic = new DataGridViewComboBoxColumn();
            ic.HeaderText = ApplicationStrings.TemplateCreatorDefaultType;

            AbstractTemplateFieldDataType[] dataTypes = p_currentTemplateCollection.DefaultTextTypes;
            Array.Sort(dataTypes, 
                delegate(AbstractTemplateFieldDataType x, AbstractTemplateFieldDataType y) 
                { return x.Name.CompareTo(y.Name); });
            ic.ValueType = typeof(AbstractTemplateFieldDataType);
            ic.ValueMember = "Name";
            ic.DisplayMember = "Name";
            ic.DataSource = dataTypes;

            return ic;
        }

        /// <summary>
        /// The column stays read-only text. The combo created here joins the grid's own controls
        /// hidden, and CellBeginEdit shows it over a cell.
        /// </summary>
        private DataGridViewColumn PrepareSubTypeColumn()
        {

            DataGridViewTextBoxColumn columnSubType = new DataGridViewTextBoxColumn();
            columnSubType.HeaderText = ApplicationStrings.MetadataTemplateDefaultSubTypeHeaderText;
            columnSubType.ReadOnly = true;
            SubDataTypeComboBox = new ComboBox();
            SubDataTypeComboBox.Visible = false;
            SubDataTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dataGridViewTemplateCreator.Controls.Add(SubDataTypeComboBox);
            return columnSubType;
        }

        /// <summary>
        /// Only a visible combo is moved. With cutOverflow true the rectangle covers only the shown
        /// part of the cell, so a partly scrolled cell gets a smaller combo.
        /// </summary>
        private void SizeSubDataComboBox(int rowIndex)
        {
            if (SubDataTypeComboBox.Visible)
            {
                SubDataTypeComboBox.Location = this.dataGridViewTemplateCreator.GetCellDisplayRectangle(DefaultSubDataTypeColumn, rowIndex, true).Location;
                SubDataTypeComboBox.Size = this.dataGridViewTemplateCreator.GetCellDisplayRectangle(DefaultSubDataTypeColumn, rowIndex, true).Size;
            }
        }

        /// <summary>
        /// For a type with children, the sorted child list is bound and the current sub-type is
        /// preselected. A type with no children hides the combo, so CellEndEdit then copies nothing
        /// back.
        /// </summary>
        private void PopulateSubDataTypeComboBox(AbstractTemplateFieldDataType field, AbstractTemplateFieldDataType selectedSubField)
        {
            if (field.HasChildren)
            {
                AbstractTemplateFieldDataType[] data = AbstractTemplateFieldDataType.Sort(field.GetChildren());
                SubDataTypeComboBox.FormattingEnabled = true;
                SubDataTypeComboBox.DataSource = data;
                SubDataTypeComboBox.DisplayMember = "Name";
                SubDataTypeComboBox.Visible = true;
                SubDataTypeComboBox.SelectedItem = selectedSubField;
            }
            else
            {
                SubDataTypeComboBox.Visible = false;
            }
        }

        /// <summary>
        /// The header is black when any row has a sub-type Tag and light gray when none does. It is
        /// rerun after loading and after every edit.
        /// </summary>
        private void setSubTypeHeaderTextColor()
        {
            bool valueFound = false;
            for (int i = 0; i < this.dataGridViewTemplateCreator.Rows.Count; ++i )
            {
                if (null != this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, i].Tag)
                {
                    valueFound = true;
                    break;
                }
            }
            if (valueFound)
            {
                this.dataGridViewTemplateCreator.Columns[DefaultSubDataTypeColumn].HeaderCell.Style.ForeColor = Color.Black;
            }
            else
            {
                this.dataGridViewTemplateCreator.Columns[DefaultSubDataTypeColumn].HeaderCell.Style.ForeColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Returns true only when the save completes. Rows are read through their Tags, not their
        /// displayed names.
        /// </summary>
        private bool saveTemplate()
        {
            foreach (DataGridViewRow row in this.dataGridViewTemplateCreator.Rows)
            {
                ITemplateFieldEx field = (ITemplateFieldEx)row.Tag;
                // A value cell whose Value is null gives a null FieldValue.
                field.FieldValue = (string)row.Cells[DefaultTextDataColumn].Value;
                AbstractTemplateFieldDataType fieldDefaultType = (AbstractTemplateFieldDataType)row.Cells[DefaultDataTypeColumn].Tag;
                // A type with children stores the chosen sub-type Tag as the field's default;
                // otherwise the type Tag itself is stored.
                if (fieldDefaultType.HasChildren)
                {
                    field.DefaultType = (AbstractTemplateFieldDataType)row.Cells[DefaultSubDataTypeColumn].Tag as AbstractTemplateFieldDataType;
                }
                else
                {
                    field.DefaultType = (AbstractTemplateFieldDataType)row.Cells[DefaultDataTypeColumn].Tag as AbstractTemplateFieldDataType;
                }
            }

            // A file that can't be written is shown and turned into a false return, which keeps
            // the dialog open.
            try
            {
                p_currentTemplateCollection.Save(p_profile.ProfileLocation);
            }
            catch (IOException ex)
            {
                SOLRINORMessageBox.ShowError(ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                SOLRINORMessageBox.ShowError(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each row gets an equal integer share of the grid's client height, with the remainder
        /// unused. For example, 240 px over 7 rows gives 34 px each and leaves 2 px. It needs at
        /// least one row, because with none the division throws DivideByZeroException.
        /// </summary>
        private void ResizeRows()
        {
            int divHeight = this.dataGridViewTemplateCreator.ClientSize.Height;
            int normRowHeight;
            normRowHeight = divHeight / (this.dataGridViewTemplateCreator.Rows.Count);
            foreach (DataGridViewRow row in this.dataGridViewTemplateCreator.Rows)
            {
                row.Height = normRowHeight;
            }
        }

        /// <summary>
        /// For a type-cell change in a row whose index is above 0, the value cell becomes editable
        /// only when the new value equals the Text type resource string. Any other type locks it.
        /// </summary>
        private void dataGridViewTemplateCreator_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == DefaultDataTypeColumn
                && e.RowIndex > 0)
            {
                if (Properties.Resources.TemplateFieldTypes_Text.Equals(this.dataGridViewTemplateCreator[e.ColumnIndex, e.RowIndex].Value))
                {
                    this.dataGridViewTemplateCreator[DefaultTextDataColumn, e.RowIndex].ReadOnly = false;
                }
                else
                {
                    this.dataGridViewTemplateCreator[DefaultTextDataColumn,e.RowIndex].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Having this handler replaces the grid's default error dialog with an error-level trace
        /// line.
        /// </summary>
        private void dataGridViewTemplateCreator_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsDialogTemplateCreator.TraceError, string.Format("DialogTemplateCreator::dataGridViewTemplateCreator_DataError {0}", e.Exception.Message));
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The button carries no result of its own, since under Mono a button's result closes
            // the dialog before this handler runs. A failed save leaves None, so the dialog stays
            // open.
            if (false == saveTemplate())
            {
                this.DialogResult = DialogResult.None;
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Runs each time the grid shows a cell editor, but acts only when the first selected cell
        /// is in the type column.
        /// </summary>
        private void dataGridViewTemplateCreator_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (DefaultDataTypeColumn == this.dataGridViewTemplateCreator.SelectedCells[0].ColumnIndex)
            {
                p_CurrentDefaultType = (ComboBox)e.Control as DataGridViewComboBoxEditingControl;
                // Starting from the cell's Tag makes the stored type object the selected item.
                p_CurrentDefaultType.SelectedItem = this.dataGridViewTemplateCreator.CurrentCell.Tag;
                // The list is as wide as its longest type name, not only as the column.
                foreach (object type in p_CurrentDefaultType.Items)
                {
                    // The drop-down width only grows. For example, an item measuring 150 px plus a
                    // 17 px scroll bar raises a 120 px width to 167 px.
                    p_CurrentDefaultType.DropDownWidth = Math.Max(p_CurrentDefaultType.DropDownWidth,
                        TextRenderer.MeasureText(p_CurrentDefaultType.GetItemText(type), p_CurrentDefaultType.Font).Width + SystemInformation.VerticalScrollBarWidth);
                }
                // The grid reuses its editing control, so the handler is taken off before it is
                // added again.
                p_CurrentDefaultType.SelectedIndexChanged -= new EventHandler(dataGridViewTemplateCreator_SelectedIndexChanged);
                p_CurrentDefaultType.SelectedIndexChanged += new EventHandler(dataGridViewTemplateCreator_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Fires as the user moves through the type list while the editor is open, not only when
        /// the edit ends.
        /// </summary>
        void dataGridViewTemplateCreator_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl typeComboBox = (DataGridViewComboBoxEditingControl)sender;
            // A null selection, as when the list has no chosen item, does nothing.
            if (null == typeComboBox.SelectedItem)
            {
                return;
            }
            AbstractTemplateFieldDataType selectedType = (AbstractTemplateFieldDataType)typeComboBox.SelectedItem;
            // A directory-import type first asks whether to browse. Only Yes followed by OK in the
            // folder browser writes a path into the row's value cell.
            if (selectedType is cdmTemplateFieldDataTypeDirectoryImport)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(
                    ApplicationStrings.TemplateCreatorDirectoryImportBrowseText, 
                    ApplicationStrings.TemplateCreatorDirectoryImportBrowseTitle,
                    MessageBoxButtons.YesNo);
                if (DialogResult.Yes == dr)
                {
                    FolderBrowser fb = new FolderBrowser();
                    fb.BrowseForEverything = true;
                    dr = fb.ShowDialog(this);
                    if (DialogResult.OK == dr)
                    {
                        // With BrowseForEverything a file can be picked. A path that is not an
                        // existing directory is cut back to its parent folder, so a picked file
                        // gives the folder that holds it.
                        if (Directory.Exists(fb.DirectoryPath))
                        {
                            this.dataGridViewTemplateCreator.Rows[this.dataGridViewTemplateCreator.CurrentCell.RowIndex].Cells[DefaultTextDataColumn].Value = fb.DirectoryPath;
                        }
                        else
                        {
                            this.dataGridViewTemplateCreator.Rows[this.dataGridViewTemplateCreator.CurrentCell.RowIndex].Cells[DefaultTextDataColumn].Value = Path.GetDirectoryName(fb.DirectoryPath);
                        }
                    }
                }
            }
            // Choosing a type with children fills the sub-type cell with that type's DefaultChild
            // at once, setting both the displayed name and the Tag.
            if (selectedType.HasChildren)
            {
                AbstractTemplateFieldDataType da = selectedType.DefaultChild;
                this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, this.dataGridViewTemplateCreator.CurrentCell.RowIndex].Value = da.Name;
                this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, this.dataGridViewTemplateCreator.CurrentCell.RowIndex].Tag = da;
            }
        }

        /// <summary>
        /// Only the sub-type column is handled. The overlay combo is shown only when the row's type
        /// Tag has children; otherwise no list appears.
        /// </summary>
        private void dataGridViewTemplateCreator_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (DefaultSubDataTypeColumn == e.ColumnIndex)
            {
                AbstractTemplateFieldDataType type = (AbstractTemplateFieldDataType)this.dataGridViewTemplateCreator[DefaultDataTypeColumn, e.RowIndex].Tag;
                if (type.HasChildren)
                {
                    AbstractTemplateFieldDataType typeSelected = (AbstractTemplateFieldDataType)this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, e.RowIndex].Tag;
                    PopulateSubDataTypeComboBox(type, typeSelected);
                    SizeSubDataComboBox(e.RowIndex);
                }
            }
        }

        /// <summary>
        /// Commits whichever editor just closed into the Tags that saveTemplate reads.
        /// </summary>
        private void dataGridViewTemplateCreator_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (DefaultDataTypeColumn == e.ColumnIndex)
            {
                // The Tag receives the picked object. The cell's Value is the name committed by
                // the grid's own combo.
                this.dataGridViewTemplateCreator[e.ColumnIndex, e.RowIndex].Tag = p_CurrentDefaultType.SelectedItem;
                // Unhooked so that list changes outside an edit cannot fire the directory or
                // sub-type logic.
                p_CurrentDefaultType.SelectedIndexChanged -= new EventHandler(dataGridViewTemplateCreator_SelectedIndexChanged);
                // A type without children clears the sub-type name and Tag and locks the cell, so
                // saveTemplate uses the type Tag alone.
                if (!((AbstractTemplateFieldDataType)p_CurrentDefaultType.SelectedItem).HasChildren)
                {
                    this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, e.RowIndex].Value = string.Empty;
                    this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, e.RowIndex].Tag = null;
                    this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, e.RowIndex].ReadOnly = true;
                }
                else
                {
                    this.dataGridViewTemplateCreator[DefaultSubDataTypeColumn, e.RowIndex].ReadOnly = false;
                }
            }
            if (DefaultSubDataTypeColumn == e.ColumnIndex)
            {
                // The overlay is visible only if CellBeginEdit found children; otherwise the cell
                // keeps its previous value and Tag.
                if (SubDataTypeComboBox.Visible)
                {
                    SubDataTypeComboBox.Visible = false;
                    this.dataGridViewTemplateCreator[e.ColumnIndex, e.RowIndex].Value = ((AbstractTemplateFieldDataType)SubDataTypeComboBox.SelectedItem).Name;
                    this.dataGridViewTemplateCreator[e.ColumnIndex, e.RowIndex].Tag = SubDataTypeComboBox.SelectedItem;
                }
            }
            // Rerun after every edit because a type change can add or clear a sub-type Tag.
            setSubTypeHeaderTextColor();
        }

        /// <summary>
        /// Keeps the overlay aligned with the current cell when a column is resized; without a
        /// current cell there is no row to follow.
        /// </summary>
        private void dataGridViewTemplateCreator_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (null != this.dataGridViewTemplateCreator.CurrentCell)
                SizeSubDataComboBox(this.dataGridViewTemplateCreator.CurrentCell.RowIndex);
        }

        /// <summary>
        /// Keeps a visible overlay the same height as the row whose height changed.
        /// </summary>
        private void dataGridViewTemplateCreator_RowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
                SizeSubDataComboBox(e.Row.Index);
        }
    }
}
