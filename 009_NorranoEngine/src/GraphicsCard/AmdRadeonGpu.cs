/*
 * Relays AMD graphics-adapter queries and commands from this process to an
 * IAmdRadeonGraphicsWrapper object served over a .NET Remoting IPC (named pipe) channel, with one
 * module per adapter index. The constructor derives the proxy URL, channel, port and mutex names
 * from the index and a fresh GUID. InitObjects then registers a client channel, obtains a
 * transparent proxy and wires the change-event relay. Property getters forward to the proxy and
 * fall back to a sentinel value when the proxy is missing or the remote call throws, while methods
 * first check IsEngineSupported and Supported and otherwise return quietly. Configuration-change
 * events travel from the remote wrapper through an event proxy to OnChanged and on to this
 * object's Changed subscribers, and Dispose detaches that relay before unregistering the channel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.EventProxy;
using Norrano.GraphicsCard.Common.Amd;

namespace Norrano.Engine.GraphicsCard
{
    /// <summary>
    /// Remote object relay to control ADL geared by child process instance side
    /// </summary>
    [Serializable]
    public class AmdRadeonGraphicsModule : EngineControlModule,
        IAmdRadeonGraphicsWrapper, IAmdRadeonGraphics, IGraphicsHardware, IDisposable
    {
        #region Definitions and locals
        // Constant values
        // The name of main feature this engine works with
        private const string STR_MAIN_FEATURE_NAME = "Overclock";
        // Vendor abbreviation
        private const string STR_ABBR_VENDOR = "amd";

        // GPU control wrapper instance. This control may control one adapter only
        // because this module is created for single adapter manipulation
        private IAmdRadeonGraphicsWrapper m_controlWrapper = null;

        // Variables for implementing inter-process event handling mechanism
        // Event proxy for local GPU handling 
        private AmdRadeonGraphicsWrapperEventProxy m_eventProxyHandler = null;

        #endregion Definitions and locals


        #region Private routines
        /// <summary>
        /// Builds the remoting client side, running its body only while m_controlWrapper is null,
        /// so a call after success does nothing. Any exception in the sequence is swallowed and
        /// leaves IsEngineSupported false. If the failure came from InitEventProxy,
        /// m_controlWrapper already holds a proxy, so the getters (which only test for null) still
        /// attempt remote calls.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                // Snapshots the names the constructor computed; the constructor must assign them
                // before calling this.
                string strURL = ProxyURL;
                string strChannelName = ChannelName;
                string strPortName = PortName;

                if (null == m_controlWrapper)
                {
                    // Register the channel and the client type explicitly
                    m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as System.Runtime.Remoting.Channels.Ipc.IpcChannel;
                    // A channel already registered under ChannelName is reused, and only when none
                    // exists is a new one built and the client type registered. Because
                    // ChannelName embeds a per-instance GUID, the lookup normally finds nothing
                    // for a freshly constructed module.
                    if (null == m_ipcClientChannel)
                    {
                        // The channel works in both directions: the client sink sends calls to the
                        // remote wrapper and the server sink receives callbacks such as Changed
                        // events. Full type filtering lets the binary formatter deserialize
                        // delegates and object references arriving over the pipe, which the event
                        // subscription depends on.
                        BinaryServerFormatterSinkProvider serverFormmaterProvider = new BinaryServerFormatterSinkProvider();
                        serverFormmaterProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider clientFormmaterProvider = new BinaryClientFormatterSinkProvider();

                        // These are IpcChannel settings; authorizedGroup limits access to the pipe
                        // to the named Windows account.
                        System.Collections.Generic.Dictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
                        // GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
                        properties.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                        // portName names this process's own listening pipe for callbacks and
                        // differs from ProxyPortName, the remote endpoint inside ProxyURL;
                        // exclusiveAddressUse false means the pipe is not claimed exclusively.
                        properties.Add("portName", strPortName);
                        properties.Add("exclusiveAddressUse", "false");
                        properties.Add("name", strChannelName);

                        // Use a named pipe
                        m_ipcClientChannel = new System.Runtime.Remoting.Channels.Ipc.IpcChannel(properties, clientFormmaterProvider, serverFormmaterProvider);
                        // Registering with ensureSecurity false makes the channel available for
                        // outgoing proxy calls and incoming callbacks; ReleaseObjectResources
                        // unregisters it.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // IsWellKnownClientType returns null when the interface has no client
                        // registration yet, so the type is registered only once per process.
                        System.Runtime.Remoting.WellKnownClientTypeEntry wktypeEntry = RemotingConfiguration.IsWellKnownClientType(typeof(IAmdRadeonGraphicsWrapper));
                        if (null == wktypeEntry)
                        {
                            // Only the first module's URL is recorded by this registration; each
                            // module still reaches its own adapter because Activator.GetObject
                            // below receives strURL explicitly.
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IAmdRadeonGraphicsWrapper), strURL));
                        }
                    }

                    // Activator.GetObject only builds a transparent proxy without contacting the
                    // server, so setting IsEngineSupported true here does not prove the remote
                    // wrapper is reachable. The first real remote call is the event subscription
                    // in InitEventProxy, and its failure lands in the catch below.
                    m_controlWrapper = (IAmdRadeonGraphicsWrapper)Activator.GetObject(typeof(IAmdRadeonGraphicsWrapper), strURL);
                    IsEngineSupported = true;

                    InitEventProxy();
                }
            }
            catch
            {
                // Reached on any failure in channel setup, proxy creation or event wiring; the
                // gated methods then return early.
                IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Release constructor-built up stuffs
        /// </summary>
        private void ReleaseObjectResources()
        {
            // Each release step has its own try, so a failure while detaching the event relay
            // still lets the channel be unregistered; errors are only written to the console.
            try
            {
                // The event relay goes first because removing the handler from m_controlWrapper is
                // a remote call that needs the channel still registered.
                ReleaseEventProxy();
            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }

            try
            {
                if (null != m_ipcClientChannel)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Nulling the field keeps a repeated call from unregistering the channel
                    // twice.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }
        }

        /// <summary>
        /// Sets up a two-hop relay: the remote wrapper's Changed invokes
        /// m_eventProxyHandler.LocallyHandleChanged, and OnChanged is subscribed to the event
        /// proxy's own Changed. It must run after m_controlWrapper is assigned, since the second
        /// subscription dereferences it and crosses the process boundary. The null check keeps the
        /// handlers from being added twice.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (null == m_eventProxyHandler)
                {
                    m_eventProxyHandler = new AmdRadeonGraphicsWrapperEventProxy();

                    m_eventProxyHandler.Changed += new AmdRadeonConfigChangedEventHandler(this.OnChanged);

                    // Subscribing to an event on the transparent proxy sends the delegate to the
                    // remote object, which then calls back into m_eventProxyHandler through this
                    // process's channel.
                    m_controlWrapper.Changed += new AmdRadeonConfigChangedEventHandler(m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reverses InitEventProxy, and returns at once when the relay was never built, for example
        /// when InitObjects failed earlier. Removing with a newly created delegate works because
        /// delegate equality compares target and method, so it matches the instance added before.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (null == m_eventProxyHandler)
            {
                return;
            }

            try
            {
                m_eventProxyHandler.Changed -= new AmdRadeonConfigChangedEventHandler(this.OnChanged);

                m_controlWrapper.Changed -= new AmdRadeonConfigChangedEventHandler(m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }
        #endregion Private routines


        #region Constructor(s) and destructor
        public AmdRadeonGraphicsModule(
            int index
            )
        {
            string strMutexName = string.Empty;

            // Initialize constant member
            IsEngineSupported = false;

            // It looks like this value can't be too long if you want a full display of
            // generated URL from following embedded format control.
            ProxyPortName = "NorranoGraphicsCardEngine";

            // Have to create proxy URL before being real remoting target work item gets
            // the chance to be executed, because it needs GUID from its creator parent!!
            // Please note that we can NOT use '{}' braces in URL!!
            ProxyURL = string.Format(@"ipc://{0}/{1}/{2}{3}",
                    ProxyPortName,
                    STR_MAIN_FEATURE_NAME,
                    STR_ABBR_VENDOR,
                    index);

            // Intermediate prefix only; it is folded into MutexName below.
            strMutexName = string.Format("{0}Mutex", ProxyPortName);

            // Create a new process GUID as random string
            this.ChannelGuid = Guid.NewGuid();

            // All derived parent process has to do is to keep no change to following format control string
            ChannelName = string.Format("ipc{0}Channel.{1}.{2}{3}",
                STR_MAIN_FEATURE_NAME,
                ChannelGuid,
                STR_ABBR_VENDOR,
                index);

            // The GUID is formatted in its default hyphenated form, which carries no braces.
            PortName = string.Format("{0}Port.{1}.{2}{3}",
                STR_MAIN_FEATURE_NAME,
                ChannelGuid,
                STR_ABBR_VENDOR,
                index);

            MutexName = string.Format(@"{0}.{1}.{2}{3}",
                strMutexName,
                STR_MAIN_FEATURE_NAME,
                STR_ABBR_VENDOR,
                index);

            // InitObjects already catches its own exceptions; this outer catch keeps construction
            // from throwing and leaves IsEngineSupported false.
            try
            {
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }
        #endregion Constructor(s) and destructor


        #region IAmdRadeonGraphicsWrapper members
        /// <summary>
        /// Raised by OnChanged when the remote wrapper reports a configuration change; it never
        /// fires if the relay could not be wired.
        /// </summary>
        public event AmdRadeonConfigChangedEventHandler Changed;

        /// <summary>
        /// Each getter here follows one pattern: return a sentinel when no proxy exists, otherwise
        /// make one remote call and return the sentinel if it throws. With -1 as the sentinel,
        /// callers cannot tell a missing proxy from a failed call.
        /// </summary>
        public int AdapterID
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.AdapterID;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        /// <summary>
        /// These getters do not consult IsEngineSupported or Supported; false covers a missing
        /// proxy, a remote failure and a genuine not-supported answer alike.
        /// </summary>
        public bool CrossfireXSupported
        {
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return blnResult;
                }

                try
                {
                    blnResult = m_controlWrapper.CrossfireXSupported;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        public bool CrossfireXEnabled
        {
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return blnResult;
                }

                try
                {
                    blnResult = m_controlWrapper.CrossfireXEnabled;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        public bool CrossfireXMasterAdapter
        {
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return blnResult;
                }

                try
                {
                    blnResult = m_controlWrapper.CrossfireXMasterAdapter;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        public bool OverdriveSupported
        {
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return blnResult;
                }

                try
                {
                    blnResult = m_controlWrapper.OverdriveSupported;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        public bool OverdriveEnabled
        {
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return blnResult;
                }

                try
                {
                    blnResult = m_controlWrapper.OverdriveEnabled;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        /// <summary>
        /// Falls back to 0 rather than -1, so 0 means either no version was reported or no answer
        /// was obtained.
        /// </summary>
        public int OverdriveVersion
        {
            get
            {
                int intResult = 0;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.OverdriveVersion;
                }
                catch
                {
                    intResult = 0;
                }

                return intResult;
            }
        }

        /// <summary>
        /// Every method in this region is gated twice: IsEngineSupported must be true and Supported
        /// must report true, or the call returns with its ref arguments untouched. Supported is
        /// itself a remote call, so each forwarded call makes two round trips. The forwarded call
        /// has no try, so remote exceptions reach the caller, unlike in the getters.
        /// </summary>
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetClockInfo(ref pAdapterClockInfo);
        }

        /// <summary>
        /// The clock values pass through unchanged; this side does no range checking.
        /// </summary>
        public void SetClock(float engineClock, float memoryClock)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.SetClock(engineClock, memoryClock);
        }

        /// <summary>
        /// Returns false on either gate, the same answer as a real not-supported result from the
        /// remote side.
        /// </summary>
        public bool IsPowerControlSupported()
        {
            if (false == IsEngineSupported)
            {
                return false;
            }

            if (false == Supported)
            {
                return false;
            }

            return m_controlWrapper.IsPowerControlSupported();
        }

        public void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetPowerControlInfo(ref pPowerControlInfo);
        }

        public void SetPowerControl(float newValue)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.SetPowerControl(newValue);
        }

        /// <summary>
        /// On early return pCurrentTemperature keeps the value the caller passed in, so callers
        /// should initialise it.
        /// </summary>
        public void GetTemperature(ref float pCurrentTemperature)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetTemperature(ref pCurrentTemperature);
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetCurrentActivity(ref pGraphicsPMActivity);
        }

        public void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeedInfo(ref pFanSpeedInfo);
        }

        /// <summary>
        /// bSpeedTypeRpm goes to the remote side as given, and both ref outputs stay unchanged when
        /// a gate fails.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeed(ref pFanSpeed,
                ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm);
        }

        /// <summary>
        /// This overload returns the speed type through pFanSpeedType instead of taking it as a
        /// flag; the gating is the same.
        /// </summary>
        public void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetFanSpeed(ref pFanSpeed, ref pFanSpeedType);
        }

        /// <summary>
        /// The percentage is forwarded without bounds checking.
        /// </summary>
        public void SetFanSpeed(float workloadPercetage)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.SetFanSpeed(workloadPercetage);
        }

        public void SetFanSpeedToDefault()
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.SetFanSpeedToDefault();
        }

        /// <summary>
        /// Passed by reference, so the remote call may replace the list instance; on early return
        /// the caller's list is left as it was.
        /// </summary>
        public void GetAdaptLink(ref List<int> pAdaptLinkTable)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetAdaptLink(ref pAdaptLinkTable);
        }

        /// <summary>
        /// Unlike the other gated methods, pDisplayText is reset to empty before the gates, so an
        /// unavailable engine yields an empty string rather than the caller's old text.
        /// </summary>
        public void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref string pDisplayText)
        {
            pDisplayText = string.Empty;
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(tunningFeature, ref pDisplayText);
        }

        /// <summary>
        /// Same empty-first behaviour, for hardware monitor titles.
        /// </summary>
        public void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText)
        {
            pDisplayText = string.Empty;
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetTitle(hardwareMonitorType, ref pDisplayText);
        }
        #endregion IAmdRadeonGraphicsWrapper members


        #region IGraphicsHardware members
        /// <summary>
        /// The type's default value is returned both when no proxy exists and when the remote call
        /// fails.
        /// </summary>
        public GraphicsHardwareVendor Vendor
        {
            get
            {
                GraphicsHardwareVendor vendorResult = default(GraphicsHardwareVendor);
                if (null == m_controlWrapper)
                {
                    return vendorResult;
                }

                try
                {
                    vendorResult = m_controlWrapper.Vendor;
                }
                catch
                {
                    vendorResult = default(GraphicsHardwareVendor);
                }

                return vendorResult;
            }
        }

        // Use this field only for user interface display, 
        // not for functional match because it can be hacked!!
        public string ProductName
        {
            get
            {
                string strResult = string.Empty;
                if (null == m_controlWrapper)
                {
                    return strResult;
                }

                try
                {
                    strResult = m_controlWrapper.ProductName;
                }
                catch
                {
                    strResult = string.Empty;
                }

                return strResult;
            }
        }

        /// <summary>
        /// FindObject.IndexOf compares against this value; the -1 fallback can never match there
        /// because negative search keys are rejected.
        /// </summary>
        public int AdapterIndex
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.AdapterIndex;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        /// <summary>
        /// Bus, device and function numbers all use -1 as the unavailable marker.
        /// </summary>
        public int BusNumber
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.BusNumber;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        public int DeviceNumber
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.DeviceNumber;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        public int FunctionNumber
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.FunctionNumber;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        // Note that this field reading only tells if it's ADL supported
        public bool Supported
        {
            // Every gated method calls this, so a failing remote call here makes them return early
            // instead of throwing.
            get
            {
                bool blnResult = false;
                if (null == m_controlWrapper)
                {
                    return false;
                }

                try
                {
                    blnResult = m_controlWrapper.Supported;
                }
                catch
                {
                    blnResult = false;
                }

                return blnResult;
            }
        }

        /// <summary>
        /// Unsigned identifiers use 0 as the unavailable value, since -1 cannot be held in a uint.
        /// </summary>
        public uint DeviceVendorId
        {
            get
            {
                uint uintResult = 0;
                if (null == m_controlWrapper)
                {
                    return uintResult;
                }

                try
                {
                    uintResult = m_controlWrapper.DeviceVendorId;
                }
                catch
                {
                    uintResult = 0;
                }

                return uintResult;
            }
        }

        public uint SubSystemId
        {
            get
            {
                uint uintResult = 0;
                if (null == m_controlWrapper)
                {
                    return uintResult;
                }

                try
                {
                    uintResult = m_controlWrapper.SubSystemId;
                }
                catch
                {
                    uintResult = 0;
                }

                return uintResult;
            }
        }

        public uint RevisionId
        {
            get
            {
                uint uintResult = 0;
                if (null == m_controlWrapper)
                {
                    return uintResult;
                }

                try
                {
                    uintResult = m_controlWrapper.RevisionId;
                }
                catch
                {
                    uintResult = 0;
                }

                return uintResult;
            }
        }

        public uint ExtDeviceId
        {
            get
            {
                uint uintResult = 0;
                if (null == m_controlWrapper)
                {
                    return uintResult;
                }

                try
                {
                    uintResult = m_controlWrapper.ExtDeviceId;
                }
                catch
                {
                    uintResult = 0;
                }

                return uintResult;
            }
        }

        /// <summary>
        /// A 0 here signals that no value could be read, for this and VoltagePrecision.
        /// </summary>
        public float FrequencyPrecision
        {
            get
            {
                float fltResult = 0;
                if (null == m_controlWrapper)
                {
                    return fltResult;
                }

                try
                {
                    fltResult = m_controlWrapper.FrequencyPrecision;
                }
                catch
                {
                    fltResult = 0;
                }

                return fltResult;
            }
        }

        public float VoltagePrecision
        {
            get
            {
                float fltResult = 0;
                if (null == m_controlWrapper)
                {
                    return fltResult;
                }

                try
                {
                    fltResult = m_controlWrapper.VoltagePrecision;
                }
                catch
                {
                    fltResult = 0;
                }

                return fltResult;
            }
        }

        /// <summary>
        /// Falls back to an empty string, like ProductName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string strResult = string.Empty;
                if (null == m_controlWrapper)
                {
                    return strResult;
                }

                try
                {
                    strResult = m_controlWrapper.DisplayName;
                }
                catch
                {
                    strResult = string.Empty;
                }

                return strResult;
            }
        }

        /// <summary>
        /// Display type, output type and connector fall back to -1, matching the other integer
        /// getters.
        /// </summary>
        public int DisplayType
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.DisplayType;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        public int DisplayOutputType
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.DisplayOutputType;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        public int DisplayConnector
        {
            get
            {
                int intResult = -1;
                if (null == m_controlWrapper)
                {
                    return intResult;
                }

                try
                {
                    intResult = m_controlWrapper.DisplayConnector;
                }
                catch
                {
                    intResult = -1;
                }

                return intResult;
            }
        }

        /// <summary>
        /// Gated like the other methods; pVideoBiosInfo is untouched when either check fails.
        /// </summary>
        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo)
        {
            if (false == IsEngineSupported)
            {
                return;
            }

            if (false == Supported)
            {
                return;
            }

            m_controlWrapper.GetVideoBiosInfo(ref pVideoBiosInfo);
        }
        #endregion IGraphicsHardware members


        #region IDisposable implementation
        /// <summary>
        /// Releases the event relay and channel, then suppresses finalization because cleanup has
        /// already run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed makes the release run only once, however often Dispose is called. With
        /// disposing false nothing is released and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    ReleaseObjectResources();
                }
                this.IsDisposed = true;
            }
        }
        #endregion IDisposable implementation

        /// <summary>
        /// Subscribed to the event proxy's Changed; passes sender and arguments through unchanged
        /// to this module's subscribers, and skips raising when nobody is subscribed.
        /// </summary>
        protected void OnChanged(object sender, AmdRadeonConfigChangedEventArgs e)
        {
            if (null != this.Changed)
            {
                this.Changed(sender, e);
            }
        }
    }

    /// <summary>
    /// Linear lookups mapping an adapter index to a position in a list of modules.
    /// </summary>
    public static class FindObject
    {
        /// <summary>
        /// Returns the zero-based position of the first module whose AdapterIndex equals
        /// adapterIndex, or -1 for a null or empty list, a negative key or no match. For modules
        /// with AdapterIndex 3, 5, 7 and key 5, result reaches 1 at the second element and the loop
        /// breaks, giving 1; for key 4 it counts to 3 and is reset to -1. Each AdapterIndex read
        /// here is a remote call.
        /// </summary>
        public static int IndexOf(int adapterIndex, ref List<AmdRadeonGraphicsModule> amdGpuTable)
        {
            int result = -1;
            bool foundResult = false;
            if (null == amdGpuTable)
            {
                return result;
            }

            if (0 == amdGpuTable.Count)
            {
                return result;
            }

            if (adapterIndex < 0)
            {
                return result;
            }

            // result doubles as a running position counter, advanced for each element that does
            // not match.
            result = 0;

            foreach (AmdRadeonGraphicsModule it in amdGpuTable)
            {
                if (it.AdapterIndex != adapterIndex)
                {
                    result++;
                    continue;
                }

                foundResult = true;
                break;
            }

            // Without this reset an unmatched search would return the list count instead of -1.
            if (false == foundResult)
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Same search over NvidiaGeforceGraphicsModule lists, reading AdapterIndex on each element
        /// in order.
        /// </summary>
        public static int IndexOf(int adapterIndex, ref List<NvidiaGeforceGraphicsModule> nvidiaGpuTable)
        {
            int result = -1;
            bool foundResult = false;
            if (null == nvidiaGpuTable)
            {
                return result;
            }

            if (0 == nvidiaGpuTable.Count)
            {
                return result;
            }

            if (adapterIndex < 0)
            {
                return result;
            }

            result = 0;

            foreach (NvidiaGeforceGraphicsModule it in nvidiaGpuTable)
            {
                if (it.AdapterIndex != adapterIndex)
                {
                    result++;
                    continue;
                }

                foundResult = true;
                break;
            }

            if (false == foundResult)
            {
                result = -1;
            }
            return result;
        }
    }
}
