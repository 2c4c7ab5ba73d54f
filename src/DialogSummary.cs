/*
 * Lists the summary, error and warning messages of an ISummaryInterface in one list view, each
 * kind with its own icon, and lets the toolbar show one kind or all. Three flags pick the kinds;
 * each toolbar handler sets the flags and the button check states, then LoadSettings clears the
 * list and refills it from the current flags. The Load handler starts with every kind shown and
 * only All checked.
 */
using System;
using System.Windows.Forms;
using CONTENTdm.Interfaces;
using System.Drawing;

namespace SOLRINOR
{
    public partial class DialogSummary : Form
    {
        #region Properties

        /// <summary>
        /// Read by LoadSettings to decide which kinds of message are listed.
        /// </summary>
        private bool p_DisplaySummary;
        private bool p_DisplayErrors;
        private bool p_DisplayWarnings;
        /// <summary>
        /// Its arrays are read again on every LoadSettings call.
        /// </summary>
        private ISummaryInterface p_SummaryInfo;

        #endregion Properties

        #region Methods

        public DialogSummary(ISummaryInterface batch)
        {
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            p_SummaryInfo = batch;
            p_DisplayErrors = true;
            p_DisplaySummary = true;
            p_DisplayWarnings = true;
            InitializeComponent();
        }

        private void displayErrors()
        {
            string[] errors = p_SummaryInfo.Errors;

            // The button shows the count, for example "Errors (3)" for three errors; the text
            // changes only when this category is displayed.
            string text = string.Format("Errors ({0})", errors.Length);
            toolStripButtonErrors.Text = text;

            foreach (string error in errors)
            {
                // Image index 1 is error.ico in the designer's image list; warnings use 0 and
                // summary lines use 2.
                listViewWizardSummaryOld.Items.Add(error, 1);
            }
        }

        private void displayWarnings()
        {
            string[] warnings = p_SummaryInfo.Warnings;
            string text = string.Format("Warnings ({0})", warnings.Length);
            toolStripButtonWarnings.Text = text;
            foreach (string warning in warnings)
            {
                listViewWizardSummaryOld.Items.Add(warning, 0);
            }
        }

        private void displaySummary()
        {
            
            string[] summary = p_SummaryInfo.Summary;
            string text = string.Format("Summary ({0})", summary.Length);
            toolStripButtonSummary.Text = text;
            foreach (string sum in summary)
            {
                listViewWizardSummaryOld.Items.Add(sum, 2);
            }
        }

        /// <summary>
        /// Switches from the designer's List view to Details with a single column so AutoResize can
        /// fit that column to the longest message. Lines appear in the order summary, errors,
        /// warnings.
        /// </summary>
        protected void LoadSettings()
        {

            listViewWizardSummaryOld.View = View.Details;
            listViewWizardSummaryOld.Columns.Clear();
            listViewWizardSummaryOld.Columns.Add("Icon");
            listViewWizardSummaryOld.Items.Clear();

            if (p_DisplaySummary)
                displaySummary();

            if (p_DisplayErrors)
                displayErrors();

            if (p_DisplayWarnings)
                displayWarnings();

            //Update the column to fit
            listViewWizardSummaryOld.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// The designer starts all four buttons checked; this leaves only All checked while the
        /// flags still show everything.
        /// </summary>
        private void WizardSummaryDialog_Load(object sender, EventArgs e)
        {
            toolStripButtonWarnings.Checked = false;
            toolStripButtonSummary.Checked = false;
            toolStripButtonErrors.Checked = false;
            toolStripButtonAll.Checked = true;

            LoadSettings();
        }

        #endregion Methods

        /// <summary>
        /// Whatever CheckOnClick did to this button, it ends checked and the others unchecked.
        /// </summary>
        private void toolStripButtonSummary_Click(object sender, EventArgs e)
        {
            p_DisplaySummary = true;
            p_DisplayErrors = false;
            p_DisplayWarnings = false;
            toolStripButtonSummary.Checked = true;
            toolStripButtonErrors.Checked = false;
            toolStripButtonWarnings.Checked = false;
            toolStripButtonAll.Checked = false;
            LoadSettings();
           
        }

        private void toolStripButtonErrors_Click(object sender, EventArgs e)
        {
            p_DisplayErrors  = true;
            toolStripButtonErrors.Checked = true;
            p_DisplaySummary = false;
            p_DisplayWarnings = false;
            toolStripButtonSummary.Checked = false;
            toolStripButtonWarnings.Checked = false;
            toolStripButtonAll.Checked = false;
            LoadSettings();
        }

        private void toolStripButtonWarnings_Click(object sender, EventArgs e)
        {
            p_DisplayWarnings = true;
            p_DisplaySummary = false;
            p_DisplayErrors = false;
            toolStripButtonWarnings.Checked = true;
            toolStripButtonErrors.Checked = false;
            toolStripButtonSummary.Checked = false;
            toolStripButtonAll.Checked = false;
            LoadSettings();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Turns all three flags back on and checks only the All button.
        /// </summary>
        private void toolStripButtonAll_Click(object sender, EventArgs e)
        {
            toolStripButtonAll.Checked = true;
            //Display All
            p_DisplayErrors = true;
            p_DisplaySummary = true;
            p_DisplayWarnings = true;
            toolStripButtonErrors.Checked = false;
            toolStripButtonSummary.Checked = false;
            toolStripButtonWarnings.Checked = false;
            LoadSettings();
        }

    }
}
