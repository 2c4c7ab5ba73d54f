/*
 * Lets the user OCR either the whole compound object or a hand-picked subset of its pages. The
 * constructor lists every page unticked and starts with the all-pages option, and both radio
 * buttons call updateControls so only the control of the chosen option is usable. OK copies the
 * ticked pages into SelectPages and refuses an empty choice, while Cancel closes through its own
 * DialogResult. After OK, callers read OcrEntireCompoundObject, CreatePDF and SelectPages.
 */
namespace SOLRINOR
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using SOLRINOR.Resources;

    /// <summary>
    /// Asks which pages of a compound object to OCR: all of them (optionally building a PDF of
    /// the object afterwards) or the pages ticked in the list.
    /// </summary>
    public class DialogOcrExistingCompoundObject : Form
    {
        private Label labelInstructions;
        private RadioButton radioButtonAllPages;
        private CheckBox checkBoxCreatePDF;
        private RadioButton radioButtonSelectPages;
        private CheckedListBox checkedListBoxPages;
        private Button buttonOK;
        private Button buttonCancel;

        private cdmCompoundObject p_CompoundObject;
        /// <summary>
        /// Starts empty rather than null and is filled only when OK is pressed with the page option
        /// chosen, so it stays empty for all pages.
        /// </summary>
        private cdmCompoundObject.Page[] p_SelectPages = new cdmCompoundObject.Page[0];

        /// <summary>
        /// True to OCR every page.
        /// </summary>
        public bool OcrEntireCompoundObject
        {
            get { return radioButtonAllPages.Checked; }
        }

        /// <summary>
        /// True to build the object's PDF after OCR; only offered with all pages.
        /// </summary>
        public bool CreatePDF
        {
            // The tick box keeps its checked state while disabled, so it is ignored unless all
            // pages is chosen.
            get { return radioButtonAllPages.Checked && checkBoxCreatePDF.Checked; }
        }

        /// <summary>
        /// The ticked pages, in page order.
        /// </summary>
        public cdmCompoundObject.Page[] SelectPages
        {
            get { return p_SelectPages; }
        }

        public DialogOcrExistingCompoundObject(cdmCompoundObject cpd)
        {
            if (cpd == null)
            {
                throw new ArgumentNullException("cpd");
            }
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);
            InitializeComponent();

            p_CompoundObject = cpd;
            labelInstructions.Text = string.Format("Perform OCR on the pages of \"{0}\":", cpd.ReturnTitle());
            // An object with no page array gives an empty list instead of an exception.
            cdmCompoundObject.Page[] pages = cpd.Pages ?? new cdmCompoundObject.Page[0];
            foreach (cdmCompoundObject.Page page in pages)
            {
                checkedListBoxPages.Items.Add(page, false);
            }
            radioButtonAllPages.Checked = true;
            updateControls();
        }

        private void updateControls()
        {
            checkBoxCreatePDF.Enabled = radioButtonAllPages.Checked;
            checkedListBoxPages.Enabled = radioButtonSelectPages.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (radioButtonSelectPages.Checked)
            {
                List<cdmCompoundObject.Page> pages = new List<cdmCompoundObject.Page>();
                foreach (object page in checkedListBoxPages.CheckedItems)
                {
                    pages.Add((cdmCompoundObject.Page)page);
                }
                // With nothing ticked the dialog shows an error naming the object and stays open,
                // so OK never returns an empty selection.
                if (0 == pages.Count)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.NoPages, p_CompoundObject.ReturnTitle()));
                    return;
                }
                p_SelectPages = pages.ToArray();
            }
            // OK has no DialogResult of its own, so the result is set here only after the check
            // passes.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            radioButtonAllPages = new RadioButton();
            checkBoxCreatePDF = new CheckBox();
            radioButtonSelectPages = new RadioButton();
            checkedListBoxPages = new CheckedListBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.AutoSize = false;
            labelInstructions.Location = new Point(12, 10);
            labelInstructions.Size = new Size(376, 36);
            labelInstructions.Name = "labelInstructions";

            radioButtonAllPages.Text = "All pages";
            radioButtonAllPages.AutoSize = true;
            radioButtonAllPages.Location = new Point(14, 50);
            radioButtonAllPages.Name = "radioButtonAllPages";
            radioButtonAllPages.CheckedChanged += delegate { updateControls(); };

            checkBoxCreatePDF.Text = "Create a PDF of the compound object from the OCR text";
            checkBoxCreatePDF.AutoSize = true;
            checkBoxCreatePDF.Location = new Point(34, 74);
            checkBoxCreatePDF.Name = "checkBoxCreatePDF";

            radioButtonSelectPages.Text = "Selected pages:";
            radioButtonSelectPages.AutoSize = true;
            radioButtonSelectPages.Location = new Point(14, 102);
            radioButtonSelectPages.Name = "radioButtonSelectPages";
            radioButtonSelectPages.CheckedChanged += delegate { updateControls(); };

            checkedListBoxPages.CheckOnClick = true;
            checkedListBoxPages.IntegralHeight = false;
            checkedListBoxPages.Location = new Point(34, 126);
            checkedListBoxPages.Size = new Size(354, 180);
            checkedListBoxPages.Name = "checkedListBoxPages";

            buttonOK.Text = "OK";
            buttonOK.Location = new Point(222, 318);
            buttonOK.Size = new Size(80, 26);
            buttonOK.Name = "buttonOK";
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(308, 318);
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Name = "buttonCancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(400, 356);
            Controls.Add(labelInstructions);
            Controls.Add(radioButtonAllPages);
            Controls.Add(checkBoxCreatePDF);
            Controls.Add(radioButtonSelectPages);
            Controls.Add(checkedListBoxPages);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogOcrExistingCompoundObject";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Perform OCR";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
