/*
 * Reads the noise level on Intel boards from a voltage input of an ITE chip. The constructor
 * accepts a motherboard group only if CheckSupport lists it and the chip manager is found. It then
 * fills the voltage-to-decibel table and the accepted voltage range from a generator chosen by
 * group, and enables VIN3 on the chip's GPIO configuration once the table has entries.
 * GetHardwareMonitorDatas refreshes the chip, reads its voltages and turns one of them into a
 * level through the base class lookup. Support, microphone count and the table are fixed at
 * construction.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound.Intel
{
    class IntelDecibelMeter : SoundMeterBase
    {

        #region prop
        /// <summary>
        /// Stays NONE only when NONE is passed; any other group is stored even if CheckSupport then
        /// rejects it.
        /// </summary>
        public MotherboardGroupIdentification HealthID { get; protected set; }
        #endregion



        #region constructor
        public IntelDecibelMeter(
            MotherboardGroupIdentification healthid
            )
        {
            List<SoundRangeSet> levelAndVoltageRange = null;
            SoundGenericRange<float> iteVoltageRange = null;

            // Every field gets a defined value before the first early return. A rejected board
            // therefore still exposes a zeroed voltage range, an empty range list and IsSupported
            // false.
            this.m_ite8790Manager = null;
            this.m_adcTable = null;

            this.IsSupported = false;

            this.GroupNumber = 0;
            HealthID = MotherboardGroupIdentification.NONE;

            this.LevelAndVoltageRange = new List<SoundRangeSet>();
            this.VoltageInRange = new SoundGenericRange<float>()
            {
                Maximum = 0,
                Minimum = 0,
                Step = 0
            };



            // check groupNumber
            if (MotherboardGroupIdentification.NONE == healthid)
            {
                return;
            }//end if


            // assign groupNumber and try check support or not
            HealthID = healthid;
            // GroupNumber holds the enum's numeric value, which DecibelMeter.GroupNumber passes
            // on.
            this.GroupNumber = (UInt64)HealthID;
            // Groups that CheckSupport does not list return here with no chip manager and no
            // table.
            if (false == this.CheckSupport(healthid))
            {
                return;
            }//end if



            // setup Noise
            IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V1).Find(
                false,
                out this.m_ite8790Manager
                );
            // Without a chip manager there is nothing to read, so m_adcTable stays null and the
            // meter stays unsupported.
            if (null == this.m_ite8790Manager)
            {
                return;
            }//end if

            // Created only after the manager is found, so the support test below can read its
            // Count.
            this.m_adcTable = new Dictionary<float, int>();

            // Picks the range generator by group; both filled branches declare one microphone.
            switch (this.HealthID)
            {
                case MotherboardGroupIdentification.MGID_3108090B:
                case MotherboardGroupIdentification.MGID_4008090B:
                    {
                        this.MicrophoneCount = 1;



                        // 30 ~ 90 dB, use 520mV for minimum, and use 880mV for nearest value from minimum, this range using for 3.3v range
                        iteVoltageRange = new SoundGenericRange<float>();
                        // The local refers to the meter's own LevelAndVoltageRange list, so the
                        // generator fills that list directly and returns the voltage bounds
                        // separately.
                        levelAndVoltageRange = this.LevelAndVoltageRange;
                        SoundRangeSetGenerator.Generate30to90Min520mV(
                            ref levelAndVoltageRange,
                            ref iteVoltageRange
                            );


                        // Expands each generated range set into voltage-to-level entries through
                        // SoundMeterBase.InitAdcTable.
                        this.InitAdcTable(

                            levelAndVoltageRange,
                            ref m_adcTable
                            );

                        // Copied field by field into the range object created above, so callers
                        // already holding VoltageInRange see the new bounds.
                        this.VoltageInRange.Minimum = iteVoltageRange.Minimum;
                        this.VoltageInRange.Maximum = iteVoltageRange.Maximum;
                        this.VoltageInRange.Step = iteVoltageRange.Step;



                    }//end 
                    break;

                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                case MotherboardGroupIdentification.MGID_6108090A:
                case MotherboardGroupIdentification.MGID_6208090B:
                case MotherboardGroupIdentification.MGID_6508090B:
                case MotherboardGroupIdentification.MGID_7106090B:
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                case MotherboardGroupIdentification.MGID_8008090A:
                case MotherboardGroupIdentification.MGID_8008090B:
                case MotherboardGroupIdentification.MGID_800A0909:
                case MotherboardGroupIdentification.MGID_800A090A:
                case MotherboardGroupIdentification.MGID_8108090A:
                case MotherboardGroupIdentification.MGID_810A090A:
                case MotherboardGroupIdentification.MGID_9008090A:
                case MotherboardGroupIdentification.MGID_9008090B:
                case MotherboardGroupIdentification.MGID_900A0909:
                case MotherboardGroupIdentification.MGID_900A090A:
                case MotherboardGroupIdentification.MGID_9108090A:
                case MotherboardGroupIdentification.MGID_910A090A:
                case MotherboardGroupIdentification.MGID_A008090B:
                case MotherboardGroupIdentification.MGID_A009090B:
                case MotherboardGroupIdentification.MGID_A00A090B:
                case MotherboardGroupIdentification.MGID_A00B090B:
                case MotherboardGroupIdentification.MGID_A108090B:
                case MotherboardGroupIdentification.MGID_A10A090B:
                    {
                        this.MicrophoneCount = 1;



                        // 30 ~ 90 dB, minimum 880 mV, this range using for 5.vv range
                        iteVoltageRange = new SoundGenericRange<float>();
                        levelAndVoltageRange = this.LevelAndVoltageRange;
                        SoundRangeSetGenerator.Generate30to90(
                            ref levelAndVoltageRange,
                            ref iteVoltageRange
                            );


                        this.InitAdcTable(

                            levelAndVoltageRange,
                            ref m_adcTable
                            );
                        this.VoltageInRange.Minimum = iteVoltageRange.Minimum;
                        this.VoltageInRange.Maximum = iteVoltageRange.Maximum;
                        this.VoltageInRange.Step = iteVoltageRange.Step;


                    }//end 
                    break;

                default:
                    // Groups not listed here leave the table empty, which makes IsSupported false
                    // below.
                    this.MicrophoneCount = 0;
                    break;
            }//end switch



            // If support, enable VIN3
            this.IsSupported = (0 < m_adcTable.Count);

            IT879xGpioConfigurationRegister gpioConfRegister;
            // Support requires a non-empty table, and only then is VIN3 configured. A failed or
            // null register lookup leaves IsSupported as it is.
            if (true == this.IsSupported)
            {
                if (true == IT8XXXFinder.CreateInstance(
                        IT8XXXFinderVersionTypes.V1
                        ).Find(out gpioConfRegister))
                {
                    if(null!=gpioConfRegister)
                        gpioConfRegister.SetupVin3(VinXFunctionTypes.EXPECTED);
                }//end if
            }//end if

        }//end default
        #endregion



        #region implement
        /// <summary>
        /// Only index 0 has a title. Any other index, or an unsupported meter, yields an empty
        /// string.
        /// </summary>
        public override void GetDisplayName(int soundIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            if (false == IsSupported)
            {
                return;
            }//end if


            if (0 == soundIndex)
            {
                pDisplayName = TXT_LEVEL_TITLE;
            }//end if


        }//end GetDisplayName
        /// <summary>
        /// Clears the caller's list, then adds at most one level. The list stays empty when the
        /// meter is unsupported, when the chip read throws or returns nothing, or when fewer than
        /// four voltages come back.
        /// </summary>
        public override void GetHardwareMonitorDatas(
            ref List<float> pSoundDatas
            )
        {
            List<float> voltageDatas = null;
            int levelValue = 0;

            if (null == pSoundDatas)
            {
                return;
            }//end if

            if (0 < pSoundDatas.Count)
            {
                pSoundDatas.Clear();
            }//end if


            if (false == this.IsSupported)
            {
                return;
            }//end if

            #region Get
            // VOLT, Get safely
            try
            {
                // Refreshes the chip before its voltages are copied out. An exception here or in
                // the copy is swallowed and handled by the empty check below.
                this.m_ite8790Manager.Update(
                    true,
                    false,
                    false,
                    false
                    );

                voltageDatas = new List<float>();
                this.m_ite8790Manager.GetVoltageHardwareMonitorDatas(
                    ref voltageDatas
                    );
            }
            catch (Exception)
            {

            }

            // voltageDatas is still null if Update threw before the list was created.
            if (null == voltageDatas ||
                0 == voltageDatas.Count)
            {
                return;
            }//end if
            #endregion


            #region Audio level
            // The fourth voltage, at index 3, is converted to the level. Fewer readings add
            // nothing, which DecibelMeter.Get then treats as a count mismatch.
            if (4 <= voltageDatas.Count)
            {
                this.RetrieveLevel(
                    voltageDatas[3],
                    out levelValue
                    );
                // The int level is stored as a float. A reading at or below VoltageInRange.Minimum
                // yields 0, which is added like any other level.
                pSoundDatas.Add(levelValue);
            }//end if
            #endregion


        }//end GetHardwareMonitorDatas
        #endregion



        #region helper
        /// <summary>
        /// Returns true only for the groups in the second case list; every other value, including
        /// NONE, returns false.
        /// </summary>
        private bool CheckSupport(
                    MotherboardGroupIdentification sourceSivID
                    )
        {

            bool returnValue = false;


            switch (sourceSivID)
            {
                case MotherboardGroupIdentification.MGID_3108090B:
                case MotherboardGroupIdentification.MGID_4008090B:
                    {
                        returnValue = false;
                    }//end case
                    break;


                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                case MotherboardGroupIdentification.MGID_6108090A:
                case MotherboardGroupIdentification.MGID_6208090B:
                case MotherboardGroupIdentification.MGID_6508090B:
                case MotherboardGroupIdentification.MGID_7106090B:
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                case MotherboardGroupIdentification.MGID_8008090A:
                case MotherboardGroupIdentification.MGID_8008090B:
                case MotherboardGroupIdentification.MGID_800A0909:
                case MotherboardGroupIdentification.MGID_800A090A:
                case MotherboardGroupIdentification.MGID_8108090A:
                case MotherboardGroupIdentification.MGID_810A090A:
                case MotherboardGroupIdentification.MGID_9008090A:
                case MotherboardGroupIdentification.MGID_9008090B:
                case MotherboardGroupIdentification.MGID_900A0909:
                case MotherboardGroupIdentification.MGID_900A090A:
                case MotherboardGroupIdentification.MGID_9108090A:
                case MotherboardGroupIdentification.MGID_910A090A:
                case MotherboardGroupIdentification.MGID_A008090B:
                case MotherboardGroupIdentification.MGID_A009090B:
                case MotherboardGroupIdentification.MGID_A00A080B:
                case MotherboardGroupIdentification.MGID_A00A090B:
                case MotherboardGroupIdentification.MGID_A00B090B:
                case MotherboardGroupIdentification.MGID_A108090B:
                case MotherboardGroupIdentification.MGID_A10A090B:
                    {
                        returnValue = true;
                    }//end case
                    break;

                default:
                    {
                        returnValue = false;
                    }//end case
                    break;
            }//end switch, sourceSivID

            return returnValue;
        }//end CheckSupport
        #endregion


    }//end class



}//end namespace
