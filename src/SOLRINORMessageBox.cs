/*
 * Shows a modal error box with one OK button, the error icon and a resource title, returning the
 * button pressed.
 */
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    class SOLRINORMessageBox
    {
        public SOLRINORMessageBox()
        {
        }
        public static DialogResult ShowError(string message)
        {
            return MessageBox.Show(message, ErrorMessages.ErrorMessageBoxTitleDialog, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
