using System;
using System.Drawing;
using System.Windows.Forms;

namespace Talnonex.GridView
{
    /// <summary>
    /// Editing control for grid cells that shows a combo box. The grid assigns the row index and
    /// the grid itself, and reads back the edited value as the box's text.
    /// </summary>
    public class ComboBoxEditingControl : ComboBox, IDataGridViewEditingControl
    {
        protected int rowIndex;
        protected DataGridView dataGridView;
        protected bool valueChanged = false;

        public ComboBoxEditingControl()
        {
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Notify the DataGridView that the contents of the cell have changed.
            base.OnTextChanged(e);
            NotifyDataGridViewOfValueChange();
        }

        protected virtual void NotifyDataGridViewOfValueChange()
        {
            // The flag is set before the grid is told, so EditingControlValueChanged already reads
            // true when the grid reacts to the dirty notice.
            valueChanged = true;
            if (dataGridView != null)
                dataGridView.NotifyCurrentCellDirty(true);
        }

        #region IDataGridViewEditingControl Members

        #region Properties
        public Cursor EditingPanelCursor
        {
            get
            {
                return Cursors.IBeam;

            }
        }
        //Is called when the mouse cursor is moved over the editing control
        public Cursor EditingControlCursor
        {
            get
            {
                return Cursor;
            }
        }
        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }
        public object EditingControlFormattedValue
        {
            get
            {
                return Text;
            }
            set
            {
                // A null value throws here. Assigning Text may already raise OnTextChanged, but
                // the explicit call still marks the cell dirty when the text is unchanged.
                Text = value.ToString();
                NotifyDataGridViewOfValueChange();
            }
        }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Text;
        }
        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }
        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }
        #endregion Properties


        #region Methods
        // Called after EditingControlDataGridView is set allowing changes to be made
        // to the editing control based on dataGridView property settings.
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        // Determines which keys the control should anticipate
        // Called from IsInputKey method.
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Let the dataGridView know we want the following keys:
            //  arrow keys, home, end and page up/down.
            switch (keyData & Keys.KeyCode)
            {
                // Break out for edits.
                // Capture Arrow keys when not at left or right, in case we are editing text.
                case Keys.Right:
                    // With no selection and the caret after the last character, Right falls
                    // through to the grid, which then moves to the next cell.
                    if (SelectionLength == 0 && SelectionStart == Text.Length)
                    {
                        goto default;
                    }
                    return true;
                case Keys.Left:
                    // With no selection and the caret at the start, Left falls through so the grid
                    // can move to the previous cell.
                    if (SelectionLength == 0 && SelectionStart == 0)
                    {
                        goto default;
                    }
                    return true;
                // Capture Home and End keys in all circumstances.
                case Keys.Home:
                case Keys.End:
                    // When the whole text is selected, Home and End go to the grid.
                    if (SelectionLength == Text.Length)
                    {
                        goto default;
                    }
                    return true;
                // Capture Page Up and Page Down key if in the middle of an edit.
                // Else, let grid handle navigation.
                case Keys.Next:
                case Keys.Prior:
                    // Next is Page Down and Prior is Page Up. They stay in the box only once the
                    // value has been edited.
                    if (!valueChanged)
                    {
                        goto default;
                    }
                    return true;
                // Capture Delete key during edit.
                // Else let grid handle deletion of row.
                case Keys.Delete:

                    // Delete goes to the grid only when nothing is selected and the caret is past
                    // the last character.
                    if (SelectionLength <= 0 && SelectionStart >= Text.Length)
                    {
                        goto default;
                    }
                    return true;
                default:
                    // Returning true keeps the key in this control, so any key the grid wants for
                    // itself is handed back to it.
                    return !dataGridViewWantsInputKey;
            }
        }

        // Prepares the currently selected cell for editing
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                // Select all the text
                SelectAll();
            else
            {
                // Do not select all the text
                // placing cursor at end of text
                SelectionStart = this.Text.Length;
            }
        }

        // Determines whether the cell content must be
        // repositioned when EditingControlValueChanged changes.
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                // False lets the grid leave the control where it is when the value changes.
                return false;
            }
        }
        #endregion Methods

        #endregion IDataGridViewEditingControl Members


        #region Translate alignment
        /// <summary>
        /// Any of the nine positioned alignments maps to its horizontal part. NotSet or any other
        /// value throws ArgumentException.
        /// </summary>
        private static HorizontalAlignment translateAlignment(DataGridViewContentAlignment align)
        {
            switch (align)
            {
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.BottomLeft:
                    return HorizontalAlignment.Left;
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    return HorizontalAlignment.Center;
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    return HorizontalAlignment.Right;
                default:
                    throw new ArgumentException("Error: Invalid Content Alignment!");
            }
        }

        #endregion Translate alignment
    }
}
