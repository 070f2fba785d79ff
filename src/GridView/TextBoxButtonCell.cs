using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Talnonex.GridView
{
    /// <summary>
    /// The cell uses a specialized textbox for it's editing
    /// It also references a specialized button object it renders in
    /// on the cell. It handles editing/painting etc for this cell textbox and button
    /// </summary>
    public class TextBoxButtonCell : DataGridViewTextBoxCell
    {
        #region ButtonClicks
        private ButtonPressed buttonPressed;
        private MouseEventHandler mouseClickPressed;

        /// <summary>
        /// Mouse click event handler pass-through for external consumers 
        /// Allows faux-event handling for the cell specific button control
        /// </summary>
        public MouseEventHandler MouseClickPressedHandler
        {
            get { return mouseClickPressed; }
            set
            {
                // The handler is pushed and the cell refreshed only when a different delegate is
                // assigned.
                if (mouseClickPressed != value)
                {
                    SetMouseClickHandler(RowIndex, value);
                    OnCommonChange();
                }
            }
        }

        /// <summary>
        /// Cell button pressed handler pass passthrough for external consumers
        /// Allows faux-event handling for the cell specific button control
        /// </summary>
        public ButtonPressed ButtonPressedHandler
        {
            get { return buttonPressed; }
            set
            {
                if (buttonPressed != value)
                {
                    SetButtonHandler(RowIndex, value);
                    OnCommonChange();
                }
            }
        }

        /// <summary>
        /// Delegate handler that passes the mouse click event call
        /// to the proper Button attached to the cell.
        /// </summary>
        /// <param name="rowIndex">The row of custom button cells to attach handler to</param>
        /// <param name="value">The handler</param>
        internal void SetMouseClickHandler(int rowIndex, MouseEventHandler value)
        {
            mouseClickPressed = value;
            // If this cell is not the one being edited, the handler is only stored.
            // InitializeEditingControl hands it to the editing control when editing starts.
            if (OwnsEditingTextBoxButton(rowIndex))
            {
                TextBoxButton.MouseUpPressedHandler = value;
            }
        }

        /// <summary>
        /// Delegate handler that passes the mouse button pressed event call
        /// to the proper Button attached to the cell.
        /// </summary>
        /// <param name="rowIndex">The row of custom button cells to attach handler to</param>
        /// <param name="value">The handler</param>
        internal void SetButtonHandler(int rowIndex, ButtonPressed value)
        {
            buttonPressed = value;
            if (OwnsEditingTextBoxButton(rowIndex))
            {
                TextBoxButton.ButtonPressedHandler = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets if this cell owns the editing control
        /// </summary>
        private bool OwnsEditingTextBoxButton(int rowIndex)
        {
            // Row -1 is a shared or template cell and cannot own the grid's editing control.
            if (rowIndex == -1 || this.DataGridView == null)
            {
                return false;
            }

            TextBoxButtonCellEditingControl ctl =
                DataGridView.EditingControl as TextBoxButtonCellEditingControl;
            // The grid reuses a single editing control, so only the cell whose row matches its
            // EditingControlRowIndex is treated as its owner.
            return (ctl != null && rowIndex == ctl.EditingControlRowIndex);
        }

        /// <summary>
        /// When a property changes common code to notify grid view etc.
        /// </summary>
        private void OnCommonChange()
        {
            // Skipped while there is no grid or the grid is being torn down, so nothing is
            // repainted on a disposed control.
            if (DataGridView != null
                && !DataGridView.IsDisposed
                && !DataGridView.Disposing)
            {
                // A shared cell has no single row, so the whole column is repainted instead.
                if (RowIndex == -1)
                {
                    DataGridView.InvalidateColumn(ColumnIndex);
                    return;
                }

                DataGridView.UpdateCellValue(ColumnIndex, RowIndex);
            }
        }

        /// <summary>
        /// Make copy of the button cell
        /// </summary>
        public override object Clone()
        {
            // Handlers are copied so that cells cloned from a column template keep the same button
            // and mouse handlers.
            TextBoxButtonCell cell = base.Clone() as TextBoxButtonCell;
            if (cell != null)
            {
                cell.buttonPressed = buttonPressed;
                cell.mouseClickPressed = mouseClickPressed;
            }
            return cell;
        }

        /// <summary>
        /// Gets if the cell is in editing mode, we return the
        /// customized editing interface if so.
        /// </summary>
        public TextBoxButtonCellEditingControl TextBoxButton
        {
            get { return DataGridView.EditingControl as TextBoxButtonCellEditingControl; }
        }

        /// <summary>
        /// Construct the new button cell
        /// </summary>
        public TextBoxButtonCell()
            : base()
        {
        }

        /// <summary>
        /// Initialize editing control for cell edits
        /// </summary>
        /// <param name="rowIndex">Row we're on</param>
        /// <param name="initialFormattedValue">The initial display value for the cell</param>
        /// <param name="dataGridViewCellStyle">The style the cell uses</param>
        public override void InitializeEditingControl(int rowIndex,
            object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The base call runs first so the grid's editing control exists and holds the cell's
            // value before handlers are attached.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            TextBoxButtonCellEditingControl textBoxButton;
            // EditType names this control type, so the grid's editing control here is a
            // TextBoxButtonCellEditingControl.
            textBoxButton = DataGridView.EditingControl as TextBoxButtonCellEditingControl;
            // The handlers are reassigned every time editing starts because the same control moves
            // between cells.
            textBoxButton.ButtonPressedHandler = this.ButtonPressedHandler;
            textBoxButton.MouseUpPressedHandler = this.MouseClickPressedHandler;
            Trace.WriteLine("InitializeEditingControl");
        }

        /// <summary>
        /// Gets the base object type used for editing
        /// </summary>
        public override Type EditType
        {
            get { return typeof(TextBoxButtonCellEditingControl); }
        }

        /// <summary>
        /// Gets the value type expected to be returned
        /// </summary>
        public override Type ValueType
        {
            get { return typeof(System.String); }
        }

        /// <summary>
        /// Gets the default value for the row
        /// </summary>
        public override object DefaultNewRowValue
        {
            // New rows start with an empty string, which matches the String ValueType.
            get { return String.Empty; }
        }
    }
}
