/*
 * Shows a borderless, topmost marquee splash form and closes it once the parent form reports that
 * initialization is complete. DisplaySplashScreen stores a new form in the static splash field and
 * blocks its calling thread in ShowDialog. The constructor subscribes to
 * FormParent.Instance.OnInitializeComplete, and that handler waits for the window handle,
 * unsubscribes, then disposes the form on its own UI thread, which ends ShowDialog. The static
 * IsTopMost and RefershSplash members reach the same instance through splash and run their work on
 * its thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class FormSplashScreen : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set to true by the Shown handler; nothing here sets it back to false, so it stays true
        /// after the form is disposed.
        /// </summary>
        public static bool SplashFormLoaded = false;
        /// <summary>
        /// The current splash instance; each DisplaySplashScreen call replaces it.
        /// </summary>
        static FormSplashScreen splash = null;
        private static TraceSwitch tsSplashTrace = new TraceSwitch("tsSplashTrace", "Trace for FormSplashScreen object");

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStripLoading;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarLoading;
        private System.Windows.Forms.Label labelDCMS;

        #region STATIC METHODS
        #region PUBLIC PROPERTIES
        public static bool IsTopMost
        {
            get => (splash != null && splash.TopMost);
            // Does nothing when no splash exists or its handle is not yet created, so a value set
            // too early is lost. Otherwise it runs on the splash thread, which also sends the form
            // behind other windows and processes pending messages.
            set
            {
                if (splash != null
                    && splash.IsHandleCreated)
                {
                    splash.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                    {
                        splash.TopMost = value;
                        splash.SendToBack();
                        System.Windows.Forms.Application.DoEvents();
                    }));
                }
            }
        }
        #endregion

        public static void DisplaySplashScreen()
        {
            Trace.WriteLineIf(tsSplashTrace.TraceInfo, "FormSplashScreen::DisplaySplashScreen Entering");
            // Create SplashForm object
            splash = new FormSplashScreen();

            // Display it
            splash.ShowDialog();
        }

        /// <summary>
        /// splash must be non-null with its handle created before this is called, because Invoke
        /// runs the repaint on the splash thread and waits for it to finish.
        /// </summary>
        public static void RefershSplash()
        {
            splash.Invoke((MethodInvoker)(() =>
                {
                    splash.Refresh();
                }));
        }
        #endregion

        #region PUBLIC CONSTRUCTORS
        public FormSplashScreen()
        {
            Trace.WriteLineIf(tsSplashTrace.TraceInfo, "FormSplashScreen::FormSplashScreen Entering");
            // Register for parent form OnInitiazeComplete event
            FormParent.Instance.OnInitializeComplete += Instance_OnInitializeComplete;
            Trace.WriteLineIf(tsSplashTrace.TraceVerbose, "FormSplashScreen::FormSplashScreen assigned OnInitiazeComplete event");

            // Required for Windows Form Designer support
            InitializeComponent();
            Trace.WriteLineIf(tsSplashTrace.TraceVerbose, "FormSplashScreen::FormSplashScreen Exiting");
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Runs on whichever thread raises the event and blocks that thread, checking every 500 ms,
        /// until the form exists with a handle, because the BeginInvoke below needs one.
        /// </summary>
        public void Instance_OnInitializeComplete()
        {
            Trace.WriteLineIf(tsSplashTrace.TraceInfo, "FormSplashScreen::Instance_OnInitializeComplete Entering");
            // Methods in main form will be call from another thread so form must be created in order for the INvoke/BeginInvoke to work.
            while (!this.Created
                || !this.IsHandleCreated)
            {
                Thread.Sleep(500);
            }

            // Deregister for parent form OnInitiazeComplete event
            FormParent.Instance.OnInitializeComplete -= Instance_OnInitializeComplete;

            // Dispose is queued to the splash thread instead of being called here, which closes
            // the dialog and lets ShowDialog return.
            this.BeginInvoke((MethodInvoker)delegate
            {
                // Close the form.
                this.Dispose();
            });
        }

        private void FormSplashScreen_Activated(object sender, EventArgs e)
        {
        }

        private void FormSplashScreen_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void FormSplashScreen_Shown(object sender, EventArgs e)
        {
            SplashFormLoaded = true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a black status strip holding a marquee progress bar, plus a transparent label;
        /// text, size and placement come from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplashScreen));
            this.statusStripLoading = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBarLoading = new System.Windows.Forms.ToolStripProgressBar();
            this.labelDCMS = new System.Windows.Forms.Label();
            this.statusStripLoading.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStripLoading
            // 
            this.statusStripLoading.BackColor = System.Drawing.Color.Black;
            this.statusStripLoading.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBarLoading});
            resources.ApplyResources(this.statusStripLoading, "statusStripLoading");
            this.statusStripLoading.Name = "statusStripLoading";
            this.statusStripLoading.SizingGrip = false;
            // 
            // toolStripProgressBarLoading
            // 
            this.toolStripProgressBarLoading.BackColor = System.Drawing.Color.Black;
            this.toolStripProgressBarLoading.Name = "toolStripProgressBarLoading";
            resources.ApplyResources(this.toolStripProgressBarLoading, "toolStripProgressBarLoading");
            this.toolStripProgressBarLoading.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // labelDCMS
            // 
            resources.ApplyResources(this.labelDCMS, "labelDCMS");
            this.labelDCMS.BackColor = System.Drawing.Color.Transparent;
            this.labelDCMS.CausesValidation = false;
            this.labelDCMS.Name = "labelDCMS";
            // 
            // FormSplashScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.labelDCMS);
            this.Controls.Add(this.statusStripLoading);
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSplashScreen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.FormSplashScreen_Shown);
            this.Activated += new System.EventHandler(this.FormSplashScreen_Activated);
            this.VisibleChanged += new System.EventHandler(this.FormSplashScreen_VisibleChanged);
            this.statusStripLoading.ResumeLayout(false);
            this.statusStripLoading.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
