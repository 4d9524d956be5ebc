/*
 * Reads and sets bit 1 of register 0xF3 in logical device 4 of a Super I/O chip reached through an
 * index/data port pair, 0x2E/0x2F by default. Each public method opens the named system mutex from
 * MutexName4MBPnPMode and waits up to MutexTimeout4MBPnPMode for it, so callers in other processes
 * using the same name take turns. Once the mutex is owned, configuration mode is entered only if
 * TestCode on the chip ID register returns true, the logical device is selected, and the register
 * is accessed. The finally block then exits configuration mode and releases and closes the mutex.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
    using ChipModels = Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels;
    using System;
    using System.Threading;

    /// <summary>
    /// No port or mutex is held between calls; property changes take effect on the next call.
    /// </summary>
    public class EnvironmentControllerManagement : SuperIO
    {
        protected const byte CHIP_ID_REGISTER = 0x20;
        protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;

        /// <summary>
        /// Select with this number comes before every read or write of 0xF3 in both methods.
        /// </summary>
        protected const byte IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN = 0x04;

        protected const byte IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER = 0xF3;

        public EnvironmentControllerManagement() : this(0x2E, 0x2F)
        {
        }

        public EnvironmentControllerManagement(int newRegisterPort, int newValuePort)
        {
            this.RegisterPort = newRegisterPort;
            this.ValuePort = newValuePort;
            this.LDN = IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN;

            // The same name and 800 ms timeout are used by the other configuration-register
            // classes in this namespace, so all of them exclude one another.
            this.MutexName4MBPnPMode = @"MBPnPModeMutex";
            this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);
        }

        public int RegisterPort { get; set; }
        public int ValuePort { get; set; }
        public int LDN { get; private set; }
        public string MutexName4MBPnPMode { get; protected set; }
        public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }

        /// <summary>
        /// Returns true without writing when bit 1 already has the requested state. Otherwise only
        /// bit 1 changes: for register 0x03, disabling writes 0x01, and for 0x01, enabling writes
        /// 0x03. A timeout or exception returns false.
        /// </summary>
        public bool EnableSmbusSlave0(bool bEnable)
        {
            bool bResult = false;
            UInt16 targetRegisterPort = 0;
            UInt16 targetValuePort = 0;
            byte registerSmbusSlave0 = 0;
            byte newRegisterSmbusSlave0 = 0;
            bool bSmbusSlave0OriginalEnable = false;
            bool bNeedExit = false;
            bool bCreatedNew = false;
            bool bOwnsMutex = false;
            Mutex mtxMBPnPMode = null;
            bool bInitiallyOwned = false;

            try
            {
                // Convert.ToUInt16 throws for ports outside 0..65535, which the outer catch turns
                // into false; the finally block still runs.
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                // The mutex is never created owned, so this always waits. If the wait times out,
                // the method returns false without touching the chip.
                mtxMBPnPMode = new Mutex(bInitiallyOwned, this.MutexName4MBPnPMode, out bCreatedNew);
                bOwnsMutex = bInitiallyOwned && bCreatedNew;
                if (!(bInitiallyOwned && bCreatedNew))
                {
                    try
                    {
                        bOwnsMutex = mtxMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwnsMutex = true;
                    }
                }
                if (!bOwnsMutex)
                {
                    return bResult;
                }

                // bNeedExit pairs IT87Exit with IT87Enter, so the exit sequence is sent only when
                // the enter sequence was.
                if (TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, @"Chip ID"))
                {
                    IT87Enter(targetRegisterPort);
                    bNeedExit = true;
                }

                Select(targetRegisterPort, targetValuePort, IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN);
                registerSmbusSlave0 = ReadByte(targetRegisterPort, targetValuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER);

                bSmbusSlave0OriginalEnable = ((registerSmbusSlave0 & 0x02) == 0x02);

                if (bEnable == bSmbusSlave0OriginalEnable)
                {
                    bResult = true;
                    return bResult;
                }

                if (bEnable == false)
                {
                    // Turn off SMBus slave 0
                    newRegisterSmbusSlave0 = Convert.ToByte(registerSmbusSlave0 & 0xFD);
                }
                else
                {
                    // Turn on SMBus slave 0
                    newRegisterSmbusSlave0 = Convert.ToByte(registerSmbusSlave0 | 0x02);
                }

                // True is returned once WriteByte returns without throwing.
                WriteByte(targetRegisterPort, targetValuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER, newRegisterSmbusSlave0);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bNeedExit)
                {
                    IT87Exit(targetRegisterPort, targetValuePort);
                    bNeedExit = false;
                }

                if (mtxMBPnPMode != null)
                {
                    // The mutex is released only when this thread owns it; the handle is always
                    // closed.
                    if (bOwnsMutex)
                    {
                        mtxMBPnPMode.ReleaseMutex();
                    }
                    mtxMBPnPMode.Close();
                    mtxMBPnPMode = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// True only when bit 1 of 0xF3 is set; a mutex timeout or any exception also returns
        /// false, so false does not tell a disabled slave from a failed read.
        /// </summary>
        public bool IsEnableSmbusSlave0()
        {
            bool bResult = false;
            UInt16 targetRegisterPort = 0;
            UInt16 targetValuePort = 0;
            bool bNeedExit = false;

            bool bCreatedNew = false;
            bool bOwnsMutex = false;
            Mutex mtxMBPnPMode = null;
            bool bInitiallyOwned = false;

            try
            {
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mtxMBPnPMode = new Mutex(bInitiallyOwned, this.MutexName4MBPnPMode, out bCreatedNew);
                bOwnsMutex = bInitiallyOwned && bCreatedNew;
                if (!(bInitiallyOwned && bCreatedNew))
                {
                    try
                    {
                        bOwnsMutex = mtxMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwnsMutex = true;
                    }
                }
                if (!bOwnsMutex)
                {
                    return bResult;
                }

                if (TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, @"Chip ID"))
                {
                    IT87Enter(targetRegisterPort);
                    bNeedExit = true;
                }

                Select(targetRegisterPort, targetValuePort, IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN);
                bResult = ((ReadByte(targetRegisterPort, targetValuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER) & 0x02) == 0x02);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bNeedExit)
                {
                    IT87Exit(targetRegisterPort, targetValuePort);
                    bNeedExit = false;
                }

                if (mtxMBPnPMode != null)
                {
                    if (bOwnsMutex)
                    {
                        mtxMBPnPMode.ReleaseMutex();
                    }
                    mtxMBPnPMode.Close();
                    mtxMBPnPMode = null;
                }
            }

            return bResult;
        }
    }
}
