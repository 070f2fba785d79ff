/*
 * Draws each cell of a DataGrid text column as a horizontal progress bar whose fill length is the
 * cell's numeric value taken as a percent. Paint first raises SetCellFormatProgress so a handler
 * can replace the brushes. It then fills the cell and places the bar using Padding and ControlSize
 * through GetControlBounds, widening it to the cell when StretchToFit is set. The bar is a white
 * box with a black outline and an ActiveCaption-coloured fill.
 */
using Talnonex.Grid;
using System.Drawing;
using System.Windows.Forms;



namespace Talnonex.Grid
{
    public class DataGridProgressBarColumn : DataGridTextBoxColumn
    {
        /// <summary>
        /// Raised once for each painted cell, before any drawing, with the row, column position and
        /// cell value; a handler may set BackBrush or ForeBrush on the arguments.
        /// </summary>
        public event FormatCellEventHandler SetCellFormatProgress;
        private System.Drawing.Size m_controlSize;
        private bool m_stretchToFit;
        private DataGridColumnStylePadding m_padding;
        public DataGridProgressBarColumn()
        {
            Padding = new DataGridColumnStylePadding(4, 8, 4, 8);
            ControlSize = new Size(80, 10);
            Width = 70;
            m_stretchToFit = true;
        }

        public Size ControlSize
        {
            get { return m_controlSize; }
            set { m_controlSize = value; }
        }

        public DataGridColumnStylePadding Padding
        {
            get { return m_padding; }
            set { m_padding = value; }
        }

        public bool StretchToFit
        {
            get { return m_stretchToFit; }
            set { m_stretchToFit = value; }
        }

        protected override void Paint(Graphics g, Rectangle bounds,
          CurrencyManager source, int rowNum, Brush backBrush,
          Brush foreBrush, bool alignToRight)
        {
            // The column's position within its table style's column collection; it is passed to
            // handlers together with the row number.
            int index = this.DataGridTableStyle.GridColumnStyles.IndexOf(this);
            DataGridFormatCellEventArgs a = new DataGridFormatCellEventArgs(
                rowNum,
                index,
                this.GetColumnValueAtRow(source, rowNum));
            if (SetCellFormatProgress != null)
                SetCellFormatProgress(this, a);
            if (a.BackBrush != null) backBrush = a.BackBrush;
            if (a.ForeBrush != null) foreBrush = a.ForeBrush;

            g.FillRectangle(backBrush, bounds);

            Rectangle rcProgress = GetControlBounds(bounds);
            // With stretching on, which the constructor sets, the bar spans the cell width less
            // left and right padding, and ControlSize.Width is ignored; the height still comes
            // from ControlSize.
            if (m_stretchToFit)
            {
                rcProgress.Width = bounds.Width - (Padding.Left + Padding.Right);
                rcProgress.X = bounds.X + Padding.Left;
            }
            // The fill is inset so it sits inside the black outline: an 80 by 10 bar gives a 77 by
            // 7 fill area.
            Rectangle rcProgressInner = new Rectangle(rcProgress.X + 2, rcProgress.Y + 2,
              rcProgress.Width - 3, rcProgress.Height - 3);

            // A value of 50 with an inner width of 77 gives 38.5, which Convert.ToInt16 rounds to
            // even, giving 38. Values outside the Int16 range throw OverflowException. An empty
            // (DBNull) value counts as 0.
            int rectwidth = rcProgressInner.Width;
            // grab width of rectangle
            double rectwidthPercent = (rcProgressInner.Width / 100.0);
            // convert width to double mathematics
            object value = a.CurrentCellValue;
            rcProgressInner.Width =
              System.Convert.ToInt16(
              System.Convert.ToInt16(
              System.Convert.IsDBNull(value) ? null : value)
              * rectwidthPercent);
            // Values above 100 would run past the bar, so the fill is capped at the full inner
            // width.
            if (rcProgressInner.Width > rectwidth)
            {
                rcProgressInner.Width = rectwidth;
            }
            using (Brush back = new SolidBrush(Color.White))
            {
                g.FillRectangle(back, rcProgress);
            }

            using (Pen bPen = new Pen(Color.Black))
            {
                g.DrawRectangle(bPen, rcProgress);
            }
            using (Brush br = new SolidBrush(SystemColors.ActiveCaption))
            {
                g.FillRectangle(br, rcProgressInner);
            }

            if (a != null)
            {
                // Handler-supplied brushes are disposed after painting only when the handler flags
                // them for disposal.
                if (a.BackBrushDispose)
                    a.BackBrush.Dispose();
                if (a.ForeBrushDispose)
                    a.ForeBrush.Dispose();
            }
        }

        /// <summary>
        /// Offsets the cell's top-left corner by the left and top padding and uses ControlSize for
        /// the bar's width and height.
        /// </summary>
        private Rectangle GetControlBounds(Rectangle cellBounds)
        {
            return new Rectangle(
              cellBounds.X + this.Padding.Left,
              cellBounds.Y + this.Padding.Top,
              this.ControlSize.Width, this.ControlSize.Height);
        }
    }
}
