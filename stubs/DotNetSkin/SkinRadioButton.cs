// Stand-in for the outside DotNetSkin library (DotNetSkin.SkinControls): its skinned radio
// button. The callers use only what a RadioButton has, so it is a RadioButton in the system look.
using System.Windows.Forms;

namespace DotNetSkin.SkinControls
{
    public class SkinRadioButton : RadioButton
    {
    }
}
