/*
 * Describes the IT8790F and IT8791E for the IT87XX base with a fixed layout of three fans, three
 * temperatures and six voltages. Unlike IT8620 and IT8728, an unlisted model makes the constructor
 * return instead of throwing, leaving no port, count or table assigned. A supported model gets its
 * own mutex name, ports derived from the base address and the same two-register probe. If the
 * probe passes, InitiObjects fills three-entry tachometer, PWM and Smart Guardian tables and
 * InitExtraVectorObjects runs. The extra vector registers are not checked or reset here.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount {
    class IT8790 : IT87XX {
        public IT8790(ChipModels chip, UInt16 baseAddress, UInt16 gpioAddress, byte version) {
            bool chipsetExist = false;
            switch(chip) {
                case ChipModels.IT8790F:
                case ChipModels.IT8791E:
                    chipsetExist = true;
                    break;
                default:
                    chipsetExist = false;
                    break;
            }
            if(!chipsetExist) {
                // An unsupported model returns here rather than throwing; IT8791E, the model
                // IT879XSubzero accepts, also passes.
                return;
            }
            // This class has its own mutex name, different from the IT87XXECMutex used by IT8620
            // and IT8728.
            MutexName = "IT8790ECMutex";
            BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;
            AddressRegister = (ushort)(baseAddress + 0x05);
            DataRegister = (ushort)(baseAddress + 0x06);
            GpioAddress = gpioAddress;
            bool isSuccess = false;
            byte val = ReadByte(0x58, out isSuccess);
            // Register 0x58 must read 0x90 and register 0x00 must have bit 0x10 set, or
            // construction stops with no counts or tables set.
            if(!isSuccess || (val != 0x90)) {
                return;
            }
            val = ReadByte(0x00, out isSuccess);
            if((val & 0x10) == 0x00) {
                return;
            }
            if(!isSuccess) {
                return;
            }
            // The gain is 0.011 here, against 0.012 for IT8620 and IT8728.
            VoltageGain = 0.011f;

            Has16bitFanCounter = true;
            GpioCount = 0;
            FanControlRegisterCount = 3;
            // This is fixed at three rather than read from the chip, and FanTachometerCount copies
            // it.
            ActualFanControlRegisterCount = 3;
            FanTachometerCount = ActualFanControlRegisterCount;
            TemperatureCount = 3;
            VoltageCount = 6;
            MaxPwmValue = 255;
            InitiObjects();
            InitExtraVectorObjects();
        }
        /// <summary>
        /// Each list is created if null and cleared if not empty, so repeated calls rebuild rather
        /// than append.
        /// </summary>
        private void InitiObjects() {
            if(m_fanSpeeds == null) {
                m_fanSpeeds = new List<float>();
            }
            if(m_fanSpeeds.Count > 0) {
                m_fanSpeeds.Clear();
            }
            if(m_voltages == null) {
                m_voltages = new List<float>();
            }
            if(m_voltages.Count > 0) {
                m_voltages.Clear();
            }
            if(m_temperatures == null) {
                m_temperatures = new List<float>();
            }
            if(m_temperatures.Count > 0) {
                m_temperatures.Clear();
            }
            if(m_controlValues == null) {
                m_controlValues = new List<float>();
            }
            if(m_controlValues.Count > 0) {
                m_controlValues.Clear();
            }

            if(m_fanTachometerReadingLsbRegisters == null) {
                m_fanTachometerReadingLsbRegisters = new List<int>();
            }
            if(m_fanTachometerReadingLsbRegisters.Count > 0) {
                m_fanTachometerReadingLsbRegisters.Clear();
            }
            // There are three tachometer pairs: LSB 0x0D–0x0F with MSB 0x18–0x1A, matched by
            // index.
            m_fanTachometerReadingLsbRegisters.Add(0x0D);
            m_fanTachometerReadingLsbRegisters.Add(0x0E);
            m_fanTachometerReadingLsbRegisters.Add(0x0F);

            if(m_fanTachometerReadingMsbRegisters == null) {
                m_fanTachometerReadingMsbRegisters = new List<int>();
            }
            if(m_fanTachometerReadingMsbRegisters.Count > 0) {
                m_fanTachometerReadingMsbRegisters.Clear();
            }
            m_fanTachometerReadingMsbRegisters.Add(0x18);
            m_fanTachometerReadingMsbRegisters.Add(0x19);
            m_fanTachometerReadingMsbRegisters.Add(0x1A);

            if(m_pwmControlRegisters == null) {
                m_pwmControlRegisters = new List<int>();
            }
            if(m_pwmControlRegisters.Count > 0) {
                m_pwmControlRegisters.Clear();
            }
            m_pwmControlRegisters.Add(0x15);
            m_pwmControlRegisters.Add(0x16);
            m_pwmControlRegisters.Add(0x17);

            if(m_voltageReadingRegisters == null) {
                m_voltageReadingRegisters = new List<int>();
            }
            if(m_voltageReadingRegisters.Count > 0) {
                m_voltageReadingRegisters.Clear();
            }
            // These six voltage registers, 0x20–0x25, match VoltageCount 6; 0x26 is not used here.
            m_voltageReadingRegisters.Add(0x20);
            m_voltageReadingRegisters.Add(0x21);
            m_voltageReadingRegisters.Add(0x22);
            m_voltageReadingRegisters.Add(0x23);
            m_voltageReadingRegisters.Add(0x24);
            m_voltageReadingRegisters.Add(0x25);

            if(m_temperatureReadingRegisters == null) {
                m_temperatureReadingRegisters = new List<int>();
            }
            if(m_temperatureReadingRegisters.Count > 0) {
                m_temperatureReadingRegisters.Clear();
            }
            m_temperatureReadingRegisters.Add(0x29);
            m_temperatureReadingRegisters.Add(0x2A);
            m_temperatureReadingRegisters.Add(0x2B);

            if(m_smartGuardianAutomaticModeRegisters == null) {
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
            }
            if(m_smartGuardianAutomaticModeRegisters.Count > 0) {
                m_smartGuardianAutomaticModeRegisters.Clear();
            }
            // There are three Smart Guardian blocks of seven consecutive registers at 0x60, 0x68
            // and 0x70.
            SmartGuardianAutomaticModeRegister data1 = new SmartGuardianAutomaticModeRegister();
            data1.TemperatureLimitValueOfOff = 0x60;
            data1.TemperatureLimitValueOfFanStart = 0x61;
            data1.TemperatureLimitValueOfFullSpeed = 0x62;
            data1.StartPwm = 0x63;
            data1.Control = 0x64;
            data1.DeltaTemperature = 0x65;
            data1.TargetZone = 0x66;
            m_smartGuardianAutomaticModeRegisters.Add(data1);
            SmartGuardianAutomaticModeRegister data2 = new SmartGuardianAutomaticModeRegister();
            data2.TemperatureLimitValueOfOff = 0x68;
            data2.TemperatureLimitValueOfFanStart = 0x69;
            data2.TemperatureLimitValueOfFullSpeed = 0x6A;
            data2.StartPwm = 0x6B;
            data2.Control = 0x6C;
            data2.DeltaTemperature = 0x6D;
            data2.TargetZone = 0x6E;
            m_smartGuardianAutomaticModeRegisters.Add(data2);
            SmartGuardianAutomaticModeRegister data3 = new SmartGuardianAutomaticModeRegister();
            data3.TemperatureLimitValueOfOff = 0x70;
            data3.TemperatureLimitValueOfFanStart = 0x71;
            data3.TemperatureLimitValueOfFullSpeed = 0x72;
            data3.StartPwm = 0x73;
            data3.Control = 0x74;
            data3.DeltaTemperature = 0x75;
            data3.TargetZone = 0x76;
            m_smartGuardianAutomaticModeRegisters.Add(data3);
        }
    }
}
