using System;

namespace Norrano.ControlHelper
{
    public class MessageDialogEventArgs : EventArgs
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
