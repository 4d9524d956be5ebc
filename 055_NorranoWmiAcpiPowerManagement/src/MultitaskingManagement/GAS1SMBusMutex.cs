using System;
using System.Threading;

namespace Norrano.MultitaskingManagement.GlobalNamedLowLevelLocking
{
    /// <summary>
    /// The system-wide SMBus lock the power regulators hold while the firmware reaches devices on
    /// the SMBus: the global named mutex other hardware tools share for that bus.
    /// IsAcquired tells that the named mutex is open (so Wait can be called), Wait takes
    /// ownership within a timeout, Release gives back what this thread took.
    /// </summary>
    public class GAS1SMBusMutex
    {
        private const string TXT_MUTEX_NAME = @"Global\Access_SMBUS.HTP.Method";

        private static GAS1SMBusMutex m_instance = null;
        private static readonly object syncRoot = new object();

        private readonly object m_openLock = new object();
        private Mutex m_mutex = null;

        [ThreadStatic]
        private static int m_ownedCount;

        public GAS1SMBusMutex()
        {
            bool bCreatedNew = false;

            try
            {
                Open(out bCreatedNew);
            }
            catch
            {
                // Stays not acquired; callers then skip the bus.
            }
        }

        public static GAS1SMBusMutex Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new GAS1SMBusMutex();
                        }
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// The named mutex is open in this process.
        /// </summary>
        public bool IsAcquired
        {
            get { return m_mutex != null; }
        }

        /// <summary>
        /// Opens the global mutex, creating it when no process has; pbCreatedNew tells which.
        /// </summary>
        public void Open(out bool pbCreatedNew)
        {
            pbCreatedNew = false;

            lock (m_openLock)
            {
                if (m_mutex != null)
                {
                    return;
                }

                m_mutex = new Mutex(false, TXT_MUTEX_NAME, out pbCreatedNew);
            }
        }

        /// <summary>
        /// Waits up to millisecondsTimeout (Timeout.Infinite: no limit) to own the bus.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            bool bOwned = false;

            if (m_mutex == null)
            {
                return bOwned;
            }

            try
            {
                bOwned = m_mutex.WaitOne(millisecondsTimeout);
            }
            catch (AbandonedMutexException)
            {
                // The last owner ended without releasing: the bus is ours now.
                bOwned = true;
            }

            if (bOwned)
            {
                m_ownedCount += 1;
            }

            return bOwned;
        }

        /// <summary>
        /// Gives back one ownership taken by Wait on this thread; does nothing when none is held.
        /// </summary>
        public void Release()
        {
            if (m_mutex == null || m_ownedCount <= 0)
            {
                return;
            }

            m_ownedCount -= 1;
            m_mutex.ReleaseMutex();
        }
    }
}
