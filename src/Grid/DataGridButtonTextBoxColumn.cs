/*
 * Adds a "..." button to the grid column's editing text box and passes the button's click and the
 * text box's lost-focus, key-down and key-press events on through public events. The constructor
 * takes the inherited TextBox once and wires all four handlers, so subscribers hear from that one
 * box and button for every row edited. Each Edit call runs the base edit first. It then either
 * docks the button inside the text box and shows it, or hides it.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
#endregion

namespace Talnonex.Grid
{
    public class DataGridButtonTextBoxColumn : DataGridFormattedTextBoxColumn
    {
        #region Delegate Definitions

        public delegate void ButtonPressed(object sender, EventArgs e);
        /// <summary>
        /// Raised with the button as sender; like the other forwarders, the handler raises it only
        /// when a subscriber exists, so unsubscribed events are dropped.
        /// </summary>
        public event ButtonPressed btnPressed;

        public delegate void TextBoxLeft(object sender, EventArgs e);
        /// <summary>
        /// Raised from the text box's LostFocus event, with the text box as sender.
        /// </summary>
        public event TextBoxLeft textBoxLeft;

        public event KeyEventHandler textKey;

        public event KeyPressEventHandler textBoxKeyPress;

        #endregion

        #region Data Members

        private Button button;
        private TextBox textBox;

        #endregion

        #region Construction

        public DataGridButtonTextBoxColumn()
        {
            textBox = TextBox;
            button = new Button();
            button.Click += new EventHandler(button_Click);
            button.Cursor = Cursors.Arrow;
            textBox.LostFocus += new EventHandler(textBox_Leave);
            textBox.KeyPress += textBox_KeyPress;
            textBox.KeyDown += textBox_KeyDown;
        }

        #endregion

        #region Event Handlers

        private void button_Click(object sender, EventArgs e)
        {
            if (btnPressed != null)
            {
                btnPressed(sender, e);
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Callers can restyle the button, but Edit resets its size, text, dock and location on
        /// every editable visible edit.
        /// </summary>
        public System.Windows.Forms.Button Button
        {
            get
            {
                return button;
            }
        }

        #endregion

        #region Overrides

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            try
            {
                base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);

                if (!readOnly && cellIsVisible)
                {
                    // Parenting the button to the text box makes it part of the editor, and
                    // DockStyle.Right then holds it at the box's right edge as 26 by 21 pixels.
                    button.Parent = TextBox;
                    Rectangle r = this.DataGridTableStyle.DataGrid.GetCurrentCellBounds();
                    button.Size = new Size(26, 21);
                    button.Text = "...";
                    button.Dock = DockStyle.Right;
                    button.Location = r.Location;
                    button.Show();
                }
                else
                {
                    // Read-only or off-screen cells get no button, so a button shown for an
                    // earlier cell does not stay visible.
                    button.Hide();
                }
            }
            catch
            {
            }
        }
        #endregion

        private void DataGrid_Scroll(object sender, EventArgs e)
        {
        }
        private void textBox_Leave(object sender, EventArgs e)
        {

            if (textBoxLeft != null)
            {
                textBoxLeft(sender, e);
            }
        }
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (textBoxKeyPress != null)
            {
                textBoxKeyPress(sender, e);
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (textKey != null)
            {
                textKey(sender, e);
            }
        }
    }
}
