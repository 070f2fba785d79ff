/*
 * Declares the button-press callback signature: a sender plus plain EventArgs.
 */
using System;

namespace Talnonex.GridView
{
    public delegate void ButtonPressed(object sender, EventArgs e);
}
