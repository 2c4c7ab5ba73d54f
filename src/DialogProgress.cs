using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CONTENTdm.Interfaces;

namespace SOLRINOR
{
    /// <summary>
    /// Counted progress of a worker: "{0} of {1}" caption (done, total), a bar and Cancel. The
    /// worker steps it with UpdateProgressItems (true = the user cancelled) and closes it by
    /// posting Dispose to the UI thread. Worker-side calls only set fields and post a repaint.
    /// </summary>
    public class DialogProgress : Form, IProgress
    {
        private ProgressBar progressBar1;
        private static readonly Size DialogClientSize = new Size(412, 142);

        private Panel panelProgress;
        private Label labelInstructions;
        private Button buttonCancel;

        private string p_Text;
        private volatile uint p_Maximum;
        private int p_Done;
        private volatile bool p_Canceled;
        private int p_RefreshPosted;
        private bool p_DisposePending;

        public DialogProgress(uint total, string textTemplate)
        {
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();

            p_Maximum = total;
            TextTemplateItems = textTemplate;
            paintProgress();
        }

        /// <summary>
        /// True once the user pressed Cancel; read by workers (sort comparers, OCR, imports).
        /// </summary>
        public bool IsOperationCanceled
        {
            get
            {
                return p_Canceled;
            }
        }

        #region IProgress Members

        public uint Maximum
        {
            get
            {
                return p_Maximum;
            }
            set
            {
                p_Maximum = value;
                postRefresh();
            }
        }

        public string TextTemplateItems
        {
            get
            {
                return p_Text;
            }
            set
            {
                p_Text = value;
                postRefresh();
            }
        }

        /// <summary>
        /// One step done; may be called from any thread.
        /// </summary>
        /// <returns>true when the user cancelled the operation</returns>
        public bool UpdateProgressItems()
        {
            Interlocked.Increment(ref p_Done);
            postRefresh();
            return p_Canceled;
        }

        /// <summary>
        /// Repaints caption and bar; from a worker thread the repaint is posted to the UI thread.
        /// </summary>
        public void RefreshProgress()
        {
            if (InvokeRequired)
            {
                postRefresh();
            }
            else
            {
                paintProgress();
            }
        }

        #endregion

        /// <summary>
        /// Posts one repaint to the UI thread unless one is already waiting. Before the window
        /// exists nothing is posted; the first paint picks up the fields.
        /// </summary>
        private void postRefresh()
        {
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            if (0 != Interlocked.Exchange(ref p_RefreshPosted, 1))
            {
                return;
            }
            try
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    Interlocked.Exchange(ref p_RefreshPosted, 0);
                    if (!IsDisposed)
                    {
                        paintProgress();
                    }
                }));
            }
            catch (InvalidOperationException)
            {
                // The window went away meanwhile; nothing left to paint.
                Interlocked.Exchange(ref p_RefreshPosted, 0);
            }
        }

        private void paintProgress()
        {
            uint maximum = p_Maximum;
            uint done = Math.Min((uint)Volatile.Read(ref p_Done), maximum);
            string template = p_Text ?? string.Empty;
            try
            {
                labelInstructions.Text = string.Format(template, done, maximum);
            }
            catch (FormatException)
            {
                labelInstructions.Text = template;
            }
            progressBar1.Maximum = (int)Math.Min(maximum, (uint)int.MaxValue);
            progressBar1.Value = (int)done;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Set again once the border style is applied, so the client area keeps its size.
            ClientSize = DialogClientSize;
            // Callers choose a manual start position without giving one: centre on the owner.
            if (FormStartPosition.Manual == StartPosition && Point.Empty == Location && null != Owner)
            {
                Location = new Point(Owner.Left + (Owner.Width - Width) / 2, Owner.Top + (Owner.Height - Height) / 2);
            }
            base.OnLoad(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            paintProgress();
        }

        /// <summary>
        /// Workers end the modal dialog by posting Dispose. Disposing inside the modal loop would
        /// leave the owner window disabled under Mono, so the loop is ended first and the dialog
        /// is disposed once it is hidden.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !p_DisposePending && Modal && Visible && IsHandleCreated)
            {
                p_DisposePending = true;
                DialogResult = DialogResult.OK;
                return;
            }
            base.Dispose(disposing);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible && p_DisposePending && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(Dispose));
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The worker sees the flag at its next step and closes this dialog itself.
            p_Canceled = true;
            buttonCancel.Enabled = false;
        }

        private void InitializeComponent()
        {
            progressBar1 = new ProgressBar();
            panelProgress = new Panel();
            labelInstructions = new Label();
            buttonCancel = new Button();
            panelProgress.SuspendLayout();
            SuspendLayout();

            labelInstructions.AutoSize = false;
            labelInstructions.Location = new Point(12, 14);
            labelInstructions.Size = new Size(370, 36);
            labelInstructions.Name = "labelInstructions";

            progressBar1.Location = new Point(12, 54);
            progressBar1.Size = new Size(370, 20);
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.ForeColor = Color.Lime;
            progressBar1.Name = "progressBar1";

            panelProgress.BackColor = Color.White;
            panelProgress.BorderStyle = BorderStyle.FixedSingle;
            panelProgress.Location = new Point(8, 8);
            panelProgress.Size = new Size(396, 90);
            panelProgress.Controls.Add(labelInstructions);
            panelProgress.Controls.Add(progressBar1);
            panelProgress.Name = "panelProgress";

            buttonCancel.Text = "Cancel";
            buttonCancel.Size = new Size(80, 26);
            buttonCancel.Location = new Point(324, 106);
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
            Name = "DialogProgress";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Application.ProductName;

            panelProgress.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
