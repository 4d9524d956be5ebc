/*
 * Translates a WPF MessageBoxButton choice into MahApps.Metro message dialog settings, then
 * translates the dialog's answer back into a MessageBoxResult. A caller first uses
 * ToDialogSettings to get the dialog style and captions, shows the dialog, and then passes the
 * same MessageBoxButton and the returned MessageDialogResult to ToDialogResult. Both methods rely
 * on one shared button layout: the affirmative button is OK or Yes, the negative button is Cancel
 * or No, and the first auxiliary button is Cancel in the three-button case.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

namespace Norrano.MetroControls
{
    internal static class MetroMessageDialogConverter
    {
        public static void ToDialogSettings(MessageBoxButton buttonToDisplay, out MessageDialogStyle pNewMessageDialogStyle, out MetroDialogSettings pNewMetroDialogSettings)
        {
            pNewMessageDialogStyle = MessageDialogStyle.Affirmative;
            pNewMetroDialogSettings = new MetroDialogSettings();
            // The accented colour scheme is set before the switch, so it applies to every button
            // set, including unlisted values.
            pNewMetroDialogSettings.ColorScheme = MetroDialogColorScheme.Accented;
            switch (buttonToDisplay)
            {
                case MessageBoxButton.OKCancel:
                {
                    pNewMessageDialogStyle = MessageDialogStyle.AffirmativeAndNegative;
                    pNewMetroDialogSettings.AffirmativeButtonText = "Ok";
                    pNewMetroDialogSettings.NegativeButtonText = "Cancel";
                    break;
                }

                case MessageBoxButton.YesNo:
                {
                    pNewMessageDialogStyle = MessageDialogStyle.AffirmativeAndNegative;
                    pNewMetroDialogSettings.AffirmativeButtonText = "Yes";
                    pNewMetroDialogSettings.NegativeButtonText = "No";
                    break;
                }

                case MessageBoxButton.YesNoCancel:
                {
                    // Cancel sits on the first auxiliary button, and ToDialogResult maps
                    // FirstAuxiliary back to Cancel; moving it to another button would break that
                    // mapping.
                    pNewMessageDialogStyle = MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary;
                    pNewMetroDialogSettings.AffirmativeButtonText = "Yes";
                    pNewMetroDialogSettings.NegativeButtonText = "No";
                    pNewMetroDialogSettings.FirstAuxiliaryButtonText = "Cancel";
                    break;
                }

                case MessageBoxButton.OK:
                // OK and any unlisted MessageBoxButton value both fall here and get a single "Ok"
                // button.
                default:
                {
                    pNewMessageDialogStyle = MessageDialogStyle.Affirmative;
                    pNewMetroDialogSettings.AffirmativeButtonText = "Ok";
                    break;
                }
            }
        }

        public static MessageBoxResult ToDialogResult(MessageBoxButton buttonToDisplay, MessageDialogResult dialogResult)
        {
            var output = MessageBoxResult.None;

            // Each branch overwrites the None default, so the result depends on the button set
            // first and on the pressed button second.
            switch (buttonToDisplay)
            {
                case MessageBoxButton.OKCancel:
                {
                    // Only Affirmative means OK; every other result, whatever the dialog returned,
                    // becomes Cancel.
                    if (dialogResult == MessageDialogResult.Affirmative)
                    {
                        output = MessageBoxResult.OK;
                    }
                    else
                    {
                        output = MessageBoxResult.Cancel;
                    }

                    break;
                }

                case MessageBoxButton.YesNo:
                {
                    // As with OKCancel, any result other than Affirmative is read as No.
                    if (dialogResult == MessageDialogResult.Affirmative)
                    {
                        output = MessageBoxResult.Yes;
                    }
                    else
                    {
                        output = MessageBoxResult.No;
                    }

                    break;
                }

                case MessageBoxButton.YesNoCancel:
                {
                    switch (dialogResult)
                    {
                        case MessageDialogResult.Affirmative:
                            output = MessageBoxResult.Yes;
                            break;

                        case MessageDialogResult.Negative:
                            output = MessageBoxResult.No;
                            break;

                        case MessageDialogResult.FirstAuxiliary:
                        // FirstAuxiliary and every other unexpected result map to Cancel, so a
                        // three-button dialog never yields None.
                        default:
                            output = MessageBoxResult.Cancel;
                            break;
                    }

                    break;
                }

                case MessageBoxButton.OK:
                // With a single button, the result is OK no matter what the dialog reported.
                default:
                {
                    output = MessageBoxResult.OK;
                    break;
                }
            }

            return output;
        }
    }
}
