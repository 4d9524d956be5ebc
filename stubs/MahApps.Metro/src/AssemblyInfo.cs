// Stand-in for MahApps.Metro 1.x (not served by the registries here): the XAML namespace the
// Norrano WPF parts map to MahApps.Metro.Controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "Controls")]
