using System.Collections.Generic;
using System.ComponentModel;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// Lists the Bluetooth devices (BluetoothControl.Init) on a background thread; DiscoveryCompleted
    /// is raised on the caller's thread, after which DongleExist and GetRemoteDeviceInfos tell the
    /// result. A Discovery while one runs is ignored.
    /// </summary>
    public class BluetoothDiscoveryBackgroundWorker
    {
        private readonly BackgroundWorker m_worker = new BackgroundWorker();
        private readonly List<BluetoothDeviceInfo> m_deviceInfos = new List<BluetoothDeviceInfo>();

        public BluetoothDiscoveryBackgroundWorker()
        {
            m_worker.DoWork += OnDoWork;
            m_worker.RunWorkerCompleted += OnRunWorkerCompleted;
        }

        public event RunWorkerCompletedEventHandler DiscoveryCompleted;

        public bool DongleExist { get; private set; }

        public void Discovery(uint timeoutMultiplier)
        {
            if (m_worker.IsBusy)
            {
                return;
            }

            m_worker.RunWorkerAsync(timeoutMultiplier);
        }

        public void GetRemoteDeviceInfos(ref List<BluetoothDeviceInfo> pDeviceInfos)
        {
            if (pDeviceInfos == null)
            {
                pDeviceInfos = new List<BluetoothDeviceInfo>();
            }

            pDeviceInfos.Clear();
            pDeviceInfos.AddRange(m_deviceInfos);
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            BluetoothControl bluetoothControl = new BluetoothControl();
            bluetoothControl.TimeoutMultiplier = (uint)e.Argument;
            bluetoothControl.Init();

            List<BluetoothDeviceInfo> deviceInfos = new List<BluetoothDeviceInfo>();
            bluetoothControl.GetDeviceInfos(ref deviceInfos);
            e.Result = new KeyValuePair<bool, List<BluetoothDeviceInfo>>(bluetoothControl.DongleExist, deviceInfos);
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_deviceInfos.Clear();
            DongleExist = false;

            if (e.Error == null && !e.Cancelled)
            {
                KeyValuePair<bool, List<BluetoothDeviceInfo>> result = (KeyValuePair<bool, List<BluetoothDeviceInfo>>)e.Result;
                DongleExist = result.Key;
                m_deviceInfos.AddRange(result.Value);
            }

            DiscoveryCompleted?.Invoke(this, e);
        }
    }
}
