using System;
using System.Threading;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    /// <summary>
    /// Only static helpers are used. The public constructor creates no state.
    /// </summary>
    internal class CSHBiosMutexHelper {
        
        #region default construction

        public CSHBiosMutexHelper() { }
        #endregion

        #region public functions

        /// <summary>
        /// Custom parameter values into enum data
        /// </summary>
        /// <param name="initiallyOwned"></param>
        /// <param name="resourceMutexName"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <param name="mutexParameters"></param>
        public static void ToParameter(bool initiallyOwned, string resourceMutexName, int millisecondsTimeout, out CSHBiosMutexParameters mutexParameters) {
            mutexParameters = new CSHBiosMutexParameters() { InitiallyOwned = initiallyOwned, Name = resourceMutexName, TimeoutToWait = millisecondsTimeout };
        }
        /// <summary>
        /// Blocks the current thread until a mutex or until a specified time elapses.
        /// </summary>
        /// <param name="mutexParameter">A CSHBiosMutexParameters parameter.</param>
        /// <param name="ownMutex"></param>
        /// <returns></returns>
        public static bool MutexWaitOne(CSHBiosMutexParameters mutexParameter, out Mutex ownMutex) {
            // Starts as true, so an empty or whitespace name counts as acquired and ownMutex stays
            // null. Callers must check for null before they release it.
            bool result = true;
            bool createdNew = false;

            ownMutex = null;

            // IsNullOrWhiteSpace already covers the null and empty cases.
            if (string.IsNullOrEmpty(mutexParameter.Name) || string.IsNullOrWhiteSpace(mutexParameter.Name)) {
                return result;
            }

            try {
                // The name is shared across processes, so a second caller with the same name opens
                // the existing mutex, and createdNew comes back false.
                ownMutex = new Mutex(mutexParameter.InitiallyOwned, mutexParameter.Name, out createdNew);
                //it becomes true immediately if InitiallyOwned is true and createdNew is true, otherwise using WaitOne(int) to make it true
                if (!(mutexParameter.InitiallyOwned && createdNew)) {
                    // Ownership is already granted only when we asked for it and the mutex was
                    // newly created. In every other case we must wait. A false result here means
                    // the timeout ran out.
                    result = ownMutex.WaitOne(mutexParameter.TimeoutToWait, false);
                }
            } catch (AbandonedMutexException) {
                // The previous owner exited without releasing the mutex. The wait still grants
                // ownership to this thread, so it counts as success.
                result = true;
            } catch (InvalidOperationException) {
                // ownMutex may already be assigned here. Callers must not release it when the
                // result is false.
                result = false;
            }

            return result;
        }
        #endregion
    }
}
