/*
 * Reads the two-byte firmware version from the embedded controller's H2RAM shared memory, and is
 * the base for the multi-curve smart fan classes. RetrieveVersion wraps the read in the sequence
 * that subclasses repeat for every access. It takes the named mutex if one is set, enables shared
 * memory, mounts MAX_EC_SPACE_BUFFER_SIZE bytes and reads, then unmounts, disables and releases in
 * a finally block. RetrieveVersion4SmartFan does the byte reads and expects the memory to be
 * mounted already.
 */
using System;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    public class ITH2RamSmartFanMultiCurveBase : ITH2RamBase
    {
        protected const int VAL_MAX_PWM = 0xFF;

        /// <summary>
        /// The mounted window is 0xFF (255) bytes, so every offset read through it must stay inside
        /// it, including the second byte of a UInt16 read.
        /// </summary>
        protected const int MAX_EC_SPACE_BUFFER_SIZE = VAL_MAX_PWM;

        /// <summary>
        /// Derived constructors store this as the H2RAM FunctionOffset, and the small offsets used
        /// by the readers are passed alongside it.
        /// </summary>
        protected const int EC_SPACE_OFFSET_BASE = 0x900;                                       // 0x900

        protected const int EC_SPACE_OFFSET_VER_MAIN = 0x00;                                    // 0x00
        protected const int EC_SPACE_OFFSET_VER_SUB = 0x01;                                     // 0x01

        /// <summary>
        /// Stays unset here; a subclass assigns it only after its firmware checks pass.
        /// </summary>
        public int MainVersion { get; protected set; }

        public int SubVersion { get; protected set; }

        /// <summary>
        /// Returns 0 for both versions on any failure: shared memory could not be enabled or
        /// mounted, a byte read failed, or an exception was thrown.
        /// </summary>
        protected virtual void RetrieveVersion(out Int32 pMainVersion, out Int32 pSubVerxion)
        {
            bool isShareMemoryMounted = false;
            bool isEnable = false;

            bool isNoCared = false;

            Mutex mutex = null;
            bool isOwn = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            try
            {
                #region Mutex Start
                // A mutex is opened only when a name is configured; without one the access runs
                // without a lock.
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) || !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(isOwn, H2RAMBaseAddressSet.MutexName, out isNoCared);

                    // isOwn is false, so the mutex is never created owned and this wait always
                    // runs, blocking until any other holder releases it.
                    if (isOwn == false)
                    {
                        mutex.WaitOne();
                    }
                }
                #endregion

                isEnable = this.EnableShareMemory(true, out isNoCared);

                if (isEnable == false)
                {
                    return;
                }

                isShareMemoryMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);

                if (isShareMemoryMounted == false)
                {
                    return;
                }

                this.RetrieveVersion4SmartFan(out pMainVersion, out pSubVerxion);
            }
            catch (Exception)
            {
                pMainVersion = 0;
                pSubVerxion = 0;
            }
            finally
            {
                // Only memory that was actually mounted is unmounted.
                if (isShareMemoryMounted == true)
                {
                    this.UnmountShareMemory();
                }

                // Runs even when enabling failed, so shared memory is left disabled on every exit
                // path.
                this.EnableShareMemory(false);

                #region Mutex Release
                if (mutex != null)
                {
                    // Pairs with the WaitOne above; Close then frees the handle.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                #endregion

            }
        }

        /// <summary>
        /// Requires shared memory to be mounted by the caller. Byte 0 is the main version and byte
        /// 1 the sub version, and the outputs stay 0 unless both reads succeed, e.g. bytes 0x00 and
        /// 0x04 give 0 and 4.
        /// </summary>
        protected void RetrieveVersion4SmartFan(out Int32 pMainVersion, out Int32 pSubVerxion)
        {
            Int32 index = 0;

            Byte msb = 0x00;
            Byte lsb = 0x00;

            bool isReadSuccess = false;

            pMainVersion = 0;
            pSubVerxion = 0;

            index = EC_SPACE_OFFSET_VER_MAIN;
            msb = this.ReadByteEx(index, out isReadSuccess);
            if (isReadSuccess == false) { return; }

            index = EC_SPACE_OFFSET_VER_SUB;
            lsb = this.ReadByteEx(index, out isReadSuccess);
            if (isReadSuccess == false) { return; }

            pMainVersion = msb;
            pSubVerxion = lsb;
        }
    }
}
