using System;
using Norrano.Win32;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Utilities;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    /// <summary>
    /// Every public operation takes a named mutex, so it is serialised with any other process that
    /// opens the same name.
    /// </summary>
    public class IntelISABridge : ISABridgeBase
    {
        public IntelISABridge()
            : base()
        {
            // These fields are set on the DeviceAddress instance created by the base class, so the
            // base must create it before this constructor runs.
            DeviceAddress.BusNumber = 0x00;
            DeviceAddress.DeviceNumber = 0x1F;
            DeviceAddress.FunctionNumber = 0x00;

            // Change the default mutex name
            MutexName = "ISABridge";

            // Change the default timeout
            Timeout = TimeSpan.FromMilliseconds(1);
        }

        /// <summary>
        /// Get memory address -> LPC
        /// </summary>
        public override void GetMemoryAddress4LowPinCount(out uint pGenericMemoryRange)
        {
            uint targetRegister = 0x00;
            uint retRegister = 0x00;
            bool bCreateMutexSuccess = false;
            System.Threading.Mutex objWriteConfigurationMutex = null;
            bool bInitialOwner = false;

            // The range is zero on every early exit, and also when an exception is thrown.
            pGenericMemoryRange = 0;
            try
            {
                objWriteConfigurationMutex = new System.Threading.Mutex(bInitialOwner, MutexName, out bCreateMutexSuccess);
                // With bInitialOwner false, this condition is always true, so WaitOne is always
                // called before any register access.
                if (!(bInitialOwner & bCreateMutexSuccess))
                {
                    objWriteConfigurationMutex.WaitOne();
                }

                targetRegister = 0x98; //LPC Generic Memory Range

                // Register check
                retRegister = PCIConfigurationSpaceAccess.ReadUInt32(DeviceAddress, targetRegister);
                // A zero register is reported as range 0, with no masking applied.
                if (retRegister == 0)
                    return;

                //only get bit 31 ~ bit 16 for 64KB contiguous memory block
                pGenericMemoryRange = retRegister & 0xFFFF0000;
                return;
            }
            catch
            {
                pGenericMemoryRange = 0;
                return;
            }
            finally
            {
                // ReleaseMutex is only valid after WaitOne has returned. If the Mutex constructor
                // threw, the field is null and this block is skipped.
                if (objWriteConfigurationMutex != null)
                {
                    objWriteConfigurationMutex.ReleaseMutex();
                    objWriteConfigurationMutex.Close();
                    objWriteConfigurationMutex = null;
                }
            }
        }

        /// <summary>
        /// Enable/Disable share memory
        /// In the chipset C610, there are two ways -> Decode Range and BIOS enable decode
        ///  - bit 00 -> Decode Range
        ///  - bit 00 -> BIOS enable decode
        /// </summary>
        public override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            bool bRet = false;
            uint lpcBiosDecodeEnable = 0;
            uint lpcMemoryRange = 0;
            uint newValue4LpcBiosDecodeEnable = 0;
            uint newValue4LpcMemoryRange = 0;
            bool bLooseCondition = false;
            bool bCreateMutexSuccess = false;
            System.Threading.Mutex objWriteConfigurationMutex = null;
            bool bInitialOwner = false;

            pPreviousEnableStatus = false;
            try
            {
                objWriteConfigurationMutex = new System.Threading.Mutex(bInitialOwner, MutexName, out bCreateMutexSuccess);
                if (!(bInitialOwner & bCreateMutexSuccess))
                {
                    objWriteConfigurationMutex.WaitOne();
                }

                // Loose condition when disabling, tight condition when enabling
                bLooseCondition = !bEnable;

                // Retrieve register value
                RetrieveRegisterValue4ShareMemory(out lpcBiosDecodeEnable, out lpcMemoryRange);

                // Check enable share memory
                pPreviousEnableStatus = CheckEnableShareMemory(lpcBiosDecodeEnable, lpcMemoryRange, bLooseCondition);

                // Not need do anything
                if (bEnable == pPreviousEnableStatus)
                {
                    bRet = true;
                    return bRet;
                }

                // Modify bit setting
                if (bEnable)
                {
                    // Enable clears bit 0 of D8h and sets bit 0 of 98h. Disable does the reverse.
                    // Both registers are always written together.
                    newValue4LpcBiosDecodeEnable = BitWiseHelper.ZeroBit(lpcBiosDecodeEnable, 0);
                    newValue4LpcMemoryRange = BitWiseHelper.BitSet(lpcMemoryRange, 0);
                }
                else
                {
                    newValue4LpcBiosDecodeEnable = BitWiseHelper.BitSet(lpcBiosDecodeEnable, 0);
                    newValue4LpcMemoryRange = BitWiseHelper.ZeroBit(lpcMemoryRange, 0);
                }

                // Write the register
                UpdateRegisterValue4ShareMemory(newValue4LpcBiosDecodeEnable, newValue4LpcMemoryRange);
                // This pause lets the new decode take effect before the mutex is released. The
                // constructor sets it to 1 ms.
                System.Threading.Thread.Sleep(Timeout);

                // Done
                bRet = true;
                return bRet;

            }
            catch
            {
                // Any exception during the read or write is reported as false.
                // pPreviousEnableStatus keeps whatever value it had reached by then.
                bRet = false;
                return bRet;
            }
            finally
            {
                if (objWriteConfigurationMutex != null)
                {
                    objWriteConfigurationMutex.ReleaseMutex();
                    objWriteConfigurationMutex.Close();
                    objWriteConfigurationMutex = null;
                }
            }
        }

        /// <summary>
        /// Is enable share memory
        /// In the chipset C610, there are two ways -> Decode Range and BIOS enable decode
        ///  - bit 00 -> Decode Range
        ///  - bit 00 -> BIOS enable decode
        /// </summary>
        public override bool IsEnableShareMemory()
        {
            bool bRet = false;
            uint lpcPhysicalRange = 0;
            uint lpcMemoryRange = 0;
            bool bCreateMutexSuccess = false;
            System.Threading.Mutex objWriteConfigurationMutex = null;
            bool bInitialOwner = false;

            try
            {
                objWriteConfigurationMutex = new System.Threading.Mutex(bInitialOwner, MutexName, out bCreateMutexSuccess);
                if (!(bInitialOwner & bCreateMutexSuccess))
                {
                    objWriteConfigurationMutex.WaitOne();
                }

                // Retrieve register values
                RetrieveRegisterValue4ShareMemory(out lpcPhysicalRange, out lpcMemoryRange);

                // Check enable share memory, if it's enable, will return true
                bRet = CheckEnableShareMemory(lpcPhysicalRange, lpcMemoryRange, false);
                return bRet;
            }
            catch
            {
                bRet = false;
                return bRet;
            }
            finally
            {
                if (objWriteConfigurationMutex != null)
                {
                    objWriteConfigurationMutex.ReleaseMutex();
                    objWriteConfigurationMutex.Close();
                    objWriteConfigurationMutex = null;
                }
            }
        }

        /// <summary>
        /// Check enable share memory
        /// </summary>
        /// <param name="bLooseCondition"> This is tight or loose of the enable condition. 
        ///                                If true, 
        ///                                  -> lpcBiosDecodeEnable bit 00 = 0 or lpcMemoryRange bit 00 = 1
        ///                                If false,
        ///                                  -> lpcBiosDecodeEnable bit 00 = 0 and lpcMemoryRange bit 00 = 1
        /// </param>
        protected bool CheckEnableShareMemory(uint lpcBiosDecodeEnable, uint lpcMemoryRange, bool bLooseCondition)
        {
            // biosDecodeBit0Clear is true when D8h bit 0 is clear, and memoryRangeBit0Set is true
            // when 98h bit 0 is set. The loose rule needs either, and the tight rule needs both.
            bool bRet = false;
            bool biosDecodeBit0Clear = false;
            bool memoryRangeBit0Set = false;
            bool shareMemoryEnabled = false;

            // BIOSDecodeEnable bit 00 at Middle of 512KB (FF00_0000h-FF0F_FFFFh)
            biosDecodeBit0Clear = ((lpcBiosDecodeEnable & 0x01) == 0) ? true : false;

            // LpcMemoryRange
            memoryRangeBit0Set = ((lpcMemoryRange & 0x01) == 1) ? true : false;

            // Enable?
            if (bLooseCondition)
            {
                // loose condition
                if (biosDecodeBit0Clear || memoryRangeBit0Set)
                {
                    shareMemoryEnabled = true;  // Enable
                }
            }
            else
            {
                // tight condition
                if (biosDecodeBit0Clear)
                {
                    if (memoryRangeBit0Set)
                    {
                        shareMemoryEnabled = true;  // Enable
                    }
                }
            }

            bRet = shareMemoryEnabled;
            return bRet;
        }

        /// <summary>
        /// Retrieve register value for share memory
        /// </summary>
        protected void RetrieveRegisterValue4ShareMemory(out uint pLPCBiosDecodeEnable, out uint pLPCMemoryRange)
        {
            uint targetRegister = 0x00;
            uint retRegister = 0x00;

            pLPCBiosDecodeEnable = 0;
            pLPCMemoryRange = 0;
            // A read failure leaves both outputs zero. Zero means D8h bit 0 is clear, which
            // CheckEnableShareMemory counts as biosDecodeBit0Clear. The exception is passed on so
            // callers can tell this case apart from a real read.
            try
            {
                // Reg: BIOSDecodeEnable
                targetRegister = 0xD8; //BIOSDecodeEnable

                // Register check
                retRegister = PCIConfigurationSpaceAccess.ReadUInt32(DeviceAddress, targetRegister);
                pLPCBiosDecodeEnable = retRegister;

                // Reg: LPCMemoryRange
                targetRegister = 0x98; //LPC Generic Memory Range

                // Register check
                retRegister = PCIConfigurationSpaceAccess.ReadUInt32(DeviceAddress, targetRegister);
                pLPCMemoryRange = retRegister;

            }
            catch
            {
                pLPCBiosDecodeEnable = 0;
                pLPCMemoryRange = 0;
                throw;
            }
        }

        /// <summary>
        /// Update register value for share memory
        /// </summary>
        protected void UpdateRegisterValue4ShareMemory(uint lpcBiosDecodeEnable, uint lpcMemoryRange)
        {
            // This method has no mutex and no exception handling. Callers must hold the mutex and
            // handle any failure. D8h is written before 98h.
            uint targetRegister = 0x00;

            // Reg: BIOSDecodeEnable
            targetRegister = 0xD8; //BIOSDecodeEnable
            PCIConfigurationSpaceAccess.WriteUInt32(DeviceAddress, targetRegister, lpcBiosDecodeEnable);

            // Reg: LPCMemoryRange
            targetRegister = 0x98; //LPC Generic Memory Range
            PCIConfigurationSpaceAccess.WriteUInt32(DeviceAddress, targetRegister, lpcMemoryRange);

        }

    }
}
