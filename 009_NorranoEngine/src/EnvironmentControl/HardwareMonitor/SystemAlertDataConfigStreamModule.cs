using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Threading;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert;
using Norrano.EnvironmentControl.Common.EventProxy;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    [Serializable]
	public class SystemAlertDataConfigStreamModule : EngineControlModule, ISystemAlertDataConfigStreamWrapper, ISystemAlertDataConfigStream, ISystemAlertDataConfigStreamEventHandler, IDisposable
	{
		private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
		private const string STR_SUB_FEATURE_NAME = "SystemAlertDataConfigStream";
		private ISystemAlertDataConfigStreamWrapper m_controlWrapper = null;
        private SystemAlertDataConfigStreamWrapperEventProxy m_eventProxyHandler = null;

		public SystemAlertDataConfigStreamModule()
		{
			string strIpcMutexName = string.Empty;

			this.IsEngineSupported = false;
			this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
			strIpcMutexName = string.Format("{0}Mutex", this.ProxyPortName);

			this.ChannelGuid = Guid.NewGuid();
			this.ChannelName = string.Format("ipc{0}Channel.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
			this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
			this.MutexName = string.Format("{0}.{1}", strIpcMutexName, STR_SUB_FEATURE_NAME);

			try
			{
				//Init what the engine object needs resource;
				this.InitObjects();
			}
			catch
			{
				this.IsEngineSupported = false;
			}
		}

		~SystemAlertDataConfigStreamModule()
		{
			this.Dispose(false);
		}

        public event SystemAlertEventHandler Changed;
        public event SystemAlertEventHandler Created;
        public event SystemAlertEventHandler Deleted;

        public ProfileSaveTypes ProfileSaveType
        {
            get
            {
                ProfileSaveTypes result = ProfileSaveTypes.Unknown;

                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        result = this.m_controlWrapper.ProfileSaveType;
                    }
                    catch
                    {
                        result = ProfileSaveTypes.Unknown;
                    }
                }

                return result;
            }
        }
        public string ProfileFolderName
        {
            get
            {
                string result = string.Empty;

                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        result = this.m_controlWrapper.ProfileFolderName;
                    }
                    catch
                    {
                        result = string.Empty;
                    }
                }

                return result;
            }
        }
        public string ProfileDirectory
        {
            get
            {
                string result = string.Empty;

                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        result = this.m_controlWrapper.ProfileDirectory;
                    }
                    catch
                    {
                        result = string.Empty;
                    }
                }

                return result;
            }
            set
            {
                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        this.m_controlWrapper.ProfileDirectory = value;
                    }
                    catch
                    {

                    }
                }
            }
        }
        public string ProfileFilePath
        {
            get
            {
                string result = string.Empty;

                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        result = this.m_controlWrapper.ProfileFilePath;
                    }
                    catch
                    {
                        result = string.Empty;
                    }
                }

                return result;
            }
            set
            {
                if (null != this.m_controlWrapper)
                {
                    try
                    {
                        this.m_controlWrapper.ProfileFilePath = value;
                    }
                    catch
                    {

                    }
                }
            }
        }
        public void Initialize(ProfileSaveTypes saveType)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Initialize(saveType);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public bool IsExist()
        {
            Mutex mutex = null;
            bool bIsExist = false;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    bIsExist = this.m_controlWrapper.IsExist();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }

            return bIsExist;
        }
        public void CreateNew(ref int cycleDection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.CreateNew(ref cycleDection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }        
        public void Read(ref int cycleDetection)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Read(ref cycleDetection);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Read(ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }
                    List<SystemAlertDataConfig> tempFrequencyAlertConfigs = new List<SystemAlertDataConfig>();
                    this.m_controlWrapper.Read(ref cycleDetection, ref tempFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
        public void Delete()
        {
            bool bIsOpenExisting = false;
            Mutex mutex = null;

            if (null != this.m_controlWrapper)
            {
                try
                {
                    mutex = new Mutex(true, this.MutexName, out bIsOpenExisting);

                    if (false == bIsOpenExisting)
                    {
                        mutex.WaitOne();
                    }

                    this.m_controlWrapper.Delete();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (false == this.IsDisposed)
            {
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        }
        
        protected void OnSystemAlertChanged(object sender, SystemAlertEventArgs e)
        {
            if (null == this.Changed)
            {
                return;
            }

            this.Changed(sender, e);
        }
        protected void OnSystemAlertCreated(object sender, SystemAlertEventArgs e)
        {
            if (null == this.Created)
            {
                return;
            }

            this.Created(sender, e);
        }
        protected void OnSystemAlertDeleted(object sender, SystemAlertEventArgs e)
        {
            if (null == this.Deleted)
            {
                return;
            }

            this.Deleted(sender, e);
        }

		private void InitObjects()
		{
			try
			{
				string strProxyURL = this.ProxyURL;
				string strIPCChannelName = this.ChannelName;
				string strIPCPortName = this.PortName;

				if (null == this.m_controlWrapper)
				{
					//Create IPC channel
					this.m_ipcClientChannel = ChannelServices.GetChannel(strIPCChannelName) as IpcChannel;

					if (null == this.m_ipcClientChannel)
					{
						BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
						serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
						BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

						//Properties.
						System.Collections.Generic.Dictionary<string, string> dicPropertiesValue = new System.Collections.Generic.Dictionary<string, string>();
						SecurityIdentifier worldSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
						NTAccount worldAccount = worldSid.Translate(typeof(NTAccount)) as NTAccount;

						dicPropertiesValue.Add("authorizedGroup", worldAccount.Value);
						dicPropertiesValue.Add("portName", strIPCPortName);
						dicPropertiesValue.Add("exclusiveAddressUse", "false");
						dicPropertiesValue.Add("name", strIPCChannelName);

						this.m_ipcClientChannel = new IpcChannel(dicPropertiesValue, clientProvider, serverProvider);
						ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

						WellKnownClientTypeEntry remoteType = RemotingConfiguration.IsWellKnownClientType(typeof(ISystemAlertDataConfigStreamWrapper));
                        if (null == remoteType)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISystemAlertDataConfigStreamWrapper), strProxyURL));
                        }

					}

					//Get proxy object.
					this.m_controlWrapper = (ISystemAlertDataConfigStreamWrapper)Activator.GetObject(typeof(ISystemAlertDataConfigStreamWrapper), strProxyURL);
					this.IsEngineSupported = true;

                    //Initialize object's callback event.
                    this.InitEventProxy();
				}
			}
			catch
			{
				throw;
			}
		}
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            try
            {
                if (null != this.m_ipcClientChannel)
                {
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void InitEventProxy()
        {
            try
            {
                if (null == this.m_eventProxyHandler)
                {
                    this.m_eventProxyHandler = new SystemAlertDataConfigStreamWrapperEventProxy();
                    this.m_eventProxyHandler.Changed += new SystemAlertEventHandler(OnSystemAlertChanged);
                    this.m_eventProxyHandler.Created += new SystemAlertEventHandler(OnSystemAlertCreated);
                    this.m_eventProxyHandler.Deleted += new SystemAlertEventHandler(OnSystemAlertDeleted);

                    //ISystemAlertDataConfigStreamWrapper;
                    this.m_controlWrapper.Changed += new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                    this.m_controlWrapper.Created += new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleCreated);
                    this.m_controlWrapper.Deleted += new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleDeleted);
                }
            }
            catch
            {
                throw;
            }
        }
        private void ReleaseEventProxy()
        {
            if (null == this.m_eventProxyHandler)
            {
                return;
            }

            try
            {
                this.m_eventProxyHandler.Changed -= new SystemAlertEventHandler(OnSystemAlertChanged);
                this.m_eventProxyHandler.Created -= new SystemAlertEventHandler(OnSystemAlertCreated);
                this.m_eventProxyHandler.Deleted -= new SystemAlertEventHandler(OnSystemAlertDeleted);

                //ISystemAlertDataConfigStreamWrapper
                this.m_controlWrapper.Changed -= new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                this.m_controlWrapper.Created -= new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleCreated);
                this.m_controlWrapper.Deleted -= new SystemAlertEventHandler(this.m_eventProxyHandler.LocallyHandleDeleted);
            }
            catch
            {
                throw;
            }
        }
	}

}
