/*
 * An immutable set of four pixel margins. Each value is fixed by the constructor and only read
 * afterwards.
 */
namespace Talnonex.Grid
{
    /// <summary>
    /// Space left free around a control drawn inside a cell, in pixels.
    /// </summary>
    public class DataGridColumnStylePadding
    {
        private int m_left;
        private int m_top;
        private int m_right;
        private int m_bottom;

        /// <summary>
        /// The arguments run left, top, right, bottom. Nothing checks them, so zero or negative
        /// margins are kept as given.
        /// </summary>
        public DataGridColumnStylePadding(int left, int top, int right, int bottom)
        {
            m_left = left;
            m_top = top;
            m_right = right;
            m_bottom = bottom;
        }

        public int Left
        {
            get { return m_left; }
        }

        public int Top
        {
            get { return m_top; }
        }

        public int Right
        {
            get { return m_right; }
        }

        public int Bottom
        {
            get { return m_bottom; }
        }
    }
}
