/*
 * Watches one Windows service on background workers and raises Running and Stopped each time it
 * sees the service reach that state. A monitor worker is started from the constructor or the
 * ServiceName setter with the current status. It alternately waits for Running and Stopped and
 * reports each arrival through ReportProgress, whose handler raises the matching event. The loop
 * leaves only on cancellation or an exception, and its completion starts a one-shot 500 ms timer
 * that launches a fresh monitor from the status at that moment, so cancelling a busy monitor acts
 * as a restart.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using System.Timers;

namespace Norrano.Engine.ServiceProcess
{
	/// <summary>
	/// Manages services that can be paused, or send commands.
	/// </summary>
	[Serializable]
	public class EngineServiceAsynchronizeController : EngineServiceController
	{
		/// <summary>
		/// Used by StartAsyncProcedure: the worker's DoWork sets the event when its poll ends, so a
		/// new request can wait for the old one.
		/// </summary>
		private BackgroundWorker m_serviceControlBackgroundWorker = null;
		private AutoResetEvent m_resetEvent = null;
		private BackgroundWorker m_serviceMonitorBackgroundWorker = null;
		/// <summary>
		/// Guards creation, start and cancellation of the monitor worker, which the constructor,
		/// the ServiceName setter, the restart timer and Dispose can reach from different threads.
		/// </summary>
		private object m_serviceMonitorBackgroundWorkerLocker = null;


		public event EventHandler Running;
		public event EventHandler Stopped;


		public EngineServiceAsynchronizeController()
			: this(String.Empty)
		{
		}


		public EngineServiceAsynchronizeController(string name)
			: base(name)
		{
			this.m_serviceMonitorBackgroundWorkerLocker = new object();

			if (String.IsNullOrEmpty(name) || String.IsNullOrWhiteSpace(name)) return;
			// The monitor starts only for a non-blank name found among installed services;
			// otherwise no worker exists until ServiceName is set.
			if (!this.CheckInstall(name)) return;
			if (this.m_serviceManager == null) return;
			this.StartWork4ServiceMonitor(this.Status);
		}


		public override string ServiceName
		{
			get
			{
				return this.m_serviceName;
			}
			set
			{
				this.m_serviceName = value;
				this.InitObjects(value);

				// If a monitor is already running this call only cancels it; the completion
				// handler then restarts it with the status of the new service.
				this.StartWork4ServiceMonitor(this.Status);
			}
		}


		public override void Start(double timeout)
		{
			if (this.m_serviceManager == null) return;
			this.m_serviceManager.Refresh();
			// Only a stopped service is started. Unlike the base version, a timeout or start
			// failure is written to the console instead of thrown.
			if (this.m_serviceManager.Status != ServiceControllerStatus.Stopped) return;

			try
			{
				this.m_serviceManager.Start();
				this.m_serviceManager.WaitForStatus(ServiceControllerStatus.Running,
					TimeSpan.FromSeconds(timeout));

				Console.WriteLine("The {0} service status is now set to {1}.",
					ServiceName, this.m_serviceManager.Status.ToString());
			}
			catch (Exception error)
			{
				Console.WriteLine(error);
			}
		}


		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (this.m_serviceManager != null)
					{
						this.m_serviceManager.Dispose();
					}

					if (this.m_serviceControlBackgroundWorker != null)
					{
						if (this.m_serviceControlBackgroundWorker.IsBusy) this.m_serviceControlBackgroundWorker.CancelAsync();
						this.m_serviceControlBackgroundWorker.Dispose();
					}

					// Taken under the same lock as StartWork4ServiceMonitor so a start cannot
					// interleave with cancelling and disposing the monitor worker.
					lock (this.m_serviceMonitorBackgroundWorkerLocker)
					{
						if (this.m_serviceMonitorBackgroundWorker != null)
						{
							if (this.m_serviceMonitorBackgroundWorker.IsBusy) this.m_serviceMonitorBackgroundWorker.CancelAsync();
							this.m_serviceMonitorBackgroundWorker.Dispose();
						}
					}
				}

				IsDisposed = true;
			}
		}


		protected void OnRunning(object sender, ProgressChangedEventArgs e)
		{
			if (this.Running == null) return;
			this.Running(this, e);
		}


		protected void OnStopped(object sender, ProgressChangedEventArgs e)
		{
			if (this.Stopped == null) return;
			this.Stopped(this, e);
		}


		private void StartAsyncProcedure(ServiceControllerStatus targetState)
		{
			var isSupport = false;

			switch (targetState)
			{
				case ServiceControllerStatus.Stopped:
					isSupport = this.Stopped != null;
					break;
				case ServiceControllerStatus.Running:
					isSupport = this.Running != null;
					break;
			}

			// Nothing is polled unless a handler is subscribed to the event matching the target;
			// targets other than Stopped and Running are ignored.
			if (!isSupport) return;

			if (this.m_serviceControlBackgroundWorker == null) this.m_serviceControlBackgroundWorker = new BackgroundWorker();
			if (this.m_resetEvent == null) this.m_resetEvent = new AutoResetEvent(false);

			if (this.m_serviceControlBackgroundWorker.IsBusy)
			{
				this.m_serviceControlBackgroundWorker.CancelAsync();
				// Waits at most 2 seconds for the cancelled poll to signal, then clears the event
				// so the next poll starts unsignalled.
				this.m_resetEvent.WaitOne(TimeSpan.FromSeconds(2.0));
				this.m_resetEvent.Reset();
			}

			this.m_serviceControlBackgroundWorker.WorkerSupportsCancellation = true;
			this.m_serviceControlBackgroundWorker.WorkerReportsProgress = false;
			this.m_serviceControlBackgroundWorker.DoWork += new DoWorkEventHandler(this.ServiceControlBackgroundWorker_DoWork);
			this.m_serviceControlBackgroundWorker.RunWorkerAsync(targetState);
		}


		private void ServiceControlBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			var targetState = ServiceControllerStatus.Stopped;
			targetState = (ServiceControllerStatus)e.Argument;

			var worker = sender as BackgroundWorker;
			if (worker == null) return;

			// Polls Status every 100 ms; the result is set to the target as soon as it is seen,
			// and stays unset on cancellation.
			while (!worker.CancellationPending)
			{
				if (this.Status == targetState)
				{
					e.Result = targetState;
					break;
				}

				Thread.Sleep(100);
			}

			this.m_resetEvent.Set();
		}


		private void StartWork4ServiceMonitor(ServiceControllerStatus currentState)
		{
			lock (this.m_serviceMonitorBackgroundWorkerLocker)
			{
				if (this.m_serviceMonitorBackgroundWorker == null)
				{
					this.m_serviceMonitorBackgroundWorker = new BackgroundWorker();
					this.m_serviceMonitorBackgroundWorker.WorkerSupportsCancellation = true;
					this.m_serviceMonitorBackgroundWorker.WorkerReportsProgress = true;

					this.m_serviceMonitorBackgroundWorker.DoWork += new DoWorkEventHandler(this.ServiceMonitorBackgroundWorker_DoWork);
					this.m_serviceMonitorBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.ServiceMonitorBackgroundWorker_ProgressChanged);
					this.m_serviceMonitorBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ServiceMonitorBackgroundWorker_RunWorkerCompleted);
				}

				// RunWorkerAsync on a busy worker would throw, so a busy monitor is cancelled
				// instead and the completion timer performs the new start.
				if (this.m_serviceMonitorBackgroundWorker.IsBusy)
				{
					this.m_serviceMonitorBackgroundWorker.CancelAsync();
				}
				else
				{
					this.m_serviceMonitorBackgroundWorker.RunWorkerAsync(currentState);
				}
			}
		}


		private void StopWork4ServiceMonitor()
		{
			if (this.m_serviceMonitorBackgroundWorker == null) return;

			lock (this.m_serviceMonitorBackgroundWorkerLocker)
			{
				if (this.m_serviceMonitorBackgroundWorker.IsBusy)
				{
					this.m_serviceMonitorBackgroundWorker.CancelAsync();
				}
			}
		}


		private void ServiceMonitorBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			var isValidate = false;
			var worker = sender as BackgroundWorker;
			if (worker == null) return;

			var initState = ServiceControllerStatus.Stopped;
			var targetState = initState;
			var nextState = initState;
			// The status passed in picks the first state to wait for: Stopped or StartPending
			// waits for Running, Running or StopPending waits for Stopped, PausePending waits for
			// Paused.
			initState = (ServiceControllerStatus)e.Argument;
			targetState = initState;
			switch (initState)
			{
				case ServiceControllerStatus.StopPending:
					nextState = ServiceControllerStatus.Stopped;
					isValidate = true;
					break;
				case ServiceControllerStatus.Stopped:
					nextState = ServiceControllerStatus.Running;
					isValidate = true;
					break;
				case ServiceControllerStatus.StartPending:
					nextState = ServiceControllerStatus.Running;
					isValidate = true;
					break;
				case ServiceControllerStatus.Running:
					nextState = ServiceControllerStatus.Stopped;
					isValidate = true;
					break;
				case ServiceControllerStatus.ContinuePending:
					nextState = ServiceControllerStatus.Running;
					isValidate = true;
					break;
				case ServiceControllerStatus.PausePending:
					nextState = ServiceControllerStatus.Paused;
					isValidate = true;
					break;
				case ServiceControllerStatus.Paused:
					nextState = ServiceControllerStatus.Running;
					isValidate = true;
					break;
			}

			// Any status outside the seven listed cases ends the worker at once, which still
			// triggers the completion restart.
			if (!isValidate) return;

			try
			{
				// Each wait lasts at most 5 seconds, so a cancellation request is noticed within
				// about that long.
				var timeout = TimeSpan.FromMilliseconds(5000.0);
				while (!worker.CancellationPending)
				{
					if (this.m_serviceManager == null)
					{
						Thread.Sleep(timeout);
						continue;
					}

					try
					{
						// WaitForStatus throws a timeout when the state is not reached in time; it
						// is ignored and the loop waits again.
						this.m_serviceManager.WaitForStatus(nextState, timeout);
					}
					catch
					{
					}

					if (this.Status == nextState)
					{
						targetState = nextState;

						switch (targetState)
						{
							case ServiceControllerStatus.Stopped:
								this.m_serviceManager.Refresh();
								// Re-reads the status before reporting; if the service has already
								// moved on, continue restarts the while loop with the same target.
								if (this.m_serviceManager.Status != ServiceControllerStatus.Stopped) continue;

								// Reported with the state as UserState so the progress handler
								// raises Stopped; the monitor then waits for Running, and the
								// Running case mirrors this.
								worker.ReportProgress(0, targetState);
								nextState = ServiceControllerStatus.Running;
								break;
							case ServiceControllerStatus.Running:
								this.m_serviceManager.Refresh();
								if (this.m_serviceManager.Status != ServiceControllerStatus.Running) continue;

								worker.ReportProgress(0, targetState);
								nextState = ServiceControllerStatus.Stopped;
								break;
							case ServiceControllerStatus.Paused:
								// Reaching Paused raises no event; the monitor just waits for
								// Running next.
								nextState = ServiceControllerStatus.Running;
								break;
						}
					}
				}
			}
			catch (Exception error)
			{
				Console.WriteLine(error);
			}
		}


		private void ServiceMonitorBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			var targetState = ServiceControllerStatus.Stopped;
			targetState = (ServiceControllerStatus)e.UserState;
			switch (targetState)
			{
				case ServiceControllerStatus.Stopped:
					this.OnStopped(this, e);
					break;
				case ServiceControllerStatus.Running:
					this.OnRunning(this, e);
					break;
			}
		}


		private void ServiceMonitorBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!(sender is BackgroundWorker)) return;

			if (!IsDisposed)
			{
				// A new timer for each completion; 500 ms later its handler restarts the monitor,
				// unless Dispose had already run.
				var timer = new System.Timers.Timer(500.0);
				timer.Elapsed += new ElapsedEventHandler(this.StartSmbTimer_Elapsed);
				timer.Start();
			}
		}


		private void StartSmbTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			System.Timers.Timer timer = null;

			timer = sender as System.Timers.Timer;
			if (timer == null) return;
			// Stopped and disposed on its first tick so each timer fires once; a failure while
			// restarting, such as Status throwing without a service, is swallowed.
			timer.Stop();
			timer.Dispose();

			try
			{
				this.StartWork4ServiceMonitor(this.Status);
			}
			catch
			{
			}
		}
	}
}
