/*
 * Works out a memory clock ratio, the clock value divided by 100, for AMD systems. The base
 * GetRatio reads a 5-bit index from PCI register 0x94 of bus 0, device 0x18, function 2 through
 * ports 0xCF8/0xCFC. If that index is 0, it flips the channel bits of register 0x10C in function 1
 * through a mapped pointer and reads again, then converts the index with ToRatio and doubles it.
 * The AM4 classes instead divide the WMI ConfiguredClockSpeed by 100. They also carry helpers that
 * write a channel address to register 0xB8, read 0xBC and convert a 7-bit index through
 * ToRatioAM4.
 */
using System;

namespace Norrano.ComputerSystemHardware.Memory.Amd
{
    using System;
    using System.Management;
    using Norrano.Win32.YCC;
    using Norrano.ComputerSystemHardware.PCI;
    
    /// <summary>
    /// Keeps the base PCI plumbing, replaces GetRatio with the WMI path, and adds a write-then-read
    /// register pair that feeds the AM4 index table.
    /// </summary>
    public class AmdAm4DRAMConfiguration : AmdDRAMConfiguration
    {
        protected const uint MEMORY_CLOCK_FREQUENCY_REGISTER_AM4 = 0xB8;
        /// <summary>
        /// Channel addresses written into register 0xB8. The helpers try 0x50200 first and use
        /// 0x150200 only when the first read stays at uint.MaxValue.
        /// </summary>
        protected const uint MEMORY_CLOCK_FREQUENCY_REGISTER_00 = 0x50200;
        protected const uint MEMORY_CLOCK_FREQUENCY_REGISTER_10 = 0x150200;
        /// <summary>
        /// Keeps the low 7 bits of the value read back. For example, 0x128 &amp; 0x7F = 0x28 = 40,
        /// which ToRatioAM4 turns into 26.67.
        /// </summary>
        protected const uint VALID_BITWISE_MASK_AM4 = 0x7F;

        public AmdAm4DRAMConfiguration()
        {
        }

        /// <summary>
        /// Only the WMI value is used. A zero from WMI leaves pRatio at 0, and no register read is
        /// tried. A speed of 3200 gives 32.0.
        /// </summary>
        public override void GetRatio(out float pRatio)
        {
            float currentRatio = 0;
            
            pRatio = 0.0f;

            RetrieveRatioFromWmi(out currentRatio);
            if (currentRatio != 0)
            {
                pRatio = currentRatio;
                return;
            }
        }

        /// <summary>
        /// Same port sequence as the base version, except the data port is read with gb_inpd
        /// instead of gb_inpw. The result is returned without masking.
        /// </summary>
        protected override void ReadDWord4Pci(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, out uint pCurrentValue)
        {
            uint currentConfigAddress = 0;

            pCurrentValue = uint.MaxValue;

            currentConfigAddress = m_pcieAddressParser.ToConfigAddress4Pci(busIndex, deviceIndex, functionIndex, offset);

            NativeYccMethodWrapper.gb_outpd(PCI_ADDRESS_PORT, currentConfigAddress);
            pCurrentValue = NativeYccMethodWrapper.gb_inpd(PCI_DATA_PORT);
        }

        /// <summary>
        /// Stores newValue at the start of the block that MapMem returns for the address from
        /// ToConfigAddressUInt32. A zero address or a zero mapping skips the write silently.
        /// Exceptions reach the caller, and the finally block unmaps with the same 0x100 length
        /// whenever mapping succeeded.
        /// </summary>
        protected virtual void WriteDWord4Pci(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, uint newValue)
        {
            uint currentConfigAddress = 0;
            IntPtr lpBase = IntPtr.Zero;
            UInt32 len = 0x100;

            uint currentValue = 0;

            try
            {
                currentConfigAddress = m_pcieAddressParser.ToConfigAddressUInt32(busIndex, deviceIndex, functionIndex, offset);
                if (currentConfigAddress == 0)
                {
                    return;
                }

                lpBase = NativeYccMethodWrapper.MapMem(currentConfigAddress, len);
                if (lpBase == IntPtr.Zero)
                {
                    return;
                }

                unsafe
                {
                    uint* pDram = (uint*)(lpBase.ToPointer());

                    uint* currentPointer = pDram;

                    currentValue = newValue;
                    *currentPointer = currentValue;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lpBase != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(lpBase, len);
                }
            }
        }

        /// <summary>
        /// Shortcut for bus 0, device 0, function 0. A zero channel address leaves the result at
        /// uint.MaxValue, which callers treat as unreadable.
        /// </summary>
        protected void RetrieveDramConfiguration(uint targetChannelAddress, out uint pCurrentDramConfigurationValue)
        {
            pCurrentDramConfigurationValue = uint.MaxValue;

            if (targetChannelAddress == 0)
            {
                return;
            }

            RetrieveDramConfiguration(0, 0, 0, targetChannelAddress, out pCurrentDramConfigurationValue);
        }

        /// <summary>
        /// Writes the channel address to register 0xB8 through the mapped-memory path. It then
        /// reads the dword at 0xB8 + 4 = 0xBC through the port path.
        /// </summary>
        protected void RetrieveDramConfiguration(uint busIndex, uint deviceIndex, uint functionIndex, uint targetChannelAddress, out uint pCurrentDramConfigurationValue)
        {
            pCurrentDramConfigurationValue = uint.MaxValue;

            if (targetChannelAddress == 0)
            {
                return;
            }

            uint registerOffset = MEMORY_CLOCK_FREQUENCY_REGISTER_AM4;

            WriteDWord4Pci(busIndex, deviceIndex, functionIndex, registerOffset, targetChannelAddress);
            ReadDWord4Pci(busIndex, deviceIndex, functionIndex, (registerOffset + 4), out pCurrentDramConfigurationValue);
        }

        /// <summary>
        /// Prefers the value read for channel address 0x50200 and falls back to 0x150200. If both
        /// reads stay at uint.MaxValue, pRatio stays 0. An index with no table entry also gives 0.
        /// </summary>
        private void RetrieveRatioFromCpuMsr(out float pRatio)
        {
            uint currentConfigurationData00 = 0;
            uint currentConfigurationData10 = 0;
            uint currentConfigurationIndex = 0;

            pRatio = 0.0f;

            RetrieveDramConfiguration(MEMORY_CLOCK_FREQUENCY_REGISTER_00, out currentConfigurationData00);
            RetrieveDramConfiguration(MEMORY_CLOCK_FREQUENCY_REGISTER_10, out currentConfigurationData10);
            if ((currentConfigurationData00 == uint.MaxValue) && (currentConfigurationData10 == uint.MaxValue))
            {
                return;
            }

            if (currentConfigurationData00 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData00);
            }
            else if (currentConfigurationData10 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData10);
            }
            pRatio = AmdMemoryClockFrequencyValueDefinition.ToRatioAM4(currentConfigurationIndex);
        }
    }

    /// <summary>
    /// Has the same WMI-only GetRatio as its parent, plus register helpers for bus 0 and bus 0x40.
    /// </summary>
    public class AmdAm4Type2DRAMConfiguration : AmdAm4DRAMConfiguration
    {
        public override void GetRatio(out float pRatio)
        {
            float currentRatio = 0;

            pRatio = 0.0f;

            RetrieveRatioFromWmi(out currentRatio);
            if (currentRatio != 0)
            {
                pRatio = currentRatio;
                return;
            }
        }

        /// <summary>
        /// Repeats the parent's read sequence for bus 0, device 0, function 0, because the parent's
        /// copy is private and cannot be reached from here.
        /// </summary>
        private void RetrieveRatio4b00d00f00(out float pRatio)
        {
            uint currentConfigurationData00 = 0;
            uint currentConfigurationData10 = 0;
            uint currentConfigurationIndex = 0;

            pRatio = 0.0f;

            RetrieveDramConfiguration(MEMORY_CLOCK_FREQUENCY_REGISTER_00, out currentConfigurationData00);
            RetrieveDramConfiguration(MEMORY_CLOCK_FREQUENCY_REGISTER_10, out currentConfigurationData10);
            if ((currentConfigurationData00 == uint.MaxValue) && (currentConfigurationData10 == uint.MaxValue))
            {
                return;
            }

            if (currentConfigurationData00 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData00);
            }
            else if (currentConfigurationData10 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData10);
            }
            pRatio = AmdMemoryClockFrequencyValueDefinition.ToRatioAM4(currentConfigurationIndex);
        }

        /// <summary>
        /// Same selection and fallback as RetrieveRatio4b00d00f00, but addressed to bus 0x40,
        /// device 0, function 0.
        /// </summary>
        private void RetrieveRatio4b40d00f00(out float pRatio)
        {
            uint currentConfigurationData00 = 0;
            uint currentConfigurationData10 = 0;
            uint currentConfigurationIndex = 0;

            pRatio = 0.0f;

            RetrieveDramConfiguration(0x40, 0x00, 0x00, MEMORY_CLOCK_FREQUENCY_REGISTER_00, out currentConfigurationData00);
            RetrieveDramConfiguration(0x40, 0x00, 0x00, MEMORY_CLOCK_FREQUENCY_REGISTER_10, out currentConfigurationData10);
            if ((currentConfigurationData00 == uint.MaxValue) && (currentConfigurationData10 == uint.MaxValue))
            {
                return;
            }

            if (currentConfigurationData00 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData00);
            }
            else if (currentConfigurationData10 != uint.MaxValue)
            {
                currentConfigurationIndex = VALID_BITWISE_MASK_AM4 & (currentConfigurationData10);
            }
            pRatio = AmdMemoryClockFrequencyValueDefinition.ToRatioAM4(currentConfigurationIndex);
        }
    }

    /// <summary>
    /// Base ratio reader. Its constructor creates the address parser that every subclass uses for
    /// both the port path and the mapped path.
    /// </summary>
    public class AmdDRAMConfiguration
    {
        protected const uint PCI_ADDRESS_PORT = 0xCF8;
        protected const uint PCI_DATA_PORT = 0xCFC;

        private const uint MEMORY_CLOCK_FREQUENCY_CHANNEL_BUS = 0;
        /// <summary>
        /// The channel selector is register 0x10C on bus 0, device 0x18, function 1. Only its low 3
        /// bits are read or changed.
        /// </summary>
        private const uint MEMORY_CLOCK_FREQUENCY_CHANNEL_DEVICE = 0x18;
        private const uint MEMORY_CLOCK_FREQUENCY_CHANNEL_FUNCTION = 1;
        private const uint MEMORY_CHANNEL_REGISTER = 0x10C;

        private const uint MEMORY_CLOCK_FREQUENCY_INDEX_BUS = 0;
        private const uint MEMORY_CLOCK_FREQUENCY_INDEX_DEVICE = 0x18;
        private const uint MEMORY_CLOCK_FREQUENCY_INDEX_FUNCTION = 2;
        private const uint MEMORY_CLOCK_FREQUENCY_REGISTER = 0x94;
        /// <summary>
        /// Keeps the low 5 bits of register 0x94, giving an index from 0 to 31 for ToRatio.
        /// </summary>
        private const uint VALID_BITWISE_MASK = 0x1F;

        /// <summary>
        /// The two channel values GetRatio writes; it only toggles between them.
        /// </summary>
        private const uint CHANNEL_ONLY_THE_FIRST = 0;
        private const uint CHANNEL_IN_ADDITION_TO_THE_FIRST = 1;
        private const uint CHANNEL_VALID_BITS_MASK = 0x7;
        /// <summary>
        /// Complement of CHANNEL_VALID_BITS_MASK. It keeps every bit above the channel field when
        /// that field is rewritten.
        /// </summary>
        private const uint CHANNEL_VALID_BITS_MASK_REVERSE = 0xFFFFFFF8;

        public AmdDRAMConfiguration()
        {
            m_pcieAddressParser = new PciDeviceAddressParser();
        }

        /// <summary>
        /// An index of 0 triggers one retry after flipping the channel selector: channel 0 becomes
        /// 1 and channel 1 becomes 0. Channel values 2 to 7 end the call with 0. The changed
        /// channel is left in the register afterwards. Example: index 10 gives 533 / 100 = 5.33,
        /// doubled to 10.66. Exceptions from the mapped-memory helpers are not caught here.
        /// </summary>
        public virtual void GetRatio(out float pRatio)
        {
            uint currentValue = 0;
            uint currentChannel = 0;

            pRatio = 0.0f;

            RetrieveMemoryClockFrequencyIndex(out currentValue);
            if (currentValue == 0)
            {
                RetrieveMemoryChannel(out currentChannel);
                if (currentChannel > CHANNEL_IN_ADDITION_TO_THE_FIRST)
                {
                    return;
                }

                if (currentChannel == 0)
                {
                    SetupMemoryChannel(CHANNEL_IN_ADDITION_TO_THE_FIRST);
                }
                else
                {
                    SetupMemoryChannel(CHANNEL_ONLY_THE_FIRST);
                }

                RetrieveMemoryClockFrequencyIndex(out currentValue);
            }
            if (currentValue == 0)
            {
                return;
            }

            pRatio = AmdMemoryClockFrequencyValueDefinition.ToRatio(currentValue);

            if (pRatio > 0)
            {
                pRatio *= 2;
            }
        }

        /// <summary>
        /// Writes the bus/device/function/offset address from ToConfigAddress4Pci to port 0xCF8
        /// before reading port 0xCFC. The 0xCF8/0xCFC configuration mechanism requires this order.
        /// </summary>
        protected virtual void ReadDWord4Pci(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, out uint pCurrentValue)
        {
            uint currentConfigAddress = 0;

            pCurrentValue = 0;

            currentConfigAddress = m_pcieAddressParser.ToConfigAddress4Pci(busIndex, deviceIndex, functionIndex, offset);

            NativeYccMethodWrapper.gb_outpd(PCI_ADDRESS_PORT, currentConfigAddress);
            pCurrentValue = NativeYccMethodWrapper.gb_inpw(PCI_DATA_PORT);
        }

        /// <summary>
        /// Takes ConfiguredClockSpeed from the first Win32_PhysicalMemory instance only. No
        /// instances leaves 0, and a null property converts to 0. Any exception is written to the
        /// console and also yields 0.
        /// </summary>
        protected virtual void RetrieveConfiguredClockSpeed(out uint pCurrentConfiguredClockSpeed)
        {
            ObjectQuery objectQuery = null;

            uint currentSpeed = 0;

            pCurrentConfiguredClockSpeed = 0;
            try
            {
                ManagementScope managementScope = new ManagementScope();
                objectQuery = new ObjectQuery("SELECT ConfiguredClockSpeed FROM Win32_PhysicalMemory");

                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(managementScope, objectQuery);

                foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                {
                    currentSpeed = Convert.ToUInt32(managementObject["ConfiguredClockSpeed"]);
                    break;
                }

                pCurrentConfiguredClockSpeed = currentSpeed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                pCurrentConfiguredClockSpeed = 0;
            }
        }

        /// <summary>
        /// The ratio is speed / 100 as a float, so 2666 gives 26.66. A zero speed, whether missing
        /// or failed, returns 0.
        /// </summary>
        protected virtual void RetrieveRatioFromWmi(out float pRatio)
        {
            uint currentConfiguredClockSpeed = 0;

            pRatio = 0.0f;
            RetrieveConfiguredClockSpeed(out currentConfiguredClockSpeed);

            if (currentConfiguredClockSpeed == 0)
            {
                return;
            }

            pRatio = currentConfiguredClockSpeed / 100.0f;
        }

        /// <summary>
        /// Reads the low 3 bits of the first dword at the mapped address of register 0x10C. A zero
        /// address or mapping leaves 0, which GetRatio treats as channel 0. Exceptions propagate,
        /// and the finally block still unmaps.
        /// </summary>
        private void RetrieveMemoryChannel(out uint pCurrentMemoryChannel)
        {
            uint currentConfigAddress = 0;
            IntPtr lpBase = IntPtr.Zero;
            UInt32 len = 0x100;

            pCurrentMemoryChannel = 0;

            try
            {
                currentConfigAddress = m_pcieAddressParser.ToConfigAddressUInt32(MEMORY_CLOCK_FREQUENCY_CHANNEL_BUS, MEMORY_CLOCK_FREQUENCY_CHANNEL_DEVICE, MEMORY_CLOCK_FREQUENCY_CHANNEL_FUNCTION, MEMORY_CHANNEL_REGISTER);
                if (currentConfigAddress == 0)
                {
                    return;
                }

                lpBase = NativeYccMethodWrapper.MapMem(currentConfigAddress, len);
                if (lpBase == IntPtr.Zero)
                {
                    return;
                }

                unsafe
                {
                    uint* pDram = (uint*)(lpBase.ToPointer());

                    uint* currentPointer = pDram;

                    pCurrentMemoryChannel = (*currentPointer) & CHANNEL_VALID_BITS_MASK;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lpBase != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(lpBase, len);
                }
            }
        }

        /// <summary>
        /// Read-modify-write of the channel field: bits above bit 2 are kept and the low 3 bits are
        /// replaced. For example, 0x12345675 with channel 1 becomes 0x12345670 + 1 = 0x12345671.
        /// Adding here is the same as OR because the two masks do not overlap. A zero address or
        /// mapping skips the write.
        /// </summary>
        private void SetupMemoryChannel(uint newMemoryChannel)
        {
            uint currentConfigAddress = 0;
            IntPtr lpBase = IntPtr.Zero;
            UInt32 len = 0x100;

            uint currentMemoryChannelValue = 0;

            try
            {
                currentConfigAddress = m_pcieAddressParser.ToConfigAddressUInt32(MEMORY_CLOCK_FREQUENCY_CHANNEL_BUS, MEMORY_CLOCK_FREQUENCY_CHANNEL_DEVICE, MEMORY_CLOCK_FREQUENCY_CHANNEL_FUNCTION, MEMORY_CHANNEL_REGISTER);
                if (currentConfigAddress == 0)
                {
                    return;
                }

                lpBase = NativeYccMethodWrapper.MapMem(currentConfigAddress, len);
                if (lpBase == IntPtr.Zero)
                {
                    return;
                }

                unsafe
                {
                    uint* pDram = (uint*)(lpBase.ToPointer());

                    uint* currentPointer = pDram;

                    currentMemoryChannelValue = ((*currentPointer) & CHANNEL_VALID_BITS_MASK_REVERSE) + (newMemoryChannel & CHANNEL_VALID_BITS_MASK);
                    *currentPointer = currentMemoryChannelValue;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lpBase != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(lpBase, len);
                }
            }
        }

        /// <summary>
        /// Goes through the virtual ReadDWord4Pci, so a subclass override changes how register 0x94
        /// is read. The value is masked to 5 bits either way.
        /// </summary>
        private void RetrieveMemoryClockFrequencyIndex(out uint pCurrentValue)
        {
            uint currentRegisterValue = 0;

            pCurrentValue = 0;

            ReadDWord4Pci(MEMORY_CLOCK_FREQUENCY_INDEX_BUS, MEMORY_CLOCK_FREQUENCY_INDEX_DEVICE, MEMORY_CLOCK_FREQUENCY_INDEX_FUNCTION, MEMORY_CLOCK_FREQUENCY_REGISTER, out currentRegisterValue);

            pCurrentValue = (currentRegisterValue) & (VALID_BITWISE_MASK);
        }

        /// <summary>
        /// Created in the constructor and shared by the port reads and the mapped-memory reads and
        /// writes.
        /// </summary>
        protected PciDeviceAddressParser m_pcieAddressParser;
    }


    /// <summary>
    /// Tables that turn register indexes into clock values divided by 100. Any index not listed
    /// gives 0, which callers treat as no result.
    /// </summary>
    static class AmdMemoryClockFrequencyValueDefinition
    { 
        /// <summary>
        /// Only the nine listed indexes are accepted. For example, 18 gives 800 / 100 = 8.0, which
        /// GetRatio then doubles.
        /// </summary>
        public static float ToRatio(uint validValueIndex)
        { 
            float  currentFreq = 0;
            float       Ratio = 0;

            switch(validValueIndex)
            {      
                case 2:
                    Ratio = 200;
                    break;

                case 4:
                    Ratio = 333;
                    break;

                case 6:
                    Ratio = 400;
                    break;

                case 10:
                    Ratio = 533;
                    break;

                case 14:
                    Ratio = 667;  
                    break;

                case 18:
                    Ratio = 800;
                    break;

                case 22:
                    Ratio = 933;
                    break;

                case 26:
                    Ratio = 1066;
                    break;

                case 31:
                    Ratio = 1200;
                    break;

                default:
                    Ratio = 0;
                    break;
            }

            if (Ratio == 0)
            {
                return currentFreq;
            }

            currentFreq = Ratio/100;

            return currentFreq;
        }

        /// <summary>
        /// Indexes step by 4 from 20 to 48. For example, 36 gives 2400 / 100 = 24.0, while 21 or 0
        /// gives 0.
        /// </summary>
        public static float ToRatioAM4(uint validValueIndex)
        {
            float currentFreq = 0;
            float Ratio = 0;

            switch (validValueIndex)
            {
                case 20:
                    Ratio = 1333;
                    break;

                case 24:
                    Ratio = 1600;
                    break;

                case 28:
                    Ratio = 1866;
                    break;

                case 32:
                    Ratio = 2133;
                    break;

                case 36:
                    Ratio = 2400;
                    break;

                case 40:
                    Ratio = 2667;
                    break;

                case 44:
                    Ratio = 2933;
                    break;

                case 48:
                    Ratio = 3200;
                    break;

                default:
                    Ratio = 0;
                    break;
            }

            if (Ratio == 0)
            {
                return currentFreq;
            }

            currentFreq = Ratio / 100;

            return currentFreq;
        }
    }
}
