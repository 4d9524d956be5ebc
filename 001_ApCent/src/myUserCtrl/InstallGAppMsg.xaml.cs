/*
 * Code-behind for a user control whose only logic is loading its markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ApCent.myUserCtrl
{
    /// <summary>
    /// Interaction logic for InstallGAppMsg.xaml
    /// </summary>
    public partial class InstallGAppMsg : UserControl
    {
        public InstallGAppMsg()
        {
            // Builds the elements declared in the XAML; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
