using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;

namespace Norrano.MetroControls
{
    /// <summary>
    /// A message box in the styled dialog of the application's MetroWindow: the active one, else
    /// the main window. Without a MetroWindow it falls back to the standard message box.
    /// </summary>
    public static class MetroMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            MessageBoxButton button = MessageBoxButton.OK;
            MetroWindow owner = null;

            if (Application.Current != null)
            {
                owner = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(w => w.IsActive)
                        ?? Application.Current.MainWindow as MetroWindow;
            }

            if (owner == null)
            {
                return MessageBox.Show(messageBoxText, caption, button);
            }

            MessageDialogStyle style;
            MetroDialogSettings settings;
            MetroMessageDialogConverter.ToDialogSettings(button, out style, out settings);

            MessageDialogResult answer = owner.ShowModalMessageExternal(caption, messageBoxText, style, settings);
            return MetroMessageDialogConverter.ToDialogResult(button, answer);
        }
    }
}
