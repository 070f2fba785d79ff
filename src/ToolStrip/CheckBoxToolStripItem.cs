using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Talnonex.ToolStrip
{
    /// <summary> 
    /// ToolStrip control that exposes checkbox.
    /// </summary> 
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip  
   | ToolStripItemDesignerAvailability.StatusStrip)]
    public class CheckBoxToolStripItem : ToolStripControlHost
    {
        FlowLayoutPanel ControlPanel;
        CheckBox HostedCheckBox = new CheckBox();
        /// <summary> 
        /// Initializes the control. 
        /// </summary> 
        public CheckBoxToolStripItem()
            : base(new FlowLayoutPanel())
        {
            // Control is the FlowLayoutPanel passed to the base constructor, so this cast always
            // succeeds.
            ControlPanel = (FlowLayoutPanel)Control;
            // Transparent lets the strip's own background show behind the checkbox.
            ControlPanel.BackColor = Color.Transparent;

            HostedCheckBox.AutoSize = true;
            ControlPanel.Controls.Add(HostedCheckBox);

        }

        /// <summary> 
        /// Exposes the CheckedChanged event from the hosted checkbox control 
        /// </summary> 
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            // Subscribing in this override makes the item raise CheckedChanged only while the host
            // is wired to its control.
            HostedCheckBox.CheckedChanged += new EventHandler(CheckChanged);
        }

        /// <summary> 
        /// Unsubscribes from events fired from hosted checkbox 
        /// </summary> 
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            // A new delegate removes the earlier one because delegates compare equal on target and
            // method.
            HostedCheckBox.CheckedChanged -= new EventHandler(CheckChanged);
        }

        /// <summary> 
        /// called when checkbox changes 
        /// </summary> 
        public void CheckChanged(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                // The sender passed on is the hosted CheckBox, not this item.
                CheckedChanged(sender, e);
            }
        }

        /// <summary> 
        /// Exposes CheckBox.Checked 
        /// </summary> 
        public bool Checked
        {
            get
            {
                return HostedCheckBox.Checked;
            }
            set
            {
                HostedCheckBox.Checked = value;
            }
        }

        /// <summary> 
        /// Exposes the Text property 
        /// </summary> 
        public override string Text
        {
            get
            {
                return HostedCheckBox.Text;
            }

            set
            {
                HostedCheckBox.Text = value;
            }
        }

        /// <summary> 
        /// Fires when Checked status changes. 
        /// </summary> 
        public event System.EventHandler CheckedChanged;
    }
}
