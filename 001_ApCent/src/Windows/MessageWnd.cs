using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ApCent
{
    /// <summary>The program's message box: an icon, the text and an OK button (DialogResult true).</summary>
    public class MessageWnd : Window
    {
        public MessageWnd(IconType icon, string msg, BtnType btn)
        {
            Title = "APP Center";
            SizeToContent = SizeToContent.WidthAndHeight;
            MaxWidth = 480;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            string mark;
            Brush color;
            switch (icon)
            {
                case IconType.ERR:
                    mark = "\u2716"; color = Brushes.Red; break;
                case IconType.WARNING:
                    mark = "\u26A0"; color = Brushes.Orange; break;
                default:
                    mark = "\u2139"; color = Brushes.SteelBlue; break;
            }

            DockPanel root = new DockPanel { Margin = new Thickness(16) };
            Button ok = new Button
            {
                Content = (Application.Current as App) != null ? (Application.Current as App).tx_OK : "OK",
                MinWidth = 80,
                IsDefault = true,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 12, 0, 0)
            };
            ok.Click += (s, e) => { DialogResult = true; };
            DockPanel.SetDock(ok, Dock.Bottom);
            root.Children.Add(ok);

            TextBlock sign = new TextBlock { Text = mark, FontSize = 28, Foreground = color, Margin = new Thickness(0, 0, 12, 0) };
            DockPanel.SetDock(sign, Dock.Left);
            root.Children.Add(sign);
            root.Children.Add(new TextBlock { Text = msg, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center });
            Content = root;
        }
    }
}
