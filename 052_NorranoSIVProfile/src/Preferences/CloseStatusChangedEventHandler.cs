/*
 * Declares the callback signature for close-status change events: sender plus event data.
 */
namespace Norrano.SIV.Profile.Preferences
{
    public delegate void CloseStatusChangedEventHandler(
        object sender,
        CloseStatusChangedEventArgs e);
}
