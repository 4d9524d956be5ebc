/*
 * Sets up an IT8686E environment controller on top of IT86XX. The constructor rejects any other
 * chip model, records the mutex names, the base address and the version, and places the address
 * and data registers just above the base address. It then reads the vendor number, and only when
 * that number is 0x90 does it set the voltage gain and channel counts and initialise the register
 * objects. For any other vendor number, those settings and objects are left as the base class
 * provides them.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel
{
    internal class IT8686 : IT86XX
    {
        public IT8686(ChipModels chip, ushort baseAddress, byte version)
        {
            bool bIsIT8686 = false;
            byte vendorNumber = 0;
            bool bReadVendorNumberSuccess = false;

            switch (chip)
            {
                case ChipModels.IT8686E:
                    {
                        bIsIT8686 = true;
                        break;
                    }//IT8686

                default:
                    {
                        bIsIT8686 = false;
                        break;
                    }//default
            }//switch (chip)

            // Any model other than IT8686E throws NotSupportedException before any field is set.
            if (!bIsIT8686)
            {
                throw new System.NotSupportedException();
            }//if (!bIsIT8686)

            MutexName = "IT86XXECMutex";

            BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;

            // The address and data registers sit at the base address plus 5 and plus 6, so base
            // 0x0A40 gives 0x0A45 and 0x0A46. Convert.ToUInt16 throws an OverflowException if
            // either sum exceeds 65535.
            AddressRegister = System.Convert.ToUInt16(baseAddress + 5);
            DataRegister = System.Convert.ToUInt16(baseAddress + 6);
            BankIndex = 0;
            MutexName4BankSelection = "IT86XXECMutex4BankSelection";

            // Runs only after the registers, bank index and mutex names have been assigned.
            RetrieveVendorNumber(out vendorNumber, out bReadVendorNumberSuccess);

            if (vendorNumber == 0x90)
            {
                VoltageGain = 0.012f;
                FanControlRegisterCount = 0x05;// 5;
                ActualFanControlRegisterCount = 0x05;// 5;
                FanTachometerCount = 0x05;// 5;
                TemperatureCount = 0x06;// 6;
                VoltageCount = 0x07;//7;
                MaxPwmValue = 0xFF;//255
                // Runs only after the counts above are set, and only on the 0x90 branch.
                InitiObjects();
            }//if (vendorNumber == 0x90)
        }//public IT8686(...)

        /// <summary>
        /// Calls the initialisers in a fixed order, starting with the hardware-monitor buffer and
        /// ending with the fan extra vector registers.
        /// </summary>
        private void InitiObjects()
        {
            this.InitBuffer4HardwareMonitor();
            this.InitFanTachometerReadingRegisters();
            this.InitPWMControlRegisters();
            this.InitVoltageReadingRegisters();
            this.InitTemperatureReadingRegisters();
            this.InitSmartGuardianAutomaticModeRegisters();
            this.InitFanExtraVectorRegisters();
        }
    }//class IT8686 : IT86XX
}//namespace
