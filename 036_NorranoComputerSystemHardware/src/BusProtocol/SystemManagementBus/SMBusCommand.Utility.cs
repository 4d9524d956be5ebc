/*
 * Polls and resets the SMBus host status register (HSTS at IoPort) for the transfer methods of
 * SMBusCommand. Each check reads HSTS in a bounded loop, usually sleeping 1 ms per retry, and maps
 * its bits to an SMBusStatus: 0x01 busy, 0x02 completion interrupt, 0x04 device error, 0x08 bus
 * error, 0x10 failed, 0x40 in use, 0x80 byte done. Status is cleared by writing the bits it has
 * just read back to HSTS, optionally keeping 0x40, and a stuck transaction is ended by setting bit
 * 0x02 of HCTL. Most of these methods catch exceptions from the port calls and return a status or
 * false.
 */
using System;
using System.Threading;
using Norrano.NativeFunctions;

namespace Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus
{
    public partial class SMBusCommand
    {
        #region Protected or Private Methods

        /// <summary>
        /// Adds a 25 ms pause only for slave address 0xD0; every other address returns at once.
        /// Transfers call it after the busy checks and before writing the slave address.
        /// </summary>
        protected void Delay4SlaveDeviceIdleTime(uint deviceSlaveAddress)
        {
            if (deviceSlaveAddress == 0xD0)
            {
                Thread.Sleep(25);
            }
        }

        /// <summary>
        /// Polls up to 200 times. If the controller is still busy, the transaction is killed, the
        /// status is cleared except the in-use bit, and HSTS is polled once more. An error result
        /// skips the kill but still gets the clear and the single re-check, so a cleared bus error
        /// can end as Ready.
        /// </summary>
        protected SMBusStatus CheckStatus4HostBusy()
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int maxRetryCount = 0;
            int actualNumberOfRetryOperation = 0;


            maxRetryCount = VAL_RETRY_MAX_HOSTBUSY_COUNT;
            result = CheckStatus4HostBusyWithNoKill(maxRetryCount, out actualNumberOfRetryOperation);
            if (result == SMBusStatus.Ready)
            {
                return result;
            }
            if (result == SMBusStatus.HostBusy)
            {
                HctlSetKillCurrentHostTransaction(result);
            }

            // If writing the clear fails, the first poll's result is returned without a re-check.
            if (ClearHostStatusRegister(true) == false)
            {
                return result;
            }

            maxRetryCount = 1;
            result = CheckStatus4HostBusyWithNoKill(maxRetryCount, out actualNumberOfRetryOperation);
            return result;
        }

        protected SMBusStatus CheckStatus4HostBusyWithNoKill(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int maxRetryOperation = maxRetryCount;
            int realNumberOfRetryOperation = 0;
            byte hostStatusValue = 0;

            pActualNumberOfRetryOperation = 0;

            try
            {
                // Error bits are cleared and polling goes on without sleeping, so the result is
                // the last state seen; for example, a bus error followed by a clean status gives
                // Ready after two reads. The out count is the number of finished iterations: 0 if
                // the first read is ready, maxRetryCount if polling ran out. A maxRetryCount of 0
                // skips polling and returns HostBusy.
                for (realNumberOfRetryOperation = 0; realNumberOfRetryOperation < maxRetryOperation; realNumberOfRetryOperation++)
                {
                    hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
                    if ((hostStatusValue & 0x01) == 0x01)
                    {
                        result = SMBusStatus.HostBusy;
                        Thread.Sleep(1);
                    }
                    else if ((hostStatusValue & 0x08) == 0x08)
                    {
                        // Clearing with the value just read writes back exactly the bits seen,
                        // minus 0x40.
                        ClearHostStatusRegister(true, hostStatusValue);
                        result = SMBusStatus.BusError;
                    }
                    else if ((hostStatusValue & 0x04) == 0x04)
                    {
                        ClearHostStatusRegister(true, hostStatusValue);
                        result = SMBusStatus.DeviceError;
                    }
                    else
                    {
                        result = SMBusStatus.Ready;
                        break;
                    }
                }
            }
            catch
            {
                result = SMBusStatus.YccApiError;
            }
            finally
            {
                pActualNumberOfRetryOperation = realNumberOfRetryOperation;
            }

            return result;
        }

        /// <summary>
        /// Same poll without kill or sleep, but error bits take precedence over busy, so a status
        /// of 0x09 yields BusError here and HostBusy in CheckStatus4HostBusyWithNoKill.
        /// </summary>
        protected SMBusStatus CheckStatus4HostBusyOrg()
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int maxRetryCount = VAL_RETRY_MAX_HOSTBUSY_COUNT;
            byte hostStatusValue = 0;

            try
            {
                for (int index = 0; index < maxRetryCount; index++)
                {
                    hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
                    if (index == VAL_RETRY_INDEX_HOSTBUSY_CLEAR_STATUS)
                    {
                        NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HSTS, hostStatusValue);
                    }
                    else if ((hostStatusValue & 0x08) == 0x08)
                    {
                        result = SMBusStatus.BusError;
                    }
                    else if ((hostStatusValue & 0x04) == 0x04)
                    {
                        result = SMBusStatus.DeviceError;
                    }
                    else if ((hostStatusValue & 0x01) == 0x01)
                    {
                        result = SMBusStatus.HostBusy;
                    }
                    else
                    {
                        result = SMBusStatus.Ready;
                        break;
                    }
                }
            }
            catch
            {
                result = SMBusStatus.YccApiError;
            }
            return result;
        }

        /// <summary>
        /// Any non-Ready result requests a kill unless bSkipSetKill is set;
        /// HctlSetKillCurrentHostTransaction acts only on HostBusy or InterruptNotFinish, so error
        /// results return without touching HCTL.
        /// </summary>
        protected SMBusStatus CheckStatus4SMBusInterruptCompletion(int maxRetryCount, bool bSkipSetKill = false)
        {
            SMBusStatus result = SMBusStatus.InterruptNotFinish;
            int actualRetryOperation = 0;

            result = CheckStatus4SMBusInterruptCompletion(maxRetryCount, out actualRetryOperation);
            if (result == SMBusStatus.Ready)
            {
                return result;
            }

            if (bSkipSetKill)
            {
                return result;
            }

            HctlSetKillCurrentHostTransaction(result);
            return result;
        }

        protected SMBusStatus CheckStatus4SMBusInterruptCompletion(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            SMBusStatus result = SMBusStatus.InterruptNotFinish;
            int maxRetryOperation = maxRetryCount;
            byte hostStatusValue = 0;

            pActualNumberOfRetryOperation = 0;

            try
            {
                // Bits are checked in the order device error, bus error, failed, then interrupt,
                // so 0x06 yields DeviceError even though the completion bit is set. Only a status
                // with none of these bits sleeps and retries. With 200 retries and no completion,
                // the result stays InterruptNotFinish and the out count is 199, the last index,
                // after about 200 ms.
                for (int index = 0; index < maxRetryOperation; index++)
                {
                    pActualNumberOfRetryOperation = index;
                    hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
                    if ((hostStatusValue & 0x04) == 0x04)
                    {
                        result = SMBusStatus.DeviceError;
                        break;
                    }
                    if ((hostStatusValue & 0x08) == 0x08)
                    {
                        result = SMBusStatus.BusError;
                        break;
                    }
                    if ((hostStatusValue & 0x10) == 0x10)
                    {
                        result = SMBusStatus.Failed;
                        break;
                    }
                    if ((hostStatusValue & 0x02) == 0x02)    //Interrupt
                    {
                        result = SMBusStatus.Ready;
                        break;
                    }

                    Thread.Sleep(1);
                }
            }
            catch
            {
                result = SMBusStatus.YccApiError;
            }

            return result;
        }

        protected SMBusStatus CheckStatus4InUse(int maxRetryCount)
        {
            SMBusStatus result = SMBusStatus.InUse;
            int index = 0;
            int realMaxRetryCount = 0;
            int realMaxRetryOperation = 0;

            // A non-positive count still gives one round. Each round polls up to 400 times at 1
            // ms, so the default 5 rounds wait about 2 s for 0x40 to drop. If it never does, HSTS
            // is cleared in full, including 0x40, and polled once more.
            realMaxRetryCount = (maxRetryCount > 0) ? maxRetryCount : 1;
            for (index = 0; index < realMaxRetryCount; index++)
            {
                realMaxRetryOperation = VAL_RETRY_MAX_INUSE_CCOUNT;
                result = CheckStatus4InUseWithDetailCheck(realMaxRetryOperation);
                if (result != SMBusStatus.InUse)
                {
                    break;
                }
            }
            if (result == SMBusStatus.InUse)
            {
                ClearHostStatusRegister();

                realMaxRetryOperation = 1;
                result = CheckStatus4InUseWithDetailCheck(realMaxRetryOperation);
            }
            return result;
        }

        protected SMBusStatus CheckStatus4InUseWithDetailCheck(int maxRetryCount)
        {
            SMBusStatus result = SMBusStatus.InUse;
            int realMaxRetryOperation = maxRetryCount;
            try
            {
                for (int index = 0; index < realMaxRetryOperation; index++)
                {
                    if ((NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS) & 0x40) == 0x40)
                    {
                        Thread.Sleep(1);
                    }
                    else
                    {
                        result = SMBusStatus.Ready;
                        break;
                    }
                }
            }
            catch
            {
                // An exception reports InUse, which makes the transfer methods skip their deep
                // clear.
                result = SMBusStatus.InUse;
            }
            return result;
        }

        protected SMBusStatus CheckStatus4ByteDoneSts(int maxRetryCount)
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int actualRetryCount = 0;

            result = CheckStatus4ByteDoneSts(maxRetryCount, out actualRetryCount);
            return result;
        }

        /// <summary>
        /// Uses the same precedence as the interrupt check but waits for the byte-done bit 0x80;
        /// the out count is the number of finished iterations, so exhausting 200 retries reports
        /// 200.
        /// </summary>
        protected SMBusStatus CheckStatus4ByteDoneSts(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int maxRetryOperation = maxRetryCount;
            int realNumberOfRetryOperation = 0;
            byte hostStatusValue = 0;

            pActualNumberOfRetryOperation = 0;

            try
            {
                for (realNumberOfRetryOperation = 0; realNumberOfRetryOperation < maxRetryOperation; realNumberOfRetryOperation++)
                {
                    hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
                    if ((hostStatusValue & 0x08) == 0x08)
                    {
                        result = SMBusStatus.BusError;
                        break;
                    }
                    if ((hostStatusValue & 0x04) == 0x04)
                    {
                        result = SMBusStatus.DeviceError;
                        break;
                    }
                    if ((hostStatusValue & 0x10) == 0x10)
                    {
                        result = SMBusStatus.Failed;
                        break;
                    }
                    if ((hostStatusValue & 0x80) == 0x80)    //Byte done
                    {
                        result = SMBusStatus.Ready;
                        break;
                    }

                    Thread.Sleep(1);
                }
            }
            catch
            {
                result = SMBusStatus.YccApiError;
            }
            finally
            {
                pActualNumberOfRetryOperation = realNumberOfRetryOperation;
            }

            return result;
        }

        /// <summary>
        /// Clears every set bit, including 0x40.
        /// </summary>
        protected bool ClearHostStatusRegister()
        {
            byte hostStatusValue = 0;
            hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
            return ClearHostStatusRegister(false, hostStatusValue);
        }

        /// <summary>
        /// Reads HSTS itself; an exception from this read reaches the caller.
        /// </summary>
        protected bool ClearHostStatusRegister(bool bIgnoreInUseStatusBit)
        {
            byte hostStatusValue = 0;
            hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
            return ClearHostStatusRegister(bIgnoreInUseStatusBit, hostStatusValue);
        }

        protected bool ClearHostStatusRegister(bool bIgnoreInUseStatusBit, byte sourceHostStatusValue)
        {
            bool result = false;
            byte currentValue = 0;
            byte newValue = 0;

            try
            {
                // A zero source leaves newValue at 0, so 0 is written. With bIgnoreInUseStatusBit,
                // 0x42 becomes 0x02; without it, 0x42 is written back unchanged.
                if (sourceHostStatusValue > 0)
                {
                    currentValue = sourceHostStatusValue;
                    if (bIgnoreInUseStatusBit)
                    {
                        newValue = (byte)(currentValue & 0xBF);     //Remove the 0x40 InUse status bit in order to avoid clearing it
                    }
                    else
                    {
                        newValue = currentValue;
                    }
                }
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HSTS, newValue);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        protected bool DeepClearHostStatusRegister(int maxRetryCount)
        {
            SMBusStatus result = SMBusStatus.HostBusy;
            int realMaxRetryOperation = 0;
            byte hostStatusValue = 0;

            realMaxRetryOperation = (maxRetryCount > 0) ? maxRetryCount : 1;
            // Each pass clears the status (keeping 0x40) and then reads it again. Any error bit
            // counts as a failed pass and retries, while the busy and in-use bits are not checked.
            // The result is true only if some pass sees none of 0x04, 0x08 or 0x10.
            for (int index = 0; index < realMaxRetryOperation; index++)
            {
                ClearHostStatusRegister(true);
                hostStatusValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HSTS);
                if ((hostStatusValue & 0x04) == 0x04)
                {
                    result = SMBusStatus.DeviceError;
                    continue;
                }
                if ((hostStatusValue & 0x08) == 0x08)
                {
                    result = SMBusStatus.BusError;
                    continue;
                }
                if ((hostStatusValue & 0x10) == 0x10)
                {
                    result = SMBusStatus.Failed;
                    continue;
                }
                result = SMBusStatus.Ready;
                break;
            }
            // A final full clear runs whatever the loop found, so 0x40 is written back too when it
            // is set.
            ClearHostStatusRegister();
            return result == SMBusStatus.Ready;
        }

        protected bool HctlSetKillCurrentHostTransaction(SMBusStatus newSMBusStatus)
        {
            bool result = false;
            byte currentValue = 0;
            bool bNeedSetKill = false;

            // Other statuses return true without touching HCTL; for these two, 0x02 is ORed into
            // HCTL, keeping its other bits, and the method then waits 1 ms.
            if (newSMBusStatus == SMBusStatus.HostBusy || newSMBusStatus == SMBusStatus.InterruptNotFinish)
            {
                bNeedSetKill = true;
            }

            if (bNeedSetKill == false)
            {
                result = true;
                return result;
            }

            try
            {
                currentValue = (byte)(NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HCTL) | 0x0002);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, currentValue);
                Thread.Sleep(1);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        protected bool AuxcEnable32ByteBuffer(bool bEnable32ByteBuffer)
        {
            bool result = false;
            byte currentValue = 0;
            byte newValue = 0;
            try
            {
                // Sets or clears bit 0x02 of AUXC and keeps the rest: 0x00 becomes 0x02 when
                // enabling, and 0x03 becomes 0x01 when disabling. Block transfers enable it before
                // starting and disable it in their finally.
                uint auxcAddress = IoPort + SMBUS_OFFSET_AUXC;
                currentValue = NativeYccMethods.gb_inp(auxcAddress);
                if (bEnable32ByteBuffer)
                {
                    newValue = (byte)(currentValue | 0x02);
                }
                else
                {
                    newValue = (byte)(currentValue & 0xFD);
                }
                NativeYccMethods.gb_outp(auxcAddress, newValue);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        #endregion End of Protected or Private Methods
    }

}
