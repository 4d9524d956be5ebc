/*
 * Exposes one AMD Radeon adapter, picked by index, to local callers by forwarding the
 * IAmdRadeonGraphicsWrapper members to a remote object reached over .NET Remoting IPC. The
 * constructor builds the endpoint names from the index and a fresh GUID. InitObjects then
 * registers an IPC channel, gets a transparent proxy for the remote wrapper, and chains the remote
 * Changed event through an event proxy object into this module's own Changed event. Properties
 * turn a missing proxy or a failed remote call into a sentinel value. Operations return silently
 * unless both IsEngineSupported and the remote Supported flag are true. Dispose unhooks the event
 * chain before unregistering the channel.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;

using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;

using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Common.EventProxy;

namespace Norrano.Engine.GraphicsCard.Amd
{
    /// <summary>
    ///  The control module of AMD Radeon VGA.
    /// </summary>
    [Serializable()]
    public class AmdRadeonGraphicsModule : EngineControlModule, IAmdRadeonGraphicsWrapper
    {
        # region Const. Fields

        /// <summary>
        /// Both constants are built into ProxyURL, ChannelName, PortName and MutexName, so changing
        /// either one changes the endpoint the module connects to.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "Overclock";
        /// <summary>
        /// Appended directly before the adapter index in every generated name, so index 2 yields
        /// the suffix "amd2".
        /// </summary>
        private const string STR_ABBR_VENDOR       = "amd";

        # endregion

        # region Non-public Fields

        /// <summary>
        /// Transparent remoting proxy for the remote wrapper, assigned only in InitObjects. While
        /// it is null, every property returns its sentinel; operations are instead guarded by
        /// IsEngineSupported and Supported.
        /// </summary>
        private IAmdRadeonGraphicsWrapper          m_controlWrapper;

        // event proxy object

        private AmdRadeonGraphicsWrapperEventProxy m_eventProxyHandler;

        # endregion

        # region Constructor(s)

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="index">AMD Radeon VGA index number</param>
        public AmdRadeonGraphicsModule(int index)
        {
           string strMutexName = string.Empty;

            // Starts as false so the module reports unsupported unless InitObjects reaches the
            // point where the remote proxy is obtained.
            this.IsEngineSupported = false;

            this.ProxyPortName     = "NorranoGraphicsCardEngine";
            // The server URL holds the index but no GUID, so every module built for the same index
            // targets the same remote object.
            this.ProxyURL          = string.Format("ipc://{0}/{1}/{2}{3}", new object[] { this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index });
            strMutexName           = string.Format("{0}Mutex", this.ProxyPortName);

            // A new GUID per instance keeps the local channel name and pipe port name distinct
            // between modules, even for the same adapter index in one process.
            this.ChannelGuid       = Guid.NewGuid();             
            this.ChannelName       = string.Format("ipc{0}Channel.{1}.{2}{3}", new object[] { STR_MAIN_FEATURE_NAME, this.ChannelGuid, STR_ABBR_VENDOR, index });
            this.PortName          = string.Format("{0}Port.{1}.{2}{3}", new object[] { STR_MAIN_FEATURE_NAME, this.ChannelGuid, STR_ABBR_VENDOR, index });
            // The mutex name has no GUID, so it is the same for every instance that uses the same
            // index.
            this.MutexName         = string.Format("{0}.{1}.{2}{3}", new object[] { strMutexName, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index });

            // Any exception escaping InitObjects leaves the module constructed but marked
            // unsupported, rather than failing construction.
            try
            {
                this.InitObjects();
            }
            catch
            {
                this.IsEngineSupported = false;
            }
        }

        # endregion

        /// <summary>
        ///  Occurs when GPU settings changed.
        /// </summary>
        public event AmdRadeonConfigChangedEventHandler Changed;

        # region AmdRadeon Wrapper Method(s) and Property(s)

        /// <summary>
        /// AMD Adapter index, identifies and enumrates the Graphics card.
        /// </summary>
        public int AdapterID
        {
            // Returns -1 when there is no proxy or when the remote read throws, for example
            // because the engine process is not running. Callers cannot tell those cases apart
            // from each other.
            get
            {
                int nAdapterID = -1;

                if (this.m_controlWrapper == null)
                {
                    return nAdapterID;
                }

                try
                {
                    nAdapterID = m_controlWrapper.AdapterID;
                }
                catch
                {
                    nAdapterID = -1;
                }

                return nAdapterID;
            }
        }

        /// <summary>
        ///  ATI Crossfire is supported on this system.
        /// </summary>
        public bool CrossfireXSupported
        {
            // Falls back to false when there is no proxy or the remote call throws. The same
            // null-check-then-try pattern is repeated by every property below, each with its own
            // fallback value.
            get
            {
                bool isCrosssfireXSupported = false;

                if (this.m_controlWrapper == null)
                {
                    return isCrosssfireXSupported;
                }

                try
                {
                    isCrosssfireXSupported = m_controlWrapper.CrossfireXSupported;
                }
                catch
                {
                    isCrosssfireXSupported = false;
                }

                return isCrosssfireXSupported;
            }
        }
        /// <summary>
        ///  Is Crossfire enabled
        /// </summary>
        public bool CrossfireXEnabled
        {
            // Returns false on a missing proxy or a remote failure, which is the same answer as
            // Crossfire being disabled.
            get
            {
                bool isCrossfireXEnabled = false;

                if (this.m_controlWrapper == null)
                {
                    return isCrossfireXEnabled;
                }

                try
                {
                    isCrossfireXEnabled = m_controlWrapper.CrossfireXEnabled;
                }
                catch
                {
                    isCrossfireXEnabled = false;
                }

                return isCrossfireXEnabled;
            }
        }
        /// <summary>
        /// Is this the crossfire master adapter.
        /// </summary>
        public bool CrossfireXMasterAdapter
        {
            // Reports false on any failure, so a failed call and a non-master adapter look the
            // same to the caller.
            get
            {
                bool isCrossfireXMasterAdapter = false;

                if (this.m_controlWrapper == null)
                {
                    return isCrossfireXMasterAdapter;
                }

                try
                {
                    isCrossfireXMasterAdapter = m_controlWrapper.CrossfireXMasterAdapter;
                }
                catch
                {
                    isCrossfireXMasterAdapter = false;
                }

                return isCrossfireXMasterAdapter;
            }
        }

        /// <summary>
        /// Get whether AMD Overdrive feature is supported
        /// </summary>
        public bool OverdriveSupported
        {
            // False when the proxy is missing or the remote call throws.
            get
            {
                bool isSupported = false;

                if (this.m_controlWrapper == null)
                {
                    return isSupported;
                }

                try
                {
                    isSupported = m_controlWrapper.OverdriveSupported;
                }
                catch
                {
                    isSupported = false;
                }

                return isSupported;
            }
        }

        /// <summary>
        /// Get whether AMD Overdrive feature is enabled
        /// </summary>
        public bool OverdriveEnabled
        {
            // False when the proxy is missing or the remote call throws, which is
            // indistinguishable from Overdrive being turned off.
            get
            {
                bool isEnabled = false;

                if (this.m_controlWrapper == null)
                {
                    return isEnabled;
                }

                try
                {
                    isEnabled = m_controlWrapper.OverdriveEnabled;
                }
                catch
                {
                    isEnabled = false;
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Get the version of AMD Overdrive feature
        /// </summary>
        /// <returns>
        /// Returns the version of Overdrive as integer:
        /// 0 means no Overdrive supported
        /// 5 means ADL_OD5 Adapter 
        /// 6 means ADL_OD6 Adapter 
        /// </returns>
        public int OverdriveVersion
        {
            // The fallback of 0 equals the documented "no Overdrive supported" value, so a remote
            // failure reads as an adapter without Overdrive.
            get
            {
                int nOverdriveVersion = 0;

                if (this.m_controlWrapper == null)
                {
                    return nOverdriveVersion;
                }

                try
                {
                    nOverdriveVersion = m_controlWrapper.OverdriveVersion;
                }
                catch
                {
                    nOverdriveVersion = 0;
                }

                return nOverdriveVersion;
            }
        }

        /// <summary>
        ///  Get the display clock information
        /// </summary>
        /// <param name="pAdapterClockInfo">The display clock information; unit 'MHz'</param>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            // The two guards repeat in every operation below. IsEngineSupported reflects local
            // setup, while Supported makes its own remote call, so a guarded call costs two round
            // trips. When either guard fails, the ref argument is returned untouched.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            // This call has no try/catch, so a remoting exception raised here propagates to the
            // caller, unlike the property getters.
            m_controlWrapper.GetClockInfo(ref pAdapterClockInfo);
        }

        /// <summary>
        ///  Set display clock
        /// </summary>
        /// <param name="engineClock">
        ///  GPU clock (Mhz)
        /// </param>
        /// <param name="memoryClock">
        ///  Memory clock (Mhz)
        /// </param>
        public void SetClock(float engineClock, float memoryClock)
        {
            // When either guard fails, the clocks are silently not applied and nothing tells the
            // caller.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            // Both clock values are forwarded unchanged, with no range check in this method.
            m_controlWrapper.SetClock(engineClock, memoryClock);
        }

        /// <summary>
        ///  Get whether power control is supported
        /// </summary>
        /// <returns>
        /// Power Control supported or not
        /// </returns>
        public bool IsPowerControlSupported()
        {
            // This operation returns false from each guard, so an unreachable engine reads as
            // "power control not supported".
            if (!this.IsEngineSupported)
            {
                return false;
            }

            if (!this.Supported)
            {
                return false;
            }

            return m_controlWrapper.IsPowerControlSupported();
        }

        /// <summary>
        /// Get the power control information, including the minimum, maxmium and default values.
        /// </summary>
        /// <param name="pPowerControlInfo">The powe control info</param>
        public void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            // If a guard fails, pPowerControlInfo keeps whatever value the caller passed in.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetPowerControlInfo(ref pPowerControlInfo);
        }

        /// <summary>
        ///  Set the power control value.
        /// </summary>
        /// <param name="newValue">
        /// The desired power control value; unit 'percentage'
        /// </param>
        public void SetPowerControl(float newValue)
        {
            // The guards make SetPowerControl a silent no-op when the engine or adapter is
            // unsupported.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            // The percentage is forwarded unchanged, with no clamping in this method.
            m_controlWrapper.SetPowerControl(newValue);
        }

        /// <summary>
        ///  Get the temperature of graphics processor
        /// </summary>
        /// <param name="pCurrentTemperature">The temperature of graphics processor</param>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            // If a guard fails, pCurrentTemperature keeps the caller's value. Callers should
            // initialise it to something they can recognise as "not read".
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTemperature(ref pCurrentTemperature);
        }

        /// <summary>
        /// Get the current activity on the specified graphics adapter
        /// </summary>
        /// <param name="pGraphicsPMActivity">The graphics power management activity</param>
        public void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            // The activity structure is left as passed in when either guard fails.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetCurrentActivity(ref pGraphicsPMActivity);
        }

        /// <summary>
        ///  Get fan speed control info, like, min and max value.
        /// </summary>
        /// <param name="pFanSpeedInfo">The fan speed info</param>
        public void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            // When a guard fails the fan speed info is left unchanged.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeedInfo(ref pFanSpeedInfo);
        }

        /// <summary>
        ///  Get the fan speed.
        /// </summary>
        /// <param name="pFanSpeed">The fan speed</param>
        /// <param name="pbFanCtrlFlagUserDefinedSpeed">User define the fan speed or not</param>
        /// <param name="bSpeedTypeRpm">bSpeedTypeRpm</param>
        public void GetFanSpeed(ref float pFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            // This overload passes bSpeedTypeRpm through unchanged to the remote side. Both ref
            // outputs are left as given when a guard fails.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeed(ref pFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
        }

        /// <summary>
        /// Get the fan speed with speed type info.
        /// </summary>
        /// <param name="pFanSpeed">The fan speed</param>
        /// <param name="pFanSpeedType">
        ///  The fan speed type, see See <see cref="FanSpeedType"/>
        /// </param>
        public void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            // Same guard pattern as the other overload. Here the speed type comes back as an out
            // value instead of being chosen by the caller.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeed(ref pFanSpeed, ref pFanSpeedType);
        }

        /// <summary>
        ///  Set the fan speed
        /// </summary>
        /// <param name="workloadPercetage">The value of workload percentage, range [0~100]</param>
        public void SetFanSpeed(float workloadPercetage) 
        {
            // The workload percentage is forwarded as is. This method does not enforce the
            // documented range of 0 to 100.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetFanSpeed(workloadPercetage);
        }

        /// <summary>
        ///  Set fan speed to default.
        /// </summary>
        public void SetFanSpeedToDefault()
        {
            // A silent no-op when either guard fails.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetFanSpeedToDefault();
        }

        /// <summary>
        /// Get the display adapters' link with GPU, for multiple GPUs
        /// </summary>
        /// <param name="pAdaptLinkTable">The adapter ID list of linked GPUs</param>
        public void GetAdaptLink(ref List<int> pAdaptLinkTable)
        {
            // If a guard fails, the caller's list reference is returned unchanged.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetAdaptLink(ref pAdaptLinkTable);
        }

        /// <summary>
        /// Get the tunning feature's title text
        /// </summary>
        /// <param name="tunningFeature">The tunning feature</param>
        /// <param name="pDisplayText">The display title text</param>
        public void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref string pDisplayText)
        {
            // The output is cleared before the guards run, so callers always get an empty string
            // rather than stale text when the engine or adapter is unsupported.
            pDisplayText = string.Empty;

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(tunningFeature, ref pDisplayText);
        }

        /// <summary>
        /// Get the hardware monitor type's title text
        /// </summary>
        /// <param name="hardwareMonitorType">The hardware monitor type</param>
        /// <param name="pDisplayText">The display title text</param>
        public void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            // Cleared first for the same reason as the feature-title overload, so a guard failure
            // yields an empty title.
            pDisplayText = string.Empty;

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(hardwareMonitorType, ref pDisplayText);
        }

        /// <summary>
        ///  GPU Vendor.
        /// </summary>
        public GraphicsHardwareVendor Vendor
        {
            // Falls back to GraphicsHardwareVendor.Unknown when the proxy is missing or the remote
            // call throws.
            get
            {
                var vendor = GraphicsHardwareVendor.Unknown;

                if (this.m_controlWrapper == null)
                {
                    return vendor;
                }

                try
                {
                    vendor = m_controlWrapper.Vendor;
                }
                catch
                {
                    vendor = GraphicsHardwareVendor.Unknown;
                }

                return vendor;
            }
        }

        /// <summary>
        /// GPU Product name.
        /// </summary>
        public string ProductName
        {
            // An empty string signals a missing proxy or a failed remote read.
            get
            {
                string productName = string.Empty;

                if (this.m_controlWrapper == null)
                {
                    return productName;
                }

                try
                {
                    productName = m_controlWrapper.ProductName;
                }
                catch
                {
                    productName = string.Empty;
                }

                return productName;
            }
        }
        /// <summary>
        ///  GPU Index count, identifies and enumrates the Graphics card.
        /// </summary>
        public int AdapterIndex
        {
            // Uses -1 as the "unknown" index, matching AdapterID.
            get 
            {
                int adapterIndex = -1;

                if (this.m_controlWrapper == null)
                {
                    return adapterIndex;
                }

                try
                {
                    adapterIndex = m_controlWrapper.AdapterIndex;
                }
                catch
                {
                    adapterIndex = -1;
                }

                return adapterIndex;
            }
        }

        /// <summary>
        ///  GPU bus number
        /// </summary>
        public int BusNumber
        {
            // The PCI location properties (bus, device, function) all use -1 as their failure
            // value.
            get
            {
                int busNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return busNumber;
                }

                try
                {
                    busNumber = m_controlWrapper.BusNumber;
                }
                catch
                {
                    busNumber = -1;
                }

                return busNumber;
            }
        }

        /// <summary>
        /// GPU device number
        /// </summary>
        public int DeviceNumber
        {
            // Returns -1 when there is no proxy or the remote read throws.
            get
            {
                int deviceNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return deviceNumber;
                }

                try
                {
                    deviceNumber = m_controlWrapper.DeviceNumber;
                }
                catch
                {
                    deviceNumber = -1;
                }

                return deviceNumber;
            }
        }

        /// <summary>
        /// GPU function number
        /// </summary>
        public int FunctionNumber
        {
            // Returns -1 when there is no proxy or the remote read throws.
            get
            {
                int functionNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return functionNumber;
                }

                try
                {
                    functionNumber = m_controlWrapper.FunctionNumber;
                }
                catch
                {
                    functionNumber = -1;
                }

                return functionNumber;
            }
        }

        /// <summary>
        /// Can the GPU's hardware monitor and Power Control be supported.
        /// </summary>
        public bool Supported
        {
            // Every guarded operation reads this property, so each guard check is one remote call.
            // A missing proxy or any remote exception makes the adapter look unsupported.
            get
            {
                bool isSupported = false;

                if (this.m_controlWrapper == null)
                {
                    return isSupported;
                }

                try
                {
                    isSupported = m_controlWrapper.Supported;
                }
                catch
                {
                    isSupported = false;
                }

                return isSupported;
            }
        }

        /// <summary>
        /// GPU device vendor id
        /// </summary>
        public uint DeviceVendorId
        {
            // The unsigned ID properties use 0 as their failure value.
            get
            {
                uint vendorId = 0;

                if (this.m_controlWrapper == null)
                {
                    return vendorId;
                }

                try
                {
                    vendorId = m_controlWrapper.DeviceVendorId;
                }
                catch
                {
                    vendorId = 0;
                }

                return vendorId;
            }
        }

        /// <summary>
        ///  GPU sub-system id
        /// </summary>
        public uint SubSystemId
        {
            // Returns 0 when there is no proxy or the remote read throws.
            get
            {
                uint subSystemId = 0;

                if (this.m_controlWrapper == null)
                {
                    return subSystemId;
                }

                try
                {
                    subSystemId = m_controlWrapper.SubSystemId;
                }
                catch
                {
                    subSystemId = 0;
                }

                return subSystemId;
            }
        }

        /// <summary>
        ///  GPU revision id
        /// </summary>
        public uint RevisionId
        {
            // Returns 0 when there is no proxy or the remote read throws.
            get
            {
                uint revisionId = 0;

                if (this.m_controlWrapper == null)
                {
                    return revisionId;
                }

                try
                {
                    revisionId = m_controlWrapper.RevisionId;
                }
                catch
                {
                    revisionId = 0;
                }

                return revisionId;
            }
        }

        /// <summary>
        ///  GPU external device id
        /// </summary>
        public uint ExtDeviceId
        {
            // Returns 0 when there is no proxy or the remote read throws.
            get
            {
                uint extDeviceId = 0;

                if (this.m_controlWrapper == null)
                {
                    return extDeviceId;
                }

                try
                {
                    extDeviceId = m_controlWrapper.ExtDeviceId;
                }
                catch
                {
                    extDeviceId = 0;
                }

                return extDeviceId;
            }
        }

        /// <summary>
        /// GPU frequency precision
        /// </summary>
        public float FrequencyPrecision
        {
            // A precision of 0.0 on failure. Callers that divide or round by this value must
            // handle zero.
            get
            {
                float floatPrecision = 0.0f;

                if (this.m_controlWrapper == null)
                {
                    return floatPrecision;
                }

                try
                {
                    floatPrecision = m_controlWrapper.FrequencyPrecision;
                }
                catch
                {
                    floatPrecision = 0.0f;
                }

                return floatPrecision;
            }
        }

        /// <summary>
        /// GPU voltage precision
        /// </summary>
        public float VoltagePrecision
        {
            // Also 0.0 on failure. As with FrequencyPrecision, a zero precision needs handling
            // before use in arithmetic.
            get
            {
                float floatPrecision = 0.0f;

                if (this.m_controlWrapper == null)
                {
                    return floatPrecision;
                }

                try
                {
                    floatPrecision = m_controlWrapper.VoltagePrecision;
                }
                catch
                {
                    floatPrecision = 0.0f;
                }

                return floatPrecision;
            }
        }

        /// <summary>
        ///  Display device name
        /// </summary>
        public string DisplayName
        {
            // Returns an empty name when there is no proxy or the read fails.
            get
            {
                string strDisplayName = string.Empty;

                if (this.m_controlWrapper == null)
                {
                    return strDisplayName;
                }

                try
                {
                    strDisplayName = m_controlWrapper.DisplayName;
                }
                catch
                {
                    strDisplayName = string.Empty;
                }

                return strDisplayName;
            }
        }

        /// <summary>
        /// Get the display connector, e.g. VGA/DVI/HDMI/DP/iDP
        /// </summary>
        public int DisplayType
        {
            // The display-related integers use -1 to mean unknown or not read.
            get
            {
                int nDisplayType = -1;

                if (this.m_controlWrapper == null)
                {
                    return nDisplayType;
                }

                try
                {
                    nDisplayType = m_controlWrapper.DisplayType;
                }
                catch
                {
                    nDisplayType = -1;
                }

                return nDisplayType;
            }
        }

        /// <summary>
        /// Get display output type, e.g. VGA/DVI/HDMI/DP/iDP
        /// </summary>
        public int DisplayOutputType
        {
            // Returns -1 when there is no proxy or the remote read throws.
            get
            {
                int nDisplayOutputType = -1;

                if (this.m_controlWrapper == null)
                {
                    return nDisplayOutputType;
                }

                try
                {
                    nDisplayOutputType = m_controlWrapper.DisplayOutputType;
                }
                catch
                {
                    nDisplayOutputType = -1;
                }

                return nDisplayOutputType;
            }
        }

        /// <summary>
        /// Get display connector type
        /// </summary>
        public int DisplayConnector
        {
            // Returns -1 when there is no proxy or the remote read throws.
            get
            {
                int nDisplayConnector = -1;

                if (this.m_controlWrapper == null)
                {
                    return nDisplayConnector;
                }

                try
                {
                    nDisplayConnector = m_controlWrapper.DisplayConnector;
                }
                catch
                {
                    nDisplayConnector = -1;
                }

                return nDisplayConnector;
            }
        }

        /// <summary>
        ///  Get the GPU VGA bios version info
        /// </summary>
        /// <param name="pVideoBiosInfo">Return the video bios version info</param>
        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            // The BIOS info argument is left unchanged if the engine or adapter is unsupported.
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            // Remoting exceptions from this call reach the caller uncaught.
            m_controlWrapper.GetVideoBiosInfo(ref pVideoBiosInfo);
        }

        # endregion

        # region Class Cominterface - IDisposable

        /// <summary>
        /// Suppressing finalization after the explicit release means no finalizer pass runs for
        /// this object once Dispose has been called.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        # endregion

        # region Protected Member Function(s)

        /// <summary>
        /// IsDisposed makes repeated calls harmless. Resources are released only when disposing is
        /// true, but IsDisposed is set in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        ///  Raise 'Changed' event which notifies the clients that your settings are saved.
        /// </summary>
        /// <param name="sender">Called from whom</param>
        /// <param name="e">EventArgs</param>
        protected void OnChanged(Object sender, AmdRadeonConfigChangedEventArgs e)
        {
            // Checking for null makes raising the event a no-op when nothing is subscribed. The
            // sender from the event proxy is passed on unchanged instead of this module.
            if (this.Changed != null)
            {
                this.Changed(sender, e);
            }
        }

        # endregion

        # region Non Public Member Function(s)

        private void InitObjects()
        {
            try
            {
                // The three names are read once here, after the constructor has already built
                // them. InitObjects therefore has to run after those assignments.
                string uri  = this.ProxyURL;
                string chan = this.ChannelName;
                string port = this.PortName;

                // The whole setup is skipped when a proxy already exists, so a second call does
                // not register another channel or event chain.
                if (this.m_controlWrapper == null)
                {
                    // Looks up an already registered channel by name. Because the name holds this
                    // instance's GUID, a new module normally finds none and registers its own.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(chan) as IpcChannel;

                    if (this.m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                        // The server-side formatter lets this process receive calls back from the
                        // engine, such as Changed notifications. Full type filtering is what .NET
                        // Remoting requires before it will deserialize delegates and object
                        // references sent in such calls.
                        serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        var clientProvider = new BinaryClientFormatterSinkProvider();
                        var ipcProps = new Dictionary<string, string>();

                        // GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
                        string accoutStr = WindowsIdentity.GetCurrent().Name;

                        // The named pipe created for portName only admits the user or group given
                        // here.
                        ipcProps.Add("authorizedGroup", accoutStr);
                        ipcProps.Add("portName", port);
                        // Passed as the string "false", so the channel does not claim exclusive
                        // use of its pipe name.
                        ipcProps.Add("exclusiveAddressUse", "false");
                        ipcProps.Add("name", chan);

                        this.m_ipcClientChannel = new IpcChannel(ipcProps, clientProvider, serverProvider);
                        // The second argument turns off channel security (ensureSecurity).
                        // Registration is per application domain and is undone in
                        // ReleaseObjectResources.
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // The interface can only be mapped to one URL per application domain. Only
                        // the first module that gets here registers it, and later modules rely on
                        // the explicit URL passed to Activator.GetObject.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IAmdRadeonGraphicsWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IAmdRadeonGraphicsWrapper), uri));
                        }
                    }

                    // Activator.GetObject only builds a local transparent proxy; the remote engine
                    // is not contacted until the first member is used.
                    this.m_controlWrapper = (IAmdRadeonGraphicsWrapper)Activator.GetObject(typeof(IAmdRadeonGraphicsWrapper), uri);

                    // Set before InitEventProxy, which is the first step that actually talks to
                    // the engine. If that step throws, the catch below resets this flag, but
                    // m_controlWrapper stays assigned.
                    this.IsEngineSupported = true;

                    // Subscribing to the remote Changed event is the first real call over the
                    // channel, so an engine that is not running usually surfaces here.
                    this.InitEventProxy();
                }
            }
            catch
            {
                // Any failure in setup, including a rethrown event-proxy error, is reduced to this
                // flag and is not reported further.
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Each release step has its own try, so the channel is still unregistered when unhooking
        /// the events fails. Errors from either step are only written to the console.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                // Runs before the channel is unregistered, because unsubscribing from the remote
                // event is itself a call that needs the channel.
                this.ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                if (this.m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    // Nulled after unregistering so a later call to this method does not try to
                    // unregister the same channel twice.
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds a two-step event chain. The remote Changed event calls the proxy's
        /// LocallyHandleChanged, and the proxy's own Changed event calls OnChanged, which raises
        /// this module's Changed. The remote side is handed a delegate to the proxy object rather
        /// than to this module.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                // init event proxy object
                if (this.m_eventProxyHandler == null)
                {
                    // The proxy is created only once per module; the null check keeps repeated
                    // calls from adding duplicate handlers.
                    this.m_eventProxyHandler = new AmdRadeonGraphicsWrapperEventProxy();

                    // register event proxy
                    this.m_eventProxyHandler.Changed += new AmdRadeonConfigChangedEventHandler(this.OnChanged);

                    // This subscription runs through the remoting proxy; if the engine is
                    // unreachable it throws, and the exception goes back to InitObjects.
                    m_controlWrapper.Changed += new AmdRadeonConfigChangedEventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                // The rethrow passes the original exception unchanged to InitObjects, which turns
                // it into IsEngineSupported being false.
                throw;
            }
        }

        private void ReleaseEventProxy()
        {
            // Returns early when the event chain was never built, such as after a failed
            // InitObjects. In that case there is nothing to unhook.
            if (this.m_eventProxyHandler == null)
            {
                return;
            }

            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match. Both links of the chain are removed in the reverse order to
            // how they were added.
            try
            {
                // unregister event proxy
                this.m_eventProxyHandler.Changed -= new AmdRadeonConfigChangedEventHandler(this.OnChanged);

                // This unsubscription is a remote call; an exception here is rethrown to
                // ReleaseObjectResources, which logs it and moves on to the channel.
                m_controlWrapper.Changed -= new AmdRadeonConfigChangedEventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }

        # endregion
    }
}
