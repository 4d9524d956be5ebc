using System;
using System.Threading;
using Norrano.Win32.YCC;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Mailbox
{
    /// <summary>
    /// Serializes use of the processor tuning register between processes through a named global
    /// mutex.
    /// </summary>
    internal class IntelOverclockingMailbox
    {
        /// <summary>
        /// OVERCLOCKING_MAILBOX 
        /// </summary>
        private const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x150;
        private Mutex m_resourceMutex = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelOverclockingMailbox"/> class.
        /// </summary>
        public IntelOverclockingMailbox()
        {
            m_resourceMutex = null;
            // Item 1/3: Global\\Access_Intel_OC_Mailbox”, “Global\\Access_Intel_ME_HAP_Mode”, “Global\\Access_Intel_ME_MBP_Region.
            this.MutexName = "Global\\Access_Intel_OC_Mailbox";
        }

        /// <summary>
        /// Gets a value indicating whether this instance is lock.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is lock; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsLock
        {
            get
            {
                Boolean bCreated = false;
                Boolean bRet = false;

                if (String.IsNullOrEmpty(MutexName) || String.IsNullOrWhiteSpace(MutexName))
                {
                    return bRet;
                }

                // This opens or creates a handle just to see if the name exists; the handle is
                // never disposed, so while this object lives the name stays present and later
                // checks report locked.
                Mutex procMutex = new Mutex(false, MutexName, out bCreated);
                // A false bCreated means some handle to the name was already open, which counts as
                // locked even when no process owns the mutex.
                if (!bCreated)
                {
                    // True means the calling thread is the first to create this instance for owner; otherwise, false.
                    bRet = true; // Lock
                }
                return bRet;
            }
        }

        /// <summary>
        /// Gets the name of the mutex.
        /// </summary>
        /// <value>
        /// The name of the mutex.
        /// </value>
        public String MutexName { get; protected set; }

        /// <summary>
        /// Locks this instance.
        /// </summary>
        /// <returns></returns>
        public Boolean Lock(Boolean bWaitIndefinitely)
        {
            try
            {
                // The flag is ignored, and the wait is always limited to 2 seconds.
                return this.Lock(TimeSpan.FromSeconds(2));
            } 
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Locks this instance.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        /// <returns></returns>
        public Boolean Lock(TimeSpan timeout)
        {
            Boolean bRet = false;

            // Returns false while this instance already holds the mutex, so a second Lock without
            // an Unlock never succeeds and never waits again.
            if (m_resourceMutex != null)
            {
                return bRet;
            }

            try
            {
                // This can return null after an access error, and the resulting
                // NullReferenceException is caught below and reported as not locked.
                m_resourceMutex = this.CreateOrOpenExistingMutex(false, MutexName);
                if (m_resourceMutex.WaitOne(timeout))
                {
                    // Request ownership of a mutex.
                    bRet = true; // Lock
                }
                else
                {
                    // Clearing the field on timeout lets a later Lock try again instead of being
                    // refused by the null check.
                    m_resourceMutex = null;
                }
            }
            catch
            {
                bRet = false;  // Not Lock
            }

            return bRet;
        }

        /// <summary>
        /// Unlocks this instance.
        /// </summary>
        public void Unlock()
        {
            if (m_resourceMutex == null)
            {
                return;
            }

            try
            {
                // ReleaseMutex throws when the calling thread does not own the mutex, so Unlock
                // must run on the thread that locked it; on throw the field keeps its value and
                // later Lock calls keep failing.
                m_resourceMutex.ReleaseMutex();
                m_resourceMutex = null;
            }
            catch (Exception)
            {
                // No handling.
            }
        }

        /// <summary>
        /// Writes the specified command token.
        /// </summary>
        /// <param name="commandToken">The command token.</param>
        /// <returns></returns>
        public Boolean Write(UInt64 commandToken)
        {
            Boolean bRet = false;

            try
            {
                // Write and Read do not take the lock themselves, so callers must hold Lock around
                // a command and its result.
                NativeYccMethodWrapper.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref commandToken);
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Reads the specified p current result value.
        /// </summary>
        /// <param name="pCurrentResultValue">The p current result value.</param>
        /// <returns></returns>
        public Boolean Read(out UInt64 pCurrentResultValue)
        {
            Boolean bRet = false;

            pCurrentResultValue = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out pCurrentResultValue);
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Creates the or open existing mutex.
        /// </summary>
        /// <param name="initiallyOwned">if set to <c>true</c> [initially owned].</param>
        /// <param name="name">The name.</param>
        /// <returns>A new instance of <see cref="Mutex"/>.</returns>
        private Mutex CreateOrOpenExistingMutex(Boolean initiallyOwned, String name)
        {
            Mutex mutex = null;
            try
            {
                // Creating with the name opens the existing mutex when another process made it
                // first.
                mutex = new Mutex(initiallyOwned, name);
            }
            catch (UnauthorizedAccessException)
            {

                try
                {
                    // Opening is tried when the create call is refused for access rights; if that
                    // fails as well, null is returned.
                    mutex = Mutex.OpenExisting(name);
                }
                catch (Exception)
                {
                    // No handling.
                }
            }

            return mutex;
        }
    }
}
