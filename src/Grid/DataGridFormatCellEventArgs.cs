/*
 * Carries one cell's position and value to a formatting handler and brings back the handler's
 * choice of brushes. Row, column and value are fixed when the object is built, while the two
 * brushes and their disposal flags stay writable.
 */
using System;
using System.Drawing;

namespace Talnonex.Grid
{
    /// <summary>
    /// Lets a handler choose the brushes a cell is painted with. Brushes flagged for disposal are
    /// disposed by the column once the cell is drawn.
    /// </summary>
    public class DataGridFormatCellEventArgs : EventArgs
    {
        private int m_row;
        private int m_column;
        private object m_currentCellValue;
        /// <summary>
        /// Both brushes start out null until a handler assigns one.
        /// </summary>
        private Brush m_backBrush;
        private Brush m_foreBrush;
        /// <summary>
        /// The flags start false, so a brush the handler only lends, such as a shared system brush,
        /// is left alone unless the handler sets its flag.
        /// </summary>
        private bool m_backBrushDispose;
        private bool m_foreBrushDispose;

        public DataGridFormatCellEventArgs(int row, int column, object currentCellValue)
        {
            m_row = row;
            m_column = column;
            m_currentCellValue = currentCellValue;
        }

        public int Row
        {
            get { return m_row; }
        }

        public int Column
        {
            get { return m_column; }
        }

        public object CurrentCellValue
        {
            get { return m_currentCellValue; }
        }

        public Brush BackBrush
        {
            get { return m_backBrush; }
            set { m_backBrush = value; }
        }

        public Brush ForeBrush
        {
            get { return m_foreBrush; }
            set { m_foreBrush = value; }
        }

        public bool BackBrushDispose
        {
            get { return m_backBrushDispose; }
            set { m_backBrushDispose = value; }
        }

        public bool ForeBrushDispose
        {
            get { return m_foreBrushDispose; }
            set { m_foreBrushDispose = value; }
        }
    }
}
