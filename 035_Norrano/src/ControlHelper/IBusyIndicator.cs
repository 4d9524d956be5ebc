/*
 * Contract for a busy state: a read-write status flag plus events for when busy begins and when it
 * stops.
 */
namespace Norrano.ControlHelper
{
    public delegate void BusyIndicatorChangedEventHandler(object sender, BusyIndicatorChangedEventArgs e);

    public interface IBusyIndicator
    {
        event BusyIndicatorChangedEventHandler BusyBegin;

        event BusyIndicatorChangedEventHandler BusyStop;

        bool BusyStatus
        { get; set; }
    }
}
