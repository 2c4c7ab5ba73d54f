/*
 * Edits the batch of pending compound objects held by the profile's MCOW store through a grid, one
 * row per object with the row's Tag holding that object, and then builds them all. Wizards listed
 * in the combo box add objects to the store, and displayPendingCPDs rebuilds the grid from it. A
 * cell edit is written back to the object, and checkCPD then re-validates the row and records an
 * error or warning state in each cell's Tag, which the paint handler reads to draw a warning icon.
 * A second tab hosts a field-mapping frame built from the first readable delimited metadata file,
 * and its maps are copied into the store before the build starts. Finish runs the build on a
 * worker thread while this thread polls a progress form, shows a summary, and closes the dialog
 * with OK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Diagnostics;
using System.Threading;

using System.Drawing;
using System.ComponentModel;

using System.IO;

namespace SOLRINOR
{
    public partial class DialogMCOW : Form
    {
        /// <summary>
        /// Gates the Info and Error trace output written by this dialog.
        /// </summary>
        private static TraceSwitch tsDialogMCOW = new TraceSwitch("tsDialogMCOW", "Trace for MCOW dialog");
        private cdmProfile p_profile;
        /// <summary>
        /// Embedded mapping frame; null means none has been built yet, and initMetadataTab builds
        /// one only while it is null.
        /// </summary>
        private FrameMapMetadata p_metadataMap;

        /// <summary>
        /// Despite the Row suffix, these constants are grid column indices, 0 through 17, in the
        /// same order as the eighteen columns the designer adds: TitleRow is 0,
        /// CompoundObjectTypeRow is 1, and so on up to CreatePdfRow at 17. Reordering the designer
        /// columns would break every lookup that uses them.
        /// </summary>
        private const int TitleRow = 0;
        private const int CompoundObjectTypeRow = TitleRow + 1;
        private const int StructureDefinedByDirectoryRow = CompoundObjectTypeRow + 1;
        private const int ScanDirectoryRow = StructureDefinedByDirectoryRow + 1;
        private const int CompoundObjectMetadataRow = ScanDirectoryRow + 1;
        private const int PageMetadataRow = CompoundObjectMetadataRow + 1;
        private const int CompoundObjectRecordRow = PageMetadataRow + 1;
        private const int ItemTypeRow = CompoundObjectRecordRow + 1;
        private const int UseFullResolutionRow = ItemTypeRow + 1;
        private const int AutoGenerateRow = UseFullResolutionRow + 1;
        private const int FullResolutionDisplayRow = AutoGenerateRow + 1;
        private const int PageNamingSchemeRow = FullResolutionDisplayRow + 1;
        private const int PageSequenceRootRow = PageNamingSchemeRow + 1;
        private const int PageSequenceStartRow = PageSequenceRootRow + 1;
        private const int PageIgnorePrefixRow = PageSequenceStartRow + 1;
        private const int PageTranscriptMethodRow = PageIgnorePrefixRow + 1;
        private const int TranscriptDirectoryRow = PageTranscriptMethodRow + 1;
        private const int CreatePdfRow = TranscriptDirectoryRow + 1;

        /// <summary>
        /// Sets up the wizard list and the grid, then fills the grid from the store's pending
        /// objects.
        /// </summary>
        public DialogMCOW(cdmProfile prof, Form parentForm)
        {
            // The font is set before InitializeComponent so that scaling by font
            // (AutoScaleMode.Font) lays the form out for the system message-box font.
            Font scaledSystem = SystemFonts.MessageBoxFont;
            this.Font = new Font(scaledSystem.Name, scaledSystem.SizeInPoints, scaledSystem.Style);

            InitializeComponent();

            p_profile = prof;

            // Each wizard gets the profile and the parent form; buttonStartWizard later casts the
            // selected item to cdmBatchAddWizardCompoundObjects, so every item added here must be
            // of that type.
            cdmBatchAddWizardSingleCompoundObject singleCpd = new cdmBatchAddWizardSingleCompoundObject(p_profile, parentForm);
            cdmBatchAddWizardDirectoryStructure dirStructure = new cdmBatchAddWizardDirectoryStructure(p_profile, parentForm);
            cdmBatchAddWizardObjectList objectList = new cdmBatchAddWizardObjectList(p_profile, parentForm);

            comboBoxChooseWizard.Items.Add(singleCpd);
            comboBoxChooseWizard.Items.Add(dirStructure);
            comboBoxChooseWizard.Items.Add(objectList);
            // Selecting index 0 means a wizard is always selected when Start is pressed.
            comboBoxChooseWizard.SelectedIndex = 0;

            initGrid();

            // Widens the tab control so its right margin matches its left one; for example, with
            // Left 12 and a display width of 800, the width becomes 800 - 24 = 776.
            tabControlMCOW.Bounds = new Rectangle(tabControlMCOW.Left,
                                                 tabControlMCOW.Top,
                                                 (this.DisplayRectangle.Width - (tabControlMCOW.Left * 2)),
                                                 tabControlMCOW.Height);

            // Delete stays disabled until SelectionChanged sees a real row selected; the encoding
            // button shows only on the mapping tab.
            buttonDelete.Enabled = false;
            buttonEncoding.Visible = false;

            displayPendingCPDs();

        }

        /// <summary>
        /// Clears the grid and gives each combo column its enum value type and the list of choices
        /// the user may pick from.
        /// </summary>
        private void initGrid()
        {
            Trace.WriteLineIf(tsDialogMCOW.TraceInfo, "DialogMCOW::initGrid Entering");
            // Index 1 here is the compound-object-type column, the same index as
            // CompoundObjectTypeRow.
            DataGridViewComboBoxColumn CompoundObjectTypeCol = (DataGridViewComboBoxColumn)dataGridViewMCOW.Columns[1];

            dataGridViewMCOW.Rows.Clear();

            CompoundObjectTypeCol.ValueType = typeof(cdmCompoundObject.CompoundObjectType);
            cdmCompoundObject.CompoundObjectType[] vals = (cdmCompoundObject.CompoundObjectType[])Enum.GetValues(typeof(cdmCompoundObject.CompoundObjectType));
            // Only these four object types are offered, not every value of the enum.
            CompoundObjectTypeCol.DataSource = new cdmCompoundObject.CompoundObjectType[]
            {
                cdmCompoundObject.CompoundObjectType.Document,
                cdmCompoundObject.CompoundObjectType.Monograph,
                cdmCompoundObject.CompoundObjectType.PictureCube,
                cdmCompoundObject.CompoundObjectType.Postcard
            };

            DataGridViewComboBoxColumn itemType = (DataGridViewComboBoxColumn)dataGridViewMCOW.Columns[ItemTypeRow];
            itemType.ValueType = typeof(cdmBatchAddWizardBaseClass.EnumObjectType);
            itemType.DataSource = Enum.GetValues(typeof(cdmBatchAddWizardBaseClass.EnumObjectType));

            DataGridViewComboBoxColumn pageTitles = (DataGridViewComboBoxColumn)dataGridViewMCOW.Columns[PageNamingSchemeRow];
            pageTitles.ValueType = typeof(cdmBatchAddWizardCompoundObjects.EnumPageTitles);
            pageTitles.DataSource = Enum.GetValues(typeof(cdmBatchAddWizardCompoundObjects.EnumPageTitles));

            DataGridViewComboBoxColumn transcriptTitles = (DataGridViewComboBoxColumn)dataGridViewMCOW.Columns[PageTranscriptMethodRow];
            transcriptTitles.ValueType = typeof(cdmItem.EnumPageTranscripts);

            // A result of -1 means the collection has no full-text field, so the only transcript
            // option offered is NoTranscripts; OCR is offered only while the OCR wrapper is
            // active.
            if (-1 == cdmProfile.Instance.Collection.GetFullTextField())
            {
                transcriptTitles.DataSource = new cdmItem.EnumPageTranscripts[]
                {
                    cdmItem.EnumPageTranscripts.NoTranscripts
                };
            }
            else if (dmOCRWrapper.Instance.Active)
            {
                transcriptTitles.DataSource = new cdmItem.EnumPageTranscripts[]
                {
                    cdmItem.EnumPageTranscripts.NoTranscripts,
                    cdmItem.EnumPageTranscripts.Directory,
                    cdmItem.EnumPageTranscripts.OCR
                };

            }
            else
            {
                transcriptTitles.DataSource = new cdmItem.EnumPageTranscripts[]
                {
                    cdmItem.EnumPageTranscripts.NoTranscripts,
                    cdmItem.EnumPageTranscripts.Directory,
                };

            }

        }

        /// <summary>
        /// Builds the mapping frame once, from the field list of the first pending object whose
        /// delimited metadata can be read, and docks it into the second tab.
        /// </summary>
        private void initMetadataTab()
        {
            cdmMCOW  mcow = cdmProfile.Instance.MCOW;

            // The frame is built only once; to rebuild it, a caller must first dispose it and set
            // it to null, as deleteCompoundObject does.
            if (null != p_metadataMap)
                return;

            string[]  Fields = null;

            // Each object is tried in turn and the first non-null field list wins; an object whose
            // delimited text fails is logged and skipped.
            foreach (cdmPendingCompoundObject pendingCpd in mcow.PendingCompoundObjects)
            {
                try
                {
                    Fields = pendingCpd.GetDelimitedFields();
                    // Each attempt's result is stored, so DelimitedFields ends up holding either
                    // the field list that was found or null, and checkCPD validates every row
                    // against it.
                    mcow.DelimitedFields = Fields;
                    if (null != Fields)
                        break;
                }
                catch (DelimitedTextException delim)
                {
                    Trace.WriteLineIf(tsDialogMCOW.TraceError, String.Format("DialogMCOW::initMetadataTab DelimitedTextException - {0}", 
                        delim.Message));
                }

            }

            // With no readable field list there is nothing to map, so the tab is disabled and no
            // frame is built.
            if (null == Fields)
            {
                tabPageMapFields.Enabled = false;
                return;
            }
            
            p_metadataMap = new FrameMapMetadata(p_profile.Collection.GetNonAdministrativeMetadataFields(true), Fields);
            // TopLevel must be false before a form can be parented inside another control.
            p_metadataMap.TopLevel = false;
            p_metadataMap.Parent = tabPageMapFields;
            p_metadataMap.Dock = DockStyle.Fill;
            p_metadataMap.Show();

            // Stores the frame's initial maps in the store straight away, before the user opens
            // the tab.
            assignMetadataMaps();
        }

        /// <summary>
        /// Per-cell validation state kept in a cell's Tag; the paint handler draws the warning icon
        /// only for Warning.
        /// </summary>
        private enum CellErrorState
        {
            None,
            Error,
            Warning
        }
        /// <summary>
        /// Re-validates the object in the given row, puts each message on its cell, and sets the
        /// row's error text. For the two directory checks an error takes precedence, and the
        /// warning check runs only when there is no error. Errors are reported over warnings at row
        /// level: if the transcript directory only warns and no check fails, the row shows the
        /// warning text, but any error hides every warning.
        /// </summary>
        private void checkCPD(int row)
        {
            string result;
            StringBuilder    errorList = new StringBuilder(1024);
            StringBuilder warningList = new StringBuilder(1024);

            cdmPendingCompoundObject cpd = (cdmPendingCompoundObject)dataGridViewMCOW.Rows[row].Tag;
            cdmMCOW mcow = cdmProfile.Instance.MCOW;

            // A null result means the check passed; assigning null also clears any earlier message
            // on the cell.
            result = cpd.CheckScanDirectory();
            if (null != result)
                errorList.Append(result);

            // Unlike the other checked cells, the scan-directory cell gets no CellErrorState in
            // its Tag, so the paint handler always leaves it to default painting.
            dataGridViewMCOW.Rows[row].Cells[ScanDirectoryRow].ErrorText = result;

            result = cpd.CheckTranscriptDirectory();
            if (null != result)
            {
                errorList.AppendLine(result);
                dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].ErrorText = result;
                dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].Tag = CellErrorState.Error;
            }
            else
            {
                result = cpd.CheckWarningsTranscriptDirectory();
                if (null != result)
                {
                    warningList.AppendLine(result);
                    dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].Tag = CellErrorState.Warning;
                }
                else
                {
                    dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].Tag = CellErrorState.None;
                }
                dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].ErrorText = result;
            }


            result = cpd.CheckFullResolutionDisplayDirectory();
            if (null != result)
            {
                errorList.AppendLine(result);
                dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].ErrorText = result;
                dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].Tag = CellErrorState.Error;
            }
            else
            {
                result = cpd.CheckWarningsFullResolutionDisplayDirectory();
                if (null != result)
                {
                    warningList.AppendLine(result);
                    dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].Tag = CellErrorState.Warning;
                }
                else
                {
                    dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].Tag = CellErrorState.None;
                }
                dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].ErrorText = result;
            }

            // Both metadata checks compare the files against the field list found by
            // initMetadataTab; an unreadable file is reported as an error on its own cell instead
            // of ending the whole check.
            try
            {
                result = cpd.CheckPageMetadata(mcow.DelimitedFields);
                if (null != result)
                {
                    errorList.AppendLine(result);
                    dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].Tag = CellErrorState.Error;
                }
                else
                    dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].Tag = CellErrorState.None;

                dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].ErrorText = result;
            }
            catch (DelimitedTextException delim)
            {
                errorList.AppendLine(delim.Message);
                dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].ErrorText = delim.Message;
                dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].Tag = CellErrorState.Error;
            }


            try
            {
                result = cpd.CheckDocumentMetadata(mcow.DelimitedFields);
                if (null != result)
                {
                    errorList.AppendLine(result);
                    dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Tag = CellErrorState.Error;
                }
                else
                    dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Tag = CellErrorState.None;

                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].ErrorText = result;
            }
            catch (DelimitedTextException delim)
            {
                errorList.AppendLine(delim.Message);
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].ErrorText = delim.Message;
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Tag = CellErrorState.Error;
            }

            // These conversions only validate the record number and the sequence start; their
            // results are discarded, and a bad value adds its exception message to the error list.
            try
            {
                Convert.ToInt32(dataGridViewMCOW[CompoundObjectRecordRow, row].Value);
                Convert.ToInt32(dataGridViewMCOW[PageSequenceStartRow, row].Value);
            }
            catch (OverflowException ovflw)
            {
                errorList.AppendLine(ovflw.Message);
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].ErrorText = ovflw.Message;
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Tag = CellErrorState.Error;

            }
            catch (FormatException formatexcp)
            {
                errorList.AppendLine(formatexcp.Message);
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].ErrorText = formatexcp.Message;
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Tag = CellErrorState.Error;

            }

            // The row's error text is rebuilt on every call, so a value that has been corrected
            // clears its old message.
            if (0 != errorList.Length)
                dataGridViewMCOW.Rows[row].ErrorText = errorList.ToString();
            else
                dataGridViewMCOW.Rows[row].ErrorText = warningList.ToString();

        }

        /// <summary>
        /// Removes the object from the store only; the caller is responsible for the grid row.
        /// </summary>
        private void deleteCompoundObject(cdmPendingCompoundObject cpdToDelete)
        {
            cdmMCOW mcow = cdmProfile.Instance.MCOW;

            mcow.RemoveDocument(cpdToDelete);
        }

        /// <summary>
        /// Removes each selected object row from both the store and the grid.
        /// </summary>
        private void deleteCompoundObject(DataGridViewSelectedRowCollection rowsToDelete)
        {
            foreach (DataGridViewRow aRow in rowsToDelete)
            {
                // The new-row placeholder has no object in its Tag and cannot be removed, so it is
                // skipped.
                if (false == aRow.IsNewRow)
                {
                    deleteCompoundObject((cdmPendingCompoundObject)aRow.Tag);
                    dataGridViewMCOW.Rows.Remove(aRow);
                }
            }

            // A count of 1 means only the placeholder row is left, so there is nothing to build.
            if (1 == dataGridViewMCOW.Rows.Count)
            {
                buttonFinish.Enabled = false;

                // The frame is discarded and initMetadataTab is run again, so the mapping tab is
                // rebuilt from whatever pending objects remain, or disabled if none of them can be
                // read.
                if (null != p_metadataMap)
                {
                    p_metadataMap.Dispose();
                    p_metadataMap = null;

                    initMetadataTab();
                }
            }
        }

        /// <summary>
        /// Copies the frame's current field maps and data types into the store, as arrays split on
        /// the wizard delimiter; without a frame the store keeps its previous maps.
        /// </summary>
        private void assignMetadataMaps()
        {
            cdmMCOW mcow = cdmProfile.Instance.MCOW;

            String title = p_profile.Collection.GetTitle().FieldName;

            if (null == p_metadataMap)
                return;

            String maps = p_metadataMap.GetMaps();

            string[] delimMaps  = maps.Split(new char[]{ cdmBatchAddWizardBaseClass.Delimiter });

            maps = p_metadataMap.GetDataTypes();

            string[] dataTypes = maps.Split(new char[] {cdmBatchAddWizardBaseClass.Delimiter });

            mcow.FieldMaps = delimMaps;
            mcow.FieldTypes = dataTypes;
        }


        /// <summary>
        /// Rebuilds every grid row from the store, in store order, and re-validates each one; any
        /// edits not yet saved to the objects are lost.
        /// </summary>
        private void displayPendingCPDs()
        {
            cdmMCOW mcow = cdmProfile.Instance.MCOW;

            dataGridViewMCOW.Rows.Clear();

            int row;
            foreach (cdmPendingCompoundObject pendingCpd in mcow.PendingCompoundObjects)
            {
                row = dataGridViewMCOW.Rows.Add();
                // The Tag links the row to its object; CellEndEdit, checkCPD and the delete paths
                // all read it back from there.
                dataGridViewMCOW.Rows[row].Tag = pendingCpd;

                dataGridViewMCOW.Rows[row].Cells[CompoundObjectTypeRow].Value = pendingCpd.CompoundObjectType;
                dataGridViewMCOW.Rows[row].Cells[StructureDefinedByDirectoryRow].Value = pendingCpd.DirectoryDefinedStructure;
                dataGridViewMCOW.Rows[row].Cells[ScanDirectoryRow].Value = pendingCpd.ScanDirectory;
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectMetadataRow].Value = pendingCpd.CompoundObjectMetadataFile;
                dataGridViewMCOW.Rows[row].Cells[PageMetadataRow].Value = pendingCpd.PageMetadataFile;
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectRecordRow].Value = pendingCpd.CompoundObjectMetadataRecord;
                dataGridViewMCOW.Rows[row].Cells[ItemTypeRow].Value = pendingCpd.ItemType;
                dataGridViewMCOW.Rows[row].Cells[UseFullResolutionRow].Value = pendingCpd.UseArchiveAsDisplay;
                dataGridViewMCOW.Rows[row].Cells[AutoGenerateRow].Value = pendingCpd.AutoGenerateDerivative;
                dataGridViewMCOW.Rows[row].Cells[FullResolutionDisplayRow].Value = pendingCpd.FullResDisplayDirectory;
                dataGridViewMCOW.Rows[row].Cells[PageNamingSchemeRow].Value = pendingCpd.PageTitleMethod;
                dataGridViewMCOW.Rows[row].Cells[PageSequenceRootRow].Value = pendingCpd.PageTitleRoot;
                dataGridViewMCOW.Rows[row].Cells[PageSequenceStartRow].Value = pendingCpd.PageTitleStart;
                dataGridViewMCOW.Rows[row].Cells[PageIgnorePrefixRow].Value = pendingCpd.PageIgnorePrefix;
                dataGridViewMCOW.Rows[row].Cells[PageTranscriptMethodRow].Value = pendingCpd.TranscriptMethod;
                dataGridViewMCOW.Rows[row].Cells[TranscriptDirectoryRow].Value = pendingCpd.TranscriptDirectory;
                dataGridViewMCOW.Rows[row].Cells[CreatePdfRow].Value = pendingCpd.CreatePDF;

                // Inside the loop, so the frame gets built from the objects already shown, and the
                // call has no effect once a frame exists.
                if (null == p_metadataMap)
                    initMetadataTab();

                // A title is taken from the delimited metadata only when the file exists; read
                // failures are logged and the object keeps its current title.
                if (System.IO.File.Exists(pendingCpd.CompoundObjectMetadataFile))
                {
                    try
                    {
                        mcow.AssignTitleFromDelimited(pendingCpd);
                    }
                    catch (DelimitedTextException delim)
                    {
                        Trace.WriteLineIf(tsDialogMCOW.TraceError, string.Format("DialogMCOW::displayPendingCPDS DelimitedTextException - {0}", delim.Message));
                    }
                    catch (System.IndexOutOfRangeException ioore)
                    {
                        Trace.WriteLineIf(tsDialogMCOW.TraceError, string.Format("DialogMCOW::displayPendingCPDS IndexOutOfRangeException - {0}", ioore.Message));
                    }
                }

                // The title cell is filled last so that it shows any title assigned from the
                // metadata file.
                dataGridViewMCOW.Rows[row].Cells[TitleRow].Value = pendingCpd.Title;

                checkCPD(row);
            }

            // Finish is enabled only when at least one object row sits above the placeholder row.
            if (1 == dataGridViewMCOW.Rows.Count)
            {
                buttonFinish.Enabled = false;
            }
            else
            {
                buttonFinish.Enabled = true;
            }
        }

        /// <summary>
        /// Runs the selected wizard, then refreshes the grid and the mapping tab with whatever the
        /// wizard added, and saves the profile.
        /// </summary>
        private void buttonStartWizard_Click(object sender, EventArgs e)
        {
            cdmBatchAddWizardCompoundObjects wizard = (cdmBatchAddWizardCompoundObjects)comboBoxChooseWizard.SelectedItem;

            wizard.StartWizard();

            displayPendingCPDs();

            initMetadataTab();

            // Saving here keeps the objects the wizard added even if the dialog is then cancelled.
            p_profile.SaveProfile();
        }

        /// <summary>
        /// e.Row is the new placeholder, so the row the user has just started editing is the one
        /// above it, at e.Row.Index - 1; a fresh object is created for that row and added to the
        /// store.
        /// </summary>
        private void dataGridViewMCOW_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            cdmMCOW mcow = cdmProfile.Instance.MCOW;
            cdmPendingCompoundObject cpd = new cdmPendingCompoundObject();
            int row = e.Row.Index - 1;
            // Mono also raises this event whenever the current cell enters the placeholder, as the
            // grid is created too, with e.Row that placeholder: a row is added only once the row
            // above it is committed and has no object yet.
            if (row < 0 || null != dataGridViewMCOW.Rows[row].Tag)
                return;

            mcow.AddDocument(cpd);

            dataGridViewMCOW.Rows[row].Tag = cpd;
            // When e.Row.Index is 1 or 2 (row 0 or 1), the four combo cells get fixed defaults;
            // for later rows they are copied from an earlier visible row, so new rows take over
            // the previous choices.
            if (2 >= e.Row.Index)
            {
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectTypeRow].Value = cdmCompoundObject.CompoundObjectType.Document;
                dataGridViewMCOW.Rows[row].Cells[ItemTypeRow].Value = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
                dataGridViewMCOW.Rows[row].Cells[PageNamingSchemeRow].Value = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
                dataGridViewMCOW.Rows[row].Cells[PageTranscriptMethodRow].Value = cdmItem.EnumPageTranscripts.NoTranscripts;
            }
            else
            {
                dataGridViewMCOW.Rows[row].Cells[CompoundObjectTypeRow].Value = dataGridViewMCOW.Rows[dataGridViewMCOW.Rows.GetPreviousRow(row, DataGridViewElementStates.Visible) - 1].Cells[CompoundObjectTypeRow].Value;
                dataGridViewMCOW.Rows[row].Cells[ItemTypeRow].Value = dataGridViewMCOW.Rows[dataGridViewMCOW.Rows.GetPreviousRow(row, DataGridViewElementStates.Visible) - 1].Cells[ItemTypeRow].Value;
                dataGridViewMCOW.Rows[row].Cells[PageNamingSchemeRow].Value = dataGridViewMCOW.Rows[dataGridViewMCOW.Rows.GetPreviousRow(row, DataGridViewElementStates.Visible) - 1].Cells[PageNamingSchemeRow].Value;
                dataGridViewMCOW.Rows[row].Cells[PageTranscriptMethodRow].Value = dataGridViewMCOW.Rows[dataGridViewMCOW.Rows.GetPreviousRow(row, DataGridViewElementStates.Visible) - 1].Cells[PageTranscriptMethodRow].Value;
            }
            // Under Mono the cell the user typed in has already ended its edit, before the row had
            // its object, so that edit is stored now.
            dataGridViewMCOW_CellEndEdit(sender, new DataGridViewCellEventArgs(dataGridViewMCOW.CurrentCell.ColumnIndex, row));

            // At least one object row now exists, so Finish can be enabled.
            buttonFinish.Enabled = true;
        }

        /// <summary>
        /// Writes the edited cell's value into the row's object, chosen by column index, then
        /// re-validates the row.
        /// </summary>
        private void dataGridViewMCOW_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            cdmPendingCompoundObject cpd = (cdmPendingCompoundObject)dataGridViewMCOW.Rows[e.RowIndex].Tag;
            // The placeholder and any row not yet linked to an object have no Tag, so the edit is
            // ignored there.
            if (null == cpd)
                return;

            switch (e.ColumnIndex)
            {
                case TitleRow:
                    cpd.Title = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                
                // The metadata-related cases also call initMetadataTab, which builds the mapping
                // frame if none exists yet.
                case CompoundObjectTypeRow:
                    cpd.CompoundObjectType = (cdmCompoundObject.CompoundObjectType)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    initMetadataTab();
                    break;
                
                // An unset check box holds null, which is stored as false rather than cast.
                case StructureDefinedByDirectoryRow:
                    if (null != dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                        cpd.DirectoryDefinedStructure = (bool)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    else
                        cpd.DirectoryDefinedStructure = false;
                    break;
                
                case ScanDirectoryRow:
                    cpd.ScanDirectory = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                
                case CompoundObjectMetadataRow:
                    cpd.CompoundObjectMetadataFile = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    initMetadataTab();
                    break;
                
                case PageMetadataRow:
                    cpd.PageMetadataFile = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    initMetadataTab();
                    break;
                
                // A value that is not a number or does not fit leaves the property unchanged;
                // checkCPD then reports the bad text on the row.
                case CompoundObjectRecordRow:
                    try
                    { 
                        cpd.CompoundObjectMetadataRecord = Convert.ToInt32(dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    break;
                
                case UseFullResolutionRow:
                    if (null != dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                        cpd.UseArchiveAsDisplay = (bool)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    else
                        cpd.UseArchiveAsDisplay = false;
                    break;
                case AutoGenerateRow:
                    if (null != dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                        cpd.AutoGenerateDerivative = (bool)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    else
                        cpd.AutoGenerateDerivative = false;
                    break;
                
                case FullResolutionDisplayRow:
                    cpd.FullResDisplayDirectory = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                
                case PageNamingSchemeRow:
                    cpd.PageTitleMethod = (cdmBatchAddWizardCompoundObjects.EnumPageTitles)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                
                case PageSequenceRootRow:
                    cpd.PageTitleRoot = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                
                case PageSequenceStartRow:
                    try
                    {
                        cpd.PageTitleStart = Convert.ToUInt32(dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    break;
                
                case PageIgnorePrefixRow:
                    if (null != dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                        cpd.PageIgnorePrefix = (bool)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    else
                        cpd.PageIgnorePrefix = false;
                    break;
                
                case PageTranscriptMethodRow:
                    cpd.TranscriptMethod = (cdmItem.EnumPageTranscripts)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                case TranscriptDirectoryRow:
                    cpd.TranscriptDirectory = (String)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    break;
                case CreatePdfRow:
                    if (null != dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                        cpd.CreatePDF = (bool)dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                    else
                        cpd.CreatePDF = false;
                    break;
            }

            // Every edit is followed by validation, so error text and warning icons always reflect
            // the latest value.
            checkCPD(e.RowIndex);
        }

        /// <summary>
        /// The encoding button is shown only while the mapping tab (any index other than 0) is
        /// selected.
        /// </summary>
        private void tabControlMCOW_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (0 == tabControlMCOW.SelectedIndex)
            {
                buttonEncoding.Visible = false;
            }
            else
            {
                buttonEncoding.Visible = true;
            }

            // Each tab switch copies the current maps into the store.
            assignMetadataMaps();
        }

        /// <summary>
        /// The maps are copied into the store first, because the build reads them from there.
        /// </summary>
        private void buttonFinish_Click(object sender, EventArgs e)
        {
            assignMetadataMaps();

            // The progress form is told how many objects there are to build, taken as the length
            // of the pending list.
            DialogProgressCompoundObjects ProgressForm = new DialogProgressCompoundObjects(
                (UInt32)cdmProfile.Instance.MCOW.PendingCompoundObjects.Length,
                SOLRINOR.Resources.ApplicationStrings.ProgressAddItems,
                SOLRINOR.Resources.ApplicationStrings.ProgressAddCpds
                );

            // The store's build method runs on its own thread and receives the progress form as
            // its parameter.
            ParameterizedThreadStart workAction = new ParameterizedThreadStart(cdmProfile.Instance.MCOW.BuildCompoundObjects);
            Thread workProc = new Thread(workAction);

            workProc.Name = "Compound Object Build";
            workProc.Start(ProgressForm);

            ProgressForm.Show(this);

            // This thread waits in this loop rather than returning to the message loop, so it
            // refreshes the progress form itself every 250 ms until the worker finishes; a
            // two-second build gets about eight refreshes.
            while (workProc.Join(250) == false)
            {
                ProgressForm.RefreshProgress();
            }

            ProgressForm.Dispose();

            // After the build, the summary is shown modally and the grid is rebuilt from what
            // remains in the store.
            DialogSummary summaryDialog = new DialogSummary(cdmProfile.Instance.MCOW);
            summaryDialog.ShowDialog(this);

            displayPendingCPDs();

            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
            
        }

        /// <summary>
        /// The grid has already removed the row, so only its object has to be removed from the
        /// store.
        /// </summary>
        private void dataGridViewMCOW_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            cdmPendingCompoundObject cpd = (cdmPendingCompoundObject)e.Row.Tag;

            deleteCompoundObject(cpd);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            deleteCompoundObject(dataGridViewMCOW.SelectedRows);
        }

        /// <summary>
        /// For cells whose Tag is Warning, replaces the grid's default error icon with the warning
        /// icon from imageList1; cells in the Error state keep default painting.
        /// </summary>
        private void dataGridViewMCOW_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The Tag is tested for null before the cast, because cells that checkCPD never marked
            // have no state.
            if (!string.IsNullOrEmpty(e.ErrorText) &&
                        dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag != null &&
                        (CellErrorState.Warning == (CellErrorState) dataGridViewMCOW.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag))
            {
                /*
                 * paint the cell normally except for the cell's error icon 
                 */
                e.Paint(e.ClipBounds,
                    DataGridViewPaintParts.Background |
                    DataGridViewPaintParts.Border |
                    DataGridViewPaintParts.ContentBackground |
                    DataGridViewPaintParts.ContentForeground |
                    DataGridViewPaintParts.Focus |
                    DataGridViewPaintParts.SelectionBackground);

                /*
                 * calculate a new rectangle location for the error icon
                 */
                Rectangle errorRect;
                Rectangle bounds = e.CellBounds;
                // For example, for a cell at X 100 that is 120 wide and 24 high, the icon goes at
                // X 100 + 120 - 18 = 202 and is moved down (24 - 16) / 2 = 4.
                errorRect = new Rectangle(
                    bounds.X + e.CellBounds.Width - 18, // icon width is 16, so use 18 for spacing
                    e.CellBounds.Y + (e.CellBounds.Height-16)/2,
                    16, 16); // icon width/height is 16x16, the centering on Y is done above

                /*
                 * paint the error icon in its new location in the desired size
                 */
                e.Graphics.DrawImage(
                    imageList1.Images[0],
                    errorRect);

                /*
                 * tell the cell painting engineer that we've painted it
                 */
                e.Handled = true;
            }
        }


        private void DialogMCOW_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Delete is enabled unless nothing is selected or the only selected row is the new-row
        /// placeholder.
        /// </summary>
        private void dataGridViewMCOW_SelectionChanged(object sender, EventArgs e)
        {
            if (0 == dataGridViewMCOW.SelectedRows.Count)
                buttonDelete.Enabled = false;
            else if (1 == dataGridViewMCOW.SelectedRows.Count)
            {
                if (true == dataGridViewMCOW.SelectedRows[0].IsNewRow)
                    buttonDelete.Enabled = false;
                else
                    buttonDelete.Enabled = true;
            }
            else
                buttonDelete.Enabled = true;

        }

        /// <summary>
        /// Opens the encoding chooser modally; this handler does not read its result.
        /// </summary>
        private void buttonEncoding_Click(object sender, EventArgs e)
        {
            DialogChooseEncoding ChooseEncodeDlg = new DialogChooseEncoding();
            ChooseEncodeDlg.ShowDialog(this);
        }

        /// <summary>
        /// Opens the help page through the shell, which uses the default browser.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://help.example/help6/objects/multiple.asp");
            }
            catch(System.ComponentModel.Win32Exception win32Exc)
            {
                // If the shell cannot start the browser, it raises a Win32Exception; this is only
                // traced, so the click does nothing.
                Trace.WriteLineIf(tsDialogMCOW.TraceError, "DialogMCOW::linkLabel1_LinkClicked Win32Exception - {0}", win32Exc.Message);
            }
        }
    }
}
