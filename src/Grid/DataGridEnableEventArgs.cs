using System;

namespace Talnonex.Grid
{
    /// <summary>
    /// Event data of EnableCellEventHandler.
    /// </summary>
    public class DataGridEnableEventArgs : EventArgs
    {
    }
}
