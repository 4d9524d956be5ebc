// Stand-in for MahApps.Metro 1.x (not served by the registries here): the on/off switch, a
// ToggleButton raising Click, Checked and Unchecked as the Norrano parts handle them.
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    public class ToggleSwitch : ToggleButton
    {
    }
}
