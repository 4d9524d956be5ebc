/*
 * Wraps a ServiceController for one named Windows service with status, start, stop, pause,
 * continue and installed checks. InitObjects creates the controller from a non-blank name given to
 * the constructor or the ServiceName setter; until then Status, Start, Stop, Pause and Continue
 * throw ArgumentException. Status reads call Refresh first because ServiceController caches the
 * last status it read.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace Norrano.Engine.ServiceProcess
{
	/// <summary>
	/// Manages services that can be paused, or send commands.
	/// </summary>
	[Serializable]
	public class EngineServiceController
	{
		/// <summary>
		/// Seconds for Start and Stop, and also the number of 1-second polls in Pause and Continue,
		/// so each waits about 6 seconds.
		/// </summary>
		protected const int VAL_TIMEOUT_WAIT_FOR_STATUS = 6;
		protected ServiceController m_serviceManager = null;

		protected string m_serviceName = String.Empty;


		public EngineServiceController() : this(String.Empty)
		{
		}


		public EngineServiceController(string name)
		{
			this.IsDisposed = false;
			m_serviceName = name;

			if (String.IsNullOrEmpty(name) || String.IsNullOrWhiteSpace(name)) return;
			this.InitObjects(name);
		}


		public virtual string ServiceName
		{
			get
			{
				return m_serviceName;
			}
			set
			{
				this.m_serviceName = value;
				this.InitObjects(value);
			}
		}


		public ServiceControllerStatus Status
		{
			get
			{
				if (this.m_serviceManager == null)
				{
					throw new ArgumentException("name is invalid");
				}

				this.m_serviceManager.Refresh();
				return this.m_serviceManager.Status;
			}
		}


		public bool IsDisposed
		{
			get;
			protected set;
		}


		/// <summary>
		/// Start a service and wait for it to change to the Running status or until the specified time has expired.
		/// </summary>
		public void Start()
		{
			var timeout = TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS);
			// 6 becomes a 6-second TimeSpan and then 6.0 again, passed on as seconds.
			this.Start(timeout.TotalSeconds);
		}


		/// <summary>
		/// Start a service and wait for it to change to the Running status or until the specified time has expired.
		/// </summary>
		public virtual void Start(double timeout)
		{
			if (this.m_serviceManager == null)
			{
				throw new ArgumentException("name is invalid");
			}

			this.m_serviceManager.Refresh();
			// Only a Stopped service is started; WaitForStatus throws a
			// System.ServiceProcess.TimeoutException if Running is not reached in time.
			if (this.m_serviceManager.Status != ServiceControllerStatus.Stopped) return;

			this.m_serviceManager.Start();
			this.m_serviceManager.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));
			Console.WriteLine("The {0} service status is now set to {1}.",
				ServiceName, this.m_serviceManager.Status.ToString());
		}


		/// <summary>
		/// Stop this service.
		/// </summary>
		public void Stop()
		{
			if (this.m_serviceManager == null)
			{
				throw new ArgumentException("name is invalid");
			}

			this.m_serviceManager.Refresh();
			// An already stopped service is left alone; otherwise the call waits up to 6 seconds
			// for Stopped.
			if (this.m_serviceManager.Status == ServiceControllerStatus.Stopped) return;

			this.m_serviceManager.Stop();

			this.m_serviceManager.Refresh();
			this.m_serviceManager.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));
			Console.WriteLine("The {0} service status is now set to {1}.",
				ServiceName, this.m_serviceManager.Status.ToString());
		}


		/// <summary>
		/// Continues a service after it has been paused.
		/// </summary>
		public void Continue()
		{
			if (this.m_serviceManager == null)
			{
				throw new ArgumentException("name is invalid");
			}
			// Services that do not accept pause and continue are skipped without error.
			if (!this.m_serviceManager.CanPauseAndContinue) return;

			this.m_serviceManager.Continue();
			int waited = 0;
			// Polls once per second while still Paused and gives up after six polls; the final
			// status is printed either way.
			while (this.m_serviceManager.Status == ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
			{
				Thread.Sleep(1000);
				this.m_serviceManager.Refresh();
				waited++;
			}

			Console.WriteLine("Status = " + this.m_serviceManager.Status.ToString());
		}


		/// <summary>
		/// Suspends a service's operation and waits until it is paused.
		/// </summary>
		public void Pause()
		{
			if (this.m_serviceManager == null)
			{
				throw new ArgumentException("name is invalid");
			}
			if (!this.m_serviceManager.CanPauseAndContinue) return;

			this.m_serviceManager.Pause();
			int waited = 0;
			while (this.m_serviceManager.Status != ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
			{
				Thread.Sleep(1000);
				this.m_serviceManager.Refresh();
				waited++;
			}

			Console.WriteLine("Status = " + this.m_serviceManager.Status.ToString());
		}


		/// <summary>
		/// Checking the service is install.
		/// </summary>
		public bool IsInstall()
		{
			var checkServiceName = string.Empty;
			var isInstall = false;

			// A blank name throws here, whereas CheckInstall returns false for it.
			if (String.IsNullOrEmpty(ServiceName) || String.IsNullOrWhiteSpace(ServiceName))
			{
				throw new ArgumentException("name is invalid");
			}

			checkServiceName = ServiceName;
			isInstall = this.CheckInstall(checkServiceName);

			return isInstall;
		}


		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}


		protected virtual void Dispose(bool disposing)
		{
			// IsDisposed makes repeated calls harmless; the ServiceController is disposed only on
			// the explicit path.
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (this.m_serviceManager != null)
					{
						this.m_serviceManager.Dispose();
					}
				}

				IsDisposed = true;
			}
		}


		protected void InitObjects(string newServiceName)
		{
			// Blank names are ignored, so the previous controller and target stay; the first
			// usable name creates the controller and later ones retarget it.
			if (String.IsNullOrEmpty(newServiceName) || String.IsNullOrWhiteSpace(newServiceName)) return;

			if (this.m_serviceManager == null)
			{
				this.m_serviceManager = new ServiceController(newServiceName);
				return;
			}

			this.m_serviceManager.ServiceName = newServiceName;
		}


		protected bool CheckInstall()
		{
			var isInstall = false;

			try
			{
				// Reading Status of a service that does not exist throws, and so does a null
				// controller; either way the result is false.
				var status = this.m_serviceManager.Status;
				isInstall = true;
			}
			catch
			{
				isInstall = false;
			}

			return isInstall;
		}


		protected bool CheckInstall(string serviceName)
		{
			var isInstall = false;

			if (String.IsNullOrEmpty(serviceName) || String.IsNullOrWhiteSpace(serviceName)) return isInstall;

			try
			{
				// Matches by exact, case-sensitive ServiceName among all installed services;
				// enumeration errors count as not installed.
				isInstall =
					(from s in ServiceController.GetServices() where s.ServiceName == serviceName select s).FirstOrDefault() != null;
			}
			catch
			{
				isInstall = false;
			}

			return isInstall;
		}
	}
}
