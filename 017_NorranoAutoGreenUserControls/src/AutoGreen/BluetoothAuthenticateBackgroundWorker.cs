using System.ComponentModel;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// Pairs one device (BluetoothControl.Authenticate) on a background thread and raises
    /// AuthenticateCompleted on the caller's thread; its Error tells why the pairing failed.
    /// </summary>
    public class BluetoothAuthenticateBackgroundWorker
    {
        private readonly BluetoothControl m_bluetoothControl;
        private readonly BackgroundWorker m_worker = new BackgroundWorker();

        public BluetoothAuthenticateBackgroundWorker(BluetoothControl bluetoothControl)
        {
            m_bluetoothControl = bluetoothControl;
            m_worker.DoWork += (sender, e) => m_bluetoothControl.Authenticate((BluetoothDeviceInfo)e.Argument);
            m_worker.RunWorkerCompleted += (sender, e) => AuthenticateCompleted?.Invoke(this, e);
        }

        public event OnBluetoothAuthenticateCompletedEventHandler AuthenticateCompleted;

        public void AuthenticateDevice(BluetoothDeviceInfo deviceInfo)
        {
            m_worker.RunWorkerAsync(deviceInfo);
        }
    }
}
