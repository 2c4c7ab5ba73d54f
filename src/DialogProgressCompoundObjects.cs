using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CONTENTdm.Interfaces;

namespace SOLRINOR
{
    /// <summary>
    /// Two-level progress of a compound-object build: the pages of the current object (items)
    /// and the objects (cpds). The UI thread waits for the worker and calls RefreshProgress
    /// between waits; the worker-side calls (ResetItems, UpdateProgressItems, UpdateProgressCpds,
    /// Maximum, TextTemplateItems) only set fields. RefreshProgress paints and pumps messages so
    /// Cancel can be pressed.
    /// </summary>
    public class DialogProgressCompoundObjects : Form, IProgress
    {
        private static readonly Size DialogClientSize = new Size(412, 174);

        private Panel panelProgress;
        private Label labelItems;
        private ProgressBar progressBarItems;
        private Label labelCpds;
        private ProgressBar progressBarCpds;
        private Button buttonCancel;

        private readonly string p_ItemsTemplate;
        private readonly string p_CpdsTemplate;
        private volatile string p_TextItems;
        private volatile uint p_MaximumItems;
        private int p_DoneItems;
        private readonly uint p_TotalCpds;
        private int p_DoneCpds;
        private volatile bool p_Canceled;
        private Form p_DisabledOwner;

        public DialogProgressCompoundObjects(uint totalCpds, string itemsTemplate, string cpdsTemplate)
        {
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();

            p_TotalCpds = totalCpds;
            p_ItemsTemplate = itemsTemplate;
            p_CpdsTemplate = cpdsTemplate;
            p_TextItems = itemsTemplate;
            paintProgress();
        }

        /// <summary>
        /// True once the user pressed Cancel.
        /// </summary>
        public bool IsOperationCanceled
        {
            get
            {
                return p_Canceled;
            }
        }

        /// <summary>
        /// Starts the page count of the next object: total pages, none done, items caption.
        /// </summary>
        public void ResetItems(uint totalItems)
        {
            p_MaximumItems = totalItems;
            Interlocked.Exchange(ref p_DoneItems, 0);
            p_TextItems = p_ItemsTemplate;
        }

        /// <summary>
        /// One object done.
        /// </summary>
        /// <returns>true when the user cancelled the operation</returns>
        public bool UpdateProgressCpds()
        {
            Interlocked.Increment(ref p_DoneCpds);
            return p_Canceled;
        }

        #region IProgress Members

        public uint Maximum
        {
            get
            {
                return p_MaximumItems;
            }
            set
            {
                p_MaximumItems = value;
            }
        }

        public string TextTemplateItems
        {
            get
            {
                return p_TextItems;
            }
            set
            {
                p_TextItems = value;
            }
        }

        /// <summary>
        /// One page done.
        /// </summary>
        /// <returns>true when the user cancelled the operation</returns>
        public bool UpdateProgressItems()
        {
            Interlocked.Increment(ref p_DoneItems);
            return p_Canceled;
        }

        /// <summary>
        /// On the UI thread: paints the fields and handles waiting messages (Cancel, repaints).
        /// From another thread it does nothing; the UI thread's next call shows the state.
        /// </summary>
        public void RefreshProgress()
        {
            if (InvokeRequired || IsDisposed)
            {
                return;
            }
            paintProgress();
            Application.DoEvents();
        }

        #endregion

        private static string formatProgress(string template, uint done, uint total)
        {
            if (null == template)
            {
                return string.Empty;
            }
            try
            {
                return string.Format(template, done, total);
            }
            catch (FormatException)
            {
                return template;
            }
        }

        private void paintProgress()
        {
            uint maximumItems = p_MaximumItems;
            uint doneItems = Math.Min((uint)Volatile.Read(ref p_DoneItems), maximumItems);
            labelItems.Text = formatProgress(p_TextItems, doneItems, maximumItems);
            progressBarItems.Maximum = (int)Math.Min(maximumItems, (uint)int.MaxValue);
            progressBarItems.Value = (int)doneItems;

            uint doneCpds = Math.Min((uint)Volatile.Read(ref p_DoneCpds), p_TotalCpds);
            // The caption names the object being built ("Adding compound object 2 of 5").
            labelCpds.Text = formatProgress(p_CpdsTemplate, Math.Min(doneCpds + 1, p_TotalCpds), p_TotalCpds);
            progressBarCpds.Maximum = (int)Math.Min(p_TotalCpds, (uint)int.MaxValue);
            progressBarCpds.Value = (int)doneCpds;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Set again once the border style is applied, so the client area keeps its size.
            ClientSize = DialogClientSize;
            // Shown modeless, so the position is worked out here: centred on the owner.
            Rectangle area = (null != Owner) ? Owner.Bounds : Screen.FromControl(this).WorkingArea;
            Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Shown without ShowDialog while messages are pumped: keep the owner from being used.
            if (null != Owner && Owner.Enabled)
            {
                p_DisabledOwner = Owner;
                p_DisabledOwner.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && null != p_DisabledOwner)
            {
                p_DisabledOwner.Enabled = true;
                p_DisabledOwner = null;
            }
            base.Dispose(disposing);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The worker sees the flag at its next step and stops.
            p_Canceled = true;
            buttonCancel.Enabled = false;
        }

        private void InitializeComponent()
        {
            panelProgress = new Panel();
            labelItems = new Label();
            progressBarItems = new ProgressBar();
            labelCpds = new Label();
            progressBarCpds = new ProgressBar();
            buttonCancel = new Button();
            panelProgress.SuspendLayout();
            SuspendLayout();

            labelCpds.AutoSize = false;
            labelCpds.Location = new Point(12, 12);
            labelCpds.Size = new Size(370, 20);
            labelCpds.Name = "labelCpds";

            progressBarCpds.Location = new Point(12, 34);
            progressBarCpds.Size = new Size(370, 20);
            progressBarCpds.Style = ProgressBarStyle.Continuous;
            progressBarCpds.Name = "progressBarCpds";

            labelItems.AutoSize = false;
            labelItems.Location = new Point(12, 66);
            labelItems.Size = new Size(370, 20);
            labelItems.Name = "labelItems";

            progressBarItems.Location = new Point(12, 88);
            progressBarItems.Size = new Size(370, 20);
            progressBarItems.Style = ProgressBarStyle.Continuous;
            progressBarItems.Name = "progressBarItems";

            panelProgress.BackColor = Color.White;
            panelProgress.BorderStyle = BorderStyle.FixedSingle;
            panelProgress.Location = new Point(8, 8);
            panelProgress.Size = new Size(396, 122);
            panelProgress.Controls.Add(labelCpds);
            panelProgress.Controls.Add(progressBarCpds);
            panelProgress.Controls.Add(labelItems);
            panelProgress.Controls.Add(progressBarItems);
            panelProgress.Name = "panelProgress";

            buttonCancel.Text = "Cancel";
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Location = new Point(324, 138);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Click += buttonCancel_Click;

            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(panelProgress);
            Controls.Add(buttonCancel);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = DialogClientSize;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogProgressCompoundObjects";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = Application.ProductName;

            panelProgress.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
