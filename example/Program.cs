/*
 * Builds a demo window that hosts three of the library's controls. A checkbox item on a tool strip
 * shows or hides a grid whose text-and-button column pops up a message when its button is pressed.
 * The grid sits on the first of two pages in a TabControlEx.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Talnonex.GridView;
using Talnonex.TabControl;
using Talnonex.ToolStrip;

namespace Example
{
    // A form that uses some of the library's controls.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "Talnonex example";
            form.Size = new Size(480, 320);

            CheckBoxToolStripItem showGrid = new CheckBoxToolStripItem();
            showGrid.Text = "Show grid";
            System.Windows.Forms.ToolStrip strip = new System.Windows.Forms.ToolStrip();
            strip.Items.Add(showGrid);

            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            TextBoxButtonColumn column = new TextBoxButtonColumn();
            column.HeaderText = "Customer";
            // The handler ignores which cell's button was pressed and shows the same message for
            // every row.
            column.ButtonPressedHandler = delegate { MessageBox.Show("Look up a customer"); };
            grid.Columns.Add(column);
            // Adds one row whose only cell, in the customer column, holds the text given.
            grid.Rows.Add("Smith");

            TabControlEx tabs = new TabControlEx();
            tabs.Dock = DockStyle.Fill;
            tabs.ItemSize = new Size(100, 20);
            TabPageEx gridPage = new TabPageEx();
            gridPage.Text = "Customers";
            gridPage.Controls.Add(grid);
            tabs.TabPages.Add(gridPage);
            TabPageEx notesPage = new TabPageEx();
            notesPage.Text = "Notes";
            tabs.TabPages.Add(notesPage);

            // Checking the item before the handler is attached means this initial change does not
            // run it, and the grid's starting visibility already matches.
            showGrid.Checked = true;
            showGrid.CheckedChanged += delegate { grid.Visible = showGrid.Checked; };

            form.Controls.Add(tabs);
            // The strip, added after the tabs, docks to the top first. The filled tabs then take
            // the space left below it.
            form.Controls.Add(strip);
            Application.Run(form);
        }
    }
}
