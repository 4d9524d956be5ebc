/*
 * Drives fan-related registers of an IT87xx-family controller through the ReadByte and WriteByte
 * calls of its base class. One main control register is shared: bits 0-2 select each of three fan
 * outputs' mode, and bits 4-6 enable tachometers 1-3. A separate tachometer control register holds
 * the enables for tachometers 4 and 5 in bits 4 and 5. Setters read the register, change only
 * their own bits and write it back, so mode and tachometer settings do not overwrite each other.
 * Two register tables, the SmartGuardian automatic-mode sets and the extra-vector sets, are built
 * by Init methods. The start-PWM and vector methods look their target registers up in those tables
 * by fan index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    public class IT87XXBase : IT8XXXBase
    {                
        /// <summary>
        /// Fan control indices used by the switch statements below; indices 0-2 map to the main
        /// control register bits, and 3 and 4 map to tachometers 4 and 5.
        /// </summary>
        protected const int VAL_FAN_CONTROL_1 = 0;
        protected const int VAL_FAN_CONTROL_2 = 1;
        protected const int VAL_FAN_CONTROL_3 = 2;
        protected const int VAL_FAN_CONTROL_4 = 3;
        protected const int VAL_FAN_CONTROL_5 = 4;
        protected const int VAL_FAN_CONTROL_6 = 5;

        /// <summary>
        /// Filled by InitFanExtraVectorRegisters with two register sets; CheckEnableVectorRegisters
        /// reads at most the first two entries.
        /// </summary>
        protected List<SpecialFanControlModeExtraVectorRegister> m_specialFanControlModeExtraVectorRegisters;

        /// <summary>
        /// The index must fall within m_pwmControlRegisters. newValue is halved before the write,
        /// for example 200 -&gt; 100 and 511 -&gt; 255. A value from 512 upward, or a negative one,
        /// makes Convert.ToByte throw OverflowException.
        /// </summary>
        public virtual void SetControl(int fanControlIndex, int newValue)
        {
            byte bSetVal = 0;
            if (fanControlIndex < 0 || fanControlIndex >= m_pwmControlRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            //newValue \ 2
            bSetVal = System.Convert.ToByte(newValue >> 1);

            WriteByte(m_pwmControlRegisters[fanControlIndex], bSetVal);
        }

        /// <summary>
        /// Passing a byte means pwmValue is never negative here, so only the MaxPwmValue clamp in
        /// UpdateStartPWM can change it.
        /// </summary>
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
        /// Indices below 3, negatives included, read tachometers 1-3 from the main control
        /// register; the others read tachometers 4 and 5. Index 5 and any index outside 0-4 yield
        /// false after the register read.
        /// </summary>
        public virtual void GetFanTachometerEnableStatus(int fanControlIndex, out bool pbEnable)
        {
            bool bFanTac1Enable = false;
            bool bFanTac2Enable = false;
            bool bFanTac3Enable = false;
            bool bFanTac4Enable = false;
            bool bFanTac5Enable = false;
            pbEnable = false;

            try
            {
                // Only one of the two registers is read per call, so the flags for the other group
                // stay false and the switch picks from the group just read.
                if (fanControlIndex < 3)
                {
                    RetrieveFanTachometerEnableStatus(out bFanTac1Enable, out bFanTac2Enable, out bFanTac3Enable);
                }
                else
                {
                    GetFanTachometer4And5EnableStatus(out bFanTac4Enable, out bFanTac5Enable);
                }

                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        pbEnable = bFanTac1Enable;
                        break;
                    case VAL_FAN_CONTROL_2:
                        pbEnable = bFanTac2Enable;
                        break;
                    case VAL_FAN_CONTROL_3:
                        pbEnable = bFanTac3Enable;
                        break;
                    case VAL_FAN_CONTROL_4:
                        pbEnable = bFanTac4Enable;
                        break;
                    case VAL_FAN_CONTROL_5:
                        pbEnable = bFanTac5Enable;
                        break;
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
        /// Only indices 0-2 are mapped; any other index, or any exception from the read, leaves the
        /// result at SmartGuardianMode.
        /// </summary>
        public virtual void GetFanControlOutputModeSelection(int fanControlIndex, out FanControlOutputModeSelection modeSelection)
        {            
            FanControlOutputModeSelection bMode1;
            FanControlOutputModeSelection bMode2;
            FanControlOutputModeSelection bMode3;
            modeSelection = FanControlOutputModeSelection.SmartGuardianMode;

            try
            {
                GetFanControlOutputModeSelection(out bMode1, out bMode2, out bMode3);
                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        modeSelection = bMode1;
                        break;
                    case VAL_FAN_CONTROL_2:
                        modeSelection = bMode2;
                        break;
                    case VAL_FAN_CONTROL_3:
                        modeSelection = bMode3;
                        break;
                }
            }
            catch
            {
                modeSelection = FanControlOutputModeSelection.SmartGuardianMode;
            }
        }

        /// <summary>
        /// A set bit means SmartGuardianMode and a clear bit means OnOffMode. For example, 0x05
        /// gives output 1 SmartGuardian, output 2 On/Off and output 3 SmartGuardian. Any exception
        /// yields SmartGuardianMode for all three.
        /// </summary>
        public virtual void GetFanControlOutputModeSelection(
            out FanControlOutputModeSelection fanControlOutputMode1, 
            out FanControlOutputModeSelection fanControlOutputMode2, 
            out FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bSuccess = false;
            int nVal = 0;
            fanControlOutputMode1 = FanControlOutputModeSelection.SmartGuardianMode;
            fanControlOutputMode2 = FanControlOutputModeSelection.SmartGuardianMode;
            fanControlOutputMode3 = FanControlOutputModeSelection.SmartGuardianMode;

            try
            {
                byte bFan = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bSuccess);
                nVal = bFan & 0x01;
                fanControlOutputMode1 = (nVal == 1) ? FanControlOutputModeSelection.SmartGuardianMode : FanControlOutputModeSelection.OnOffMode;

                nVal = (bFan >> 1) & 0x01;
                fanControlOutputMode2 = (nVal == 1) ? FanControlOutputModeSelection.SmartGuardianMode : FanControlOutputModeSelection.OnOffMode;

                nVal = (bFan >> 2) & 0x01;
                fanControlOutputMode3 = (nVal == 1) ? FanControlOutputModeSelection.SmartGuardianMode : FanControlOutputModeSelection.OnOffMode;
            }
            catch
            {
                fanControlOutputMode1 = FanControlOutputModeSelection.SmartGuardianMode;
                fanControlOutputMode2 = FanControlOutputModeSelection.SmartGuardianMode;
                fanControlOutputMode3 = FanControlOutputModeSelection.SmartGuardianMode;
            }
        }

        /// <summary>
        /// Read-modify-write of bits 0-2 only; each mask such as 0xFE clears one bit and keeps bits
        /// 3-7, including the tachometer enables. If the read fails, nothing is written.
        /// </summary>
        public virtual void SetFanControlOutputModeSelection(
            FanControlOutputModeSelection fanControlOutputMode1,
            FanControlOutputModeSelection fanControlOutputMode2,
            FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bSuccess = false;
            int nVal = 0;

            try
            {
                nVal = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bSuccess);
                if (bSuccess == false)
                {
                    return;
                }

                if (fanControlOutputMode1 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    // Example: a read of 0x70 with SmartGuardian, On/Off, SmartGuardian produces
                    // 0x75.
                    nVal = nVal | 0x01;
                }
                else
                {
                    nVal = nVal & 0xFE;
                }

                if (fanControlOutputMode2 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    nVal = nVal | 0x02;
                }
                else
                {
                    nVal = nVal & 0xFD;
                }

                if (fanControlOutputMode3 == FanControlOutputModeSelection.SmartGuardianMode)
                {
                    nVal = nVal | 0x04;
                }
                else
                {
                    nVal = nVal & 0xFB;
                }

                bSuccess = WriteByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, System.Convert.ToByte(nVal));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds six register sets, one per fan control index, and UpdateStartPWM indexes this
        /// list directly. Each set occupies seven consecutive addresses from its base: 0x60, 0x68,
        /// 0x70 and 0x78, then 0xA0 and 0xA8. Clearing first keeps repeated calls from adding
        /// duplicate sets.
        /// </summary>
        protected virtual void InitSmartGuardianAutomaticModeRegisters()
        {
            if (m_smartGuardianAutomaticModeRegisters == null)
            {
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianFanAutomaticModeRegister>();
            }

            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
            {
                m_smartGuardianAutomaticModeRegisters.Clear();
            }

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66
            });
            
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6A,
                StartPwm = 0x6B,
                Control = 0x6C,
                DeltaTemperature = 0x6D,
                TargetZone = 0x6E
            });
            
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76
            });
            
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x78,
                TemperatureLimitValueOfFanStart = 0x79,
                TemperatureLimitValueOfFullSpeed = 0x7A,
                StartPwm = 0x7B,
                Control = 0x7C,
                DeltaTemperature = 0x7D,
                TargetZone = 0x7E
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0xA0,
                TemperatureLimitValueOfFanStart = 0xA1,
                TemperatureLimitValueOfFullSpeed = 0xA2,
                StartPwm = 0xA3,
                Control = 0xA4,
                DeltaTemperature = 0xA5,
                TargetZone = 0xA6
            });

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0xA8,
                TemperatureLimitValueOfFanStart = 0xA9,
                TemperatureLimitValueOfFullSpeed = 0xAA,
                StartPwm = 0xAB,
                Control = 0xAC,
                DeltaTemperature = 0xAD,
                TargetZone = 0xAE
            });            
        }

        /// <summary>
        /// Bits 4, 5 and 6 of the main control register give tachometers 1, 2 and 3. For example,
        /// 0x50 enables tachometers 1 and 3.
        /// </summary>
        protected virtual void RetrieveFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            bool bSuccess = false;
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;

            try
            {
                byte bFanTacEnable = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bSuccess);
                if (((bFanTacEnable >> 4) & 0x01) == 1)
                {
                    fanTac1Enable = true;
                }

                if (((bFanTacEnable >> 5) & 0x01) == 1)
                {
                    fanTac2Enable = true;
                }

                if (((bFanTacEnable >> 6) & 0x01) == 1)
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
        /// Bits 4 and 5 of the tachometer control register give tachometers 4 and 5; a failed read
        /// returns both as false.
        /// </summary>
        protected virtual void RetrieveFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            int nVal = 0;
            bool bSuccess = false;
            fanTac4Enable = false;
            fanTac5Enable = false;

            try
            {
                nVal = ReadByte(FAN_TACHOMETER_CONTROL_REGISTER, out bSuccess);
                if (bSuccess == false)
                {
                    return;
                }

                if (((nVal >> 4) & 0x01) == 1)
                {
                    fanTac4Enable = true;
                }

                if (((nVal >> 5) & 0x01) == 1)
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
        /// Counts set enable bits across both registers, so the result is 0 to 5. For example, a
        /// main register of 0x30 and a tachometer register of 0x10 give 3.
        /// </summary>
        protected virtual int RetrieveFanTachometerAmount()
        {
            int nAmount = 0;
            bool bFanTac1Enable;
            bool bFanTac2Enable;
            bool bFanTac3Enable;
            bool bFanTac4Enable;
            bool bFanTac5Enable;

            try
            {
                RetrieveFanTachometerEnableStatus(out bFanTac1Enable, out bFanTac2Enable, out bFanTac3Enable);
                RetrieveFanTachometer4And5EnableStatus(out bFanTac4Enable, out bFanTac5Enable);
                if (bFanTac1Enable == true)
                {
                    nAmount++;
                }

                if (bFanTac2Enable == true)
                {
                    nAmount++;
                }

                if (bFanTac3Enable == true)
                {
                    nAmount++;
                }

                if (bFanTac4Enable == true)
                {
                    nAmount++;
                }

                if (bFanTac5Enable == true)
                {
                    nAmount++;
                }
            }
            catch
            {
                throw;
            }

            return nAmount;
        }

        /// <summary>
        /// Counts outputs in SmartGuardianMode, from 0 to 3. The three-output getter reports all
        /// three as SmartGuardianMode when its read throws, so that case counts as 3.
        /// </summary>
        protected virtual int RetrieveFanControlAmount()
        {
            int nAmount = 0;
            FanControlOutputModeSelection bMode1 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection bMode2 = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection bMode3 = FanControlOutputModeSelection.OnOffMode;
            GetFanControlOutputModeSelection(out bMode1, out bMode2, out bMode3);

            if (bMode1 == FanControlOutputModeSelection.SmartGuardianMode)
            {
                nAmount++;
            }

            if (bMode2 == FanControlOutputModeSelection.SmartGuardianMode)
            {
                nAmount++;
            }

            if (bMode3 == FanControlOutputModeSelection.SmartGuardianMode)
            {
                nAmount++;
            }
            return nAmount;
        }

        /// <summary>
        /// Writes only the StartPwm register of the set at fanControlIndex. The index must be below
        /// FanControlRegisterCount and within the table. An empty or missing table returns silently
        /// without writing.
        /// </summary>
        protected virtual void UpdateStartPWM(int fanControlIndex, int pwmValue)
        {
            byte bSetVal = 0;
            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (m_smartGuardianAutomaticModeRegisters == null || m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Values above MaxPwmValue are clamped; values below zero are not, and Convert.ToByte
            // then throws OverflowException.
            if (pwmValue > MaxPwmValue)
            {
                pwmValue = MaxPwmValue;
            }

            SmartGuardianFanAutomaticModeRegister oRegister = m_smartGuardianAutomaticModeRegisters[fanControlIndex];                                    

            try
            {
                bSetVal = System.Convert.ToByte(pwmValue);
                WriteByte(oRegister.StartPwm, bSetVal);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Read-modify-write of bits 4-6 of the main control register, leaving the output-mode bits
        /// 0-2 unchanged; for example, 0x07 with all three enabled becomes 0x77. A failed read
        /// skips the write.
        /// </summary>
        protected virtual void UpdateFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            int nSetVal = 0;
            bool bSuccess = false;
            try
            {
                nSetVal = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bSuccess);
                if (bSuccess == false)
                {
                    return;
                }

                if (fanTac1Enable == true)
                {
                    nSetVal = nSetVal | 0x10;
                }
                else
                {
                    nSetVal = nSetVal & 0xEF;
                }

                if (fanTac2Enable == true)
                {
                    nSetVal = nSetVal | 0x20;
                }
                else
                {
                    nSetVal = nSetVal & 0xDF;
                }

                if (fanTac3Enable == true)
                {
                    nSetVal = nSetVal | 0x40;
                }
                else
                {
                    nSetVal = nSetVal & 0xBF;
                }

                bSuccess = WriteByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, System.Convert.ToByte(nSetVal));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same read-modify-write pattern on bits 4 and 5 of the tachometer control register; the
        /// other bits are written back as read.
        /// </summary>
        protected virtual void UpdateFanTachometer4And5EnableStatus(bool fanTac4Enable, bool fanTac5Enable)
        {
            int nSetVal = 0;
            bool bSuccess = false;
            try
            {
                nSetVal = ReadByte(FAN_TACHOMETER_CONTROL_REGISTER, out bSuccess);
                if (bSuccess == false)
                {
                    return;
                }

                if (fanTac4Enable == true)
                {
                    nSetVal = nSetVal | 0x10;
                }
                else
                {
                    nSetVal = nSetVal & 0xEF;
                }

                if (fanTac5Enable == true)
                {
                    nSetVal = nSetVal | 0x20;
                }
                else
                {
                    nSetVal = nSetVal & 0xDF;
                }

                bSuccess = WriteByte(FAN_TACHOMETER_CONTROL_REGISTER, System.Convert.ToByte(nSetVal));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Two sets of four consecutive registers, at 0x90-0x93 and 0x94-0x97. Clearing first makes
        /// the method repeatable without duplicates.
        /// </summary>
        protected virtual void InitFanExtraVectorRegisters()
        {
            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                m_specialFanControlModeExtraVectorRegisters = new List<SpecialFanControlModeExtraVectorRegister>();
            }

            if (m_specialFanControlModeExtraVectorRegisters.Count > 0)
            {
                m_specialFanControlModeExtraVectorRegisters.Clear();
            }

            m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister
            {
                StartLimit = 0x90,
                Slope = 0x91,
                DeltaTemperature = 0x92,
                RangeSelection = 0x93
            });

            m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister
            {
                StartLimit = 0x94,
                Slope = 0x95,
                DeltaTemperature = 0x96,
                RangeSelection = 0x97
            });
        }
                
        /// <summary>
        /// Builds the table if it is missing, then writes 0xFF, 0x00 and 0x00 to each set's start
        /// limit, slope and delta temperature. That is the exact pattern CheckEnableVectorRegisters
        /// treats as not in use. RangeSelection is not written.
        /// </summary>
        protected virtual void ResetExtraVectorRegisters()
        {
            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                InitFanExtraVectorRegisters();
            }

            // Checked again because an override of InitFanExtraVectorRegisters may leave the table
            // null or empty.
            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                return;
            }

            if (m_specialFanControlModeExtraVectorRegisters.Count == 0)
            {
                return;
            }

            foreach (SpecialFanControlModeExtraVectorRegister oVectorRegister in m_specialFanControlModeExtraVectorRegisters)
            {
                Write2FanExtraVector(oVectorRegister, 0xFF, 0x00, 0x00);
            }
        }

        /// <summary>
        /// Returns false when the table is missing or empty, or when both sets read back exactly
        /// 0xFF, 0x00 and 0x00. Any other value in any of the six registers counts as the vectors
        /// being in use.
        /// </summary>
        protected virtual bool CheckEnableVectorRegisters()
        {
            bool bIsUsingFanVectors = false;
            byte bTemperatureLimitValueOfFanStart1 = 0;
            byte bTemperatureLimitValueOfFanStart2 = 0;
            byte bTemperatureLimitValueOfFanStart3 = 0;
            byte bTemperatureLimitValueOfFanStart4 = 0;
            byte bTemperatureLimitValueOfFanStart5 = 0;
            byte bTemperatureLimitValueOfFanStart6 = 0;

            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                return bIsUsingFanVectors;
            }

            if (m_specialFanControlModeExtraVectorRegisters.Count == 0)
            {
                return bIsUsingFanVectors;
            }

            // Only entries 0 and 1 are read; any further entries are skipped.
            for (int zz = 0; zz < m_specialFanControlModeExtraVectorRegisters.Count; zz++)
            {
                if (zz == 0)
                {
                    Read4FanExtraVector(m_specialFanControlModeExtraVectorRegisters[zz],
                        out bTemperatureLimitValueOfFanStart1,
                        out bTemperatureLimitValueOfFanStart2,
                        out bTemperatureLimitValueOfFanStart3);
                }
                else if (zz == 1)
                {
                    Read4FanExtraVector(m_specialFanControlModeExtraVectorRegisters[zz],
                        out bTemperatureLimitValueOfFanStart4,
                        out bTemperatureLimitValueOfFanStart5,
                        out bTemperatureLimitValueOfFanStart6);
                }
            }

            // A read that fails in Read4FanExtraVector leaves 0 in the start limit, which does not
            // match 0xFF, so a failed read makes the method return true.
            if (bTemperatureLimitValueOfFanStart1 == 0xFF &&
                bTemperatureLimitValueOfFanStart2 == 0x00 &&
                bTemperatureLimitValueOfFanStart3 == 0x00 &&
                bTemperatureLimitValueOfFanStart4 == 0xFF &&
                bTemperatureLimitValueOfFanStart5 == 0x00 &&
                bTemperatureLimitValueOfFanStart6 == 0x00)
            {
                return bIsUsingFanVectors;
            }

            bIsUsingFanVectors = true;
            return bIsUsingFanVectors;
        }

        /// <summary>
        /// Writes in a fixed order, start limit, then slope, then delta temperature, and stops at
        /// the first failed write. The later registers then keep their old values. RangeSelection
        /// is never written here.
        /// </summary>
        protected virtual void Write2FanExtraVector(SpecialFanControlModeExtraVectorRegister newExtraVector,
            byte temperatureLimitValueOfFanStart,
            byte slope,
            byte deltaTemperature)
        {   
            if (WriteByte(newExtraVector.StartLimit, temperatureLimitValueOfFanStart) == false)
            {
                return;
            }

            if (WriteByte(newExtraVector.Slope, slope) == false)
            {
                return;
            }

            WriteByte(newExtraVector.DeltaTemperature, deltaTemperature);
        }

        /// <summary>
        /// Reads in the same order as Write2FanExtraVector and stops at the first failed read.
        /// Values already read are kept in their out parameters, and the rest stay 0.
        /// </summary>
        protected virtual void Read4FanExtraVector(SpecialFanControlModeExtraVectorRegister newExtraVector,
            out byte pTemperatureLimitValueOfFanStart,
            out byte pSlope,
            out byte pDeltaTemperature)
        {
            bool bSuccess = false;
            byte bReadVal = 0;
            pTemperatureLimitValueOfFanStart = 0;
            pSlope = 0;
            pDeltaTemperature = 0;

            bSuccess = false;
            bReadVal = ReadByte(newExtraVector.StartLimit, out bSuccess);
            if (bSuccess == false)
            {
                return;
            }
            pTemperatureLimitValueOfFanStart = bReadVal;

            bSuccess = false;
            bReadVal = ReadByte(newExtraVector.Slope, out bSuccess);
            if (bSuccess == false)
            {
                return;
            }
            pSlope = bReadVal;

            bSuccess = false;
            bReadVal = ReadByte(newExtraVector.DeltaTemperature, out bSuccess);
            if (bSuccess == false)
            {
                return;
            }
            pDeltaTemperature = bReadVal;
        }
    }
}
