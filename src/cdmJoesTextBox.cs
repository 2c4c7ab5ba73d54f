using System;
using System.Windows.Forms;
using System.Drawing;

namespace SOLRINOR
{
    /// <summary>
    /// Column of cdmDataGridViewJoesTextBoxCells with a configurable input length.
    /// </summary>
    public class JoesTextColumn : DataGridViewColumn
    {
        private int p_MaxInputLength;
        /// <summary>
        /// Change the number of characters allowed during input
        /// on any cdmDataGridViewJoesTextBoxCells
        /// </summary>
        public int MaxInputLength
        {
            get { return p_MaxInputLength; }
            set { p_MaxInputLength = value;  }
        }

        /// <summary>
        /// Static, so one preview length applies to every JoesTextColumn; it defaults to 0 until
        /// set.
        /// </summary>
        private static int p_MaxPreviewLength;
        /// <summary>
        /// Change the displayed length on cdmDataGridViewJoesTextBoxCell
        /// when not in edit mode.
        /// </summary>
        public static int MaxPreviewLength
        {
            get { return p_MaxPreviewLength; }
            set { p_MaxPreviewLength = value; }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public JoesTextColumn():base(new cdmDataGridViewJoesTextBoxCell()) 
        {
            // Caps typed input in the editing TextBox; MaxPreviewLength controls only what the
            // grid displays.
            MaxInputLength = 128000;
        }

        /// <summary>
        /// Controls the CellTemplate - should only be cdmDataGridViewJoesTextBoxCell
        /// or a sub-class thereof
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                if (value != null && !typeof(cdmDataGridViewJoesTextBoxCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a cdmDataGridViewJoesTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    /// <summary>
    /// Add an editing control to a cdmDataGridViewTextBoxCell
    /// </summary>
    public class cdmDataGridViewJoesTextBoxCell : DataGridViewTextBoxCell
    {
        private TextBox textbox;
        /// <summary>
        /// Override SetValue 
        /// </summary>
        /// <param name="rowIndex">Row of the cell</param>
        /// <param name="value">New value; the full text is kept in Tag</param>
        /// <returns>true if value was set.</returns>
        protected override bool SetValue(int rowIndex, object value)
        {
            // The full value lives in Tag; the cell Value shows only the preview.
            string old = (string)Tag;
            // Tag is updated before truncation so the full text survives when Value is cut short.
            Tag = value;
            if (null == value)
            {
                return base.SetValue(rowIndex, "");
            }
            if (((string)value).Length > JoesTextColumn.MaxPreviewLength)
            {
                // Values under the preview length go through base.SetValue unchanged; this path
                // raises a change event only when the full text differs, since the shown value may
                // not change.
                if (0 != String.Compare(old, (string)value))
                {
                    RaiseCellValueChanged(new DataGridViewCellEventArgs(ColumnIndex, rowIndex));
                }
                // Cut to MaxPreviewLength characters; a 500-character value with preview length
                // 100 displays 100 characters.
                return base.SetValue(rowIndex, ((string)value).Substring(0, JoesTextColumn.MaxPreviewLength));
            }
            return base.SetValue(rowIndex, value);
        }

        /// <summary>
        /// Override InitializeEditingControl to provide a textbox.
        /// </summary>
        /// <param name="rowIndex">Row of the cell</param>
        /// <param name="initialFormattedValue">Initial value</param>
        /// <param name="dataGridViewCellStyle">Cell style</param>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Assumes the grid's editing control is a TextBox; otherwise textbox is null and the
            // next line throws.
            textbox = this.DataGridView.EditingControl as TextBox;
            textbox.Dock = DockStyle.Fill;
            textbox.MaxLength = ((JoesTextColumn)(this.OwningColumn)).MaxInputLength;
            // The edit box starts from the full text held in Tag, or from Value when Tag is not
            // set.
            textbox.Text = (string)(this.Tag ?? this.Value);
        }

        /// <summary>
        /// Override PositionEditingControl
        /// </summary>
        /// <param name="setLocation">Needs to be true to set position where textbox should go - otherwise textbox might go off screen.</param>
        /// <param name="setSize">Toggle size setting to control the textbox size.</param>
        /// <param name="cellBounds">Cell bounds</param>
        /// <param name="cellClip">Visible part of the cell</param>
        /// <param name="cellStyle">Cell style</param>
        /// <param name="singleVerticalBorderAdded">Vertical border flag</param>
        /// <param name="singleHorizontalBorderAdded">Horizontal border flag</param>
        /// <param name="isFirstDisplayedColumn">First displayed column flag</param>
        /// <param name="isFirstDisplayedRow">First displayed row flag</param>
        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            // Before InitializeEditingControl runs there is no textbox, so nothing is positioned.
            if (null != this.textbox)
            { 
                try
                {
                    base.PositionEditingPanel(cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
                }
                catch (NotImplementedException)
                {
                    // Mono's grid has no editing panel: the control is placed as a plain cell's is.
                    base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
                }
                // The textbox is placed at the cell's top-left corner, and setLocation and setSize
                // are not consulted.
                textbox.Location = new Point(cellBounds.X, cellBounds.Y);
            }
        }
    }
}
