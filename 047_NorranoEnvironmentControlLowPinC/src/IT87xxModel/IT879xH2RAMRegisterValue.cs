/*
 * Turns a 16-bit register value into a 32-bit base address and adds a separate offset to it to
 * form the function address. Setting Value derives BaseAddress and then FunctionBaseAddress.
 * Setting FunctionOffset only re-adds the offset to the current BaseAddress, so the two setters
 * can run in either order and leave the same result.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    public class IT879xH2RAMRegisterValue
    {
        ushort m_registerValue = 0;

        uint m_functionOffset = 0;
        public IT879xH2RAMRegisterValue()
            : this(0)
        {
        }

        public IT879xH2RAMRegisterValue(ushort newRegisterValue)
        {
            this.m_registerValue = 0;
            this.m_functionOffset = 0;

            // A zero value returns here without running the Value setter. BaseAddress and
            // FunctionBaseAddress therefore stay 0 rather than taking the 0xFF000000 that
            // ToBaseAddress always sets.
            if (newRegisterValue == 0)
            {
                return;
            }

            this.Value = newRegisterValue;
            return;
        }

        public ushort Value
        {
            get
            {
                return this.m_registerValue;
            }
            set
            {
                // Writing the stored value again does nothing, so Value = 0 on a fresh instance
                // also leaves BaseAddress at 0.
                if (this.m_registerValue == value)
                {
                    return;
                }

                this.m_registerValue = value;

                // The low byte goes to the second parameter of ToBaseAddress and the high byte to
                // the first.
                byte baseAddressBit15to8 = (byte)((this.m_registerValue) & 0xFF);
                byte baseAddressBit23to16 = (byte)((this.m_registerValue >> 8) & 0xFF);

                this.BaseAddress = this.ToBaseAddress(baseAddressBit23to16, baseAddressBit15to8);
                this.FunctionBaseAddress = this.BaseAddress + this.FunctionOffset;
            }
        }

        public uint BaseAddress { get; protected set; }

        public uint FunctionOffset
        {
            get
            {
                return this.m_functionOffset;
            }
            set
            {
                if (this.m_functionOffset == value)
                {
                    return;
                }
                this.m_functionOffset = value;

                this.FunctionBaseAddress = this.BaseAddress + value;
            }
        }
        public uint FunctionBaseAddress { get; protected set; }
        /// <summary>
        /// The Value setter recomputes FunctionBaseAddress after FunctionOffset is set, so the copy
        /// ends with the same derived addresses as the source.
        /// </summary>
        public object Clone()
        {
            return new IT879xH2RAMRegisterValue()
            {
                FunctionOffset = this.FunctionOffset,
                Value = this.Value
            };
        }

        /// <summary>
        /// Example: Value 0x12C0 passes 0x12, masked to 0x10 and shifted to 0x10000, and 0xC0,
        /// shifted to 0xC00000. OR-ed with 0xFF000000, these give 0xFFC10000. Only the top four
        /// bits of the first argument are used.
        /// </summary>
        private uint ToBaseAddress(uint sourceBaseAddressBit15to12, uint sourceBaseAddressBit23to16)
        {
            uint baseAddressBit15to12 = 0x00;
            uint baseAddressBit23to16 = 0x00;

            uint address = 0x00;
            uint temp = 0x00;

            if (sourceBaseAddressBit15to12 > 0x00)
            {
                baseAddressBit15to12 = sourceBaseAddressBit15to12 & 0xF0;
            }

            if (sourceBaseAddressBit23to16 > 0x00)
            {
                baseAddressBit23to16 = sourceBaseAddressBit23to16 & 0xFF;
            }

            if (baseAddressBit15to12 > 0x00)
            {
                temp = baseAddressBit15to12 << 12;
                address = 0xFF000000u | temp;
            }
            else
            {
                address = 0xFF000000u;
            }

            if (baseAddressBit23to16 > 0x00)
            {
                temp = baseAddressBit23to16 << 16;
                address = address | temp;
            }

            return address;
        }
    }
}
