/*
 * Supports the IT8728F hardware monitor on top of the shared IT87XX base, with three Smart
 * Guardian fan controls. The constructor throws for other models and stops early unless the vendor
 * ID matches and monitor bit 4 is set. Otherwise it sets the counts and builds the register
 * tables. GetTemperatureInputSelection extends the base lookup to indexes 3 and 4: these take
 * their source fan control from register 0x0B before the temperature input is resolved.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    public class IT8728 : IT87XXBase
    {
        public IT8728(ChipModels chip, UInt16 baseAddress, byte version)
        {
            bool bChipIc = false;
            int iRetVal = 0;

            if (chip == ChipModels.IT8728F)
                bChipIc = true;
            else
                bChipIc = false;

            // Any model other than IT8728F throws NotSupportedException. Later failed checks only
            // return early.
            if (bChipIc == false)
                throw new NotSupportedException();

            MutexName = "IT87XXECMutex";

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;

            bool bReadState = false;
            byte cRetVal = 0;

            cRetVal = ReadByte(VENDOR_ID_REGISTER, out bReadState);
            if (bReadState == false || cRetVal != ITE_VENDOR_ID)
                return;

            cRetVal = ReadByte(CONFIGURATION_REGISTER, out bReadState);
            // Checking Monitor HST is enable?
            if ((cRetVal & 0x10) == 0x00)
            {
                return;
            }

            if (bReadState == false)
            {
                return;
            }

            VoltageGain = 0.012F;

            // The usable fan control count is the number of enabled tachometers, 0 to 3. It is
            // computed before InitiObjects builds the register lists.
            iRetVal = this.RetrieveFanTachometerAmountWithoutFollowSelection();
            this.FanControlRegisterCount = 3;
            this.ActualFanControlRegisterCount = iRetVal;
            this.FanTachometerCount = this.RetrieveFanTachometerAmount();
            this.TemperatureCount = 3;
            this.VoltageCount = 7;
            this.MaxPwmValue = 255;
            this.InitiObjects();

            InitFanExtraVectorRegisters();

            if (CheckEnableVectorRegisters() == true)
            {
                ResetExtraVectorRegisters();
            }
        }

        // Only support 3 fan control report.
        public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            bool bReadStatus = false;
            byte regVal = 0;
            int fanControlIndexTmp = 0;

            // -1 means no result. It is returned when the index is at or beyond
            // ActualFanControlRegisterCount (unless bIgnoreActualFanControlRegisterCount is set),
            // or when any exception is thrown.
            pTemperatureInputSelection = -1;

            if ((bIgnoreActualFanControlRegisterCount == false) && (fanControlIndex >= this.ActualFanControlRegisterCount))
                return;

            try
            {
                if (fanControlIndex < this.FanControlRegisterCount)
                {
                    RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
                }
                else
                {
                    // From this point on, a failed read of register 0x0B returns 0 rather than -1.
                    pTemperatureInputSelection = 0;
                    regVal = this.ReadByte(0x0B, out bReadStatus);

                    if (bReadStatus == false)
                        return;

                    // Register 0x0B picks which fan control each boost output follows: bits 1:0
                    // for index 3 and bits 3:2 for index 4. Example: 0x09 gives 1 for index 3 and
                    // 2 for index 4. Any other index leaves fanControlIndexTmp at 0 and so
                    // resolves fan control 0.
                    switch (fanControlIndex)
                    {
                        // Boost Fan3
                        case 3:
                            fanControlIndexTmp = (regVal & 3);
                            break;

                        // Boost Fan4
                        case 4:
                            fanControlIndexTmp = (regVal & 12) >> 2;
                            break;

                        default:
                            break;
                    }

                    RetrieveTemperatureInputSelection(fanControlIndexTmp, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
                }
            }
            catch
            {
                pTemperatureInputSelection = -1;
            }
        }

        /// <summary>
        /// Three blocks of seven consecutive register addresses, starting at 0x60, 0x68 and 0x70,
        /// one block per fan control. List position is the fan control index, and the eighth
        /// address of each block is not listed.
        /// </summary>
        protected override void InitSmartGuardianAutomaticModeRegisters()
        {
            if (m_smartGuardianAutomaticModeRegisters == null)
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianFanAutomaticModeRegister>();

            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
                m_smartGuardianAutomaticModeRegisters.Clear();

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
        /// Same table build order as the other model classes. The Smart Guardian list here comes
        /// from this class's override.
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

        /// <summary>
        /// Counts the tachometers that RetrieveFanTachometerEnableStatus reports as enabled, giving
        /// 0 to 3. Exceptions are rethrown to the constructor.
        /// </summary>
        private int RetrieveFanTachometerAmountWithoutFollowSelection()
        {
            int iRetVal = 0;
            bool isFanTach1Enable = false;
            bool isFanTach2Enable = false;
            bool isFanTach3Enable = false;

            try
            {
                this.RetrieveFanTachometerEnableStatus(out isFanTach1Enable,
                                                       out isFanTach2Enable,
                                                       out isFanTach3Enable);

                if (isFanTach1Enable == true)
                {
                    iRetVal++;
                }

                if (isFanTach2Enable == true)
                {
                    iRetVal++;
                }

                if (isFanTach3Enable == true)
                {
                    iRetVal++;
                }
            }
            catch
            {
                throw;
            }

            return iRetVal;
        }
    }
}
