/*
 * Shows a modal dialog with a marquee bar and a message, and serves as an IProgress that a worker
 * thread uses to refresh that message. UpdateProgressItems waits for the window handle, then uses
 * Invoke to run RefreshProgress on the UI thread, which redraws the label from TextTemplateItems.
 * Maximum is not supported and throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CONTENTdm.Interfaces;
using System.Threading;

namespace SOLRINOR
{
    public partial class DialogSingleOperationProgress : Form, IProgress
    {
        public DialogSingleOperationProgress(string instructions)
        {
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();

            TextTemplateItems = instructions;
            labelInstructions.Text = TextTemplateItems;
        }

        public void RefreshProgress()
        {

            BringToFront();
            labelInstructions.Text = TextTemplateItems;

            this.Refresh();
        }
        
        #region IProgress Members

        public uint Maximum
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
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
            }
        }

        private string p_Text;
    
        /// <summary>
        /// Blocks the calling thread in 100 ms steps until the handle exists, because Invoke needs
        /// one; it returns false.
        /// </summary>
        public bool UpdateProgressItems()
        {
            //while connection thread is running a network call the form
            //is not completely initialized
            while (!IsHandleCreated)
            {
                Thread.Sleep(100);
            }

            Invoke(new MethodInvoker(RefreshProgress));

            return false;
        }
    #endregion
}
}
