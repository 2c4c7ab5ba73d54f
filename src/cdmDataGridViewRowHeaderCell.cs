/*
 * Draws a lock icon at the right edge of a row header, after the standard header painting, when
 * the row's Tag holds a cdmItem whose Locked flag is set.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SOLRINOR
{
    internal class cdmDataGridViewRowHeaderCell : DataGridViewRowHeaderCell
    {
        private const int LockIconHalfWidth = 16;
        private const int LockIconHalfHeight = 16;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            // Rows with no Tag, or without an owning row, keep the standard header only; a Tag of
            // another type makes the cast throw.
            if (this.OwningRow == null) return;
            cdmItem item = (cdmItem)this.OwningRow.Tag;
            if (item == null)
            {
                return;
            }
            // Cells 16 pixels or smaller in either dimension get no icon.
            if (cellBounds.Height <= LockIconHalfHeight || cellBounds.Width <= LockIconHalfWidth) return;
            // The icon box is 16 by 16, 4 pixels in from the cell's right edge and centred
            // vertically; a 100x24 cell at (0,0) puts it at (80,4).
            Icon lockIcon = SOLRINOR.Properties.Resources.security;
            // Note that 16x16 is displayed as 16x16 (100%)
            Rectangle r = new Rectangle(cellBounds.X + cellBounds.Width - LockIconHalfWidth - 4, cellBounds.Y + cellBounds.Height / 2 - LockIconHalfHeight / 2, LockIconHalfWidth, LockIconHalfHeight);
            if (item.Locked)
            {
                graphics.DrawIcon(lockIcon, r);
            }
        }
    }
}
