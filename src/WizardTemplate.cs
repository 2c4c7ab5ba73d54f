using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.Localization;

namespace SOLRINOR
{
    /// <summary>
    /// Base of every wizard page. One page is one modal dialog: a header strip with the page
    /// title, the page's own panel in the content area (MainTextPanelLocation/Size) and a bar
    /// with Back, Next and Cancel. The caller shows the page with ShowDialog and then reads
    /// WizardResult. Pages are shown again when the user goes back, so closing only hides them.
    /// </summary>
    public class WizardTemplate : Form
    {
        public enum WizardResultType { Cancel, Next, Back, Ok }

        protected static TraceSwitch tsWizardTemplate = new TraceSwitch("WizardTemplate", "Wizard pages");

        private const int HeaderHeight = 58;
        private const int ButtonBarHeight = 48;
        private static readonly Size PageClientSize = new Size(560, 420);

        private WizardResultType p_WizardResult = WizardResultType.Cancel;
        private cdmBatchAddWizardBaseClass p_Batch;

        private Panel panelHeader;
        private Label labelPageTitle;
        private Label labelWizardName;
        private Panel panelButtons;
        private Button buttonBack;
        private Button buttonNext;
        private Button buttonCancel;

        public WizardTemplate()
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);
            layoutTemplate();
        }

        public WizardTemplate(cdmBatchAddWizardBaseClass batch) : this()
        {
            p_Batch = batch;
        }

        /// <summary>
        /// The batch operation this page belongs to (null for pages of other wizards).
        /// </summary>
        protected cdmBatchAddWizardBaseClass Batch
        {
            get
            {
                return p_Batch;
            }
        }

        /// <summary>
        /// How the page was left. Reset to Cancel each time the page is shown, so closing the
        /// window any other way than with Back or Next reads as Cancel.
        /// </summary>
        public WizardResultType WizardResult
        {
            get
            {
                return p_WizardResult;
            }
            set
            {
                p_WizardResult = value;
            }
        }

        /// <summary>
        /// Where a page puts its own panel (panelWizard).
        /// </summary>
        public static Point MainTextPanelLocation
        {
            get
            {
                return new Point(12, HeaderHeight + 10);
            }
        }

        public static Size MainTextPanelSize
        {
            get
            {
                return new Size(PageClientSize.Width - 24, PageClientSize.Height - HeaderHeight - ButtonBarHeight - 20);
            }
        }

        public static Color GrayTextColor
        {
            get
            {
                return FrameTemplate.GrayTextColor;
            }
        }

        public static Color BlueTextColor
        {
            get
            {
                return FrameTemplate.BlueTextColor;
            }
        }

        public bool BackButtonEnabled
        {
            get
            {
                return buttonBack.Enabled;
            }
            set
            {
                buttonBack.Enabled = value;
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                return buttonNext.Enabled;
            }
            set
            {
                buttonNext.Enabled = value;
            }
        }

        public bool CancelButtonEnabled
        {
            get
            {
                return buttonCancel.Enabled;
            }
            set
            {
                buttonCancel.Enabled = value;
            }
        }

        public string NextButtonText
        {
            get
            {
                return buttonNext.Text;
            }
            set
            {
                buttonNext.Text = value;
            }
        }

        public void EnableNavigationButtons(bool enable)
        {
            BackButtonEnabled = enable;
            NextButtonEnabled = enable;
            CancelButtonEnabled = enable;
        }

        /// <summary>
        /// Window caption is the wizard's name; the header shows the same name.
        /// </summary>
        public void SetDialogTitle(cdmBatchAddWizardBaseClass.WizardType wizardType)
        {
            SetDialogTitle(wizardType, null);
        }

        /// <summary>
        /// Window caption is the wizard's name, the header shows the page title.
        /// </summary>
        public void SetDialogTitle(cdmBatchAddWizardBaseClass.WizardType wizardType, string pageTitle)
        {
            string wizardName = cdmResourceEnumLocalization.ConvertToString(wizardType);
            Text = wizardName;
            if (string.IsNullOrEmpty(pageTitle))
            {
                labelPageTitle.Text = wizardName;
                labelWizardName.Text = string.Empty;
            }
            else
            {
                labelPageTitle.Text = pageTitle;
                labelWizardName.Text = wizardName;
            }
        }

        /// <summary>
        /// Fills the page from the batch object; runs each time the page is shown.
        /// </summary>
        protected virtual void LoadSettings()
        {
            Trace.WriteLineIf(tsWizardTemplate.TraceVerbose, string.Format("{0}::LoadSettings", GetType().Name));
        }

        /// <summary>
        /// Stores the page into the batch object when Next is pressed; false keeps the page open.
        /// </summary>
        protected virtual bool SaveSettings()
        {
            return true;
        }

        /// <summary>
        /// Leaves the page with the given result (hidden, not disposed).
        /// </summary>
        protected void ClosePage(WizardResultType result)
        {
            WizardResult = result;
            if (Modal)
            {
                DialogResult = (WizardResultType.Cancel == result) ? DialogResult.Cancel : DialogResult.OK;
            }
            else
            {
                Hide();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The content area is fixed (MainTextPanelLocation/Size), so is the page size.
            ClientSize = PageClientSize;
            base.OnLoad(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && !IsDisposed)
            {
                WizardResult = WizardResultType.Cancel;
                LoadSettings();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // A page shown without ShowDialog is kept for reuse.
            if (!e.Cancel && !Modal && CloseReason.UserClosing == e.CloseReason)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            ClosePage(WizardResultType.Back);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Trace.WriteLineIf(tsWizardTemplate.TraceVerbose, string.Format("{0}::Next", GetType().Name));
            if (SaveSettings())
            {
                ClosePage(WizardResultType.Next);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            ClosePage(WizardResultType.Cancel);
        }

        private void panelHeader_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawLine(pen, 0, panelHeader.Height - 1, panelHeader.Width, panelHeader.Height - 1);
            }
        }

        private void panelButtons_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawLine(pen, 0, 0, panelButtons.Width, 0);
            }
        }

        /// <summary>
        /// Header strip, content area and button bar, laid out in code.
        /// </summary>
        private void layoutTemplate()
        {
            SuspendLayout();

            labelPageTitle = new Label();
            labelPageTitle.AutoSize = false;
            labelPageTitle.Location = new Point(14, 10);
            labelPageTitle.Size = new Size(PageClientSize.Width - 28, 22);
            labelPageTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelPageTitle.Font = new Font(Font.FontFamily, Font.SizeInPoints + 2, FontStyle.Bold);
            labelPageTitle.ForeColor = BlueTextColor;
            labelPageTitle.BackColor = Color.Transparent;

            labelWizardName = new Label();
            labelWizardName.AutoSize = false;
            labelWizardName.Location = new Point(16, 34);
            labelWizardName.Size = new Size(PageClientSize.Width - 30, 18);
            labelWizardName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelWizardName.ForeColor = GrayTextColor;
            labelWizardName.BackColor = Color.Transparent;

            // Sized before the anchored children are added, so their anchors keep these margins.
            panelHeader = new Panel();
            panelHeader.Size = new Size(PageClientSize.Width, HeaderHeight);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.BackColor = Color.White;
            panelHeader.Controls.Add(labelPageTitle);
            panelHeader.Controls.Add(labelWizardName);
            panelHeader.Paint += panelHeader_Paint;

            buttonCancel = new Button();
            buttonCancel.Text = "Cancel";
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Location = new Point(PageClientSize.Width - 12 - 80, 12);
            buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCancel.Click += buttonCancel_Click;

            buttonNext = new Button();
            buttonNext.Text = "&Next >";
            buttonNext.Size = new Size(80, 26);
            buttonNext.Location = new Point(buttonCancel.Left - 12 - 80, 12);
            buttonNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonNext.Click += buttonNext_Click;

            buttonBack = new Button();
            buttonBack.Text = "< &Back";
            buttonBack.Size = new Size(80, 26);
            buttonBack.Location = new Point(buttonNext.Left - 2 - 80, 12);
            buttonBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonBack.Click += buttonBack_Click;

            panelButtons = new Panel();
            panelButtons.Size = new Size(PageClientSize.Width, ButtonBarHeight);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Controls.Add(buttonBack);
            panelButtons.Controls.Add(buttonNext);
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Paint += panelButtons_Paint;

            Controls.Add(panelButtons);
            Controls.Add(panelHeader);
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = PageClientSize;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;

            ResumeLayout(false);
        }
    }
}
