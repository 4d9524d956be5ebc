using System.ComponentModel;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// Raised when a pairing ends; e.Error is null when the device was paired.
    /// </summary>
    public delegate void OnBluetoothAuthenticateCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e);
}
