using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Talnonex;
using System.Windows.Forms;
using System.Drawing;

namespace Talnonex.GridView
{
    public class TextBoxButtonCellEditingControl : TextBox, IDataGridViewEditingControl
    {
        const string ButtonName = "Button";

        public const int buttonWidth = 22;
        // Layout of buttons is: 22 total width

        // Make a subclass and create the Button in the constructor,
        // if you want a bigger Button and handle the Click event

        private DataGridView dataGridView;
        private IContainer components;

        Button m_Button;
        ButtonPressed m_ButtonPressed;
        private ImageList ImageListTextBoxButton;

        // current cell bound to this control
        private int rowIndex = 0;
        private bool valueChanged = false;

        // mouse up handler when pressed to open the dropdown
        MouseEventHandler mouseUpPressed;
        public MouseEventHandler MouseUpPressedHandler
        {
            get 
            { 
                return mouseUpPressed; 
            }
            set 
            { 
                mouseUpPressed = value; 
            }
        }

        // to get the main form to handle the button pressed
        public ButtonPressed ButtonPressedHandler
        {
            get 
            { 
                return m_ButtonPressed; 
            }
            set 
            { 
                m_ButtonPressed = value; 
            }
        }

        // get the button - not the best idea but here it is
        public Button ButtonInTextBox
        {
            get 
            { 
                return m_Button; 
            }
            set
            { 
                m_Button = value; 
            }
        }


        public Boolean HitButtonTest(int x, int y)
        {
            if (m_Button != null)
            {
                if (m_Button.Bounds.Contains(x, y))
                {
                    return true;
                }
            }
            return false;
        }


        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxButtonCellEditingControl));
			this.ImageListTextBoxButton = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// ImageListTextBoxButton
			// 
			this.ImageListTextBoxButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTextBoxButton.ImageStream")));
			this.ImageListTextBoxButton.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListTextBoxButton.Images.SetKeyName(0, "Lookup.ico");
			this.ResumeLayout(false);

        }


        public TextBoxButtonCellEditingControl()
        {
            // this line is required
            InitializeComponent();

            // avoid a 'dangling' Button
            Control[] controls = this.Controls.Find(ButtonName, true);
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Click -= new EventHandler(button_Click);
                this.Controls.Remove(controls[i]);
            }

            // the button is dynamically created
            m_Button = new Button();

            // necessary for when the button gets the focus - e.g. keyboard handling
            m_Button.Click += new EventHandler(button_Click);

            // to detect when the button is pressed
            this.MouseUp += new MouseEventHandler(edit_MouseUp);

            // stop the control from having a context menu
            // to suppress the undo menu
            this.ContextMenu = new ContextMenu();
        }


        // clean up the dynamically created button
        protected override void Dispose(bool disposing)
        {
            // See notes for grid 'bug' [which is a WinForms bug]
            if (m_Button != null)
            {
                m_Button.Parent = null;
                if (disposing)
                    m_Button.Dispose();
            }
            if (disposing && components != null)
                components.Dispose();
            
            base.Dispose(disposing);
        }


        protected override void OnTextChanged(EventArgs e)
        {
            // Let the DataGridView know about the value change
            // otherwise user has to change current focus to some other cell
            // before the dataGridView.CurrentCellDirtyStateChanged is fired.
            base.OnTextChanged(e);

            NotifyDataGridViewOfValueChange();
        }


        protected virtual void NotifyDataGridViewOfValueChange()
        {
            valueChanged = true;

            if (dataGridView != null)
            {
                dataGridView.NotifyCurrentCellDirty(true);
            }

        }


        protected override void OnSizeChanged(EventArgs e)
        {
            // as we own the button, we have to manage its placement & size.
            m_Button.Location = new Point(Parent.Width - (m_Button.Width + 1), 1);

            // narrow the usable size for the control proper to avoid overlap with button
            Width = Parent.Width - (m_Button.Width + 6);

            base.OnSizeChanged(e);
        }


        #region IDataGridViewEditingControl Members

        public Cursor EditingPanelCursor
        {
            get
            {
               return Cursors.IBeam;
            }
        }
        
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


        public Object EditingControlFormattedValue
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value.ToString();

                // Let the DataGridView know about the value change
                NotifyDataGridViewOfValueChange();
            }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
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


        public Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            if (String.IsNullOrEmpty(Text) && !String.IsNullOrEmpty(Convert.ToString(dataGridView.CurrentCell.Value)))
            {
                Text = Convert.ToString(dataGridView.CurrentCell.Value);
            }
            return Text;
        }


        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Let the DataGridView handle the keys listed.
            switch (key & Keys.KeyCode)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }


        public void PrepareEditingControlForEdit(bool selectAll)
        {
            m_Button.Name = ButtonName;
            m_Button.Cursor = Cursors.Arrow;

            // set the owner for the button

            // for the Panel control it's the Parent property  
            m_Button.Parent = Parent;

            // DataGridView.PaintEditingControl paints alongside the CellBounds
            // which are width - 1
            // the y-dimension is slightly less than the cell height to reduce edits 'sunken' look. 
            m_Button.Size = new System.Drawing.Size(buttonWidth, Parent.Height - 3);

            // handle the placement of the button
            m_Button.ImageList = ImageListTextBoxButton;
            m_Button.ImageIndex = 0;
            m_Button.Location = new Point(Parent.Width - (m_Button.Width + 1), 1);
            m_Button.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

            // make it visible
            m_Button.Show();

            // narrow the usable size for the control proper, so there's no overlap with button
            Width = Parent.Width - (m_Button.Width + 6);

            // this is what normally happens in this method
            if (selectAll)
                SelectAll();
            else
                SelectionStart = Text.Length;

            Trace.WriteLine("PrepareEditingControlForEdit");
        }




        void edit_MouseUp(object sender, MouseEventArgs e)
        {
            if (mouseUpPressed != null)
            {
                mouseUpPressed(sender, e);
            }
            
        }


        void button_Click(object sender, EventArgs e)
        {

            Trace.WriteLine("button_Click");

            if (m_ButtonPressed != null)
            {
                m_ButtonPressed(sender, e);
            }
        }


        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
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

        #endregion
    }
}
