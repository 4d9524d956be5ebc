using Norrano.GraphicsCard.Language;
using Norrano.GraphicsCard.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.GraphicsCard.AMD
{
    /// <summary>
    /// A wrapper class of AMD Display Library supporting Radeon hardware.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public class AmdRadeonGpu : GraphicsHardware, IDisposable
    {
        /// <summary>
        /// Assigned in the constructor. GetTitle reaches it only on an instance whose construction
        /// completed.
        /// </summary>
        private AmdLanduageProvider m_languageProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdRadeonGpu"/> class.
        /// </summary>
        /// <param name="name">Name of the display device.</param>
        /// <param name="adapterIndex">An index to ADL adapter info list found on current system.</param>
        /// <param name="busNumber">A integer value indicating the device bus number.</param>
        /// <param name="deviceNumber">A integer value indicating the device number attached to the bus.</param>
        /// <param name="functionNumber">A integer value indicating the operation of the device.</param>
        public AmdRadeonGpu(string name, int adapterIndex, int busNumber, int deviceNumber, int functionNumber)
            : base(name, adapterIndex, busNumber, deviceNumber, functionNumber)
        {
            int status = 0;
            int adapterID = 0;
            string displayName = string.Empty;
            int displayType = 0;
            int displayOutputType = 0;
            int displayConnector = 0;
            bool masterAdapter = false;
            bool supportedCrossfireX = false;
            bool enabledCrossfireX = false;
            bool supportedOverdrive = false;
            bool enabledOverdrive = false;
            int version = 0;

            this.Vendor = GraphicsHardwareVendor.ATI;
            this.Supported = true;
            // Every clock conversion in this class passes Precision to ConvertNumeric, both when
            // reading and when writing. It has to be set before any clock value is read or
            // written.
            this.Precision = 100;
            this.AdapterID = 0;
            this.DisplayName = displayName;
            this.DisplayType = displayType;
            this.DisplayOutputType = displayOutputType;
            this.DisplayConnector = displayConnector;
            this.CrossfireXMasterAdapter = masterAdapter;
            this.CrossfireXSupported = supportedCrossfireX;
            this.CrossfireXEnabled = enabledCrossfireX;
            this.OverdriveSupported = supportedOverdrive;
            this.OverdriveEnabled = enabledOverdrive;
            this.OverdriveVersion = version;

            // The defaults above are already in place. Each query that does not return ADL_OK just
            // leaves its properties at those defaults instead of failing construction. Only an
            // exception ends construction.
            try
            {
                // The language provider is created inside the try, so a failure here is also
                // caught, marks the instance unsupported and is rethrown.
                m_languageProvider = new AmdLanduageProvider();

                status = ADL.ADL_Adapter_ID_Get(adapterIndex, out adapterID);
                if (status == ADL.ADL_OK)
                {
                    this.AdapterID = adapterID;
                }

                // RetrieveDisplayInfo resets its outputs to empty and zero, then fills them from
                // the first mapped display that belongs to this adapter.
                status = this.RetrieveDisplayInfo(ref displayName, ref displayType, ref displayOutputType, ref displayConnector);
                if (status == ADL.ADL_OK)
                {
                    this.DisplayName = displayName;
                    this.DisplayType = displayType;
                    this.DisplayOutputType = displayOutputType;
                    this.DisplayConnector = displayConnector;
                }

                // The status is not checked. RetrieveCrossfireCaps sets its three outputs to false
                // before its first driver call, so any failure stores false in all three
                // properties.
                this.RetrieveCrossfireCaps(
                    out masterAdapter,
                    out supportedCrossfireX,
                    out enabledCrossfireX);
                this.CrossfireXMasterAdapter = masterAdapter;
                this.CrossfireXSupported = supportedCrossfireX;
                this.CrossfireXEnabled = enabledCrossfireX;

                // OverdriveVersion stays 0 when this query fails. Every version switch below sends
                // any value other than 6, including 0, to the Overdrive5 calls.
                status = this.RetrieveOverdriveCaps(out supportedOverdrive, out enabledOverdrive, out version);
                if (status == ADL.ADL_OK)
                {
                    this.OverdriveSupported = supportedOverdrive;
                    this.OverdriveEnabled = enabledOverdrive;
                    this.OverdriveVersion = version;
                }

                uint deviceVendorId = 0;
                uint subSystemId = 0;
                uint revisionId = 0;
                uint extendedDeviceId = 0;
                // The return value is not inspected. The four out values are stored exactly as
                // they come back.
                this.RetrieveDeviceVendorId(
                  busNumber,
                  deviceNumber,
                  functionNumber,
                  out deviceVendorId,
                  out subSystemId,
                  out revisionId,
                  out extendedDeviceId);
                this.DeviceVendorId = deviceVendorId;
                this.SubSystemId = subSystemId;
                this.RevisionId = revisionId;
                this.ExtDeviceId = extendedDeviceId;
            }
            catch
            {
                // Any exception from the steps above marks the instance unsupported and is then
                // rethrown unchanged, so construction still fails with the original exception.
                this.Supported = false;
                throw;
            }
        }

        /// <summary>
        /// Gets the ADL adapter index.
        /// </summary>
        /// <value>The ADL adapter index.</value>
        public int AdapterID { get; protected set; }

        /// <summary>
        /// Gets the fixed point precision needs to be performed by various clock
        /// setting.
        /// </summary>
        /// <value>The value of fixed point precision.</value>
        public float Precision { get; protected set; }

        /// <summary>
        /// Gets the name of the graphics display.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; protected set; }

        /// <summary>
        /// Gets the type of the current graphics display device.
        /// </summary>
        /// <value>The type of the display.</value>
        public int DisplayType { get; protected set; }

        /// <summary>
        /// Gets a integer value indicating the display output type attached to this GPU.
        /// </summary>
        /// <value>A integer value indicating the display output type attached to this GPU.</value>
        public int DisplayOutputType { get; protected set; }

        /// <summary>
        /// Gets a integer value indicating the connection check result between display and graphics adapter.
        /// </summary>
        /// <value>A integer value indicating the connection check result between display and graphics adapter.</value>
        public int DisplayConnector { get; protected set; }

        /// <summary>
        /// Indicates whether current GPU supports Crossfire technology.
        /// </summary>
        /// <value>
        /// <c>true</c> if Crossfire Mode is supported; otherwise, <c>false</c>.
        /// </value>
        public bool CrossfireXSupported { get; protected set; }

        /// <summary>
        /// Indicates whether current GPU enables the Crossfire technology.
        /// </summary>
        /// <value><c>true</c> if Crossfire Mode is enabled; otherwise, <c>false</c>.</value>
        public bool CrossfireXEnabled { get; protected set; }

        /// <summary>
        /// Indicates whether current GPU is a master adapter.
        /// </summary>
        /// <value><c>true</c> if current GPU is a master adapter; otherwise, <c>false</c>.</value>
        public bool CrossfireXMasterAdapter { get; protected set; }

        /// <summary>
        /// Indicates whether current GPU supports Overdrive.
        /// </summary>
        /// <value>
        /// <c>true</c> if Overdrive technology is supported; otherwise, <c>false</c>.
        /// </value>
        public bool OverdriveSupported { get; protected set; }

        /// <summary>
        /// Indicates whether current GPU enables Overdrive technology.
        /// </summary>
        /// <value><c>true</c> if Overdrive technology is enabled; otherwise, <c>false</c>.</value>
        public bool OverdriveEnabled { get; protected set; }

        /// <summary>
        /// Gets current supported overdrive version if Overdrive technology is supported.
        /// </summary>
        /// <value>
        /// The overdrive version.
        /// </value>
        public int OverdriveVersion { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="AmdRadeonGpu"/> is disposed.
        /// </summary>
        /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
        public bool Disposed { get; protected set; }

        /// <summary>
        /// Gets current clock information of the device.
        /// </summary>
        /// <param name="pAdapterClockInfo">A reference to
        /// <see cref="Norrano.GraphicsCard.AMD.GraphicsAdapterClockInfo"/> containing required data.</param>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            this.RetrieveClockInfo(ref pAdapterClockInfo);
        }

        /// <summary>
        /// Sets the clock of a given display adapter.
        /// </summary>
        /// <param name="engineClock">Value of new engine clock. Greater than 0.</param>
        /// <param name="memoryClock">Value of new memory clock. Greater than 0.</param>
        /// <exception cref="System.ArgumentException">Thrown if there is any clock setting is out of range.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the driver did not apply the clocks.</exception>
        public void SetClock(float engineClock, float memoryClock)
        {
            int result = 0;

            // UpdateClockEx routes to the Overdrive6 or Overdrive5 performance-level setter
            // according to OverdriveVersion.
            result = this.UpdateClockEx(engineClock, memoryClock);
            // ADL_ERR_INVALID_PARAM becomes ArgumentException; every other non-OK code, including
            // ADL_ERR_NOT_SUPPORTED and ADL_ERR, means the clocks were not applied.
            if (result != ADL.ADL_OK)
            {
                if (result == ADL.ADL_ERR_INVALID_PARAM)
                {
                    throw new ArgumentException();
                }
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Determines whether power control is supported by current graphics.
        /// </summary>
        /// <returns><c>true</c> if supported; otherwise, <c>false</c>.</returns>
        public bool IsPowerControlSupported()
        {
            return this.CheckPowerControlCap();
        }

        /// <summary>
        /// Gets power control information of current device. The power control information includes:
        /// <list type="bullet">
        /// <item>Default value of power control settings.</item>
        /// <item>Current value of power controls settings.</item>
        /// <item>Maximum value of power control.</item>
        /// <item>Minimum value of power control.</item>
        /// <item>Step of power control.</item>
        /// </list>
        /// </summary>
        /// <param name="pPowerControlInfo">A reference to a <see cref="Norrano.GraphicsCard.AMD.GraphicsPowerControlInfo"/> object.</param>
        public void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            this.RetrievePowerControlInfo(ref pPowerControlInfo);
        }

        /// <summary>
        /// Sets the new value to power control to limit the power resource of GPU.
        /// </summary>
        /// <param name="newValue">The new value for power usage limit.</param>
        public void SetPowerControl(float newValue)
        {
            this.UpdatePowerControl(newValue);
        }

        /// <summary>
        /// Gets temperature of the graphics adapter
        /// </summary>
        /// <param name="pCurrentTemperature">Current temperature of the adapter in C.</param>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            this.RetrieveTemperature(ref pCurrentTemperature);
        }

        /// <summary>
        /// Gets the current power management activity of the graphics.
        /// </summary>
        /// <param name="pGraphicsPMActivity">A reference to a <see cref="Norrano.GraphicsCard.AMD.GraphicsPowerManagementActivity"/> object
        /// that containing required results.</param>
        public void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            this.RetrieveCurrentActivity(ref pGraphicsPMActivity);
        }

        /// <summary>
        /// Gets fan speed information.
        /// </summary>
        /// <param name="pFanSpeedInfo">A reference to a <see cref="Norrano.GraphicsCard.AMD.GraphicsFanSpeedInfo"/> object.</param>
        /// <seealso cref="Norrano.GraphicsCard.AMD.GraphicsFanSpeedInfo"/>
        public void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            this.RetrieveFanSpeedInfo(ref pFanSpeedInfo);
        }

        /// <summary>
        /// Gets current fan speed.
        /// </summary>
        /// <param name="pFanSpeed">Current fan speed in percent.</param>
        /// <param name="pbFanCtrlFlagUserDefinedSpeed">Determines whether a customer profile is currently used.</param>
        /// <param name="bSpeedTypeRpm">Determines whether returns speed using RPM.</param>
        public void GetFanSpeed(ref float pFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            this.RetrieveFanSpeed(ref pFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
        }

        /// <summary>
        /// Gets the fan speed.
        /// </summary>
        /// <param name="pFanSpeed">The fan speed.</param>
        /// <param name="pFanSpeedType">Type of the fan speed.</param>
        public void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            this.RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
        }

        /// <summary>
        /// Sets the new fan speed to a given graphics.
        /// </summary>
        /// <param name="workloadPercetage">New fan speed's workloadPercetage.</param>
        public void SetFanSpeed(float workloadPercetage)
        {
            this.UpdateFanSpeed(workloadPercetage);
        }

        /// <summary>
        /// Sets the fan speed to default.
        /// </summary>
        public void SetFanSpeedToDefault()
        {
            this.UpdateFanSpeedToDefault();
        }

        /// <summary>
        /// Gets the adapt link.
        /// </summary>
        /// <param name="pAdaptLinkTable">The p adapt link table.</param>
        public void GetAdaptLink(ref List<int> pAdaptLinkTable)
        {
            bool pbMasterAdapter = false;
            bool pbSupported = false;
            bool pbEnabled = false;

            // An unsupported instance returns without touching the list, so the list keeps
            // whatever the caller put in it.
            if (!this.Supported)
            {
                return;
            }

            // Only the link table is used. The three flags and the status are discarded, so a
            // failed query shows up as an empty list.
            this.RetrieveCrossfireCaps(
                out pbMasterAdapter,
                out pbSupported,
                out pbEnabled,
                ref pAdaptLinkTable);
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <param name="tunningFeature">The tunning feature.</param>
        /// <param name="pDisplayText">The p display text.</param>
        public void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref string pDisplayText)
        {
            m_languageProvider.GetString(tunningFeature, ref pDisplayText);
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <param name="hardwareMonitorType">The hardware monitor type.</param>
        /// <param name="pDisplayText">The p display text.</param>
        public void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            m_languageProvider.GetString(hardwareMonitorType, ref pDisplayText);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the flag changes. Nothing is released here, and repeat calls leave it true.
            if (!this.Disposed)
            {
                // Set the flag which indicates this instance is disposed.
                this.Disposed = true;
            }
        }

        #endregion

        #region Compatibility Part

        /// <summary>
        /// Verifies whether power control is supported.
        /// </summary>
        /// <returns><c>true</c> if supported; otherwise, <c>false</c>.</returns>
        private bool CheckPowerControlCap()
        {
            int status = 0;
            bool bIsSupportPowerControl = false;
            int pSupported = 0;

            // Any non-OK status reports false. Only ADL_TRUE counts as supported.
            status = ADL.ADL_Overdrive5_PowerControl_Caps(this.AdapterIndex, ref pSupported);
            if (status != ADL.ADL_OK)
            {
                return bIsSupportPowerControl;
            }

            bIsSupportPowerControl = (pSupported == ADL.ADL_TRUE);

            return bIsSupportPowerControl;
        }

        /// <summary>
        /// Retrieves the crossfire caps.
        /// </summary>
        /// <param name="pbMasterAdapter">if set to <c>true</c> [pb master adapter].</param>
        /// <param name="pbSupported">if set to <c>true</c> [pb supported].</param>
        /// <param name="pbEnabled">if set to <c>true</c> [pb enabled].</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        private int RetrieveCrossfireCaps(out bool pbMasterAdapter, out bool pbSupported, out bool pbEnabled)
        {
            int status = 0;
            int iAdapterIndex = 0;
            int lpCombination = 0;
            int iNumberOfCrossfireCaps = 0;

            // Initializes the outputs
            pbMasterAdapter = false;
            pbSupported = false;
            pbEnabled = false;

            try
            {
                iAdapterIndex = this.AdapterIndex;

                // The count returned here sizes the array handed to ADL_Adapter_Crossfire_Caps,
                // which also takes the count by reference.
                status = ADL.ADL_Adapter_NumberOfCrossfireCaps_Get(iAdapterIndex, ref iNumberOfCrossfireCaps);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                ADLCrossfireComb[] caps = new ADLCrossfireComb[iNumberOfCrossfireCaps];
                status = ADL.ADL_Adapter_Crossfire_Caps(iAdapterIndex, ref lpCombination, ref iNumberOfCrossfireCaps, caps);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                // lpCombination comes back from ADL_Adapter_Crossfire_Caps and selects one entry
                // of caps. An index outside the array throws IndexOutOfRangeException. The catch
                // rethrows it, and in the constructor that marks the instance unsupported before
                // the exception leaves.
                ADLCrossfireComb config = caps[lpCombination];
                ADLCrossfireInfo crossfireInfo = new ADLCrossfireInfo();
                status = ADL.ADL_Adapter_Crossfire_Get(iAdapterIndex, ref config, ref crossfireInfo);
                if ((status != ADL.ADL_OK)
                  && (status != ADL.ADL_ERR_NOT_SUPPORTED))
                {
                    return status;
                }

                // ADL_ERR_NOT_SUPPORTED from Crossfire_Get counts as an answer meaning "not
                // master", not as a failure. Any other non-OK code returns with all three flags
                // still false. The status handed back can therefore still be ADL_ERR_NOT_SUPPORTED
                // while the flags are filled in.
                pbMasterAdapter = (status != ADL.ADL_ERR_NOT_SUPPORTED);
                // iSupported and iState are read from crossfireInfo whatever the driver left
                // there, also when the call above answered ADL_ERR_NOT_SUPPORTED.
                pbSupported = (crossfireInfo.iSupported == ADL.ADL_TRUE);
                pbEnabled = (crossfireInfo.iState != 0);
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// Retrieves the crossfire caps.
        /// </summary>
        /// <param name="pbMasterAdapter">if set to <c>true</c> [pb master adapter].</param>
        /// <param name="pbSupported">if set to <c>true</c> [pb supported].</param>
        /// <param name="pbEnabled">if set to <c>true</c> [pb enabled].</param>
        /// <param name="pAdaptLinkTable">The p adapt link table.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        private int RetrieveCrossfireCaps(out bool pbMasterAdapter, out bool pbSupported, out bool pbEnabled, ref List<int> pAdaptLinkTable)
        {
            int status = 0;
            int iAdapterIndex = 0;
            int lpCombination = 0;
            int iNumberOfCrossfireCaps = 0;

            // Initializes the outputs
            pbMasterAdapter = false;
            pbSupported = false;
            pbEnabled = false;
            // The table is emptied before any driver call. Every early return below therefore
            // leaves it empty rather than holding an earlier result. A null list throws
            // NullReferenceException here.
            if (pAdaptLinkTable.Count > 0)
            {
                pAdaptLinkTable.Clear();
            }

            try
            {
                iAdapterIndex = this.AdapterIndex;

                status = ADL.ADL_Adapter_NumberOfCrossfireCaps_Get(iAdapterIndex, ref iNumberOfCrossfireCaps);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                ADLCrossfireComb[] caps = new ADLCrossfireComb[iNumberOfCrossfireCaps];
                status = ADL.ADL_Adapter_Crossfire_Caps(iAdapterIndex, ref lpCombination, ref iNumberOfCrossfireCaps, caps);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                ADLCrossfireComb config = caps[lpCombination];
                ADLCrossfireInfo crossfireInfo = new ADLCrossfireInfo();
                status = ADL.ADL_Adapter_Crossfire_Get(iAdapterIndex, ref config, ref crossfireInfo);
                if ((status != ADL.ADL_OK)
                  && (status != ADL.ADL_ERR_NOT_SUPPORTED))
                {
                    return status;
                }

                // Same rule as the three-output overload: ADL_ERR_NOT_SUPPORTED means "not
                // master", and the link table is still filled below.
                pbMasterAdapter = (status != ADL.ADL_ERR_NOT_SUPPORTED);
                pbSupported = (crossfireInfo.iSupported == ADL.ADL_TRUE);
                pbEnabled = (crossfireInfo.iState != 0);

                // The adapter indexes are copied in driver order from the selected combination,
                // iNumLinkAdapter of them. With zero linked adapters the table stays empty.
                for (int index = 0; index < config.iNumLinkAdapter; index++)
                {
                    pAdaptLinkTable.Add(config.iAdaptLink[index]);
                }
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// Retrieves the overdrive caps.
        /// </summary>
        /// <param name="pbSupported">if set to <c>true</c> [pb supported].</param>
        /// <param name="pbEnabled">if set to <c>true</c> [pb enabled].</param>
        /// <param name="piVersion">The pi version.</param>
        /// <returns></returns>
        private int RetrieveOverdriveCaps(out bool pbSupported, out bool pbEnabled, out int piVersion)
        {
            int status = 0;
            int iAdapterIndex = 0;
            int iSupported = ADL.ADL_TRUE;
            int iEnabled = ADL.ADL_TRUE;
            int iVersion = 0;

            // Initializes the outputs
            pbSupported = false;
            pbEnabled = false;
            piVersion = 0;

            iAdapterIndex = this.AdapterIndex;
            status = ADL.ADL_Overdrive_Caps(iAdapterIndex, ref iSupported, ref iEnabled, ref iVersion);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            pbSupported = (iSupported == ADL.ADL_TRUE);
            pbEnabled = (iEnabled == ADL.ADL_TRUE);
            piVersion = iVersion;

            return status;
        }

        /// <summary>
        /// Gets the clock information.
        /// </summary>
        /// <param name="pAdapterClockInfo">The p adapter clock info.</param>
        /// <returns></returns>
        private int RetrieveClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;
            ADLAdapterODClockInfo clockinfo = new ADLAdapterODClockInfo();

            // A null target returns ADL_ERR_INVALID_PARAM without any driver call. GetClockInfo
            // discards the status, so a null argument just fills nothing.
            if (pAdapterClockInfo == null)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            try
            {
                // ADL reads iSize to learn how large the caller's structure is, so it is set to
                // the marshalled size before each call that passes the structure.
                clockinfo.iSize = Marshal.SizeOf(typeof(ADLAdapterODClockInfo));

                status = ADL.ADL_Display_ODClockInfo_Get(this.AdapterIndex, ref clockinfo);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                // Default, Current, Maximum, Minimum, Requested and Step are filled from the
                // Overdrive clock info first. The next lines overwrite only Maximum and Minimum
                // with the Overdrive parameter ranges, so this order has to hold.
                this.AssignValue(clockinfo, ref pAdapterClockInfo);

                GraphicsParameterRange engineClockRange = new GraphicsParameterRange();
                GraphicsParameterRange memoryClockRange = new GraphicsParameterRange();
                GraphicsParameterRange vddcRange = new GraphicsParameterRange();
                // The status of this call is not consulted. Maximum and Minimum take whatever the
                // range objects hold when it returns.
                this.RetrieveODParameters(ref engineClockRange, ref memoryClockRange, ref vddcRange);
                this.AssignValue(ref engineClockRange, ref memoryClockRange, ref pAdapterClockInfo);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
            return status;
        }

        /// <summary>
        /// Updates clock settings.
        /// </summary>
        /// <param name="engineClock">The engine clock.</param>
        /// <param name="memoryClock">The memory clock.</param>
        /// <returns></returns>
        private int UpdateClock(float engineClock, float memoryClock)
        {
            int status = 0;

            ADLAdapterODClockInfo currentClockInfo = new ADLAdapterODClockInfo();
            ADLAdapterODClockConfig newConfig = new ADLAdapterODClockConfig();
            int iEngineClock = 0;
            int iMemoryClock = 0;

            // Exactly zero is rejected before any driver call. Negative and other out-of-range
            // values are left to the minimum and maximum checks below.
            if (engineClock == 0)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            if (memoryClock == 0)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            try
            {
                currentClockInfo.iSize = Marshal.SizeOf(typeof(ADLAdapterODClockInfo));

                // Retrieves the current overdrive clock settings.
                status = ADL.ADL_Display_ODClockInfo_Get(this.AdapterIndex, ref currentClockInfo);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                // Converts to targeted format
                iEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.Precision);
                iMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.Precision);

                // Check updates data
                if (iEngineClock > currentClockInfo.sEngineClock.iMaxClock)
                {
                    status = ADL.ADL_ERR_INVALID_PARAM;
                    return status;
                }

                if (iEngineClock < currentClockInfo.sEngineClock.iMinClock)
                {
                    status = ADL.ADL_ERR_INVALID_PARAM;
                    return status;
                }

                if (iMemoryClock > currentClockInfo.sMemoryClock.iMaxClock)
                {
                    status = ADL.ADL_ERR_INVALID_PARAM;
                    return status;
                }

                if (iMemoryClock < currentClockInfo.sMemoryClock.iMinClock)
                {
                    status = ADL.ADL_ERR_INVALID_PARAM;
                    return status;
                }

                // Here, updates the clock settings.
                newConfig.iSize = Marshal.SizeOf(typeof(ADLAdapterODClockConfig));
                newConfig.iFlags = 15;
                newConfig.iEngineClock = iEngineClock;
                newConfig.iMemoryClock = iMemoryClock;

                status = ADL.ADL_Display_ODClockConfig_Set(this.AdapterIndex, ref newConfig);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                // Apply changes into driver
                status = ADL.ADL_Flush_Driver_Data(this.AdapterIndex);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
            return status;
        }

        /// <summary>
        /// Retrieves the display info.
        /// </summary>
        /// <param name="pDisplayName">Name of the display.</param>
        /// <param name="pDisplayType">Type of the display.</param>
        /// <param name="pDisplayOutputType">Type of the display output.</param>
        /// <param name="pDisplayConnector">if set to <c>true</c> [display connector].</param>
        /// <returns></returns>
        private int RetrieveDisplayInfo(ref string pDisplayName, ref int pDisplayType, ref int pDisplayOutputType, ref int pDisplayConnector)
        {
            int status = ADL.ADL_OK;
            int iAdapterIndex = 0;
            int pNumberOfDisplays = 0;

            iAdapterIndex = this.AdapterIndex;

            // Initializes the outputs
            pDisplayName = string.Empty;
            pDisplayType = 0;
            pDisplayOutputType = 0;
            pDisplayConnector = 0;

            ADLDisplayInfo[] pInfo;
            status = ADL.ADL_Display_DisplayInfo_Get(iAdapterIndex, ref pNumberOfDisplays, out pInfo, 1);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // A null array with ADL_OK returns the initialised empty outputs.
            if (pInfo == null)
            {
                return status;
            }

            for (int index = 0; index < pNumberOfDisplays; index++)
            {
                bool bMapped = ((ADL.ADL_DISPLAY_DISPLAYINFO_DISPLAYCONNECTED | ADL.ADL_DISPLAY_DISPLAYINFO_DISPLAYMAPPED) == (ADL.ADL_DISPLAY_DISPLAYINFO_DISPLAYCONNECTED | (ADL.ADL_DISPLAY_DISPLAYINFO_DISPLAYMAPPED & pInfo[index].DisplayInfoValue)));
                // The adapter is matched by its logical adapter index, the same index this
                // instance passes to every ADL call.
                bool bIsTargetAdapter = (iAdapterIndex == pInfo[index].DisplayID.DisplayLogicalAdapterIndex);

                // The first display that is both mapped and on this adapter wins. If none matches,
                // the outputs stay empty and zero and the status is still ADL_OK, so the
                // constructor stores those empty values.
                if (bIsTargetAdapter && bMapped)
                {
                    // A null display name from the driver is stored as an empty string, so
                    // DisplayName is never null after this point.
                    pDisplayName = !string.IsNullOrEmpty(pInfo[index].DisplayName) ? pInfo[index].DisplayName : string.Empty;
                    pDisplayType = pInfo[index].DisplayType;
                    pDisplayOutputType = pInfo[index].DisplayOutputType;
                    pDisplayConnector = pInfo[index].DisplayConnector;

                    // Here, assumes only one instance will be return.
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// Retrieves the power control info.
        /// </summary>
        /// <param name="pPowerControlInfo">The p power control info.</param>
        /// <returns></returns>
        private int RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;

            // Any version other than 6 falls to default and uses the Overdrive5 calls. The same
            // rule holds for every version switch below.
            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrievePowerControlInfo(ref pPowerControlInfo);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrievePowerControlInfo(ref pPowerControlInfo);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Updates the power control.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns></returns>
        private int UpdatePowerControl(float newValue)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdatePowerControl(newValue);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_UpdatePowerControl(newValue);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the temperature.
        /// </summary>
        /// <param name="pCurrentTemperature">The p current temperature.</param>
        /// <returns></returns>
        private int RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveTemperature(ref pCurrentTemperature);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveTemperature(ref pCurrentTemperature);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed info.
        /// </summary>
        /// <param name="pFanSpeedInfo">The p fan speed info.</param>
        /// <returns></returns>
        private int RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveFanSpeedInfo(ref pFanSpeedInfo);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveFanSpeedInfo(ref pFanSpeedInfo);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the current activity.
        /// </summary>
        /// <param name="pGraphicsPMActivity">The p graphics PM activity.</param>
        /// <returns></returns>
        private int RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed.
        /// </summary>
        /// <param name="pCurrentFanSpeed">The p current fan speed.</param>
        /// <param name="pFanSpeedUserDefined">if set to <c>true</c> [p fan speed user defined].</param>
        /// <param name="bSpeedTypeRpm">if set to <c>true</c> [b speed type RPM].</param>
        /// <returns></returns>
        private int RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pFanSpeedUserDefined, bool bSpeedTypeRpm)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveFanSpeed(ref pCurrentFanSpeed, ref pFanSpeedUserDefined, bSpeedTypeRpm);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveFanSpeed(ref pCurrentFanSpeed, ref pFanSpeedUserDefined, bSpeedTypeRpm);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed.
        /// </summary>
        /// <param name="pFanSpeed">The p fan speed.</param>
        /// <param name="pFanSpeedType">Type of the p fan speed.</param>
        /// <returns></returns>
        private int RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Updates the fan speed.
        /// </summary>
        /// <param name="workloadPercetage">The p fan speed.</param>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdateFanSpeed(workloadPercetage);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_UpdateFanSpeed(workloadPercetage);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Updates the fan speed to default.
        /// </summary>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int UpdateFanSpeedToDefault()
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdateFanSpeedToDefault();
                    break;

                case 5:
                default:
                    status = this.Overdrive5_UpdateFanSpeedToDefault();
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the OD parameters.
        /// </summary>
        /// <param name="pEngineClockRange">The p engine clock range.</param>
        /// <param name="pMemoryClockRange">The p memory clock range.</param>
        /// <param name="pVddcRange">The p VDDC range.</param>
        /// <returns></returns>
        private int RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            int status = 0;
            float iCurrentEngineClock = 0;
            float iCurrentMemoryClock = 0;

            // The range fill follows the same version rule. The minimum-level query below follows
            // it too, so both halves always come from one interface.
            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveODParameters(ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveODParameters(ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);
                    break;
            }

            // When the range query fails, the minimum-level query is skipped. The ranges keep
            // whatever the failed call left; the Overdrive6 path zeroes them first.
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // The Minimum of both clock ranges is then replaced by the clocks of performance level
            // 0, while Maximum and Step keep the range values. This call therefore has to run
            // after the version-specific range fill. If it fails, the ranges keep the minimums
            // from that fill and its error code is returned.
            status = this.RetrievePerformanceMinimumLevel(out iCurrentEngineClock, out iCurrentMemoryClock);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            pEngineClockRange.Minimum = iCurrentEngineClock;
            pMemoryClockRange.Minimum = iCurrentMemoryClock;

            return status;
        }

        /// <summary>
        /// Retrieves the clock info ex.
        /// </summary>
        /// <param name="pAdapterClockInfo">The p adapter clock info.</param>
        /// <returns></returns>
        private int RetrieveClockInfoEx(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrievePerformanceLevel(ref pAdapterClockInfo);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrievePerformanceLevel(ref pAdapterClockInfo);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the clock info ex.
        /// </summary>
        /// <param name="engineClock">The engine clock.</param>
        /// <param name="memoryClock">The memory clock.</param>
        /// <returns></returns>
        private int UpdateClockEx(float engineClock, float memoryClock)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdatePerformanceLevel(engineClock, memoryClock);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_UpdatePerformanceLevel(engineClock, memoryClock);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the performance minimum level.
        /// </summary>
        /// <param name="piEngineClock">The pi engine clock.</param>
        /// <param name="piMemoryClock">The pi memory clock.</param>
        /// <returns></returns>
        private int RetrievePerformanceMinimumLevel(out float piEngineClock, out float piMemoryClock)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    break;
            }

            return status;
        }
        #endregion

        #region Overdrive Version 5 Part

        /// <summary>
        /// Retrieves the power control info - Overdrive5 version.
        /// </summary>
        /// <param name="pPowerControlInfo">The p power control info.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NOT_SUPPORTED: The feature is not supported by current driver.</item>
        /// <item>ADL_ERR_GET_CONTROL_INFO_FAIL: Overdrive control information was not retrieved from driver.</item>
        /// <item>ADL_ERR_INVALID_PARAM: The given object is NULL.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;
            int pCurValue = 0;
            int pDefaultValue = 0;
            ADLPowerControlInfo powerControlInfo = new ADLPowerControlInfo();

            // A null target returns ADL_ERR_INVALID_PARAM, and nothing is written.
            if (pPowerControlInfo == null)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            // Initializes the inputs
            pPowerControlInfo.Default = 0;
            // Every field starts at 0, so any failed driver call below leaves zeros rather than
            // earlier values.
            pPowerControlInfo.Current = 0;
            pPowerControlInfo.Maximum = 0;
            pPowerControlInfo.Minimum = 0;
            pPowerControlInfo.Step = 0;

            try
            {
                powerControlInfo = new ADLPowerControlInfo();
                status = ADL.ADL_Overdrive5_PowerControlInfo_Get(this.AdapterIndex, ref powerControlInfo);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                pPowerControlInfo.Maximum = powerControlInfo.iMaxValue;
                pPowerControlInfo.Minimum = powerControlInfo.iMinValue;
                pPowerControlInfo.Step = powerControlInfo.iStepValue;

                // Maximum, Minimum and Step are already set when this call runs, so on its failure
                // only Default and Current stay 0.
                status = ADL.ADL_Overdrive5_PowerControl_Get(this.AdapterIndex, ref pCurValue, ref pDefaultValue);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                pPowerControlInfo.Default = pDefaultValue;
                pPowerControlInfo.Current = pCurValue;
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// Updates the power control - Overdrive5 version.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR: Error occurred.</item>
        /// </list></returns>
        private int Overdrive5_UpdatePowerControl(float newValue)
        {
            int status = 0;
            int iNewValue = 0;

            try
            {
                // Rounded to the nearest integer, halves to even: 12.5 becomes 12 and 13.5 becomes
                // 14. No check against Minimum or Maximum from GetPowerControlInfo happens here,
                // so the driver's answer decides. SetPowerControl ignores the returned status.
                iNewValue = Convert.ToInt32(newValue);
                status = ADL.ADL_Overdrive5_PowerControl_Set(this.AdapterIndex, iNewValue);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }
            }
            catch
            {
                throw;
            }

            return status;

        }

        /// <summary>
        /// Retrieves the temperature - Overdrive5 version.
        /// </summary>
        /// <param name="pCurrentTemperature">The p current temperature.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR: Error occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            ADLTemperature thermal = new ADLTemperature();

            // Initializes the output
            pCurrentTemperature = 0;

            status = ADL.ADL_Overdrive5_Temperature_Get(this.AdapterIndex, 0, ref thermal);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // The reading of sensor 0 is scaled by 0.001, so a raw 72000 gives 72.0. Unlike the
            // Overdrive6 path, no rounding is applied.
            pCurrentTemperature = (float)0.001 * thermal.Temperature;

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed info - Overdrive5 version.
        /// </summary>
        /// <param name="pFanSpeedInfo">The p fan speed info.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer for <see cref="ADLFanSpeedInfo"/> is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status = 0;
            ADLFanSpeedInfo rawData = new ADLFanSpeedInfo();

            rawData.Size = Marshal.SizeOf(typeof(ADLFanSpeedInfo));

            // Fan 0 again, matching the Overdrive5 fan speed reads and sets.
            status = ADL.ADL_Overdrive5_FanSpeedInfo_Get(this.AdapterIndex, 0, ref rawData);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(rawData, ref pFanSpeedInfo);
            return status;
        }

        /// <summary>
        /// Retrieves the current activity - Overdrive5 version.
        /// </summary>
        /// <param name="pGraphicsPMActivity">The p graphics PM activity.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer for <see cref="ADLPMActivity"/> is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            ADLPMActivity rawData = new ADLPMActivity();

            // A null activity object returns 0 without querying the driver. GetCurrentActivity
            // ignores the status either way.
            if (pGraphicsPMActivity == null)
            {
                return status;
            }

            // Initializes the outputs
            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            // The size is set just before the driver call so that the driver sees the full
            // marshalled ADLPMActivity.
            rawData.Size = Marshal.SizeOf(typeof(ADLPMActivity));
            status = ADL.ADL_Overdrive5_CurrentActivity_Get(this.AdapterIndex, ref rawData);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(rawData, ref pGraphicsPMActivity);

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed - Overdrive5 version.
        /// </summary>
        /// <param name="pFanSpeed">The p fan speed.</param>
        /// <param name="pFanSpeedType">Type of the p fan speed.</param>
        /// <returns> <see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer is NULL.</item>
        /// <item>ADL_ERR_NOT_SUPPORTED: The function is not supported so that the speed information is not retrieved.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;
            int iSpeedType = 0;
            int iLimit = 0;

            // initializes the output values
            pFanSpeed = 0;
            pFanSpeedType = FanSpeedType.Percent;

            ADLFanSpeedInfo fanSpeedInfo = new ADLFanSpeedInfo();
            fanSpeedInfo.Size = Marshal.SizeOf(typeof(ADLFanSpeedInfo));

            status = ADL.ADL_Overdrive5_FanSpeedInfo_Get(this.AdapterIndex, 0, ref fanSpeedInfo);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Percent is read whenever the fan reports percent reading. Otherwise the speed is
            // read in RPM, even when the RPM-read flag is also absent.
            iSpeedType = ((fanSpeedInfo.Flags & ADL.ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ) == ADL.ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ) ? ADL.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT : ADL.ADL_DL_FANCTRL_SPEED_TYPE_RPM;

            ADLFanSpeedValue fanSpeedValue = new ADLFanSpeedValue();
            fanSpeedValue.SpeedType = iSpeedType;

            status = ADL.ADL_Overdrive5_FanSpeed_Get(this.AdapterIndex, 0, ref fanSpeedValue);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            pFanSpeed = fanSpeedValue.FanSpeed;

            // The reported type follows the flag order percent, then RPM, then the user-defined
            // bit of the speed value. With none of these set, the type stays Percent as
            // initialised above.
            if ((fanSpeedInfo.Flags & ADL.ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ) == ADL.ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ)
            {
                pFanSpeedType = FanSpeedType.Percent;
            }
            else if ((fanSpeedInfo.Flags & ADL.ADL_DL_FANCTRL_SUPPORTS_RPM_READ) == ADL.ADL_DL_FANCTRL_SUPPORTS_RPM_READ)
            {
                pFanSpeedType = FanSpeedType.RPM;
            }
            else
            {
                // This branch is reached only when neither read flag is set, so UserDefined can be
                // reported only for such fans. In that case pFanSpeed still holds the RPM reading
                // taken above.
                iLimit = fanSpeedValue.Flags & ADL.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
                if (iLimit == ADL.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED)
                {
                    pFanSpeedType = FanSpeedType.UserDefined;
                }
            }

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed - Overdrive5 version.
        /// </summary>
        /// <param name="pCurrentFanSpeed">The p current fan speed.</param>
        /// <param name="pbFanCtrlFlagUserDefinedSpeed">if set to <c>true</c> [pb fan CTRL flag user defined speed].</param>
        /// <param name="bSpeedTypeRpm">if set to <c>true</c> [b speed type RPM].</param>
        /// <returns> <see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer is NULL.</item>
        /// <item>ADL_ERR_NOT_SUPPORTED: The function is not supported so that the speed information is not retrieved.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            int status = 0;
            ADLFanSpeedValue fanSpeedValue = new ADLFanSpeedValue();
            int iLimit = 0;

            // initializes the output values
            pCurrentFanSpeed = 0;
            pbFanCtrlFlagUserDefinedSpeed = false;

            // initializes the input variables
            fanSpeedValue.SpeedType = bSpeedTypeRpm ? ADL.ADL_DL_FANCTRL_SPEED_TYPE_RPM : ADL.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT;
            // The caller's bSpeedTypeRpm picks the unit. The user-defined bit is taken from the
            // Flags the driver returns with the value.
            status = ADL.ADL_Overdrive5_FanSpeed_Get(this.AdapterIndex, 0, ref fanSpeedValue);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            pCurrentFanSpeed = fanSpeedValue.FanSpeed;

            iLimit = fanSpeedValue.Flags & ADL.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
            pbFanCtrlFlagUserDefinedSpeed = (iLimit == ADL.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED);

            return status;
        }

        /// <summary>
        /// Updates the fan speed - Overdrive5 version.
        /// </summary>
        /// <param name="workloadPercetage">The p fan speed.</param>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive5_UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;
            ADLFanSpeedValue fanSpeedValue = new ADLFanSpeedValue();

            // Initializes the inputs
            fanSpeedValue.SpeedType = ADL.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT;
            // A percent value with the user-defined flag is sent as a manual speed.
            // SetFanSpeedToDefault is the call that reverses it.
            fanSpeedValue.Flags = ADL.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
            // Convert.ToInt32 rounds to the nearest integer with halves going to even: 44.5
            // becomes 44 and 45.5 becomes 46. NaN and values outside the int range throw
            // OverflowException before any driver call.
            fanSpeedValue.FanSpeed = Convert.ToInt32(workloadPercetage);

            status = ADL.ADL_Overdrive5_FanSpeed_Set(this.AdapterIndex, 0, ref fanSpeedValue);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;

        }

        /// <summary>
        /// Updates the fan speed to default - Overdrive5 version.
        /// </summary>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive5_UpdateFanSpeedToDefault()
        {
            int status = 0;

            // Fan 0 is the only fan this class addresses on Overdrive5. Reads and sets use the
            // same index.
            status = ADL.ADL_Overdrive5_FanSpeedToDefault_Set(this.AdapterIndex, 0);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;

        }

        /// <summary>
        /// Retrieves the OD parameters - Overdrive5 version.
        /// </summary>
        /// <param name="pEngineClockRange">The p engine clock range.</param>
        /// <param name="pMemoryClockRange">The p memory clock range.</param>
        /// <param name="pVddcRange">The p VDDC range.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NOT_SUPPORTED: The feature not supported.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive5_RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            int status = 0;
            ADLODParameters odParamerters = new ADLODParameters();

            // The size is set before the call so that the driver fills the full parameter
            // structure. The engine, memory and Vddc ranges are then copied by AssignValue.
            odParamerters.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref odParamerters);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(odParamerters, ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);

            return status;
        }

        /// <summary>
        /// Updates the performance level - Overdrive5 version.
        /// </summary>
        /// <param name="engineClock">The engine clock.</param>
        /// <param name="memoryClock">The memory clock.</param>
        /// <returns></returns>
        private int Overdrive5_UpdatePerformanceLevel(float engineClock, float memoryClock)
        {
            int status = 0;
            ADLODParameters odParamerters;
            ADLODPerformanceLevels odPerformanceLevels;
            int pCurrentClocksSize = 0;
            int index = 0;

            odParamerters = new ADLODParameters();
            odParamerters.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref odParamerters);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // With no performance levels this returns ADL_OK having written nothing. SetClock then
            // returns without an exception and the clocks stay as they were.
            if (odParamerters.iNumberOfPerformanceLevels == 0)
            {
                return status;
            }

            // The buffer size is the marshalled size of ADLODPerformanceLevels plus one
            // ADLODPerformanceLevel for every level after the first. With 3 levels that is the
            // base size plus two level sizes. The zero-level check above keeps the multiplier from
            // reaching -1, which would give a size smaller than the base structure.
            pCurrentClocksSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels)) + (Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (odParamerters.iNumberOfPerformanceLevels - 1));

            odPerformanceLevels = new ADLODPerformanceLevels();
            odPerformanceLevels.iSize = pCurrentClocksSize;
            // The managed array is sized to the reported level count before the Get call fills it.
            odPerformanceLevels.aLevels = new ADLODPerformanceLevel[odParamerters.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref odPerformanceLevels);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Only the last, highest-index level takes the new clocks. Every other level goes back
            // to the driver exactly as the Get above returned it, so the Get has to come before
            // the Set. The Overdrive5 clock readback also takes Current from this last index, so a
            // read after SetClock shows the values written here.
            index = odParamerters.iNumberOfPerformanceLevels - 1;
            odPerformanceLevels.aLevels[index].iEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.Precision);
            odPerformanceLevels.aLevels[index].iMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.Precision);

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Set(this.AdapterIndex, ref odPerformanceLevels);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the performance level - Overdrive5 version.
        /// </summary>
        /// <param name="pAdapterClockInfo">The p adapter clock info.</param>
        /// <returns></returns>
        private int Overdrive5_RetrievePerformanceLevel(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;
            ADLODParameters odParamerters = new ADLODParameters();
            ADLODPerformanceLevels odPerformanceLevels = new ADLODPerformanceLevels();
            int pCurrentClocksSize = 0;

            odParamerters.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref odParamerters);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Zero levels return ADL_OK with the clock info untouched.
            if (odParamerters.iNumberOfPerformanceLevels == 0)
            {
                return status;
            }

            pCurrentClocksSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels)) + (Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (odParamerters.iNumberOfPerformanceLevels - 1));

            odPerformanceLevels.iSize = pCurrentClocksSize;
            odPerformanceLevels.aLevels = new ADLODPerformanceLevel[odParamerters.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref odPerformanceLevels);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(ref odParamerters, ref odPerformanceLevels, ref pAdapterClockInfo);

            return status;
        }

        /// <summary>
        /// Retrieves the performance minimum level - Overdrive5 version.
        /// </summary>
        /// <param name="pEngineClock">The pi engine clock.</param>
        /// <param name="pMemoryClock">The pi memory clock.</param>
        /// <returns></returns>
        private int Overdrive5_RetrievePerformanceMinimumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = 0;
            ADLODParameters odParamerters;
            ADLODPerformanceLevels odPerformanceLevels;
            int pCurrentClocksSize = 0;

            pEngineClock = 0;
            pMemoryClock = 0;
            odParamerters = new ADLODParameters();
            odParamerters.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref odParamerters);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Zero levels return ADL_OK with both clocks at 0, so RetrieveODParameters then sets
            // both range minimums to 0.
            if (odParamerters.iNumberOfPerformanceLevels == 0)
            {
                return status;
            }

            pCurrentClocksSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels)) + (Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (odParamerters.iNumberOfPerformanceLevels - 1));

            odPerformanceLevels = new ADLODPerformanceLevels();
            odPerformanceLevels.iSize = pCurrentClocksSize;
            odPerformanceLevels.aLevels = new ADLODPerformanceLevel[odParamerters.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref odPerformanceLevels);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(ref odPerformanceLevels, out pEngineClock, out pMemoryClock);

            return status;
        }

        #endregion

        #region Overdrive Version 6 Part

        /// <summary>
        /// Retrieves the power control info - Overdrive6 version.
        /// </summary>
        /// <param name="pPowerControlInfo">The p power control info.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NOT_SUPPORTED: The feature is not supported by current driver.</item>
        /// <item>ADL_ERR_GET_CONTROL_INFO_FAIL: Overdrive control information was not retrieved from driver.</item>
        /// <item>ADL_ERR_INVALID_PARAM: The given object is NULL.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;
            int pCurValue = 0;
            int pDefaultValue = 0;
            ADLOD6PowerControlInfo powerControlInfo = new ADLOD6PowerControlInfo();

            if (pPowerControlInfo == null)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            // Initializes the inputs
            pPowerControlInfo.Default = 0;
            pPowerControlInfo.Current = 0;
            pPowerControlInfo.Maximum = 0;
            pPowerControlInfo.Minimum = 0;
            pPowerControlInfo.Step = 0;

            try
            {
                powerControlInfo = new ADLOD6PowerControlInfo();
                status = ADL.ADL_Overdrive6_PowerControlInfo_Get(this.AdapterIndex, ref powerControlInfo);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                pPowerControlInfo.Maximum = powerControlInfo.iMaxValue;
                pPowerControlInfo.Minimum = powerControlInfo.iMinValue;
                pPowerControlInfo.Step = powerControlInfo.iStepValue;

                // As on Overdrive5, the limits are already stored when this call runs, so its
                // failure leaves only Default and Current at 0.
                status = ADL.ADL_Overdrive6_PowerControl_Get(this.AdapterIndex, ref pCurValue, ref pDefaultValue);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }

                pPowerControlInfo.Default = pDefaultValue;
                pPowerControlInfo.Current = pCurValue;
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// Updates the power control - Overdrive6 version.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR: Error occurred.</item>
        /// </list></returns>
        private int Overdrive6_UpdatePowerControl(float newValue)
        {
            int status = 0;
            int iNewValue = 0;

            try
            {
                // The same rounding and overflow rules apply as in the Overdrive5 power control
                // setter.
                iNewValue = Convert.ToInt32(newValue);
                status = ADL.ADL_Overdrive6_PowerControl_Set(this.AdapterIndex, iNewValue);
                if (status != ADL.ADL_OK)
                {
                    return status;
                }
            }
            catch
            {
                throw;
            }

            return status;

        }

        /// <summary>
        /// Retrieves the temperature - Overdrive6 version.
        /// </summary>
        /// <param name="pCurrentTemperature">The p current temperature.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR: Error occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            int iNormalizedValue = 0;
            float fValue = 0;
            float fPrecision = 0;
            float fOffset = 0;
            float fTemperature = 0;

            // Initializes the output
            pCurrentTemperature = 0;

            // OD 6.0 returns a normalized value
            status = ADL.ADL_Overdrive6_Temperature_Get(this.AdapterIndex, ref iNormalizedValue);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // A raw zero returns ADL_OK with the temperature left at 0.
            if (iNormalizedValue == 0)
            {
                return status;
            }

            fValue = Convert.ToSingle(iNormalizedValue);
            fPrecision = (float)0.001;
            fTemperature = fPrecision * fValue;
            // The value is scaled by 0.001 and rounded to two decimals: a raw 65432 gives 65.432,
            // reported as 65.43.
            fOffset = Convert.ToSingle(Math.Round(fTemperature, 2, MidpointRounding.AwayFromZero));
            pCurrentTemperature = fOffset;

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed info - Overdrive6 version.
        /// </summary>
        /// <param name="pFanSpeedInfo">The p fan speed info.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer for <see cref="ADLFanSpeedInfo"/> is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status = 0;
            ADLOD6ThermalControllerCaps rawData = new ADLOD6ThermalControllerCaps();

            status = ADL.ADL_Overdrive6_ThermalController_Caps(this.AdapterIndex, ref rawData);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(rawData, ref pFanSpeedInfo);

            return status;
        }

        /// <summary>
        /// Retrieves the current activity - Overdrive6 version.
        /// </summary>
        /// <param name="pGraphicsPMActivity">The p graphics PM activity.</param>
        /// <returns><see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer for <see cref="ADLPMActivity"/> is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            ADLOD6CurrentStatus rawData = new ADLOD6CurrentStatus();

            // A null activity object returns 0 without querying the driver, as on the Overdrive5
            // path.
            if (pGraphicsPMActivity == null)
            {
                return status;
            }

            // Initializes the outputs
            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            status = ADL.ADL_Overdrive6_CurrentStatus_Get(this.AdapterIndex, ref rawData);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(rawData, ref pGraphicsPMActivity);

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed - Overdrive6 version.
        /// </summary>
        /// <param name="pCurrentFanSpeed">The p current fan speed.</param>
        /// <param name="pbFanSpeedUserDefined">if set to <c>true</c> [pb fan speed user defined].</param>
        /// <param name="bSpeedTypeRpm">if set to <c>true</c> [b speed type RPM].</param>
        /// <returns> <see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer is NULL.</item>
        /// <item>ADL_ERR_NOT_SUPPORTED: The function is not supported so that the speed information is not retrieved.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanSpeedUserDefined, bool bSpeedTypeRpm)
        {
            int status = 0;
            ADLOD6FanSpeedInfo fanSpeedInfo = new ADLOD6FanSpeedInfo();
            int iLimit = 0;

            // initializes the output values
            pCurrentFanSpeed = 0;
            pbFanSpeedUserDefined = false;

            // initializes the input variables
            fanSpeedInfo.iSpeedType = bSpeedTypeRpm ? ADL.ADL_OD6_FANSPEED_TYPE_RPM : ADL.ADL_OD6_FANSPEED_TYPE_PERCENT;
            status = ADL.ADL_Overdrive6_FanSpeed_Get(this.AdapterIndex, ref fanSpeedInfo);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // The unit asked for selects which field is returned. The other field is not read.
            pCurrentFanSpeed = bSpeedTypeRpm ? fanSpeedInfo.iFanSpeedRPM : fanSpeedInfo.iFanSpeedPercent;

            // The user-defined bit is read from iSpeedType after the call, the same field that
            // carried the requested unit in.
            iLimit = fanSpeedInfo.iSpeedType & ADL.ADL_OD6_FANSPEED_USER_DEFINED;
            pbFanSpeedUserDefined = (iLimit == ADL.ADL_OD6_FANSPEED_USER_DEFINED);

            return status;
        }

        /// <summary>
        /// Retrieves the fan speed - Overdrive6 version.
        /// </summary>
        /// <param name="pFanSpeed">The p fan speed.</param>
        /// <param name="pFanSpeedType">Type of the p fan speed.</param>
        /// <returns> <see cref="ADL_OK"/> if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: The pointer is NULL.</item>
        /// <item>ADL_ERR_NOT_SUPPORTED: The function is not supported so that the speed information is not retrieved.</item>
        /// <item>ADL_ERR: Other error occurred.</item>
        /// </list></returns>
        private int Overdrive6_RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;
            ADLOD6FanSpeedInfo fanSpeedInfo = new ADLOD6FanSpeedInfo();

            // initializes the output values
            pFanSpeed = 0;
            pFanSpeedType = FanSpeedType.Percent;

            status = ADL.ADL_Overdrive6_FanSpeed_Get(this.AdapterIndex, ref fanSpeedInfo);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // RPM is tested first, so a value with both the RPM and percent bits reports RPM.
            // UserDefined is reported only when neither unit bit is set, and then with speed 0.
            if (ADL.ADL_OD6_FANSPEED_TYPE_RPM == (fanSpeedInfo.iSpeedType & ADL.ADL_OD6_FANSPEED_TYPE_RPM))
            {
                pFanSpeedType = FanSpeedType.RPM;
                pFanSpeed = fanSpeedInfo.iFanSpeedRPM;
            }
            else if (ADL.ADL_OD6_FANSPEED_TYPE_PERCENT == (fanSpeedInfo.iSpeedType & ADL.ADL_OD6_FANSPEED_TYPE_PERCENT))
            {
                pFanSpeedType = FanSpeedType.Percent;
                pFanSpeed = fanSpeedInfo.iFanSpeedPercent;
            }
            else if (ADL.ADL_OD6_FANSPEED_USER_DEFINED == (fanSpeedInfo.iSpeedType & ADL.ADL_OD6_FANSPEED_USER_DEFINED))
            {
                pFanSpeedType = FanSpeedType.UserDefined;
                pFanSpeed = 0;
            }
            else
            {
                pFanSpeed = 0;
            }

            return status;
        }

        /// <summary>
        /// Updates the fan speed - Overdrive6 version.
        /// </summary>
        /// <param name="workloadPercetage">The p fan speed.</param>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive6_UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;
            ADLOD6FanSpeedValue fanSpeedValue = new ADLOD6FanSpeedValue();

            // Initializes the inputs
            fanSpeedValue.iSpeedType = ADL.ADL_OD6_FANSPEED_TYPE_PERCENT;
            // The same rounding and overflow rules apply as on the Overdrive5 path. Only the
            // percent type is set here, with no user-defined bit.
            fanSpeedValue.iFanSpeed = Convert.ToInt32(workloadPercetage);

            status = ADL.ADL_Overdrive6_FanSpeed_Set(this.AdapterIndex, ref fanSpeedValue);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;

        }

        /// <summary>
        /// Updates the fan speed to default - Overdrive6 version.
        /// </summary>
        /// <returns>ADL_OK if no eerror occurred, else value is one of the following:
        /// <list type="bullet">
        /// <item>ADL_ERR_NULL_POINTER: If the pointer is NULL.</item>
        /// <item>ADL_ERR: If any other errors occurred.</item>
        /// </list></returns>
        private int Overdrive6_UpdateFanSpeedToDefault()
        {
            int status = 0;

            status = ADL.ADL_Overdrive6_FanSpeed_Reset(this.AdapterIndex);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the OD parameters
        /// </summary>
        /// <param name="pEngineClockRange"></param>
        /// <param name="pMemoryClockRange"></param>
        /// <param name="pVddcRange"></param>
        /// <returns></returns>
        private int Overdrive6_RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            // All three ranges are zeroed first, so every early return below leaves zeros rather
            // than earlier contents.
            pEngineClockRange.Maximum = 0;
            pEngineClockRange.Minimum = 0;
            pEngineClockRange.Step = 0;

            pMemoryClockRange.Maximum = 0;
            pMemoryClockRange.Minimum = 0;
            pMemoryClockRange.Step = 0;

            pVddcRange.Maximum = 0;
            pVddcRange.Minimum = 0;
            pVddcRange.Step = 0;

            int status = ADL.ADL_OK;

            ADLOD6Capabilities odCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref odCapabilities);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            this.AssignValue(odCapabilities, ref pEngineClockRange, ref pMemoryClockRange);

            int lpCombination = 0;
            status = ADL.ADL_Overdrive6_PowerControl_Caps(this.AdapterIndex, ref lpCombination);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Without power control the Vddc range stays zero and ADL_OK is returned.
            if (lpCombination == ADL.ADL_FALSE)
            {
                return status;
            }

            ADLOD6PowerControlInfo powerControlInfo = new ADLOD6PowerControlInfo();
            status = ADL.ADL_Overdrive6_PowerControlInfo_Get(this.AdapterIndex, ref powerControlInfo);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // On Overdrive6 the Vddc range is filled from the power control minimum, maximum and
            // step.
            this.AssignValue(powerControlInfo, ref pVddcRange);

            return status;
        }

        /// <summary>
        /// Updates the performance level - OverDrive6 version
        /// </summary>
        /// <param name="engineClock"></param>
        /// <param name="memoryClock"></param>
        /// <returns></returns>
        private int Overdrive6_UpdatePerformanceLevel(float engineClock, float memoryClock)
        {
            int status = ADL.ADL_OK;

            ADLOD6Capabilities odCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref odCapabilities);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Validates the status values
            if (odCapabilities.iNumberOfPerformanceLevels != 2)
            {
                Console.WriteLine("Unexpected number of performance levels\n");
                status = ADL.ADL_ERR;
                return status;
            }

            // Engine and memory customization must both be advertised. SetClock always passes both
            // clocks, so a card offering only one of them gets ADL_ERR_NOT_SUPPORTED for every
            // clock request.
            if (ADL.ADL_OD6_CAPABILITY_SCLK_CUSTOMIZATION != (odCapabilities.iCapabilities & ADL.ADL_OD6_CAPABILITY_SCLK_CUSTOMIZATION))
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            if (ADL.ADL_OD6_CAPABILITY_MCLK_CUSTOMIZATION != (odCapabilities.iCapabilities & ADL.ADL_OD6_CAPABILITY_MCLK_CUSTOMIZATION))
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            int iEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.Precision);
            int iMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.Precision);

            // The range test runs on the converted integers, in the same units as the capability
            // ranges. A clock outside the range returns ADL_ERR_INVALID_PARAM, which SetClock
            // raises as ArgumentException.
            if (iEngineClock < odCapabilities.sEngineClockRange.iMin || iEngineClock > odCapabilities.sEngineClockRange.iMax)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            if (iMemoryClock < odCapabilities.sMemoryClockRange.iMin || iMemoryClock > odCapabilities.sMemoryClockRange.iMax)
            {
                status = ADL.ADL_ERR_INVALID_PARAM;
                return status;
            }

            ADLOD6StateInfo lpStateInfoGet = new ADLOD6StateInfo();
            lpStateInfoGet.iNumberOfPerformanceLevels = odCapabilities.iNumberOfPerformanceLevels;

            int type = ADL.ADL_OD6_GETSTATEINFO_CUSTOM_PERFORMANCE;
            status = ADL.ADL_Overdrive6_StateInfo_Get(this.AdapterIndex, type, ref lpStateInfoGet);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // An empty level array returns ADL_ERR_NOT_SUPPORTED before level 1 is touched.
            if (lpStateInfoGet.aLevels.Length == 0)
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // Only level 1, the upper of the two levels, takes the new clocks. Level 0 goes back
            // with the values the StateInfo query returned.
            lpStateInfoGet.aLevels[1].iEngineClock = iEngineClock;
            lpStateInfoGet.aLevels[1].iMemoryClock = iMemoryClock;

            type = 1;
            status = ADL.ADL_Overdrive6_State_Set(this.AdapterIndex, type, ref lpStateInfoGet);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;
        }

        /// <summary>
        /// Update the performance level - OverDrive6 extension version
        /// </summary>
        /// <param name="engineClock"></param>
        /// <param name="memoryClock"></param>
        /// <returns></returns>
        private int Overdrive6_UpdatePerformanceLevelEx(float engineClock, float memoryClock)
        {
            int status = 0;

            ADLOD6CapabilitiesEx odCapabilitiesEx = new ADLOD6CapabilitiesEx();
            int iLimit = 1;

            status = ADL.ADL_Overdrive6_CapabilitiesEx_Get(this.AdapterIndex, ref odCapabilitiesEx);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            ADLOD6StateEx state;
            state = new ADLOD6StateEx();
            status = ADL.ADL_Overdrive6_StateEx_Get(this.AdapterIndex, iLimit, ref state);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            return status;
        }

        /// <summary>
        /// Retrieves the performance level - Overdrive6 version.
        /// </summary>
        /// <param name="pAdapterClockInfo">The p adapter clock info.</param>
        /// <returns></returns>
        private int Overdrive6_RetrievePerformanceLevel(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;

            return status;
        }

        /// <summary>
        /// Retrieves the performance minimum level - Overdrive6 version.
        /// </summary>
        /// <param name="pEngineClock">The pi engine clock.</param>
        /// <param name="pMemoryClock">The pi memory clock.</param>
        /// <returns></returns>
        private int Overdrive6_RetrievePerformanceMinimumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = ADL.ADL_OK;

            pEngineClock = 0;
            pMemoryClock = 0;

            ADLOD6Capabilities odCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref odCapabilities);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // Validates the status values
            if (odCapabilities.iNumberOfPerformanceLevels != 2)
            {
                Console.WriteLine("Unexpected number of performance levels\n");
                status = ADL.ADL_ERR;
                return status;
            }

            if (ADL.ADL_OD6_CAPABILITY_SCLK_CUSTOMIZATION != (odCapabilities.iCapabilities & ADL.ADL_OD6_CAPABILITY_SCLK_CUSTOMIZATION))
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            if (ADL.ADL_OD6_CAPABILITY_MCLK_CUSTOMIZATION != (odCapabilities.iCapabilities & ADL.ADL_OD6_CAPABILITY_MCLK_CUSTOMIZATION))
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            ADLOD6StateInfo lpStateInfoGet = new ADLOD6StateInfo();
            lpStateInfoGet.iNumberOfPerformanceLevels = odCapabilities.iNumberOfPerformanceLevels;

            int type = ADL.ADL_OD6_GETSTATEINFO_CUSTOM_PERFORMANCE;
            status = ADL.ADL_Overdrive6_StateInfo_Get(this.AdapterIndex, type, ref lpStateInfoGet);
            if (status != ADL.ADL_OK)
            {
                return status;
            }

            // An empty level array returns ADL_ERR_NOT_SUPPORTED, and the minimum clocks stay 0.
            if (lpStateInfoGet.aLevels.Length == 0)
            {
                status = ADL.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // The minimum clocks come from level 0, the lower of the two levels.
            this.AssignValue(ref lpStateInfoGet, out pEngineClock, out pMemoryClock);

            return status;
        }

        #endregion

        #region Assign Value Part

        #region Overdrive Version 5 Part

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceInfo">The source info.</param>
        /// <param name="destinationInfo">The destination info.</param>
        private void AssignValue(ADLAdapterODClockInfo sourceInfo, ref GraphicsAdapterClockInfo destinationInfo)
        {
            // A null target is left alone. The caller has already checked for null, so this
            // matters only to other callers.
            if (destinationInfo == null)
            {
                return;
            }

            // All twelve values go through ToDisplayFormat with the same Precision that
            // ToSavingFormat uses on the write side.
            destinationInfo.EngineClock.Default = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iDefaultClock, this.Precision);
            destinationInfo.EngineClock.Current = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iCurrentClock, this.Precision);
            destinationInfo.EngineClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iMaxClock, this.Precision);
            destinationInfo.EngineClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iMinClock, this.Precision);
            destinationInfo.EngineClock.Requested = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iRequestedClock, this.Precision);
            destinationInfo.EngineClock.Step = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iStepClock, this.Precision);

            destinationInfo.MemoryClock.Default = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iDefaultClock, this.Precision);
            destinationInfo.MemoryClock.Current = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iCurrentClock, this.Precision);
            destinationInfo.MemoryClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iMaxClock, this.Precision);
            destinationInfo.MemoryClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iMinClock, this.Precision);
            destinationInfo.MemoryClock.Requested = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iRequestedClock, this.Precision);
            destinationInfo.MemoryClock.Step = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iStepClock, this.Precision);
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="engineClockRange">The engine clock range.</param>
        /// <param name="memoryClockRange">The memory clock range.</param>
        /// <param name="destinationInfo">The destination info.</param>
        private void AssignValue(ref GraphicsParameterRange engineClockRange, ref GraphicsParameterRange memoryClockRange, ref GraphicsAdapterClockInfo destinationInfo)
        {
            // Only Maximum and Minimum are replaced. Default, Current, Requested and Step keep the
            // clock info values.
            destinationInfo.EngineClock.Maximum = engineClockRange.Maximum;
            destinationInfo.EngineClock.Minimum = engineClockRange.Minimum;

            destinationInfo.MemoryClock.Maximum = memoryClockRange.Maximum;
            destinationInfo.MemoryClock.Minimum = memoryClockRange.Minimum;
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="destinationData">The destination data.</param>
        private void AssignValue(ADLPMActivity sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            if (destinationData == null)
            {
                return;
            }

            // The ToDisplayFormat result is rounded to a whole number with halves to even, because
            // the activity clocks are stored as integers.
            destinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.EngineClock, this.Precision));
            destinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.MemoryClock, this.Precision));
            destinationData.Vddc = sourceData.Vddc;
            destinationData.ActivityPercent = sourceData.ActivityPercent;
            destinationData.CurrentPerformanceLevel = sourceData.CurrentPerformanceLevel;
            destinationData.CurrentBusSpeed = sourceData.CurrentBusSpeed;
            destinationData.CurrentBusLanes = sourceData.CurrentBusLanes;
            destinationData.MaximumBusLanes = sourceData.MaximumBusLanes;
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="destinationData">The destination data.</param>
        private void AssignValue(ADLOD6CurrentStatus sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            if (destinationData == null)
            {
                return;
            }

            // The clocks are rounded to whole numbers as on the Overdrive5 path, halves to even.
            destinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iEngineClock, this.Precision));
            destinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iMemoryClock, this.Precision));
            // Vddc is always reported as 0 on the Overdrive6 path.
            destinationData.Vddc = 0;
            destinationData.ActivityPercent = sourceData.iActivityPercent;
            destinationData.CurrentPerformanceLevel = sourceData.iCurrentPerformanceLevel;
            destinationData.CurrentBusSpeed = sourceData.iCurrentBusSpeed;
            destinationData.CurrentBusLanes = sourceData.iCurrentBusLanes;
            destinationData.MaximumBusLanes = sourceData.iMaximumBusLanes;
        }

        /// <summary>
        /// Assigns the value.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="destinationData">The destination data.</param>
        private void AssignValue(ADLFanSpeedInfo sourceData, ref GraphicsFanSpeedInfo destinationData)
        {
            if (destinationData == null)
            {
                return;
            }

            // On Overdrive5, Flags holds the fan speed info flags, the same bits the Overdrive5
            // fan speed reader tests for percent and RPM support.
            destinationData.Flags = sourceData.Flags;
            destinationData.MinPercent = sourceData.MinPercent;
            destinationData.MaxPercent = sourceData.MaxPercent;
            destinationData.MinRPM = sourceData.MinRPM;
            destinationData.MaxRPM = sourceData.MaxRPM;
        }

        /// <summary>
        /// Assigns the value.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="destinationData">The destination data.</param>
        private void AssignValue(ADLOD6ThermalControllerCaps sourceData, ref GraphicsFanSpeedInfo destinationData)
        {
            if (destinationData == null)
            {
                return;
            }

            // On Overdrive6, Flags holds the thermal controller capability bits rather than the
            // Overdrive5 fan speed flags, so its bit meanings depend on OverdriveVersion.
            destinationData.Flags = sourceData.iCapabilities;
            destinationData.MinPercent = sourceData.iFanMinPercent;
            destinationData.MaxPercent = sourceData.iFanMaxPercent;
            destinationData.MinRPM = sourceData.iFanMinRPM;
            destinationData.MaxRPM = sourceData.iFanMaxRPM;
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="pEngineClockRange">The p engine clock range.</param>
        /// <param name="pMemoryClockRange">The p memory clock range.</param>
        /// <param name="pVddcRange">The p VDDC range.</param>
        private void AssignValue(ADLODParameters sourceData, ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            pEngineClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMax, this.Precision);
            pEngineClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMin, this.Precision);
            pEngineClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iStep, this.Precision);

            pMemoryClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMax, this.Precision);
            pMemoryClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMin, this.Precision);
            pMemoryClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iStep, this.Precision);

            // The Vddc limits are copied raw, without Precision, unlike the clock limits above.
            pVddcRange.Maximum = sourceData.sVddc.iMax;
            pVddcRange.Minimum = sourceData.sVddc.iMin;
            pVddcRange.Step = sourceData.sVddc.iStep;
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceParameters">The source parameters.</param>
        /// <param name="sourcePerformanceLevels">The source performance levels.</param>
        /// <param name="pDestinationData">The p destination data.</param>
        private void AssignValue(ref ADLODParameters sourceParameters, ref ADLODPerformanceLevels sourcePerformanceLevels, ref GraphicsAdapterClockInfo pDestinationData)
        {
            int pCurrentPerformanceLavelIndex = 0;

            // Current comes from the last level, the same index Overdrive5_UpdatePerformanceLevel
            // writes. Maximum, Minimum and Step come from the OD parameters instead.
            pCurrentPerformanceLavelIndex = sourcePerformanceLevels.aLevels.Length - 1;
            pDestinationData.EngineClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iMax, this.Precision);
            pDestinationData.EngineClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iMin, this.Precision);
            pDestinationData.EngineClock.Step = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iStep, this.Precision);
            pDestinationData.EngineClock.Current = ConvertNumeric.ToDisplayFormat(sourcePerformanceLevels.aLevels[pCurrentPerformanceLavelIndex].iEngineClock, this.Precision);

            pDestinationData.MemoryClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iMax, this.Precision);
            pDestinationData.MemoryClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iMin, this.Precision);
            pDestinationData.MemoryClock.Step = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iStep, this.Precision);
            pDestinationData.MemoryClock.Current = ConvertNumeric.ToDisplayFormat(sourcePerformanceLevels.aLevels[pCurrentPerformanceLavelIndex].iMemoryClock, this.Precision);
        }

        #endregion

        #region Overdrive Version 6 Part

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="pEngineClockRange">The p engine clock range.</param>
        /// <param name="pMemoryClockRange">The p memory clock range.</param>
        private void AssignValue(ADLOD6Capabilities sourceData, ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange)
        {
            pEngineClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iMax, this.Precision);
            pEngineClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iMin, this.Precision);
            pEngineClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iStep, this.Precision);

            pMemoryClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iMax, this.Precision);
            pMemoryClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iMin, this.Precision);
            pMemoryClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iStep, this.Precision);
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="pVddcRange">The p VDDC range.</param>
        private void AssignValue(ADLOD6PowerControlInfo sourceData, ref GraphicsParameterRange pVddcRange)
        {
            pVddcRange.Maximum = sourceData.iMaxValue;
            pVddcRange.Minimum = sourceData.iMinValue;
            pVddcRange.Step = sourceData.iStepValue;

        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="pEngineClock">The p engine clock.</param>
        /// <param name="pMemoryClock">The p memory clock.</param>
        private void AssignValue(ref ADLODPerformanceLevels sourceData, out float pEngineClock, out float pMemoryClock)
        {
            // Level 0 is the lowest level read. Callers return early when the level count is 0, so
            // this is reached only after a non-empty level query.
            pEngineClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iEngineClock, this.Precision);
            pMemoryClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iMemoryClock, this.Precision);
        }

        /// <summary>
        /// Assigns the data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="pEngineClock">The p engine clock.</param>
        /// <param name="pMemoryClock">The p memory clock.</param>
        private void AssignValue(ref ADLOD6StateInfo sourceData, out float pEngineClock, out float pMemoryClock)
        {
            pEngineClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iEngineClock, this.Precision);
            pMemoryClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iMemoryClock, this.Precision);
        }

        #endregion

        #endregion
    }
}
