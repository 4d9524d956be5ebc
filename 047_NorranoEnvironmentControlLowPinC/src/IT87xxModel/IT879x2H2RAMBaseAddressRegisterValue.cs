using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <summary>
    /// Define Base Address Register Value (Offset - 0x48) - IT8795E, IT8791E, and IT8790F
    /// </summary>
    public class IT879x2H2RAMBaseAddressRegisterValue : IT879xH2RAMBaseAddressRegisterValue
    {
        /// <summary>
        /// Chip Model
        /// </summary>
        protected ChipModels m_chipModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="IT879x2H2RAMBaseAddressRegisterValue"/> class.
        /// </summary>
        public IT879x2H2RAMBaseAddressRegisterValue()
        {
            m_chipModel = ChipModels.IT8791E;
        }

        /// <summary>
        /// Gets or sets the type of the chip.
        /// </summary>
        /// <value>
        /// The type of the chip.
        /// </value>
        public ChipModels ChipModel
        {
            get
            {
                return m_chipModel;
            }

            set
            {
                // Setting the same model again skips the work. A real change works out BaseAddress
                // and FunctionBaseAddress again from the current raw value.
                if (m_chipModel == value)
                {
                    return;
                }

                m_chipModel = value;

                uint newAddressValue = 0x00;

                newAddressValue = ToBaseAddressByModel(m_chipModel, this.Value);

                this.BaseAddress = newAddressValue;
                this.FunctionBaseAddress = newAddressValue + this.FunctionOffset;
            }
        }

        /// <summary>
        /// Gets or sets the raw register value.
        /// </summary>
        /// <value>
        /// The raw register value.
        /// </value>
        public override uint Value
        {
            get
            {
                return m_registerValue;
            }

            set
            {
                // A new raw value works out both addresses again using the current chip model.
                // Whichever of ChipModel and Value is set last, the addresses stay consistent with
                // both.
                if (m_registerValue == value)
                {
                    return;
                }

                m_registerValue = value;

                uint newAddressValue = 0x00;

                newAddressValue = ToBaseAddressByModel(this.ChipModel, m_registerValue);

                this.BaseAddress = newAddressValue;
                this.FunctionBaseAddress = newAddressValue + this.FunctionOffset;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // ChipModel is set before Value so that the address is worked out with the copied
            // model. A default-model clone can skip the model step, but setting Value still works
            // out the address.
            return new IT879x2H2RAMBaseAddressRegisterValue()
            {
                ChipModel = this.ChipModel,
                FunctionOffset = this.FunctionOffset,
                Value = this.Value
            };
        }

        /// <summary>
        /// To the base address by model.
        /// </summary>
        /// <param name="targetChipModel">The target chip model.</param>
        /// <param name="newRawValue">The new raw value.</param>
        /// <returns>Address value.</returns>
        private uint ToBaseAddressByModel(ChipModels targetChipModel, uint newRawValue)
        {
            uint address = 0x00;

            // Models not listed here get address zero.
            switch (targetChipModel)
            {
                case ChipModels.IT8795E:

                    address = ToBaseAddressUInt24(newRawValue);

                    break;
                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    address = ToBaseAddressUInt16(newRawValue);
                    break;
            }

            return address;
        }

        /// <summary>
        /// To the base address UI nt16 value.
        /// </summary>
        /// <param name="newRawValue">The new raw value.</param>
        /// <returns>Address</returns>
        private uint ToBaseAddressUInt16(uint newRawValue)
        {
            uint newAddress = 0x00;

            byte register48Value = 0x00;
            byte register49Value = 0x00;

            // A raw value of zero gives address zero, not the 0xFC100000 default.
            if (newRawValue == 0x00)
            {
                return newAddress;
            }

            // The low byte holds register 0x48 and the next byte holds register 0x49.
            register48Value = (byte)(newRawValue & 0x000000FF);
            register49Value = (byte)((newRawValue & 0x0000FF00) >> 8);

            newAddress = ToBaseAddress(register49Value, register48Value);

            return newAddress;
        }

        /// <summary>
        /// To the base address UI nt24 value.
        /// </summary>
        /// <param name="newRawValue">The new raw value.</param>
        /// <returns>Address</returns>
        private uint ToBaseAddressUInt24(uint newRawValue)
        {
            uint newAddress = 0x00;

            byte register48Value = 0x00;
            byte register49Value = 0x00;
            byte register72Value = 0x00;

            if (newRawValue == 0x00)
            {
                return newAddress;
            }

            // The raw value packs register 0x48 in bits 0-7, 0x49 in bits 8-15 and 0x72 in bits
            // 16-23.
            register48Value = (byte)(newRawValue & 0x000000FF);
            register49Value = (byte)((newRawValue & 0x0000FF00) >> 8);
            register72Value = (byte)((newRawValue & 0x00FF0000) >> 16);

            newAddress = ToBaseAddress(register49Value, register48Value, register72Value);

            return newAddress;
        }

        /// <summary>
        /// To the base address.
        /// </summary>
        /// <param name="sourceBaseAddressBit15to12">The source base address bit15to12.</param>
        /// <param name="sourceBaseAddressBit23to16">The source base address bit23to16.</param>
        /// <param name="sourceBaseAddressBit27to24">The source base address bit27to24.</param>
        /// <returns>Address</returns>
        private uint ToBaseAddress(uint sourceBaseAddressBit15to12, uint sourceBaseAddressBit23to16, uint sourceBaseAddressBit27to24)
        {
            uint newAddressMask1512 = 0x00;
            uint newAddressMask2316 = 0x00;
            uint newAddressMask2724 = 0x00;

            uint newAddress = 0x00;
            uint newSourceAddress = 0x00;

            if (sourceBaseAddressBit15to12 > 0x00)
            {
                // Only the upper nibble of this byte is kept. It is shifted left by 12, so for
                // example 0x30 becomes 0x30000.
                newAddressMask1512 = sourceBaseAddressBit15to12 & 0xF0;
            }

            if (sourceBaseAddressBit23to16 > 0x00)
            {
                newAddressMask2316 = sourceBaseAddressBit23to16 & 0xFF;
            }

            if (sourceBaseAddressBit27to24 > 0x00)
            {
                newAddressMask2724 = sourceBaseAddressBit27to24 & 0x0F;
            }

            // Every address starts from 0xFC100000 and the register fields are ORed on top. For
            // example, bytes 0x30 and 0x12 with a zero third byte give 0xFC100000 | 0x30000 |
            // 0x120000 = 0xFC130000.
            if (newAddressMask1512 > 0x00)
            {
                newSourceAddress = newAddressMask1512 << 12;
                newAddress = 0xFC100000 | newSourceAddress;
            }
            else
            {
                newAddress = 0xFC100000;
            }

            if (newAddressMask2316 > 0x00)
            {
                newSourceAddress = newAddressMask2316 << 16;
                newAddress |= newSourceAddress;
            }

            // Only the low nibble of the third byte is used, and it lands in bits 24-27.
            if (newAddressMask2724 > 0x00)
            {
                newSourceAddress = newAddressMask2724 << 24;
                newAddress |= newSourceAddress;
            }

            return newAddress;
        }
    }
}
