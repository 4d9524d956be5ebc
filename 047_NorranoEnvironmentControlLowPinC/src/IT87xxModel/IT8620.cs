/*
 * Drives the IT8620E and IT8628E hardware monitors on top of the shared IT87XX base, and adds two
 * more fan control paths. The constructor checks the chip model, then confirms the vendor ID and
 * the monitor enable bit. If either check fails it returns before any count or register table is
 * set here. Fan controls 4 and 5 (indexes 3 and 4) switch between automatic and default PWM output
 * in two steps: first their control registers, taken from the PWM register list, are rewritten,
 * and then a Smart Guardian configuration is written for that index.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    public class IT8620 : IT87XXBase
    {
        // Smart Guardian II 7s to GPIO B4
        protected const byte PROCHOT_CONTROL_REGISTER = 0x67;

        /// <summary>
        /// Throws NotSupportedException for any model other than IT8620E or IT8628E. A failed
        /// vendor ID read, a wrong vendor ID or a clear monitor enable bit only makes the
        /// constructor return early.
        /// </summary>
        public IT8620(ChipModels chip, UInt16 baseAddress, byte version)
        {
            bool bChipIc = false;

            if (chip == ChipModels.IT8620E || chip == ChipModels.IT8628E)
                bChipIc = true;
            else
                bChipIc = false;

            if (bChipIc == false)
                throw new NotSupportedException();

            MutexName = "IT87XXECMutex";

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;

            bool bReadState = false;
            byte cRetVal = 0;

            cRetVal = this.ReadByte(VENDOR_ID_REGISTER, out bReadState);
            if (bReadState == false || cRetVal != ITE_VENDOR_ID)
                return;

            // The monitor enable test on bit 4 (0x10) runs before the read status test, and either
            // one failing ends construction here.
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

            VoltageGain = 0.012F;

            this.FanControlRegisterCount = 5;

            // This first value does not last: after InitiObjects builds the register lists, the
            // count is replaced by the result of RetrieveFanControlAmount.
            this.ActualFanControlRegisterCount = RetrieveFanTachometerAmount();
            this.FanTachometerCount = this.RetrieveFanTachometerAmount();
            this.TemperatureCount = 3;
            this.VoltageCount = 7;
            this.MaxPwmValue = 255;
            // Fills the register lists. SetupFanControl4ToAutomaticOperation and
            // SetupFanControl5ToAutomaticOperation do nothing while the PWM list is empty.
            this.InitiObjects();
            this.ActualFanControlRegisterCount = this.RetrieveFanControlAmount();

            InitFanExtraVectorRegisters();

            if (CheckEnableVectorRegisters() == true)
            {
                ResetExtraVectorRegisters();
            }
        }

        /// <summary>
        /// When bEnable is set, this first switches the output register and then copies fan control
        /// 0's Smart Guardian settings onto index 3. When it is clear, it writes a fixed config
        /// instead: zero off and start limits, start PWM 0, slope 0 and full speed at 130.
        /// Exceptions from either step are rethrown unchanged.
        /// </summary>
        public void EnableFanControl4ToAutomaticOperation( bool bEnable )
        {
            try {
                SetupFanControl4ToAutomaticOperation(bEnable);

                SmartGuardianFanConfig config = new SmartGuardianFanConfig();
                if (bEnable == true) {
                    this.GetFanSmartGuardianConfig(0, ref config);
                } else { 
                    config.TemperatureLimitValueOfFanOff = 0;
                    config.TemperatureLimitValueOfFanStart = 0;
                    config.TemperatureLimitValueOfFanFullSpeed = 130;
                    config.StartPWM = 0;
                    config.Slope = 0.0F;
                    config.DeltaTemperature = 0;
                    config.TargetZoneBoundary = 0;
                    config.FanSpeed = 0;
                }
                this.SetFanSmartGuardianConfig(3, config);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// Same sequence as the fan control 4 method, but for index 4, whose setup also changes
        /// bits 7:6 of register 0x67.
        /// </summary>
        public void EnableFanControl5ToAutomaticOperation(bool bEnable)
        {
            try
            {
                SetupFanControl5ToAutomaticOperation(bEnable);

                SmartGuardianFanConfig config = new SmartGuardianFanConfig();
                if (bEnable == true)
                {
                    this.GetFanSmartGuardianConfig(0, ref config);
                }
                else
                {
                    config.TemperatureLimitValueOfFanOff = 0;
                    config.TemperatureLimitValueOfFanStart = 0;
                    config.TemperatureLimitValueOfFanFullSpeed = 130;
                    config.StartPWM = 0;
                    config.Slope = 0.0F;
                    config.DeltaTemperature = 0;
                    config.TargetZoneBoundary = 0;
                    config.FanSpeed = 0;
                }
                this.SetFanSmartGuardianConfig(4, config);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Order matters. SetupFanControl4ToAutomaticOperation uses index 3 (0x7F) and
        /// SetupFanControl5ToAutomaticOperation uses index 4 (0xA7), so inserting or reordering
        /// entries changes which registers they rewrite. The list is cleared before refilling, so
        /// repeated calls do not add duplicates.
        /// </summary>
        protected override void InitPWMControlRegisters()
        {
            if (m_pwmControlRegisters == null)
                m_pwmControlRegisters = new List<byte>();

            if (m_pwmControlRegisters.Count > 0)
                m_pwmControlRegisters.Clear();

            m_pwmControlRegisters.Add(0x15);
            m_pwmControlRegisters.Add(0x16);
            m_pwmControlRegisters.Add(0x17);
            m_pwmControlRegisters.Add(0x7F);
            m_pwmControlRegisters.Add(0xA7);
            m_pwmControlRegisters.Add(0xAF);
        }

        /// <summary>
        /// Counts the outputs in use, from 0 to 5. Each of the first three outputs counts if it is
        /// in Smart Guardian mode, and indexes 3 and 4 count when CheckActivated reports them.
        /// Example: PWM1 and PWM3 in Smart Guardian mode with index 4 activated gives 3.
        /// </summary>
        protected override int RetrieveFanControlAmount()
        {
            int iRetVal = 0;

            FanControlOutputModeSelection pwm1Out = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection pwm2Out = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection pwm3Out = FanControlOutputModeSelection.OnOffMode;

            this.GetFanControlOutputModeSelection(out pwm1Out, out pwm2Out, out pwm3Out);

            if (pwm1Out == FanControlOutputModeSelection.SmartGuardianMode)
            {
                iRetVal++;
            }

            if (pwm2Out == FanControlOutputModeSelection.SmartGuardianMode)
            {
                iRetVal++;
            }

            if (pwm3Out == FanControlOutputModeSelection.SmartGuardianMode)
            {
                iRetVal++;
            }

            if (CheckActivated(3) == true)
            {
                iRetVal++;
            }

            if (CheckActivated(4) == true)
            {
                iRetVal++;
            }

            return iRetVal;
        }

        protected void SetupFanControl4ToAutomaticOperation(bool bEnable)
        {
            bool bReadStatus = false;
            byte fanControl = 0;
            byte cRetVal = 0;

            if (m_pwmControlRegisters.Count == 0)
                return;

            try
            {
                fanControl = Convert.ToByte(m_pwmControlRegisters[3]);
                cRetVal = this.ReadByte(fanControl, out bReadStatus);

                // A failed read returns without writing, as does an empty PWM list, so the caller
                // gets no error and the register keeps its old value.
                if (bReadStatus == false)
                    return;
                // Enabling clears bits 7 and 2 (mask 0x7B) and sets bit 6, which undoes the
                // disable branch. For example, 0x84 becomes 0x40.
                if (bEnable == true)
                {
                    // Close Voltage Control Mode and set Voltage value 192.
                    cRetVal &= 0x7B;
                    cRetVal |= 0x40;
                    bReadStatus = this.WriteByte(fanControl, cRetVal);
                }
                else // Set PWM output mode default.
                {
                    cRetVal |= 0x84;
                    // Sets bits 7 and 2 and clears bit 6. Example: 0x40 gives 0x84.
                    cRetVal &= 0xBF;
                    bReadStatus = this.WriteByte(fanControl, cRetVal);
                }
            }
            catch
            {
                throw;
            }
        }

        protected void SetupFanControl5ToAutomaticOperation(bool bEnable)
        {
            bool bReadStatus = false;
            byte fanFollow = 0;
            byte fanControl5 = 0;
            byte cRetVal = 0;
            int iRetVal = 0;

            if (m_pwmControlRegisters.Count == 0)
                return;

            try
            {
                // Both registers are read before anything is written. Each write failure then
                // stops the sequence, so 0x67 can end up changed while the fan control 5 register
                // is not.
                fanFollow = this.ReadByte(PROCHOT_CONTROL_REGISTER, out bReadStatus);

                if (bReadStatus == false)
                    return;

                fanControl5 = Convert.ToByte(m_pwmControlRegisters[4]);
                cRetVal = this.ReadByte(fanControl5, out bReadStatus);

                if (bReadStatus == false)
                    return;

                if (bEnable == true)
                {
                    //Close fan follow mode.                 
                    iRetVal = fanFollow;
                    // Clearing bits 7:6 keeps the value in 0..63, so Convert.ToByte cannot
                    // overflow. For example, 0xD5 becomes 0x15.
                    iRetVal &= (~(0xC0));
                    bReadStatus = this.WriteByte(PROCHOT_CONTROL_REGISTER, Convert.ToByte(iRetVal));

                    if (bReadStatus == false)
                        return;

                    // Close Voltage Control Mode and set Voltage value 192.
                    cRetVal &= 0x7B;
                    cRetVal |= 0x40;
                    bReadStatus = this.WriteByte(fanControl5, cRetVal);

                    if (bReadStatus == false)
                        return;
                }
                else // Set PWM output mode default.
                {
                    // Open fan follow mode. -- The correct answer is enable fan boost mode.
                    iRetVal = fanFollow;
                    // Setting bits 7:6 keeps the value at most 255. For example, 0x15 becomes
                    // 0xD5.
                    iRetVal |= (0xC0);
                    bReadStatus = this.WriteByte(PROCHOT_CONTROL_REGISTER, Convert.ToByte(iRetVal));

                    if (bReadStatus == false)
                        return;

                    // Unlike the fan control 4 default, this clears bits 6 and 2 (mask 0xBB) and
                    // sets only bit 7. For example, 0x44 becomes 0x80.
                    cRetVal &= 0xBB;
                    cRetVal |= 0x80;
                    bReadStatus = this.WriteByte(fanControl5, cRetVal);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds each lookup table in turn. The PWM list comes from this class's override, and the
        /// other lists come from the base methods.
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
