using System;
using System.Threading;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// IT879x need to write H2RAM base address values to index port by notification.
    /// The port numbers should get from ACPI table DPIT.
    /// </summary>
    public class IT879xH2RAMBaseAddressSet
    {
        public IT879xH2RAMBaseAddressSet()
        {
            this.MutexName = "ITH2RamBaseMutex";
            this.RegisterValue = new IT87xxModel.IT879x2H2RAMBaseAddressRegisterValue();
            this.PhysicalMemoryMap = new SuperIOPhysicalMemoryMapConfig();
        }

        // Mutex
        public string MutexName { get; set; }

        /// <summary>
        /// Base Address Register Info.
        /// </summary>
        public IT879xH2RAMBaseAddressRegisterValue RegisterValue { get; set; }

        /// <summary>
        /// Physical Memory Map Info.
        /// </summary>
        public SuperIOPhysicalMemoryMapConfig PhysicalMemoryMap { get; set; }

        /// <summary>
        /// Clone an object.
        /// </summary>
        /// <returns>Return a new object.</returns>
        public object Clone()
        {
            // Builds fresh sub-objects and copies only their values, so the clone shares no
            // reference with this instance.
            IT879xH2RAMBaseAddressSet setObj = new IT879xH2RAMBaseAddressSet();

            setObj.MutexName = this.MutexName;
            setObj.RegisterValue.Value = this.RegisterValue.Value;
            setObj.PhysicalMemoryMap.Address = this.PhysicalMemoryMap.Address;
            setObj.PhysicalMemoryMap.Size = this.PhysicalMemoryMap.Size;

            return setObj;
        }
    }

    /// <summary>
    /// H2RAM Base Address Register Value.
    /// Bit[31:26] --> 1111 11xx xxxx xxxx xxxx xxxx xxxx xxxx
    /// Bit[15:00] --> xxxx xxxx xxxx xxxx 1000 1000 0000 0001
    /// Bit[06:05] --> x0xx xxxx
    /// Bit[01:00] --> xxxx xx00 (Fixed)
    /// </summary>
    public class IT879xH2RAMBaseAddressRegisterValue
    {
        protected uint m_registerValue;
        protected uint m_functionOffset;

        public IT879xH2RAMBaseAddressRegisterValue()
            : this(0)
        {
        }

        /// <summary>
        /// BaseAddress starts at 0xFF000000. A value of 0 is skipped, so FunctionBaseAddress stays
        /// 0 until a non-zero value or an offset is set.
        /// </summary>
        public IT879xH2RAMBaseAddressRegisterValue(uint newRegisterValue)
        {
            m_registerValue = 0;
            m_functionOffset = 0;
            this.BaseAddress = 0xFF000000;

            if(newRegisterValue != 0)
            {
                this.Value = newRegisterValue;
            }
        }

        /// <summary>
        /// The register value.
        /// </summary>
        public virtual uint Value
        {
            get
            {
                return m_registerValue;
            }

            set
            {
                // Setting the same value again does not recompute the addresses.
                if (m_registerValue == value)
                    return;

                uint sourceBaseAdderssBit23to16 = 0;
                uint sourceBaseAdderssBit15to12 = 0;

                m_registerValue = value;

                // The low byte goes in as the bit 15:12 source and byte 1 as the bit 23:16 source.
                // The two local names are swapped relative to ToBaseAddress's parameter order, but
                // the arguments line up.
                sourceBaseAdderssBit15to12 = Convert.ToByte(m_registerValue & 0xFF);
                sourceBaseAdderssBit23to16 = Convert.ToByte((m_registerValue >> 8) & 0xFF);

                this.BaseAddress = ToBaseAddress(sourceBaseAdderssBit23to16, sourceBaseAdderssBit15to12);
                // FunctionBaseAddress is kept as BaseAddress plus FunctionOffset whenever either
                // of them changes.
                this.FunctionBaseAddress = this.BaseAddress + this.FunctionOffset;
            }
        }

        /// <summary>
        /// Base Address.
        /// </summary>
        public uint BaseAddress { get; protected set; }

        /// <summary>
        /// RAM function base address.
        /// </summary>
        public uint FunctionOffset
        {
            get
            {
                return m_functionOffset;
            }
            set
            {
                if (m_functionOffset == value)
                    return;

                m_functionOffset = value;
                this.FunctionBaseAddress = this.BaseAddress + value;
            }
        }

        /// <summary>
        /// RAM function base address.
        /// </summary>
        public uint FunctionBaseAddress { get; protected set; }

        /// <summary>
        /// Clone an object.
        /// </summary>
        /// <returns>Return the cloned object.</returns>
        public virtual object Clone()
        {
            // FunctionOffset is set before Value, so the last recompute uses the copied offset.
            return new IT879xH2RAMBaseAddressRegisterValue()
                   {
                       FunctionOffset = this.FunctionOffset,
                       Value = this.Value,
                   }; ;
        }

        /// <summary>
        /// Convert to H2RAM base address.
        /// Source //DPATA PIO 0x200480,2 need 0x200000.
        /// </summary>
        /// <param name="sourceBaseAddressBit15to12">Source base address bit 15:12.</param>
        /// <param name="sourceBaseAddressBit23to16">Source base address bit 23:16.</param>
        /// <returns>Base address for IO or Memory base address.<</returns>
        protected uint ToBaseAddress(uint sourceBaseAddressBit15to12, uint sourceBaseAddressBit23to16)
        {
            uint bit15to12Normal = 0;
            uint bit23to16Normal = 0;
            uint bit23to12Normal = 0;
            uint baseAddress = 0;

            if (sourceBaseAddressBit15to12 > 0)
            {
                // Only the high nibble is kept, and the shift by 12 places it at bits 19:16.
                bit15to12Normal = sourceBaseAddressBit15to12 & 0xF0;
            }

            if (sourceBaseAddressBit23to16 > 0)
            {
                bit23to16Normal = sourceBaseAddressBit23to16 & 0xFF;
            }

            if (bit15to12Normal > 0)
            {
                bit23to12Normal = bit15to12Normal << 12;
                baseAddress = 0xFF000000 | bit23to12Normal;
            }
            else
            {
                baseAddress = 0xFF000000;
            }

            if (bit23to16Normal > 0)
            {
                bit23to12Normal = bit23to16Normal << 16;
                baseAddress |= bit23to12Normal;
            }

            return baseAddress;
        }
    }
}
