/*
 * Subclasses TabPage with a TabIndex property backed by its own field. The property hides the
 * inherited TabIndex rather than overriding it, so code holding a Control or TabPage reference
 * reads the base value instead.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace Talnonex.TabControl
{
    [ToolboxBitmap(typeof(TabPage))]
    public class TabPageEx : TabPage
    {
        #region Public Properties
        public int TabIndex
        {
            get { return m_TabIndex; }
            set
            {
                m_TabIndex = value;
            }
        } //End Property
        #endregion

        #region Constructors
        public TabPageEx()
            : base()
        {
        }
        #endregion

        #region Variable Declarations
        private int m_TabIndex;
        #endregion
    }
}
