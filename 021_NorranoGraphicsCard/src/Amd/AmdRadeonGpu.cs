/*
 * Wraps one graphics adapter in calls to the ADL (AMD Display Library) interop layer and exposes
 * its identity, display, clock, power, temperature, fan and CrossFire data through two interfaces.
 * The constructor records the PCI location and then probes the adapter id, the attached display
 * and the Overdrive capability once. The Overdrive version found there picks, in each later
 * switch, which Overdrive5, 6, 7 or 8 routine serves a public call. Public methods pass ref or out
 * holders to private routines that return an int status, with 0 meaning success, and most public
 * wrappers drop that status.
 */
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Language;
using Norrano.GraphicsCard.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.GraphicsCard.Amd
{
    /// <summary>
    /// Holds one adapter's identity and its cached Overdrive capability, while live readings such
    /// as clocks, temperature and fan speed are fetched from ADL again on each call.
    /// SuppressUnmanagedCodeSecurity makes the runtime skip its security stack walk for unmanaged
    /// calls made from this class, and almost every member makes such calls.
    /// </summary>
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public class AmdRadeonGpu : IAmdRadeonGraphics, IGraphicsHardware, IDisposable
    {
        /// <summary>
        /// Supplies the display titles for GetTitle. It is created as the first step inside the
        /// constructor's try block. Dispose checks it for null before releasing it, and releases it
        /// only when disposing is true.
        /// </summary>
        private AmdLanduageProvider m_languageProvider;

        #region Constructor and Destructor
        /// <summary>
        /// Builds the object in a fixed order. The two Init methods set defaults first, so every
        /// property has a value even if a later step fails, and the ADL probes run after that. Each
        /// probe writes its properties only when it returns status 0, so a failed probe keeps the
        /// defaults: AdapterID 0, an empty display name and Overdrive version 0. Only an exception
        /// turns Supported off; a nonzero status does not.
        /// </summary>
        public AmdRadeonGpu(string name, int adapterIndex, int busNumber, int deviceNumber, int functionNumber)
        {
            int status = 0;
            bool overdriveSupported = false, overdriveEnabled = false;
            int version = 0;
            int adapterID = 0;
            string displayName = string.Empty;
            int displayType = 0, displayOutputType = 0, displayConnector = 0;
            uint vendorId = 0, deviceId = 0, svenderId = 0, revision = 0;

            // initialize the parameters used in IGraphicsHardware implementation
            this.InitMemberVariables4IGraphicsHardware(name, adapterIndex, busNumber, deviceNumber, functionNumber);

            // initialize the parameters used in IAmdRadeonGraphics implementation
            this.InitMemberVariables4IAmdRadeonGraphics();

            // One try block covers all the probes, so an exception from any of them skips the
            // probes after it as well as clearing Supported.
            try
            {
                // create Language Provider
                this.m_languageProvider = new AmdLanduageProvider();

                // retrieve the unique ID
                status = ADL.ADL_Adapter_ID_Get(adapterIndex, out adapterID);
                // adapterIndex is the position that every ADL call in this class uses to address
                // the adapter. AdapterID is a separate identifier that is only stored here, and
                // none of the queries in this class read it.
                if (status == 0)
                    this.AdapterID = adapterID;

                // retrieve display info
                status = this.RetrieveDisplayInfo(ref displayName, ref displayType, ref displayOutputType, ref displayConnector);
                if (status == 0)
                {
                    this.DisplayName = displayName;
                    this.DisplayType = displayType;
                    this.DisplayOutputType = displayOutputType;
                    this.DisplayConnector = displayConnector;
                }

                // Overdrive Capability
                status = this.RetrieveOverdriveCaps(ref overdriveSupported, ref overdriveEnabled, ref version);
                if (status == 0)
                {
                    this.OverdriveSupported = overdriveSupported;
                    this.OverdriveEnabled = overdriveEnabled;
                    this.OverdriveVersion = version;
                }

                // The PCI identity is read from the bus, device and function numbers without going
                // through ADL. Its four values are assigned without a status check, so the id
                // properties take whatever the call leaves in the out variables.
                PciDeviceSummary.GetDeviceVendorId(busNumber, deviceNumber, functionNumber, out vendorId, out deviceId, out svenderId, out revision);
                this.DeviceVendorId = vendorId;
                this.SubSystemId = deviceId;
                this.RevisionId = svenderId;
                this.ExtDeviceId = revision;
            }
            catch
            {
                // Marks the adapter as unusable. GetVideoBiosInfo and GetAdaptLink return early
                // when Supported is false, but the other public methods do not check it and still
                // call ADL.
                this.Supported = false;
            }
        }
        #endregion


        #region Public Implementation of IGraphicsHardware
        public GraphicsHardwareVendor Vendor
        {
            get;
            protected set;
        }

        public string ProductName
        {
            get;
            protected set;
        }

        public int AdapterIndex
        {
            get;
            protected set;
        }

        public int BusNumber
        {
            get;
            protected set;
        }

        public int DeviceNumber
        {
            get;
            protected set;
        }

        public int FunctionNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to true by InitMemberVariables4IAmdRadeonGraphics. Only an exception thrown inside
        /// the constructor's try block sets it back to false.
        /// </summary>
        public bool Supported
        {
            get;
            protected set;
        }

        public UInt32 DeviceVendorId
        {
            get;
            protected set;
        }

        public UInt32 SubSystemId
        {
            get;
            protected set;
        }

        public UInt32 RevisionId
        {
            get;
            protected set;
        }

        public UInt32 ExtDeviceId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Fixed at 100 by InitMemberVariables4IAmdRadeonGraphics. It is passed to every
        /// ConvertNumeric call that moves a clock between the float values callers see and the
        /// integer values sent to and read from ADL structures.
        /// </summary>
        public float FrequencyPrecision
        {
            get;
            protected set;
        }

        public float VoltagePrecision
        {
            get;
            protected set;
        }

        public string DisplayName
        {
            get;
            protected set;
        }

        public int DisplayType
        {
            get;
            protected set;
        }

        public int DisplayOutputType
        {
            get;
            protected set;
        }

        public int DisplayConnector
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set once by Dispose(bool). The check on it keeps the language provider from being
        /// disposed more than once.
        /// </summary>
        public bool IsDisposed
        {
            get;
            protected set;
        }

        /// <summary>
        /// The output is reset to null first, so a caller that gets null back knows that Supported
        /// was false. The status of the BIOS query is not checked, so after a failed call the
        /// returned object still exists and holds whatever the ADL structure contained.
        /// </summary>
        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            // initialize the output
            pVideoBiosInfo = null;

            // the early return if the hardware doesn't support the controls
            if (!this.Supported)
                return;

            ADLBiosInfo adlVideoBiosInfo;
            adlVideoBiosInfo = new ADLBiosInfo();

            ADL.ADL_Adapter_VideoBiosInfo_Get(this.AdapterIndex, ref adlVideoBiosInfo);

            pVideoBiosInfo = new GraphicsVideoBiosInfo();
            pVideoBiosInfo.PartNumber = adlVideoBiosInfo.strPartNumber;
            pVideoBiosInfo.Version = adlVideoBiosInfo.strVersion;
            pVideoBiosInfo.BiosDate = adlVideoBiosInfo.strDate;
        }
        #endregion


        #region Public Implementation of IAmdRadeonGraphics
        public int AdapterID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Each of the three CrossFire properties runs the whole ADL query on its own and keeps one
        /// of its three outputs. Reading all three therefore queries ADL three times. The status is
        /// discarded, so a failed query reads as false, except in the not-supported case described
        /// in RetrieveCrossfireCaps. Unlike GetAdaptLink, these properties do not check Supported.
        /// </summary>
        public bool CrossfireXSupported
        {
            get
            {
                bool bMasterAdapter = false;
                bool bSupported = false;
                bool bEnabled = false;

                this.RetrieveCrossfireCaps(ref bMasterAdapter, ref bSupported, ref bEnabled);
                return bSupported;
            }
        }

        public bool CrossfireXEnabled
        {
            get
            {
                bool bMasterAdapter = false;
                bool bSupported = false;
                bool bEnabled = false;

                this.RetrieveCrossfireCaps(ref bMasterAdapter, ref bSupported, ref bEnabled);
                return bEnabled;
            }
        }

        public bool CrossfireXMasterAdapter
        {
            get
            {
                bool bMasterAdapter = false;
                bool bSupported = false;
                bool bEnabled = false;

                this.RetrieveCrossfireCaps(ref bMasterAdapter, ref bSupported, ref bEnabled);
                return bMasterAdapter;
            }
        }

        public bool OverdriveSupported
        {
            get;
            protected set;
        }

        public bool OverdriveEnabled
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read by every dispatch switch in the class. It is set in the constructor from
        /// ADL_Overdrive_Caps; the setter is protected and no later method here writes it, so the
        /// routing chosen at construction holds for the object's lifetime.
        /// </summary>
        public int OverdriveVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Fills the caller's clock info in place. A null holder makes RetrieveClockInfo return -3,
        /// which is discarded here, so the caller's reference stays null. ADL failures are also not
        /// reported, so fields keep their earlier values. Exceptions are written to the console and
        /// rethrown.
        /// </summary>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            this.RetrieveClockInfo(ref pAdapterClockInfo);
        }

        /// <summary>
        /// Routes through UpdateClockEx using OverdriveVersion, so the clocks are written into the
        /// highest performance level of that version's structures. On version 5, an adapter that
        /// reports zero performance levels returns 0, so no exception is thrown and nothing is
        /// written. On version 7, an exception inside the ADL calls is turned into ADL_ERR and
        /// therefore surfaces as InvalidOperationException.
        /// </summary>
        public void SetClock(float engineClock, float memoryClock)
        {
            int status = 0;

            status = this.UpdateClockEx(engineClock, memoryClock);
            // Status -3, the out-of-range or invalid-argument code used in this class, becomes
            // ArgumentException; every other nonzero status means the clocks were not applied.
            if (status != 0)
            {
                if (status == -3)
                    throw new ArgumentException();
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Always uses the Overdrive5 capability call, whatever OverdriveVersion is. It returns
        /// true only when that call returns 0 and reports a capability of exactly 1.
        /// </summary>
        public bool IsPowerControlSupported()
        {
            return this.CheckPowerControlCap();
        }

        /// <summary>
        /// The status is dropped. Each version routine zeroes the holder before its ADL calls, so
        /// after a failure the caller sees zeros or a partly filled holder, for example limits set
        /// while Current is still 0.
        /// </summary>
        public void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            this.RetrievePowerControlInfo(ref pPowerControlInfo);
        }

        /// <summary>
        /// Each version routine rounds newValue with Convert.ToInt32, which sends halves to the
        /// even neighbour: 12.5 is sent as 12 and 13.5 as 14. The status is dropped, so a value the
        /// driver rejects gives no signal to the caller.
        /// </summary>
        public void SetPowerControl(float newValue)
        {
            this.UpdatePowerControl(newValue);
        }

        /// <summary>
        /// Each version routine resets the output to 0 before reading. A failed read therefore
        /// returns 0 degrees instead of the caller's previous value, and the status is dropped.
        /// </summary>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            this.RetrieveTemperature(ref pCurrentTemperature);
        }

        /// <summary>
        /// A null holder is accepted without error: every version routine returns status 0 without
        /// touching it. Otherwise the holder is zeroed first, so fields a version does not supply
        /// stay 0, for example Vddc on version 6 and the bus fields on version 8.
        /// </summary>
        public void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            this.RetrieveCurrentActivity(ref pGraphicsPMActivity);
        }

        /// <summary>
        /// Version 6 reads the thermal controller capabilities. Versions 5 and 7, and any other
        /// value, use the Overdrive5 fan info query. The status is dropped.
        /// </summary>
        public void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            this.RetrieveFanSpeedInfo(ref pFanSpeedInfo);
        }

        /// <summary>
        /// bSpeedTypeRpm chooses the unit in which the reading is requested.
        /// pbFanCtrlFlagUserDefinedSpeed reports whether the driver's flags mark the current speed
        /// as user-defined.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            this.RetrieveFanSpeed(ref pFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
        }

        /// <summary>
        /// In this overload the unit is not chosen by the caller. The flags the hardware reports
        /// decide the unit, and it is returned in pFanSpeedType. Version 8 reads the fan percentage
        /// sensor, version 6 uses its own fan query, and every other version uses the Overdrive5
        /// path.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            this.RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
        }

        /// <summary>
        /// The value is sent as a percentage after Convert.ToInt32 rounding. Version 6 uses its own
        /// setter. Versions 5 and 7, and any other value, use the Overdrive5 setter, which also
        /// marks the speed as user-defined.
        /// </summary>
        public void SetFanSpeed(float workloadPercetage)
        {
            this.UpdateFanSpeed(workloadPercetage);
        }

        /// <summary>
        /// Hands fan control back to the driver. Version 6 resets through its own call, and every
        /// other version uses the Overdrive5 reset on fan 0.
        /// </summary>
        public void SetFanSpeedToDefault()
        {
            this.UpdateFanSpeedToDefault();
        }

        /// <summary>
        /// Fills pAdaptLinkTable with the adapter indices linked in the CrossFire combination that
        /// ADL selects. The list must not be null, because the helper reads its Count before
        /// anything else. When Supported is false this method returns before that point, and the
        /// list is left exactly as it was passed in, not cleared.
        /// </summary>
        public void GetAdaptLink(ref System.Collections.Generic.List<int> pAdaptLinkTable)
        {
            bool bMasterAdapter = false;
            bool bSupported = false;
            bool bEnabled = false;

            // the early return if the hardware doesn't support the controls
            if (!this.Supported)
                return;

            this.RetrieveCrossfireCaps(ref bMasterAdapter, ref bSupported, ref bEnabled, ref pAdaptLinkTable);
        }
        #endregion



        #region IAmdRadeonHardwareMonitor implementation
        /// <summary>
        /// Both overloads only look up a display string in the language provider. They make no ADL
        /// call and do not depend on Supported or OverdriveVersion.
        /// </summary>
        public void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref string pDisplayText)
        {
            this.m_languageProvider.GetString(tunningFeature, ref pDisplayText);
        }

        public void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            this.m_languageProvider.GetString(hardwareMonitorType, ref pDisplayText);
        }
        #endregion


        #region IDisposable Implementation
        /// <summary>
        /// 实现IDisposable中的Dispose方法
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector not to run a finalizer for this object, because
            // Dispose(true) has already done the cleanup.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 非密封类修饰用protected virtual
        /// 密封类修饰用private
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call to Dispose finds IsDisposed already true and does nothing, so the
            // language provider is released only by the first call.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // 清理托管资源
                    if (this.m_languageProvider != null)
                        this.m_languageProvider.Dispose();
                }

                //让类型知道自己已经被释放
                this.IsDisposed = true;
            }
        }

        #endregion


        #region Non-Public Functions Implementation
        /// <summary>
        /// Stores the PCI location given to the constructor and sets the four id properties to 0.
        /// The constructor overwrites those ids later from the PCI read.
        /// </summary>
        private void InitMemberVariables4IGraphicsHardware(string name, int adapterIndex, int busNumber, int deviceNumber, int functionNumber)
        {
            this.ProductName = name;
            this.AdapterIndex = adapterIndex;
            this.BusNumber = busNumber;
            this.DeviceNumber = deviceNumber;
            this.FunctionNumber = functionNumber;

            this.DeviceVendorId = 0;
            this.SubSystemId = 0;
            this.RevisionId = 0;
            this.ExtDeviceId = 0;
        }

        /// <summary>
        /// Sets the starting state that the constructor's probes build on. Supported starts as
        /// true. OverdriveVersion starts at 0, which no switch lists as a case, so until the
        /// capability probe succeeds, calls go to each switch's default branch, the Overdrive5
        /// routines. Where a switch has no default branch, nothing is done.
        /// </summary>
        private void InitMemberVariables4IAmdRadeonGraphics()
        {
            this.Vendor = GraphicsHardwareVendor.ATI;
            this.Supported = true;
            this.FrequencyPrecision = 100.0f;
            this.VoltagePrecision = 1.0f;
            this.AdapterID = 0;
            this.DisplayName = string.Empty;
            this.DisplayType = 0;
            this.DisplayOutputType = 0;
            this.DisplayConnector = 0;

            this.OverdriveSupported = false;
            this.OverdriveEnabled = false;
            this.OverdriveVersion = 0;
        }

        /// <summary>
        /// Any nonzero status gives false. Only a capability value of exactly 1 counts as
        /// supported, so a status of 0 together with a capability of 2 also returns false.
        /// </summary>
        private bool CheckPowerControlCap()
        {
            int status = 0;
            bool bSupported = false;
            int overdrive5PowerControlCap = 0;

            status = ADL.ADL_Overdrive5_PowerControl_Caps(this.AdapterIndex, ref overdrive5PowerControlCap);
            if (status != 0)
                return bSupported;

            // Overdrive5 Database
            bSupported = (overdrive5PowerControlCap == 1);

            return bSupported;
        }

        /// <summary>
        /// Runs a three-step ADL query. It first counts the CrossFire combinations, then fetches
        /// that many into an array together with iQueryMode, then asks for CrossFire info on the
        /// combination at index iQueryMode. All three outputs are reset to false first, so any
        /// early return leaves them false. When the last step returns ADL_ERR_NOT_SUPPORTED, the
        /// adapter is treated as not the master, iSupported and iState are still read from the info
        /// as that call left it, and that status is returned. Exceptions propagate to the caller.
        /// </summary>
        private int RetrieveCrossfireCaps(ref bool pbMasterAdapter, ref bool pbSupported, ref bool pbEnabled)
        {
            int status = 0;
            int iAdapterIndex = 0;
            int iQueryMode = 0;
            int iAdaptLinkTableCount = 0;

            pbMasterAdapter = false;
            pbSupported = false;
            pbEnabled = false;

            try
            {
                iAdapterIndex = this.AdapterIndex;

                // Get Number Of Adapter Link Table
                status = ADL.ADL_Adapter_NumberOfCrossfireCaps_Get(iAdapterIndex, ref iAdaptLinkTableCount);
                if (status != 0)
                    return status;

                // Query AdaptLink Table
                ADLCrossfireComb[] adlCrossfireCombTable = new ADLCrossfireComb[iAdaptLinkTableCount];
                // This call fills iQueryMode, which is then used as the index into the table it
                // returns. iQueryMode therefore has to lie within the combination count that comes
                // back with it.
                status = ADL.ADL_Adapter_Crossfire_Caps(iAdapterIndex, ref iQueryMode, ref iAdaptLinkTableCount, adlCrossfireCombTable);
                if (status != 0)
                    return status;

                // Mode that is able to bind to a limited number of GPUs and queries the relevant information
                ADLCrossfireComb adlCrossfireComb = adlCrossfireCombTable[iQueryMode];

                // Get Crossfire Infomation
                ADLCrossfireInfo adlCrossfireInfo;
                adlCrossfireInfo = new ADLCrossfireInfo();
                status = ADL.ADL_Adapter_Crossfire_Get(iAdapterIndex, ref adlCrossfireComb, ref adlCrossfireInfo);
                if (status != 0)
                {
                    // This is not an error, the hardware doesn't support Crossfire
                    if (status == ADLConst.ADL_ERR_NOT_SUPPORTED)
                        pbMasterAdapter = false;
                    else
                        return status;
                }
                else
                {
                    pbMasterAdapter = true;
                }

                // Check if the master can support Crossfire
                pbSupported = (adlCrossfireInfo.iSupported == 1);
                // iSupported has to be exactly 1 to count as supported, while any nonzero iState
                // counts as enabled. For example, an iState of 2 reports enabled.
                pbEnabled = (adlCrossfireInfo.iState != 0);
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// Runs the same query as the three-output overload and also copies the selected
        /// combination's linked adapter indices into pAdaptLinkTable. The list is cleared first, so
        /// after an early return it is empty. Entries are added only when the query reaches its
        /// end, which includes the not-supported case. For example, iNumLinkAdapter 2 with
        /// iAdaptLink starting {0, 1} gives the list [0, 1].
        /// </summary>
        private int RetrieveCrossfireCaps(ref bool pbMasterAdapter, ref bool pbSupported, ref bool pbEnabled, ref List<int> pAdaptLinkTable)
        {
            int status = 0;
            int iAdapterIndex = 0;
            int iQueryMode = 0;
            int iAdaptLinkTableCount = 0;

            pbMasterAdapter = false;
            pbSupported = false;
            pbEnabled = false;

            if (pAdaptLinkTable.Count > 0)
                pAdaptLinkTable.Clear();

            try
            {
                iAdapterIndex = this.AdapterIndex;

                // Get Number Of Adapter Link Table
                status = ADL.ADL_Adapter_NumberOfCrossfireCaps_Get(iAdapterIndex, ref iAdaptLinkTableCount);
                if (status != 0)
                    return status;

                // Query AdaptLink Table
                ADLCrossfireComb[] adlCrossfireCombTable = new ADLCrossfireComb[iAdaptLinkTableCount];
                status = ADL.ADL_Adapter_Crossfire_Caps(iAdapterIndex, ref iQueryMode, ref iAdaptLinkTableCount, adlCrossfireCombTable);
                if (status != 0)
                    return status;

                // Mode that is able to bind to a limited number of GPUs and queries the relevant information
                ADLCrossfireComb adlCrossfireComb = adlCrossfireCombTable[iQueryMode];

                // Get Crossfire Infomation
                ADLCrossfireInfo adlCrossfireInfo;
                adlCrossfireInfo = new ADLCrossfireInfo();
                status = ADL.ADL_Adapter_Crossfire_Get(iAdapterIndex, ref adlCrossfireComb, ref adlCrossfireInfo);
                if (status != 0)
                {
                    // This is not an error, the hardware doesn't support Crossfire
                    if (status == ADLConst.ADL_ERR_NOT_SUPPORTED)
                        pbMasterAdapter = false;
                    else
                        return status;
                }
                else
                {
                    pbMasterAdapter = true;
                }

                // Check if the master can support Crossfire
                pbSupported = (adlCrossfireInfo.iSupported == 1);
                pbEnabled = (adlCrossfireInfo.iState != 0);

                // Save
                for (int i = 0; i < adlCrossfireComb.iNumLinkAdapter; i++)
                    pAdaptLinkTable.Add(adlCrossfireComb.iAdaptLink[i]);
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// The outputs are zeroed first, so a failed call returns nonzero and the constructor keeps
        /// its defaults. Only values of exactly 1 count as supported or enabled. The version is
        /// passed through unchanged and becomes OverdriveVersion, which then selects the routine
        /// used by each later call.
        /// </summary>
        private int RetrieveOverdriveCaps(ref bool pbSupported, ref bool pbEnabled, ref int piVersion)
        {
            int status = 0;
            int adapterIndex = 0;
            int overdriveSupported = 1;
            int overdriveEnabled = 1;
            int version = 0;

            pbSupported = false;
            pbEnabled = false;
            piVersion = 0;

            // the parameter initialization
            adapterIndex = this.AdapterIndex;

            // Check ADL Overdrive availability
            status = ADL.ADL_Overdrive_Caps(adapterIndex, ref overdriveSupported, ref overdriveEnabled, ref version);
            if (status != 0)
                return status;

            pbSupported = (overdriveSupported == 1);
            pbEnabled = (overdriveEnabled == 1);
            piVersion = version;

            return status;
        }

        /// <summary>
        /// Builds the clock info in three layers, each one overwriting part of the last. First, the
        /// ODClockInfo query fills the default, current, maximum, minimum, requested and step
        /// values. Next, on version 7, the highest-level clocks replace Current when they are above
        /// zero. Last, the version's OD parameter ranges replace Maximum and Minimum, and the
        /// status of that step is ignored. A null holder returns -3 without any ADL call.
        /// </summary>
        private int RetrieveClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;
            ADLAdapterODClockInfo adlClockInfo;

            // the parameter validation
            if (pAdapterClockInfo is null)
            {
                status = -3;
                return status;
            }

            try
            {
                // hardware query on AMD Overdrive
                adlClockInfo = new ADLAdapterODClockInfo();
                // iSize tells ADL the marshalled size of the managed structure. It has to be set
                // before the call and has to match the struct's layout.
                adlClockInfo.iSize = Marshal.SizeOf(typeof(ADLAdapterODClockInfo));

                status = ADL.ADL_Display_ODClockInfo_Get(this.AdapterIndex, ref adlClockInfo);
                if (status != 0)
                    return status;

                // update clock information
                AssignValue(adlClockInfo, ref pAdapterClockInfo);

                // retrieve the current clock
                this.RetrieveCurrentClock(out int currentEngineClock, out int currentMemoryClock);
                // RetrieveCurrentClock returns 0 on every version except 7, so this check keeps
                // the current values from ODClockInfo on those versions.
                if (currentEngineClock > 0)
                    pAdapterClockInfo.EngineClock.Current = currentEngineClock;

                if (currentMemoryClock > 0)
                    pAdapterClockInfo.MemoryClock.Current = currentMemoryClock;

                // retrieve the OD Parameters
                GraphicsParameterRange odEngineClockRange;
                GraphicsParameterRange odMemoryClockRange;
                GraphicsParameterRange odVddcRange;

                odEngineClockRange = new GraphicsParameterRange();
                odMemoryClockRange = new GraphicsParameterRange();
                odVddcRange = new GraphicsParameterRange();

                this.RetrieveODParameters(ref odEngineClockRange, ref odMemoryClockRange, ref odVddcRange);
                // Only Maximum and Minimum are copied from these ranges. The Step from
                // RetrieveODParameters is not used, so Step keeps the value ODClockInfo reported.
                AssignValue(ref odEngineClockRange, ref odMemoryClockRange, ref pAdapterClockInfo);
            }
            catch (Exception ex)
            {
                // The exception text is written to the console, and the exception is then rethrown
                // unchanged to the caller of GetClockInfo.
                Console.WriteLine(ex.ToString());
                throw;
            }

            return status;
        }

        /// <summary>
        /// Only version 7 has a source for the current clock here, namely its highest enabled
        /// performance level. Versions 5, 6 and any other value leave both outputs at 0. The float
        /// clocks are rounded with Convert.ToInt32, with halves going to even: 1349.5 becomes 1350,
        /// and 1350.5 also becomes 1350.
        /// </summary>
        private void RetrieveCurrentClock(out int pCurrentEngineClock, out int pCurrentMemoryClock)
        {
            float currentEngineClock = 0.0f, currentMemoryClock = 0.0f;
            pCurrentEngineClock = 0;
            pCurrentMemoryClock = 0;

            switch (this.OverdriveVersion)
            {
                case 7:
                    this.Overdrive7_RetrievePerformanceMaximumLevel(out currentEngineClock, out currentMemoryClock);
                    break;

                case 6:
                    break;

                case 5:
                    break;
            }

            if (currentEngineClock > 0)
                pCurrentEngineClock = Convert.ToInt32(currentEngineClock);
            if (currentMemoryClock > 0)
                pCurrentMemoryClock = Convert.ToInt32(currentMemoryClock);
        }

        private int UpdateClock(float engineClock, float memoryClock)
        {
            int status = 0;
            ADLAdapterODClockInfo odClockInfo;
            ADLAdapterODClockConfig adlClockConfig;
            int iLocalEngineClock = 0, iLocalMemoryClock = 0;

            // the parameter validation
            if (engineClock == 0)
            {
                status = -3;
                return status;
            }

            if (memoryClock == 0)
            {
                status = -3;
                return status;
            }

            try
            {
                // retrieve the Overdrive information
                odClockInfo = new ADLAdapterODClockInfo();
                odClockInfo.iSize = Marshal.SizeOf(typeof(ADLAdapterODClockInfo));

                status = ADL.ADL_Display_ODClockInfo_Get(this.AdapterIndex, ref odClockInfo);
                if (status != 0)
                    return status;

                // saving format
                iLocalEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.FrequencyPrecision);
                iLocalMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.FrequencyPrecision);

                // the range check
                if (iLocalEngineClock > odClockInfo.sEngineClock.iMaxClock)
                {
                    status = -3;
                    return status;
                }
                if (iLocalEngineClock < odClockInfo.sEngineClock.iMinClock)
                {
                    status = -3;
                    return status;
                }

                if (iLocalMemoryClock > odClockInfo.sMemoryClock.iMaxClock)
                {
                    status = -3;
                    return status;
                }
                if (iLocalMemoryClock < odClockInfo.sMemoryClock.iMinClock)
                {
                    status = -3;
                    return status;
                }

                // Prepare
                adlClockConfig = new ADLAdapterODClockConfig()
                {
                    iSize = Marshal.SizeOf(typeof(ADLAdapterODClockConfig)),
                    iFlags = 15,
                    iEngineClock = iLocalEngineClock,
                    iMemoryClock = iLocalMemoryClock
                };

                // Perform Update
                status = ADL.ADL_Display_ODClockConfig_Set(this.AdapterIndex, ref adlClockConfig);
                if (status != 0)
                    return status;

                // flush the data and make it available to the graphics driver
                status = ADL.ADL_Flush_Driver_Data(this.AdapterIndex);
                if (status != 0)
                    return status;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }

            return status;
        }

        /// <summary>
        /// Picks the first display that is both connected and mapped and whose logical adapter
        /// index equals this adapter's index, then copies its name, type, output type and
        /// connector. The outputs are reset first. With no matching display, or a null array from
        /// ADL, the method returns status 0 with an empty name and zero codes, and the constructor
        /// then stores those values.
        /// </summary>
        private int RetrieveDisplayInfo(ref string pDisplayName, ref int pDisplayType, ref int pDisplayOutputType, ref int pDisplayConnector)
        {
            int status = 0;
            int adapterIndex = 0;
            int displayNumber = 0;
            ADLDisplayInfo[] displayInfo = null;
            int iFlags = 0;
            int displayFlag = 0;

            // the parameter initialization
            adapterIndex = this.AdapterIndex;
            pDisplayName = string.Empty;
            pDisplayType = 0;
            pDisplayOutputType = 0;
            pDisplayConnector = 0;

            // Get the the display infomation.
            status = ADL.ADL_Display_DisplayInfo_Get(adapterIndex, ref displayNumber, out displayInfo, 0);
            if (status != 0)
                return status;
            if (displayInfo is null)
                return status;

            // ADLDisplayInfo.DisplayInfoValue
            // Bit 0: ADL_DISPLAY_DISPLAYINFO_DISPLAYCONNECTED
            // Bit 1: ADL_DISPLAY_DISPLAYINFO_DISPLAYMAPPED
            iFlags = ADLConst.ADL_DISPLAY_DISPLAYINFO_DISPLAYCONNECTED | ADLConst.ADL_DISPLAY_DISPLAYINFO_DISPLAYMAPPED;

            // Show Display Information
            for (int i = 0; i < displayNumber; i++)
            {
                // Both bits have to be present. A DisplayInfoValue of 1, connected only, masks to
                // 1 rather than 3, so that display is skipped. Values of 3 or 7 pass.
                displayFlag = iFlags & displayInfo[i].DisplayInfoValue;
                if (displayFlag != iFlags)
                    continue;

                // Displays whose logical adapter index differs from this adapter's index are
                // skipped, so a connected display that belongs to another adapter in the list is
                // never taken.
                if (adapterIndex != displayInfo[i].DisplayID.DisplayLogicalAdapterIndex)
                    continue;

                // A null or empty name from ADL is stored as string.Empty, so the name passed back
                // to the constructor is never null.
                pDisplayName = !string.IsNullOrEmpty(displayInfo[i].DisplayName) ? displayInfo[i].DisplayName : string.Empty;
                pDisplayType = displayInfo[i].DisplayType;
                pDisplayOutputType = displayInfo[i].DisplayOutputType;
                pDisplayConnector = displayInfo[i].DisplayConnector;

                break;
            }

            return status;
        }

        #region Power Control Implementation
        /// <summary>
        /// Version 7 uses the OverdriveN power limit and version 6 its own power control calls.
        /// Version 5, 8 or any other value uses the Overdrive5 calls. Each routine returns -3
        /// without calling ADL when the holder is null.
        /// </summary>
        private int RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;

            // the hardware query
            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_RetrievePowerControlInfo(ref pPowerControlInfo);
                    break;

                case 6:
                    status = this.Overdrive6_RetrievePowerControlInfo(ref pPowerControlInfo);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_RetrievePowerControlInfo(ref pPowerControlInfo);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Uses the same version split as RetrievePowerControlInfo. Each routine rounds newValue to
        /// an int before sending it, and version 7 sends it as a TDP limit rather than as a power
        /// control value.
        /// </summary>
        private int UpdatePowerControl(float newValue)
        {
            int status = 0;

            // the hardware query
            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_UpdatePowerControl(newValue);
                    break;

                case 6:
                    status = this.Overdrive6_UpdatePowerControl(newValue);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_UpdatePowerControl(newValue);
                    break;
            }

            return status;
        }
        #endregion

        #region Monitor Implementation
        /// <summary>
        /// Version 8 reads the edge temperature sensor from the PM log and version 7 the OverdriveN
        /// temperature. Version 6 and all remaining values use their Overdrive temperature calls,
        /// whose milli-degree readings are scaled by 0.001.
        /// </summary>
        private int RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 8:
                    status = this.Overdrive8_RetrieveTemperature(ref pCurrentTemperature);
                    break;

                case 7:
                    status = this.Overdrive7_RetrieveTemperature(ref pCurrentTemperature);
                    break;

                case 6:
                    status = this.Overdrive6_RetrieveTemperature(ref pCurrentTemperature);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_RetrieveTemperature(ref pCurrentTemperature);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Versions 8, 7 and 6 each have their own source. Every other value, including 0, uses the
        /// Overdrive5 activity call.
        /// </summary>
        private int RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 8:
                    status = this.Overdrive8_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;

                case 7:
                    status = this.Overdrive7_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;

                case 6:
                    status = this.Overdrive6_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_RetrieveCurrentActivity(ref pGraphicsPMActivity);
                    break;
            }

            return status;
        }

        #region Fan Speed
        /// <summary>
        /// Version 7 is listed together with 5, so it goes to the Overdrive5 fan info query rather
        /// than an OverdriveN query.
        /// </summary>
        private int RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveFanSpeedInfo(ref pFanSpeedInfo);
                    break;

                default:
                case 5:
                case 7:
                    status = this.Overdrive5_RetrieveFanSpeedInfo(ref pFanSpeedInfo);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Versions 5 and 7, and any unlisted value, use the Overdrive5 reader. Only version 6
        /// builds its request from the Overdrive6 speed type constants.
        /// </summary>
        private int RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_RetrieveFanSpeed(ref pCurrentFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
                    break;

                default:
                case 5:
                case 7:
                    status = this.Overdrive5_RetrieveFanSpeed(ref pCurrentFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Version 7 has no case here and goes to the default branch, the Overdrive5 reader.
        /// Version 8 takes out parameters, so the caller's speed and type are always replaced.
        /// </summary>
        private int RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 8:
                    status = this.Overdrive8_RetrieveFanSpeed(out pFanSpeed, out pFanSpeedType);
                    break;

                case 6:
                    status = this.Overdrive6_RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_RetrieveFanSpeed(ref pFanSpeed, ref pFanSpeedType);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Versions 5 and 7, and any other value except 6, send the percentage through Overdrive5.
        /// Only version 6 uses the Overdrive6 setter.
        /// </summary>
        private int UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdateFanSpeed(workloadPercetage);
                    break;

                default:
                case 5:
                case 7:
                    status = this.Overdrive5_UpdateFanSpeed(workloadPercetage);
                    break;
            }

            return status;
        }

        /// <summary>
        /// The same split as UpdateFanSpeed: version 6 resets through Overdrive6, and every other
        /// value uses the Overdrive5 reset on fan 0.
        /// </summary>
        private int UpdateFanSpeedToDefault()
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 6:
                    status = this.Overdrive6_UpdateFanSpeedToDefault();
                    break;

                default:
                case 5:
                case 7:
                    status = this.Overdrive5_UpdateFanSpeedToDefault();
                    break;
            }

            return status;
        }
        #endregion
        #endregion

        /// <summary>
        /// Makes two passes over OverdriveVersion. The first pass fills the three ranges from the
        /// version's routine, with 8 and unknown values using Overdrive5. If that succeeds, the
        /// second pass overwrites the clock minimums on versions 5 and 6 with the clocks of their
        /// lowest performance level. When the second pass runs, its status is the one returned, so
        /// a failed minimum lookup is reported even though the ranges were filled.
        /// </summary>
        private int RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            int status = 0;
            float piEngineClock = 0.0f, piMemoryClock = 0.0f;

            // the overdrive series
            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_RetrieveODParameters(ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);
                    break;

                case 6:
                    status = this.Overdrive6_RetrieveODParameters(ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);
                    break;

                case 5:
                default:
                    status = this.Overdrive5_RetrieveODParameters(ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);
                    break;
            }

            // the early return while the hardware query failed
            if (status != 0)
                return status;

            // minimum values
            switch (this.OverdriveVersion)
            {
                case 8:
                    break;

                case 7:
                    break;

                case 6:
                case 5:
                    // For example, if the engine range minimum read first is 300 and the lowest
                    // level's engine clock is 500, the minimum becomes 500 while the maximum stays
                    // as read. The memory minimum is replaced in the same way.
                    status = this.RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    if (status == 0)
                    {
                        pEngineClockRange.Minimum = piEngineClock;
                        pMemoryClockRange.Minimum = piMemoryClock;
                    }
                    break;
            }

            return status;
        }

        private int RetrieveClockInfoEx(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_RetrievePerformanceLevel(ref pAdapterClockInfo);
                    break;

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
        /// Selects the clock writer by version, with 8 and unknown values using the Overdrive5
        /// performance level path. Each writer converts the clocks with FrequencyPrecision before
        /// putting them into the ADL structure.
        /// </summary>
        private int UpdateClockEx(float engineClock, float memoryClock)
        {
            int status = 0;

            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_UpdatePerformanceLevel(engineClock, memoryClock);
                    break;

                case 6:
                    status = this.Overdrive6_UpdatePerformanceLevel(engineClock, memoryClock);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_UpdatePerformanceLevel(engineClock, memoryClock);
                    break;
            }

            return status;
        }

        private int RetrievePerformanceMaximumLevel(out float piEngineClock, out float piMemoryClock)
        {
            int status = 0;

            piEngineClock = 0.0f;
            piMemoryClock = 0.0f;

            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_RetrievePerformanceMaximumLevel(out piEngineClock, out piMemoryClock);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Returns the clocks of the lowest performance level in display units. Both outputs stay 0
        /// unless a version routine succeeds. Version 7 picks the lowest enabled OverdriveN level,
        /// version 6 requires exactly two levels and reads the first, and version 5 and the default
        /// read the first Overdrive5 level.
        /// </summary>
        private int RetrievePerformanceMinimumLevel(out float piEngineClock, out float piMemoryClock)
        {
            int status = 0;

            piEngineClock = 0.0f;
            piMemoryClock = 0.0f;

            switch (this.OverdriveVersion)
            {
                case 7:
                    status = this.Overdrive7_RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    break;

                case 6:
                    status = this.Overdrive6_RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    break;

                default:
                case 5:
                    status = this.Overdrive5_RetrievePerformanceMinimumLevel(out piEngineClock, out piMemoryClock);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Overdrive V5: Power Control
        /// </summary>
        /// <returns></returns>
        private int Overdrive5_RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            // Two ADL reads fill the holder: first the limits (maximum, minimum and step), then
            // the current and default values. If the second read fails, the limits stay in place
            // while Current and Default remain 0. Exceptions are turned into ADL_ERR here rather
            // than propagating.
            int status = 0;
            ADLPowerControlInfo adlPowerControlInfo;
            int iCurrentValue = 0;
            int iDefaultValue = 0;

            // the parameter validation
            if (pPowerControlInfo is null)
            {
                status = -3;
                return status;
            }

            // the parameter initialization
            pPowerControlInfo.Default = 0.0f;
            pPowerControlInfo.Current = 0.0f;
            pPowerControlInfo.Maximum = 0.0f;
            pPowerControlInfo.Minimum = 0.0f;
            pPowerControlInfo.Step = 0.0f;

            try
            {
                // Retrieve the limit of power.
                adlPowerControlInfo = new ADLPowerControlInfo();
                status = ADL.ADL_Overdrive5_PowerControlInfo_Get(this.AdapterIndex, ref adlPowerControlInfo);
                if (status != 0)
                    return status;

                pPowerControlInfo.Maximum = adlPowerControlInfo.iMaxValue;
                pPowerControlInfo.Minimum = adlPowerControlInfo.iMinValue;
                pPowerControlInfo.Step = adlPowerControlInfo.iStepValue;


                // Retrieve the current valid power level.
                status = ADL.ADL_Overdrive5_PowerControl_Get(this.AdapterIndex, ref iCurrentValue, ref iDefaultValue);
                if (status != 0)
                    return status;

                pPowerControlInfo.Default = iDefaultValue;
                pPowerControlInfo.Current = iCurrentValue;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }

            return status;
        }

        /// <summary>
        /// The power control value is sent as a whole number after Convert.ToInt32 rounding. A
        /// newValue outside the int range makes Convert.ToInt32 throw OverflowException, which
        /// propagates to the caller.
        /// </summary>
        private int Overdrive5_UpdatePowerControl(float newValue)
        {
            int status = 0;
            int iValue = 0;

            try
            {
                // Saving
                iValue = Convert.ToInt32(newValue);

                // Hardware update
                status = ADL.ADL_Overdrive5_PowerControl_Set(this.AdapterIndex, iValue);
                if (status != 0)
                    return status;
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// Scales the raw reading by 0.001: a raw value of 52500 becomes 52.5. On failure the
        /// output stays 0 and the ADL status is returned.
        /// </summary>
        private int Overdrive5_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            int iTemperatureType = 0;
            ADLTemperature adlTemperature;

            // the parameter initialization
            adlTemperature = new ADLTemperature();
            pCurrentTemperature = 0.0f;

            // Retrieve the temperature information.
            status = ADL.ADL_Overdrive5_Temperature_Get(this.AdapterIndex, iTemperatureType, ref adlTemperature);
            if (status != 0)
                return status;

            // The unit of ADL temperature is milli - Celsius
            pCurrentTemperature = 0.001f * adlTemperature.Temperature;

            return status;
        }

        #region Fan Speed Management
        /// <summary>
        /// Queries fan 0 only. The Size field has to be set before the call. The holder is filled
        /// only on success, and AssignValue skips a null holder.
        /// </summary>
        private int Overdrive5_RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status;
            ADLFanSpeedInfo adlFanSpeedInfo;

            // the parameter initialization
            adlFanSpeedInfo = new ADLFanSpeedInfo();
            adlFanSpeedInfo.Size = Marshal.SizeOf(typeof(ADLFanSpeedInfo));

            // Retrieve the fan speed information.
            status = ADL.ADL_Overdrive5_FanSpeedInfo_Get(this.AdapterIndex, 0, ref adlFanSpeedInfo);
            if (status != 0)
                return status;

            // update the return value
            AssignValue(adlFanSpeedInfo, ref pFanSpeedInfo);

            return status;
        }

        /// <summary>
        /// A null holder returns status 0 without any ADL call. Otherwise the holder is zeroed
        /// before the query, so an ADL failure leaves every field at 0.
        /// </summary>
        private int Overdrive5_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            ADLPMActivity adlGPUActivity;

            // the parameter validation
            if (pGraphicsPMActivity is null)
                return status;

            // initialization
            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            // the parameter initialization
            adlGPUActivity = new ADLPMActivity();
            adlGPUActivity.Size = Marshal.SizeOf(typeof(ADLPMActivity));

            // Retrieve the current activity information.
            status = ADL.ADL_Overdrive5_CurrentActivity_Get(this.AdapterIndex, ref adlGPUActivity);
            if (status != 0)
                return status;

            // update the return value
            AssignValue(adlGPUActivity, ref pGraphicsPMActivity);

            return status;
        }

        /// <summary>
        /// Reads fan 0 in a unit the driver can report: percent when the info flags contain the
        /// percent-read bit 0x01, RPM otherwise, and then reports that type. For example, Flags
        /// 0x05 has both bits; percent wins, so the speed is read as a percentage and the type is
        /// Percent. Flags 0x04 gives an RPM read and the type RPM.
        /// </summary>
        private int Overdrive5_RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;
            const int ctADLFanSpeedPercentRead = 0x01;
            const int ctADLFanSpeedRpmRead = 0x04;
            ADLFanSpeedInfo adlFanSpeedInfo;
            int iFanSpeedType = 0;
            ADLFanSpeedValue adlFanSpeedValue;
            int flagSpeedValueControlMode = 0;

            // the parameter initialization
            pFanSpeed = 0.0f;
            pFanSpeedType = FanSpeedType.Percent;

            // the parameter initialization
            adlFanSpeedInfo = new ADLFanSpeedInfo();
            adlFanSpeedInfo.Size = Marshal.SizeOf(typeof(ADLFanSpeedInfo));

            // retrieve the Fan Speed information.
            status = ADL.ADL_Overdrive5_FanSpeedInfo_Get(this.AdapterIndex, 0, ref adlFanSpeedInfo);
            if (status != 0)
                return status;

            // the validation
            // RPM or Percentage
            iFanSpeedType = (adlFanSpeedInfo.Flags & ctADLFanSpeedPercentRead) == ctADLFanSpeedPercentRead
                ? ADLConst.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT
                : ADLConst.ADL_DL_FANCTRL_SPEED_TYPE_RPM;

            adlFanSpeedValue = new ADLFanSpeedValue();
            adlFanSpeedValue.SpeedType = iFanSpeedType;

            // Retrieve current fan speed.
            status = ADL.ADL_Overdrive5_FanSpeed_Get(this.AdapterIndex, 0, ref adlFanSpeedValue);
            if (status != 0)
                return status;

            // FanSpeed is copied as read, in whichever unit was requested above. No scaling is
            // applied on this path.
            pFanSpeed = adlFanSpeedValue.FanSpeed;

            // Fan Speed Type
            if ((adlFanSpeedInfo.Flags & ctADLFanSpeedPercentRead) == ctADLFanSpeedPercentRead)
            {
                pFanSpeedType = FanSpeedType.Percent;
            }
            else if ((adlFanSpeedInfo.Flags & ctADLFanSpeedRpmRead) == ctADLFanSpeedRpmRead)
            {
                pFanSpeedType = FanSpeedType.RPM;
            }
            else
            {
                // When neither read bit is set, the type stays Percent unless the user-defined
                // flag is set, in which case UserDefined is reported.
                flagSpeedValueControlMode = adlFanSpeedValue.Flags & ADLConst.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
                if (flagSpeedValueControlMode == ADLConst.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED)
                    pFanSpeedType = FanSpeedType.UserDefined;
            }

            return status;
        }

        /// <summary>
        /// Unlike the flag-driven overload, the caller chooses the unit. A request for a unit the
        /// fan cannot report is passed to ADL unchanged, and its status is returned. The
        /// user-defined result comes from the flags of the speed value, not from the fan info.
        /// </summary>
        private int Overdrive5_RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            int status = 0;
            ADLFanSpeedValue adlFanSpeedValue;
            int flagSpeedValueControlMode = 0;

            // the parameter initialization
            pCurrentFanSpeed = 0.0f;
            pbFanCtrlFlagUserDefinedSpeed = false;

            // Retrieve current fan speed.
            adlFanSpeedValue = new ADLFanSpeedValue();
            adlFanSpeedValue.SpeedType = bSpeedTypeRpm
                ? ADLConst.ADL_DL_FANCTRL_SPEED_TYPE_RPM
                : ADLConst.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT;

            status = ADL.ADL_Overdrive5_FanSpeed_Get(this.AdapterIndex, 0, ref adlFanSpeedValue);
            if (status != 0)
                return status;

            pCurrentFanSpeed = adlFanSpeedValue.FanSpeed;

            // check the Flags for user defined
            flagSpeedValueControlMode = adlFanSpeedValue.Flags & ADLConst.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
            pbFanCtrlFlagUserDefinedSpeed = flagSpeedValueControlMode == ADLConst.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;

            return status;
        }

        /// <summary>
        /// Writes fan 0 as a percentage. Convert.ToInt32 rounds halves to even, so 55.5 is sent as
        /// 56 and 54.5 as 54.
        /// </summary>
        private int Overdrive5_UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;
            ADLFanSpeedValue adlFanSpeedValue;

            // Prepare the fan speed value.
            adlFanSpeedValue = new ADLFanSpeedValue();
            adlFanSpeedValue.SpeedType = ADLConst.ADL_DL_FANCTRL_SPEED_TYPE_PERCENT;

            // the flag of ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED must be set
            adlFanSpeedValue.Flags = ADLConst.ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED;
            adlFanSpeedValue.FanSpeed = Convert.ToInt32(workloadPercetage);
            status = ADL.ADL_Overdrive5_FanSpeed_Set(this.AdapterIndex, 0, ref adlFanSpeedValue);
            if (status != 0)
                return status;

            return status;
        }

        /// <summary>
        /// Returns fan 0 to the driver's default control. The class keeps no cached fan state, so
        /// nothing local needs resetting.
        /// </summary>
        private int Overdrive5_UpdateFanSpeedToDefault()
        {
            int status = 0;

            // Change to Auto Mode(Driver's Default Setting)
            status = ADL.ADL_Overdrive5_FanSpeedToDefault_Set(this.AdapterIndex, 0);
            if (status != 0)
                return status;

            return status;
        }
        #endregion

        /// <summary>
        /// Nothing resets the three ranges before the call, so on failure they are left exactly as
        /// the caller passed them. The Overdrive6 and Overdrive7 readers zero them first.
        /// </summary>
        private int Overdrive5_RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            int status = 0;
            ADLODParameters adlOdParameter;

            // Retrieve whether your ASIC supports Powerplay and overdrive
            adlOdParameter = new ADLODParameters();
            adlOdParameter.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref adlOdParameter);
            if (status != 0)
                return status;

            // Update Get the current performance level
            AssignValue(adlOdParameter, ref pEngineClockRange, ref pMemoryClockRange, ref pVddcRange);

            return status;
        }

        /// <summary>
        /// Reads every Overdrive5 performance level, replaces the engine and memory clocks of the
        /// last one, and writes the whole set back, so the lower levels are sent back unchanged.
        /// With zero levels it returns 0 without writing anything, and SetClock then reports
        /// success.
        /// </summary>
        private int Overdrive5_UpdatePerformanceLevel(float engineClock, float memoryClock)
        {
            int status = 0;
            ADLODParameters overdriveParametes;
            ADLODPerformanceLevels overdrivePerformanceLevels;
            int iOverdrivePerformanceLevelsSize = 0;
            int highIndex = 0;

            // Retrieve the max and min clocks.
            overdriveParametes = new ADLODParameters();
            overdriveParametes.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref overdriveParametes);
            if (status != 0)
                return status;
            if (overdriveParametes.iNumberOfPerformanceLevels == 0)
                return status;

            // Get the current performance level
            iOverdrivePerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels))
                + Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (overdriveParametes.iNumberOfPerformanceLevels - 1);

            overdrivePerformanceLevels = new ADLODPerformanceLevels();
            // The declared size is the marshalled size of the levels structure plus one level size
            // for each level beyond the first. For 3 levels that is SizeOf(ADLODPerformanceLevels)
            // plus 2 × SizeOf(ADLODPerformanceLevel).
            overdrivePerformanceLevels.iSize = iOverdrivePerformanceLevelsSize;
            overdrivePerformanceLevels.aLevels = new ADLODPerformanceLevel[overdriveParametes.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref overdrivePerformanceLevels);
            if (status != 0)
                return status;

            // Set Highest Performance Level
            highIndex = overdriveParametes.iNumberOfPerformanceLevels - 1;
            // Only the last index is written, so with 3 levels aLevels[2] receives the new clocks.
            // Both clocks are converted with FrequencyPrecision, as in the other writers.
            overdrivePerformanceLevels.aLevels[highIndex].iEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.FrequencyPrecision);
            overdrivePerformanceLevels.aLevels[highIndex].iMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.FrequencyPrecision);

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Set(this.AdapterIndex, ref overdrivePerformanceLevels);
            if (status != 0)
                return status;

            return status;
        }

        private int Overdrive5_RetrievePerformanceLevel(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;
            ADLODParameters overdriveParametes;
            ADLODPerformanceLevels overdrivePerformanceLevels;
            int iOverdrivePerformanceLevelsSize = 0;

            // Retrieve the max and min clocks.
            overdriveParametes = new ADLODParameters();
            overdriveParametes.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref overdriveParametes);
            if (status != 0)
                return status;

            if (overdriveParametes.iNumberOfPerformanceLevels == 0)
                return status;

            // Get the current performance level
            iOverdrivePerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels))
                + Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (overdriveParametes.iNumberOfPerformanceLevels - 1);

            overdrivePerformanceLevels = new ADLODPerformanceLevels();
            overdrivePerformanceLevels.iSize = iOverdrivePerformanceLevelsSize;
            overdrivePerformanceLevels.aLevels = new ADLODPerformanceLevel[overdriveParametes.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref overdrivePerformanceLevels);
            if (status != 0)
                return status;

            // update the return value
            AssignValue(ref overdriveParametes, ref overdrivePerformanceLevels, ref pAdapterClockInfo);

            return status;
        }

        /// <summary>
        /// Performs the same fetch as the update path but reads aLevels[0]. With zero levels the
        /// outputs stay 0 and status 0 is returned, so RetrieveODParameters then sets both minimums
        /// to 0.
        /// </summary>
        private int Overdrive5_RetrievePerformanceMinimumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = 0;
            ADLODParameters overdriveParametes;
            ADLODPerformanceLevels overdrivePerformanceLevels;
            int iOverdrivePerformanceLevelsSize = 0;

            // initialize output
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // Retrieve the max and min clocks.
            overdriveParametes = new ADLODParameters();
            overdriveParametes.iSize = Marshal.SizeOf(typeof(ADLODParameters));
            status = ADL.ADL_Overdrive5_ODParameters_Get(this.AdapterIndex, ref overdriveParametes);
            if (status != 0)
                return status;

            if (overdriveParametes.iNumberOfPerformanceLevels == 0)
                return status;

            // Get the current performance level
            iOverdrivePerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODPerformanceLevels))
                + Marshal.SizeOf(typeof(ADLODPerformanceLevel)) * (overdriveParametes.iNumberOfPerformanceLevels - 1);

            overdrivePerformanceLevels = new ADLODPerformanceLevels();
            overdrivePerformanceLevels.iSize = iOverdrivePerformanceLevelsSize;
            overdrivePerformanceLevels.aLevels = new ADLODPerformanceLevel[overdriveParametes.iNumberOfPerformanceLevels];

            status = ADL.ADL_Overdrive5_ODPerformanceLevels_Get(this.AdapterIndex, 0, ref overdrivePerformanceLevels);
            if (status != 0)
                return status;

            // Assign value
            AssignValue(ref overdrivePerformanceLevels, out pEngineClock, out pMemoryClock);

            return status;
        }
        #endregion


        #region Overdrive 6
        /// <summary>
        /// Performs the same two-step read as the Overdrive5 version and gives the same partial
        /// result when the second call fails. Here, exceptions propagate to the caller instead of
        /// becoming ADL_ERR.
        /// </summary>
        private int Overdrive6_RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;
            ADLOD6PowerControlInfo odPowerControlInfo;
            int currentValue = 0;
            int defaultValue = 0;

            // the parameter validation
            if (pPowerControlInfo is null)
            {
                status = -3;
                return status;
            }

            // the parameter initialization
            pPowerControlInfo.Default = 0.0f;
            pPowerControlInfo.Current = 0.0f;
            pPowerControlInfo.Maximum = 0.0f;
            pPowerControlInfo.Minimum = 0.0f;
            pPowerControlInfo.Step = 0.0f;

            try
            {
                // Retrieve the limit of power.
                odPowerControlInfo = new ADLOD6PowerControlInfo();
                status = ADL.ADL_Overdrive6_PowerControlInfo_Get(this.AdapterIndex, ref odPowerControlInfo);
                if (status != 0)
                    return status;

                pPowerControlInfo.Maximum = odPowerControlInfo.iMaxValue;
                pPowerControlInfo.Minimum = odPowerControlInfo.iMinValue;
                pPowerControlInfo.Step = odPowerControlInfo.iStepValue;

                // Retrieve the current valid power level.
                status = ADL.ADL_Overdrive6_PowerControl_Get(this.AdapterIndex, ref currentValue, ref defaultValue);
                if (status != 0)
                    return status;

                pPowerControlInfo.Default = defaultValue;
                pPowerControlInfo.Current = currentValue;
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// Rounds newValue with Convert.ToInt32 and sends it through the Overdrive6 power control
        /// setter. An OverflowException for a value outside the int range propagates.
        /// </summary>
        private int Overdrive6_UpdatePowerControl(float newValue)
        {
            int status = 0;
            int value = 0;

            try
            {
                // Saving
                value = Convert.ToInt32(newValue);

                // Hardware update
                status = ADL.ADL_Overdrive6_PowerControl_Set(this.AdapterIndex, value);
                if (status != 0)
                    return status;
            }
            catch
            {
                throw;
            }

            return status;
        }

        /// <summary>
        /// A raw reading of 0 returns status 0 with a temperature of 0. Any other reading is scaled
        /// and then rounded to two decimals.
        /// </summary>
        private int Overdrive6_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            int nodeValue = 0;
            float floatNodeValue = 0;
            float reratio = 0, valueT = 0, retValue = 0;

            // the parameter initialization
            pCurrentTemperature = 0;

            // Retrieve the temperature information.
            status = ADL.ADL_Overdrive6_Temperature_Get(this.AdapterIndex, ref nodeValue);
            if (status != 0)
                return status;
            if (nodeValue == 0)
                return status;

            // The unit of ADL temperature is milli - Celsius
            floatNodeValue = Convert.ToSingle(nodeValue);
            reratio = 0.001f;
            valueT = reratio * floatNodeValue;
            // The rounding sends halves away from zero: a raw 45678 gives 45.678, which becomes
            // 45.68, and a raw 45675 gives 45.675, which becomes 45.68 rather than 45.67.
            retValue = Convert.ToSingle(Math.Round(valueT, 2, MidpointRounding.AwayFromZero));

            pCurrentTemperature = retValue;

            return status;
        }

        #region Fan Speed Management
        /// <summary>
        /// AssignValue puts the controller's iCapabilities bits into Flags, not the fan info flags
        /// used on the Overdrive5 path, so Flags from the two paths come from different fields.
        /// </summary>
        private int Overdrive6_RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status;
            ADLOD6ThermalControllerCaps adlThermalCapabilitiesOutput;

            // the parameter initialization
            adlThermalCapabilitiesOutput = new ADLOD6ThermalControllerCaps();

            // Retrieve the thermal controller capabilities.
            status = ADL.ADL_Overdrive6_ThermalController_Caps(this.AdapterIndex, ref adlThermalCapabilitiesOutput);
            if (status != 0)
                return status;

            // update the return value
            this.AssignValue(adlThermalCapabilitiesOutput, ref pFanSpeedInfo);

            return status;
        }

        /// <summary>
        /// Follows the same null and zeroing rules as the Overdrive5 variant. AssignValue sets Vddc
        /// to 0 on this path, and the clocks are converted and rounded as elsewhere.
        /// </summary>
        private int Overdrive6_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            ADLOD6CurrentStatus adlGPUActivity;

            // the parameter validation
            if (pGraphicsPMActivity is null)
                return status;

            // initialization
            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            // the parameter initialization
            adlGPUActivity = new ADLOD6CurrentStatus();

            // Retrieve the current activity information.
            status = ADL.ADL_Overdrive6_CurrentStatus_Get(this.AdapterIndex, ref adlGPUActivity);
            if (status != 0)
                return status;

            // update the return value
            this.AssignValue(adlGPUActivity, ref pGraphicsPMActivity);

            return status;
        }

        /// <summary>
        /// The requested unit is put in iSpeedType, and the matching field, RPM or percent, is read
        /// back. After the call, iSpeedType is tested again for the user-defined bit.
        /// </summary>
        private int Overdrive6_RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanSpeedUserDefined, bool bSpeedTypeRpm)
        {
            int status = 0;
            ADLOD6FanSpeedInfo fanSpeedInfo;
            int flagSpeedValueControlMode = 0;

            // the parameter initialization
            pCurrentFanSpeed = 0.0f;
            pbFanSpeedUserDefined = false;

            fanSpeedInfo = new ADLOD6FanSpeedInfo();
            fanSpeedInfo.iSpeedType = bSpeedTypeRpm
                ? ADLConst.ADL_OD6_FANSPEED_TYPE_RPM
                : ADLConst.ADL_OD6_FANSPEED_TYPE_PERCENT;

            // Retrieve fan speed
            status = ADL.ADL_Overdrive6_FanSpeed_Get(this.AdapterIndex, ref fanSpeedInfo);
            if (status != 0)
                return status;

            pCurrentFanSpeed = bSpeedTypeRpm ? fanSpeedInfo.iFanSpeedRPM : fanSpeedInfo.iFanSpeedPercent;

            // user defined or system default
            flagSpeedValueControlMode = fanSpeedInfo.iSpeedType & ADLConst.ADL_OD6_FANSPEED_USER_DEFINED;
            pbFanSpeedUserDefined = flagSpeedValueControlMode == ADLConst.ADL_OD6_FANSPEED_USER_DEFINED;

            return status;
        }

        /// <summary>
        /// Here iSpeedType is not set before the call, and the bits in the reply decide the result
        /// in the order RPM, percent, user-defined. For example, a reply with both the RPM and
        /// percent bits reports RPM with iFanSpeedRPM. A reply with only the user-defined bit
        /// reports UserDefined with a speed of 0.
        /// </summary>
        private int Overdrive6_RetrieveFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            int status = 0;
            ADLOD6FanSpeedInfo fanSpeedInfo;

            // the parameter initialization
            pFanSpeed = 0.0f;
            pFanSpeedType = FanSpeedType.Percent;

            fanSpeedInfo = new ADLOD6FanSpeedInfo();

            // Retrieve fan speed
            status = ADL.ADL_Overdrive6_FanSpeed_Get(this.AdapterIndex, ref fanSpeedInfo);
            if (status != 0)
                return status;

            // Assign the returned value
            if ((ADLConst.ADL_OD6_FANSPEED_TYPE_RPM & fanSpeedInfo.iSpeedType) == ADLConst.ADL_OD6_FANSPEED_TYPE_RPM)
            {
                pFanSpeedType = FanSpeedType.RPM;
                pFanSpeed = fanSpeedInfo.iFanSpeedRPM;
            }
            else if ((ADLConst.ADL_OD6_FANSPEED_TYPE_PERCENT & fanSpeedInfo.iSpeedType) == ADLConst.ADL_OD6_FANSPEED_TYPE_PERCENT)
            {
                pFanSpeedType = FanSpeedType.Percent;
                pFanSpeed = fanSpeedInfo.iFanSpeedPercent;
            }
            else if ((ADLConst.ADL_OD6_FANSPEED_USER_DEFINED & fanSpeedInfo.iSpeedType) == ADLConst.ADL_OD6_FANSPEED_USER_DEFINED)
            {
                pFanSpeedType = FanSpeedType.UserDefined;
                pFanSpeed = 0.0f;
            }
            else
            {
                // No recognised bit: the type stays Percent and the speed 0.
                pFanSpeed = 0.0f;
            }

            return status;
        }

        /// <summary>
        /// Sends the percentage, rounded by Convert.ToInt32, with only the percent speed type.
        /// Unlike the Overdrive5 setter, it sets no user-defined flag.
        /// </summary>
        private int Overdrive6_UpdateFanSpeed(float workloadPercetage)
        {
            int status = 0;
            ADLOD6FanSpeedValue adlFanSpeedValue;

            //Set the speed type
            adlFanSpeedValue = new ADLOD6FanSpeedValue()
            {
                iSpeedType = ADLConst.ADL_OD6_FANSPEED_TYPE_PERCENT,
                iFanSpeed = Convert.ToInt32(workloadPercetage),
            };

            // Update fan speed
            status = ADL.ADL_Overdrive6_FanSpeed_Set(this.AdapterIndex, ref adlFanSpeedValue);
            if (status != 0)
                return status;

            return status;
        }

        /// <summary>
        /// Resets the adapter's fan through a single call that takes no fan index, unlike the
        /// Overdrive5 reset, which targets fan 0.
        /// </summary>
        private int Overdrive6_UpdateFanSpeedToDefault()
        {
            int status = 0;

            // Reset
            status = ADL.ADL_Overdrive6_FanSpeed_Reset(this.AdapterIndex);
            if (status != 0)
                return status;

            return status;
        }
        #endregion

        /// <summary>
        /// Zeroes all three ranges, fills the engine and memory clock ranges from the capabilities,
        /// and then fills the Vddc range from the power control info only when power control is
        /// supported. When it is not supported, status 0 is returned with a zero Vddc range. The
        /// Vddc range receives the power control minimum, maximum and step as plain numbers,
        /// without FrequencyPrecision conversion.
        /// </summary>
        private int Overdrive6_RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            // initialization
            pEngineClockRange.Maximum = 0.0f;
            pEngineClockRange.Minimum = 0.0f;
            pEngineClockRange.Step = 0.0f;
            pMemoryClockRange.Maximum = 0.0f;
            pMemoryClockRange.Minimum = 0.0f;
            pMemoryClockRange.Step = 0.0f;
            pVddcRange.Maximum = 0.0f;
            pVddcRange.Minimum = 0.0f;
            pVddcRange.Step = 0.0f;

            int status;
            ADLOD6Capabilities odCapabilities;
            ADLOD6PowerControlInfo odPowerControlInfo;
            int supported = 0;

            odCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref odCapabilities);
            if (status != 0)
                return status;

            // Update Get the current performance levels
            this.AssignValue(odCapabilities, ref pEngineClockRange, ref pMemoryClockRange);

            // Get Power Control Information if it's supported. 
            status = ADL.ADL_Overdrive6_PowerControl_Caps(this.AdapterIndex, ref supported);
            if (status != 0)
                return status;

            // the early return if not support
            if (supported == 0)
                return status;

            odPowerControlInfo = new ADLOD6PowerControlInfo();
            status = ADL.ADL_Overdrive6_PowerControlInfo_Get(this.AdapterIndex, ref odPowerControlInfo);
            if (status != 0)
                return status;

            // Update Get the current performance levels
            this.AssignValue(odPowerControlInfo, ref pVddcRange);

            return status;
        }

        /// <summary>
        /// Requires exactly two performance levels and both capability bits 1 and 2. Otherwise it
        /// returns ADL_ERR or ADL_ERR_NOT_SUPPORTED before any clock is touched. The new clocks are
        /// converted with FrequencyPrecision and checked against the capability ranges. The state
        /// is read with type 4, its second level aLevels[1] is replaced, and it is written back
        /// with type 1.
        /// </summary>
        private int Overdrive6_UpdatePerformanceLevel(float engineClock, float memoryClock)
        {
            int status;
            ADLOD6Capabilities adlOdCapabilities;
            ADLOD6StateInfo adlOdStateInfo;
            int stateInfoType = 4;
            int iLocalEngineClock = 0, iLocalMemoryClock = 0;

            // Retrieve the max and min clocks.
            adlOdCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref adlOdCapabilities);
            if (status != 0)
                return status;

            if (adlOdCapabilities.iNumberOfPerformanceLevels != 2)
            {
                Console.WriteLine("Unexpected number of performance levels\n");
                status = ADLConst.ADL_ERR;
                return status;
            }

            // Each bit is tested on its own: iCapabilities 3 passes both checks, 1 fails the
            // second check and 2 fails the first.
            if (1 != (adlOdCapabilities.iCapabilities & 1))
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            if (2 != (adlOdCapabilities.iCapabilities & 2))
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // The range check is must.
            iLocalEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.FrequencyPrecision);
            iLocalMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.FrequencyPrecision);

            // Both bounds are inclusive. With iMin 300 and iMax 1200 in ADL units, the values 300
            // and 1200 pass, while 1201 returns -3, which SetClock turns into ArgumentException.
            if (iLocalEngineClock < adlOdCapabilities.sEngineClockRange.iMin || iLocalEngineClock > adlOdCapabilities.sEngineClockRange.iMax)
            {
                status = -3;
                return status;
            }

            if (iLocalMemoryClock < adlOdCapabilities.sMemoryClockRange.iMin || iLocalMemoryClock > adlOdCapabilities.sMemoryClockRange.iMax)
            {
                status = -3;
                return status;
            }

            // Retieve
            adlOdStateInfo = new ADLOD6StateInfo();
            adlOdStateInfo.iNumberOfPerformanceLevels = adlOdCapabilities.iNumberOfPerformanceLevels;
            stateInfoType = 4;
            status = ADL.ADL_Overdrive6_StateInfo_Get(this.AdapterIndex, stateInfoType, ref adlOdStateInfo);
            if (status != 0)
                return status;

            if (adlOdStateInfo.aLevels.Length == 0)
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // Update
            adlOdStateInfo.aLevels[1].iEngineClock = iLocalEngineClock;
            adlOdStateInfo.aLevels[1].iMemoryClock = iLocalMemoryClock;

            // Update
            stateInfoType = 1;
            status = ADL.ADL_Overdrive6_State_Set(this.AdapterIndex, stateInfoType, ref adlOdStateInfo);
            if (status != 0)
                return status;

            return status;
        }

        private int Overdrive6_UpdatePerformanceLevelEx(float engineClock, float memoryClock)
        {
            int status;
            ADLOD6CapabilitiesEx odCapabilitiesEx;
            int stateType = 1;
            ADLOD6StateEx stateEx;

            odCapabilitiesEx = new ADLOD6CapabilitiesEx();
            status = ADL.ADL_Overdrive6_CapabilitiesEx_Get(this.AdapterIndex, ref odCapabilitiesEx);
            if (status != 0)
                return status;

            stateEx = new ADLOD6StateEx();
            status = ADL.ADL_Overdrive6_StateEx_Get(this.AdapterIndex, stateType, ref stateEx);
            if (status != 0)
                return status;

            return status;
        }

        private int Overdrive6_RetrievePerformanceLevel(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;

            return status;
        }

        /// <summary>
        /// Repeats the update path's checks on level count and capability bits, reads the state
        /// with type 4, and returns the clocks of aLevels[0], the first of the two levels,
        /// converted for display.
        /// </summary>
        private int Overdrive6_RetrievePerformanceMinimumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = 0;
            ADLOD6Capabilities adlOdCapabilities;
            ADLOD6StateInfo adlOdStateInfo;
            int stateType = 4;

            // initialize output
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // Retrieve the clock ranges.
            adlOdCapabilities = new ADLOD6Capabilities();
            status = ADL.ADL_Overdrive6_Capabilities_Get(this.AdapterIndex, ref adlOdCapabilities);
            if (status != 0)
                return status;

            if (adlOdCapabilities.iNumberOfPerformanceLevels != 2)
            {
                Console.WriteLine("Unexpected number of performance levels\n");
                status = ADLConst.ADL_ERR;
                return status;
            }

            if (1 != (adlOdCapabilities.iCapabilities & 1))
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            if (2 != (adlOdCapabilities.iCapabilities & 2))
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // Update Get the current performance level
            adlOdStateInfo = new ADLOD6StateInfo();
            adlOdStateInfo.iNumberOfPerformanceLevels = adlOdCapabilities.iNumberOfPerformanceLevels;
            stateType = 4;
            status = ADL.ADL_Overdrive6_StateInfo_Get(this.AdapterIndex, stateType, ref adlOdStateInfo);
            if (status != 0)
                return status;

            if (adlOdStateInfo.aLevels.Length == 0)
            {
                status = ADLConst.ADL_ERR_NOT_SUPPORTED;
                return status;
            }

            // Assign value
            AssignValue(ref adlOdStateInfo, out pEngineClock, out pMemoryClock);

            return status;
        }
        #endregion


        #region Overdrive 7 Implementation
        /// <summary>
        /// Uses a fresh ADL2 context for this one query. The limits and the default come from the
        /// OverdriveN capabilities, and Current is the TDP limit read afterwards, so a failed
        /// second read leaves Current at 0 while the other fields are set. Exceptions become
        /// ADL_ERR.
        /// </summary>
        private int Overdrive7_RetrievePowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;
            ADLODNPowerLimitSetting odnPowerLimitSetting;

            odnCapabilities = new ADLODNCapabilities();
            odnPowerLimitSetting = new ADLODNPowerLimitSetting();

            // the parameter validation
            if (pPowerControlInfo is null)
            {
                status = -3;
                return status;
            }

            // the parameter initialization
            pPowerControlInfo.Default = 0.0f;
            pPowerControlInfo.Current = 0.0f;
            pPowerControlInfo.Maximum = 0.0f;
            pPowerControlInfo.Minimum = 0.0f;
            pPowerControlInfo.Step = 0.0f;

            // Querying ODN Capabilities
            try
            {
                // Every early return below still passes through finally, which destroys the
                // context if one was created. A failed create leaves the handle at zero, and then
                // nothing is destroyed.
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                pPowerControlInfo.Default = odnCapabilities.power.iDefault;
                pPowerControlInfo.Maximum = odnCapabilities.power.iMax;
                pPowerControlInfo.Minimum = odnCapabilities.power.iMin;
                pPowerControlInfo.Step = odnCapabilities.power.iStep;

                // Querying Current PowerLimit
                status = ADL.ADL2_OverdriveN_PowerLimit_Get(hAdlContext, this.AdapterIndex, ref odnPowerLimitSetting);
                if (status != 0)
                    return status;

                pPowerControlInfo.Current = odnPowerLimitSetting.iTDPLimit;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Writes newValue as iTDPLimit, with iMode 3, into an otherwise default structure.
        /// Exceptions, including an overflow from Convert.ToInt32, become ADL_ERR, and the context
        /// is destroyed in finally.
        /// </summary>
        private int Overdrive7_UpdatePowerControl(float newValue)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNPowerLimitSetting odnPowerLimitSetting;
            int iValue = 0;

            odnPowerLimitSetting = new ADLODNPowerLimitSetting();

            // Saving Power Limit that will be set.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                iValue = Convert.ToInt32(newValue);

                // Saving configuration
                odnPowerLimitSetting.iMode = 3;
                odnPowerLimitSetting.iTDPLimit = iValue;

                // IOverdriveN_PowerLimit_Set
                status = ADL.ADL2_OverdriveN_PowerLimit_Set(hAdlContext, this.AdapterIndex, ref odnPowerLimitSetting);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Creates its own context, reads the OverdriveN temperature and returns that call's
        /// status. Any exception becomes ADL_ERR.
        /// </summary>
        private int Overdrive7_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            int currentTemperature = 0;
            int iType = 1;

            // the parameter initialization
            pCurrentTemperature = 0.0f;

            // Retrieve the temperature information.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Temperature_Get(hAdlContext, this.AdapterIndex, iType, ref currentTemperature);

                pCurrentTemperature = currentTemperature / 1000;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Queries the OverdriveN performance status in its own context. The copy into the holder
        /// runs after finally, outside the try, so it also runs when the query returned a nonzero
        /// status.
        /// </summary>
        private int Overdrive7_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNPerformanceStatus odnPerformanceStatus;

            odnPerformanceStatus = new ADLODNPerformanceStatus();

            // the parameter validation
            if (pGraphicsPMActivity is null)
                return status;

            // initialization
            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                // Retrieve the current activity information.
                status = ADL.ADL2_OverdriveN_PerformanceStatus_Get(hAdlContext, this.AdapterIndex, ref odnPerformanceStatus);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            // update the return value
            this.AssignValue(odnPerformanceStatus, ref pGraphicsPMActivity);

            return status;
        }

        #region Fan Speed Management
        private int Overdrive7_RetrieveFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;
            ADLODNFanControl odnFanControl;

            // initialization
            odnCapabilities = new ADLODNCapabilities();
            odnFanControl = new ADLODNFanControl();

            // Retrieve the fan speed information.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                // Querying ODN Capabilities
                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                // Querying ODN Fan Control
                status = ADL.ADL2_OverdriveN_FanControl_Get(hAdlContext, this.AdapterIndex, ref odnFanControl);
                if (status != 0)
                    return status;

                // update the return value
                this.AssignValue(odnCapabilities.fanSpeed, ref pFanSpeedInfo);
                pFanSpeedInfo.Flags = odnFanControl.iFanControlMode;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        private int Overdrive7_RetrieveFanSpeed(ref float pCurrentFanSpeed, ref bool pbFanSpeedUserDefined, bool bSpeedTypeRpm)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNFanControl odnFanControl;

            // the parameter initialization
            odnFanControl = new ADLODNFanControl();
            pCurrentFanSpeed = 0.0f;
            pbFanSpeedUserDefined = false;

            // Querying ODN Fan Control
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_FanControl_Get(hAdlContext, this.AdapterIndex, ref odnFanControl);
                if (status != 0)
                    return status;

                pCurrentFanSpeed = odnFanControl.iCurrentFanSpeed;
                pbFanSpeedUserDefined = odnFanControl.iCurrentFanSpeedMode != Convert.ToInt32(ADLODNControlType.ODNControlType_Auto);
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        private int Overdrive7_UpdateFanSpeedToDefault()
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNFanControl odnFanControl;

            // the parameter initialization
            odnFanControl = new ADLODNFanControl();

            // Querying ODN Fan Control
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                odnFanControl.iMode = 1;
                status = ADL.ADL2_OverdriveN_FanControl_Set(hAdlContext, this.AdapterIndex, ref odnFanControl);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }
        #endregion

        /// <summary>
        /// Zeroes all the ranges, then fills the engine, memory and Vddc ranges from the OverdriveN
        /// capabilities. Unlike Overdrive6, the Vddc range here goes through FrequencyPrecision in
        /// the same way as the clocks.
        /// </summary>
        private int Overdrive7_RetrieveODParameters(ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;

            // initialization
            odnCapabilities = new ADLODNCapabilities();
            pEngineClockRange.Maximum = 0.0f;
            pEngineClockRange.Minimum = 0.0f;
            pEngineClockRange.Step = 0.0f;
            pMemoryClockRange.Maximum = 0.0f;
            pMemoryClockRange.Minimum = 0.0f;
            pMemoryClockRange.Step = 0.0f;
            pVddcRange.Maximum = 0.0f;
            pVddcRange.Minimum = 0.0f;
            pVddcRange.Step = 0.0f;

            // Querying ODN Capabilities
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                // Querying range of frequencies that can be set with OverdriveN
                this.AssignValue(odnCapabilities.sEngineClockRange, ref pEngineClockRange);
                this.AssignValue(odnCapabilities.sMemoryClockRange, ref pMemoryClockRange);
                this.AssignValue(odnCapabilities.svddcRange, ref pVddcRange);
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        private int Overdrive7_RetrievePerformanceLevel(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int status = 0;

            return status;
        }

        /// <summary>
        /// Reads the capabilities once to get the level count, then updates the system (engine)
        /// clock and then the memory clock in the same context. A failure on the engine step
        /// returns before the memory clock is attempted. A memory failure after a successful engine
        /// write leaves the engine change in place.
        /// </summary>
        private int Overdrive7_UpdatePerformanceLevel(float engineClock, float memoryClock)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;

            odnCapabilities = new ADLODNCapabilities();

            // Query ODN Capabilities
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                // Modify System Clock Performance Level
                status = this.Overdrive7_UpdateSystemClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    engineClock);
                if (status != 0)
                    return status;

                // Modify Memory Clock Performance Level
                status = this.Overdrive7_UpdateMemoryClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    memoryClock);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Fetches iMaximumNumberOfPerformanceLevels levels, edits the highest enabled one and
        /// writes them back with iMode 3. It returns -20 when no level is enabled, and returns 0
        /// without any write when the converted clock already equals that level's value. The
        /// context belongs to the caller and is not destroyed here.
        /// </summary>
        private int Overdrive7_UpdateSystemClockPerformanceLevel(
            IntPtr hContext,
            int adapterIndex,
            int iMaximumNumberOfPerformanceLevels,
            float newEngineClock)
        {
            int status = 0;
            ADLODNPerformanceLevels odnPerformanceLevels;
            int iODNPerformanceLevelsSize = 0;
            int highLevel = 0;
            int iLocalEngineClock = 0;

            odnPerformanceLevels = new ADLODNPerformanceLevels();

            // Retrieve the number and values of performance levels.
            try
            {
                // The size follows the same rule as the Overdrive5 writer. For 8 levels it is
                // SizeOf(ADLODNPerformanceLevels) plus 7 × SizeOf(ADLODNPerformanceLevel).
                iODNPerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODNPerformanceLevels))
                    + Marshal.SizeOf(typeof(ADLODNPerformanceLevel)) * (iMaximumNumberOfPerformanceLevels - 1);

                odnPerformanceLevels.iSize = iODNPerformanceLevelsSize;
                odnPerformanceLevels.iNumberOfPerformanceLevels = iMaximumNumberOfPerformanceLevels;
                odnPerformanceLevels.aLevels = new ADLODNPerformanceLevel[iMaximumNumberOfPerformanceLevels];

                status = ADL.ADL2_OverdriveN_SystemClocks_Get(hContext, adapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;

                // Querying performance level with the highest index
                highLevel = this.IndexOfHighLevel(odnPerformanceLevels);
                if (highLevel == -1)
                {
                    status = -20;
                    return status;
                }
                iLocalEngineClock = ConvertNumeric.ToSavingFormat(newEngineClock, this.FrequencyPrecision);
                // For example, with levels enabled as {1, 1, 1, 0}, the highest enabled level is
                // index 2. If its iClock already equals the converted request, the set call is
                // skipped.
                if (iLocalEngineClock == odnPerformanceLevels.aLevels[highLevel].iClock)
                {
                    status = 0;
                    return status;
                }

                // Updating engine clock to new value
                odnPerformanceLevels.aLevels[highLevel].iClock = iLocalEngineClock;
                odnPerformanceLevels.iMode = 3;
                // This uses this.AdapterIndex rather than the adapterIndex parameter. The two
                // agree, since the only caller passes this.AdapterIndex.
                status = ADL.ADL2_OverdriveN_SystemClocks_Set(hContext, this.AdapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }

            return status;
        }

        /// <summary>
        /// Does for the memory clock list what the engine writer does for system clocks, with the
        /// same -20 result, the same skip when the value is unchanged, and the same iMode 3. The
        /// caller owns the context.
        /// </summary>
        private int Overdrive7_UpdateMemoryClockPerformanceLevel(
            IntPtr hContext,
            int adapterIndex,
            int iMaximumNumberOfPerformanceLevels,
            float newMemoryClock)
        {
            int status = 0;
            ADLODNPerformanceLevels odnPerformanceLevels;
            int iODNPerformanceLevelsSize = 0;
            int highLevel = 0;
            int iLocalMemoryClock = 0;

            odnPerformanceLevels = new ADLODNPerformanceLevels();

            // Retrieve the number and values of performance levels.
            try
            {
                iODNPerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODNPerformanceLevels))
                    + Marshal.SizeOf(typeof(ADLODNPerformanceLevel)) * (iMaximumNumberOfPerformanceLevels - 1);

                odnPerformanceLevels.iSize = iODNPerformanceLevelsSize;
                odnPerformanceLevels.iNumberOfPerformanceLevels = iMaximumNumberOfPerformanceLevels;
                odnPerformanceLevels.aLevels = new ADLODNPerformanceLevel[iMaximumNumberOfPerformanceLevels];

                status = ADL.ADL2_OverdriveN_MemoryClocks_Get(hContext, adapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;

                // Querying performance level with the highest index
                highLevel = this.IndexOfHighLevel(odnPerformanceLevels);
                if (highLevel == -1)
                {
                    status = -20;
                    return status;
                }
                iLocalMemoryClock = ConvertNumeric.ToSavingFormat(newMemoryClock, this.FrequencyPrecision);
                if (iLocalMemoryClock == odnPerformanceLevels.aLevels[highLevel].iClock)
                {
                    status = 0;
                    return status;
                }

                // Updating memory clock to new value
                odnPerformanceLevels.aLevels[highLevel].iClock = iLocalMemoryClock;
                odnPerformanceLevels.iMode = 3;
                status = ADL.ADL2_OverdriveN_MemoryClocks_Set(hContext, this.AdapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }

            return status;
        }

        /// <summary>
        /// Used for the current clocks in RetrieveClockInfo. It returns the clocks of the highest
        /// enabled system level and memory level, in display units, using one context. The engine
        /// read happens first; if it fails, the memory clock stays 0.
        /// </summary>
        private int Overdrive7_RetrievePerformanceMaximumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;

            odnCapabilities = new ADLODNCapabilities();
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // Query ODN Capabilities
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                // Retrieve System Clock Performance Level that has highest index.
                status = this.Overdrive7_RetrieveSystemClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    true,
                    out pEngineClock);
                if (status != 0)
                    return status;

                // Retrieve Memory Clock Performance Level that has highest index.
                status = this.Overdrive7_RetrieveMemoryClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    true,
                    out pMemoryClock);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Works like the maximum reader but uses the lowest enabled level of each list.
        /// RetrievePerformanceMinimumLevel calls it on version 7.
        /// </summary>
        private int Overdrive7_RetrievePerformanceMinimumLevel(out float pEngineClock, out float pMemoryClock)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLODNCapabilities odnCapabilities;

            odnCapabilities = new ADLODNCapabilities();
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // Query ODN Capabilities
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_OverdriveN_Capabilities_Get(hAdlContext, this.AdapterIndex, ref odnCapabilities);
                if (status != 0)
                    return status;

                // Retrieve System Clock Performance Level that has lowest index.
                status = this.Overdrive7_RetrieveSystemClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    false,
                    out pEngineClock);
                if (status != 0)
                    return status;

                // Retrieve Memory Clock Performance Level that has lowest index.
                status = this.Overdrive7_RetrieveMemoryClockPerformanceLevel(
                    hAdlContext,
                    this.AdapterIndex,
                    odnCapabilities.iMaximumNumberOfPerformanceLevels,
                    false,
                    out pMemoryClock);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// Returns 0 with a clock of 0 when the fetched list is empty, but returns ADL_ERR when the
        /// list has entries and none of them is enabled. bHighLevel chooses the direction of the
        /// scan, and the chosen iClock is converted for display with FrequencyPrecision.
        /// </summary>
        private int Overdrive7_RetrieveSystemClockPerformanceLevel(
            IntPtr hContext,
            int adapterIndex,
            int iMaximumNumberOfPerformanceLevels,
            bool bHighLevel,
            out float pEngineClock)
        {
            int status = 0;
            ADLODNPerformanceLevels odnPerformanceLevels;
            int iODNPerformanceLevelsSize = 0;
            int level = 0;

            // initialize the return value
            pEngineClock = 0.0f;

            // Retrieve the number and values of performance levels.
            try
            {
                iODNPerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODNPerformanceLevels))
                    + Marshal.SizeOf(typeof(ADLODNPerformanceLevel)) * (iMaximumNumberOfPerformanceLevels - 1);

                odnPerformanceLevels = new ADLODNPerformanceLevels();
                odnPerformanceLevels.iSize = iODNPerformanceLevelsSize;
                odnPerformanceLevels.iNumberOfPerformanceLevels = iMaximumNumberOfPerformanceLevels;
                odnPerformanceLevels.aLevels = new ADLODNPerformanceLevel[iMaximumNumberOfPerformanceLevels];

                status = ADL.ADL2_OverdriveN_SystemClocks_Get(hContext, adapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;

                if (odnPerformanceLevels.aLevels.Length == 0)
                    return status;

                if (bHighLevel)
                {
                    level = this.IndexOfHighLevel(odnPerformanceLevels);
                }
                else
                {
                    level = this.IndexOfLowLevel(odnPerformanceLevels);
                }

                if (level == -1)
                {
                    status = ADLConst.ADL_ERR;
                    return status;
                }

                // Convert the value of clock
                pEngineClock = ConvertNumeric.ToDisplayFormat(odnPerformanceLevels.aLevels[level].iClock, this.FrequencyPrecision);
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }

            return status;
        }

        /// <summary>
        /// The memory counterpart of the system clock reader, with the same results for an empty
        /// list and for a list with no enabled level. The caller owns the context.
        /// </summary>
        private int Overdrive7_RetrieveMemoryClockPerformanceLevel(
            IntPtr hContext,
            int adapterIndex,
            int iMaximumNumberOfPerformanceLevels,
            bool bHighLevel,
            out float pMemoryClock)
        {
            int status = 0;
            ADLODNPerformanceLevels odnPerformanceLevels;
            int iODNPerformanceLevelsSize = 0;
            int level = 0;

            // initialize the return value
            pMemoryClock = 0.0f;

            // Retrieve the number and values of performance levels.
            try
            {
                iODNPerformanceLevelsSize = Marshal.SizeOf(typeof(ADLODNPerformanceLevels))
                    + Marshal.SizeOf(typeof(ADLODNPerformanceLevel)) * (iMaximumNumberOfPerformanceLevels - 1);

                odnPerformanceLevels = new ADLODNPerformanceLevels();
                odnPerformanceLevels.iSize = iODNPerformanceLevelsSize;
                odnPerformanceLevels.iNumberOfPerformanceLevels = iMaximumNumberOfPerformanceLevels;
                odnPerformanceLevels.aLevels = new ADLODNPerformanceLevel[iMaximumNumberOfPerformanceLevels];

                status = ADL.ADL2_OverdriveN_MemoryClocks_Get(hContext, adapterIndex, ref odnPerformanceLevels);
                if (status != 0)
                    return status;

                if (odnPerformanceLevels.aLevels.Length == 0)
                    return status;

                if (bHighLevel)
                {
                    level = this.IndexOfHighLevel(odnPerformanceLevels);
                }
                else
                {
                    level = this.IndexOfLowLevel(odnPerformanceLevels);
                }

                if (level == -1)
                {
                    status = ADLConst.ADL_ERR;
                    return status;
                }

                // Convert the value of clock
                pMemoryClock = ConvertNumeric.ToDisplayFormat(odnPerformanceLevels.aLevels[level].iClock, this.FrequencyPrecision);
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }

            return status;
        }
        #endregion


        #region Overdrive 8 Implementation
        /// <summary>
        /// Reads the PM log in its own context. Only the engine clock, memory clock and activity
        /// are taken from its sensors, and only from sensors whose supported field is 1, so the
        /// rest of the zeroed holder stays 0.
        /// </summary>
        private int Overdrive8_RetrieveCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLPMLogDataOutput logData;

            logData = new ADLPMLogDataOutput();

            if (pGraphicsPMActivity == null)
                return status;

            pGraphicsPMActivity.EngineClock = 0;
            pGraphicsPMActivity.MemoryClock = 0;
            pGraphicsPMActivity.Vddc = 0;
            pGraphicsPMActivity.ActivityPercent = 0;
            pGraphicsPMActivity.CurrentPerformanceLevel = 0;
            pGraphicsPMActivity.CurrentBusSpeed = 0;
            pGraphicsPMActivity.CurrentBusLanes = 0;
            pGraphicsPMActivity.MaximumBusLanes = 0;

            //Retrieve the current activity information.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_New_QueryPMLogData_Get(hAdlContext, this.AdapterIndex, ref logData);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            // update the return value
            this.AssignValue(logData, ref pGraphicsPMActivity);

            return status;
        }

        /// <summary>
        /// Reports a speed of 0 with status 0 when the sensor is not marked supported. A zero speed
        /// can therefore come either from a stopped fan or from a missing sensor.
        /// </summary>
        private int Overdrive8_RetrieveFanSpeed(out float pFanSpeed, out FanSpeedType pFanSpeedType)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLPMLogDataOutput logData;
            int index = 0;

            logData = new ADLPMLogDataOutput();
            pFanSpeed = 0.0f;
            // The sensor read below is the fan percentage sensor.
            pFanSpeedType = FanSpeedType.Percent;

            //Retrieve the current activity information.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_New_QueryPMLogData_Get(hAdlContext, this.AdapterIndex, ref logData);
                if (status != 0)
                    return status;

                // update the return value
                index = (int)Sensors.ADLSensorType.FanPercentage_ASIC;
                if (logData.sensors[index].supported == 1)
                    pFanSpeed = logData.sensors[index].value;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            return status;
        }

        /// <summary>
        /// The copy runs after the context has been destroyed and reads only the edge temperature
        /// sensor. AssignTemperatureValue returns 0 when the log's size field is 0.
        /// </summary>
        private int Overdrive8_RetrieveTemperature(ref float pCurrentTemperature)
        {
            int status = 0;
            IntPtr hAdlContext = IntPtr.Zero;
            ADLPMLogDataOutput logData;

            logData = new ADLPMLogDataOutput();

            // initialize the return value
            pCurrentTemperature = 0.0f;

            // Retrieve the temperature information.
            try
            {
                status = ADL.ADL2_Main_Control_Create(1, ref hAdlContext);
                if (status != 0)
                    return status;

                status = ADL.ADL2_New_QueryPMLogData_Get(hAdlContext, this.AdapterIndex, ref logData);
                if (status != 0)
                    return status;
            }
            catch
            {
                status = ADLConst.ADL_ERR;
            }
            finally
            {
                if (hAdlContext != IntPtr.Zero)
                    ADL.ADL2_Main_Control_Destroy(hAdlContext);
            }

            // update the return value
            this.AssignTemperatureValue(logData, ref pCurrentTemperature);

            return status;
        }
        #endregion


        #region Public Function Implementation of IAmdRadeonGraphics Interface
        /// <summary>
        /// Converts all six engine values and all six memory values from ADL units with
        /// FrequencyPrecision. A null destination is ignored, and RetrieveClockInfo has already
        /// rejected that case.
        /// </summary>
        private void AssignValue(ADLAdapterODClockInfo sourceInfo, ref GraphicsAdapterClockInfo destinationInfo)
        {
            // the validation
            if (destinationInfo is null)
                return;


            // Assign values for EngineClock
            destinationInfo.EngineClock.Default = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iDefaultClock, this.FrequencyPrecision);
            destinationInfo.EngineClock.Current = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iCurrentClock, this.FrequencyPrecision);
            destinationInfo.EngineClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iMaxClock, this.FrequencyPrecision);
            destinationInfo.EngineClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iMinClock, this.FrequencyPrecision);
            destinationInfo.EngineClock.Requested = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iRequestedClock, this.FrequencyPrecision);
            destinationInfo.EngineClock.Step = ConvertNumeric.ToDisplayFormat(sourceInfo.sEngineClock.iStepClock, this.FrequencyPrecision);


            // Assign values for MemoryClock
            destinationInfo.MemoryClock.Default = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iDefaultClock, this.FrequencyPrecision);
            destinationInfo.MemoryClock.Current = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iCurrentClock, this.FrequencyPrecision);
            destinationInfo.MemoryClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iMaxClock, this.FrequencyPrecision);
            destinationInfo.MemoryClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iMinClock, this.FrequencyPrecision);
            destinationInfo.MemoryClock.Requested = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iRequestedClock, this.FrequencyPrecision);
            destinationInfo.MemoryClock.Step = ConvertNumeric.ToDisplayFormat(sourceInfo.sMemoryClock.iStepClock, this.FrequencyPrecision);
        }

        /// <summary>
        /// Copies only Maximum and Minimum and leaves Default, Current, Requested and Step
        /// untouched. There is no null check here, so the destination has to be non-null, which
        /// RetrieveClockInfo ensures.
        /// </summary>
        private void AssignValue(ref GraphicsParameterRange engineClockRange, ref GraphicsParameterRange memoryClockRange, ref GraphicsAdapterClockInfo destinationInfo)
        {
            // Assign values for EngineClock
            destinationInfo.EngineClock.Maximum = engineClockRange.Maximum;
            destinationInfo.EngineClock.Minimum = engineClockRange.Minimum;

            // Assign values for MemoryClock
            destinationInfo.MemoryClock.Maximum = memoryClockRange.Maximum;
            destinationInfo.MemoryClock.Minimum = memoryClockRange.Minimum;
        }

        /// <summary>
        /// Converts the clocks for display and then rounds them to int with Convert.ToInt32, which
        /// sends halves to even. The remaining fields are copied unchanged.
        /// </summary>
        private void AssignValue(ADLPMActivity sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.EngineClock, this.FrequencyPrecision));
            destinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.MemoryClock, this.FrequencyPrecision));
            destinationData.Vddc = sourceData.Vddc;
            destinationData.ActivityPercent = sourceData.ActivityPercent;
            destinationData.CurrentPerformanceLevel = sourceData.CurrentPerformanceLevel;
            destinationData.CurrentBusSpeed = sourceData.CurrentBusSpeed;
            destinationData.CurrentBusLanes = sourceData.CurrentBusLanes;
            destinationData.MaximumBusLanes = sourceData.MaximumBusLanes;
        }

        /// <summary>
        /// Copies the Overdrive5 fan limits field by field. Both the percent limits and the RPM
        /// limits are kept.
        /// </summary>
        private void AssignValue(ADLFanSpeedInfo sourceData, ref GraphicsFanSpeedInfo destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.Flags = sourceData.Flags;
            destinationData.MinPercent = sourceData.MinPercent;
            destinationData.MaxPercent = sourceData.MaxPercent;
            destinationData.MinRPM = sourceData.MinRPM;
            destinationData.MaxRPM = sourceData.MaxRPM;
        }

        /// <summary>
        /// The clock limits go through FrequencyPrecision. The Vddc limits are copied unchanged.
        /// </summary>
        private void AssignValue(ADLODParameters sourceData, ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange, ref GraphicsParameterRange pVddcRange)
        {
            // Assign values for EngineClock
            pEngineClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMax, this.FrequencyPrecision);
            pEngineClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMin, this.FrequencyPrecision);
            pEngineClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iStep, this.FrequencyPrecision);

            // Assign values for MemoryClock
            pMemoryClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMax, this.FrequencyPrecision);
            pMemoryClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMin, this.FrequencyPrecision);
            pMemoryClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iStep, this.FrequencyPrecision);

            // Assign values for Vddc
            pVddcRange.Maximum = sourceData.sVddc.iMax;
            pVddcRange.Minimum = sourceData.sVddc.iMin;
            pVddcRange.Step = sourceData.sVddc.iStep;
        }

        private void AssignValue(ref ADLODParameters sourceParameters, ref ADLODPerformanceLevels sourcePerformanceLevels, ref GraphicsAdapterClockInfo pDestinationData)
        {
            int highIndex = 0;

            // the highest level index
            highIndex = sourcePerformanceLevels.aLevels.Length - 1;


            // Assign ranges values for EngineClock
            pDestinationData.EngineClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iMax, this.FrequencyPrecision);
            pDestinationData.EngineClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iMin, this.FrequencyPrecision);
            pDestinationData.EngineClock.Step = ConvertNumeric.ToDisplayFormat(sourceParameters.sEngineClock.iStep, this.FrequencyPrecision);

            // Assign current value for EngineClock
            pDestinationData.EngineClock.Current = ConvertNumeric.ToDisplayFormat(sourcePerformanceLevels.aLevels[highIndex].iEngineClock, this.FrequencyPrecision);


            // Assign ranges values for MemoryClock
            pDestinationData.MemoryClock.Maximum = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iMax, this.FrequencyPrecision);
            pDestinationData.MemoryClock.Minimum = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iMin, this.FrequencyPrecision);
            pDestinationData.MemoryClock.Step = ConvertNumeric.ToDisplayFormat(sourceParameters.sMemoryClock.iStep, this.FrequencyPrecision);

            // Assign current value for MemoryClock
            pDestinationData.MemoryClock.Current = ConvertNumeric.ToDisplayFormat(sourcePerformanceLevels.aLevels[highIndex].iMemoryClock, this.FrequencyPrecision);
        }

        /// <summary>
        /// Returns the clocks of the first level, which the Overdrive5 minimum reader uses as the
        /// minimum. A null or empty array gives 0 for both outputs.
        /// </summary>
        private void AssignValue(ref ADLODPerformanceLevels sourceData, out float pEngineClock, out float pMemoryClock)
        {
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // the validation
            if (sourceData.aLevels is null)
                return;
            if (sourceData.aLevels.Length == 0)
                return;

            // Get engine & memory performance values.
            pEngineClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iEngineClock, this.FrequencyPrecision);
            pMemoryClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iMemoryClock, this.FrequencyPrecision);
        }

        /// <summary>
        /// Vddc is always set to 0 on this path. The clocks are converted and rounded as on the
        /// Overdrive5 path.
        /// </summary>
        private void AssignValue(ADLOD6CurrentStatus sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iEngineClock, this.FrequencyPrecision));
            destinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iMemoryClock, this.FrequencyPrecision));
            destinationData.Vddc = 0;
            destinationData.ActivityPercent = sourceData.iActivityPercent;
            destinationData.CurrentPerformanceLevel = sourceData.iCurrentPerformanceLevel;
            destinationData.CurrentBusSpeed = sourceData.iCurrentBusSpeed;
            destinationData.CurrentBusLanes = sourceData.iCurrentBusLanes;
            destinationData.MaximumBusLanes = sourceData.iMaximumBusLanes;
        }

        private void AssignValue(ADLOD6ThermalControllerCaps sourceData, ref GraphicsFanSpeedInfo destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.Flags = sourceData.iCapabilities;
            destinationData.MinPercent = sourceData.iFanMinPercent;
            destinationData.MaxPercent = sourceData.iFanMaxPercent;
            destinationData.MinRPM = sourceData.iFanMinRPM;
            destinationData.MaxRPM = sourceData.iFanMaxRPM;
        }

        /// <summary>
        /// Converts the engine and memory capability ranges with FrequencyPrecision. Any Vddc range
        /// is filled separately from the power control info.
        /// </summary>
        private void AssignValue(ADLOD6Capabilities sourceData, ref GraphicsParameterRange pEngineClockRange, ref GraphicsParameterRange pMemoryClockRange)
        {
            // Assign values for EngineClock
            pEngineClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iMax, this.FrequencyPrecision);
            pEngineClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iMin, this.FrequencyPrecision);
            pEngineClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClockRange.iStep, this.FrequencyPrecision);

            // Assign values for MemoryClock
            pMemoryClockRange.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iMax, this.FrequencyPrecision);
            pMemoryClockRange.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iMin, this.FrequencyPrecision);
            pMemoryClockRange.Step = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClockRange.iStep, this.FrequencyPrecision);
        }

        private void AssignValue(ADLOD6PowerControlInfo sourceData, ref GraphicsParameterRange pVddcRange)
        {
            // Assign values for Vddc
            pVddcRange.Maximum = sourceData.iMaxValue;
            pVddcRange.Minimum = sourceData.iMinValue;
            pVddcRange.Step = sourceData.iStepValue;
        }

        /// <summary>
        /// Returns the clocks of the first level of the Overdrive6 state. A null or empty array
        /// gives 0 for both outputs.
        /// </summary>
        private void AssignValue(ref ADLOD6StateInfo sourceData, out float pEngineClock, out float pMemoryClock)
        {
            pEngineClock = 0.0f;
            pMemoryClock = 0.0f;

            // the validation
            if (sourceData.aLevels is null)
                return;
            if (sourceData.aLevels.Length == 0)
                return;

            // Get engine & memory performance values.
            pEngineClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iEngineClock, this.FrequencyPrecision);
            pMemoryClock = ConvertNumeric.ToDisplayFormat(sourceData.aLevels[0].iMemoryClock, this.FrequencyPrecision);
        }

        /// <summary>
        /// The OverdriveN core clock becomes EngineClock, and the core performance level becomes
        /// CurrentPerformanceLevel. The clocks are converted and rounded as elsewhere, and Vddc is
        /// copied without conversion.
        /// </summary>
        private void AssignValue(ADLODNPerformanceStatus sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iCoreClock, this.FrequencyPrecision));
            destinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iMemoryClock, this.FrequencyPrecision));
            destinationData.Vddc = sourceData.iVDDC;
            destinationData.ActivityPercent = sourceData.iGPUActivityPercent;
            destinationData.CurrentPerformanceLevel = sourceData.iCurrentCorePerformanceLevel;
            destinationData.CurrentBusSpeed = sourceData.iCurrentBusSpeed;
            destinationData.CurrentBusLanes = sourceData.iCurrentBusLanes;
            destinationData.MaximumBusLanes = sourceData.iMaximumBusLanes;
        }

        /// <summary>
        /// Applies FrequencyPrecision to the minimum, maximum and step alike, including when the
        /// caller passes the Vddc range.
        /// </summary>
        private void AssignValue(ADLODNParameterRange sourceData, ref GraphicsParameterRange destinationData)
        {
            // the validation
            if (destinationData is null)
                return;
            destinationData.Maximum = ConvertNumeric.ToDisplayFormat(sourceData.iMax, this.FrequencyPrecision);
            destinationData.Minimum = ConvertNumeric.ToDisplayFormat(sourceData.iMin, this.FrequencyPrecision);
            destinationData.Step = ConvertNumeric.ToDisplayFormat(sourceData.iStep, this.FrequencyPrecision);
        }

        private void AssignValue(ADLODNParameterRange sourceData, ref GraphicsFanSpeedInfo destinationData)
        {
            // the validation
            if (destinationData is null)
                return;

            destinationData.Flags = sourceData.iMode;
            destinationData.MinPercent = 0;
            destinationData.MaxPercent = 0;

            // Minimum / Maximum
            destinationData.MinRPM = sourceData.iMin;
            destinationData.MaxRPM = sourceData.iMax;
        }

        /// <summary>
        /// A size of 0 means there is no log data, and the holder keeps its zeroed fields. Unlike
        /// the other activity paths, sensor values are used without FrequencyPrecision conversion.
        /// The engine clock is rounded with Convert.ToInt32, and the memory clock and load are
        /// assigned as they are.
        /// </summary>
        private void AssignValue(ADLPMLogDataOutput sourceData, ref GraphicsPowerManagementActivity destinationData)
        {
            int index = 0;

            // the validation
            if (destinationData is null)
                return;
            if (sourceData.size == 0)
                return;

            // Gets GPU clock Frequency
            index = (int)Sensors.ADLSensorType.GFX_SCLK;
            if (sourceData.sensors[index].supported == 1)
            {
                destinationData.EngineClock = Convert.ToInt32(sourceData.sensors[index].value);
            }

            // Gets GPU ram frequency
            index = (int)Sensors.ADLSensorType.GFX_MCLK;
            if (sourceData.sensors[index].supported == 1)
            {
                destinationData.MemoryClock = sourceData.sensors[index].value;
            }

            // Gets Graphics Core Load
            index = (int)Sensors.ADLSensorType.Graphics_Load;
            if (sourceData.sensors[index].supported == 1)
            {
                destinationData.ActivityPercent = sourceData.sensors[index].value;
            }
        }

        /// <summary>
        /// Reads only the edge temperature sensor. Its value is used as it is, without the 0.001
        /// scaling applied on the Overdrive5 and Overdrive6 paths.
        /// </summary>
        private void AssignTemperatureValue(ADLPMLogDataOutput sourceData, ref float pCurrentTemperature)
        {
            int index = 0;

            // initialize the return value
            pCurrentTemperature = 0.0f;

            // the validation
            if (sourceData.size == 0)
                return;

            index = (int)Sensors.ADLSensorType.Temperature_Edge;
            if (sourceData.sensors[index].supported == 1)
            {
                pCurrentTemperature = sourceData.sensors[index].value;
            }
        }
        #endregion


        #region Non-Public Functions
        #region Overdrive 8
        /// <summary>
        /// Scans from the end for the first level whose iEnabled is nonzero. For example, iEnabled
        /// {1, 1, 0, 0} gives 1. An array with every level disabled, or an empty array, gives -1,
        /// which callers turn into -20 or ADL_ERR.
        /// </summary>
        private int IndexOfHighLevel(ADLODNPerformanceLevels sourceADLODNPerformanceLevels)
        {
            int tempPower = -1;

            if (sourceADLODNPerformanceLevels.aLevels.Length == 0)
                return tempPower;

            for (int i = (sourceADLODNPerformanceLevels.aLevels.Length - 1); i >= 0; i--)
            {
                if (sourceADLODNPerformanceLevels.aLevels[i].iEnabled == 0)
                    continue;

                tempPower = i;
                break;
            }

            return tempPower;
        }

        /// <summary>
        /// Scans forward for the first enabled level: {0, 1, 1} gives 1. An empty array or one with
        /// no enabled level returns -1, as in IndexOfHighLevel.
        /// </summary>
        private int IndexOfLowLevel(ADLODNPerformanceLevels sourceADLODNPerformanceLevels)
        {
            int tempPower = -1;

            if (sourceADLODNPerformanceLevels.aLevels.Length == 0)
                return tempPower;

            for (int i = 0; i < sourceADLODNPerformanceLevels.aLevels.Length; i++)
            {
                if (sourceADLODNPerformanceLevels.aLevels[i].iEnabled == 0)
                    continue;

                tempPower = i;
                break;
            }

            return tempPower;
        }
        #endregion
        #endregion
    }
}
