// Stand-in for the outside GradientTabControl library: its tab control with gradient-painted
// tabs. The callers use only what a TabControl has, so it is a TabControl in the system look.
using System.Windows.Forms;

namespace GradientTabControl
{
    public class GradientTab : TabControl
    {
    }
}
