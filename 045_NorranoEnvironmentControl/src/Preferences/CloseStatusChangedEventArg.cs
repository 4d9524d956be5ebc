/*
 * Event data holding one flag for the new close status.
 */
using System;

namespace Norrano.EnvironmentControl.Preferences
{
    public class CloseStatusChangedEventArg : EventArgs
    {
        public bool bCloseStatus
        {
            get;
            set;
        }
    }
}
