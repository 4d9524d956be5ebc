/*
 * Serializes access to an IT879X SMBus slave interface and switches that interface on or off. A
 * system-wide named mutex is the lock, taken with Lock and released with Unlock on the same
 * thread. SetupSmbusSlave0 coordinates a notifier object, which sets an SMBus flag and reports an
 * EC-ready flag, with an environment controller manager that switches slave 0 itself. The
 * constructor finds the notifier, passed in or looked up, and sets IsSupported from that. When
 * IsSupported is false, Lock always fails and SetupSmbusSlave0 reports success without touching
 * hardware.
 */
using System;
using System.Threading;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{   
	public class IT879XSynchronizationManagement
    {
        /// <summary>
        /// Checked for null before each EnableSmbusSlave0 call; when it is null the disable path
        /// returns false even after the ready wait succeeds, and the enable path still returns
        /// true.
        /// </summary>
        protected EnvironmentControllerManagement m_environmentControllerManager;
        /// <summary>
        /// Supplies the SMBus flag and EC-ready flag used by SetupSmbusSlave0; a null notifier
        /// makes that method a no-op that returns true.
        /// </summary>
        protected IT879XSmbusNotification m_it879XSmbusNotifier;

        public IT879XSynchronizationManagement(IT879XSmbusNotification oIT879XSmbusNotifier)
        {
            IsSupported = false;
            // A named mutex is shared by every process that opens the same name, so all instances
            // using this name contend for one lock; changing it before Lock puts callers on
            // separate locks.
            MutexName = @"IT879XSynchronizationManagementMutex";
            MutexTimeout = TimeSpan.FromMilliseconds(2000);
            m_environmentControllerManager = null;
            m_it879XSmbusNotifier = null;            
            // IsSupported depends only on whether a notifier was obtained; the manager field plays
            // no part in it.
            IsSupported = InitObjects(oIT879XSmbusNotifier);
        }

        public bool IsSupported { get; protected set; }

        public string MutexName { get; set; }

        public TimeSpan MutexTimeout { get; set; }

        public bool Lock(out Mutex pNewMutualExclusion)
        {
            return Lock(MutexTimeout, out pNewMutualExclusion);
        }

        /// <summary>
        /// Returns true only when the caller's thread owns the mutex, either because this call
        /// created it already owned or because WaitOne succeeded within waitTimeout; the out mutex
        /// must then be passed to Unlock from the same thread.
        /// </summary>
        public bool Lock(TimeSpan waitTimeout, out Mutex pNewMutualExclusion)
        {
            bool bRetVal = false;
            bool bCreatedNew = false;
            pNewMutualExclusion = null;
            if (IsSupported == false)
            {
                return bRetVal;
            }

            try
            {
                // initiallyOwned is true, but ownership is granted only when the mutex did not
                // exist yet, which bCreatedNew reports; otherwise the wait below is needed.
                pNewMutualExclusion = new Mutex(true, MutexName, out bCreatedNew);
                if (bCreatedNew == true)
                {
                    bRetVal = true;
                    return bRetVal;
                }

                if (pNewMutualExclusion.WaitOne(waitTimeout) == true)
                {
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch
            {
                bRetVal = false;
            }
            finally
            {
                // On a timeout or exception, ReleaseMutex is attempted, and the
                // ApplicationException it throws when this thread does not own the mutex is
                // ignored, so the call returns false instead of throwing.
                if (bRetVal == false)
                {
                    if (pNewMutualExclusion != null)
                    {
                        try
                        {
                            pNewMutualExclusion.ReleaseMutex();
                        }
                        catch (ApplicationException)
                        {
                        }
                    }
                }
            }
                        
            return bRetVal;
        }

        /// <summary>
        /// ReleaseMutex must run on the thread that acquired the mutex in Lock; on any other
        /// thread, or after a failed Lock, it throws ApplicationException. A null mutex is ignored.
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
            bool pbTimeoutErrorOccurred;

            return SetupSmbusSlave0(bEnable, true, out pbTimeoutErrorOccurred);
        }

        /// <summary>
        /// Disabling clears the SMBus flag first and waits for the EC-ready flag before switching
        /// slave 0 off; enabling switches slave 0 on first and then sets the flag.
        /// pbTimeoutErrorOccurred is true only when the disable wait ran out.
        /// </summary>
        public bool SetupSmbusSlave0(bool bEnable, bool bIgnoreTimeout, out bool pbTimeoutErrorOccurred)
        {
            bool bRetVal = false;
            bool bEnableECReady = false;
            pbTimeoutErrorOccurred = false;

            if (IsSupported == false)
            {
                bRetVal = true;
                return bRetVal;
            }

            if (m_it879XSmbusNotifier == null)
            {
                bRetVal = true;
                return bRetVal;
            }
                        
            if (bEnable == false)
            {
                m_it879XSmbusNotifier.EnableSMBusFlag(bEnable);
                bEnableECReady = false;
                if (m_it879XSmbusNotifier.IsEnableECReadyFlag() == false)
                {
                    Thread.Sleep(1);
                    // The flag is checked once, then up to 25 more times with a 1 ms sleep after
                    // each miss, so the wait gives up after about 26 ms.
                    for (int zz = 0; zz < 25; zz++)
                    {
                        if (m_it879XSmbusNotifier.IsEnableECReadyFlag() == false)
                        {
                            Thread.Sleep(1);
                        }
                        else
                        {
                            bEnableECReady = true;
                            break;
                        }
                    }

                    pbTimeoutErrorOccurred = !bEnableECReady;
                    if (bEnableECReady == false)
                    {
                        // With bIgnoreTimeout, as in the one-argument overload, slave 0 is
                        // disabled even though the ready flag never appeared; the timeout is still
                        // reported.
                        if (bIgnoreTimeout == true)
                        {
                            bEnableECReady = true;
                        }
                    }
                }
                else
                {
                    bEnableECReady = true;
                }

                if (bEnableECReady == true)
                {
                    if (m_environmentControllerManager != null)
                    {
                        bRetVal = m_environmentControllerManager.EnableSmbusSlave0(bEnable);
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    // When the wait fails and timeouts are not ignored, the SMBus flag is set
                    // again so the state from before the call is restored, and false is returned.
                    m_it879XSmbusNotifier.EnableSMBusFlag(true);
                    bRetVal = false;
                }
            }
            else 
            {
                if (m_environmentControllerManager != null)
                {
                    bRetVal = m_environmentControllerManager.EnableSmbusSlave0(bEnable);
                }

                bRetVal = m_it879XSmbusNotifier.EnableSMBusFlag(bEnable);
                // The enable path returns true whatever the manager call and the flag update
                // return.
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// A notifier passed in is used; otherwise IT8XXXFinder tries to find one. Returns false
        /// when neither gives a notifier.
        /// </summary>
        private bool InitObjects(IT879XSmbusNotification oIT879XSmbusNotifier)
        {
            bool bRetVal = false;

            if (oIT879XSmbusNotifier != null)
            {
                m_it879XSmbusNotifier = oIT879XSmbusNotifier;
            }            
            else if (m_it879XSmbusNotifier == null)
            {
                IT8XXXFinder.Instance.Find(out m_it879XSmbusNotifier);
            }

            if (m_it879XSmbusNotifier == null)
            {
                return bRetVal;
            }                        
            
            bRetVal = true;
            return bRetVal;
        }
        
    }
}
