using System;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <summary>
    /// Defines shared methods for ITE 87xx chips.
    /// </summary>
    internal class IT87XX : IT8XXXBase
    {
        /// <summary>
        /// Descript a index of fan control register.
        /// </summary>
        protected const int VAL_FAN_CONTROL_1 = 0;

        /// <summary>
        /// Descript a index of fan control register.
        /// </summary>
        protected const int VAL_FAN_CONTROL_2 = 1;

        /// <summary>
        /// Descript a index of fan control register.
        /// </summary>
        protected const int VAL_FAN_CONTROL_3 = 2;

        /// <summary>
        /// Descript a index of fan control register.
        /// </summary>
        protected const int VAL_FAN_CONTROL_4 = 3;

        /// <summary>
        /// Descript a index of fan control register.
        /// </summary>
        protected const int VAL_FAN_CONTROL_5 = 4;

        /// <summary>
        /// Descript a index of fan control register. 
        /// </summary>
        protected const int VAL_FAN_CONTROL_6 = 5;

        /// <summary>
        /// Cache for special vector registers for extra fans. 
        /// </summary>
        protected List<SpecialFanControlModeExtraVectorRegister> m_specialFanControlModeExtraVectorRegisters;

        /// <summary>
        /// Sets the controller of a fan speed on the controllable fan.
        /// </summary>
        /// <param name="fanControlIndex">Index of the target fan.</param>
        /// <param name="newValue">Fan speed controller value.</param>
        public virtual void SetControl(int fanControlIndex, int newValue)
        {
            byte newData = 0;
            int convData = 0;

            // The index must fall within m_pwmControlRegisters, which is filled by
            // InitPWMControlRegisters; calling before that fills it fails here.
            if (fanControlIndex < 0 || fanControlIndex >= m_pwmControlRegisters.Count)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // Halves the input before writing; for example 200 becomes 100. Inputs from 0 to 511
            // fit a byte, anything larger makes Convert.ToByte throw OverflowException.
            convData = newValue >> 1;
            newData = Convert.ToByte(convData);
            WriteByte(m_pwmControlRegisters[fanControlIndex], newData);
        }

        /// <summary>
        /// Sets the automatic fan control mode starting fan speed value range from 0 to 127.
        /// </summary>
        /// <param name="fanControlIndex">Index of the target fan.</param>
        /// <param name="pwmValue">Fan speed control value.</param>
        public virtual void SetStartPWM(int fanControlIndex, byte pwmValue)
        {
            try
            {
                UpdateStartPWM(fanControlIndex, pwmValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the fan tachometer enable status.
        /// </summary>
        /// <param name="fanControlIndex">Index of the target fan.</param>
        /// <param name="pbEnable">True if the target tachometer is enable; otherwise, false.</param>
        public virtual void GetFanTachometerEnableStatus(int fanControlIndex, out bool pbEnable)
        {
            bool fanTac1Enable = false;
            bool fanTac2Enable = false;
            bool fanTac3Enable = false;
            bool fanTac4Enable = false;
            bool fanTac5Enable = false;

            try
            {
                pbEnable = false;
                // Indexes 0 to 2 read register 0x13 and indexes 3 and up read register 0x0C, so
                // only one register is read per call.
                if (fanControlIndex < 3)
                {
                    RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
                }
                else
                {
                    GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
                }

                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        pbEnable = fanTac1Enable;
                        break;

                    case VAL_FAN_CONTROL_2:
                        pbEnable = fanTac2Enable;
                        break;

                    case VAL_FAN_CONTROL_3:
                        pbEnable = fanTac3Enable;
                        break;

                    case VAL_FAN_CONTROL_4:
                        pbEnable = fanTac4Enable;
                        break;

                    case VAL_FAN_CONTROL_5:
                        pbEnable = fanTac5Enable;
                        break;

                    // Indexes beyond 4 report false rather than throwing, even though a sixth
                    // control register exists.
                    default:
                        pbEnable = false;
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the fan tachometer 0, 1 and 2 the enable status.
        /// </summary>
        /// <param name="fanTac1Enable">True if tachometer 0 is enable; otherwise, false.</param>
        /// <param name="fanTac2Enable">True if tachometer 1 is enable; otherwise, false.</param>
        /// <param name="fanTac3Enable">True if tachometer 2 is enable; otherwise, false.</param>
        public virtual void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            try
            {
                RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables fan tachometer status.
        /// </summary>
        /// <param name="fanTac1Enable">True to enable tachometer 0; otherwise, false.</param>
        /// <param name="fanTac2Enable">True to enable tachometer 1; otherwise, false.</param>
        /// <param name="fanTac3Enable">True to enable tachometer 2; otherwise, false.</param>
        public virtual void EnableFanTachometer(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            try
            {
                UpdateFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the fan tachometer 0 and 1 the enable status.
        /// </summary>
        /// <param name="fanTac4Enable">True if tachometer 3 is enable; otherwise, false.</param>
        /// <param name="fanTac5Enable">True if tachometer 4 is enable; otherwise, false.</param>
        public virtual void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            try
            {
                RetrieveFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables fan tachometer 4 and 5.
        /// </summary>
        /// <param name="fanTac4Enable">True to enable tachometer 3; otherwise, false.</param>
        /// <param name="fanTac5Enable">True to enable tachometer 4; otherwise, false.</param>
        public virtual void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            try
            {
                UpdateFanTachometer4And5EnableStatus(fanTac4Enable, fanTac5Enable);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the fan control output mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the target fan.</param>
        /// <param name="modeSelection">Supportted fan output control mode.</param>
        public virtual void GetFanControlOutputModeSelection(int fanControlIndex, out FanControlOutputModeSelection modeSelection)
        {
            FanControlOutputModeSelection fanControlOutputMode1 = FanControlOutputModeSelection.SmartGuardianMode;
            FanControlOutputModeSelection fanControlOutputMode2 = FanControlOutputModeSelection.SmartGuardianMode;
            FanControlOutputModeSelection fanControlOutputMode3 = FanControlOutputModeSelection.SmartGuardianMode;

            modeSelection = FanControlOutputModeSelection.SmartGuardianMode;
            // Any failure while reading falls back to SmartGuardianMode instead of propagating.
            try
            {
                GetFanControlOutputModeSelection(out fanControlOutputMode1, out fanControlOutputMode2, out fanControlOutputMode3);
                // Only indexes 0 to 2 map to a mode; other indexes keep the SmartGuardianMode
                // default.
                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        modeSelection = fanControlOutputMode1;
                        break;
                    case VAL_FAN_CONTROL_2:
                        modeSelection = fanControlOutputMode2;
                        break;
                    case VAL_FAN_CONTROL_3:
                        modeSelection = fanControlOutputMode3;
                        break;
                }
            }
            catch
            {
                modeSelection = FanControlOutputModeSelection.SmartGuardianMode;
            }
        }

        /// <summary>
        /// Gets the fan control output mode.
        /// </summary>
        /// <param name="fanControlOutputMode1">Descript which mode to be used for fan 1.</param>
        /// <param name="fanControlOutputMode2">Descript which mode to be used for fan 2.</param>
        /// <param name="fanControlOutputMode3">Descript which mode to be used for fan 3.</param>
        public virtual void GetFanControlOutputModeSelection(out FanControlOutputModeSelection fanControlOutputMode1, out FanControlOutputModeSelection fanControlOutputMode2, out FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bResult = false;
            int convRegData = 0;
            int unitFlag = 0;

            fanControlOutputMode1 = FanControlOutputModeSelection.SmartGuardianMode;
            fanControlOutputMode2 = FanControlOutputModeSelection.SmartGuardianMode;
            fanControlOutputMode3 = FanControlOutputModeSelection.SmartGuardianMode;

            try
            {
                // Bits 0, 1 and 2 of register 0x13 give the modes of fans 1 to 3; for example 0x05
                // gives 1, 0 and 1. The read result flag is not checked here.
                convRegData = ReadByte(0x13, out bResult);
                unitFlag = convRegData & 0x01;
                // The bit value is cast straight to the enum, so this depends on the enum's
                // numeric values being 0 and 1.
                fanControlOutputMode1 = (FanControlOutputModeSelection)unitFlag;
                unitFlag = (convRegData >> 1) & 0x01;
                fanControlOutputMode2 = (FanControlOutputModeSelection)unitFlag;
                unitFlag = (convRegData >> 2) & 0x01;
                fanControlOutputMode3 = (FanControlOutputModeSelection)unitFlag;
            }
            catch
            {
                fanControlOutputMode1 = FanControlOutputModeSelection.SmartGuardianMode;
                fanControlOutputMode2 = FanControlOutputModeSelection.SmartGuardianMode;
                fanControlOutputMode3 = FanControlOutputModeSelection.SmartGuardianMode;
            }
        }

        /// <summary>
        /// Sets the fan control output mode.
        /// </summary>
        /// <param name="fanControlOutputMode1">Descript which mode to be used for fan 1.</param>
        /// <param name="fanControlOutputMode2">Descript which mode to be used for fan 2.</param>
        /// <param name="fanControlOutputMode3">Descript which mode to be used for fan 3.</param>
        public virtual void SetFanControlOutputModeSelection(FanControlOutputModeSelection fanControlOutputMode1, FanControlOutputModeSelection fanControlOutputMode2, FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bResult = false;
            int convRegData = 0;

            try
            {
                // Read-modify-write keeps the other bits of 0x13, including the tachometer enable
                // bits 4 to 6.
                convRegData = ReadByte(0x13, out bResult);
                // A failed read leaves the register untouched rather than writing a guessed value.
                if (!bResult)
                {
                    return;
                }

                if (fanControlOutputMode1 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    // SmartGuardianMode sets the fan's bit and any other mode clears it; for
                    // example 0x10 with all three in SmartGuardianMode becomes 0x17.
                    convRegData |= 0x01;
                }
                else
                {
                    convRegData &= 0xFE;
                }

                if (fanControlOutputMode2 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    convRegData |= 0x02;
                }
                else
                {
                    convRegData &= 0xFD;
                }

                if (fanControlOutputMode3 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    convRegData |= 0x04;
                }
                else
                {
                    convRegData &= 0xFB;
                }

                bResult = WriteByte(0x13, (byte)convRegData);
                if (!bResult)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inits the smart guardian automatic mode registers.
        /// </summary>
        protected virtual void InitSmartGuardianAutomaticModeRegisters()
        {
            // Rebuilds the list from scratch so repeated calls never add duplicate entries.
            if (null == m_smartGuardianAutomaticModeRegisters)
            {
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
            }

            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
            {
                m_smartGuardianAutomaticModeRegisters.Clear();
            }

            // Entry order is the fan index; fans 1 to 4 use blocks of eight registers from 0x60,
            // and fans 5 and 6 use blocks from 0xA0.
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x60
                ,
                TemperatureLimitValueOfFanStart = 0x61
                ,
                TemperatureLimitValueOfFullSpeed = 0x62
                ,
                StartPwm = 0x63
                ,
                Control = 0x64
                ,
                DeltaTemperature = 0x65
                ,
                TargetZone = 0x66
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x68
                ,
                TemperatureLimitValueOfFanStart = 0x69
                ,
                TemperatureLimitValueOfFullSpeed = 0x6a
                ,
                StartPwm = 0x6b
                ,
                Control = 0x6c
                ,
                DeltaTemperature = 0x6d
                ,
                TargetZone = 0x6e
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x70
                ,
                TemperatureLimitValueOfFanStart = 0x71
                ,
                TemperatureLimitValueOfFullSpeed = 0x72
                ,
                StartPwm = 0x73
                ,
                Control = 0x74
                ,
                DeltaTemperature = 0x75
                ,
                TargetZone = 0x76
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x78
                ,
                TemperatureLimitValueOfFanStart = 0x79
                ,
                TemperatureLimitValueOfFullSpeed = 0x7a
                ,
                StartPwm = 0x7b
                ,
                Control = 0x7c
                ,
                DeltaTemperature = 0x7d
                ,
                TargetZone = 0x7e
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0xa0
                ,
                TemperatureLimitValueOfFanStart = 0xa1
                ,
                TemperatureLimitValueOfFullSpeed = 0xa2
                ,
                StartPwm = 0xa3
                ,
                Control = 0xa4
                ,
                DeltaTemperature = 0xa5
                ,
                TargetZone = 0xa6
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0xa8
                ,
                TemperatureLimitValueOfFanStart = 0xa9
                ,
                TemperatureLimitValueOfFullSpeed = 0xaa
                ,
                StartPwm = 0xab
                ,
                Control = 0xac
                ,
                DeltaTemperature = 0xad
                ,
                TargetZone = 0xae
            });
        }

        /// <summary>
        /// Reads the fan tachometer enable status from registers.
        /// </summary>
        /// <param name="fanTac1Enable">True if tachometer 0 is enable; otherwise, false.</param>
        /// <param name="fanTac2Enable">True if tachometer 1 is enable; otherwise, false.</param>
        /// <param name="fanTac3Enable">True if tachometer 2 is enable; otherwise, false.</param>
        protected virtual void RetrieveFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            bool bResult = false;
            int convRegData = 0;
            int unitFlag = 0;

            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;
            try
            {
                // Bits 4, 5 and 6 of register 0x13 hold the enables for tachometers 1 to 3. The
                // read result flag is not checked here.
                convRegData = ReadByte(0x13, out bResult);
                unitFlag = (convRegData >> 4) & 0x01;
                if (unitFlag == 1)
                {
                    fanTac1Enable = true;
                }

                unitFlag = (convRegData >> 5) & 0x01;
                if (unitFlag == 1)
                {
                    fanTac2Enable = true;
                }

                unitFlag = (convRegData >> 6) & 0x01;
                if (unitFlag == 1)
                {
                    fanTac3Enable = true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the fan tachometer 4 and 5 enable status from registers.
        /// </summary>
        /// <param name="fanTac4Enable">True if tachometer 3 is enable; otherwise, false.</param>
        /// <param name="fanTac5Enable">True if tachometer 4 is enable; otherwise, false.</param>
        protected virtual void RetrieveFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            int newData = 0;
            int unitFlag = 0;
            bool bResult = false;

            fanTac4Enable = false;
            fanTac5Enable = false;
            try
            {
                // Tachometers 4 and 5 use bits 4 and 5 of register 0x0C; a failed read reports
                // both as disabled.
                newData = ReadByte(0x0C, out bResult);
                if (!bResult)
                {
                    return;
                }

                unitFlag = (newData >> 4) & 0x01;
                if (unitFlag == 1)
                {
                    fanTac4Enable = true;
                }

                unitFlag = (newData >> 5) & 0x01;
                if (unitFlag == 1)
                {
                    fanTac5Enable = true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets fan tachometer count
        /// </summary>
        /// <returns>
        /// Returns fan tachometer outputs count.
        /// </returns>
        protected virtual int RetrieveFanTachometerAmount()
        {
            int tachometerCount = 0;

            bool tachometer1Enable = false;
            bool tachometer2Enable = false;
            bool tachometer3Enable = false;
            bool tachometer4Enable = false;
            bool tachometer5Enable = false;

            try
            {
                // The count is the number of set enable bits across both registers, from 0 to 5.
                RetrieveFanTachometerEnableStatus(out tachometer1Enable, out tachometer2Enable, out tachometer3Enable);
                RetrieveFanTachometer4And5EnableStatus(out tachometer4Enable, out tachometer5Enable);

                if (tachometer1Enable)
                {
                    tachometerCount++;
                }

                if (tachometer2Enable)
                {
                    tachometerCount++;
                }

                if (tachometer3Enable)
                {
                    tachometerCount++;
                }

                if (tachometer4Enable)
                {
                    tachometerCount++;
                }

                if (tachometer5Enable)
                {
                    tachometerCount++;
                }
            }
            catch
            {
                throw;
            }

            return tachometerCount;
        }

        /// <summary>
        /// Gets fan control count
        /// </summary>
        /// <returns>
        /// Returns fan control outputs count.
        /// </returns>
        protected virtual int RetrieveFanControlAmount()
        {
            // Only the three outputs in register 0x13 are counted here; subclasses may add more.
            int fanControlCount = 0;

            FanControlOutputModeSelection controlOutputMode1 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection controlOutputMode2 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection controlOutputMode3 = FanControlOutputModeSelection.OnOffMode;

            GetFanControlOutputModeSelection(out controlOutputMode1, out controlOutputMode2, out controlOutputMode3);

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

            return fanControlCount;
        }

        /// <summary>
        /// Updates the automatic fan control mode starting fan speed value register.
        /// </summary>
        /// <param name="fanControlIndex">Index of the target fan.</param>
        /// <param name="pwmValue">Fan speed control PWM value from 0 to 127.</param>
        protected virtual void UpdateStartPWM(int fanControlIndex, int pwmValue)
        {
            bool retVal = false;
            byte newStartPWM = 0;

            // Both the declared register count and the size of the register list bound the index;
            // negative indexes are not rejected here.
            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // With no automatic-mode registers set up, the call does nothing rather than failing.
            if (null == this.m_smartGuardianAutomaticModeRegisters || 0 == this.m_smartGuardianAutomaticModeRegisters.Count)
            {
                return;
            }

            if (fanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // Larger values are clamped to MaxPwmValue; negative values are not clamped, so
            // Convert.ToByte throws OverflowException.
            if (pwmValue > MaxPwmValue)
            {
                pwmValue = MaxPwmValue;
            }

            SmartGuardianAutomaticModeRegister targetFanRegisters = this.m_smartGuardianAutomaticModeRegisters[fanControlIndex];
            try
            {
                newStartPWM = Convert.ToByte(pwmValue);
                // A failed write is only logged to the console and does not throw.
                retVal = WriteByte(targetFanRegisters.StartPwm, newStartPWM);
                if (false == retVal)
                {
                    Console.WriteLine("Error: Fail to write startPWM.");
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables fan tachometer status.
        /// </summary>
        /// <param name="fanTac1Enable">True to enable tachometer 0; otherwise, false.</param>
        /// <param name="fanTac2Enable">True to enable tachometer 1; otherwise, false.</param>
        /// <param name="fanTac3Enable">True to enable tachometer 2; otherwise, false.</param>
        protected virtual void UpdateFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            int newData = 0;
            bool retVal = false;

            try
            {
                // Read-modify-write keeps bits 0 to 2 of 0x13, the fan output mode bits,
                // unchanged.
                newData = ReadByte(0x13, out retVal);
                if (!retVal)
                {
                    return;
                }

                // Each flag sets or clears one bit; for example 0x07 with all flags true becomes
                // 0x77.
                if (fanTac1Enable)
                {
                    newData |= 0x10;
                }
                else
                {
                    newData &= 0xEF;
                }

                if (fanTac2Enable)
                {
                    newData |= 0x20;
                }
                else
                {
                    newData &= 0xDF;
                }
                if (fanTac3Enable)
                {
                    newData |= 0x40;
                }
                else
                {
                    newData &= 0xBF;
                }

                retVal = WriteByte(0x13, (byte)newData);
                if (!retVal)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables fan tachometer 4 and 5 status.
        /// </summary>
        /// <param name="fanTac4Enable">True to enable tachometer 3; otherwise, false.</param>
        /// <param name="fanTac5Enable">True to enable tachometer 4; otherwise, false.</param>
        protected virtual void UpdateFanTachometer4And5EnableStatus(bool fanTac4Enable, bool fanTac5Enable)
        {
            int newData = 0;
            bool retVal = false;

            try
            {
                // Only bits 4 and 5 of 0x0C change; every other bit keeps its read value.
                newData = ReadByte(0x0C, out retVal);
                if (!retVal)
                {
                    return;
                }

                if (fanTac4Enable)
                {
                    newData |= 0x10;
                }
                else
                {
                    newData &= 0xEF;
                }

                if (fanTac5Enable)
                {
                    newData |= 0x20;
                }
                else
                {
                    newData &= 0xDF;
                }

                retVal = WriteByte(0x0C, (byte)newData);
                if (!retVal)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inits the fan extra vector registers.
        /// </summary>
        protected virtual void InitFanExtraVectorRegisters()
        {
            // Rebuilds the list so repeated calls never add duplicates.
            if (null == this.m_specialFanControlModeExtraVectorRegisters)
            {
                this.m_specialFanControlModeExtraVectorRegisters = new List<SpecialFanControlModeExtraVectorRegister>();
            }

            if (this.m_specialFanControlModeExtraVectorRegisters.Count > 0)
            {
                this.m_specialFanControlModeExtraVectorRegisters.Clear();
            }

            // The first entry belongs to fan 4 and the second to fan 5; CheckEnableVectorRegisters
            // relies on this order.
            this.m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister()
            {
                StartLimit = 0x90,
                Slope = 0x91,
                DeltaTemperature = 0x92,
                RangeSelection = 0x93
            });

            this.m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister()
            {
                StartLimit = 0x94,
                Slope = 0x95,
                DeltaTemperature = 0x96,
                RangeSelection = 0x97
            });
        }

        /// <summary>
        /// Reset extra vector registers to default value.
        /// </summary>
        protected virtual void ResetExtraVectorRegisters()
        {
            // Builds the register list on demand so a reset works before initialisation.
            if (null == this.m_specialFanControlModeExtraVectorRegisters)
            {
                this.InitFanExtraVectorRegisters();
            }

            if (null == this.m_specialFanControlModeExtraVectorRegisters)
            {
                return;
            }

            if (0 == this.m_specialFanControlModeExtraVectorRegisters.Count)
            {
                return;
            }

            // [FBM4] Start limit(2C - 30) = 0xFF
            // [FBM4] Slope(26 - 24) = 0x0
            // [FBM4] Ahead temperature(1C - 18) = 0x0
            foreach (SpecialFanControlModeExtraVectorRegister newRegRecord in this.m_specialFanControlModeExtraVectorRegisters)
            {
                // 0xFF start limit with zero slope and zero delta is the pattern
                // CheckEnableVectorRegisters treats as inactive.
                this.Write2FanExtraVector(newRegRecord, 0xFF, 0x00, 0x00);
            }
        }

        /// <summary>
        /// Checks whether extra vector registers must be enable.
        /// </summary>
        /// <returns> Return true if extra vector registers must be enable,otherwise return false.</returns>
        protected virtual bool CheckEnableVectorRegisters()
        {
            bool bFan4EnableExVector = false;
            byte convStartLimitOfVector4 = 0;
            byte convSlopeOfVector4 = 0;
            byte convDeltaTempOfVector4 = 0;

            byte convStartLimitOfVector5 = 0;
            byte convSlopeOfVector5 = 0;
            byte convDeltaTempOfVector5 = 0;

            if (null == this.m_specialFanControlModeExtraVectorRegisters)
            {
                return bFan4EnableExVector;
            }

            if (0 == this.m_specialFanControlModeExtraVectorRegisters.Count)
            {
                return bFan4EnableExVector;
            }

            // Only the first two entries are read; any further entries are ignored.
            for (int index = 0; index < this.m_specialFanControlModeExtraVectorRegisters.Count; index++)
            {
                if (0 == index)
                {
                    this.Read4FanExtraVector(
                        this.m_specialFanControlModeExtraVectorRegisters[index],
                        out convStartLimitOfVector4,
                        out convSlopeOfVector4,
                        out convDeltaTempOfVector4);
                }
                else if (1 == index)
                {
                    this.Read4FanExtraVector(
                        this.m_specialFanControlModeExtraVectorRegisters[index],
                        out convStartLimitOfVector5,
                        out convSlopeOfVector5,
                        out convDeltaTempOfVector5);
                }
            }

            // Returns false only when both vectors hold exactly 0xFF, 0 and 0. A failed read
            // leaves a start limit of 0, so a read failure counts as active.
            if (0xFF == convStartLimitOfVector4 && 0x0 == convSlopeOfVector4 && 0x0 == convDeltaTempOfVector4
              && 0xFF == convStartLimitOfVector5 && 0x0 == convSlopeOfVector5 && 0x0 == convDeltaTempOfVector5)
            {
                return bFan4EnableExVector;
            }

            bFan4EnableExVector = true;
            return bFan4EnableExVector;
        }

        /// <summary>
        /// Writes 2 fan extra vector to registesr.
        /// </summary>
        /// <param name="newExtraVector">Struct contains register indexes for the extra vector.</param>
        /// <param name="temperatureLimitValueOfFanStart">Temperature start limit value of FAN</param>
        /// <param name="slope">Slope for extra vector.</param>
        /// <param name="deltaTemperature">Ahead delta temperature of extra vector.</param>
        protected virtual void Write2FanExtraVector(
          SpecialFanControlModeExtraVectorRegister newExtraVector,
          byte temperatureLimitValueOfFanStart,
          byte slope,
          byte deltaTemperature)
        {
            bool bResult = false;

            //[FBM4] Start limit - 0xFF.
            bResult = false;
            // Writes stop at the first failure, which can leave the vector partly written. The
            // range selection register is never written.
            bResult = this.WriteByte(newExtraVector.StartLimit, temperatureLimitValueOfFanStart);
            if (!bResult)
            {
                return;
            }

            //[FBM4] Slope - 0x0.
            bResult = false;
            bResult = this.WriteByte(newExtraVector.Slope, slope);
            if (!bResult)
            {
                return;
            }

            //[FBM4] Ahead temperature - 0x0.
            bResult = false;
            bResult = this.WriteByte(newExtraVector.DeltaTemperature, deltaTemperature);
        }

        /// <summary>
        /// Reads 4 fan extra vector data from registers.
        /// </summary>
        /// <param name="newExtraVector">Struct contains register indexes for extra vector.</param>
        /// <param name="pTemperatureLimitValueOfFanStart">Temperature start limit value of FAN</param>
        /// <param name="pSlope">Slope for extra vector.</param>
        /// <param name="pDeltaTemperature">Ahead delta temperature of extra vector.</param>
        protected virtual void Read4FanExtraVector(
          SpecialFanControlModeExtraVectorRegister newExtraVector,
          out byte pTemperatureLimitValueOfFanStart,
          out byte pSlope,
          out byte pDeltaTemperature)
        {
            bool bResult = false;
            byte convRegData = 0;

            // Values stay zero for every field after the first read that fails.
            pTemperatureLimitValueOfFanStart = 0;
            pSlope = 0x0;
            pDeltaTemperature = 0x0;

            //[FBM4] Start limit - 0xFF.
            bResult = false;
            convRegData = this.ReadByte(newExtraVector.StartLimit, out bResult);
            if (!bResult)
            {
                return;
            }

            pTemperatureLimitValueOfFanStart = convRegData;

            //[FBM4] Slope - 0x0.
            bResult = false;
            convRegData = this.ReadByte(newExtraVector.Slope, out bResult);
            if (!bResult)
            {
                return;
            }

            pSlope = convRegData;

            //[FBM4] Ahead temperature - 0x0.
            bResult = false;
            convRegData = this.ReadByte(newExtraVector.DeltaTemperature, out bResult);
            if (!bResult)
            {
                return;
            }

            pDeltaTemperature = convRegData;
        }
    }
}
