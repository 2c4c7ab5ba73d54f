using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Base of the settings frames. A frame is a Form hosted as a child window (TopLevel false,
    /// docked in a panel or tab page) and shares the caption and heading colours below. Each
    /// frame has its own title label and its own SaveSettings.
    /// </summary>
    public class FrameTemplate : Form
    {
        /// <summary>
        /// Colour of captions, instructions and the rules drawn after headings.
        /// </summary>
        public static readonly Color GrayTextColor = Color.FromArgb(102, 102, 102);

        /// <summary>
        /// Colour of headings.
        /// </summary>
        public static readonly Color BlueTextColor = Color.FromArgb(0, 70, 160);

        public FrameTemplate()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }
    }
}
