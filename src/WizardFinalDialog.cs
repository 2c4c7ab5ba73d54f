using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Last page of every batch wizard: shows the batch's GetSummary() of the choices made and
    /// offers Finish (WizardResult Ok, the caller then starts the import), Back and Cancel.
    /// </summary>
    public class WizardFinalDialog : WizardTemplate
    {
        private cdmBatchAddWizardBaseClass p_Batch;

        private Panel panelWizard;
        private Label labelInstructions;
        private TextBox textBoxSummary;

        public WizardFinalDialog(cdmBatchAddWizardBaseClass batch)
            : base(batch)
        {
            Font f = SystemFonts.MessageBoxFont;
            Font = new Font(f.Name, f.SizeInPoints, f.Style);

            p_Batch = batch;
            InitializeComponent();

            NextButtonText = "&Finish";
            SetDialogTitle(batch.WizardName, "Summary");
        }

        protected override void LoadSettings()
        {
            base.LoadSettings();
            string summary = p_Batch.GetSummary() ?? string.Empty;
            // GetSummary builds its lines with "\n" as well as Environment.NewLine; the text box
            // breaks lines only at "\r\n".
            textBoxSummary.Text = summary.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            textBoxSummary.Select(0, 0);
        }

        /// <summary>
        /// Finish leaves the page with Ok rather than Next. Returning false stops the template
        /// from closing the page a second time with Next.
        /// </summary>
        protected override bool SaveSettings()
        {
            ClosePage(WizardResultType.Ok);
            return false;
        }

        private void InitializeComponent()
        {
            panelWizard = new Panel();
            labelInstructions = new Label();
            textBoxSummary = new TextBox();
            panelWizard.SuspendLayout();
            SuspendLayout();

            panelWizard.Location = WizardTemplate.MainTextPanelLocation;
            panelWizard.Size = WizardTemplate.MainTextPanelSize;

            labelInstructions.Location = new Point(0, 0);
            labelInstructions.Size = new Size(panelWizard.Width, 36);
            labelInstructions.Text = "Check the settings below. Click Finish to start, or Back to change them.";

            textBoxSummary.Location = new Point(0, 40);
            textBoxSummary.Size = new Size(panelWizard.Width, panelWizard.Height - 40);
            textBoxSummary.Multiline = true;
            textBoxSummary.ReadOnly = true;
            textBoxSummary.WordWrap = true;
            textBoxSummary.ScrollBars = ScrollBars.Vertical;
            textBoxSummary.BackColor = SystemColors.Window;

            panelWizard.Controls.Add(labelInstructions);
            panelWizard.Controls.Add(textBoxSummary);
            Controls.Add(panelWizard);
            Controls.SetChildIndex(panelWizard, 0);
            Name = "WizardFinalDialog";
            panelWizard.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
