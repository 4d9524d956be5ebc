/*
 * Decodes a one-byte register value into the parts of a memory-mapped base address and builds
 * addresses from them. When RegisterValue is set, IT868xECMMIORegisterValue recomputes Offset,
 * Enable, LockAccess and ASEAddress. BaseAddress combines ASEAddress and Offset each time it is
 * read. ToBaseAddressByBankSelection adds a bank step of 0x100 and, in one overload, a register
 * offset on top. IT868xECMMIORawSet pairs a raw register byte with a fixed mutex name.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO
{
    /// <summary>
    /// 
    /// </summary>
    public class IT868xECMMIORawSet
    {
        /// <summary>
        /// 
        /// </summary>
        public IT868xECMMIORawSet()
        {
            // Every instance carries the same mutex name. Clone can still copy it because the
            // object initializer runs inside the class, where the protected setter is reachable.
            MutexName = "ITH2RamBaseMutex";
            RegisterValue = 0;
        }

        /// <summary>
        /// 
        /// </summary>
        public string MutexName { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public byte RegisterValue { get; set; }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return
                new IT868xECMMIORawSet()
                {
                    MutexName = MutexName,
                    RegisterValue = RegisterValue
                };
        }
    }

    /// <summary>
    /// 
    /// </summary>
    internal class IT868xECMMIORegisterValue
    {
        /// <summary>
        /// This is the only stored state. Every other property of the class is derived from it.
        /// </summary>
        private byte m_registerValue;

        /// <summary>
        /// 
        /// </summary>
        public IT868xECMMIORegisterValue() : this(0) { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newRegisterValue"></param>
        public IT868xECMMIORegisterValue(byte newRegisterValue)
        {
            RegisterValue = newRegisterValue;
        }

        /// <summary>
        /// 
        /// </summary>
        public byte RegisterValue
        {
            get { return m_registerValue; }
            set
            {
                // Setting the byte is the only way to change the derived properties, since their
                // setters are protected. They therefore always agree with the stored byte.
                m_registerValue = value;

                // Each decoder reads only the byte, not the other properties, so the order of
                // these assignments does not matter.
                Offset = ToOffset(m_registerValue);

                Enable = CheckEnable(m_registerValue);
                LockAccess = CheckLockAccess(m_registerValue);

                ASEAddress = ToASEAddress(m_registerValue);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public uint Offset { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public bool Enable { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public bool LockAccess { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public uint ASEAddress { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public uint BaseAddress { get { return ToBaseAddress(ASEAddress, Offset); } }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Setting RegisterValue in the initializer runs the decoding again, so the clone's
            // derived properties match without being copied.
            return
                new IT868xECMMIORegisterValue()
                {
                    RegisterValue = RegisterValue
                };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceBankSelection"></param>
        /// <returns></returns>
        public uint ToBaseAddressByBankSelection(IT8XXXBankTypes sourceBankSelection)
        {
            uint baseAdressBias = 0;
            uint targetBaseAddress = 0;

            /// 0: Base (+ 0x00) = Bank0 Ram 
            /// 1: Base (+ 0x100) = Bank1 Ram 
            /// 2: Base (+ 0x200) = Bank2 Ram 
            /// 3: Base (+ 0x300) = Bank3 Ram
            switch (sourceBankSelection)
            {
                // Each bank sits 0x100 above the one before it. Bank0 and any unlisted value add
                // nothing.
                case IT8XXXBankTypes.Bank1:
                    {
                        baseAdressBias = 0x100;
                    }
                    break;

                case IT8XXXBankTypes.Bank2:
                    {
                        baseAdressBias = 0x200;
                    }
                    break;

                case IT8XXXBankTypes.Bank3:
                    {
                        baseAdressBias = 0x300;
                    }
                    break;

                case IT8XXXBankTypes.Bank0:
                default:
                    {
                        baseAdressBias = 0;
                    }
                    break;
            }

            // Example: register byte 0x65 gives offset 0x100000 and ASE 5, so BaseAddress is
            // 0xF5100000. Selecting Bank2 adds 0x200 to give 0xF5100200.
            targetBaseAddress = BaseAddress + baseAdressBias;

            return targetBaseAddress;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceBankSelection"></param>
        /// <param name="sourceRegisterOffset"></param>
        /// <returns></returns>
        public uint ToBaseAddressByBankSelection(IT8XXXBankTypes sourceBankSelection, byte sourceRegisterOffset)
        {
            uint sourceBaseAddress = 0;

            sourceBaseAddress = ToBaseAddressByBankSelection(sourceBankSelection);

            // Adds the register offset after the bank step, so 0xF5100200 plus 0x30 gives
            // 0xF5100230. The largest possible sum is 0xFF3003FF, which still fits in a uint.
            return sourceBaseAddress + sourceRegisterOffset;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceRegisterValue"></param>
        /// <returns></returns>
        private bool CheckEnable(byte sourceRegisterValue)
        {
            bool bEnable = false;

            // For a zero byte the test is skipped, but bit 5 would be clear anyway, so the result
            // is the same.
            if (sourceRegisterValue > 0)
            {
                // Bit 5 alone sets Enable. For example, 0x20 and 0x65 both give true, while 0x10
                // gives false.
                bEnable = (sourceRegisterValue & (1 << 5)) == (1 << 5);
            }

            return bEnable;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceRegisterValue"></param>
        /// <returns></returns>
        private bool CheckLockAccess(byte sourceRegisterValue)
        {
            bool bLockAccess = false;

            if (sourceRegisterValue > 0)
            {
                // Bit 4 alone sets LockAccess. For example, 0x10 gives true and 0x65 gives false.
                bLockAccess = (sourceRegisterValue & (1 << 4)) == (1 << 4);
            }

            return bLockAccess;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceRegisterValue"></param>
        /// <returns></returns>
        private uint ToOffset(byte sourceRegisterValue)
        {
            uint calculatedOffset = 0;

            byte valueForOffset = 0;

            if (sourceRegisterValue > 0)
            {
                // Takes bits 7 and 6 as a value from 0 to 3. For example, 0x65 gives 1 and 0xC0
                // gives 3.
                valueForOffset = (byte)((sourceRegisterValue >> 6) & 0x03);
            }

            /// [07:06] Bit 0 ~ Bit 1
            /// 0, 0 : 0x000000               =  Physical address offset,                                         A[21:0] = 0x000000.
            /// 0, 1 : 0x100000               =  Physical address offset,                                         A[21:0] = 0x100000.
            /// 1, 0 : 0x200000               =  Physical address offset,                                         A[21:0] = 0x200000.
            /// 1, 1 : 0x300000               =  Physical address offset,                                         A[21:0] = 0x300000.
            switch (valueForOffset)
            {
                case 0x01:
                    {
                        // Each step of the two-bit field moves the address by 0x100000. This gives
                        // 0x100000, 0x200000 or 0x300000 for values 1 to 3.
                        calculatedOffset = 1 << 20;
                    }
                    break;

                case 0x02:
                    {
                        calculatedOffset = 2 << 20;
                    }
                    break;

                case 0x03:
                    {
                        calculatedOffset = 3 << 20;
                    }
                    break;

                case 0x00:
                default:
                    {
                        calculatedOffset = 0;
                    }
                    break;
            }

            return calculatedOffset;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceRegisterValue"></param>
        /// <returns></returns>
        private uint ToASEAddress(byte sourceRegisterValue)
        {
            uint calculatedASEAddress = 0;

            if (sourceRegisterValue > 0)
            {
                // Keeps bits 3 to 0, so 0x65 gives 5. This matches the zero case as well, so the
                // guard does not change the result.
                calculatedASEAddress = ((uint)sourceRegisterValue & 0x0F);
            }

            return calculatedASEAddress;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceASEAddress"></param>
        /// <param name="sourceOffset"></param>
        /// <returns></returns>
        private uint ToBaseAddress(uint sourceASEAddress, uint sourceOffset)
        {
            // -0x10000000 held in an int has the bit pattern 0xF0000000. It forms the top nibble
            // of every address built here.
            int highestRAMAddress = -0x10000000; // 0xF0000000

            uint barA27ToA24Bit = 0;

            if (sourceASEAddress > 0)
            {
                // Moves the nibble into bits 27 to 24, so 5 becomes 0x05000000.
                barA27ToA24Bit = ((sourceASEAddress & 0x0F) << 24);
            }

            // int plus uint is evaluated as long, which here is negative. For example, -0x10000000
            // + 0x05100000 = -0x0AF00000. In the default unchecked context the cast to uint wraps
            // this to 0xF5100000. Results therefore range from 0xF0000000 up to 0xFF300000.
            return (uint)(highestRAMAddress + (barA27ToA24Bit + sourceOffset));
        }
    }
}
