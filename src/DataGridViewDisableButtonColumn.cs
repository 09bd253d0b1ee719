using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace RevitToDWG
{
    /// <summary>
    /// Button column whose cells can be disabled one by one (DataGridViewDisableButtonCell).
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        /// <summary>
        /// New rows take a DataGridViewDisableButtonCell.
        /// </summary>
        public DataGridViewDisableButtonColumn()
        {
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    /// <summary>
    /// Button cell with an Enabled flag: a disabled cell is painted greyed and ignores mouse and
    /// keyboard presses. Handlers of the grid's click events still check Enabled themselves.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        /// <summary>
        /// Whether the button can be pressed; true for a new cell.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Creates an enabled cell.
        /// </summary>
        public DataGridViewDisableButtonCell()
        {
            this.Enabled = true;
        }

        /// <summary>
        /// The grid clones its template for each new row, so Enabled is copied along.
        /// </summary>
        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (this.Enabled)
                base.OnMouseDown(e);
        }

        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            if (this.Enabled)
                base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
        {
            if (this.Enabled)
                base.OnKeyDown(e, rowIndex);
        }

        protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
        {
            if (this.Enabled)
                base.OnKeyUp(e, rowIndex);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // Background and border as usual, then a greyed button in place of the content.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~(DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ContentBackground));
            Rectangle border = this.BorderWidths(advancedBorderStyle);
            Rectangle button = new Rectangle(cellBounds.X + border.Left + 1, cellBounds.Y + border.Top + 1,
                cellBounds.Width - border.Left - border.Right - 2, cellBounds.Height - border.Top - border.Bottom - 2);
            if (button.Width > 0 && button.Height > 0)
            {
                ButtonRenderer.DrawButton(graphics, button, PushButtonState.Disabled);
                TextRenderer.DrawText(graphics, formattedValue == null ? "" : formattedValue.ToString(), cellStyle.Font,
                    button, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
