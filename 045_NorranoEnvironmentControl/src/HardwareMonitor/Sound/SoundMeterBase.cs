/*
 * Shared base for vendor sound meters. It keeps the chip manager, the support state and a table
 * mapping rounded input voltages to decibel levels, and converts a measured voltage into a level.
 * Subclasses fill LevelAndVoltageRange and VoltageInRange, call InitAdcTable to expand each range
 * set into table entries, and implement GetDisplayName and GetHardwareMonitorDatas. RetrieveLevel
 * first tries an exact match on the voltage rounded to three decimals, then falls back to the
 * entry with the nearest voltage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    abstract class SoundMeterBase
    {
        #region constant
        protected const string TXT_LEVEL_TITLE = "Noise Level";
        protected const string TXT_LEVEL_UNIT = "dB";
        #endregion


        #region attribute
        /// <summary>
        /// Chip manager that subclasses read voltages through; it is null until a subclass finds
        /// the chip.
        /// </summary>
        protected IT8XXXBase m_ite8790Manager;

        /// <summary>
        /// Keys are voltages rounded to three decimals and values are decibel levels. Keys must be
        /// unique, because entries go in through Dictionary.Add, which throws on a repeated key.
        /// </summary>
        protected Dictionary<float, int> m_adcTable;
        #endregion


        #region prop
        public bool IsSupported { get; protected set; }
        public ulong GroupNumber { get; protected set; }
        public int MicrophoneCount { get; protected set; }

        public List<SoundRangeSet> LevelAndVoltageRange { get; protected set; }
        /// <summary>
        /// RetrieveLevel compares readings against Minimum, and readings at or below it give level
        /// 0. The range must be non-null before RetrieveLevel runs, since that read sits outside
        /// its try block.
        /// </summary>
        public SoundGenericRange<float> VoltageInRange { get; set; }
        #endregion


        #region helper
        /// <summary>
        /// Rebuilds the table from all range sets. It clears the table once, then appends each
        /// set's entries without clearing again, so two sets producing the same rounded voltage
        /// make Add throw. A null destination is left untouched, and an empty list leaves the table
        /// empty.
        /// </summary>
        protected void InitAdcTable(
            List<SoundRangeSet> sourceLevelAndVoltageRange,
            ref Dictionary<float, int> destinationTable
            )
        {

            if (null == destinationTable)
            {
                return;
            }//end if
            if (0 < destinationTable.Count)
            {
                destinationTable.Clear();
            }
            if (0 == sourceLevelAndVoltageRange.Count)
            {
                return;
            }//end if


            foreach (var levelAndVoltage in sourceLevelAndVoltageRange)
            {
                this.InitAdcTable(
                    levelAndVoltage.DecibelLevel,
                    levelAndVoltage.VoltageIn,
                    false,
                    ref destinationTable
                    );
            }//end foreach


        }//end InitAdcTable
        /// <summary>
        /// Expands one set into (Maximum - Minimum) / Step + 1 entries, pairing the index-th level
        /// with the index-th voltage. Voltage Maximum is only tested for zero; the entry count
        /// comes from the decibel range alone.
        /// </summary>
        protected void InitAdcTable(
            SoundGenericRange<int> sourceDbLevelRange,
            SoundGenericRange<float> sourceVolategRange,
            bool bClearDestinationTable,
            ref Dictionary<float, int> destinationTable
            )
        {
            int divisionValue = 0;
            int level = 0;
            float voltage = 0;


            // Check the values
            if (null == destinationTable)
            {
                return;
            }//end if

            if (true == bClearDestinationTable)
            {
                if (0 < destinationTable.Count)
                {
                    destinationTable.Clear();
                }
            }//end if

            // A zero maximum in either range adds nothing.
            if (0 == sourceDbLevelRange.Maximum)
            {
                return;
            }//end if
            if (0 == sourceVolategRange.Maximum)
            {
                return;
            }//end if


            // Generate ADC table
            if (sourceDbLevelRange.Maximum != sourceDbLevelRange.Minimum && 0 < sourceDbLevelRange.Step)
            {
                // Integer division: 30 to 90 dB with step 5 gives 12, so indices 0 to 12 add 13
                // entries at 30, 35, ..., 90 dB. A step wider than the span, such as 30 to 32 with
                // step 5, gives 0 and adds nothing.
                divisionValue = (sourceDbLevelRange.Maximum - sourceDbLevelRange.Minimum) / sourceDbLevelRange.Step;
                if (0 == divisionValue)
                {
                    return;
                }//end if

                for (int index = 0; index <= divisionValue; index++)
                {
                    if (0 < index)
                    {
                        // Voltage steps in lockstep with level. For example, with a voltage
                        // minimum of 0.88 and a step of 0.1, index 2 pairs 40 dB with 1.08.
                        level = sourceDbLevelRange.Minimum + (index * sourceDbLevelRange.Step);
                        voltage = sourceVolategRange.Minimum + (index * sourceVolategRange.Step);
                    }//end if
                    else
                    {
                        level = sourceDbLevelRange.Minimum;
                        voltage = sourceVolategRange.Minimum;
                    }//end else


                    // Keys are rounded to three decimals, away from zero at midpoints.
                    // RetrieveLevelInner rounds the same way, so on-grid readings match exactly.
                    destinationTable.Add(
                            (float)Math.Round(
                                voltage,
                                3,
                                MidpointRounding.AwayFromZero
                                ),
                            level
                            );

                }//end for

            }//end if
            else
            {
                // Equal bounds or a non-positive step give a single entry, mapping the minimum
                // voltage to the minimum level.
                level = sourceDbLevelRange.Minimum;
                voltage = sourceVolategRange.Minimum;

                destinationTable.Add(
                        (float)Math.Round(
                            voltage,
                            3,
                            MidpointRounding.AwayFromZero
                            ),
                        level
                        );

            }//end else

        }//end InitAdcTable
        /// <summary>
        /// Returns the table key closest to the reading, not its level, and measures negative
        /// readings from 0. Aggregate throws on an empty table, so m_adcTable must already hold
        /// entries.
        /// </summary>
        protected void FindNearestVoltageValueInAdcTable(
            float sourceVoltageValue,
            out float destinationVoltageValue
            )
        {
            float keyVal = 0;

            destinationVoltageValue = sourceVoltageValue;


            if (0 <= sourceVoltageValue)
            {
                keyVal = sourceVoltageValue;
            }//end if
            else
            {
                keyVal = 0;
            }//end else



            // Keeps the pair with the smaller distance; on a tie y wins, so the entry enumerated
            // later is chosen.
            var result = m_adcTable.Aggregate((x, y) => Math.Abs(x.Key - keyVal) < Math.Abs(y.Key - keyVal) ? x : y);

            destinationVoltageValue = result.Key;


        }//end FindNearestVoltageValueInAdcTable
        #endregion


        #region implement
        public abstract void GetDisplayName(int soundIndex, out string pDisplayName);
        public abstract void GetHardwareMonitorDatas(ref List<float> pSoundDatas);
        #endregion



        #region GetLevel
        /// <summary>
        /// Returns 0 and true at or below VoltageInRange.Minimum; otherwise tries an exact rounded
        /// match, then the nearest key. For example, 1.0834 rounds to 1.083, and if that key is
        /// absent but 1.08 is closest, the level at 1.08 is returned. If the nearest search also
        /// fails, as on an empty table, the level becomes 40. An exception gives false with
        /// whatever level was last set.
        /// </summary>
        protected virtual bool RetrieveLevel(
            float sourceVoltageValue,
            out int destinationLevelValue
            )
        {
            bool returnValue = true;
            float convertedVoltage = 0;

            destinationLevelValue = 0;

            
            if (sourceVoltageValue <= this.VoltageInRange.Minimum)
            {
                return returnValue;
            }//end if




            // find value in table
            try
            {
                returnValue = false;



                // phaseI, return value with math-round  
                returnValue = this.RetrieveLevelInner(sourceVoltageValue, true, out destinationLevelValue);
                if (true == returnValue)
                {
                    return returnValue;
                }//end if


                // Phase 2, find the nearest voltage value and return it
                convertedVoltage = sourceVoltageValue;
                returnValue = this.RetrieveLevelInner4NearestVoltageValue(
                    convertedVoltage,
                    out destinationLevelValue
                    );

                if (false == returnValue)
                {
                    destinationLevelValue = 40;
                }//end if


            }//end try
            catch
            {
                returnValue = false;
            }//end catch

            return returnValue;
        }//end GetLevel, math-round
        /// <summary>
        /// With bMathRound the reading is rounded to three decimals before lookup, so 1.0834
        /// becomes 1.083; without it, only an exact float key matches. A null or empty table gives
        /// false and 0.
        /// </summary>
        protected bool RetrieveLevelInner(
                    float sourceVoltageValue,
                    bool bMathRound,
                    out int destinationLevelValue
                    )
        {
            bool returnValue = false;
            float convertedVoltage = 0;
            int foundLevel = 0;


            destinationLevelValue = 0;

            if (null == m_adcTable)
            {
                return returnValue;
            }//end if
            if (0 == m_adcTable.Count)
            {
                return returnValue;
            }//end if

            if (true == bMathRound)
            {
                convertedVoltage = (float)Math.Round(sourceVoltageValue, 3, MidpointRounding.AwayFromZero);
            }//end if
            else
            {
                convertedVoltage = sourceVoltageValue;
            }//end else


            if (true == m_adcTable.TryGetValue(convertedVoltage, out foundLevel))
            {
                destinationLevelValue = foundLevel;
                returnValue = true;
            }//end if


            return returnValue;
        }//end GetLevel, math-round
        /// <summary>
        /// Same nearest-key search as FindNearestVoltageValueInAdcTable, but returns the level. The
        /// empty-table check keeps Aggregate from throwing on that case.
        /// </summary>
        protected bool RetrieveLevelInner4NearestVoltageValue(
            float sourceVoltageValue,
            out int destinationLevelValue
            )
        {
            bool returnValue = false;
            float keyVal = 0;

            destinationLevelValue = 0;

            if (null == m_adcTable || 0 == m_adcTable.Count)
            {
                return returnValue;
            }//end if, m_adcTable


            if (0 <= sourceVoltageValue)
            {
                keyVal = sourceVoltageValue;
            }//end if
            else
            {
                keyVal = 0;
            }//end else

            try
            {
                var result = m_adcTable.Aggregate((x, y) => Math.Abs(x.Key - keyVal) < Math.Abs(y.Key - keyVal) ? x : y);
                destinationLevelValue = result.Value;

                returnValue = true;
            }//end try
            catch
            {
                returnValue = false;
            }//end catch

            return returnValue;
        }//end GetLevel, nearest voltage value, math-round
        #endregion


        #region Debug
        /// <summary>
        /// Sweeps RetrieveLevel from 0.1 to 2.4 V in 0.01 V steps and builds one text line per
        /// step, writing N/A where the level is 0 or less.
        /// </summary>
        protected void TestLevelAndVoltageTable()
        {
            //ctrl : MinVolt + x * StepVolt

            float minVoltValue = 0.1f;
            float convertedVoltValue = 0;
            float stepVoltValue = 0.01f;
            float adcVoltValue = 1.1f;

            int levelValue = 0;
            int divisionCount = 0;

            string testStr = string.Empty;



            // With these float constants the result is 230, so the loop runs 231 times.
            divisionCount = (int)((2.4 - minVoltValue) / stepVoltValue);

            for (int divisionIndex = 0; divisionIndex <= divisionCount; divisionIndex++)
            {

                convertedVoltValue = 0;

                if (0 < divisionIndex)
                {
                    // Each point is computed from the index rather than by adding the step
                    // repeatedly, so float error does not accumulate across the sweep.
                    convertedVoltValue = (float)(minVoltValue + (divisionIndex * stepVoltValue));
                }//end if
                else
                {
                    convertedVoltValue = minVoltValue;
                }//end else



                adcVoltValue = (float)Math.Round(convertedVoltValue, 3, MidpointRounding.AwayFromZero);
                this.RetrieveLevel(adcVoltValue, out levelValue);


                if (0 < levelValue)
                {
                    testStr += String.Format("{0:0.00} = {1}{2}", adcVoltValue, levelValue, Environment.NewLine);
                }//end if
                else
                {
                    testStr += String.Format("{0:0.00} = N/A{1}", adcVoltValue, Environment.NewLine);
                }//end else

            }//end for

        }//end TestLevelAndVoltageTable


        #endregion




    }//end class

}//end namespace
