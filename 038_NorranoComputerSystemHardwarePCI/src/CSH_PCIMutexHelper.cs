/*
 * Builds named-mutex settings and acquires the mutex they describe. ToParameter packs an ownership
 * flag, a name and a timeout into a CSHPciMutexParameters. MutexWaitOne takes that object, creates
 * or opens the named mutex through CreateOrOpenExistingMutex, and waits on it. When it returns
 * true with a non-null mutex, the calling thread holds it and must release and close it.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI
{
    internal class CSHPciMutexHelper
    {
        /// <summary>
        /// Always builds a new parameters object, replacing whatever the out argument held; the
        /// timeout is later handed to WaitOne, so -1 waits without limit.
        /// </summary>
        public static void ToParameter(bool initiallyOwned,
                    string resourceMutexName,
                    int millisecondsTimeout,
                    out CSHPciMutexParameters mutexParameters)
        {
            mutexParameters = new CSHPciMutexParameters();
            mutexParameters.InitiallyOwned = initiallyOwned;
            mutexParameters.Name = resourceMutexName;
            mutexParameters.TimeoutToWait = millisecondsTimeout;
        }

        /// <summary>
        /// Returns true when the wait succeeds or no name is set (then ownMutex is null). It
        /// returns false on InvalidOperationException, when the mutex cannot be created or
        /// opened, or when the wait times out (then ownMutex is null).
        /// </summary>
        public static bool MutexWaitOne(CSHPciMutexParameters mutexParameter,
                        out System.Threading.Mutex ownMutex)
        {
            bool retFlag = true;

            ownMutex = null;

            if ((string.IsNullOrEmpty(mutexParameter.Name)) ||
                (string.IsNullOrWhiteSpace(mutexParameter.Name)))
            {
                return retFlag;
            }

            try
            {
                ownMutex = CreateOrOpenExistingMutex(mutexParameter.InitiallyOwned, mutexParameter.Name);
                if (ownMutex == null)
                {
                    return false;
                }

                // A Mutex is reentrant, so this wait succeeds at once when the thread already owns
                // it, including ownership gained on creation through InitiallyOwned.
                if (!ownMutex.WaitOne(mutexParameter.TimeoutToWait, false))
                {
                    // Timed out: not owned, so no mutex is handed back for the caller to release.
                    ownMutex.Close();
                    ownMutex = null;
                    retFlag = false;
                }
            }
            catch (System.Threading.AbandonedMutexException)
            {
                retFlag = true;
            }
            catch (InvalidOperationException)
            {
                retFlag = false;
            }
            return retFlag;
        }

        /// <summary>
        /// Tries to create the named mutex first; if the name already exists the constructor opens
        /// it and initiallyOwned grants no ownership. Only UnauthorizedAccessException leads to
        /// OpenExisting, and null comes back when that also fails; other constructor exceptions
        /// reach the caller.
        /// </summary>
        public static System.Threading.Mutex CreateOrOpenExistingMutex(bool initiallyOwned,
            string name)
        {
            System.Threading.Mutex mutex = null;

            try
            {
                mutex = new System.Threading.Mutex(initiallyOwned, name);
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    mutex = System.Threading.Mutex.OpenExisting(name);
                }
                catch (Exception)
                {
                }
            }

            return mutex;
        }
    }


    /// <summary>
    /// Settings for one named-mutex wait; a default instance has no name, so MutexWaitOne returns
    /// true for it without locking anything.
    /// </summary>
    public class CSHPciMutexParameters : IEquatable<CSHPciMutexParameters>, ICloneable
    {
        public CSHPciMutexParameters()
        {
            InitiallyOwned = true;
            Name = null;
            TimeoutToWait = -1;
        }

        public object Clone()
        {
            CSHPciMutexParameters retMutexParameters = new CSHPciMutexParameters();

            retMutexParameters.InitiallyOwned = InitiallyOwned;
            retMutexParameters.Name = Name;
            retMutexParameters.TimeoutToWait = TimeoutToWait;

            return retMutexParameters;
        }

        public bool Equals(CSHPciMutexParameters other)
        {
            bool retFlag = false;
            StringComparison compareMethod = StringComparison.InvariantCulture;

            if (InitiallyOwned != other.InitiallyOwned)
            {
                return retFlag;
            }

            if (TimeoutToWait != other.TimeoutToWait)
            {
                return retFlag;
            }

            // Names compare by invariant-culture rules, not ordinally; string.Compare treats two
            // nulls as equal.
            if (string.Compare(Name, other.Name, compareMethod) != 0)
            {
                return retFlag;
            }

            retFlag = true;

            return retFlag;
        }

        public bool InitiallyOwned
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int TimeoutToWait
        {
            get;
            set;
        }

    }

}
