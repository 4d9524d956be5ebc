/*
 * Drives an ITE IT8620E or IT8628E hardware monitor through an index/data register pair at base+5
 * and base+6, building on the IT87XX register tables and read/write methods. The constructor
 * checks the chip model and two identification registers. It then sets the channel counts and
 * builds the PWM, tachometer, voltage, temperature and SmartGuardian register tables. Finally it
 * resets the two extra vector register sets when they are not at their default values. Fans 4 and
 * 5 have their own setup methods, which flip bits in their PWM control registers (fan 5 also
 * changes register 0x67) before a SmartGuardian configuration is written for them.
 */
using System;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <summary>
    /// Defines methods for ITE 8620 chip
    /// </summary>
    internal class IT8620 : IT87XX
    {
        /// <summary>
        /// Describe a prochot control register.
        /// </summary>
        protected const byte PROCHOT_CONTROL_REGISTER = 0x67;

        /// <summary>
        /// Initializes a new instance of the IT8620 class.
        /// </summary>
        /// <param name="chip">Chip type enumeration</param>
        /// <param name="baseAddress">Chip base address.</param>
        /// <param name="version">Chip version</param>
        public IT8620(ChipModels chip, UInt16 baseAddress, byte version)
        {
            bool bResult = false;

            // Only IT8620E and IT8628E pass; any other model throws NotSupportedException before
            // any register is touched.
            switch (chip)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    bResult = true;
                    break;

                default:
                    bResult = false;
                    break;
            }

            if (!bResult)
            {
                throw new NotSupportedException();
            }

            this.MutexName = "IT87XXECMutex";
            this.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            // The data register follows the address register, e.g. base 0x0A30 gives 0x0A35 and
            // 0x0A36.
            this.AddressRegister = (ushort)(baseAddress + 0x05);
            this.DataRegister = (ushort)(baseAddress + 0x06);

            // Bails out if register 0x58 cannot be read or is not 0x90, or if bit 4 of register
            // 0x00 is clear. In that case the constructor returns before the counts and register
            // tables are set up.
            byte headId = this.ReadByte(0x58, out bResult);
            if (!bResult || 0x90 != headId)
            {
                return;
            }

            int nPin87 = this.ReadByte(0x00, out bResult);
            if (0 == (nPin87 & 0x10))
            {
                return;
            }

            if (!bResult)
            {
                return;
            }

            this.VoltageGain = 0.012f;

            // UpdateStartPWM rejects any fan index of 5 or more, so the sixth SmartGuardian entry
            // cannot be reached through it.
            this.FanControlRegisterCount = 5;

            // Counts enabled tachometers from bits 4 to 6 of register 0x13 and bits 4 and 5 of
            // register 0x0C, giving 0 to 5; e.g. 0x13 = 0x70 and 0x0C = 0x10 gives 4.
            this.ActualFanControlRegisterCount = this.RetrieveFanTachometerAmount();
            this.FanTachometerCount = this.RetrieveFanTachometerAmount();
            this.TemperatureCount = 3;
            this.VoltageCount = 7;

            // UpdateStartPWM clamps any requested start PWM above this value, e.g. 300 becomes
            // 255.
            this.MaxPwmValue = 0xff;

            // Builds the PWM register list that the fan 4 and 5 setup methods index into, so it
            // has to run before those methods can do anything.
            this.InitiObjects();

            // Recomputed after the tables are built, replacing the tachometer-based value set
            // above.
            this.ActualFanControlRegisterCount = this.RetrieveFanControlAmount();

            //Initial fan extra vector registers.
            this.InitFanExtraVectorRegisters();

            // Returns true unless both extra vector sets read back start limit 0xFF with slope and
            // delta temperature 0. A failed read leaves the start limit at 0, which also counts as
            // non-default, so the reset then writes 0xFF, 0, 0 to both sets.
            if (CheckEnableVectorRegisters() == true)
            {
                ResetExtraVectorRegisters();
            }
        }

        /// <summary>
        /// Enables fan 4 to automatic control mode.
        /// </summary>
        /// <param name="bEnable">True to enable automatic control mode; otherwise, false.</param>
        public void EnableFanControl4ToAutomaticOperation(bool bEnable)
        {
            try
            {
                // Register bits are changed first; the SmartGuardian settings for fan 4 are
                // written afterwards.
                this.SetupFanControl4ToAutomaticOperation(bEnable);

                // Only the branch taken fills this config, and it is then written as a whole.
                SmartGuardianFanConfig newFanConfig = new SmartGuardianFanConfig();
                if (bEnable)
                {
                    // Enabling copies the configuration read from the fan 1 slot (index 0), so fan
                    // 4 takes fan 1's current settings.
                    this.GetFanSmartGuardianConfig(VAL_FAN_CONTROL_1, ref newFanConfig);               
                }
                else
                {
                    // Disabling writes an all-zero configuration except for the full-speed
                    // temperature limit, which is set to 0x82.
                    newFanConfig.TemperatureLimitValueOfFanOff = (byte)0;
                    newFanConfig.TemperatureLimitValueOfFanStart = (byte)0;
                    newFanConfig.TemperatureLimitValueOfFanFullSpeed = 0x82;
                    newFanConfig.StartPWM = (byte)0;
                    newFanConfig.Slope = 0.0f;
                    newFanConfig.DeltaTemperature = (byte)0;
                    newFanConfig.TargetZoneBoundary = (byte)0;
                    newFanConfig.FanSpeed = 0;                
                }

                // The fan 4 slot is index 3, which in the SmartGuardian table is registers 0x78 to
                // 0x7E.
                this.SetFanSmartGuardianConfig(VAL_FAN_CONTROL_4, newFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables fan 5 to automatic control mode.
        /// </summary>
        /// <param name="bEnable">True to enable automatic control mode; otherwise, false.</param>
        public void EnableFanControl5ToAutomaticOperation(bool bEnable)
        {
            try
            {
                this.SetupFanControl5ToAutomaticOperation(bEnable);

                SmartGuardianFanConfig newFanConfig = new SmartGuardianFanConfig();
                if (bEnable)
                {
                    // This also copies from the fan 1 slot, not from fan 4.
                    this.GetFanSmartGuardianConfig(VAL_FAN_CONTROL_1, ref newFanConfig);
                }
                else
                {
                    newFanConfig.TemperatureLimitValueOfFanOff = (byte)0;
                    newFanConfig.TemperatureLimitValueOfFanStart = (byte)0;
                    newFanConfig.TemperatureLimitValueOfFanFullSpeed = 0x82;
                    newFanConfig.StartPWM = (byte)0;
                    newFanConfig.Slope = 0.0f;
                    newFanConfig.DeltaTemperature = (byte)0;
                    newFanConfig.TargetZoneBoundary = (byte)0;
                    newFanConfig.FanSpeed = 0;
                }
            
                // The fan 5 slot is index 4, which in the SmartGuardian table is registers 0xA0 to
                // 0xA6.
                this.SetFanSmartGuardianConfig(VAL_FAN_CONTROL_5, newFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inits the PWM control registers.
        /// </summary>
        protected override void InitPWMControlRegisters()
        {
            // The list is reused and cleared rather than replaced, so calling this again still
            // leaves exactly six entries.
            if (null == this.m_pwmControlRegisters)
            {
                this.m_pwmControlRegisters = new List<byte>();
            }

            if (this.m_pwmControlRegisters.Count > 0)
            {
                this.m_pwmControlRegisters.Clear();
            }

            // Entries are in fan order so the VAL_FAN_CONTROL constants index them:
            // VAL_FAN_CONTROL_4 (3) gives 0x7F and VAL_FAN_CONTROL_5 (4) gives 0xA7.
            this.m_pwmControlRegisters.Add(0x15); ////Fan1 control register.
            this.m_pwmControlRegisters.Add(0x16); ////Fan2 control register.
            this.m_pwmControlRegisters.Add(0x17); ////Fan3 control register.
            this.m_pwmControlRegisters.Add(0x7F); ////Fan4 control register.
            this.m_pwmControlRegisters.Add(0xA7); ////Fan5 control register.
            this.m_pwmControlRegisters.Add(0xAF); ////Fan6 control register.
        }

        /// <summary>
        /// Gets fan control amount.
        /// </summary>
        /// <returns>Returns fan control outputs count.</returns>
        protected override int RetrieveFanControlAmount()
        {
            int fanControlCount = 0;

            FanControlOutputModeSelection controlOutputMode1 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection controlOutputMode2 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection controlOutputMode3 = FanControlOutputModeSelection.OnOffMode;
            // One call reads register 0x13 once for all three modes; if it throws inside, all
            // three come back as SmartGuardianMode.
            this.GetFanControlOutputModeSelection(out controlOutputMode1, out controlOutputMode2, out controlOutputMode3);

            if (FanControlOutputModeSelection.SmartGuardianMode == controlOutputMode1)
            {
                fanControlCount++;
            }

            if (FanControlOutputModeSelection.SmartGuardianMode == controlOutputMode2)
            {
                fanControlCount++;
            }

            if (FanControlOutputModeSelection.SmartGuardianMode == controlOutputMode3)
            {
                fanControlCount++;
            }

            //Get extra fan output channel count.
            if (this.CheckActivated(VAL_FAN_CONTROL_4))
            {
                fanControlCount++;
            }

            if (this.CheckActivated(VAL_FAN_CONTROL_5))
            {
                fanControlCount++;
            }

            // The result ranges from 0 to 5: three mode bits of register 0x13, plus fans 4 and 5
            // through CheckActivated. For example, modes SmartGuardian, OnOff, SmartGuardian with
            // only fan 4 active gives 3.
            return fanControlCount;
        }

        /// <summary>
        /// Sets up fan 4 for automatic control mode.
        /// </summary>
        /// <param name="bEnable">True to enable fan 4; otherwise, false.</param>
        protected void SetupFanControl4ToAutomaticOperation(bool bEnable)
        {
            bool bResult = false;
            int regAddr = 0;
            int regVal = 0;

            // With no PWM registers listed, the method returns without reading or writing.
            if (0 == this.m_pwmControlRegisters.Count)
            {
                return;
            }

            try
            {
                regAddr = Convert.ToByte(this.m_pwmControlRegisters[VAL_FAN_CONTROL_4]);
                regVal = this.ReadByte((byte)regAddr, out bResult);
                if (!bResult)
                {
                    return;
                }

                // Enable clears bits 7 and 2 and sets bit 6, e.g. 0x84 becomes 0x40. Disable sets
                // bits 7 and 2 and clears bit 6, e.g. 0x40 becomes 0x84. All other bits are kept.
                if (bEnable)
                {
                    regVal &= 0x7B;
                    regVal |= 0x40;
                    bResult = this.WriteByte((byte)regAddr, (byte)regVal);
                }
                else
                {
                    regVal |= 0x84;
                    regVal &= 0xBF;
                    bResult = this.WriteByte((byte)regAddr, (byte)regVal);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets up fan 5 for automatic control mode.
        /// </summary>
        /// <param name="bEnable">True to enable fan 5; otherwise, false.</param>
        protected void SetupFanControl5ToAutomaticOperation(bool bEnable)
        {
            bool bResult = false;
            int regAddr = 0;
            int regVal = 0;
            int validData = 0;
            int newProchotData = 0;

            if (0 == this.m_pwmControlRegisters.Count)
            {
                return;
            }

            try
            {
                // Both registers are read before anything is written, so a failed read leaves both
                // unchanged. Register 0x67 is written first, and a failed write there skips the
                // fan 5 PWM register.
                regVal = this.ReadByte(PROCHOT_CONTROL_REGISTER, out bResult);
                if (!bResult)
                {
                    return;
                }

                regAddr = Convert.ToByte(this.m_pwmControlRegisters[VAL_FAN_CONTROL_5]);
                validData = this.ReadByte((byte)regAddr, out bResult);
                if (!bResult)
                {
                    return;
                }

                if (bEnable)
                {
                    newProchotData = regVal;
                    // Clears the top two bits of register 0x67, e.g. 0xC5 becomes 0x05, then
                    // applies to 0xA7 the same bit changes that fan 4 applies to 0x7F.
                    newProchotData &= 0x3F;
                    bResult = this.WriteByte(PROCHOT_CONTROL_REGISTER, Convert.ToByte(newProchotData));
                    if (!bResult)
                    {
                        return;
                    }

                    validData &= 0x7B;
                    validData |= 0x40;
                    bResult = this.WriteByte((byte)regAddr, (byte)validData);
                    if (!bResult)
                    {
                        return;
                    }
                }
                else
                {
                    newProchotData = regVal;
                    // Sets the top two bits of 0x67. On 0xA7 it clears bits 6 and 2 and sets bit
                    // 7, so unlike fan 4, bit 2 ends up cleared, e.g. 0x44 becomes 0x80.
                    newProchotData |= 0xC0;
                    bResult = this.WriteByte(PROCHOT_CONTROL_REGISTER, Convert.ToByte(newProchotData));
                    if (!bResult)
                    {
                        return;
                    }

                    validData &= 0xBB;
                    validData |= 0x80;
                    bResult = this.WriteByte((byte)regAddr, (byte)validData);
                    if (!bResult)
                    {
                        return;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Initi the main commponent of IT8620 chip.
        /// </summary>
        private void InitiObjects()
        {
            // Builds the tables the rest of the class indexes by fan number: PWM registers for the
            // setup methods and SmartGuardian slots for the start PWM and configuration calls.
            this.InitBuffer4HardwareMonitor();
            this.InitFanTachometerReadingRegisters();
            this.InitPWMControlRegisters();
            this.InitVoltageReadingRegisters();
            this.InitTemperatureReadingRegisters();
           
            //Initial Smart Guardian automatic mode registers.
            this.InitSmartGuardianAutomaticModeRegisters();
        }     
    }
}
