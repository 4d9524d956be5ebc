/*
 * Wraps one NVIDIA GPU, identified by adapter index and PCI location, behind the IGraphicsHardware
 * and INvidiaGeForceGraphics interfaces. Through the static NvApiWrapper it reads and tunes
 * clocks, core voltages, fan speed, the power limit and the thermal limit. The constructor creates
 * a native instance handle and caches identity, display and SLI data. Each later public call
 * forwards to a private Retrieve or Update helper, which passes that handle plus AdapterIndex to
 * the wrapper and checks its integer status, where 0 means success. Raw driver integers become
 * display floats through ConvertNumeric with FrequencyPrecision or VoltagePrecision, or through
 * fixed divisors of 1000 and 256, and writes apply the reverse scaling.
 */
namespace Norrano.GraphicsCard.Nvidia
{
    using Norrano.GraphicsCard.Common;
    using Norrano.GraphicsCard.Common.Nvidia;
    using Norrano.GraphicsCard.Language;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;

    /// <summary>
    /// Holds the native handle and the cached adapter properties for one card. Failures in the
    /// constructor's driver queries are caught, leaving Supported false and the identity fields at
    /// whatever they held when the failure happened. Many getters fill a caller-owned ref structure
    /// and drop the helper's status, so a caller cannot tell an unchanged structure from a failed
    /// read.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [Serializable]
    public class NvidiaGpu : INvidiaGeForceGraphics, IGraphicsHardware, IDisposable
    {
        #region Attributes
        /// <summary>
        /// Native instance handle from NvApiWrapper.NvCreateInstance, or IntPtr.Zero when creation
        /// failed. Every wrapper call in this class passes it together with AdapterIndex, including
        /// calls made after a failed creation.
        /// </summary>
        protected System.IntPtr m_gpuHandler;

        #region Additional Attributions
        /// <summary>
        /// Source of the localized titles returned by the GetTitle overloads and
        /// GetThermalTargetTitle. It is created before the native handle, so it exists even when no
        /// handle is obtained. It is the only member that Dispose(bool) releases.
        /// </summary>
        private NvidiaLanduageProvider m_languageProvider;
        #endregion
        #endregion

        #region Construct
        /// <summary>
        /// Sets defaults first, then queries the driver in a fixed order: handle, frequency
        /// precision, display info, PCI identifiers, bus and slot, then SLI status. An exception
        /// anywhere in that sequence marks the adapter unsupported but keeps the fields already
        /// written. For example, a throw in the SLI query leaves real PCI IDs in place with
        /// Supported false.
        /// </summary>
        public NvidiaGpu(
            string name,
            int adapterIndex,
            int busNumber,
            int deviceNumber,
            int functionNumber
            )
        {
            // Every local starts at a neutral value because ref arguments must be definitely
            // assigned before the wrapper calls that fill them.
            int nvAPIReturnCode = 0;
            string pDisplayName = string.Empty;
            int pDisplayType = 0;
            int pDisplayOutputType = 0;
            int pDisplayConnector = 0;
            uint pDeviceId = 0;
            uint pSubSystemId = 0;
            uint pRevisionId = 0;
            uint pExtDeviceId = 0;
            int pBusId = 0;
            int pBusSlotId = 0;
            bool bIsSliAvailable = false;
            bool bSliEnabled = false;

            // Member Variables Initialization
            InitMemberVariables4IGraphicsHardware(name, adapterIndex, busNumber, deviceNumber, functionNumber);

            // Runs before the try, so Supported, both precisions and the display and SLI fields
            // have defaults even when the handle cannot be created or a later query throws.
            InitMemberVariables4INvidiaGeForceGraphics();

            try
            {
                m_languageProvider = new NvidiaLanduageProvider();

                // Create GPU Instance
                m_gpuHandler = NvApiWrapper.NvCreateInstance();
                // A zero handle means no NVAPI instance. Returning here leaves Supported false
                // from the defaults, while the language provider above already exists, so the
                // title methods still work.
                if (m_gpuHandler == IntPtr.Zero)
                {
                    return;
                }

                // FrequencyPrecision is the scale that UpdateClock and the clock and activity
                // AssignValue overloads hand to ConvertNumeric. It is read here, once, before any
                // clock is read or written.
                this.FrequencyPrecision = NvApiWrapper.NvGetPrecision(this.m_gpuHandler);

                // Voltage Precision always fix to 1.
                this.VoltagePrecision = 1.0f;

                // Supported turns true before the remaining queries. If any of them throws, the
                // catch below turns it back to false.
                this.Supported = true;

                // Retrieve information from GPU
                // Display Information
                nvAPIReturnCode = this.RetrieveDisplayInfo
                                      (
                                          ref pDisplayName,
                                          ref pDisplayType,
                                          ref pDisplayOutputType,
                                          ref pDisplayConnector
                                      );
                // The display fields are copied only on a zero status; otherwise they keep the
                // zeros from the defaults. The name that RetrieveDisplayInfo returns is not
                // stored, so DisplayName keeps its empty default.
                if (nvAPIReturnCode == 0)
                {
                    this.DisplayType = pDisplayType;
                    this.DisplayOutputType = pDisplayOutputType;
                    this.DisplayConnector = pDisplayConnector;
                }

                // PCI Information
                NvApiWrapper.NvGetPCIIdentifiers
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        ref pDeviceId,
                        ref pSubSystemId,
                        ref pRevisionId,
                        ref pExtDeviceId
                    );
                // The PCI status is not checked. These four properties take whatever the ref
                // locals hold after the call, which is 0 for any value the wrapper did not write.
                this.DeviceVendorId = pDeviceId;
                this.SubSystemId = pSubSystemId;
                this.RevisionId = pRevisionId;
                this.ExtDeviceId = pExtDeviceId;

                // Bus and slot come from the driver. The bus ID replaces the busNumber passed to
                // the constructor, and SlotID has no other source.
                pBusId = NvApiWrapper.NvGetBusId(this.m_gpuHandler, this.AdapterIndex);
                pBusSlotId = NvApiWrapper.NvGetBusSlotId(this.m_gpuHandler, this.AdapterIndex);
                this.BusNumber = pBusId;
                this.SlotID = pBusSlotId;

                // SLI Settings
                NvApiWrapper.NvGetSLIGroupStatus
                    (
                        this.m_gpuHandler,
                        ref bIsSliAvailable,
                        ref bSliEnabled
                    );
                // Only availability and the enabled flag are read. SliMasterAdapter keeps false
                // from the defaults.
                this.SliSupported = bIsSliAvailable;
                this.SliEnabled = bSliEnabled;
            }
            catch
            {
                // Swallows any exception from the queries above. Fields assigned before the
                // failure keep their values, so only Supported signals the problem.
                this.Supported = false;
            }
        }
        #endregion

        #region IGraphicsHardware
        /// <summary>
        /// These properties have protected setters. They are written by the constructor and its two
        /// init helpers, and a subclass may also write them.
        /// </summary>
        public GraphicsHardwareVendor Vendor { get; protected set; }
        public string ProductName { get; protected set; }
        public int AdapterIndex { get; protected set; }
        public int BusNumber { get; protected set; }
        public int DeviceNumber { get; protected set; }
        public int FunctionNumber { get; protected set; }
        /// <summary>
        /// Supported is true only when a nonzero handle was created and every constructor query
        /// after it finished without throwing.
        /// </summary>
        public bool Supported { get; protected set; }
        public uint DeviceVendorId { get; protected set; }
        public uint SubSystemId { get; protected set; }
        public uint RevisionId { get; protected set; }
        public uint ExtDeviceId { get; protected set; }
        /// <summary>
        /// Both precisions are passed to ConvertNumeric.ToDisplayFormat on reads and ToSavingFormat
        /// on writes; the conversion arithmetic itself lives in ConvertNumeric.
        /// </summary>
        public float FrequencyPrecision { get; protected set; }
        public float VoltagePrecision { get; protected set; }
        /// <summary>
        /// Set and checked by Dispose(bool), so that a second Dispose call returns at once.
        /// </summary>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Replaces the caller's structure with one whose three strings are empty, then fills only
        /// Version. A failed wrapper call makes RetrieveVideoBiosVersion yield an empty string, and
        /// its status is not passed on, so an empty Version is the only sign of failure. PartNumber
        /// and BiosDate always come back empty.
        /// </summary>
        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            pVideoBiosInfo = new GraphicsVideoBiosInfo
            {
                PartNumber = string.Empty,
                Version = string.Empty,
                BiosDate = string.Empty
            };

            string pszVideoBiosInfo;
            this.RetrieveVideoBiosVersion(out pszVideoBiosInfo);
            pVideoBiosInfo.Version = pszVideoBiosInfo;
        }
        #endregion

        #region INvidiaGeForceGraphics
        public string DisplayName { get; protected set; }
        public int DisplayType { get; protected set; }
        public int DisplayOutputType { get; protected set; }
        public int DisplayConnector { get; protected set; }
        public int SlotID { get; protected set; }
        public bool SliSupported { get; protected set; }
        public bool SliEnabled { get; protected set; }
        public bool SliMasterAdapter { get; protected set; }

        /// <summary>
        /// Retrieve Clock Infomation
        /// </summary>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            // The status from RetrieveClockInfo is discarded. On a nonzero status the caller's
            // structure is left as passed, while exceptions from the wrapper propagate.
            this.RetrieveClockInfo(ref pAdapterClockInfo);
        }

        public void SetClock(float engineClock, float memoryClock)
        {
            // UpdateClock's status is dropped here, so a rejected clock is invisible to the
            // caller. Conversion or wrapper exceptions still propagate. Callers that need the
            // status can call the public UpdateClock directly.
            this.UpdateClock(engineClock, memoryClock);
        }
        #endregion

        #region CoreVoltage
        /// <summary>
        /// Retrieving Core voltage Information
        /// </summary>
        public void GetCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            // The status is discarded. The structure changes only when NvGetCoreVoltageInfo
            // succeeds, and values are rounded as in the voltage AssignValue overload.
            this.RetrieveCoreVoltageInfo(ref pPowerControlInfo);
        }

        public void SetCoreVoltage(float requestCoreVoltage)
        {
            // The value is converted with VoltagePrecision by UpdateCoreVoltage, whose status is
            // dropped; exceptions propagate.
            this.UpdateCoreVoltage(requestCoreVoltage);
        }

        /// <summary>
        /// Retrieving Maximum Core voltage Information
        /// </summary>
        public void GetMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            // Same pattern as GetCoreVoltageInfo, but reads the maximum-voltage structure from the
            // driver.
            this.RetrieveMaximumCoreVoltageInfo(ref pPowerControlInfo);
        }

        public void SetMaximumCoreVoltage(float requestCoreVoltage)
        {
            // UpdateMaximumCoreVoltage converts with VoltagePrecision and writes through
            // NvSetMaximumCoreVoltage; its status is not returned.
            this.UpdateMaximumCoreVoltage(requestCoreVoltage);
        }

        /// <summary>
        /// Retrieving Minimum Core voltage Information
        /// </summary>
        public void GetMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            // Same pattern as GetCoreVoltageInfo, reading the minimum-voltage structure through
            // the ref overload of RetrieveMinimumCoreVoltageInfo.
            this.RetrieveMinimumCoreVoltageInfo(ref pPowerControlInfo);
        }

        public void GetMinimumCoreVoltageOffset(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision)
        {
            // Resolves to the out overload, which reports iCurrent minus iDefault of the
            // minimum-voltage entry in raw units together with VoltagePrecision, so the caller
            // applies the scale itself.
            this.RetrieveMinimumCoreVoltageInfo(out pMinimumCoreVoltageOffset, out pVoltagePrecision);
        }

        public void SetMinimumCoreVoltage(float requestCoreVoltage)
        {
            // UpdateMinimumCoreVoltage converts with VoltagePrecision and writes through
            // NvSetMinimumCoreVoltage; its status is dropped.
            this.UpdateMinimumCoreVoltage(requestCoreVoltage);
        }
        #endregion

        #region PowerControl
        /// <summary>
        /// Retrieving Voltage Status
        /// </summary>        
        public void GetVoltageStatus(ref float pCurrentVoltagemV)
        {
            // RetrieveVoltageStatus zeroes the value before reading, so a failed read reports 0
            // rather than the caller's previous value.
            this.RetrieveVoltageStatus(ref pCurrentVoltagemV);
        }

        /// <summary>
        /// Retrieving Temperature
        /// </summary>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            // The caller's value is overwritten with the Celsius reading. Exceptions from the
            // wrapper propagate.
            this.RetrieveTemperature(ref pCurrentTemperature);
        }

        /// <summary>
        /// Retrieving Current Activity
        /// </summary>
        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity)
        {
            // The status is discarded. The caller's structure changes only when NvGetCurrentStatus
            // succeeds.
            this.RetrieveCurrentActivity(ref pGraphicsPMActivity);
        }
        #endregion

        #region FanSpeed
        /// <summary>
        /// Reports one fan speed through a two-step fallback. A successful tachometer read returns
        /// its value, and any tachometer failure other than NVAPI_NOT_SUPPORTED returns 0. After
        /// NOT_SUPPORTED the client fan coolers interface is tried. If that is also not supported,
        /// a NotSupportedException is thrown; another failure or an empty cooler list gives 0, and
        /// success gives the highest per-cooler rpm.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed)
        {
            int nvAPIReturnCode = 0;
            NvAPI_Status nvAPIStatus = NvAPI_Status.NVAPI_OK;
            List<float> pFanSpeeds = null;

            // Preset so that every path which does not reach a reading reports 0.
            pFanSpeed = 0.0f;

            // Read the tachometer first; fall back to the client fan coolers
            // interface when the tachometer reading is not supported.
            nvAPIReturnCode = this.RetrieveFanSpeed(out pFanSpeed);
            if (nvAPIReturnCode == 0)
            {
                return;
            }

            // The integer status is cast only to compare it with NVAPI_NOT_SUPPORTED.
            nvAPIStatus = (NvAPI_Status)nvAPIReturnCode;
            if (nvAPIStatus == NvAPI_Status.NVAPI_NOT_SUPPORTED)
            {
                // A new, empty list is required because the helper returns NVAPI_INVALID_ARGUMENT
                // for null.
                pFanSpeeds = new List<float>();

                nvAPIReturnCode = this.RetrieveFanSpeedFromClientFanCoolersInterface(ref pFanSpeeds);
                if (nvAPIReturnCode != 0)
                {
                    nvAPIStatus = (NvAPI_Status)nvAPIReturnCode;
                    if (nvAPIStatus == NvAPI_Status.NVAPI_NOT_SUPPORTED)
                    {
                        // Both interfaces reported NOT_SUPPORTED. This is the only path in
                        // GetFanSpeed that throws, so callers must be ready to catch it.
                        throw new NotSupportedException();
                    }
                }
                else
                {
                    // NvAPI_GPU_ClientFanCoolerGetInfo and NvAPI_GPU_ClientFanCoolerGetStatus
                    // always get specified fun cooler information for GTX500 and after.
                    //
                    // OC Tuner 2.3 expected GPU's fun always indicate to fun speed with first fun cooler
                    // So, we pull max value below just in case the index 0 had no any fun speed.

                    if (pFanSpeeds.Count > 0)
                    {
                        // Appending the first reading before Max keeps the result equal to the
                        // largest reading of all coolers. For example, readings 0, 1200 and 1180
                        // give 1200. The catch falls back to 0 if Max throws.
                        try
                        {
                            float firstFunSpeed = pFanSpeeds[0];
                            pFanSpeed = pFanSpeeds.Concat(new float[] { firstFunSpeed }).Max();
                        }
                        catch
                        {
                            pFanSpeed = 0.0f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The status is discarded. The caller's setting changes only on success, and then as
        /// described in the cooler AssignValue overload.
        /// </summary>
        public void GetFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting)
        {
            this.RetrieveFanSpeedInfo(ref pCoolerSetting);
        }
                
        public void SetFanSpeed(float workloadPercetage)
        {
            // UpdateFanSpeed rounds the percentage to a whole number before the write, and its
            // status is dropped; conversion exceptions reach the caller.
            this.UpdateFanSpeed(workloadPercetage);
        }

        /// <summary>
        /// Hands fan control back to the driver's defaults through NvRestoreCoolerSettings. The
        /// status is discarded and wrapper exceptions propagate.
        /// </summary>
        public void SetFanSpeedToDefault()
        {
            // Restore Fan Speed
            this.UpdateFanSpeedToDefault();
        }
        #endregion

        #region PowerTarget
        /// <summary>
        /// Returns the wrapper's answer for this adapter. GetPowerTarget and SetPowerTarget do not
        /// consult it, so checking it is left to the caller.
        /// </summary>
        public bool IsPowerTargetSupport()
        {
            bool isClientPowerPolicyInterfaceSupport = false;

            isClientPowerPolicyInterfaceSupport = NvApiWrapper.NvIsSupportClientPowerPolicyInterfaces(this.m_gpuHandler, this.AdapterIndex);
            if (!isClientPowerPolicyInterfaceSupport)
            {
                return isClientPowerPolicyInterfaceSupport;
            }

            return isClientPowerPolicyInterfaceSupport;
        }

        /// <summary>
        /// A nonzero status leaves the caller's structure as passed. Exceptions are written to the
        /// console instead of propagating, so the caller gets no signal either way.
        /// </summary>
        public void GetPowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                nvAPIReturnCode = this.RetrievePowerTarget(ref pPowerControlInfo);
                if (nvAPIReturnCode != 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Scaling to the driver's unit happens in UpdatePowerTarget. A nonzero status returns
        /// quietly, and exceptions, such as the overflow from a negative value, are printed to the
        /// console.
        /// </summary>
        public void SetPowerTarget(float powerValue)
        {
            int nvAPIReturnCode = 0;

            try
            {
                nvAPIReturnCode = this.UpdatePowerTarget(powerValue);
                if (nvAPIReturnCode != 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region ThermalTarget
        /// <summary>
        /// Returns the wrapper's answer for this adapter. GetThermalTarget and SetThermalTarget do
        /// not consult it.
        /// </summary>
        public bool IsThermalTargetSupport()
        {
            bool isClientThermalPolicyInterfaceSupport = false;

            isClientThermalPolicyInterfaceSupport = NvApiWrapper.NvIsSupportClientThermalPolicyInterfaces(this.m_gpuHandler, this.AdapterIndex);
            if (!isClientThermalPolicyInterfaceSupport)
            {
                return isClientThermalPolicyInterfaceSupport;
            }

            return isClientThermalPolicyInterfaceSupport;
        }

        /// <summary>
        /// Same handling as GetPowerTarget: the structure is left unchanged on failure, and
        /// exceptions are printed and swallowed.
        /// </summary>
        public void GetThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                nvAPIReturnCode = this.RetrieveThermalTarget(ref pThermalControlInfo);
                if (nvAPIReturnCode != 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The scaling by 256 happens in UpdateThermalTarget. Failures return quietly, and
        /// exceptions, including overflow on negative input, are printed to the console.
        /// </summary>
        public void SetThermalTarget(float temperatureValue)
        {
            int nvAPIReturnCode = 0;

            try
            {
                nvAPIReturnCode = this.UpdateThermalTarget(temperatureValue);
                if (nvAPIReturnCode != 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// The three title methods call overloads of the provider's GetString, chosen by argument
        /// type: tuning feature, temperature-scale flag, or hardware monitor type.
        /// </summary>
        public void GetTitle(
            NvidiaTunningFeatures tunningFeature,
            ref string pDisplayText
            )
        {
            m_languageProvider.GetString(tunningFeature, ref pDisplayText);
        }

        /// <summary>
        /// The provider picks the thermal target label from bCentigrade.
        /// </summary>
        public void GetThermalTargetTitle(bool bCentigrade, ref string pDisplayText)
        {
            m_languageProvider.GetString(bCentigrade, ref pDisplayText);
        }

        public void GetTitle(NvidiaHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            m_languageProvider.GetString(hardwareMonitorType, ref pDisplayText);
        }

        #region GPU Statistic
        /// <summary>
        /// Returns 0 and leaves the caller's list as passed.
        /// </summary>
        public int GetInformation(ref List<GraphicsFanCoolerInformation> pCurrentInformation)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 and leaves the caller's list as passed.
        /// </summary>
        public int GetStatus(ref List<GraphicsFanCoolerStatus> pCurrentStatus)
        {
            return 0;
        }
        #endregion
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Runs the shared disposal path with managed cleanup enabled, then tells the garbage
        /// collector that this object needs no finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by IsDisposed, so repeated calls do nothing. With disposing true it disposes the
        /// language provider when one exists. IsDisposed becomes true on both paths.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.IsDisposed) return;

            if (disposing)
            {
                if (m_languageProvider != null)
                {
                    m_languageProvider.Dispose(); // Object Dispose
                }
            }

            this.IsDisposed = true;
        }
        #endregion

        #region Helper APIs
        /// <summary>
        /// Stores the constructor arguments and zeroes the four PCI identifiers, so they read 0 if
        /// the constructor stops before NvGetPCIIdentifiers.
        /// </summary>
        private void InitMemberVariables4IGraphicsHardware(string name, int adapterIndex, int busNumber, int deviceNumber, int functionNumber)
        {
            this.ProductName = name;
            this.AdapterIndex = adapterIndex;
            this.BusNumber = busNumber;
            this.DeviceNumber = deviceNumber;
            this.FunctionNumber = functionNumber;

            // PCI Information
            this.DeviceVendorId = 0;
            this.SubSystemId = 0;
            this.RevisionId = 0;
            this.ExtDeviceId = 0;
        }

        /// <summary>
        /// Sets the NVIDIA vendor and neutral defaults. Both precisions start at 1 and Supported
        /// stays false until the constructor gets a handle and finishes its queries.
        /// </summary>
        private void InitMemberVariables4INvidiaGeForceGraphics()
        {
            this.Vendor = GraphicsHardwareVendor.NVIDIA;
            this.Supported = false;
            this.FrequencyPrecision = 1.0f;
            this.VoltagePrecision = 1.0f;
            this.DisplayName = string.Empty;
            this.DisplayType = 0;
            this.DisplayOutputType = 0;
            this.DisplayConnector = 0;
            this.SliMasterAdapter = false;
            this.SliSupported = false;
            this.SliEnabled = false;
        }

        /// <summary>
        /// Retrieving the video Bios Version Information
        /// </summary>
        /// <param name="pszBiosRevision">The BIOS version in string format.</param>
        private int RetrieveVideoBiosVersion(out string pszBiosRevision)
        {
            // The wrapper writes the version text into this buffer with a capacity of 255.
            int nvAPIReturnCode = 0;
            StringBuilder sbBiosRevision = new StringBuilder(255);

            // Preset to empty so that a nonzero status returns an empty string instead of partial
            // text.
            pszBiosRevision = string.Empty;

            nvAPIReturnCode =
                NvApiWrapper.NvGetVbiosVersionString
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        sbBiosRevision
                    );
            if (nvAPIReturnCode != 0)
            {
                return nvAPIReturnCode;
            }

            pszBiosRevision = sbBiosRevision.ToString();

            return nvAPIReturnCode;
        }

        /// <summary>
        /// 取得Monitor的資訊
        /// </summary>
        /// <param name="pDisplayName">Monitor的名稱</param>
        /// <param name="pDisplayType">Monitor與TV的連接形式</param>
        /// <param name="pDisplayOutputType">Monitor輸出的類型</param>
        /// <param name="pDisplayConnector">Monitor的連接類型</param>
        private int RetrieveDisplayInfo(
            ref string pDisplayName,
            ref int pDisplayType,
            ref int pDisplayOutputType,
            ref int pDisplayConnector
            )
        {
            // All four outputs are reset, then only the name is filled. The type, output type and
            // connector always come back 0 from this method.
            int nvAPIResult = 0;

            pDisplayName = string.Empty;
            pDisplayType = 0;
            pDisplayOutputType = 0;
            pDisplayConnector = 0;

            // Get Dispaly Name
            StringBuilder sbDisplayName = new StringBuilder(255);
            // The buffer's capacity is passed along so that the wrapper is told how many
            // characters it may write.
            nvAPIResult = NvApiWrapper.NvGetGpuName
                                    (
                                        this.m_gpuHandler,
                                        this.AdapterIndex,
                                        sbDisplayName,
                                        sbDisplayName.Capacity
                                    );
            if (nvAPIResult != 0)
            {
                return nvAPIResult;
            }

            pDisplayName = sbDisplayName.ToString();

            return nvAPIResult;
        }

        /// <summary>
        /// Retrieve Clock Information
        /// </summary>
        private int RetrieveClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // The wrapper fills this raw clock structure, and AssignValue converts it into the
                // caller's display structure only on a zero status. The catch only rethrows, so
                // exceptions reach the caller.
                GDLAdapterClockInfo clockInfo = new GDLAdapterClockInfo();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetClockInfo
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref clockInfo
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(clockInfo, ref pAdapterClockInfo);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Save Current Clock Values
        /// </summary>
        /// <param name="engineClock">Core Clock</param>
        /// <param name="memoryClock">Memory Clock</param>
        public int UpdateClock(float engineClock, float memoryClock)
        {
            int nvAPIReturnCode = 0;
            int savingEngineClock = 0;
            int savingMemoryClock = 0;

            try
            {
                // Both clocks are converted with FrequencyPrecision and sent in one NvSetClock
                // call, so engine and memory clocks are always written together. The status is
                // returned, unlike in SetClock.
                savingEngineClock = ConvertNumeric.ToSavingFormat(engineClock, this.FrequencyPrecision);
                savingMemoryClock = ConvertNumeric.ToSavingFormat(memoryClock, this.FrequencyPrecision);

                nvAPIReturnCode =
                    NvApiWrapper.NvSetClock
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            savingEngineClock,
                            savingMemoryClock
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieve Minimum Core Voltage Information
        /// </summary>
        private int RetrieveMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Reads the minimum-voltage entry and converts it with the voltage AssignValue
                // overload only on success; on a nonzero status the caller's structure is left as
                // passed.
                GDLAdapterCoreVoltageInfo voltageInfo = new GDLAdapterCoreVoltageInfo();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetMinimumCoreVoltageInfo
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref voltageInfo
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(voltageInfo, ref pPowerControlInfo);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Reads the same minimum-voltage structure as the ref overload but returns only the raw
        /// offset, with VoltagePrecision beside it. A nonzero status returns with offset 0. An
        /// exception also gives offset 0 and returns the status as it stood, which is 0 if the
        /// wrapper call itself threw.
        /// </summary>
        private int RetrieveMinimumCoreVoltageInfo(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision)
        {
            int nvAPIReturnCode = 0;

            pMinimumCoreVoltageOffset = 0;
            pVoltagePrecision = this.VoltagePrecision;

            try
            {
                GDLAdapterCoreVoltageInfo voltageInfo = new GDLAdapterCoreVoltageInfo();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetMinimumCoreVoltageInfo
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref voltageInfo
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Current minus default in raw units, without precision scaling. For example,
                // iCurrent 1050 and iDefault 1000 give 50, and a current value below the default
                // gives a negative offset.
                pMinimumCoreVoltageOffset = voltageInfo.sEngineVoltage.iCurrent - voltageInfo.sEngineVoltage.iDefault;
            }
            catch
            {
                pMinimumCoreVoltageOffset = 0;
            }

            return nvAPIReturnCode;
        }

        /// <summary>        
        /// 保存Core的電壓
        /// </summary>        
        /// <param name="requestCoreVoltage">Core的電壓</param>
        private int UpdateMinimumCoreVoltage(float requestCoreVoltage)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // VoltagePrecision, which the constructor sets to 1, is passed to ConvertNumeric
                // to turn the requested voltage into the integer form the setter takes.
                int savingVoltage = ConvertNumeric.ToSavingFormat(requestCoreVoltage, this.VoltagePrecision);

                nvAPIReturnCode =
                    NvApiWrapper.NvSetMinimumCoreVoltage
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            savingVoltage
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }
            }
            catch
            {
                throw;
            }


            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieve Core Voltage Information
        /// </summary>
        private int RetrieveCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Same read-and-convert pattern as the minimum-voltage overload, but through
                // NvGetCoreVoltageInfo. Rethrown exceptions reach GetCoreVoltageInfo's caller.
                GDLAdapterCoreVoltageInfo voltageInfo = new GDLAdapterCoreVoltageInfo();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetCoreVoltageInfo
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref voltageInfo
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(voltageInfo, ref pPowerControlInfo);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>        
        /// 保存Core的電壓
        /// </summary>        
        /// <param name="requestCoreVoltage">Core的電壓</param>
        private int UpdateCoreVoltage(float requestCoreVoltage)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Converted with VoltagePrecision like the minimum and maximum setters. The status
                // is returned to SetCoreVoltage, which drops it.
                int savingVoltage = ConvertNumeric.ToSavingFormat(requestCoreVoltage, this.VoltagePrecision);

                nvAPIReturnCode =
                    NvApiWrapper.NvSetCoreVoltage
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            savingVoltage
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieve Maximum Core Voltage Information
        /// </summary>
        private int RetrieveMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Same read-and-convert pattern, through NvGetMaximumCoreVoltageInfo.
                GDLAdapterCoreVoltageInfo voltageInfo = new GDLAdapterCoreVoltageInfo();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetMaximumCoreVoltageInfo
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref voltageInfo
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(voltageInfo, ref pPowerControlInfo);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>        
        /// 保存Core的電壓
        /// </summary>        
        /// <param name="requestCoreVoltage">Core的電壓</param>
        private int UpdateMaximumCoreVoltage(float requestCoreVoltage)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Converted with VoltagePrecision and written through NvSetMaximumCoreVoltage. A
                // nonzero status is returned to SetMaximumCoreVoltage, which drops it.
                int savingVoltage = ConvertNumeric.ToSavingFormat(requestCoreVoltage, this.VoltagePrecision);

                nvAPIReturnCode =
                    NvApiWrapper.NvSetMaximumCoreVoltage
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            savingVoltage
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieving Voltage Status
        /// </summary>
        private int RetrieveVoltageStatus(ref float pCurrentVoltagemV)
        {
            int nvAPIReturnCode = 0;
            int nvGetVoltage = 0;

            // Zeroed first so that a failed read reports 0. On success the raw integer is scaled
            // with VoltagePrecision by ConvertNumeric.ToDisplayFormat.
            pCurrentVoltagemV = 0f;

            try
            {
                nvAPIReturnCode =
                    NvApiWrapper.NvGetVoltageStatus
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref nvGetVoltage
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                pCurrentVoltagemV = ConvertNumeric.ToDisplayFormat(nvGetVoltage, this.VoltagePrecision);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieving Temperature
        /// </summary>
        private int RetrieveTemperature(ref float pCurrentTemperature)
        {
            int nvAPIReturnCode = 0;
            int pCurrentThermalSensorInC = 0;
            int pCurrentThermalSensorInComaCpp = 0;
            int pCurrentThermalSensorInF = 0;

            try
            {
                // Of the three readings the wrapper fills, only the Celsius one is passed out. The
                // wrapper's return value is not captured, so this method returns 0 whenever it
                // does not throw.
                NvApiWrapper.NvGetGpuTemperature
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        ref pCurrentThermalSensorInComaCpp,
                        ref pCurrentThermalSensorInC,
                        ref pCurrentThermalSensorInF
                    );

                pCurrentTemperature = Convert.ToSingle(pCurrentThermalSensorInC);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// 讀取最靠近的風扇的轉速
        /// </summary>
        /// <param name="pCurrentFanSpeed">風扇的轉速</param>
        private int RetrieveFanSpeed(out float pCurrentFanSpeed)
        {
            int nvAPIReturnCode = 0;
            int fanSpeed = 0;

            // On every failure path the out value stays 0. An exception is swallowed with the
            // status still 0, so GetFanSpeed treats it as a successful reading of 0.
            pCurrentFanSpeed = 0.0f;

            try
            {
                nvAPIReturnCode =
                    NvApiWrapper.NvGetTachReading
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref fanSpeed
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Convert.ToInt32 of an int returns it unchanged, and the result widens implicitly
                // to float.
                pCurrentFanSpeed = Convert.ToInt32(fanSpeed);
            }
            catch
            {
                pCurrentFanSpeed = 0.0f;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Fills the list with each cooler's current rpm from one NvClientFanCoolersGetStatus call.
        /// The list must not be null, and it is emptied first. The status structure is received in
        /// unmanaged memory sized to the managed structure and copied out with PtrToStructure. The
        /// finally frees that memory on every path, including the early return on a nonzero status.
        /// </summary>
        private int RetrieveFanSpeedFromClientFanCoolersInterface(ref List<float> pCurrentFanSpeeds)
        {
            int nvAPIReturnCode = 0;
            IntPtr ptrClientFanCoolersStatus = IntPtr.Zero;
            int allocSize = 0;

            if (pCurrentFanSpeeds == null)
            {
                nvAPIReturnCode = (int)NvAPI_Status.NVAPI_INVALID_ARGUMENT;
                return nvAPIReturnCode;
            }

            if (pCurrentFanSpeeds.Count > 0)
            {
                pCurrentFanSpeeds.Clear();
            }

            try
            {
                // Allocate unmanaged memory to receive a structure
                allocSize = Marshal.SizeOf(new NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1());
                // AllocHGlobal memory stays at a fixed address, so the wrapper can write through
                // the raw pointer, and it must be freed explicitly, as the finally does.
                ptrClientFanCoolersStatus = Marshal.AllocHGlobal(allocSize);

                // Get Client Fan Coolers Status
                nvAPIReturnCode = NvApiWrapper.NvClientFanCoolersGetStatus
                                      (
                                          this.m_gpuHandler,
                                          this.AdapterIndex,
                                          ptrClientFanCoolersStatus
                                      );

                // if any failed, return non zero value
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Pointer to managed structure
                NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1 clientFanCoolersStatus = (NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1)Marshal.PtrToStructure(ptrClientFanCoolersStatus, typeof(NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1));
                // numCoolers comes from the driver. An index past the length of coolers throws,
                // and the catch turns that into -175, leaving the list partly filled.
                for (int index = 0; index < clientFanCoolersStatus.numCoolers; index++)
                {
                    pCurrentFanSpeeds.Add(clientFanCoolersStatus.coolers[index].rpmCurr);
                }
            }
            catch
            {
                // Any exception in allocation, the status call or the copy becomes this status
                // instead of propagating.
                nvAPIReturnCode = -175;
            }
            finally
            {
                if (ptrClientFanCoolersStatus != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrClientFanCoolersStatus);
                }
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Uses the same allocation, status call and cleanup as the rpm overload, but hands the
        /// whole copied structure to GraphicsConverter.To to fill the caller's cooler status list.
        /// </summary>
        private int RetrieveFanSpeedFromClientFanCoolersInterface(ref List<GraphicsFanCoolerStatus> pCurrentFanCoolerStatus)
        {
            int nvAPIReturnCode = 0;
            IntPtr ptrClientFanCoolersStatus = IntPtr.Zero;
            int allocSize = 0;

            if (pCurrentFanCoolerStatus == null)
            {
                nvAPIReturnCode = (int)NvAPI_Status.NVAPI_INVALID_ARGUMENT;
                return nvAPIReturnCode;
            }

            if (pCurrentFanCoolerStatus.Count > 0)
            {
                pCurrentFanCoolerStatus.Clear();
            }

            try
            {
                // Allocate unmanaged memory to receive a structure
                allocSize = Marshal.SizeOf(new NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1());
                ptrClientFanCoolersStatus = Marshal.AllocHGlobal(allocSize);

                // Get Client Fan Coolers Status
                nvAPIReturnCode = NvApiWrapper.NvClientFanCoolersGetStatus
                                      (
                                          this.m_gpuHandler,
                                          this.AdapterIndex,
                                          ptrClientFanCoolersStatus
                                      );

                // if any failed, return non zero value
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Pointer to managed structure
                NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1 clientFanCoolersStatus = (NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1)Marshal.PtrToStructure(ptrClientFanCoolersStatus, typeof(NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1));

                GraphicsConverter.To(clientFanCoolersStatus, ref pCurrentFanCoolerStatus);
            }
            catch
            {
                // As in the rpm overload, any exception is reported as this status and the finally
                // still frees the buffer.
                nvAPIReturnCode = -175;
            }
            finally
            {
                if (ptrClientFanCoolersStatus != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrClientFanCoolersStatus);
                }
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieving Current Fan Speed and Cooler Control setting of the given GPU
        /// </summary>
        /// <param name="pCoolerSetting">Retrieve Informations</param>
        private int RetrieveFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // The cooler levels are copied into the caller's setting only on a zero status.
                // Exceptions are rethrown to GetFanSpeedInfo's caller.
                GDLAdapterCoolerSetting coolerSetting = new GDLAdapterCoolerSetting();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetGpuCoolerLevels
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref coolerSetting
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(coolerSetting, ref pCoolerSetting);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Save Current Fan Speed
        /// </summary>
        /// <param name="workloadPercetage">The percentage of fan speed (from 0% to 100%)</param>
        private int UpdateFanSpeed(float workloadPercetage)
        {
            int nvAPIReturnCode = 0;

            // Convert.ToInt32 rounds half to even, so 50.5 becomes 50 and 51.5 becomes 52. There
            // is no try here, so a value it cannot convert, such as NaN, throws OverflowException
            // to the caller.
            nvAPIReturnCode = 
                NvApiWrapper.NvSetGpuCoolerLevels
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        Convert.ToInt32(workloadPercetage)
                        );
            if (nvAPIReturnCode != 0)
            {
                return nvAPIReturnCode;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Restore Fan Speed
        /// </summary>
        private int UpdateFanSpeedToDefault()
        {
            int nvAPIReturnCode = 0;

            try
            {
                // Asks the driver to restore its own cooler settings for this adapter. The status
                // is returned to SetFanSpeedToDefault, which drops it.
                nvAPIReturnCode =
                    NvApiWrapper.NvRestoreCoolerSettings
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        /// <summary>
        /// Retrieving Current Activity
        /// </summary>
        private int RetrieveCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity)
        {
            int nvAPIReturnCode = 0;

            try
            {
                // The current clocks and utilization table are converted by the activity
                // AssignValue overload only on a zero status.
                GDLCurrentStatus currentStatus = new GDLCurrentStatus();

                nvAPIReturnCode =
                    NvApiWrapper.NvGetCurrentStatus
                        (
                            this.m_gpuHandler,
                            this.AdapterIndex,
                            ref currentStatus
                        );
                if (nvAPIReturnCode != 0)
                {
                    return nvAPIReturnCode;
                }

                // Assign Value
                this.AssignValue(currentStatus, ref pGraphicsPMActivity);
            }
            catch
            {
                throw;
            }

            return nvAPIReturnCode;
        }

        #region Power Target
        /// <summary>
        /// Retrieving information for the power's information.
        /// </summary>
        /// <param name="pPowerControlInfo">Target GraphicsPowerControlInfo.</param>
        private int RetrievePowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            int nvAPIResult = 0;
            GDLClientPowerPolicyInfo powerInfo = new GDLClientPowerPolicyInfo();
            float powerValue = 0.0f;

            nvAPIResult =
                NvApiWrapper.NvGetInfo4ClientPowerPolicies
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        ref powerInfo
                    );
            // On a nonzero status the caller's structure is left as passed.
            if (nvAPIResult != 0)
            {
                return nvAPIResult;
            }

            // Each driver limit is divided by 1000 with no rounding. For example, 250000 becomes
            // 250.0 and 187500 becomes 187.5.
            powerValue = powerInfo.powerLimitCurrent;
            pPowerControlInfo.Current = powerValue / 1000.0f;    // Convert 1000 to 1 for UI display

            powerValue = powerInfo.powerLimitDefault;
            pPowerControlInfo.Default = powerValue / 1000.0f;    // Convert 1000 to 1 for UI display

            powerValue = powerInfo.powerLimitMax;
            pPowerControlInfo.Maximum = powerValue / 1000.0f;    // Convert 1000 to 1 for UI display

            powerValue = powerInfo.powerLimitMin;
            pPowerControlInfo.Minimum = powerValue / 1000.0f;    // Convert 1000 to 1 for UI display

            // Step is fixed at 1 display unit rather than read from the driver.
            pPowerControlInfo.Step = 1f;

            return nvAPIResult;
        }

        /// <summary>
        /// Update new setting of the power Target.
        /// </summary>
        /// <param name="powerValue">Target power value</param>
        private int UpdatePowerTarget(float powerValue)
        {
            int nvAPIResult = 0;
            float valueToUpdate = 0.0f;
            uint powerValueUInt = 0;

            // The inverse of the read scaling: 250.5 becomes 250500. Convert.ToUInt32 rounds half
            // to even and throws OverflowException for values below -0.5, which SetPowerTarget
            // prints to the console.
            valueToUpdate = powerValue * 1000f;
            powerValueUInt = Convert.ToUInt32(valueToUpdate);

            // Only the total-GPU-power policy is written by this method.
            nvAPIResult =
                NvApiWrapper.NvSetPowerPolicy
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        NV_GPU_CLIENT_POWER_POLICIES_POLICY_ID.NV_GPU_CLIENT_POWER_POLICIES_POLICY_TOTAL_GPU_POWER,
                        powerValueUInt
                    );
            if (nvAPIResult != 0)
            {
                return nvAPIResult;
            }

            return nvAPIResult;
        }
        #endregion

        #region ThermalTarget
        /// <summary>
        /// Retrieving information for the thermal setting.
        /// </summary>
        /// <param name="pThermalControlInfo">Target GraphicsThermalControlInfo.</param>
        private int RetrieveThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo)
        {
            int nvAPIResult = 0;
            GDLClientThermalPolicyInfo thermalInfo = new GDLClientThermalPolicyInfo();
            float thermalValue = 0.0f;


            nvAPIResult =
                NvApiWrapper.NvGetInfo4ClientThermalPolicy
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        ref thermalInfo
                    );
            // On a nonzero status the caller's structure is left as passed.
            if (nvAPIResult != 0)
            {
                return nvAPIResult;
            }

            thermalValue = thermalInfo.thermalLimitCurrent;
            // Each driver limit is divided by 256 with no rounding. For example, 21760 becomes
            // 85.0 and 21888 becomes 85.5.
            pThermalControlInfo.Current = thermalValue / 256;    // Convert 256 to C for UI display

            thermalValue = thermalInfo.thermalLimitDefault;
            pThermalControlInfo.Default = thermalValue / 256;    // Convert 256 to C for UI display

            thermalValue = thermalInfo.thermalLimitMax;
            pThermalControlInfo.Maximum = thermalValue / 256;    // Convert 256 to C for UI display

            thermalValue = thermalInfo.thermalLimitMin;
            pThermalControlInfo.Minimum = thermalValue / 256;    // Convert 256 to C for UI display

            // Step is fixed at 1 display unit, as for the power target.
            pThermalControlInfo.Step = 1f;

            return nvAPIResult;
        }

        /// <summary>
        /// Update new thermal Thermal.
        /// </summary>
        /// <param name="temperatureValue">Target thermal value</param>
        private int UpdateThermalTarget(float temperatureValue)
        {
            int nvAPIResult = 0;
            float valueToUpdate = 0.0f;
            uint thermalValueUInt = 0;

            // The inverse of the read scaling: 85.5 becomes 21888. Convert.ToUInt32 rounds half to
            // even, so 85.501 gives 21888.256, which is stored as 21888, and a negative value
            // throws OverflowException.
            valueToUpdate = temperatureValue * 256;
            thermalValueUInt = Convert.ToUInt32(valueToUpdate);

            // The value is written to the acoustic thermal policy.
            nvAPIResult =
                NvApiWrapper.NvSetThermalPolicy
                    (
                        this.m_gpuHandler,
                        this.AdapterIndex,
                        NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ID.NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ACOUSTIC,
                        thermalValueUInt
                    );
            if (nvAPIResult != 0)
            {
                return nvAPIResult;
            }

            return nvAPIResult;
        }
        #endregion

        #region Helper
        /// <summary>
        /// Converts each raw clock value with FrequencyPrecision. Default, Current and the engine
        /// Minimum round half away from zero, each Maximum and the memory Minimum are floored, and
        /// Step is kept unrounded. For example, a converted value of 1234.5 gives Default 1235 but
        /// Maximum 1234, so the shown maximum never exceeds the converted driver value.
        /// </summary>
        private void AssignValue(GDLAdapterClockInfo sourceData, ref GraphicsAdapterClockInfo pDestinationData)
        {
            float value = 0.0f;

            // EngineClock
            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iDefault, this.FrequencyPrecision);
            pDestinationData.EngineClock.Default = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iCurrent, this.FrequencyPrecision);
            pDestinationData.EngineClock.Current = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));
            // Requested is not read from the driver; it takes the already rounded Current.
            pDestinationData.EngineClock.Requested = pDestinationData.EngineClock.Current;

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMaximum, this.FrequencyPrecision);
            pDestinationData.EngineClock.Maximum = Convert.ToSingle(Math.Floor(value));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iMinimum, this.FrequencyPrecision);
            pDestinationData.EngineClock.Minimum = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            pDestinationData.EngineClock.Step = ConvertNumeric.ToDisplayFormat(sourceData.sEngineClock.iStep, this.FrequencyPrecision);

            // MemoryClock
            value = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iDefault, this.FrequencyPrecision);
            pDestinationData.MemoryClock.Default = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iCurrent, this.FrequencyPrecision);
            pDestinationData.MemoryClock.Current = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));
            pDestinationData.MemoryClock.Requested = pDestinationData.MemoryClock.Current;

            value = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMaximum, this.FrequencyPrecision);
            pDestinationData.MemoryClock.Maximum = Convert.ToSingle(Math.Floor(value));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iMinimum, this.FrequencyPrecision);
            // The memory Minimum is floored, while the engine Minimum above rounds half away from
            // zero, so the two can differ by one for the same converted value.
            pDestinationData.MemoryClock.Minimum = Convert.ToSingle(Math.Floor(value));

            pDestinationData.MemoryClock.Step = ConvertNumeric.ToDisplayFormat(sourceData.sMemoryClock.iStep, this.FrequencyPrecision);
        }

        /// <summary>
        /// Converts the engine voltage entry with VoltagePrecision. Maximum is floored; Default,
        /// Current, Minimum and Step round half away from zero, so a converted step of 12.5 shows
        /// as 13 and 12.4 as 12.
        /// </summary>
        private void AssignValue(GDLAdapterCoreVoltageInfo sourceData, ref GraphicsPowerControlInfo pDestinationData)
        {
            float value = 0.0f;

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineVoltage.iDefault, this.VoltagePrecision);
            pDestinationData.Default = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineVoltage.iCurrent, this.VoltagePrecision);
            pDestinationData.Current = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineVoltage.iMaximum, this.VoltagePrecision);
            pDestinationData.Maximum = Convert.ToSingle(Math.Floor(value));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineVoltage.iMinimum, this.VoltagePrecision);
            pDestinationData.Minimum = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));

            value = ConvertNumeric.ToDisplayFormat(sourceData.sEngineVoltage.iStep, this.VoltagePrecision);
            pDestinationData.Step = Convert.ToSingle(Math.Round(value, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// When the driver marks the cooler unsupported, the five Config values are zeroed while
        /// Support and Manual keep what the caller passed. Otherwise the raw cooler values are
        /// copied without precision scaling, and Manual is true only for the manual cooler policy.
        /// </summary>
        private void AssignValue(GDLAdapterCoolerSetting sourceData, ref GraphicsCoolerSetting pDestinationData)
        {
            if (sourceData.bSupported == false)
            {
                pDestinationData.Config.Current = 0f;
                pDestinationData.Config.Default = 0f;
                pDestinationData.Config.Maximum = 0f;
                pDestinationData.Config.Minimum = 0f;
                pDestinationData.Config.Step = 0f;
            }
            else
            {
                pDestinationData.Support = sourceData.bSupported;
                pDestinationData.Manual = sourceData.iCurrentPolicy == NV_COOLER_POLICY.NVAPI_COOLER_POLICY_MANUAL;
                pDestinationData.Config.Current = sourceData.sCooler.iCurrent;
                pDestinationData.Config.Default = sourceData.sCooler.iDefault;
                pDestinationData.Config.Maximum = sourceData.sCooler.iMaximum;
                pDestinationData.Config.Minimum = sourceData.sCooler.iMinimum;
                pDestinationData.Config.Step = sourceData.sCooler.iStep;
            }
        }

        /// <summary>
        /// Both clocks are scaled with FrequencyPrecision and rounded to int by Convert.ToInt32,
        /// half to even. Each utilization domain ID is used directly as an index into
        /// UtilizationTable, so the table needs an entry for every domain read here. An entry
        /// counts as present only when IsPresent equals 1.
        /// </summary>
        private void AssignValue(GDLCurrentStatus sourceData, ref GraphicsPowerManagementActivityEx pDestinationData)
        {
            int index = 0;

            // Assign Current Clock Value
            pDestinationData.EngineClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iEngineClock, this.FrequencyPrecision));
            pDestinationData.MemoryClock = Convert.ToInt32(ConvertNumeric.ToDisplayFormat(sourceData.iMemoryClock, this.FrequencyPrecision));

            // Assign Current Activity Value
            index = (int)NV_GPU_UTILIZATION_DOMAIN_ID.NVAPI_GPU_UTILIZATION_DOMAIN_GPU;
            pDestinationData.EngineActivity.bPresent = sourceData.UtilizationTable[index].IsPresent == 1;
            pDestinationData.EngineActivity.Percentage = sourceData.UtilizationTable[index].Percentage;

            index = (int)NV_GPU_UTILIZATION_DOMAIN_ID.NVAPI_GPU_UTILIZATION_DOMAIN_FB;
            pDestinationData.FrameBufferActivity.bPresent = sourceData.UtilizationTable[index].IsPresent == 1;
            pDestinationData.FrameBufferActivity.Percentage = sourceData.UtilizationTable[index].Percentage;

            index = (int)NV_GPU_UTILIZATION_DOMAIN_ID.NVAPI_GPU_UTILIZATION_DOMAIN_VID;
            pDestinationData.VideoEngineActivity.bPresent = sourceData.UtilizationTable[index].IsPresent == 1;
            pDestinationData.VideoEngineActivity.Percentage = sourceData.UtilizationTable[index].Percentage;

            index = (int)NV_GPU_UTILIZATION_DOMAIN_ID.NVAPI_GPU_UTILIZATION_DOMAIN_BUS;
            pDestinationData.BusInterfaceActivity.bPresent = sourceData.UtilizationTable[index].IsPresent == 1;
            pDestinationData.BusInterfaceActivity.Percentage = sourceData.UtilizationTable[index].Percentage;
        }
        #endregion
        #endregion
    }
}
