// Stand-in for MahApps.Metro 1.x (not served by the registries here): accents, application themes
// and ThemeManager, as far as the Norrano WPF parts use them. Each accent and theme carries a small
// resource dictionary of its own colours; ChangeAppStyle swaps them in a resource dictionary.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, Color accentColor)
        {
            Name = name;
            Resources = new ResourceDictionary();
            Resources["AccentColor"] = accentColor;
            Resources["AccentColorBrush"] = new SolidColorBrush(accentColor);
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    public class AppTheme
    {
        public AppTheme(string name, Color whiteColor, Color blackColor)
        {
            Name = name;
            Resources = new ResourceDictionary();
            Resources["WhiteColor"] = whiteColor;
            Resources["BlackColor"] = blackColor;
            Resources["WhiteColorBrush"] = new SolidColorBrush(whiteColor);
            Resources["BlackColorBrush"] = new SolidColorBrush(blackColor);
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> s_accents = new List<Accent>
        {
            new Accent("Red", Color.FromRgb(0xE5, 0x14, 0x00)),
            new Accent("Green", Color.FromRgb(0x60, 0xA9, 0x17)),
            new Accent("Blue", Color.FromRgb(0x11, 0x9E, 0xDA)),
            new Accent("Orange", Color.FromRgb(0xFA, 0x68, 0x00)),
        };

        private static readonly List<AppTheme> s_appThemes = new List<AppTheme>
        {
            new AppTheme("BaseLight", Colors.White, Colors.Black),
            new AppTheme("BaseDark", Color.FromRgb(0x25, 0x25, 0x25), Colors.White),
        };

        public static IEnumerable<Accent> Accents
        {
            get { return s_accents; }
        }

        public static Accent GetAccent(string accentName)
        {
            return s_accents.FirstOrDefault(a => string.Equals(a.Name, accentName, StringComparison.OrdinalIgnoreCase));
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            return s_appThemes.FirstOrDefault(t => string.Equals(t.Name, appThemeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Replaces any accent and theme merged into resources before with the given ones.
        /// </summary>
        public static void ChangeAppStyle(ResourceDictionary resources, Accent newAccent, AppTheme newTheme)
        {
            if (resources == null) throw new ArgumentNullException("resources");
            if (newAccent == null) throw new ArgumentNullException("newAccent");
            if (newTheme == null) throw new ArgumentNullException("newTheme");

            foreach (ResourceDictionary old in resources.MergedDictionaries
                         .Where(d => s_accents.Any(a => a.Resources == d) || s_appThemes.Any(t => t.Resources == d))
                         .ToList())
            {
                resources.MergedDictionaries.Remove(old);
            }

            resources.MergedDictionaries.Add(newTheme.Resources);
            resources.MergedDictionaries.Add(newAccent.Resources);
        }
    }
}
