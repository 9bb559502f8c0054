// Stand-in for CustomTextBox of the outside CustomDSControls library. The callers use only what a
// TextBox has, so it is a TextBox.
using System.Windows.Forms;

namespace CustomDSControls
{
    public class CustomTextBox : TextBox
    {
    }
}
