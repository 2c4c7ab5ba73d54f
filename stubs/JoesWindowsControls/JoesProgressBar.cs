// A stand-in replacing the outside JoesWindowsControls library's JoesProgressBar, for this
// project's build on Linux/Mono: a ProgressBar drawn by its owner so the bar colour can be set.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JoesWindowsControls
{
    /// <summary>
    /// A progress bar whose filled part is painted in <see cref="ProgressBarColor"/>.
    /// </summary>
    public class JoesProgressBar : ProgressBar
    {
        private Color p_ProgressBarColor = Color.FromArgb(0, 192, 0);

        public JoesProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Colour of the filled part of the bar.
        /// </summary>
        [Category("Appearance")]
        public Color ProgressBarColor
        {
            get
            {
                return p_ProgressBarColor;
            }
            set
            {
                p_ProgressBarColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Value, Minimum and Maximum do not repaint a user-painted bar on every platform, so the
        /// value is repainted here.
        /// </summary>
        public new int Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = Math.Max(Minimum, Math.Min(Maximum, value));
                Invalidate();
            }
        }

        public new int Maximum
        {
            get
            {
                return base.Maximum;
            }
            set
            {
                base.Maximum = value;
                Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Everything is drawn in OnPaint.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = ClientRectangle;
            e.Graphics.Clear(BackColor);
            int range = Maximum - Minimum;
            if (range > 0 && Value > Minimum)
            {
                int width = (int)((long)(bounds.Width - 2) * (Value - Minimum) / range);
                using (SolidBrush brush = new SolidBrush(p_ProgressBarColor))
                {
                    e.Graphics.FillRectangle(brush, bounds.X + 1, bounds.Y + 1, width, bounds.Height - 2);
                }
            }
            ControlPaint.DrawBorder(e.Graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
