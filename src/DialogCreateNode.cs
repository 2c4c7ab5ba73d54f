using System;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Asks for the title of a new monograph node (a section that holds pages and other nodes).
    /// The caller reads NodeName after OK.
    /// </summary>
    public class DialogCreateNode : DialogInputBox
    {
        public DialogCreateNode()
            : base("Add Node", "Enter the title of the new node:")
        {
            MaxTextLength = cdmMonograph.MaximumCharactersInNodeTitle;
        }

        /// <summary>
        /// The node title entered, without leading or trailing blanks.
        /// </summary>
        public string NodeName
        {
            get { return InputString; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A node needs a title: OK with an empty box keeps the dialog open.
            if (DialogResult.OK == DialogResult && 0 == NodeName.Length)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
