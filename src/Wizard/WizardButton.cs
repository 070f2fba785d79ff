/*
 * Bit flags for wizard buttons, combinable, e.g. Back | Next = 3.
 */
using System;

namespace Talnonex.Wizard
{
    [Flags]
    public enum WizardButton : int
    {
        Back = 1,
        Next = 2,
        Finish = 4,
        DisabledFinish = 8,
    }
}
