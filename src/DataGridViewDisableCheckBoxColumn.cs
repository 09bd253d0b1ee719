using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace RevitToDWG
{
    /// <summary>
    /// Check box column whose cells can be disabled one by one (DataGridViewDisableCheckBoxCell).
    /// </summary>
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        /// <summary>
        /// New rows take a DataGridViewDisableCheckBoxCell.
        /// </summary>
        public DataGridViewDisableCheckBoxColumn()
        {
            this.CellTemplate = new DataGridViewDisableCheckBoxCell();
        }
    }

    /// <summary>
    /// Check box cell with an Enabled flag: a disabled cell is painted greyed and the user cannot
    /// tick or clear it; its Value can still be set in code.
    /// </summary>
    public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        /// <summary>
        /// Whether the user can change the check box; true for a new cell.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Creates an enabled cell.
        /// </summary>
        public DataGridViewDisableCheckBoxCell()
        {
            this.Enabled = true;
        }

        /// <summary>
        /// The grid clones its template for each new row, so Enabled is copied along.
        /// </summary>
        public override object Clone()
        {
            DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
            if (this.Enabled)
                base.OnContentClick(e);
        }

        protected override void OnContentDoubleClick(DataGridViewCellEventArgs e)
        {
            if (this.Enabled)
                base.OnContentDoubleClick(e);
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
            // Background and border as usual, then a greyed box in place of the content.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~(DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ContentBackground));
            bool isChecked = (formattedValue is bool && (bool)formattedValue)
                || (formattedValue is CheckState && (CheckState)formattedValue == CheckState.Checked);
            CheckBoxState state = isChecked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
            Size box = CheckBoxRenderer.GetGlyphSize(graphics, state);
            Point at = new Point(cellBounds.X + (cellBounds.Width - box.Width) / 2, cellBounds.Y + (cellBounds.Height - box.Height) / 2);
            CheckBoxRenderer.DrawCheckBox(graphics, at, state);
        }
    }
}
