/*
 * Exposes a graphics card engine running in another process to local callers through .NET Remoting
 * over an IPC channel. The constructor builds per-instance channel and port names from a new GUID.
 * InitObjects then registers a client channel and gets a proxy to the engine's Management object.
 * If that fails, IsEngineSupported stays false. Each query checks the proxy, calls it through
 * IGraphicsCardControl, and turns any exception into a neutral result: false, 0, an empty string
 * or an emptied list. Dispose unregisters the channel.
 */
namespace Norrano.Engine.GraphicsCard {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Security.Principal;

    using Norrano.Engine;
    using Norrano.GraphicsCard.Common;
    using Norrano.GraphicsCard.Common.Amd;
    using Norrano.GraphicsCard.Common.Nvidia;

    /// <summary>
    /// Class of GraphicsCardControlModule.
    /// </summary>
    [Serializable()]
    public class GraphicsCardControlModule : EngineControlModule, IGraphicsCardControlWrapper, IGraphicsCardControl, IDisposable {
        private const string STR_IPC_PORT_NAME_GRAPHICS_CARD = "NorranoGraphicsCardEngine";

        private const string STR_MAIN_FEATURE_NAME = "Management";

        /// <summary>
        /// Transparent remoting proxy to the engine, or null when InitObjects did not reach
        /// Activator.GetObject; every query checks it before use.
        /// </summary>
        private IGraphicsCardControlWrapper m_controlWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsCardControlModule" /> class.
        /// </summary>
        public GraphicsCardControlModule() {
            string strMutexBaseName = string.Empty;

            this.IsEngineSupported = false;
            this.ProxyPortName = STR_IPC_PORT_NAME_GRAPHICS_CARD;
            this.ProxyURL = string.Format("ipc://{0}/{1}", this.ProxyPortName, STR_MAIN_FEATURE_NAME);
            strMutexBaseName = string.Format("{0}Mutex", this.ProxyPortName);
            // A fresh GUID per instance keeps the local channel name and port name, e.g.
            // "ipcManagementChannel.<guid>", distinct from those of any other instance.
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel.{1}", STR_MAIN_FEATURE_NAME, this.ChannelGuid);
            this.PortName = string.Format("{0}Port.{1}", STR_MAIN_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format("{0}.{1}", strMutexBaseName, STR_MAIN_FEATURE_NAME);
            // Any failure to set up remoting is swallowed, so construction never throws; callers
            // find out through IsEngineSupported and Supported.
            try {
                this.InitObjects();
            }
            catch {
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="GraphicsCardControlModule" /> class.
        /// </summary>
        ~GraphicsCardControlModule() {
            this.Dispose(true);
        }

        /// <summary>
        /// Gets a value indicating whether Supported.
        /// </summary>
        public bool Supported {
            get {
                bool bRet = false;

                // This is the live check: the proxy only contacts the engine on its first call, so
                // an engine that is not running surfaces here as an exception and gives false.
                if(this.m_controlWrapper == null) {
                    return bRet;
                }

                try {
                    bRet = ((IGraphicsCardControl)this.m_controlWrapper).Supported;
                }
                catch {
                    bRet = false;
                }

                return bRet;
            }
        }

        /// <summary>
        /// Gets the AMDGPUCount.
        /// </summary>
        public int AmdGpuCount {
            get {
                int iRet = 0;

                if(this.m_controlWrapper == null) {
                    return iRet;
                }

                try {
                    iRet = ((IGraphicsCardControl)this.m_controlWrapper).AmdGpuCount;
                }
                catch {
                    iRet = 0;
                }

                return iRet;
            }
        }

        /// <summary>
        /// Gets the NVidiaGpuCount.
        /// </summary>
        public int NvidiaGpuCount {
            get {
                int iRet = 0;

                if(this.m_controlWrapper == null) {
                    return iRet;
                }

                try {
                    iRet = ((IGraphicsCardControl)this.m_controlWrapper).NvidiaGpuCount;
                }
                catch {
                    iRet = 0;
                }

                return iRet;
            }
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <param name="pGraphicsWrappers">The p graphics Wrappers.</param>
        public void GetObjects(ref List<INvidiaGeForceGraphicsWrapper> pGraphicsWrappers) {
            if(!this.IsEngineSupported) {
                return;
            }

            if(!this.Supported) {
                return;
            }

            // The caller's list is cleared only after both support checks pass; an early return
            // leaves its old contents untouched.
            if(pGraphicsWrappers.Count > 0) {
                pGraphicsWrappers.Clear();
            }

            // The remote call may fill or replace the list through the ref parameter; on failure
            // the list stays empty.
            try {
                ((IGraphicsCardControl)this.m_controlWrapper).GetObjects(ref pGraphicsWrappers);
            }
            catch {
            }
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <param name="pGraphicsModules">The p graphics Modules.</param>
        public void GetObjects(ref List<NvidiaGeforceGraphicsModule> pGraphicsModules) {
            if(!this.IsEngineSupported) {
                return;
            }

            if(!this.Supported) {
                return;
            }

            // With no NVIDIA GPUs the caller's list is returned unchanged rather than cleared.
            if(((IGraphicsCardControl)this.m_controlWrapper).NvidiaGpuCount == 0) {
                return;
            }

            if(pGraphicsModules.Count > 0) {
                pGraphicsModules.Clear();
            }

            try {
                // Modules are created locally by index from 0 to count-1, and the bound is re-read
                // from the engine on every pass. Only modules reporting Supported are kept, so
                // with a count of 3 and module 1 unsupported, the list holds modules 0 and 2. An
                // exception stops the loop and keeps the modules added so far.
                for(int i = 0; i < ((IGraphicsCardControl)this.m_controlWrapper).NvidiaGpuCount; i++) {
                    NvidiaGeforceGraphicsModule module = new NvidiaGeforceGraphicsModule(i);

                    if(module.Supported) {
                        pGraphicsModules.Add(module);
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <param name="pGraphicsWrappers">The p graphics Wrappers.</param>
        public void GetObjects(ref List<IAmdRadeonGraphicsWrapper> pGraphicsWrappers) {
            if(!this.IsEngineSupported) {
                return;
            }

            if(!this.Supported) {
                return;
            }

            if(pGraphicsWrappers.Count > 0) {
                pGraphicsWrappers.Clear();
            }

            try {
                ((IGraphicsCardControl)this.m_controlWrapper).GetObjects(ref pGraphicsWrappers);
            }
            catch {
            }
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <param name="pGraphicsModules">The p graphics Modules.</param>
        public void GetObjects(ref List<AmdRadeonGraphicsModule> pGraphicsModules) {
            if(!this.IsEngineSupported) {
                return;
            }

            if(!this.Supported) {
                return;
            }

            // With no AMD GPUs the caller's list is returned unchanged rather than cleared.
            if(((IGraphicsCardControl)this.m_controlWrapper).AmdGpuCount == 0) {
                return;
            }

            if(pGraphicsModules.Count > 0) {
                pGraphicsModules.Clear();
            }

            try {
                // Same scheme as the NVIDIA overload: indices 0 to count-1, keeping only modules
                // whose Supported is true, so the list can be shorter than AmdGpuCount.
                for(int i = 0; i < ((IGraphicsCardControl)this.m_controlWrapper).AmdGpuCount; i++) {
                    AmdRadeonGraphicsModule module = new AmdRadeonGraphicsModule(i);

                    if(module.Supported) {
                        pGraphicsModules.Add(module);
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Gets the driver version.
        /// </summary>
        /// <param name="vendor">The vendor.</param>
        /// <param name="pDriverVersion">The p driver Version.</param>
        public void GetDriverVersion(GraphicsHardwareVendor vendor, out string pDriverVersion) {
            // Set first so every early return hands back an empty string rather than leaving the
            // out parameter unassigned.
            pDriverVersion = string.Empty;

            if(!this.IsEngineSupported) {
                return;
            }

            if(!this.Supported) {
                return;
            }

            pDriverVersion = string.Empty;

            try {
                ((IGraphicsCardControl)this.m_controlWrapper).GetDriverVersion(vendor, out pDriverVersion);
            }
            catch {
                // A failed remote call reports an empty version, the same value an unsupported
                // engine gives.
                pDriverVersion = string.Empty;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            // Dispose(true) has already released the channel, so the finalizer is no longer
            // needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the resources used by this instance.
        /// </summary>
        /// <param name="disposing">The dispose this resource.</param>
        protected virtual void Dispose(bool disposing) {
            // IsDisposed makes repeated calls no-ops, so the channel is unregistered at most once
            // per instance.
            if(!this.IsDisposed) {
                if(disposing) {
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Initializes the remote objects.
        /// </summary>
        private void InitObjects() {
            try {
                string str2 = this.ProxyURL;
                string portName;
                string channelName = this.ChannelName;
                portName = this.PortName;

                // Setup runs only while no proxy exists.
                if(this.m_controlWrapper == null) {
                    // A channel already registered under this name is reused instead of
                    // registering a second one.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;

                    if(this.m_ipcClientChannel == null) {
                        BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                        // Low filter level limits which types the binary formatter will
                        // deserialize on the server side of this channel.
                        serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
                        BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                        Dictionary<string, string> props = new Dictionary<string, string>();
                        // GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
                        props.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                        props.Add("portName", portName);
                        // Lets other processes bind to the port too.
                        props.Add("exclusiveAddressUse", "false");
                        props.Add("name", channelName);
                        this.m_ipcClientChannel = new IpcChannel(props, clientProvider, serverProvider);
                        // Registration is per AppDomain.
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);
                        // The client type mapping is also per AppDomain, so an instance that finds
                        // the interface already mapped skips registering it again.
                        WellKnownClientTypeEntry objEntry = RemotingConfiguration.IsWellKnownClientType(typeof(IGraphicsCardControlWrapper));

                        if(objEntry == null) {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(
                                typeof(IGraphicsCardControlWrapper), str2));
                        }
                    }

                    // GetObject only builds a proxy for the URL without contacting the engine, so
                    // IsEngineSupported being true here does not mean the engine answered.
                    this.m_controlWrapper = (IGraphicsCardControlWrapper)Activator.GetObject(typeof(IGraphicsCardControlWrapper), str2);
                    this.IsEngineSupported = true;
                    this.InitEventProxy();
                }
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Release the resource of this object.
        /// </summary>
        private void ReleaseObjectResources() {
            // Each release step has its own try so a failure in the event proxy does not stop the
            // channel from being unregistered; errors are only written to the console.
            try {
                this.ReleaseEventProxy();
            }
            catch(Exception exp) {
                Console.WriteLine(exp);
            }

            try {
                if(this.m_ipcClientChannel != null) {
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    // Cleared so a later release does not try to unregister the same channel
                    // again.
                    this.m_ipcClientChannel = null;
                }
            }
            catch(Exception exp) {
                Console.WriteLine(exp);
            }
        }

        /// <summary>
        /// Initializes the event proxy.
        /// </summary>
        private void InitEventProxy() {
        }

        /// <summary>
        /// Release the resource of event proxy.
        /// </summary>
        private void ReleaseEventProxy() {
        }
    }
}
