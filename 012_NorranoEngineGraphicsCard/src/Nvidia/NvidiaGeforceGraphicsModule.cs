/*
 * Gives the rest of the engine a local object for one graphics adapter, and forwards every query
 * and setting to a remote wrapper object hosted by a separate engine process over a .NET Remoting
 * IPC channel. The constructor builds the endpoint URL and the channel, port and mutex names from
 * the adapter index. It then registers a channel, gets a transparent proxy and hooks the remote
 * Changed event through a local event proxy. Any failure there leaves the module marked as not
 * supported instead of throwing. Property getters turn a missing proxy or a remote exception into
 * a fixed default value. Methods return early unless both the engine flag and the remote Supported
 * flag are true, and Dispose unhooks the event and unregisters the channel.
 */
using System;

namespace Norrano.Engine.GraphicsCard.Nvidia
{
    using Norrano.GraphicsCard.Common;
    using Norrano.GraphicsCard.Common.EventProxy;
    using Norrano.GraphicsCard.Common.Nvidia;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Security.Principal;

    /// <summary>
    /// Implements the same wrapper interface as the remote object, so callers can use it like the
    /// engine's own wrapper while the module absorbs connection and driver failures. The base class
    /// holds the naming fields and the IsEngineSupported and IsDisposed flags used throughout.
    /// </summary>
    [Serializable]
    public class NvidiaGeforceGraphicsModule : EngineControlModule, INvidiaGeForceGraphicsWrapper, INvidiaGeForceGraphics, IGraphicsHardware, IDisposable
    {
#region Private Constant Fields
        /// <summary>
        /// Feature segment and vendor prefix, joined with the adapter index, that appear in the URL
        /// and in every channel, port and mutex name built by the constructor.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "Overclock";
        private const string STR_ABBR_VENDOR = "nv";
#endregion

#region Private Read-Only Fields
        /// <summary>
        /// Transparent remoting proxy to the engine's wrapper object, null until InitObjects
        /// creates it. Getters test it for null directly, and methods test it indirectly through
        /// Supported, which is false while it is null.
        /// </summary>
        private INvidiaGeForceGraphicsWrapper m_controlWrapper;
        /// <summary>
        /// Receives the remote Changed event and relays it to OnChanged, so the engine process
        /// holds a callback to this proxy's handler rather than to the module itself. It is created
        /// once, by InitEventProxy.
        /// </summary>
        private NvidiaGeForceGraphicsWrapperEventProxy m_eventProxyHandler;
#endregion

#region Contructor(s) And Destructor
        /// <summary>
        /// Builds all names from index and connects at once. Exceptions from InitObjects never
        /// escape, so callers learn whether the connection worked only through IsEngineSupported or
        /// Supported.
        /// </summary>
        public NvidiaGeforceGraphicsModule(int index)
        {
            string mutexNameBase = string.Empty;

#region >>>  INITIALIZE COMMAND QUEUE  <<<
            // Starts false. Only InitObjects sets it true, after the proxy exists, and the catch
            // below resets it if anything later in setup throws.
            base.IsEngineSupported = false;

            base.ProxyPortName = "NorranoGraphicsCardEngine";
            base.ProxyURL = string.Format(@"ipc://{0}/{1}/{2}{3}", base.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index);

            mutexNameBase = string.Format("{0}Mutex", base.ProxyPortName);
            // A fresh GUID per instance makes the local channel and port names unique, so two
            // modules, even for the same index, do not try to register the same channel name,
            // which ChannelServices rejects.
            base.ChannelGuid = Guid.NewGuid();
            // For index 1 this gives ipcOverclockChannel.<guid>.nv1, and the port name below
            // follows the same pattern as OverclockPort.<guid>.nv1.
            base.ChannelName = string.Format("ipc{0}Channel.{1}.{2}{3}", STR_MAIN_FEATURE_NAME, base.ChannelGuid, STR_ABBR_VENDOR, index);
            base.PortName = string.Format("{0}Port.{1}.{2}{3}", STR_MAIN_FEATURE_NAME, base.ChannelGuid, STR_ABBR_VENDOR, index);
            // Unlike the channel and port names, the mutex name carries no GUID, so it is the same
            // for every module built for a given index, e.g.
            // NorranoGraphicsCardEngineMutex.Overclock.nv0.
            base.MutexName = string.Format("{0}.{1}.{2}{3}", mutexNameBase, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index);
#endregion

            try
            {
                // A failure can come from channel setup or from the first real remote call made
                // while hooking the event, for example when the engine process is not running. In
                // the second case m_controlWrapper is already set, so getters still try the proxy
                // and fall back to their defaults.
                this.InitObjects();
            }
            catch (Exception)
            {
                // No msg log if engine not support on current platform.
                base.IsEngineSupported = false;
            }
        }
#endregion

#region Public Events Declaration...
        public event NvidiaGeForceConfigChangedEventHandler Changed;
#endregion

#region Public Properties (from INvidiaGeForceGraphicsWrapper)...
        /// <summary>
        /// Reads the remote slot ID. It returns -1 both when no proxy exists and when the remote
        /// call throws, so callers cannot tell those two cases apart.
        /// </summary>
        public int SlotID
        {
            get
            {
                int pSlotID = -1;

                if (null == m_controlWrapper)
                {
                    return pSlotID;
                }

                try
                {
                    pSlotID = m_controlWrapper.SlotID;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    pSlotID = -1;
                }

                return pSlotID;
            }
        }

        /// <summary>
        /// Is the device supported SLI mode.
        /// </summary>
        public bool SliSupported
        {
            // Each getter in this class makes one remote call per read; nothing is cached, so a
            // value can change between reads.
            get
            {
                bool pSliSupported = false;

                if (null == m_controlWrapper)
                {
                    return pSliSupported;
                }

                try
                {
                    pSliSupported = m_controlWrapper.SliSupported;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    pSliSupported = false;
                }

                return pSliSupported;
            }
        }

        /// <summary>
        /// Reports false when the engine cannot be reached, so false means "not known to be in SLI
        /// mode" rather than a confirmed state.
        /// </summary>
        public bool SliEnabled
        {
            get
            {
                bool isCurrentlySliMode = false;

                if (null == m_controlWrapper)
                {
                    return isCurrentlySliMode;
                }

                try
                {
                    isCurrentlySliMode = m_controlWrapper.SliEnabled;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    isCurrentlySliMode = false;
                }

                return isCurrentlySliMode;
            }
        }

        /// <summary>
        /// Gets SLI Master setting.
        /// </summary>
        public bool SliMasterAdapter
        {
            get
            {
                bool isSliMasterVGA = false;

                if (null == m_controlWrapper)
                {
                    return isSliMasterVGA;
                }

                try
                {
                    isSliMasterVGA = m_controlWrapper.SliMasterAdapter;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    isSliMasterVGA = false;
                }

                return isSliMasterVGA;
            }
        }
#endregion

#region Public Methods (from INvidiaGeForceGraphicsWrapper)...
        /// <summary>
        /// Leaves pAdapterClockInfo untouched when either guard fails, so callers should initialise
        /// it first. Exceptions from the forwarded call itself are not caught here and reach the
        /// caller; the same holds for every method below.
        /// </summary>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            // Supported is itself a remote call that returns false on any exception, so each
            // guarded method costs an extra round trip before the real call.
            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetClockInfo(ref pAdapterClockInfo);
        }

        /// <summary>
        /// Checks only Supported. Because Supported is false whenever m_controlWrapper is null, the
        /// forwarded call still never runs on a null proxy.
        /// </summary>
        public void SetClock(float engineClock, float memoryClock)
        {
            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetClock(engineClock, memoryClock);
        }

        public void GetMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetMaximumCoreVoltageInfo(ref pPowerControlInfo);
        }

        public void SetMaximumCoreVoltage(float requestCoreVoltage)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetMaximumCoreVoltage(requestCoreVoltage);
        }

        public void GetMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetMinimumCoreVoltageInfo(ref pPowerControlInfo);
        }

        /// <summary>
        /// The out parameters are zeroed first because C# requires them to be assigned on every
        /// path, including the early returns, so callers see 0 and 0.0 when the engine is
        /// unavailable.
        /// </summary>
        public void GetMinimumCoreVoltageOffset(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision)
        {
            pMinimumCoreVoltageOffset = 0;
            pVoltagePrecision = 0;

            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetMinimumCoreVoltageOffset(out pMinimumCoreVoltageOffset, out pVoltagePrecision);
        }

        public void SetMinimumCoreVoltage(float requestCoreVoltage)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetMinimumCoreVoltage(requestCoreVoltage);
        }

        /// <summary>
        /// The value is passed by ref, so on an early return the caller's previous reading stays in
        /// place rather than being cleared.
        /// </summary>
        public void GetVoltageStatus(ref float pCurrentVoltagemV)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetVoltageStatus(ref pCurrentVoltagemV);
        }

        public void GetTemperature(ref float pCurrentTemperature)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTemperature(ref pCurrentTemperature);
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetCurrentActivity(ref pGraphicsPMActivity);
        }

        public void GetFanSpeed(ref float pFanSpeed)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeed(ref pFanSpeed);
        }

        public void GetFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeedInfo(ref pCoolerSetting);
        }

        /// <summary>
        /// The percentage goes to the engine unchanged; no range check happens on this side.
        /// </summary>
        public void SetFanSpeed(float workloadPercetage)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetFanSpeed(workloadPercetage);
        }

        public void SetFanSpeedToDefault()
        {
            if (!base.IsEngineSupported)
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
        /// Returns false, not an exception, when the engine or device is unavailable, so false
        /// alone does not mean the hardware lacks a power target.
        /// </summary>
        public bool IsPowerTargetSupport()
        {
            if (!base.IsEngineSupported)
            {
                return false;
            }

            if (!this.Supported)
            {
                return false;
            }

            return m_controlWrapper.IsPowerTargetSupport();
        }

        public void GetPowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetPowerTarget(ref pPowerControlInfo);
        }

        public void SetPowerTarget(float powerValue)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetPowerTarget(powerValue);
        }

        /// <summary>
        /// Same fallback as IsPowerTargetSupport: false covers both "unsupported" and
        /// "unreachable".
        /// </summary>
        public bool IsThermalTargetSupport()
        {
            if (!base.IsEngineSupported)
            {
                return false;
            }

            if (!this.Supported)
            {
                return false;
            }

            return m_controlWrapper.IsThermalTargetSupport();
        }

        public void GetThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetThermalTarget(ref pThermalControlInfo);
        }

        public void SetThermalTarget(float temperatureValue)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.SetThermalTarget(temperatureValue);
        }

        /// <summary>
        /// pDisplayText is reset to empty before the guards, so on an early return the caller gets
        /// an empty string rather than its old value. GetThermalTargetTitle and the other GetTitle
        /// overload do the same.
        /// </summary>
        public void GetTitle(NvidiaTunningFeatures tunningFeature, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(tunningFeature, ref pDisplayText);
        }

        public void GetThermalTargetTitle(bool bCentigrade, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetThermalTargetTitle(bCentigrade, ref pDisplayText);
        }

        /// <summary>
        /// Overload picked by argument type: hardware monitor types here, tuning features in the
        /// overload above.
        /// </summary>
        public void GetTitle(NvidiaHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(hardwareMonitorType, ref pDisplayText);
        }
#endregion

#region INvidiaGeForceGraphicsWrapper Members (11 + 1[from CommWrapper])
        /// <summary>
        /// Unknown when there is no proxy or the remote call fails.
        /// </summary>
        public GraphicsHardwareVendor Vendor
        {
            get
            {
                GraphicsHardwareVendor vendor = GraphicsHardwareVendor.Unknown;

                if (null == m_controlWrapper)
                {
                    return vendor;
                }

                try
                {
                    vendor = m_controlWrapper.Vendor;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    vendor = GraphicsHardwareVendor.Unknown;
                }

                return vendor;
            }
        }

        public string ProductName
        {
            get
            {
                string productName = string.Empty;

                if (null == m_controlWrapper)
                {
                    return productName;
                }

                try
                {
                    productName = m_controlWrapper.ProductName;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    productName = string.Empty;
                }

                return productName;
            }
        }

        public int AdapterIndex
        {
            get
            {
                int adapterIndex = -1;

                if (null == m_controlWrapper)
                {
                    return adapterIndex;
                }

                try
                {
                    adapterIndex = m_controlWrapper.AdapterIndex;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    adapterIndex = -1;
                }

                return adapterIndex;
            }
        }

        /// <summary>
        /// Bus, device and function numbers all fall back to -1 and are read by separate remote
        /// calls, so a dropped connection between reads can mix real values with -1.
        /// </summary>
        public int BusNumber
        {
            get
            {
                int busNumber = -1;

                if (null == m_controlWrapper)
                {
                    return busNumber;
                }

                try
                {
                    busNumber = m_controlWrapper.BusNumber;
                }
                catch (Exception)
                {
                    busNumber = -1;
                }

                return busNumber;
            }
        }

        public int DeviceNumber
        {
            get
            {
                int deviceNumber = -1;

                if (null == m_controlWrapper)
                {
                    return deviceNumber;
                }

                try
                {
                    deviceNumber = m_controlWrapper.DeviceNumber;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    deviceNumber = -1;
                }

                return deviceNumber;
            }
        }

        public int FunctionNumber
        {
            get
            {
                int functionNumber = -1;

                if (null == m_controlWrapper)
                {
                    return functionNumber;
                }

                try
                {
                    functionNumber = m_controlWrapper.FunctionNumber;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    functionNumber = -1;
                }

                return functionNumber;
            }
        }

        /// <summary>
        /// Gate used by every forwarding method. It is false on a null proxy or any remote
        /// exception, so a lost engine connection quietly turns later method calls into no-ops.
        /// </summary>
        public bool Supported
        {
            get
            {
                bool supported = false;

                if (null == m_controlWrapper)
                {
                    return supported;
                }

                try
                {
                    supported = m_controlWrapper.Supported;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    supported = false;
                }

                return supported;
            }
        }

        /// <summary>
        /// The unsigned ID getters fall back to 0, since -1 is outside the range of uint.
        /// </summary>
        public uint DeviceVendorId
        {
            get
            {
                uint deviceVendorId = 0;

                if (null == m_controlWrapper)
                {
                    return deviceVendorId;
                }

                try
                {
                    deviceVendorId = m_controlWrapper.DeviceVendorId;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    deviceVendorId = 0;
                }

                return deviceVendorId;
            }
        }

        public uint SubSystemId
        {
            get
            {
                uint subSystemId = 0;

                if (null == m_controlWrapper)
                {
                    return subSystemId;
                }

                try
                {
                    subSystemId = m_controlWrapper.SubSystemId;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    subSystemId = 0;
                }

                return subSystemId;
            }
        }

        public uint RevisionId
        {
            get
            {
                uint revisionId = 0;

                if (null == m_controlWrapper)
                {
                    return revisionId;
                }

                try
                {
                    revisionId = m_controlWrapper.RevisionId;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    revisionId = 0;
                }

                return revisionId;
            }
        }

        public uint ExtDeviceId
        {
            get
            {
                uint extDeviceId = 0;

                if (null == m_controlWrapper)
                {
                    return extDeviceId;
                }

                try
                {
                    extDeviceId = m_controlWrapper.ExtDeviceId;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    extDeviceId = 0;
                }

                return extDeviceId;
            }
        }

        /// <summary>
        /// Falls back to 0.0, so callers that scale or round by this precision must treat 0 as
        /// unavailable.
        /// </summary>
        public float FrequencyPrecision
        {
            get
            {
                float frequencyPrecision = 0;

                if (null == m_controlWrapper)
                {
                    return frequencyPrecision;
                }

                try
                {
                    frequencyPrecision = m_controlWrapper.FrequencyPrecision;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    frequencyPrecision = 0.0f;
                }

                return frequencyPrecision;
            }
        }

        public float VoltagePrecision
        {
            get
            {
                float voltagePrecision = 0;

                if (null == m_controlWrapper)
                {
                    return voltagePrecision;
                }

                try
                {
                    voltagePrecision = m_controlWrapper.VoltagePrecision;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    voltagePrecision = 0.0f;
                }

                return voltagePrecision;
            }
        }

        public string DisplayName
        {
            get
            {
                string displayName = string.Empty;

                if (null == m_controlWrapper)
                {
                    return displayName;
                }

                try
                {
                    displayName = m_controlWrapper.DisplayName;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    displayName = string.Empty;
                }

                return displayName;
            }
        }

        /// <summary>
        /// The display type, output type and connector getters all use -1 as the unavailable value.
        /// </summary>
        public int DisplayType
        {
            get
            {
                int displayType = -1;

                if (null == m_controlWrapper)
                {
                    return displayType;
                }

                try
                {
                    displayType = m_controlWrapper.DisplayType;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    displayType = -1;
                }

                return displayType;
            }
        }

        public int DisplayOutputType
        {
            get
            {
                int displayOutputType = -1;

                if (null == m_controlWrapper)
                {
                    return displayOutputType;
                }

                try
                {
                    displayOutputType = m_controlWrapper.DisplayOutputType;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    displayOutputType = -1;
                }

                return displayOutputType;
            }
        }

        public int DisplayConnector
        {
            get
            {
                int displayConnector = -1;

                if (null == m_controlWrapper)
                {
                    return displayConnector;
                }

                try
                {
                    displayConnector = m_controlWrapper.DisplayConnector;
                }
                catch (Exception) // Nvidia Driver exception.
                {
                    displayConnector = -1;
                }

                return displayConnector;
            }
        }

        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            if (!base.IsEngineSupported)
            {
                return;
            }

            if (!this.Supported)
            {
                return;
            }

            m_controlWrapper.GetVideoBiosInfo(ref pVideoBiosInfo);
        }
#endregion

#region IDisposable Implements...
        /// <summary>
        /// Release allocated resources.
        /// </summary>
        public void Dispose()
        {
            // Runs the full release path, then tells the GC this instance needs no finalizer pass.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release allocated resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The base IsDisposed flag makes repeated Dispose calls no-ops.
            if (!base.IsDisposed)
            {
                // Channel and event teardown touches other managed objects, so it runs only on the
                // explicit Dispose path, not when disposing is false.
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }

                base.IsDisposed = true;
            }
        }
#endregion

#region Protected Methods Implementation...
        /// <summary>
        /// Invoked by the event proxy when the engine raises Changed. It re-raises this module's
        /// event, passing through the sender and arguments the proxy supplied.
        /// </summary>
        protected void OnChanged(object sender, NvidiaGeForceConfigChangedEventArgs e)
        {
            if (null != this.Changed)
            {
                this.Changed(sender, e);
            }
        }
#endregion

#region Private Methods Implementation(s)...
        /// <summary>
        /// Order matters: the channel must be registered before Activator.GetObject so the proxy
        /// has a transport, and the proxy must exist before InitEventProxy subscribes to its event.
        /// Setup runs only while no proxy exists.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string wellknownUri = base.ProxyURL;

                string channelName = base.ChannelName;
                string portName = base.PortName;

                if (null == m_controlWrapper)
                {
                    // ChannelName contains the GUID made in this instance's constructor, so a
                    // lookup could only find a channel registered by this same instance.
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;

                    if (null == m_ipcClientChannel)
                    {
                        // Create sever provider.
                        // -----------------------------------------------------------------------------------------
                        BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                        // Full filter level on the server sink lets the channel deserialize the
                        // types carried by the engine's callbacks, such as the Changed event
                        // arguments, which the default Low level rejects.
                        serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        // Create client provider.
                        // -----------------------------------------------------------------------------------------
                        BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

                        // IPC
                        // -----------------------------------------------------------------------------------------
                        Dictionary<string, string> props = new Dictionary<string, string>();

                        // GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
                        props.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                        // A port name makes this channel listen as well as send, which the engine
                        // needs to call back into this process for events. The GUID inside it
                        // keeps each instance's pipe distinct.
                        props.Add("portName", portName);
                        props.Add("exclusiveAddressUse", "false");
                        props.Add("name", channelName);

                        // Create channel.
                        m_ipcClientChannel = new IpcChannel(props, clientProvider, serverProvider);
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // IsWellKnownClientType returns null when the interface has no client
                        // registration yet, and registering the same type twice in one application
                        // domain throws. The URL registered first stays in place for the type.
                        if (null == RemotingConfiguration.IsWellKnownClientType(typeof(INvidiaGeForceGraphicsWrapper)))
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(INvidiaGeForceGraphicsWrapper), wellknownUri));
                        }
                    }

                    // GetObject only builds a transparent proxy. No message reaches the engine
                    // here, so this succeeding does not show that the engine is running.
                    m_controlWrapper = (INvidiaGeForceGraphicsWrapper)Activator.GetObject(typeof(INvidiaGeForceGraphicsWrapper), wellknownUri);
                    // Set before InitEventProxy, whose remote subscription is the first real call.
                    // If that call throws, the exception passes up through the rethrow and the
                    // constructor's catch sets the flag back to false.
                    base.IsEngineSupported = true;

                    InitEventProxy();
                }
            }
            catch (Exception)
            {
                // Relay exception.
                throw;
            }
        }

        /// <summary>
        /// Each step has its own try, so the channel is still unregistered when unhooking the
        /// remote event fails, for example after the engine has exited. Failures are only written
        /// to the console.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                if (null != m_ipcClientChannel)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Clearing the field keeps a second release from trying to unregister the same
                    // channel again.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Wires the chain: engine Changed, then proxy LocallyHandleChanged, then proxy Changed,
        /// then OnChanged, then this module's Changed. The local hook is attached first; the remote
        /// subscription can throw, and the exception then reaches InitObjects and the constructor.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (null == m_eventProxyHandler)
                {
                    m_eventProxyHandler = new NvidiaGeForceGraphicsWrapperEventProxy();

                    m_eventProxyHandler.Changed += OnChanged;

                    this.m_controlWrapper.Changed += m_eventProxyHandler.LocallyHandleChanged;
                }
            }
            catch (Exception)
            {
                // Relay exception.
                throw;
            }
        }

        private void ReleaseEventProxy()
        {
            // Nothing to undo if InitEventProxy never created the proxy.
            if (null == m_eventProxyHandler)
            {
                return;
            }

            try
            {
                m_eventProxyHandler.Changed -= OnChanged;

                // Unsubscribing is a remote call; if the engine is gone it throws, and the rethrow
                // lets ReleaseObjectResources log the error and go on to the channel.
                this.m_controlWrapper.Changed -= m_eventProxyHandler.LocallyHandleChanged;
            }
            catch (Exception)
            {
                // Relay exception.
                throw;
            }
        }
        #endregion

        #region IGraphicsHardware Implementation (1).
        /// <summary>
        /// Exposes the base class's disposed flag to callers that hold this object through an
        /// IGraphicsHardware reference.
        /// </summary>
        bool IGraphicsHardware.IsDisposed
        {
            get { return base.IsDisposed; }
        }
        #endregion
    }


}
