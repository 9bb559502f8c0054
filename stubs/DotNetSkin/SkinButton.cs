// Stand-in for the outside DotNetSkin library (DotNetSkin.SkinControls): its skinned button.
// The callers use only what a Button has, so it is a Button in the system look.
using System.Windows.Forms;

namespace DotNetSkin.SkinControls
{
    public class SkinButton : Button
    {
    }
}
