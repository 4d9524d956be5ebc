/*
 * Declares the contract for reading and writing auto fan stop settings. It exposes header,
 * tachometer and temperature-input counts, a support flag and a group number. It also offers
 * list-based read and write of AutoFanStopConfig entries and a separate polling time.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    #region AutoFanStop

    // v01.00.02

    /// <summary>
    /// IAutoFanStopManagement interface
    /// </summary>
    public interface IAutoFanStopManagement
    {


        #region Common Information

        int FanControlCount { get; }

        int FanTachometerInputCount { get; }

        int TemperatureInputCount { get; }

        // IsSupported
        bool IsSupported { get; }

        // Main Version And Sub Version
        ulong GroupNumber { get; }


        #endregion


        #region 02.ZERO-RPM-MODE FAN CONTROL STOP SETTINGS

        #region 02.01.Zero-RPM-Mode Fan Stop Settings - Reset

        /// <summary>
        /// The list is passed by ref, so an implementation may fill the caller's list or replace it
        /// with a new one.
        /// </summary>
        bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs);

        bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs);

        bool ReadPollingTime(out int pCurrentPollingTime);

        bool WritePollingTime(int newPollingTime);

        #endregion
        #endregion
    }

    #endregion
}
