/*
 * Performs one overclocking-mailbox exchange under a named global mutex. It takes the lock, writes
 * the 64-bit command to MSR_OVERCLOCKING_MAILBOX, reads the same register back as the result, and
 * releases the lock. OverclockingMailbox uses the same mutex name, so both classes serialise on
 * one lock across processes.
 */
using System;
using System.Threading;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Mailbox
{
    internal class IntelOverclockMainboxAssistant
    {
        public const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x0000_0150;

        /// <summary>
        /// Returns false when the mutex is not obtained or an MSR call throws. The read follows the
        /// write immediately with no delay in between.
        /// </summary>
        public static bool Execute(UInt64 commandParameter, 
            out UInt64 commandResult)
        {
            bool bExecuted = false;

            Mutex ownMutex = null;

            commandResult = 0;

            try
            {
                if (false == WaitBusMutex("Global\\Access_Intel_OC_Mailbox", 100, out ownMutex))
                    return bExecuted;

                NativeYccMethodWrapper.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref commandParameter);

                NativeYccMethodWrapper.ReadMSR(MSR_OVERCLOCKING_MAILBOX,
                    out commandResult);

                bExecuted = true;
            }
            catch (Exception)
            {
                bExecuted = false;
            }
            finally
            {
                // Releasing in finally frees the lock for other processes even when an MSR call
                // throws.
                if (null != ownMutex)
                {
                    ownMutex.ReleaseMutex();
                    ownMutex.Close();
                    ownMutex = null;
                }
            }

            return bExecuted;
        }

        public static bool WaitBusMutex(int millisecondsTimeout, out Mutex ownMutex)
        {
            return WaitBusMutex("Global\\Access_Intel_OC_Mailbox", 100, out ownMutex);
        }

        /// <summary>
        /// Waits with WaitOne and no time limit. A blank name returns true without locking. An
        /// abandoned mutex also returns true, and in that case the calling thread now owns it.
        /// InvalidOperationException returns false.
        /// </summary>
        public static bool WaitBusMutex(String mutexName, int millisecondsTimeout, out Mutex ownMutex)
        {
            bool isReceived = true;
            ownMutex = null;

            if (String.IsNullOrEmpty(mutexName) ||
                String.IsNullOrWhiteSpace(mutexName))
                return isReceived;

            try
            {
                ownMutex = CreateOrOpenExistingMutex(false, mutexName);
                ownMutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                isReceived = true;
            }
            catch (InvalidOperationException)
            {
                isReceived = false;
            }

            return isReceived;
        }

        /// <summary>
        /// Constructing by name opens the mutex if another process already created it. When access
        /// is denied it tries OpenExisting, and it returns null if that also fails.
        /// </summary>
        private static Mutex CreateOrOpenExistingMutex(bool initiallyOwned, String name)
        {
            Mutex createdMutex = null;
            try
            {
                createdMutex = new Mutex(initiallyOwned, name);
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    createdMutex = Mutex.OpenExisting(name);
                }
                catch (Exception)
                { }
            }

            return createdMutex;
        }
    }
}
