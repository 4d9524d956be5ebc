/*
 * Coordinates the handover of SMBus slave 0 between the environment controller's F3 register and
 * the 0x29 notification register. The constructor creates an EnvironmentControllerManagement and
 * either takes the given notifier or finds one; IsSupported is true only when both exist. Lock and
 * Unlock wrap a named mutex for callers that need exclusion. To disable, SetupSmbusSlave0 first
 * clears the notification bit, then polls the EC ready bit for about 26 ms. It switches the
 * controller only after seeing that bit, or when timeouts are ignored; otherwise it sets the
 * notification bit back and returns false. To enable, it switches the controller first and sets
 * the flag second.
 */
using System;
using System.Threading;
using Norrano.ComputerSystemHardware;
using Norrano.ComputerSystemHardware.Builder;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <summary>
    /// According IT8786 ITE ENV LRM V0.3.6:
    /// 32.5. ITE Tech. ACPI Solution (page 342)
    /// </summary>
	internal class IT879XSynchronizationManagement
	{
		protected EnvironmentControllerManagement m_environmentControllerManager;
		protected IT879XSmbusNotification m_it879XSmbusNotifier;

		public IT879XSynchronizationManagement(IT879XSmbusNotification oIT879XSmbusNotifier)
		{
			this.IsSupported = false;
			this.MutexName = "IT879XSynchronizationManagementMutex";
			this.MutexTimeout = TimeSpan.FromMilliseconds(2000);
			this.m_environmentControllerManager = null;
			this.m_it879XSmbusNotifier = null;
			// A failed lookup leaves IsSupported false, so Lock fails and SetupSmbusSlave0 returns
			// true without touching hardware.
			this.IsSupported = this.InitObjects(oIT879XSmbusNotifier);
		}

		#region public methods

		public bool IsSupported { get; protected set; }
		public string MutexName { get; set; }
		public TimeSpan MutexTimeout { get; set; }

		public bool Lock(out Mutex pNewMutualExclusion)
		{
			// Uses MutexTimeout, 2000 ms unless changed.
			return this.Lock(MutexTimeout, out pNewMutualExclusion);
		}

		public bool Lock(TimeSpan waitTimeout, out Mutex pNewMutualExclusion)
		{
			bool bRet = false;
			bool isNewMutexCreated = false;
			bool isSignaled = false;

			pNewMutualExclusion = null;
			if (!this.IsSupported)
			{
				return bRet;
			}

			try
			{
				// The initiallyOwned flag means a newly created mutex is already held, so no wait
				// is needed.
				pNewMutualExclusion = new Mutex(true, this.MutexName, out isNewMutexCreated);
				if (isNewMutexCreated)
				{
					bRet = true;
					return bRet;
				}

		        isSignaled = pNewMutualExclusion.WaitOne(waitTimeout);
		        if (isSignaled)
		        {
		            bRet = true;
		        }
		        else
		        {
		            // The time-out interval elapsed, and the object's state is nonsignaled.
		            // The mutex is not owned here, so it must not be released. (ERROR_NOT_OWNER)
		            pNewMutualExclusion.Dispose();
		            // The timed-out handle is disposed and nulled, so the finally block skips
		            // ReleaseMutex. The finally only sees a non-null handle after an exception.
		            pNewMutualExclusion = null;
		            bRet = false;
		        }
			}
			catch
			{
				bRet = false;
			}
			finally
			{
				if (!bRet && pNewMutualExclusion != null)
				{
					// to avoid dead lock if somethings is wrong.
					pNewMutualExclusion.ReleaseMutex();
				}
			}

			return bRet;
		}

		/// <summary>
		/// Releases ownership but does not dispose or null the handle.
		/// </summary>
		public void Unlock(ref Mutex currentMutualExclusion)
		{
			if (currentMutualExclusion != null)
			{
				currentMutualExclusion.ReleaseMutex();
			}
		}

		public bool SetupSmbusSlave0(bool bEnable)
		{
			bool bRet = false;

			// Timeouts are ignored here, so a missing EC ready bit does not stop the disable, and
			// the timeout flag is discarded.
			return this.SetupSmbusSlave0(bEnable, true, out bRet);
		}

		public bool SetupSmbusSlave0(bool bEnable, bool bIgnoreTimeout, out bool pbTimeoutErrorOccurred)
		{
			bool bRet = false;
			bool bSmBusNotificationTimeout = false;
			pbTimeoutErrorOccurred = false;

			if (!this.IsSupported)
			{
				bRet = true;
				return bRet;
			}

			if (this.m_environmentControllerManager == null || this.m_it879XSmbusNotifier == null)
			{
				bRet = true;
				return bRet;
			}

			if (!bEnable)
			{
				this.m_it879XSmbusNotifier.EnableSMBusFlag(bEnable);
				// The EmbeddedController in LPC bridge  detects 29h IT8786_SMBus_Select Offset via BIOS command 99h in PNPCFG early.
				bSmBusNotificationTimeout = false;
				// The loop sets this flag true as soon as bit 1 is seen. One check is made before
				// the loop and up to 25 inside it, each failure followed by a 1 ms sleep.
				if (!this.m_it879XSmbusNotifier.IsEnableECReadyFlag())
				{
					System.Threading.Thread.Sleep(1);
					for (int i = 0; i < 25; i++)
					{
						if (!this.m_it879XSmbusNotifier.IsEnableECReadyFlag())
						{
							System.Threading.Thread.Sleep(1);
						}
						else
						{
							bSmBusNotificationTimeout = true;
							break;
						}
					}

					// Reports true only when bit 1 never appeared during polling.
					pbTimeoutErrorOccurred = !bSmBusNotificationTimeout;
					if (!bSmBusNotificationTimeout)
					{
						if (bIgnoreTimeout)
						{
							bSmBusNotificationTimeout = true;
						}
					}
				}
				else
				{
					bSmBusNotificationTimeout = true;
				}

				if (bSmBusNotificationTimeout)
				{
					bRet = this.m_environmentControllerManager.EnableSmbusSlave0(bEnable);
					System.Threading.Thread.Sleep(1);
				}
				else
				{
					// Sets bit 0 back so the notification register matches the untouched
					// controller state.
					this.m_it879XSmbusNotifier.EnableSMBusFlag(true);
					bRet = false;
				}
			}
			else
			{
				// Both call results are overwritten, so enabling always reports true.
				bRet = this.m_environmentControllerManager.EnableSmbusSlave0(bEnable);
				bRet = this.m_it879XSmbusNotifier.EnableSMBusFlag(bEnable);
				bRet = true;
			}

			return bRet;
		}
		#endregion

		#region private methods

		/// <summary>
		/// A given notifier takes precedence; otherwise IT8XXXFinder searches for one. Returns
		/// false if the notifier is still null afterward.
		/// </summary>
		private bool InitObjects(IT879XSmbusNotification oIT879XSmbusNotifier)
		{
			bool bRet = false;

			if (this.m_environmentControllerManager == null)
			{
				this.m_environmentControllerManager = new EnvironmentControllerManagement();
			}

			if (oIT879XSmbusNotifier != null)
			{
				this.m_it879XSmbusNotifier = oIT879XSmbusNotifier;
			}
			else if (this.m_it879XSmbusNotifier == null)
			{
				IT8XXXFinder oItFinder = new IT8XXXFinder();

				oItFinder.Find(out this.m_it879XSmbusNotifier);
			}

			if (this.m_environmentControllerManager == null)
			{
				return bRet;
			}

			if (this.m_it879XSmbusNotifier == null)
			{
				return bRet;
			}

			bRet = true;
			return bRet;
		}
		#endregion
	}
}
