// Stand-in for MahApps.Metro 1.x (not served by the registries here): the window that hosts the
// message dialogs.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
