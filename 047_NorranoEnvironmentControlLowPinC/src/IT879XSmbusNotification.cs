using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// SMBus routing flag at offset 0x29 over the index/data ports. Only IT8790F, IT8791E and
    /// IT8795E are supported.
    /// </summary>
    public class IT879XSmbusNotification : SuperIO
    {
        // Enable IT8686 SMBus flag of OFFSET 0x29.
        private const byte OFFSET_29H_BIOS_ENABLE8686SMBUS = 0x29;

        public IT879XSmbusNotification(ChipModels chip, UInt16 baseAddress)
        {
            bool bChipIc = false;

            this.IsSupported = false;
            switch (chip)
            {
                case ChipModels.IT8795E:
                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    bChipIc = true;
                    break;

                default:
                    bChipIc = false;
                    break;
            }

            if (bChipIc == false)
                return;

            this.IsSupported = bChipIc;
            this.AddressRegister = baseAddress;
            this.DataRegister = Convert.ToUInt16(baseAddress + 1);
            this.MutexName = "IT879XBRAMMutex";
        }

        /// <summary>
        /// Address Port Number.
        /// </summary>
        public UInt16 AddressRegister { get; protected set; }

        /// <summary>
        /// Data Port Number.
        /// </summary>
        public UInt16 DataRegister { get; protected set; }

        /// <summary>
        /// Is supported or not.
        /// BIOS NB need check the value before execute IT879x SMBusFlag API.
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Enabled/Disable Slave SMBus.
        ///  Default SMBus.
        ///  False > B8/BA Slave. (Default)
        ///  True  > B2/B4 Slave.
        /// </summary>
        /// <param name="bEnableIT8686SMBusSlave"></param>
        public bool EnableSMBusFlag(bool bEnableIT8686SMBusSlave)
        {
            bool bRetVal = false;
            byte regVal = 0;
            byte valToWrite = 0;

            if((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if(this.IsSupported == false)
            {
                return bRetVal;
            }

            regVal = this.ReadByte(this.AddressRegister, this.DataRegister, IT879XSmbusNotification.OFFSET_29H_BIOS_ENABLE8686SMBUS);

            // For a non-zero value, only bit 0 changes and the other bits are kept. For a zero
            // value, the result is 1 or 0.
            if(regVal > 0)
            {
                if (bEnableIT8686SMBusSlave == true)
                {
                    // Example: regVal 0x02 with enable gives 0x03, and without enable gives 0x02.
                    valToWrite = Convert.ToByte((regVal & 0xFE) + 1);
                }
                else
                {
                    valToWrite = Convert.ToByte(regVal & 0xFE);
                }
            }
            else
            {
                if (bEnableIT8686SMBusSlave == true)
                {
                    valToWrite = 1;
                }
            }

            // The write result is not checked, so true only means the write was attempted.
            this.WriteByte(this.AddressRegister, this.DataRegister, IT879XSmbusNotification.OFFSET_29H_BIOS_ENABLE8686SMBUS, valToWrite);
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// Check IT8686 SMBus is enabled or not?.
        ///  False > B8/BA Slave. (Default)
        ///  True  > B2/B4 Slave.
        /// </summary>
        /// <returns>Is enabled or not?</returns>
        public bool IsEnableSMBusFlag()
        {
            bool bRetVal = false;

            if ((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if (this.IsSupported == false)
            {
                return bRetVal;
            }

            bRetVal = ((this.ReadByte(this.AddressRegister, this.DataRegister, IT879XSmbusNotification.OFFSET_29H_BIOS_ENABLE8686SMBUS) & 0x01) == 0x01);

            return bRetVal;
        }

        /// <summary>
        /// Check IT8686 SMBus ready flag is enabled or not?.
        /// </summary>
        /// <returns>Is enabled or not?</returns>
        public bool IsEnableECReadyFlag()
        {
            bool bRetVal = false;

            if ((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if (this.IsSupported == false)
            {
                return bRetVal;
            }

            // Bit 1 of offset 0x29 is the ready flag, and bit 0 is the slave select.
            bRetVal = ((this.ReadByte(this.AddressRegister, this.DataRegister, IT879XSmbusNotification.OFFSET_29H_BIOS_ENABLE8686SMBUS) & 0x02) == 0x02);

            return bRetVal;
        }
    }
}
