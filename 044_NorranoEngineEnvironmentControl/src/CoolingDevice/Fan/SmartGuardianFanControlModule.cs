/*
 * Wraps the smart-guardian fan-control feature of an engine running in another process, reached
 * through a .NET Remoting IPC proxy to ISmartGuardianFanControlWrapper. Construction builds the
 * URL, channel, port and mutex names, then calls InitObjects. InitObjects sets up the channel,
 * obtains the proxy, and hooks the engine's three events through a FanControlWrapperEventProxy so
 * they are raised again as this module's own events. Count and capability queries read through the
 * proxy and mostly turn remote failures into 0 or false. The configuration, mode, calibration and
 * monitor calls first take a named mutex, so callers that build the same MutexName reach the
 * engine one at a time. Dispose unhooks the events and unregisters the channel.
 */
namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
	#region [.NET Reference]

	using System;
	using System.Collections.Generic;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
	using System.Security.Principal;
	using System.Threading;

	#endregion

	#region [Norrano EnvironmentControl Reference]

	using Norrano.EnvironmentControl.Common;
	using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
	using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;

	#endregion

	#region [Norrano Framwork Reference]


	#endregion

	[Serializable]
	public class SmartGuardianFanControlModule : EnvironmentControlBaseModule, ISmartGuardianFanControlWrapper, IDisposable
	{
		#region [Constructor-Destructor]

		/// <summary>
		/// Initiailizes a new instance of the <see cref="SmartGuardianFanControlModule" /> class.
		/// </summary>
		public SmartGuardianFanControlModule() 
		{
			string sEngineMutexName = string.Empty;

			IsEngineSupported = false;
			ProxyURL = string.Format(@"ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
			sEngineMutexName = string.Format(@"{0}Mutex", ProxyPortName);
			ChannelGuid = Guid.NewGuid();
			ChannelName = string.Format(@"ipc{0}Channel", STR_SUB_FEATURE_NAME);
			PortName = string.Format(@"{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
			// MutexName, for example PMutex.SmartGuardianFanControl, names an operating-system
			// mutex. Every process that builds the same name contends for the same lock in the
			// guarded calls below.
			MutexName = string.Format(@"{0}.{1}", sEngineMutexName, STR_SUB_FEATURE_NAME);

            // If setup fails, m_controlWrapper stays null and no events are hooked. Every member
            // then returns its default instead of throwing.
            try
            {
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }

		/// <summary>
		/// Finalizes an instance of the <see cref="SmartGuardianFanControlModule" /> class.
		/// </summary>
		~SmartGuardianFanControlModule() 
		{
			// Passing false skips ReleaseObjectResources, so neither the events nor the channel
			// are released from the finalizer.
			Dispose(false);
		}

		#endregion

		#region [Constant Defination]

		private const string STR_MAIN_FEATURE_NAME = @"EnvironmentControl";

		private const string STR_SUB_FEATURE_NAME = @"SmartGuardianFanControl";

		#endregion

		#region [Private Variable]

		/// <summary>
		/// Remoting proxy to the engine object. It stays null when setup failed, and every public
		/// member checks for that first.
		/// </summary>
		private ISmartGuardianFanControlWrapper m_controlWrapper = null;

		/// <summary>
		/// Local relay that the engine's remote events are delegated to. It is created once in
		/// InitEventProxy and remains null if setup stopped before that point.
		/// </summary>
		private FanControlWrapperEventProxy m_eventProxyHandler = null;

		#endregion

		#region [Public Event]

		/// <summary>
		/// These three events are raised again from the engine's events via the relay and the On*
		/// helpers, with the original sender passed through unchanged.
		/// </summary>
		public event EventHandler Changed;

		public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;

		public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;

		#endregion

		#region [Public Property]

		public int FanControlCount
		{
			get
			{
				int nFanControlCount = 0;

				if (null == m_controlWrapper)
				{
					return nFanControlCount;
				}

                // A count of 0 covers a missing proxy, a device with no fan controls and a failed
                // remote call alike.
                try
                {
				    nFanControlCount = m_controlWrapper.FanControlCount;
                }
                catch 
                {
                    nFanControlCount = 0;
                }

				return nFanControlCount;
			}
		}

		public int FanTachometerInputCount
		{
			get
			{
				int nFanTachometerInputCount = 0;

				if (null == m_controlWrapper)
				{
					return nFanTachometerInputCount;
				}

                try
                {
				    nFanTachometerInputCount = m_controlWrapper.FanTachometerInputCount;
                }
                catch
                {
                    nFanTachometerInputCount = 0;
                }

				return nFanTachometerInputCount;
			}
		}

		public int TemperatureInputCount
		{
			get
			{
				int nTemperatureInputCount = 0;

				if (null == m_controlWrapper)
				{
					return nTemperatureInputCount;
				}

                try
                {
				    nTemperatureInputCount = m_controlWrapper.TemperatureInputCount;
                }
                catch
                {
                    nTemperatureInputCount = 0;
                }

				return nTemperatureInputCount;
			}
		}

		public bool IsSupported
		{
			get 
			{
				if (null == m_controlWrapper)
				{
					return false;
				}

				// No try here: unlike the count properties, a remoting failure propagates to the
				// caller.
				return m_controlWrapper.IsSupported;
			}
		}

		public ulong GroupNumber
		{
			get
			{
				ulong ulFanControlGroupNum = 0;

				if (null == m_controlWrapper)
				{
					return ulFanControlGroupNum;
				}

                try
                {
				    // The Is* queries and the NVRAM methods treat a group number of 0, including
				    // the 0 returned on failure, as not supported.
				    ulFanControlGroupNum = m_controlWrapper.GroupNumber;
                }
                catch
                {
                    ulFanControlGroupNum = 0;
                }

				return ulFanControlGroupNum;
			}
		}

		#endregion

		#region [Public Function]

		/// <summary>
		/// Reads one fan control's configuration under the named mutex, and the engine fills the
		/// config through ref. With no proxy, the argument is left exactly as passed.
		/// </summary>
		public void Get(int fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				// bHasLock is false, so the mutex opens without initial ownership and !(false &
				// created) is always true. WaitOne therefore runs on every call and blocks while
				// another holder owns the lock.
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
				return;
			}
			catch
			{
				// Engine errors reach the caller, and the finally block still releases the mutex.
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					// ReleaseMutex pairs with the WaitOne above and runs on the same thread that
					// acquired it.
					bSetlock.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// The Set overloads differ only in which extra arguments they forward: a calibrate-mode
		/// flag, a slope index, or both. All use the same lock, call, release sequence and rethrow
		/// engine errors.
		/// </summary>
		public void Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.Set(fanControlIndex, newSmartFanControlConfig);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		public void Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		public void Set(int fanControlIndex, int slopeIndex, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.Set(fanControlIndex, slopeIndex, newSmartFanControlConfig);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		public void Set(int fanControlIndex, int slopeIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.Set(fanControlIndex, slopeIndex, bCalibrateMode, newSmartFanControlConfig);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}
		
		public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
		{
			bool bIsSupported = false;

			// Reading GroupNumber is itself a remote call, so a successful check makes two round
			// trips. A group number of 0 reports not changeable without asking the engine.
			if (0 == GroupNumber) 
			{
				return bIsSupported;
			}

			if (null == m_controlWrapper)
			{
				return bIsSupported;
			}

            try
            {
			    bIsSupported =  m_controlWrapper.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bIsSupported = false;
            }

			return bIsSupported;
		}

		public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
		{
			// Auto is what callers get when there is no proxy. This read takes no mutex, and
			// remote errors are not caught.
			pCurrentMode = FanSpeedControlModes.Auto;

			if (null == m_controlWrapper)
			{
				return;
			}

			m_controlWrapper.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
		}

		/// <summary>
		/// Unlike the Set overloads, any failure here, including one while taking the mutex, comes
		/// back as false instead of an exception.
		/// </summary>
		public bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
		{
			bool bSuccess = false;
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return bSuccess;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				bSuccess = m_controlWrapper.SetFanSpeedControlMode(fanControlIndex, newMode);
			}
			catch
			{
                bSuccess = false;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}

			return bSuccess;
		}

		public bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
		{
			bool bIsSupported = false;

			if (0 == GroupNumber) 
			{
				return bIsSupported;
			}

			if (null == m_controlWrapper)
			{
				return bIsSupported;
			}

            try
            {
			    bIsSupported = m_controlWrapper.IsTemperatureInputSelectionChangeable(fanControlIndex);
            }
            catch
            {
                bIsSupported = false;
            }

			return bIsSupported;
		}

		public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
		{
			// -1 is the value the caller sees when there is no proxy. This read takes no mutex and
			// does not catch remote errors.
			pCurrentTemperatureInputSelection = -1;

			if (null == m_controlWrapper)
			{
				return;
			}

			m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
		}

		/// <summary>
		/// Same lock pattern and false-on-error behaviour as SetFanSpeedControlMode.
		/// </summary>
		public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool bSuccess = false;
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return bSuccess;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				bSuccess = m_controlWrapper.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
			}
			catch
            {
                bSuccess = false;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Same GroupNumber gate as the other Is* queries. It returns false on a group number of 0,
		/// a missing proxy or a remote error.
		/// </summary>
		public bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
		{
			bool bIsChangeable = false;

			if (0 == GroupNumber) 
			{
				return bIsChangeable;
			}

			if (null == m_controlWrapper)
			{
				return bIsChangeable;
			}

            try
            {
			    bIsChangeable = m_controlWrapper.IsEnableTachometerClosedLoopMode(fanControlIndex);
            }
            catch
            {
                bIsChangeable = false;
            }

			return bIsChangeable;
		}

		public bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
		{
			bool bSuccess = false;
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return bSuccess;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				bSuccess = m_controlWrapper.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
			}
			catch
			{
				// Unlike SetFanSpeedControlMode, errors here are rethrown, so callers get an
				// exception rather than false.
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Forwards the calibration PWM percentage under the mutex. No range check on pwmPercentage
		/// is made on this side.
		/// </summary>
		public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Same lock, call, release pattern as SetCalibrationPwm, but it has no arguments to
		/// forward and rethrows engine errors.
		/// </summary>
		public void ResetCalibrationPwm()
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				m_controlWrapper.ResetCalibrationPwm();
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		public void GetFanControlTitle(int fanControlIndex, out string pTitle)
		{
			// The title defaults to an empty string when there is no proxy. These title reads take
			// no mutex and let remote errors propagate.
			pTitle = string.Empty;

			if (null == m_controlWrapper)
			{
				return;
			}

			m_controlWrapper.GetFanControlTitle(fanControlIndex, out pTitle);
		}

		public void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
		{
			pTitle = string.Empty;

			if (null == m_controlWrapper)
			{
				return;
			}

			m_controlWrapper.GetFanTachometerInputTitle(fanTachometerIndex, out pTitle);
		}

		public void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
		{
			pTitle = string.Empty;

			if (null == m_controlWrapper)
			{
				return;
			}

			m_controlWrapper.GetTemperatureInputTitle(temperatureInputIndex, out pTitle);
		}

		public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
		{
			bool bCreatedNew = false;
			Mutex bSetlock = null;
			bool bHasLock = false;

			// Capacity and length come from the count properties, and each read is a remote call.
			// The loop conditions re-read the count on every pass, so 3 temperature inputs cost 5
			// reads of TemperatureInputCount: 1 for capacity and 4 in the loop. With no proxy,
			// both counts are 0 and the lists stay empty.
			pTemperatureDatas = new List<float>(TemperatureInputCount);
			pFanSpeedDatas = new List<float>(FanTachometerInputCount);

			for (int nTempIndex = 0; nTempIndex < TemperatureInputCount; nTempIndex++)
			{
				// float.MinValue fills each slot before the engine is asked, so any slot the
				// engine leaves alone keeps it.
				pTemperatureDatas.Add(float.MinValue);
			}

			for (int nFanTachometerIndex = 0; nFanTachometerIndex < FanTachometerInputCount; nFanTachometerIndex++)
			{
				pFanSpeedDatas.Add(float.MinValue);
			}

			if (null == m_controlWrapper)
			{
				return;
			}

			try
			{
				bSetlock = new Mutex(bHasLock, MutexName, out bCreatedNew);
				if (!(bHasLock & bCreatedNew))
				{
					bSetlock.WaitOne();
				}

				// The lists cross to the engine and back through ref, so afterwards the caller
				// holds whatever lists the remote call returns.
				m_controlWrapper.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSetlock != null)
				{
					bSetlock.ReleaseMutex();
				}
			}
		}

		public bool IsSoftwareOperationMode(int fanControlIndex)
		{
			bool bIsSoftwareOperationMode = false;

			if (0 == GroupNumber) 
			{
				return bIsSoftwareOperationMode;
			}

			if (null == m_controlWrapper)
			{
				return bIsSoftwareOperationMode;
			}

            try
            {
			    // Same GroupNumber gate and false-on-error handling as the other Is* queries.
			    bIsSoftwareOperationMode = m_controlWrapper.IsSoftwareOperationMode(fanControlIndex);
            }
            catch
            {
                bIsSoftwareOperationMode = false;
            }

			return bIsSoftwareOperationMode;

		}

        /// <summary>
        /// Gated on GroupNumber like the Is* queries. It takes no mutex and turns remote errors
        /// into false.
        /// </summary>
        public bool Write2NVRAM()
        {
            bool bIsSucess = false;

            if (0 == GroupNumber)
            {
                return bIsSucess;
            }

            if (null == m_controlWrapper)
            {
                return bIsSucess;
            }

            try
            {
                bIsSucess = m_controlWrapper.Write2NVRAM();
            }
            catch
            {
                bIsSucess = false;
            }

            return bIsSucess;

        }


        public bool IsWrite2NVRAMSupported()
        {
            bool bSupported = false;

            if (0 == GroupNumber)
            {
                return bSupported;
            }

            if (null == m_controlWrapper)
            {
                return bSupported;
            }

            try
            {
                // Same gate and error handling as Write2NVRAM, asking only whether the engine can
                // perform that write.
                bSupported = m_controlWrapper.IsWrite2NVRAMSupported();
            }
            catch
            {
                bSupported = false;
            }

            return bSupported;
        }
		#endregion

		#region [Destructor]

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	
		protected virtual void Dispose(bool disposing)
		{
			// IsDisposed makes repeated Dispose calls no-ops, and SuppressFinalize above keeps the
			// finalizer from running after an explicit Dispose.
			if (!IsDisposed)
			{
				if (disposing)
				{
					ReleaseObjectResources();
				}

				IsDisposed = true;
			}
		}

		#endregion

		#region [Encapsulate Event Handler Invoke Function]

		/// <summary>
		/// The On* helpers are the handlers attached to the relay in InitEventProxy. The null check
		/// skips raising the event when nothing has subscribed to it.
		/// </summary>
		protected void OnChanged(object sender, EventArgs e)
		{
			if (null == Changed)
			{
				return;
			}
	
			Changed(sender, e);
		}

		protected void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
		{
			if (null == CalibrateStatusChanged)
			{
				return;
			}

			CalibrateStatusChanged(sender, e);
		}

		protected void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
		{
			if (null == FanSpeedControlModeChanged)
			{
				return;
			}

			FanSpeedControlModeChanged(sender, e);
		}
		#endregion

		#region [Private Function]
		
		private void InitObjects()
		{
			try
			{	
				string sProxyServiceName = ProxyURL;
				string sPortName;
				string sChannelName = ChannelName;
				sPortName = PortName;

				if (null == m_controlWrapper)
				{
					// Reuses a same-named channel already registered in this AppDomain, because
					// RegisterChannel rejects a duplicate name.
					m_ipcClientChannel = ChannelServices.GetChannel(sChannelName) as IpcChannel;
					if (null == m_ipcClientChannel)
					{
						BinaryServerFormatterSinkProvider pBinaryServerFormatterSinkProvider;
						pBinaryServerFormatterSinkProvider = new BinaryServerFormatterSinkProvider();
						// Full filter level lets the channel deserialize the delegates and object
						// references that the event wiring in InitEventProxy passes between the
						// processes.
						pBinaryServerFormatterSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

						BinaryClientFormatterSinkProvider pBinaryClientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();
						System.Collections.Generic.Dictionary<string, string> channelProps = new System.Collections.Generic.Dictionary<string, string>();

						// The Administrators SID resolves to the local group name on any system
						// language. authorizedGroup limits connections to this channel's port to
						// that group.
						NTAccount pntAccount = (new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null)).Translate(typeof(NTAccount)) as NTAccount;
						channelProps.Add("authorizedGroup", pntAccount.Value);
						channelProps.Add("portName", sPortName);
						channelProps.Add("exclusiveAddressUse", "false");
						channelProps.Add("name", sChannelName);
						m_ipcClientChannel = new IpcChannel(channelProps, pBinaryClientFormatterSinkProvider, pBinaryServerFormatterSinkProvider);
						ChannelServices.RegisterChannel(m_ipcClientChannel, false);

						// IsWellKnownClientType returns null until the interface is registered, so
						// the entry is added once per AppDomain.
						object objTest = RemotingConfiguration.IsWellKnownClientType(typeof(ISmartGuardianFanControlWrapper));
						if (null == objTest)
						{
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISmartGuardianFanControlWrapper), sProxyServiceName));
						}
					}

					// GetObject only builds the proxy without contacting the engine.
					// IsEngineSupported is set as soon as the proxy exists, and the outcome of the
					// event hookup that follows does not change it.
					m_controlWrapper = (ISmartGuardianFanControlWrapper)Activator.GetObject(typeof(ISmartGuardianFanControlWrapper), sProxyServiceName);
					IsEngineSupported = true;

					InitEventProxy();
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
				// Separate catches ensure that a failure unhooking events does not stop the
				// channel from being unregistered, and no error escapes Dispose.
				ReleaseEventProxy();
			}
			catch (Exception)
			{

			}

			try
			{
				if (m_ipcClientChannel != null)
				{
					ChannelServices.UnregisterChannel(m_ipcClientChannel);
					m_ipcClientChannel = null;
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Wires a relay chain in two steps: first the relay's events to this module's On* helpers,
		/// then the engine's remote events to the relay's LocallyHandle* methods. An engine event
		/// thus travels from the engine to the relay, then to On*, then to this module's
		/// subscribers. Subscribing to the remote events is where the engine is first contacted,
		/// and any failure shows only as a false return.
		/// </summary>
		private bool InitEventProxy()
		{
			bool bIsSuccess = false;
			try
			{
				// The null check wires everything only once, even if this method is reached again.
				if (m_eventProxyHandler == null)
				{
					m_eventProxyHandler = new FanControlWrapperEventProxy();

					m_eventProxyHandler.Changed += new EventHandler(OnChanged);
					m_eventProxyHandler.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
					m_eventProxyHandler.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

					m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
					m_controlWrapper.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
					m_controlWrapper.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
				}
				bIsSuccess = true;
			}
			catch
			{
				bIsSuccess = false;
			}

			return bIsSuccess;
		}

		private void ReleaseEventProxy()
		{
			if (m_eventProxyHandler == null)
			{
				return;
			}
			try
			{
				// Removing fresh delegate instances works because delegates compare equal by
				// target and method. Errors are rethrown here but swallowed by
				// ReleaseObjectResources.
				m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
				m_eventProxyHandler.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
				m_eventProxyHandler.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

				m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
				m_controlWrapper.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
				m_controlWrapper.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
			}
			catch
			{
				throw;
			}
		}
		#endregion
	}
}
