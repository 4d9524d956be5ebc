using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Leak detection over the index/data port pair at baseAddress and baseAddress+1, for IT8790F,
    /// IT8791E and IT8795E only.
    /// </summary>
    public class IT879XLiquidNotification : SuperIO
    {
        // Liquid leakage level value of OFFSET 0x30.
        private const byte OFFSET_30H_LEAKAGE_LIQUID_LEVEL = 0x30;

        // Liquid leakage current ADC value of OFFSET 0x31.
        private const byte OFFSET_31H_LEAKAGE_LIQUID_ADC_VALUE = 0x31;

        /// <summary>
        /// For unsupported chips the ports stay 0, so every method returns false.
        /// </summary>
        public IT879XLiquidNotification(ChipModels chip, UInt16 baseAddress)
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
        /// Get leakage liquid status.
        /// </summary>
        /// <returns>True> Leakage. False> No leakage.</returns>
        public bool IsLeaking()
        {
            int iCurrentLeakage = 0;

            return this.IsLeaking(out iCurrentLeakage);
        }

        /// <summary>
        /// Get leakage liquid status.
        /// </summary>
        /// <param name="pCurrentLeakage">Current ADC value.</param>
        /// <returns>True> Leakage. False> No leakage.</returns>
        public bool IsLeaking(out int pCurrentLeakage)
        {
            bool bRetVal = false;
            byte regVal = 0;

            pCurrentLeakage = 0;

            if ((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if (this.IsSupported == false)
            {
                return bRetVal;
            }

            regVal = this.ReadByte(this.AddressRegister, this.DataRegister, IT879XLiquidNotification.OFFSET_30H_LEAKAGE_LIQUID_LEVEL);

            // Bit 7 of offset 0x30 is the leak flag, and bits 6:0 are the level. Example: 0x85
            // gives a leak with level 5.
            bRetVal = ((regVal & 0x80) == 0x80);
            pCurrentLeakage = (regVal & 0x7F);

            return bRetVal;
        }

        /// <summary>
        /// Clear the flag of leakage.
        /// </summary>
        /// <returns>True> Operation success. False> Failed.</returns>
        public bool ClearLeakOutBit()
        {
            bool bRetVal = false;
            int iCurrentLeakage = 0;
            byte leakageLevelVal = 0;

            if ((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if (this.IsSupported == false)
            {
                return bRetVal;
            }

            // A reading with no leak counts as success, and nothing is written.
            if (this.IsLeaking(out iCurrentLeakage) == false)
            {
                bRetVal = true;

                return bRetVal;
            }

            // Writes back only the level, with bit 7 cleared. The write result is not checked.
            leakageLevelVal = Convert.ToByte(iCurrentLeakage);

            this.WriteByte(this.AddressRegister, this.DataRegister, IT879XLiquidNotification.OFFSET_30H_LEAKAGE_LIQUID_LEVEL, leakageLevelVal);
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// Read leakage ADC value.
        /// </summary>
        /// <param name="pCurrentAdcValue">Leakage ADC value.<</param>
        /// <returns>True> Read success. False> Failed.</returns>
        public bool ReadValue(out int pCurrentAdcValue)
        {
            bool bRetVal = false;
            byte regVal = 0;

            pCurrentAdcValue = 0;

            if ((AddressRegister == 0) || (DataRegister == 0))
            {
                return bRetVal;
            }

            if (this.IsSupported == false)
            {
                return bRetVal;
            }

            regVal = this.ReadByte(this.AddressRegister, this.DataRegister, IT879XLiquidNotification.OFFSET_31H_LEAKAGE_LIQUID_ADC_VALUE);
            pCurrentAdcValue = regVal;
            bRetVal = true;

            return bRetVal;
        }
    }
}
