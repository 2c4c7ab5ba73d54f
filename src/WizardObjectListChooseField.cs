/*
 * Shows the columns of the object list and stores the one the user picks as the column that names
 * each object's folder. LoadSettings gets the column names from the batch and reads the list's
 * first record. It then fills the list box and selects a column, which raises SelectedIndexChanged
 * and fills the example label. SaveSettings needs a selection and writes it to ObjectListField. If
 * the columns cannot be read, Next stays disabled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Second page of the object-list wizard: which column of the object list holds the name of
    /// each object's page folder. The columns are the header row of the list file.
    /// </summary>
    public class WizardObjectListChooseField : WizardTemplate
    {
        /// <summary>
        /// Holds the same object as the base-class batch, typed as an object-list batch.
        /// </summary>
        private cdmBatchAddWizardObjectList p_batchAddWiz;
        /// <summary>
        /// The first record of the list, split into columns, for the example under the list.
        /// </summary>
        private string[] p_firstRecord;

        private Panel panelWizard;
        private Label labelInstructions;
        private ListBox listBoxFields;
        private Label labelExample;

        public WizardObjectListChooseField(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            InitializeComponent();
            // This page needs an object-list wizard; any other batch type fails this cast.
            p_batchAddWiz = (cdmBatchAddWizardObjectList)batch;
            SetDialogTitle(batch.WizardName, "Choose Folder Column");
        }

        protected override void LoadSettings()
        {
            // Clears everything left from an earlier visit, for example after Back and a new list
            // file, so no stale columns or example remain.
            listBoxFields.Items.Clear();
            p_firstRecord = null;
            labelExample.Text = string.Empty;

            string[] fields;
            try
            {
                fields = p_batchAddWiz.GetDelimitedFields();
            }
            catch (DelimitedTextException e)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToProcessObjectList, e.Message));
                // The list stays empty and Next is turned off, so the user can only go Back or
                // cancel.
                NextButtonEnabled = false;
                return;
            }
            catch (IOException e)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToProcessObjectList, e.Message));
                NextButtonEnabled = false;
                return;
            }

            try
            {
                string line;
                // This read must come before SelectedIndex is set below, because the selection
                // event reads p_firstRecord to build the example.
                DelimitedImport.GetDelimitedRecord(p_batchAddWiz.AsciiImportFile, 1, out line, p_batchAddWiz.IsUtf8);
                p_firstRecord = line.Split(cdmBatchAddWizardBaseClass.Delimiter);
            }
            catch (DelimitedTextException)
            {
                // A list without records still shows its columns; the import reports it.
            }

            foreach (string field in fields)
            {
                listBoxFields.Items.Add(field);
            }
            // With the columns Title and Folder, a saved "Folder" selects 1. A saved value that is
            // null or not present gives -1, so the first column is selected instead. An empty list
            // keeps -1.
            int index = listBoxFields.Items.IndexOf(p_batchAddWiz.ObjectListField ?? string.Empty);
            listBoxFields.SelectedIndex = (-1 != index || 0 == listBoxFields.Items.Count) ? index : 0;
            NextButtonEnabled = (0 < listBoxFields.Items.Count);
        }

        protected override bool SaveSettings()
        {
            // No column is selected only when the list is empty.
            if (null == listBoxFields.SelectedItem)
            {
                SOLRINORMessageBox.ShowError("Choose the column that names each object's folder.");
                return false;
            }
            p_batchAddWiz.ObjectListField = (string)listBoxFields.SelectedItem;
            return true;
        }

        private void listBoxFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = listBoxFields.SelectedIndex;
            // A record with fewer columns than the selected index, or a missing record, leaves the
            // label empty rather than failing.
            if (null != p_firstRecord && 0 <= index && index < p_firstRecord.Length)
            {
                // With the record "a", "b", "box3" and the third column selected, this shows
                // ImportDirectory combined with "box3". A null directory gives plain "box3".
                labelExample.Text = string.Format("First object's folder: {0}",
                    Path.Combine(p_batchAddWiz.ImportDirectory ?? string.Empty, p_firstRecord[index]));
            }
            else
            {
                labelExample.Text = string.Empty;
            }
        }

        private void WizardObjectListChooseField_Load(object sender, EventArgs e)
        {
            // Places the panel again at load, using the template's main-area values.
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
        }

        private void InitializeComponent()
        {
            panelWizard = new Panel();
            labelInstructions = new Label();
            listBoxFields = new ListBox();
            labelExample = new Label();
            panelWizard.SuspendLayout();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 10);
            labelInstructions.Size = new Size(510, 40);
            labelInstructions.Text = "Choose the column of the object list that holds the name of each "
                + "compound object's folder.";
            labelInstructions.Name = "labelInstructions";

            listBoxFields.Location = new Point(12, 50);
            listBoxFields.Size = new Size(510, 184);
            listBoxFields.IntegralHeight = false;
            listBoxFields.Name = "listBoxFields";
            listBoxFields.SelectedIndexChanged += listBoxFields_SelectedIndexChanged;

            labelExample.Location = new Point(12, 242);
            labelExample.Size = new Size(510, 36);
            labelExample.ForeColor = GrayTextColor;
            labelExample.Name = "labelExample";

            panelWizard.BackColor = Color.White;
            panelWizard.BorderStyle = BorderStyle.FixedSingle;
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
            panelWizard.Name = "panelWizard";
            panelWizard.Controls.Add(labelInstructions);
            panelWizard.Controls.Add(listBoxFields);
            panelWizard.Controls.Add(labelExample);

            Controls.Add(panelWizard);
            Name = "WizardObjectListChooseField";
            WizardResult = WizardResultType.Cancel;
            Load += WizardObjectListChooseField_Load;
            Controls.SetChildIndex(panelWizard, 0);
            panelWizard.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
