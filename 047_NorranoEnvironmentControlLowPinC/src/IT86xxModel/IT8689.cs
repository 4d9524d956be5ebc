/*
 * Builds a chip object for the IT8689 family. The constructor accepts IT8689E, IT8696E and
 * IT8698E, and accepts IT8688E only at version 0x02; any other model throws NotSupportedException.
 * It then stores the base address, chip, version and mutex names, and reads the vendor number.
 * Only when that number matches ITE_VENDOR_ID does it set the gain and channel counts and call
 * InitiObjects, which runs the buffer and register-table initializers in a fixed order.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel {
    public class IT8689 : IT8689XXBase {
        public IT8689(ChipModels chip, ushort baseAddress, byte version) {
            bool bExpectedChip = false;
            byte vendorNumber = 0;
            bool bAllProperRegisterOffsetCached = false;

            switch (chip) {
                case ChipModels.IT8689E:
                case ChipModels.IT8696E:
                case ChipModels.IT8698E:
                    bExpectedChip = true;
                    break;
                case ChipModels.IT8688E:
                    // Any other IT8688E version fails the check below and throws.
                    bExpectedChip = (version == 0x02);
                    break;
                default:
                    bExpectedChip = false;
                    break;
            }

            if (!bExpectedChip) {
                throw new NotSupportedException();
            }

            MutexName = "IT86XXECMutex";
            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;
            BankIndex = 0;
            MutexName4BankSelection = MutexName + "4BankSelection";
            RetrieveVendorNumber(out vendorNumber, out bAllProperRegisterOffsetCached);

            //Check vendor number
            if (vendorNumber != ITE_VENDOR_ID) {
                // A mismatched vendor number returns here, leaving the gain, counts, maximum PWM
                // value and register tables unset.
                return;
            }

            VoltageGain = 0.012f; //Resolution 12 mV
            FanControlRegisterCount = 6;
            ActualFanControlRegisterCount = 6;
            FanTachometerCount = 6;
            TemperatureCount = 6;
            VoltageCount = 7;
            MaxPwmValue = 0xFF;

            InitiObjects();
        }

        /// <summary>
        /// This runs only after the counts and maximum PWM value above are assigned.
        /// </summary>
        private void InitiObjects() {
            // Buffer for hardware monitor
            InitBuffer4HardwareMonitor();

            //Init All Fan Rpm registers
            InitFanTachometerReadingRegisters();

            //Init PWM control registers
            InitPWMControlRegisters();

            //Init all voltage registers
            InitVoltageReadingRegisters();

            //Init all temperature registers
            InitTemperatureReadingRegisters();

            //Smart Guardian Automatic Mode Registers
            InitSmartGuardianAutomaticModeRegisters();

            // Fan Control, Smoothing Control Registers
            InitFanControlSmoothingControlRegisters();

            //Init table for fan extra vector registers
            InitTable4FanExtraVectorRegisters();
        }

    }
}
