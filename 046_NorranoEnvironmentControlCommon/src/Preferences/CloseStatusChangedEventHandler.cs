/*
 * Signature for handlers of close-status changes, given the sender and
 * CloseStatusChangedEventArgs.
 */
namespace Norrano.EnvironmentControl.Common.Preferences
{
    public delegate void CloseStatusChangedEventHandler(object sender, CloseStatusChangedEventArgs e);
}
