using System;

namespace Talnonex.Grid
{
    /// <summary>
    /// Event data of BoolValueChangedEventHandler.
    /// </summary>
    public class DataGridBoolValueChangedEventArgs : EventArgs
    {
    }
}
