using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.Preferences;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Base of the fan speed managers of each controller generation (ControlFanSpeed1st/2nd/3rd
    /// GenerationManagement): the state they share and the members each one overrides.
    /// </summary>
    public abstract class ControlFanSpeedManagementBase : IDisposable
    {
        /// <summary>
        /// Serializes profile and register work of one manager.
        /// </summary>
        protected object m_smartFanLock;

        /// <summary>
        /// Whether a fan calibration is running; register writes wait while it is enabled.
        /// </summary>
        protected SmartGuardianFanControlCalibrationStatus m_fanControlCalibrationStatus;

        /// <summary>
        /// Temperature input titles by input index.
        /// </summary>
        protected Dictionary<int, string> m_temperatureTitleTable;

        /// <summary>
        /// The application's requests (CPU OPT fan always at full speed, custom fan level).
        /// </summary>
        protected AppClientRequest m_appClientRequestManager;

        protected ControlFanSpeedManagementBase()
        {
            m_smartFanLock = new object();
            m_fanControlCalibrationStatus = null;
            m_temperatureTitleTable = null;
            m_appClientRequestManager = null;
        }

        public bool IsSupported { get; protected set; }

        public bool IsDisposed { get; protected set; }

        public int FanControlCount { get; protected set; }

        public FanControlGenerations SmartFanControlGeneration { get; protected set; }

        /// <summary>
        /// Where new custom profiles come from: the Super I/O's current settings or the
        /// application's own curves.
        /// </summary>
        public CreateCustomProfileSourceTypes CustomProfileSource { get; set; }

        public abstract bool Initialize(HardwareMonitoredDataCollection hardwareMonitoredDatas);

        public abstract void Reset();

        public abstract bool IsAnySoftwareOperationMode();

        public abstract void Setup(HardwareMonitoredDataCollection hardwareMonitoredDatas);

        public abstract bool IsWrite2NVRAMSupported();

        public abstract bool GetTitle(ref List<string> pCurrentFanControlTitleTable);

        public abstract void GetLog(out string pNewDebugText);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }

        /// <summary>
        /// The fan level the user chose for the custom profiles, as the application stored it
        /// (SmartFanCustomLevel; Standard when nothing is stored).
        /// </summary>
        protected void RetrieveSmartFanCustomLevel(out SmartFanLevels pSmartFanLevel)
        {
            uint level = 0;

            if (m_appClientRequestManager == null)
            {
                m_appClientRequestManager = new AppClientRequest();
            }

            m_appClientRequestManager.ReadSmartFanCustomLevel(out level);
            pSmartFanLevel = (SmartFanLevels)level;
        }
    }
}
