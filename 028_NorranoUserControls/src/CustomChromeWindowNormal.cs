using System.Windows;
using System.Windows.Input;

namespace Norrano.UserControls
{
    /// <summary>
    /// Base of the library's dialogs: a fixed-size window without the system chrome, moved by
    /// dragging anywhere on it.
    /// </summary>
    public class CustomChromeWindowNormal : Window
    {
        public CustomChromeWindowNormal()
        {
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
