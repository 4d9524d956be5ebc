using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using dmLib;

namespace ApCent.myUserCtrl
{
    /// <summary>Picture-and-caption button shared by the three kinds of launcher buttons.</summary>
    public abstract class LaunchBtnBase : UserControl
    {
        protected readonly Image picture = new Image { Stretch = Stretch.Uniform };
        protected readonly TextBlock caption = new TextBlock
        {
            TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap,
            TextTrimming = TextTrimming.CharacterEllipsis, MaxHeight = 32, Margin = new Thickness(2, 2, 2, 0)
        };

        protected LaunchBtnBase()
        {
            Width = 90;
            Height = 90;
            picture.Width = 48;
            picture.Height = 48;
            StackPanel sp = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            sp.Children.Add(picture);
            sp.Children.Add(caption);
            Content = new Border { Background = Brushes.Transparent, Child = sp };
        }

        /// <summary>A picture from a file path or a pack URI; null when it can't be loaded.</summary>
        protected static ImageSource LoadPicture(string pathOrUri)
        {
            if (string.IsNullOrEmpty(pathOrUri))
            {
                return null;
            }
            try
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(pathOrUri, UriKind.RelativeOrAbsolute);
                bi.EndInit();
                return bi;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>An installed Norrano app on the APP page; the mouse-up handler of the page starts ExePath.</summary>
    public class AppBtn : LaunchBtnBase
    {
        private readonly ImageSource norPic, onPic;
        private bool disabled;

        public AppBtn(int apIndex, string apName, int apNum, string version, string exePath,
                      string btnNor, string btnOn, string resideAp)
        {
            ap_index = apIndex;
            ApNum = apNum;
            ExePath = exePath;
            Version = version;
            ResideAp = resideAp;
            Name = "AppBtn_" + apIndex;
            caption.Text = apName;
            norPic = LoadPicture(btnNor);
            onPic = LoadPicture(btnOn) ?? norPic;
            picture.Source = norPic;
            MouseEnter += (s, e) => { if (!disabled) picture.Source = onPic; };
            MouseLeave += (s, e) => { picture.Source = norPic; };
        }

        public int ap_index { get; private set; }
        public int ApNum { get; private set; }
        public string ExePath { get; private set; }
        public string Version { get; private set; }
        public string ResideAp { get; private set; }

        public string ToolTipText
        {
            get { return ToolTip as string; }
            set { ToolTip = value; }
        }

        public bool bDisable
        {
            get { return disabled; }
            set { disabled = value; Opacity = value ? 0.4 : 1.0; }
        }
    }

    /// <summary>
    /// A Windows setting on the APP page (from ws.xml). Its caption is the language string langid
    /// (the name when there is none); Launch runs cmd through rundll32 when use_rundll says so,
    /// runs it directly when it names an .exe, else hands it to control.exe.
    /// </summary>
    public class WSetBtn : LaunchBtnBase
    {
        private static int count;
        private readonly string settingName, langId, cmd, useRundll;

        public WSetBtn(string name, string langid, string png, string command, string use_rundll)
        {
            settingName = name;
            langId = langid;
            cmd = command ?? "";
            useRundll = use_rundll ?? "";
            Name = "WSetBtn_" + (count++);
            string file = string.IsNullOrEmpty(png) ? null : Path.Combine(GVar.CurrentPath, png);
            picture.Source = file != null && File.Exists(file) ? LoadPicture(file)
                           : LoadPicture("pack://application:,,,/Images/" + png);
            ChangeLanguage();
        }

        public void ChangeLanguage()
        {
            int id;
            caption.Text = int.TryParse(langId, out id) ? App.GetMultiLangStr(id, settingName) : settingName;
            ToolTip = caption.Text;
        }

        public void Launch()
        {
            string flag = useRundll.Trim().ToLower();
            if (flag == "1" || flag == "true" || flag == "yes" || flag == "y")
            {
                App.LaunchApp(App.rundll32, cmd);
                return;
            }
            string c = cmd.Trim();
            int exeEnd = c.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (exeEnd > 0)
            {
                string exe = c.Substring(0, exeEnd + 4).Trim('"');
                string args = c.Substring(exeEnd + 4).TrimStart('"').Trim();
                if (!Path.IsPathRooted(exe))
                {
                    exe = Path.Combine(Environment.SystemDirectory, exe);
                }
                App.LaunchApp(exe, args);
                return;
            }
            App.LaunchApp(App.ctrlExe, c);
        }
    }

    /// <summary>
    /// An installed third-party program on the APP page. Launch starts Cmd, or for a folder
    /// program (bOpenFolder) opens its folder in the user's profile (e.g. "Google Drive") when
    /// there is one.
    /// </summary>
    public class ThirPartBtn : LaunchBtnBase
    {
        private static int count;
        private readonly bool openFolder;
        private readonly string programName, cmd;

        public ThirPartBtn(bool bOpenFolder, string name, string command, ImageSource img)
        {
            openFolder = bOpenFolder;
            programName = name;
            cmd = command;
            Name = "ThirPartBtn_" + (count++);
            caption.Text = name;
            ToolTip = name;
            picture.Source = img;
        }

        public void Launch()
        {
            if (openFolder)
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), programName);
                if (Directory.Exists(folder))
                {
                    App.LaunchApp("explorer.exe", "\"" + folder + "\"");
                    return;
                }
            }
            App.LaunchApp(cmd, "");
        }
    }
}
