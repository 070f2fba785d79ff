/*
 * Declares the delegate signatures for grid callbacks, covering cell formatting, cell enabling,
 * bool value changes, key events, button presses, text box leave, selection changes and undo-state
 * notification.
 */
using System;
using System.Windows.Forms;

namespace Talnonex.Grid
{
    public delegate void BoolValueChangedEventHandler(object sender, DataGridBoolValueChangedEventArgs e);

    public delegate void ButtonPressed(object sender, EventArgs e);

    public delegate void EnableCellEventHandler(object sender, DataGridEnableEventArgs e);

    public delegate void FormatCellEventHandler(object sender, DataGridFormatCellEventArgs e);

    /// <summary>
    /// Takes a row index and returns an array of icon indices for that row, not a single index.
    /// </summary>
    public delegate int[] GetIconIndexForRow(int row);

    public delegate void KeyEventHandler(object sender, System.Windows.Forms.KeyEventArgs e);

    public delegate void KeyPressEventHandler(object sender, System.Windows.Forms.KeyPressEventArgs e);

    /// <summary>
    /// The new enabled state is passed directly as a bool.
    /// </summary>
    public delegate void NotifyEditUndoEnabledEventHandler(object sender, bool value);

    public delegate void SelectedIndexChangedHandler(object sender, DataGridFormatCellEventArgs e);

    public delegate void TextBoxLeft(object sender, EventArgs e);
}
