/*
 * Shows a borderless grid where each source column name, or EAD element path, is paired with a
 * collection metadata field picked from a combo-box column. The constructors copy the given fields
 * into MetadataFields and append extra entries: a file-name or URL entry depending on the object
 * type, and then a "none" entry that is always last. They then fill the grid either by position
 * (initGrid) or through an element-to-nickname table (initGridEAD). Each row's chosen field object
 * lives in its second cell's Tag, which the combo editor's SelectedIndexChanged handler keeps
 * current. GetMaps and GetDataTypes read those Tags, while GetEadMaps reads the cell text and
 * saves its result in the profile.
 */
using System;
using System.Text;
using System.Windows.Forms;


namespace SOLRINOR
{
    public partial class FrameMapMetadata : Form
    {
        /// <summary>
        /// Data source of the combo column and the list every getter searches; the given fields
        /// come first, and the "none" entry always occupies the last slot.
        /// </summary>
        cdmMetadata[] MetadataFields;
        /// <summary>
        /// One grid row per name; initGridEAD sorts this array in place, and it is the caller's own
        /// array, so the caller sees the new order.
        /// </summary>
        string[] DelimitedFieldNames;

        /// <summary>
        /// Records which extra entry was appended (Object, URL or Null); initGrid's index limits
        /// and the trailing entry in GetMaps and GetDataTypes depend on it.
        /// </summary>
        cdmBatchAddWizardBaseClass.EnumObjectType p_MapObject;

        /// <summary>
        /// Always appends the file-name entry, so for example 3 fields give [f0, f1, f2, file name,
        /// none].
        /// </summary>
        public FrameMapMetadata(cdmMetadata[] fields, string[] fieldMaps)
        {
            var defaultFont = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new System.Drawing.Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }
            InitializeComponent();
            // The frame keeps its own binding context: made on the list's first edit, it rebinds the
            // grid, which ends that edit and moves to the first row.
            BindingContext = new BindingContext();


            // Two extra slots: the file-name entry and the "none" entry.
            MetadataFields = new cdmMetadata[fields.Length + 2];
            int indx = 0;
            foreach (cdmMetadata metFld in fields)
            {
                MetadataFields[indx] = metFld;
                ++indx;
            }
            // The nicknames set here are what GetMaps emits and what GetDataTypes tests for.
            MetadataFields[indx] = new cdmTextMetadata();
            MetadataFields[indx].FieldName = Resources.ApplicationStrings.ObjectFileNameMap;
            p_MapObject = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
            MetadataFields[indx].NickName = "CISOFILENAME";
            ++indx;

            MetadataFields[indx] = new cdmTextMetadata();
            MetadataFields[indx].FieldName = Resources.ApplicationStrings.None;
            MetadataFields[indx].NickName = "NULL_TYPE";
            DelimitedFieldNames = fieldMaps;

            initGrid();
        }

        /// <summary>
        /// Null yields fields.Length + 1 slots (only "none"), and any other type yields + 2; isEad
        /// selects the EAD grid filler.
        /// </summary>
        public FrameMapMetadata(cdmMetadata[] fields, string[] fieldMaps, cdmBatchAddWizardBaseClass.EnumObjectType objectType, bool isEad)
        {
            var defaultFont = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new System.Drawing.Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }
            InitializeComponent();
            BindingContext = new BindingContext();

            if (cdmBatchAddWizardBaseClass.EnumObjectType.Null == objectType)
            {
                MetadataFields = new cdmMetadata[fields.Length + 1];
            }
            else
            {
                MetadataFields = new cdmMetadata[fields.Length + 2];
            }
            int indx = 0;
            foreach (cdmMetadata metFld in fields)
            {
                MetadataFields[indx] = metFld;
                ++indx;
            }
            if (cdmBatchAddWizardBaseClass.EnumObjectType.Object == objectType)
            {
                MetadataFields[indx] = new cdmTextMetadata();
                MetadataFields[indx].FieldName = Resources.ApplicationStrings.ObjectFileNameMap;
                p_MapObject = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
                MetadataFields[indx].NickName = "CISOFILENAME";
                ++indx;
            }
            else if (cdmBatchAddWizardBaseClass.EnumObjectType.URL == objectType)
            {
                MetadataFields[indx] = new cdmTextMetadata();
                MetadataFields[indx].FieldName = Resources.ApplicationStrings.URLMap;
                p_MapObject = cdmBatchAddWizardBaseClass.EnumObjectType.URL;
                MetadataFields[indx].NickName = "CISOURL";
                ++indx;
            }
            else
            {
                // Any type other than Object or URL is recorded as Null, so the getters append
                // their Null trailer.
                p_MapObject = cdmBatchAddWizardBaseClass.EnumObjectType.Null;
            }
            MetadataFields[indx] = new cdmTextMetadata();
            MetadataFields[indx].FieldName = Resources.ApplicationStrings.None;
            MetadataFields[indx].NickName = "NULL_TYPE";
            DelimitedFieldNames = fieldMaps;

            if (isEad)
            {
                initGridEAD();
            }
            else
            {
                initGrid();
            }
        }

        /// <summary>
        /// Pairs rows with fields by position: row i gets field min(i, fields.Length - 2) in both
        /// branches, since each limit is Length minus the appended entries minus two. For example,
        /// with 3 fields, Object type and 4 names, rows get f0, f1, f1, f1.
        /// </summary>
        private void initGrid()
        {
            DataGridViewComboBoxColumn columnFldsComboBxCol = (DataGridViewComboBoxColumn)dataGridViewMetadataMap.Columns[1];
            columnFldsComboBxCol.DataSource = MetadataFields;
            columnFldsComboBxCol.DisplayMember = "FieldName";

            int rowIndx = 0;
            int delimNameIndx = 0;

            foreach (string delimName in DelimitedFieldNames)
            {
                rowIndx = dataGridViewMetadataMap.Rows.Add();
                dataGridViewMetadataMap.Rows[rowIndx].Cells[0].Value = delimName;
                // Value is the text the combo shows; the Tag holds the field object that GetMaps
                // and GetDataTypes read.
                dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Value = ((cdmMetadata)MetadataFields[delimNameIndx]).FieldName;
                dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Tag = (cdmMetadata)MetadataFields[delimNameIndx];

                if (cdmBatchAddWizardBaseClass.EnumObjectType.Null == p_MapObject)
                {
                    if (delimNameIndx < MetadataFields.Length - 3) ++delimNameIndx;
                }
                else
                {
                    if (delimNameIndx < MetadataFields.Length - 4) ++delimNameIndx;
                }
            }

            // With a file-name or URL entry, the last row is switched to that entry at Length - 2,
            // so in the example row 4 becomes the file-name entry.
            if (cdmBatchAddWizardBaseClass.EnumObjectType.Null != p_MapObject)
            {
                dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Value = ((cdmMetadata)MetadataFields[MetadataFields.Length-2]).FieldName;
                dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Tag = MetadataFields[MetadataFields.Length - 2];
            }
        }

        /// <summary>
        /// Seeds each row by element path instead of by position, and never sets Tags, so only
        /// GetEadMaps is fed by this grid.
        /// </summary>
        private void initGridEAD()
        {
            DataGridViewComboBoxColumn columnFldsComboBxCol = (DataGridViewComboBoxColumn)dataGridViewMetadataMap.Columns[1];
            columnFldsComboBxCol.DataSource = MetadataFields;
            columnFldsComboBxCol.DisplayMember = "FieldName";

            int rowIndx = 0;
            var elementToNicknameMap = new System.Collections.Generic.Dictionary<string, string>();
            // With no saved maps, a built-in table is used; several elements may share one
            // nickname, such as the three origination paths all going to "creato".
            if (String.IsNullOrEmpty(cdmProfile.Instance.BatchAddEadDefaultMaps)) {
                elementToNicknameMap.Add("ead.archdesc.did.controlaccess.geogname", "coveraa");
                elementToNicknameMap.Add("ead.archdesc.did.unitdate", "date");
                elementToNicknameMap.Add("ead.archdesc.did.origination.persname", "creato");
                elementToNicknameMap.Add("ead.archdesc.did.origination.famname", "creato");
                elementToNicknameMap.Add("ead.archdesc.did.origination.name", "creato");
                elementToNicknameMap.Add("ead.archdesc.did.abstract", "descri");
                elementToNicknameMap.Add("ead.archdesc.did.scopecontent", "descri");
                elementToNicknameMap.Add("ead.eadheader.eaddid.url", "identi");
                elementToNicknameMap.Add("ead.archdesc.did.langmaterial", "langua");
                elementToNicknameMap.Add("ead.filedesc.publisher", "publis");
                elementToNicknameMap.Add("ead.archdesc.did.repository", "publis");
                elementToNicknameMap.Add("ead.archdesc.did.subject", "subjec");
                elementToNicknameMap.Add("ead.archdesc.did.unittitle", "title");
                elementToNicknameMap.Add("ead.archdesc.type", "type");
            }
            else
            {
                // Saved maps are tab-separated "nickname=element" pairs, the form GetEadMaps
                // writes, stored reversed and lower-cased. For example,
                // "title=ead.archdesc.did.unittitle" adds key "ead.archdesc.did.unittitle" with
                // value "title". A pair with no '=' would make index 1 throw, and a repeated
                // element would make Add throw.
                char[] delimiter = { '\t' };
                string[] eadMaps = cdmProfile.Instance.BatchAddEadDefaultMaps.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string eadMap in eadMaps)
                {
                    delimiter[0] = '=';
                    string[] eadMapComponents = eadMap.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    elementToNicknameMap.Add(eadMapComponents[1].ToLower(), eadMapComponents[0].ToLower());
                }
            }

            // Rows come out in alphabetical order of element path.
            Array.Sort(DelimitedFieldNames);
            foreach (string delimName in DelimitedFieldNames)
            {
                rowIndx = dataGridViewMetadataMap.Rows.Add();
                dataGridViewMetadataMap.Rows[rowIndx].Cells[0].Value = delimName;
                try
                {
                    // Paths are lower-cased to match the keys. GetEadMaps later matches this shown
                    // name against MetadataFields by FieldName, so a row only exports if the name
                    // equals one in that list.
                    dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Value = cdmProfile.Instance.Collection.GetMetadataField(elementToNicknameMap[delimName.ToLower()]).FieldName;
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Value = ((cdmMetadata)MetadataFields[MetadataFields.Length - 1]).FieldName;
                }
                catch (ApplicationException)
                {
                    dataGridViewMetadataMap.Rows[rowIndx].Cells[1].Value = ((cdmMetadata)MetadataFields[MetadataFields.Length - 1]).FieldName;
                }
            }
        }

        /// <summary>
        /// Emits one nickname per row in grid order, plus "CISONULL" when no object entry exists.
        /// For example, rows tagged title, date and the file-name entry build
        /// "title\tdate\tCISOFILENAME\t" before the trim.
        /// </summary>
        public string GetMaps()
        {
            StringBuilder s = new StringBuilder(2048);
            foreach (DataGridViewRow row in dataGridViewMetadataMap.Rows) {
                // Finds the first entry whose nickname equals the Tag's; the Tag's nickname has to
                // occur in MetadataFields or the next line has no object.
                var fields = Array.Find(MetadataFields, m => { return (m.NickName == ((cdmMetadata)row.Cells[1].Tag).NickName) ? true : false; });
                s.AppendFormat("{0}\t", fields.NickName);
            }

            if (p_MapObject == cdmBatchAddWizardBaseClass.EnumObjectType.Null)
            {
                s.AppendFormat("{0}\t", "CISONULL");
            }

            string maps = s.ToString().Trim(cdmBatchAddWizardBaseClass.Delimiter);
            return maps;
        }

        /// <summary>
        /// Matches rows by shown field name and skips the "none" entry and unmatched rows, writing
        /// "nickname=element" pairs. It stores the result as the profile default that the next
        /// initGridEAD reads back.
        /// </summary>
        public string GetEadMaps()
        {
            StringBuilder s = new StringBuilder(2048);
            foreach (DataGridViewRow row in dataGridViewMetadataMap.Rows)
            {
                cdmMetadata field = Array.Find(MetadataFields, m => { return (m.FieldName == ((string)row.Cells[1].Value)) ? true : false; });
                if (field != null && "NULL_TYPE" != field.NickName)
                {
                    // For example, a row "ead.archdesc.did.unittitle" showing the field with
                    // nickname "title" adds "title=ead.archdesc.did.unittitle\t"; the element
                    // keeps its case, and initGridEAD lower-cases it on reading.
                    s.AppendFormat("{0}={1}\t", field.NickName, row.Cells[0].Value);
                }
            }

            string maps = s.ToString().Trim(cdmBatchAddWizardBaseClass.Delimiter);
            cdmProfile.Instance.BatchAddEadDefaultMaps = maps;
            return maps;
        }

        /// <summary>
        /// Emits one type per row in the same order as GetMaps, so the two lists line up by
        /// position; "cdmNull" pairs with GetMaps' "CISONULL".
        /// </summary>
        public string GetDataTypes()
        {
            StringBuilder s = new StringBuilder(2048);
            foreach (DataGridViewRow row in dataGridViewMetadataMap.Rows)
            {
                var fields = Array.Find(MetadataFields, m => { return (m.NickName == ((cdmMetadata)row.Cells[1].Tag).NickName) ? true : false; });
                // Class tests come before nickname tests, and any other field defaults to "text".
                if (fields is cdmFullTextMetadata)
                {
                    s.AppendFormat("{0}\t", "text");
                }
                else if (fields is cdmDateMetadata)
                {
                    s.AppendFormat("{0}\t", "date");
                }
                else if ("CISOFILENAME" == fields.NickName)
                {
                    s.AppendFormat("{0}\t", "cdmFile");
                }
                else if ("CISOURL" == fields.NickName)
                {
                    s.AppendFormat("{0}\t", "cdmURL");
                }
                else if ("NULL_TYPE" == fields.NickName)
                {
                    s.AppendFormat("{0}\t", "NULL_TYPE");
                }
                else
                {
                    s.AppendFormat("{0}\t", "text");
                }
            }

            if (p_MapObject == cdmBatchAddWizardBaseClass.EnumObjectType.Null)
            {
                s.AppendFormat("{0}\t", "cdmNull");
            }

            string maps = s.ToString().Trim(cdmBatchAddWizardBaseClass.Delimiter);
            return maps;
        }

        private void dataGridViewMetadataMap_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Runs whenever a cell editor opens; only the combo column's editor gets wired.
        /// </summary>
        private void dataGridViewMetadataMap_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is DataGridViewComboBoxEditingControl)
            {
                DataGridViewComboBoxEditingControl cbx = (DataGridViewComboBoxEditingControl)e.Control;
                // The grid reuses its editing control, so the handler is taken off before it is
                // added again.
                cbx.SelectedIndexChanged -= new EventHandler(dataGridViewMetadataMap_SelectedIndexChanged);
                cbx.SelectedIndexChanged += new EventHandler(dataGridViewMetadataMap_SelectedIndexChanged);
                // The bound list opens on the item last chosen in any row: it is set to this row's field.
                cbx.SelectedIndex = cbx.FindStringExact((string)dataGridViewMetadataMap.CurrentCell.Value);
            }
        }

        /// <summary>
        /// Copies the chosen field object into the current row's Tag as soon as the selection
        /// changes. A null selection, for example when FindStringExact finds no match and the index
        /// becomes -1, leaves the Tag as it was.
        /// </summary>
        private void dataGridViewMetadataMap_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl cbx = (DataGridViewComboBoxEditingControl)sender;
            if (cbx.SelectedItem == null)
            {
                return;
            }
            int row = dataGridViewMetadataMap.CurrentCell.RowIndex;
            dataGridViewMetadataMap.Rows[row].Cells[1].Tag = cbx.SelectedItem;
        }
    }
}
