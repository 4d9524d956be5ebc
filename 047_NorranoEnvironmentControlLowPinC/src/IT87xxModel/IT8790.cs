/*
 * Supports the IT8795E, IT8791E and IT8790F hardware monitors on the shared IT87XX base, using
 * fixed counts rather than values read from the chip. The constructor returns early for other
 * models, for a wrong or unread vendor ID, or when monitor bit 4 is clear. Otherwise it sets three
 * fan controls, three tachometers, three temperatures and six voltages, then builds its tables
 * through its own overrides. Unlike IT8620 and IT8728, it uses its own mutex name and returns
 * instead of throwing for an unlisted model.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    public class IT8790 : IT87XXBase
    {
        public IT8790(ChipModels chip, UInt16 baseAddress, byte version)
        {
            bool bChipIc = false;

            if (chip == ChipModels.IT8795E ||
                chip == ChipModels.IT8791E ||
                chip == ChipModels.IT8790F)
                bChipIc = true;
            else
                bChipIc = false;

            // An unlisted model returns before the base address, model and version are set, so
            // those keep whatever values the base class starts with.
            if (bChipIc == false)
                return;

            MutexName = "IT8790ECMutex";

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;

            bool bReadState = false;
            byte cRetVal = 0;

            cRetVal = this.ReadByte(VENDOR_ID_REGISTER, out bReadState);
            if (bReadState == false || cRetVal != ITE_VENDOR_ID)
                return;

            cRetVal = this.ReadByte(CONFIGURATION_REGISTER, out bReadState);
            // Checking Monitor HST is enable?
            if ((cRetVal & 0x10) == 0x00)
            {
                return;
            }

            if (bReadState == false)
            {
                return;
            }

            // The voltage gain here is 0.011, while the IT8620 and IT8728 constructors use 0.012.
            VoltageGain = 0.011F;

            this.FanControlRegisterCount = 3;

            // These counts are fixed at three rather than derived from tachometer or output mode
            // registers.
            this.ActualFanControlRegisterCount = 3;
            this.FanTachometerCount = this.ActualFanControlRegisterCount;
            this.TemperatureCount = 3;
            this.VoltageCount = 6;
            this.MaxPwmValue = 255;
            this.InitiObjects();

            InitFanExtraVectorRegisters();
        }

        protected override void InitSmartGuardianAutomaticModeRegisters()
        {
            if (m_smartGuardianAutomaticModeRegisters == null)
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianFanAutomaticModeRegister>();

            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
                m_smartGuardianAutomaticModeRegisters.Clear();

            // Same three blocks as IT8728: seven addresses each, starting at 0x60, 0x68 and 0x70,
            // one block per fan control in list order.
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6A,
                StartPwm = 0x6B,
                Control = 0x6C,
                DeltaTemperature = 0x6D,
                TargetZone = 0x6E
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76
            });
        }

        /// <summary>
        /// Initialize voltage reading registers
        /// </summary>
        protected override void InitVoltageReadingRegisters()
        {
            if (m_voltageReadingRegisters == null)
                m_voltageReadingRegisters = new List<byte>();

            if (m_voltageReadingRegisters.Count > 0)
                m_voltageReadingRegisters.Clear();


            // Six inputs at 0x20 to 0x25, matching VoltageCount 6. List position is the voltage
            // index.
            m_voltageReadingRegisters.Add(0x20);
            m_voltageReadingRegisters.Add(0x21);
            m_voltageReadingRegisters.Add(0x22);
            m_voltageReadingRegisters.Add(0x23);
            m_voltageReadingRegisters.Add(0x24);
            m_voltageReadingRegisters.Add(0x25);
        }

        protected override void InitFanTachometerReadingRegisters()
        {
            if (m_fanTachometerReadingRegisters == null)
                m_fanTachometerReadingRegisters = new List<BigEndianUInt16>();

            if (m_fanTachometerReadingRegisters.Count > 0)
                m_fanTachometerReadingRegisters.Clear();

            // Three entries, one per tachometer, each pairing one address from 0x18 to 0x1A with
            // one from 0x0D to 0x0F. The count matches FanTachometerCount 3.
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x18, 0x0D));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x19, 0x0E));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x1A, 0x0F));
        }

        /// <summary>
        /// Builds the tables in the same order as the other models. The voltage, tachometer and
        /// Smart Guardian lists come from this class's overrides.
        /// </summary>
        private void InitiObjects()
        {
            this.InitBuffer4HardwareMonitor();
            this.InitFanTachometerReadingRegisters();
            this.InitPWMControlRegisters();
            this.InitVoltageReadingRegisters();
            this.InitTemperatureReadingRegisters();
            this.InitSmartGuardianAutomaticModeRegisters();
        }
    }
}
