/*
 * Presents one Nvidia adapter, chosen by an index, to the engine by forwarding each call over .NET
 * Remoting IPC to an INvidiaGeForceGraphicsWrapper object in a separate server process. The
 * constructor builds per-index URL, channel, port and mutex names. InitObjects then registers a
 * client IpcChannel, puts a transparent proxy into m_controlWrapper, and routes the server's
 * Changed event through a local event proxy to OnChanged and the subscribers in m_changedHandler.
 * Property getters turn a missing proxy or any remoting exception into a default value, and most
 * methods check IsEngineSupported and Supported before passing straight through. Dispose detaches
 * the event route before it unregisters the channel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels.Tcp;
using System.Diagnostics.CodeAnalysis;

using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Nvidia;
using Norrano.GraphicsCard.Common.EventProxy;

using Norrano.Engine.System;

namespace Norrano.Engine.GraphicsCard
{
    /// <summary>
    /// Keeps no hardware values of its own: every query and tuning call goes through
    /// m_controlWrapper, so each property read is a call through the remoting proxy.
    /// </summary>
    [Serializable]
    public class NvidiaGeforceGraphicsModule : EngineControlModule, INvidiaGeForceGraphicsWrapper
    {
        #region Constant

        /// <summary>
        /// Feature segment of every name the constructor builds; it is part of the server URL, so
        /// it has to match the URI the server publishes for this client to reach it.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "Overclock";
        /// <summary>
        /// Vendor tag placed directly before the index in each name, e.g. index 1 gives the suffix
        /// "nv1".
        /// </summary>
        private const string STR_ABBR_VENDOR = "nv";

        #endregion

        #region ContextManipulation

        /// <summary>
        /// Transparent proxy to the remote wrapper, null until InitObjects succeeds; Supported
        /// returns false while it is null, which guards every forwarding method.
        /// </summary>
        private INvidiaGeForceGraphicsWrapper m_controlWrapper;
        /// <summary>
        /// Local relay subscribed to the server's Changed event, with its own Changed wired to
        /// OnChanged; kept so ReleaseEventProxy can detach exactly the same delegates.
        /// </summary>
        private NvidiaGeForceGraphicsWrapperEventProxy m_eventProxyHandler;
        /// <summary>
        /// Subscriber list behind the public Changed event, updated lock-free by the add/remove
        /// accessors and invoked by OnChanged.
        /// </summary>
        private NvidiaGeForceConfigChangedEventHandler m_changedHandler;
        #endregion

        #region Contructor

        /// <summary>
        /// Only builds names and connects. Any failure in InitObjects is swallowed and leaves
        /// IsEngineSupported false, so the gated methods return without forwarding instead of the
        /// constructor throwing.
        /// </summary>
        public NvidiaGeforceGraphicsModule(int index) : base()
        {
            string MutexName = string.Empty;
            // Cleared before connecting so that any early exit from InitObjects leaves the module
            // marked unsupported.
            this.IsEngineSupported = false;

            //Initial IPC server connection.
            ProxyPortName = "NorranoGraphicsCardEngine";
            ProxyURL = string.Format("ipc://{0}/{1}/{2}{3}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index);
            // This local name is only the prefix for the per-index MutexName property set below.
            MutexName = string.Format("{0}Mutex", ProxyPortName);

            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel.{1}.{2}{3}", STR_MAIN_FEATURE_NAME, this.ChannelGuid, STR_ABBR_VENDOR, index);//Use Guid to prevent name dupicated.
            // The port name shares the instance Guid, so each module listens on its own named
            // pipe, e.g. OverclockPort.<guid>.nv0.
            this.PortName = string.Format("{0}Port.{1}.{2}{3}", STR_MAIN_FEATURE_NAME, this.ChannelGuid, STR_ABBR_VENDOR, index);
            // The mutex name has no Guid, so every instance for the same index gets the same name,
            // e.g. NorranoGraphicsCardEngineMutex.Overclock.nv0.
            this.MutexName = string.Format("{0}.{1}.{2}{3}", MutexName, STR_MAIN_FEATURE_NAME, STR_ABBR_VENDOR, index);


            // InitObjects rethrows, so failures from channel registration, proxy creation or the
            // remote event subscription all end up in this catch.
            try
            {
                this.InitObjects();
            }
            catch
            {
                // Also resets the flag that InitObjects sets to true just before InitEventProxy,
                // in case that later step threw.
                this.IsEngineSupported = false;
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Custom accessors keep subscribers on this local delegate rather than on the remote
        /// object; remote notifications reach them through OnChanged.
        /// </summary>
        public event NvidiaGeForceConfigChangedEventHandler Changed
        {
            add
            {
                NvidiaGeForceConfigChangedEventHandler oldHandler;
                NvidiaGeForceConfigChangedEventHandler curHandler;
                // Compare-and-swap loop: combine onto a snapshot and publish only if no other
                // thread replaced m_changedHandler in between, otherwise retry with the new value.
                // A handler added twice is combined twice and so runs twice.
                do
                {
                    oldHandler = this.m_changedHandler;
                    curHandler = (NvidiaGeForceConfigChangedEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (Interlocked.CompareExchange<NvidiaGeForceConfigChangedEventHandler>(ref this.m_changedHandler, curHandler, oldHandler) != oldHandler);
            }
            remove
            {
                NvidiaGeForceConfigChangedEventHandler oldHandler;
                NvidiaGeForceConfigChangedEventHandler curHandler;
                do
                {
                    oldHandler = this.m_changedHandler;
                    // Delegate.Remove drops the last matching entry and returns the list unchanged
                    // when the handler is absent, so removing an unknown handler still ends after
                    // one successful exchange.
                    curHandler = (NvidiaGeForceConfigChangedEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (Interlocked.CompareExchange<NvidiaGeForceConfigChangedEventHandler>(ref this.m_changedHandler, curHandler, oldHandler) != oldHandler);
            }
        }
        #endregion
        #region Public Method

        /// <summary>
        /// Returns -1 both when no proxy exists and when the remote call throws, so -1 means
        /// "unknown" as well as any real -1 from the server.
        /// </summary>
        public int SlotID
        {
            get
            {
                int result = -1;

                if (this.m_controlWrapper == null)
                {
                    return result;
                }

                try
                {
                    // The call goes through the remoting proxy; a disconnected server or a failed
                    // cast surfaces as an exception and is caught below.
                    result = (this.m_controlWrapper as INvidiaGeForceGraphics).SlotID;
                }
                catch
                {
                    result = -1;
                }
                return result;
            }
        }

        /// <summary>
        /// Same fallback as SlotID with false as the default; it checks only the proxy, not
        /// IsEngineSupported.
        /// </summary>
        public bool SliSupported
        {
            get
            {
                bool result = false;

                if (this.m_controlWrapper == null)
                {
                    return result;
                }

                try
                {
                    result = (this.m_controlWrapper as INvidiaGeForceGraphics).SliSupported;
                }
                catch
                {
                    result = false;
                }
                return result;
            }
        }


        /// <summary>
        /// Same null/exception fallback to false as SliSupported.
        /// </summary>
        public bool SliEnabled
        {
            get
            {
                bool result = false;

                if (this.m_controlWrapper == null)
                {
                   return result;
                }

                try
                {
                    result = (this.m_controlWrapper as INvidiaGeForceGraphics).SliEnabled;
                }
                catch
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Same null/exception fallback to false as SliSupported.
        /// </summary>
        public bool SliMasterAdapter
        {
            get
            {
                bool result = false;

                if (this.m_controlWrapper == null)
                {
                    return result;
                }

                try
                {
                    result = (this.m_controlWrapper as INvidiaGeForceGraphics).SliMasterAdapter;
                }
                catch
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Two gates before forwarding: IsEngineSupported records that the IPC setup finished, and
        /// Supported asks the server in one extra round trip. If either fails, pAdapterClockInfo is
        /// left as the caller passed it; exceptions from the forwarded call itself are not caught
        /// here.
        /// </summary>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetClockInfo(ref pAdapterClockInfo);
        }
        /// <summary>
        /// Gated only by Supported, which is also false while m_controlWrapper is null; both clocks
        /// are forwarded with no range check in this class.
        /// </summary>
        public void SetClock(float engineClock, float memoryClock)
        {
            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).SetClock(engineClock, memoryClock);
        }

        /// <summary>
        /// Same two gates as GetClockInfo; pPowerControlInfo is untouched when the call is skipped.
        /// </summary>
        public void GetMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetMaximumCoreVoltageInfo(ref pPowerControlInfo);
        }
        /// <summary>
        /// requestCoreVoltage is forwarded as given, with no range check in this class.
        /// </summary>
        public void SetMaximumCoreVoltage(float requestCoreVoltage)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }
            if (!Supported)
            {
                return;
            }
            (m_controlWrapper as INvidiaGeForceGraphics).SetMaximumCoreVoltage(requestCoreVoltage);
        }
        /// <summary>
        /// Same two gates; pPowerControlInfo keeps the caller's value when skipped.
        /// </summary>
        public void GetMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetMinimumCoreVoltageInfo(ref pPowerControlInfo);
        }

        /// <summary>
        /// C# requires the out values to be set before any return, so a skipped call reports offset
        /// 0 and precision 0.0f.
        /// </summary>
        public void GetMinimumCoreVoltageOffset(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision)
        {
            pMinimumCoreVoltageOffset = 0;
            pVoltagePrecision = 0.0f;

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetMinimumCoreVoltageOffset(out pMinimumCoreVoltageOffset, out pVoltagePrecision);

        }

        /// <summary>
        /// Same two gates as SetMaximumCoreVoltage; the value is forwarded unchecked.
        /// </summary>
        public void SetMinimumCoreVoltage(float requestCoreVoltage)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }
            if (!Supported)
            {
                return;
            }
            (m_controlWrapper as INvidiaGeForceGraphics).SetMinimumCoreVoltage(requestCoreVoltage);

        }

        /// <summary>
        /// pCurrentVoltagemV keeps the caller's value when either gate fails, so callers should
        /// seed it with a recognisable default.
        /// </summary>
        public void GetVoltageStatus(ref float pCurrentVoltagemV)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetVoltageStatus(ref pCurrentVoltagemV);
        }

        /// <summary>
        /// pCurrentTemperature keeps the caller's value when either gate fails.
        /// </summary>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetTemperature(ref pCurrentTemperature);
        }

        /// <summary>
        /// pGraphicsPMActivity is filled by the server only when both gates pass.
        /// </summary>
        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity)
        {

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetCurrentActivity(ref pGraphicsPMActivity);
        }

        /// <summary>
        /// pFanSpeed keeps the caller's value when either gate fails.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetFanSpeed(ref pFanSpeed);
        }

        /// <summary>
        /// pCoolerSetting is filled by the server only when both gates pass.
        /// </summary>
        public void GetFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting)
        {

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetFanSpeedInfo(ref pCoolerSetting);
        }

        /// <summary>
        /// workloadPercetage is forwarded as given; this class does not clamp it to 0–100.
        /// </summary>
        public void SetFanSpeed(float workloadPercetage)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).SetFanSpeed(workloadPercetage);
        }

        /// <summary>
        /// Same two gates; a skipped call changes nothing.
        /// </summary>
        public void SetFanSpeedToDefault()
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).SetFanSpeedToDefault();
        }

        /// <summary>
        /// Returns false, rather than throwing, when the module is not connected or the adapter is
        /// unsupported; otherwise returns the server's answer.
        /// </summary>
        public bool IsPowerTargetSupport()
        {

            if (!this.IsEngineSupported)
            {
                return false;
            }

            if (!Supported)
            {
                return false;
            }

            return (m_controlWrapper as INvidiaGeForceGraphics).IsPowerTargetSupport();
        }

        /// <summary>
        /// Same two gates; pPowerControlInfo is untouched when skipped.
        /// </summary>
        public void GetPowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetPowerTarget(ref pPowerControlInfo);
        }

        /// <summary>
        /// powerValue is forwarded unchecked once both gates pass.
        /// </summary>
        public void SetPowerTarget(float powerValue)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).SetPowerTarget(powerValue);
        }

        /// <summary>
        /// Same pattern as IsPowerTargetSupport: false when either gate fails.
        /// </summary>
        public bool IsThermalTargetSupport()
        {
            if (!this.IsEngineSupported)
            {
                return false;
            }

            if (!Supported)
            {
                return false;
            }

            return (m_controlWrapper as INvidiaGeForceGraphics).IsThermalTargetSupport();
        }

        /// <summary>
        /// Same two gates; pThermalControlInfo is untouched when skipped.
        /// </summary>
        public void GetThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo)
        {

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetThermalTarget(ref pThermalControlInfo);
        }

        /// <summary>
        /// temperatureValue is forwarded unchecked once both gates pass.
        /// </summary>
        public void SetThermalTarget(float temperatureValue)
        {

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).SetThermalTarget(temperatureValue);
        }

        /// <summary>
        /// pDisplayText is cleared first, so a skipped call yields an empty string instead of the
        /// caller's old text; this overload and the hardware-monitor one differ only in the enum
        /// that selects the title.
        /// </summary>
        public void GetTitle(NvidiaTunningFeatures tunningFeature, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!this.IsEngineSupported)

            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetTitle(tunningFeature, ref pDisplayText);
        }

        /// <summary>
        /// bCentigrade is passed through unchanged; the same clearing of pDisplayText applies.
        /// </summary>
        public void GetThermalTargetTitle(bool bCentigrade, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetThermalTargetTitle(bCentigrade, ref pDisplayText);
        }

        /// <summary>
        /// Same clearing and gating as the tuning-feature overload.
        /// </summary>
        public void GetTitle(NvidiaHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as INvidiaGeForceGraphics).GetTitle(hardwareMonitorType, ref pDisplayText);
        }
        #endregion

        #region INvidiaGeForceGraphics Members


        /// <summary>
        /// The identity getters from here on read through IGraphicsHardware and map a missing proxy
        /// or any exception to Unknow, empty string, -1, 0u or 0f; none of them check
        /// IsEngineSupported.
        /// </summary>
        public GraphicsHardwareVendor Vendor
        {
            get
            {
                GraphicsHardwareVendor Vendor = GraphicsHardwareVendor.Unknow;

                if (this.m_controlWrapper == null)
                {
                    return Vendor;
                }

                try
                {
                    Vendor = (this.m_controlWrapper as IGraphicsHardware).Vendor;
                }
                catch
                {
                    Vendor = GraphicsHardwareVendor.Unknow;
                }
                return Vendor;
            }
        }

        /// <summary>
        /// Empty string stands for both "not connected" and "call failed".
        /// </summary>
        public string ProductName
        {
            get
            {
                string ProductName = string.Empty;

                if (m_controlWrapper == null)
                {
                    return ProductName;
                }

                try
                {
                    ProductName = (m_controlWrapper as IGraphicsHardware).ProductName;
                }
                catch
                {
                    ProductName = string.Empty;
                }
                return ProductName;
            }
        }

        /// <summary>
        /// -1 stands for both "not connected" and "call failed".
        /// </summary>
        public int AdapterIndex
        {
            get
            {
                int AdapterIndex = -1;

                if (this.m_controlWrapper == null)
                {
                    return AdapterIndex;
                }

                try
                {
                    AdapterIndex = (this.m_controlWrapper as IGraphicsHardware).AdapterIndex;
                }
                catch
                {
                    AdapterIndex = -1;
                }
                return AdapterIndex;
            }
        }

        /// <summary>
        /// -1 stands for both "not connected" and "call failed"; the same holds for DeviceNumber
        /// and FunctionNumber.
        /// </summary>
        public int BusNumber
        {
            get
            {
                int BusNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return BusNumber;
                }

                try
                {
                    BusNumber = (this.m_controlWrapper as IGraphicsHardware).BusNumber;
                }
                catch
                {
                    BusNumber = -1;
                }
                return BusNumber;
            }
        }

        public int DeviceNumber
        {
            get
            {
                int DeviceNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return DeviceNumber;
                }

                try
                {
                    DeviceNumber = (this.m_controlWrapper as IGraphicsHardware).DeviceNumber;
                }
                catch
                {
                    DeviceNumber = -1;
                }
                return DeviceNumber;
            }
        }

        public int FunctionNumber
        {
            get
            {
                int FunctionNumber = -1;

                if (this.m_controlWrapper == null)
                {
                    return FunctionNumber;
                }

                try
                {
                    FunctionNumber = (this.m_controlWrapper as IGraphicsHardware).FunctionNumber;
                }
                catch
                {
                    FunctionNumber = -1;
                }
                return FunctionNumber;
            }
        }

        /// <summary>
        /// The gate used by every forwarding method. Each read is a remote call, so if the server
        /// goes away this returns false instead of throwing.
        /// </summary>
        public bool Supported
        {
            get
            {
                bool Supported = false;

                if (m_controlWrapper == null)
                {
                    return Supported;
                }

                try
                {
                    Supported = (m_controlWrapper as IGraphicsHardware).Supported;
                }
                catch
                {
                    Supported = false;
                }
                return Supported;
            }
        }

        /// <summary>
        /// 0u doubles as the "not available" value for this and the other ID getters below.
        /// </summary>
        public uint DeviceVendorId
        {
            get
            {
                uint DeviceVendorId = 0u;

                if (m_controlWrapper == null)
                {
                    return DeviceVendorId;
                }

                try
                {
                    DeviceVendorId = (m_controlWrapper as IGraphicsHardware).DeviceVendorId;
                }
                catch
                {
                    DeviceVendorId = 0u;
                }
                return DeviceVendorId;
            }
        }

        public uint SubSystemId
        {
            get
            {
                uint SubSystemId = 0u;

                if (m_controlWrapper == null)
                {
                    return SubSystemId;
                }

                try
                {
                    SubSystemId = (m_controlWrapper as IGraphicsHardware).SubSystemId;
                }
                catch
                {
                    SubSystemId = 0u;
                }
                return SubSystemId;
            }
        }

        public uint RevisionId
        {
            get
            {
                uint RevisionId = 0u;

                if (m_controlWrapper == null)
                {
                    return RevisionId;
                }

                try
                {
                    RevisionId = (m_controlWrapper as IGraphicsHardware).RevisionId;
                }
                catch
                {
                    RevisionId = 0u;
                }
                return RevisionId;
            }
        }

        public uint ExtDeviceId
        {
            get
            {
                uint ExtDeviceId = 0u;

                if (m_controlWrapper == null)
                {
                    return ExtDeviceId;
                }

                try
                {
                    ExtDeviceId = (m_controlWrapper as IGraphicsHardware).ExtDeviceId;
                }
                catch
                {
                    ExtDeviceId = 0u;
                }
                return ExtDeviceId;
            }
        }

        /// <summary>
        /// 0f here means "not available", not a real precision.
        /// </summary>
        public float FrequencyPrecision
        {
            get
            {
                float FrequencyPrecision = 0f;

                if (m_controlWrapper == null)
                {
                    return FrequencyPrecision;
                }

                try
                {
                    FrequencyPrecision = (m_controlWrapper as IGraphicsHardware).FrequencyPrecision;
                }
                catch
                {
                    FrequencyPrecision = 0f;
                }
                return FrequencyPrecision;
            }
        }

        /// <summary>
        /// Same 0f fallback as FrequencyPrecision.
        /// </summary>
        public float VoltagePrecision
        {
            get
            {
                float VoltagePrecision = 0f;

                if (m_controlWrapper == null)
                {
                    return VoltagePrecision;
                }

                try
                {
                    VoltagePrecision = (m_controlWrapper as IGraphicsHardware).VoltagePrecision;
                }
                catch
                {
                    VoltagePrecision = 0f;
                }
                return VoltagePrecision;
            }
        }
        /// <summary>
        /// Empty string when not connected or the call fails.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string DisplayName = string.Empty;

                if (m_controlWrapper == null)
                {
                    return DisplayName;
                }

                try
                {
                    DisplayName  = ( m_controlWrapper as IGraphicsHardware).DisplayName;
                }
                catch
                {
                    DisplayName = string.Empty;
                }
                return DisplayName;
            }
        }

        /// <summary>
        /// -1 when not connected or the call fails; the same holds for the two display getters
        /// below.
        /// </summary>
        public int DisplayType
        {
            get
            {
                int DisplayType = -1;

                if (m_controlWrapper == null)
                {
                    return DisplayType;
                }

                try
                {
                    DisplayType = (m_controlWrapper as IGraphicsHardware).DisplayType;
                }
                catch
                {
                    DisplayType = -1;
                }
                return DisplayType;
            }
        }

        public int DisplayOutputType
        {
            get
            {
                int DisplayOutputType = -1;

                if (m_controlWrapper == null)
                {
                    return DisplayOutputType;
                }

                try
                {
                     DisplayOutputType = (m_controlWrapper as IGraphicsHardware).DisplayOutputType;
                }
                catch
                {
                    DisplayOutputType = -1;
                }
                return DisplayOutputType;
            }
        }

        public int DisplayConnector
        {
            get
            {
                int DisplayConnector = -1;

                if (m_controlWrapper == null)
                {
                    return DisplayConnector;
                }

                try
                {
                    DisplayConnector = (m_controlWrapper as IGraphicsHardware).DisplayConnector;
                }
                catch
                {
                    DisplayConnector = -1;
                }
                return DisplayConnector;
            }
        }

        /// <summary>
        /// Same two gates as the tuning methods; pVideoBiosInfo is untouched when skipped.
        /// </summary>
        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            if (!this.IsEngineSupported)
            {
                return;
            }

            if (!Supported)
            {
                return;
            }

            (m_controlWrapper as IGraphicsHardware).GetVideoBiosInfo(ref pVideoBiosInfo);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern: release managed resources, then call SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed makes repeated calls no-ops; the IPC resources are released only on the
        /// disposing path.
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

        #endregion

        #region Event process member.

        /// <summary>
        /// Target of the event proxy's Changed event; it re-raises to local subscribers with the
        /// original sender and args and does nothing when there are none.
        /// </summary>
        protected void OnChanged(object sender, NvidiaGeForceConfigChangedEventArgs e)
        {
            if (m_changedHandler != null)
            {
                m_changedHandler(sender, e);
            }
        }
        #endregion

        #region Internal Method


        /// <summary>
        /// Does nothing if m_controlWrapper is already set. Otherwise it reuses a channel already
        /// registered under this instance's name or creates and registers one, builds the proxy,
        /// and hooks events. Every exception is rethrown to the constructor.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string objURI = ProxyURL;
                string channelName = ChannelName;
                string portName = PortName;
                if (this.m_controlWrapper == null)
                {
                    // Create an IpcChannel
                    m_ipcClientChannel =
                        ChannelServices.GetChannel(channelName) as IpcChannel;
                    // Because the name contains a fresh Guid, this is normally null for a new
                    // instance, so the registration block runs.
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider serverChannelSinkProvider = new BinaryServerFormatterSinkProvider();
                        // Full filtering lets the server side of this channel deserialize object
                        // references and delegates, which incoming Changed callbacks from the
                        // engine need.
                        serverChannelSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider clientChanelloutput = new BinaryClientFormatterSinkProvider();
                        Dictionary<string, string> dicIPC = new Dictionary<string, string>();

                        //Auth_Connect declaration. GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
                        dicIPC.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                      
                        // Gives this process its own listening pipe so the server can deliver
                        // Changed callbacks to it.
                        dicIPC.Add("portName", portName);

                        // exclusiveAddressUse "false" lets another channel open a pipe with the
                        // same name.
                        dicIPC.Add("exclusiveAddressUse", "false");
                        // The name under which ChannelServices.GetChannel finds this channel on a
                        // later call.
                        dicIPC.Add("name", channelName);
                        
                        // Create the IpcChannel with a unique port name
                        m_ipcClientChannel = new IpcChannel(dicIPC, clientChanelloutput, serverChannelSinkProvider);
                        // ensureSecurity false: no encryption or signing is requested for this
                        // channel.
                        ChannelServices.RegisterChannel(m_ipcClientChannel,false);

                        // Register as an available service with the name
                        WellKnownClientTypeEntry remoteObj = RemotingConfiguration.IsWellKnownClientType(typeof(INvidiaGeForceGraphicsWrapper));
                        // A client type can be registered only once per AppDomain, so this check
                        // keeps a second module from throwing. That module leaves the first
                        // module's URL in the registration, but Activator.GetObject below uses its
                        // own objURI.
                        if (remoteObj == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(INvidiaGeForceGraphicsWrapper), objURI));
                        }
                    }

                    // Get a proxy for the remote server with INvidiaGeForceGraphicsWrapper interface
                    m_controlWrapper = (INvidiaGeForceGraphicsWrapper)Activator.GetObject(typeof(INvidiaGeForceGraphicsWrapper), objURI);

                    // Activator.GetObject only builds a proxy and does not contact the server, so
                    // the flag is set before InitEventProxy makes the first real remote call; if
                    // that call throws, the constructor clears it again.
                    this.IsEngineSupported = true;

                    InitEventProxy();
                }
            }
            catch
            {

                throw;
            }
        }

        /// <summary>
        /// Two independent try blocks, so a failure while detaching events still lets the channel
        /// be unregistered; errors are only written to the console.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This is the core remoting engine of the product")]
        private void ReleaseObjectResources()
        {
            try
            {
                // Detaching comes first, while the channel is still registered, because removing
                // the handler from m_controlWrapper is itself a remote call.
                this.ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Cleared so a second release skips unregistering.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Subscribes only once, guarded by m_eventProxyHandler. Local wiring comes before the
        /// remote subscription, so a callback arriving at once already finds OnChanged attached.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (this.m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new Norrano.GraphicsCard.Common.EventProxy.NvidiaGeForceGraphicsWrapperEventProxy();
                    m_eventProxyHandler.Changed += OnChanged;
                    // A remote call: the server keeps the delegate to the proxy's
                    // LocallyHandleChanged and later calls back through this process's channel.
                    this.m_controlWrapper.Changed += this.m_eventProxyHandler.LocallyHandleChanged;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Undoes both subscriptions from InitEventProxy; exceptions go up to
        /// ReleaseObjectResources, which logs them.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if(this.m_eventProxyHandler == null)
            {
                return ;
            }

            try
            {
                this.m_eventProxyHandler.Changed -= OnChanged;
                this.m_controlWrapper.Changed -= this.m_eventProxyHandler.LocallyHandleChanged;
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
