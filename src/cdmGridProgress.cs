/*
 * Renders a numeric percentage as a row of filled blocks inside a black outline. The column
 * accepts only progress cells as its template. Each cell draws a fresh bitmap in GetFormattedValue
 * from its value parsed as a double, and the image cell displays that bitmap. Turning
 * DrawProgressBar off makes the formatted value null.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SOLRINOR
{
    public class ProgressColumn : DataGridViewColumn
    {
        /// <summary>
        /// Passing a progress cell to the base constructor makes it the template, so new rows get
        /// progress cells.
        /// </summary>
        public ProgressColumn()
            : base(new cdmDataGridViewProgressCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // The template must be a cdmDataGridViewProgressCell or a subclass; a null
                // template is still passed through.
                if (value != null && !typeof(cdmDataGridViewProgressCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a cdmDataGridViewProgressCell");
                }
                base.CellTemplate = value;
            }
        }
    }
    public class cdmDataGridViewProgressCell : DataGridViewImageCell
    {
        private bool p_DrawProgressBar = true;
        public bool DrawProgressBar
        {
            get { return p_DrawProgressBar; }
            set { p_DrawProgressBar = value;  }
        }

        protected override object GetFormattedValue(object value, int rowIndex, 
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, 
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The bitmap is sized to the cell at format time.
            Bitmap bitmap = new Bitmap(this.Size.Width, this.Size.Height);
            Graphics g = Graphics.FromImage(bitmap);
            try
            {
                if (DrawProgressBar)
                {
                    double progress = 0;
                    // The passed value is read as text; a null or empty value leaves progress at 0.
                    if (value != null && !String.IsNullOrEmpty(value.ToString()))
                    {
                        // When TryParse fails it sets progress to 0, so text that is not a number
                        // draws an empty bar.
                        double.TryParse(value.ToString(), out progress);
                    }
                    g.DrawRectangle(Pens.Black, 3, 3, Size.Width - 8, Size.Height - 8);
                    int x = 2;
                    Rectangle rect = new Rectangle(3, 3, 6, Size.Height - 8);
                    // This is the filled width in pixels. For a cell 108 pixels wide at 50, it is
                    // 100*50/100 = 50, so 6-pixel blocks start at x 2, 10, 18, 26, 34 and 42.
                    int maxColumn = (int)((Size.Width - 8) * progress / 100);
                    while (x < maxColumn)
                    {
                        rect.X = x;
                        using (SolidBrush brsh = new SolidBrush(Style.ForeColor))
                        {
                            g.FillRectangle(brsh, rect);
                        }
                        x += (rect.Width+2);
                    }
                }
                else
                {
                    bitmap = null;
                }
            }
            finally
            {
                // The Graphics is disposed even if drawing throws. The bitmap is returned for the
                // grid to display.
                if (g != null)
                    ((IDisposable)g).Dispose();
            }
            return bitmap;
        }
    }
}
