using System;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// Tells the monitor process whether the Auto Green control panel is open (shown): the DWORD
    /// "ControlPanelRunning" of HKLM\SOFTWARE\Norrano\AutoGreen. Disposing clears it.
    /// </summary>
    public class ControlPanelStatus : IDisposable
    {
        private const string STR_REG_PROJECT_NAME = "AutoGreen";
        private const string REG_VALUE_RUNNING = "ControlPanelRunning";

        public void EnableRunningFlag(bool bRunning)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryNorranoKeyPath.Get(STR_REG_PROJECT_NAME, true)))
            {
                key.SetValue(REG_VALUE_RUNNING, bRunning ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        public void Dispose()
        {
            EnableRunningFlag(false);
        }
    }
}
