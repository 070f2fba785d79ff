using System.Windows.Forms;

namespace Talnonex.Grid
{
    /// <summary>
    /// Text box column that the library's editable DataGrid columns derive from.
    /// </summary>
    public class DataGridFormattedTextBoxColumn : DataGridTextBoxColumn
    {
    }
}
