using System;

namespace Norrano.ControlHelper
{
    public class BusyIndicatorChangedEventArgs : EventArgs
    {
        public bool BusyStatus { get; set; }
    }
}
