using System.Windows.Forms;

namespace Talnonex.Wizard
{
    /// <summary>
    /// A page of a wizard; the library's wizard pages derive from it.
    /// </summary>
    public class WizardPage : UserControl
    {
    }
}
