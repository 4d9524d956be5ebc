// Stand-in for MahApps.Metro 1.x (not served by the registries here): the message dialog's
// button layouts, settings and answers, and DialogManager.ShowModalMessageExternal, which here
// shows a plain modal window over the MetroWindow with the buttons the layout names.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1,
        AffirmativeAndNegativeAndSingleAuxiliary = 2,
        AffirmativeAndNegativeAndDoubleAuxiliary = 3
    }

    public enum MessageDialogResult
    {
        Negative = 0,
        Affirmative = 1,
        FirstAuxiliary,
        SecondAuxiliary
    }

    public enum MetroDialogColorScheme
    {
        Theme = 0,
        Accented = 1,
        Inverted = 2
    }

    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            ColorScheme = MetroDialogColorScheme.Theme;
        }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public string FirstAuxiliaryButtonText { get; set; }

        public string SecondAuxiliaryButtonText { get; set; }

        public MetroDialogColorScheme ColorScheme { get; set; }
    }

    public static class DialogManager
    {
        /// <summary>
        /// Shows the message modally over the window and returns the button pressed; closing the
        /// dialog without a button gives Negative.
        /// </summary>
        public static MessageDialogResult ShowModalMessageExternal(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            settings = settings ?? new MetroDialogSettings();
            MessageDialogResult result = MessageDialogResult.Negative;

            Window dialog = new Window
            {
                Title = title,
                Owner = window,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            AddButton(buttons, dialog, settings.AffirmativeButtonText, MessageDialogResult.Affirmative, r => result = r);
            if (style != MessageDialogStyle.Affirmative)
            {
                AddButton(buttons, dialog, settings.NegativeButtonText, MessageDialogResult.Negative, r => result = r);
            }
            if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary || style == MessageDialogStyle.AffirmativeAndNegativeAndDoubleAuxiliary)
            {
                AddButton(buttons, dialog, settings.FirstAuxiliaryButtonText, MessageDialogResult.FirstAuxiliary, r => result = r);
            }
            if (style == MessageDialogStyle.AffirmativeAndNegativeAndDoubleAuxiliary)
            {
                AddButton(buttons, dialog, settings.SecondAuxiliaryButtonText, MessageDialogResult.SecondAuxiliary, r => result = r);
            }

            StackPanel content = new StackPanel { Margin = new Thickness(12) };
            content.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Margin = new Thickness(0, 0, 0, 12) });
            content.Children.Add(buttons);
            dialog.Content = content;

            dialog.ShowDialog();
            return result;
        }

        private static void AddButton(Panel buttons, Window dialog, string text, MessageDialogResult answer, System.Action<MessageDialogResult> setResult)
        {
            Button button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
            button.Click += (sender, e) =>
            {
                setResult(answer);
                dialog.Close();
            };
            buttons.Children.Add(button);
        }
    }
}
