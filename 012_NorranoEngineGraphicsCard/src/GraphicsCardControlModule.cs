/*
 * Client for a separate graphics card engine process, reached over .NET Remoting IPC. The
 * constructor builds channel, port and URL names, then calls InitObjects, which registers an IPC
 * channel and gets a proxy for IGraphicsCardControlWrapper. Supported, the GPU counts, the wrapper
 * GetObjects overloads and GetDriverVersion forward to that proxy and turn any exception into a
 * default value. The module GetObjects overloads build local AMD or NVIDIA module objects for each
 * adapter index the proxy reports. Dispose unregisters the channel.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Common.Nvidia;
using Norrano.Engine.GraphicsCard.Amd;
using Norrano.Engine.GraphicsCard.Nvidia;

namespace Norrano.Engine.GraphicsCard
{
	[Serializable]
	public class GraphicsCardControlModule :
		
		EngineControlModule,
		IGraphicsCardControlWrapper,
		IGraphicsCardControl,
		IDisposable
	{
		const	string	STR_IPC_PORT_NAME_GRAPHICS_CARD					= "NorranoGraphicsCardEngine";
		const	string	STR_MAIN_FEATURE_NAME							= "Management";
		
		IGraphicsCardControlWrapper	m_controlWrapper					= null;
		
		#region Constructors.
		
		public GraphicsCardControlModule()
		{
			string	mutextName	= string.Empty;
			
			this.IsEngineSupported	= false;
			this.ProxyPortName		= STR_IPC_PORT_NAME_GRAPHICS_CARD;
			
			this.ProxyURL		= string.Format("ipc://{0}/{1}", this.ProxyPortName, STR_MAIN_FEATURE_NAME);
			
			mutextName	= string.Format("{0}Mutex", this.ProxyPortName);
			
			// A new GUID per instance gives each instance its own channel and port name.
			this.ChannelGuid	= Guid.NewGuid();
			
			this.ChannelName	= string.Format("ipc{0}Channel.{1}", STR_MAIN_FEATURE_NAME, this.ChannelGuid);
			this.PortName		= string.Format("{0}Port.{1}", STR_MAIN_FEATURE_NAME, this.ChannelGuid);
			
			// For example, "NorranoGraphicsCardEngineMutex.Management".
			this.MutexName		= string.Format("{0}.{1}", mutextName, STR_MAIN_FEATURE_NAME);
			
			// InitObjects rethrows its errors. Catching them here still yields an object, but with
			// IsEngineSupported false, so every member returns its default.
			try{
				
				this.InitObjects();
			}
			catch{
				
				this.IsEngineSupported	= false;
			}
		}
		
		~GraphicsCardControlModule()
		{
			this.Dispose(true);
		}
		
		#endregion
		
		#region Member functions.
		
		public bool Supported
		{
			get{
				bool	supported	= false;
				
				// The do/while(false) block lets the null-proxy case break straight to the default
				// return.
				do{
					if(this.m_controlWrapper == null){
						
						break;
					}
					
					try{
						
						// This is a remote call. Any remoting failure, such as the engine process
						// not listening, is reported as not supported.
						supported = this.m_controlWrapper.Supported;
					}
					
					catch{
						supported	= false;
					}
				}
				while(false);
				
				return(supported);
			}
		}
		
		public int AmdGpuCount
		{
			get{
				int	gpuCount	= 0;
				
				do{
					if(this.m_controlWrapper == null){
						
						break;
					}
					
					try{
						
						gpuCount	= this.m_controlWrapper.AmdGpuCount;
					}
					
					catch{
						gpuCount	= 0;
					}
				}
				while(false);
				
				return(gpuCount);
			}
		}
		
		public int NvidiaGpuCount
		{
			get{
				int	gpuCount	= 0;
				
				do{
					if(this.m_controlWrapper == null){
						
						break;
					}
					
					try{
						
						gpuCount	= this.m_controlWrapper.NvidiaGpuCount;
					}
					
					catch{
						gpuCount	= 0;
					}
				}
				while(false);
				
				return(gpuCount);
			}
		}
		
		#region IGraphicsCardControlWrapper Members
		
		public void GetObjects(ref List<INvidiaGeForceGraphicsWrapper> pGraphicsWrappers)
		{
			if(!this.IsEngineSupported){	return;	}
			if(!this.Supported){			return;	}
			
			// pGraphicsWrappers must be non-null, because it is used outside the try. If the
			// remote call fails, the list stays empty.
			if(pGraphicsWrappers.Count > 0){	pGraphicsWrappers.Clear();	}
			
			try{
				
				this.m_controlWrapper.GetObjects(ref pGraphicsWrappers);
			}
			
			catch{
				
			}
		}
		
		public void GetObjects(ref List<NvidiaGeforceGraphicsModule> pGraphicsModules)
		{
			if(!this.IsEngineSupported){	return;	}
			if(!this.Supported){			return;	}
			
			// This check runs before the clear, so with zero GPUs the caller's list keeps its old
			// contents.
			if(this.m_controlWrapper.NvidiaGpuCount == 0){	return;	}
			if(pGraphicsModules.Count > 0){					pGraphicsModules.Clear();	}
			
			try{
				
				// The count is read through the proxy on each pass. Adapters whose module is not
				// Supported are skipped, so list positions may not match adapter indexes;
				// FindObject.IndexOf maps between them.
				for(int adapterIndex = 0; adapterIndex < this.m_controlWrapper.NvidiaGpuCount; adapterIndex++){
					
					NvidiaGeforceGraphicsModule	module	= new NvidiaGeforceGraphicsModule(adapterIndex);
					
					if(module.Supported){	pGraphicsModules.Add(module);	}
				}
			}
			
			catch{
				
			}
		}
		
		public void GetObjects(ref List<IAmdRadeonGraphicsWrapper> pGraphicsWrappers)
		{
			if(!this.IsEngineSupported){	return;	}
			if(!this.Supported){			return;	}
			
			if(pGraphicsWrappers.Count > 0){	pGraphicsWrappers.Clear();	}
			
			try{
				
				this.m_controlWrapper.GetObjects(ref pGraphicsWrappers);
			}
			
			catch{
				
			}
		}
		
		public void GetObjects(ref List<AmdRadeonGraphicsModule> pGraphicsModules)
		{
			if(!this.IsEngineSupported){	return;	}
			if(!this.Supported){			return;	}
			
			if(this.m_controlWrapper.AmdGpuCount == 0){		return;	}
			if(pGraphicsModules.Count > 0){					pGraphicsModules.Clear();	}
			
			try{
				
				for(int adapterIndex = 0; adapterIndex < this.m_controlWrapper.AmdGpuCount; adapterIndex++){
					
					AmdRadeonGraphicsModule	module	= new AmdRadeonGraphicsModule(adapterIndex);
					
					if(module.Supported){	pGraphicsModules.Add(module);	}
				}
			}
			
			catch{
				
			}
		}
		
		public void GetDriverVersion(GraphicsHardwareVendor vendor, out string	pDriverVersion)
		{
			// An out parameter must be assigned on every return path, including the early returns
			// below.
			pDriverVersion = string.Empty;
			
			if(!this.IsEngineSupported){	return;	}
			if(!this.Supported){			return;	}
			
			pDriverVersion = string.Empty;
			
			try{
				
				this.m_controlWrapper.GetDriverVersion(vendor, out pDriverVersion);
			}
			catch{
				pDriverVersion = string.Empty;
			}
		}
		
		#endregion
		#endregion
		
		#region IDisposable.
		
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		protected virtual void Dispose(bool disposing)
		{
			// The IsDisposed guard turns repeated calls into no-ops.
			if(!this.IsDisposed){
				
				if(disposing){
					
					this.ReleaseObjectResources();
				}
				
				this.IsDisposed = true;
			}
		}
		
		#endregion
		
		#region Events.
		#endregion
		
		#region Private methods.
		
		private void InitObjects()
		{
			try{
				
				string	proxyUrl	= this.ProxyURL;
				string	portName	= this.PortName;
				string	channelName	= this.ChannelName;
				
				//	Init.
				do{
					
					// Once a proxy exists, there is nothing left to initialise.
					if(this.m_controlWrapper != null){
						
						break;
					}
					
					// Reuses a channel already registered under this name, if there is one.
					m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
					
					if(m_ipcClientChannel == null){
						
						BinaryServerFormatterSinkProvider	serverProvider		= new BinaryServerFormatterSinkProvider();
						// Low limits which types the binary formatter will deserialize from
						// incoming messages.
						serverProvider.TypeFilterLevel							= System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
						
						BinaryClientFormatterSinkProvider	clientProvider		= new BinaryClientFormatterSinkProvider();
						
						Dictionary<string, string>			servProviderProperty	= new Dictionary<string, string>();
						
						//	Allow access from this user only. GraphicsCardEngine runs as this user: GraphicsCardServiceManagement starts it from the user's process.
						servProviderProperty.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
						
						servProviderProperty.Add("portName",				portName);
						servProviderProperty.Add("exclusiveAddressUse",		"false");
						servProviderProperty.Add("name",					channelName);
						
						m_ipcClientChannel = new IpcChannel(servProviderProperty, clientProvider, serverProvider);
						
						// The second argument, false, registers the channel without
						// ensureSecurity.
						ChannelServices.RegisterChannel(m_ipcClientChannel, false);
						
						//	For multi-thread use.
						if(RemotingConfiguration.IsWellKnownClientType(typeof(IGraphicsCardControlWrapper)) == null){
							
							// The registration state is checked first, so a second instance in the
							// same application domain does not register this type again.
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IGraphicsCardControlWrapper), proxyUrl));
						}
					}
					
					//	For multi-thread use.
					m_controlWrapper			= (IGraphicsCardControlWrapper)Activator.GetObject(typeof(IGraphicsCardControlWrapper), proxyUrl);
					
					// Activator.GetObject only creates a proxy and does not contact the engine.
					// The Supported property is what actually tests reachability.
					this.IsEngineSupported		= true;
					
					this.InitEventProxy();
				}
				while(false);
			}
			catch{
				
				// Rethrowing hands the failure to the constructor, which then marks the engine as
				// unsupported.
				throw;
			}
		}
		
		private void ReleaseObjectResources()
		{
			// Each release step has its own try, so a failure here still lets the channel be
			// unregistered.
			try{
				this.ReleaseEventProxy();
			}
			catch(Exception ex){
				
				Console.WriteLine(ex);
			}
			
			try{
				
				if(m_ipcClientChannel != null){
					
					ChannelServices.UnregisterChannel(m_ipcClientChannel);
					// Setting the field to null means a later release call skips unregistering.
					m_ipcClientChannel = null;
				}
			}
			catch(Exception ex){
				
				Console.WriteLine(ex);
			}
		}
		
		private void InitEventProxy()
		{
		}
		
		private void ReleaseEventProxy()
		{
		}
		
		#endregion
	}
}
