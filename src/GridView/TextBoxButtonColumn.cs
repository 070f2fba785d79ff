/*
 * A DataGridView column whose cell template must be a TextBoxButtonCell, so its handlers can be
 * set once for the whole column. Reading either handler property returns the template's value.
 * Setting it stores the value on the template and, when the column is in a grid, passes it to the
 * cell of every existing row, then repaints the column. Both properties throw
 * InvalidOperationException while the template is null.
 */
using System.Windows.Forms;

namespace Talnonex.GridView
{
    public class TextBoxButtonColumn : DataGridViewColumn
    {
        /// <summary>
        /// Handler for mouse clicks on the column's cells; it follows the same template-then-rows
        /// pattern as ButtonPressedHandler.
        /// </summary>
        public MouseEventHandler MouseClickPressedHandler
        {
            get
            {
                if (textBoxButtonCell == null)
                {
                    throw new System.InvalidOperationException("Operation cannot be completed because this DataGridViewColumn does not have a CellTemplate.");
                }

                return textBoxButtonCell.MouseClickPressedHandler;
            }
            set
            {
                if (textBoxButtonCell == null)
                {
                    throw new System.InvalidOperationException("Operation cannot be completed because this DataGridViewColumn does not have a CellTemplate.");
                }

                textBoxButtonCell.MouseClickPressedHandler = value;
                // With no grid attached, only the template changes, and there are no row cells to
                // update.
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows = this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        // SharedRow reads the row without unsharing it. The row index is passed to
                        // the cell explicitly because a shared row's own index is -1.
                        DataGridViewRow dataGridViewRow = dataGridViewRows.SharedRow(rowIndex);
                        // A cell of another type in this column is skipped and keeps its old
                        // handler.
                        TextBoxButtonCell cell = dataGridViewRow.Cells[this.Index] as TextBoxButtonCell;
                        if (cell != null)
                        {
                            cell.SetMouseClickHandler(rowIndex, value);
                        }
                    }
                    // Redraws every cell of the column so the new handler takes effect on screen.
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        /// <summary>
        /// Handler for the cell button; it is stored and pushed to existing rows in the same way as
        /// MouseClickPressedHandler.
        /// </summary>
        public ButtonPressed ButtonPressedHandler
        {
            get
            {
                if (textBoxButtonCell == null)
                {
                    throw new System.InvalidOperationException("Operation cannot be completed because this DataGridViewColumn does not have a CellTemplate.");
                }

                return textBoxButtonCell.ButtonPressedHandler;
            }
            set
            {
                if (textBoxButtonCell == null)
                {
                    throw new System.InvalidOperationException("Operation cannot be completed because this DataGridViewColumn does not have a CellTemplate.");
                }

                textBoxButtonCell.ButtonPressedHandler = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows = this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataGridViewRow dataGridViewRow = dataGridViewRows.SharedRow(rowIndex);
                        TextBoxButtonCell cell = dataGridViewRow.Cells[this.Index] as TextBoxButtonCell;
                        if (cell != null)
                        {
                            cell.SetButtonHandler(rowIndex, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        private TextBoxButtonCell textBoxButtonCell
        {
            get
            {
                // The CellTemplate setter admits only TextBoxButtonCell or null, so this cast does
                // not fail; it yields null when the template was cleared.
                return (TextBoxButtonCell)this.CellTemplate;
            }
        }

        /// <summary>
        /// Starts the column with a fresh TextBoxButtonCell as template, so the handler properties
        /// work without setting a template first.
        /// </summary>
        public TextBoxButtonColumn()
            : base(new TextBoxButtonCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                TextBoxButtonCell textBoxButtonCell = value as TextBoxButtonCell;
                // Null is accepted here; afterwards both handler properties throw until a new
                // template is set.
                if ((value != null) && (textBoxButtonCell == null))
                {
                    throw new System.InvalidCastException("Value provided for CellTemplate must be of type textBoxButtonCell or derive from it.");
                }
                base.CellTemplate = value;
            }
        }
    }
}
