/*
 * Tests the DataGridView text-box-with-button column, its editing control, and a combo box editing
 * control. Two nested subclasses expose protected behaviour: EditBox feeds a mouse-up to
 * OnMouseUp, and DirtyGrid counts the NotifyCurrentCellDirty(true) calls that an editing control
 * makes when its text changes. The tests check that handlers pass from the column to its cells and
 * to template clones, how the button is laid out within its parent, the formatted values, and the
 * key-routing rules of the combo box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Talnonex.GridView;
using Xunit;

namespace Talnonex.Tests
{
    public class GridViewTests
    {
        class EditBox : TextBoxButtonCellEditingControl
        {
            /// <summary>
            /// Builds a single left-button event at (x, 1) and passes it to the protected
            /// OnMouseUp.
            /// </summary>
            public void MouseUpAt(int x) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, 1, 0)); }
        }

        class DirtyGrid : DataGridView
        {
            /// <summary>
            /// Number of times an edit reported the current cell as dirty.
            /// </summary>
            public int Dirty;
            // Mono's NotifyCurrentCellDirty only invalidates the cell (IsCurrentCellDirty stays false).
            public override void NotifyCurrentCellDirty(bool dirty) { if (dirty) Dirty++; base.NotifyCurrentCellDirty(dirty); }
        }

        [Fact]
        public void ColumnHandsHandlersToCellsAndRefusesOtherTemplates()
        {
            DataGridView grid = new DataGridView();
            TextBoxButtonColumn col = new TextBoxButtonColumn();
            grid.Columns.Add(col);
            grid.Rows.Add(2);
            // Separate no-op delegates, so Assert.Same can tell which handler landed where.
            ButtonPressed pressed = delegate { };
            MouseEventHandler mouse = delegate { };
            col.ButtonPressedHandler = pressed;
            col.MouseClickPressedHandler = mouse;
            // The rows were added before the handlers were set, yet each existing cell must carry
            // the same delegate instances.
            foreach (DataGridViewRow row in grid.Rows)
            {
                TextBoxButtonCell cell = (TextBoxButtonCell)row.Cells[0];
                Assert.Same(pressed, cell.ButtonPressedHandler);
                Assert.Same(mouse, cell.MouseClickPressedHandler);
            }
            // A clone of the cell template keeps both handlers.
            TextBoxButtonCell clone = (TextBoxButtonCell)col.CellTemplate.Clone();
            Assert.Same(pressed, clone.ButtonPressedHandler);
            Assert.Same(mouse, clone.MouseClickPressedHandler);

            // Only TextBoxButtonCell templates are accepted; null is allowed, but after that,
            // reading or writing either handler throws InvalidOperationException.
            Assert.Throws<InvalidCastException>(() => col.CellTemplate = new DataGridViewTextBoxCell());
            col.CellTemplate = null;
            Assert.Throws<InvalidOperationException>(() => col.ButtonPressedHandler);
            Assert.Throws<InvalidOperationException>(() => col.MouseClickPressedHandler = null);
        }

        [Fact]
        public void EditingControlShowsButtonCallsHandlersAndMarksCellDirty()
        {
            using (Form form = new Form())
            {
                DirtyGrid grid = new DirtyGrid();
                grid.Columns.Add(new TextBoxButtonColumn());
                grid.Rows.Add("v");
                // The panel becomes the button's parent; its width of 100 fixes the expected
                // layout numbers.
                Panel panel = new Panel();
                panel.Size = new Size(100, 20);
                EditBox box = new EditBox();
                panel.Controls.Add(box);
                form.Controls.Add(grid);
                form.Controls.Add(panel);
                form.Show();
                grid.CurrentCell = grid[0, 0];
                // The grid is attached after the current cell is set, so the control can reach the
                // cell's value.
                box.EditingControlDataGridView = grid;

                box.PrepareEditingControlForEdit(true);
                Button button = box.ButtonInTextBox;
                Assert.Same(panel, button.Parent);
                Assert.NotNull(button.ImageList);
                // The button is placed at x 77 (100 - 23) and y 1, and the box narrows to 72 (100
                // - 28).
                Assert.Equal(new Point(100 - 23, 1), button.Location);
                Assert.True(button.Visible);
                Assert.Equal(100 - 28, box.Width);

                object got = null;
                // The sender of ButtonPressed is expected to be the button itself.
                box.ButtonPressedHandler = (s, e) => got = s;
                button.PerformClick();
                Assert.Same(button, got);
                box.MouseUpPressedHandler = (s, e) => got = e.X;
                box.MouseUpAt(7);
                Assert.Equal(7, got);

                // One text change reports the cell dirty exactly once and sets
                // EditingControlValueChanged.
                box.Text = "typed";
                Assert.Equal(1, grid.Dirty);
                Assert.True(box.EditingControlValueChanged);
                Assert.Equal("typed", box.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting));
                // With empty text, the formatted value falls back to the cell's stored "v".
                box.Text = "";
                Assert.Equal("v", box.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting));
            }
        }
    
        [Fact]
        public void ComboBoxEditingControlMarksDirtyAppliesStyleAndRoutesKeys()
        {
            // The grid here is never shown and has no rows; the control only needs it to report
            // dirtiness.
            DirtyGrid grid = new DirtyGrid();
            ComboBoxEditingControl box = new ComboBoxEditingControl();
            box.EditingControlDataGridView = grid;
            box.Text = "abc";
            Assert.Equal(1, grid.Dirty);
            Assert.True(box.EditingControlValueChanged);
            Assert.Equal("abc", box.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting));

            DataGridViewCellStyle style = new DataGridViewCellStyle();
            style.Font = new Font(FontFamily.GenericSerif, 13);
            style.ForeColor = Color.Red;
            style.BackColor = Color.Blue;
            box.ApplyCellStyleToEditingControl(style);
            // The font, fore colour and back colour of the style are copied onto the control.
            Assert.Equal(new object[] { style.Font, Color.Red, Color.Blue }, new object[] { box.Font, box.ForeColor, box.BackColor });

            // key, selection start, selection length, value changed, grid wants the key, expected
            object[][] cases =
            {
                new object[] { Keys.Right, 3, 0, true, true, false },
                new object[] { Keys.Right, 3, 0, true, false, true },
                new object[] { Keys.Right, 1, 0, true, true, true },
                new object[] { Keys.Left, 0, 0, true, true, false },
                new object[] { Keys.Left, 1, 0, true, true, true },
                new object[] { Keys.Home, 0, 3, true, true, false },
                new object[] { Keys.End, 1, 1, true, true, true },
                new object[] { Keys.PageUp, 1, 0, false, true, false },
                new object[] { Keys.PageDown, 1, 0, true, true, true },
                new object[] { Keys.Delete, 3, 0, true, true, false },
                new object[] { Keys.Delete, 2, 0, true, true, true },
                new object[] { Keys.A | Keys.Shift, 1, 0, true, true, false },
            };
            // The text is "abc", so position 3 is its end. Right or Delete at the end, Left at 0,
            // Home over a full selection, PageUp with nothing changed, and Shift+A each leave the
            // key to the grid. Positions inside the text, End, and any key the grid does not want
            // stay with the control.
            foreach (object[] c in cases)
            {
                box.SelectionStart = (int)c[1];
                box.SelectionLength = (int)c[2];
                box.EditingControlValueChanged = (bool)c[3];
                // The message names the key and the caret position of a failing case.
                Assert.True((bool)c[5] == box.EditingControlWantsInputKey((Keys)c[0], (bool)c[4]), c[0] + " at " + c[1]);
            }
        }
    }
}
