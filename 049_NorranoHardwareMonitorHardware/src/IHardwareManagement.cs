/*
 * Contract for one device's stored monitor state: a registry location, an exist flag, and a
 * use-flag value whose changes are raised through UseFlagChanged. It also covers lists of
 * monitored data that are written and read back. RegMotherboardManagement implements it for the
 * motherboard, where the single-reading and reading-list Write overloads both convert to the
 * HardwareMonitoredData list form before storing.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.HardwareMonitor.Hardware
{
    public interface IHardwareManagement
    {
        event EventHandler<HardwareMonitorUseFlagChangedEventArgs> UseFlagChanged;

        #region Property

        String ProductName { get; }
        RegistryHive BaseKey { get; }
        String Subkey { get; }

        #endregion

        #region "Exist Flag"

        Boolean WriteExist(Boolean bExist);
        Boolean IsExist();

        #endregion

        #region "Value"

        Boolean WriteUseFlag(HardwareMonitorUseFlags newUseFlag);
        void ReadUseFlag(out HardwareMonitorUseFlags pCurrentUseFlag);

        #endregion

        #region Data

        Boolean Write(TemperatureSensorData newTemperatureSensorData);
        Boolean Write(List<TemperatureSensorData> newTemperatureSensorDatas);
        Boolean Write(List<HardwareMonitoredData> newTemperatureSensorDatas);
        Boolean Read(ref List<HardwareMonitoredData> pCurrentTemperatureSensorDatas);

        #endregion
    }
}
