using System;
using System.Linq;
using System.Windows;

namespace Norrano.Resources.AutoGreen
{
    /// <summary>
    /// Auto Green's own resources for an accent colour (Blue, Orange, Green, Red):
    /// /Norrano.AutoGreen.UserControls;component/Themes/&lt;accent&gt;.xaml, merged into a control's
    /// resources in place of the accent merged before.
    /// </summary>
    public static class ResourcesManager
    {
        private const string STR_RESOURCE_FOLDER = "/Norrano.AutoGreen.UserControls;component/Themes/";
        private static readonly string[] s_accentNames = { "Blue", "Orange", "Green", "Red" };

        public static void ApplyResource(FrameworkElement element, string accentName)
        {
            foreach (ResourceDictionary old in element.Resources.MergedDictionaries
                         .Where(d => d.Source != null && s_accentNames.Any(a => d.Source.OriginalString.Equals(STR_RESOURCE_FOLDER + a + ".xaml", StringComparison.OrdinalIgnoreCase)))
                         .ToList())
            {
                element.Resources.MergedDictionaries.Remove(old);
            }

            element.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(STR_RESOURCE_FOLDER + accentName + ".xaml", UriKind.Relative)
            });
        }
    }
}
