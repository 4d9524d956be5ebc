/*
 * Exposes the board's noise-level microphones as hardware monitor readings. The constructor
 * settles a motherboard group number, either given or looked up, then picks an Intel or AMD sound
 * meter by processor vendor and caches one display title per microphone. Get asks that meter for
 * its readings and pairs each with its title by index, producing sound entries in decibels.
 * Instance and CreateInstance share one cached object, so whichever runs first fixes the group
 * number for the process.
 */
using Norrano;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.HardwareMonitor.Sound.Intel;
using Norrano.EnvironmentControl.HardwareMonitor.Sound.Amd;
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    public class DecibelMeter
    {
        //private
        static DecibelMeter m_instance = null;
        /// <summary>
        /// Vendor-specific meter. It stays null when the group number is rejected or the vendor is
        /// neither Intel nor AMD, so every member below checks for null first.
        /// </summary>
        private SoundMeterBase m_soundMeter = null;
        /// <summary>
        /// Titles are indexed like the meter's readings. The table is built only when the meter
        /// reports support, so it is non-null whenever IsSupported is true.
        /// </summary>
        private List<string> m_soundMTitleTable = null;

        /// <summary>
        /// Passing 0 makes the constructor look the group number up from the mainboard instead.
        /// </summary>
        public DecibelMeter() : this(0)
        {

        }// end default



        // public
        public DecibelMeter(
            ulong sourceGroupNumber
            )
        {
            ProcessorVendors processorVendor = ProcessorVendors.Unknown;
            uint testReturn = 0;
            ulong actualGroupNumber = 0;

            m_soundMeter = null;
            m_soundMTitleTable = null;


            // A nonzero number is used as given only when it is above 65535: for example, 70000
            // passes, while 1 to 65535 return at once.
            if( 0 < sourceGroupNumber )
            {
                // 16 bits processor vendor + 16 bits SIV
                // if do not correlation with APTIO BIOS value, then sourceGroupNumber = 65535 + SIV value
                if ( 65535 >= sourceGroupNumber )
                {
                    // Returns with m_soundMeter still null, so the object reports unsupported and
                    // Get yields an empty list.
                    return;
                }//end if

                actualGroupNumber = sourceGroupNumber;
            }//end if
            else
            {
                MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out actualGroupNumber);
            }//end else


            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(
                    out processorVendor,
                    out testReturn
                    );
            }

            // Only Intel and AMD get a meter; any other vendor, including Unknown, leaves it null.
            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    {
                        // The ulong group number is converted through long into the chosen
                        // vendor's group enum.
                        m_soundMeter = new IntelDecibelMeter(
                            (MotherboardGroupIdentification)(long)actualGroupNumber
                            );
                    }
                    break;
                case ProcessorVendors.Amd:
                    {
                        m_soundMeter = new AmdDecibelMeter(
                            (AmdMotherboardGroupIdentification)(long)actualGroupNumber
                            );
                    }
                    break;
                default:
                    break;
            }//end switch, processorVendor



            // check soundMeter value
            if (null == m_soundMeter)
            {
                return;
            }//end if

            if (false == m_soundMeter.IsSupported)
            {
                return;
            }//end if

            // Titles are read once here. Get later pairs them with readings by index, so
            // MicrophoneCount fixes how many entries Get can emit.
            m_soundMTitleTable = new List<string>();
            for (int index = 0; index < m_soundMeter.MicrophoneCount; index++)
            {
                string soundTitle;

                m_soundMeter.GetDisplayName(
                    index,
                    out soundTitle
                    );

                m_soundMTitleTable.Add(soundTitle);
            }//end for

        }// end constructor
        public static DecibelMeter Instance
        {
            get
            {
                // Created lazily with group number 0 on first access, and stored in the static
                // field that CreateInstance also returns.
                return (m_instance ?? (m_instance = new DecibelMeter()));
            }
        }
        public static DecibelMeter CreateInstance(
            ulong sourceGroupNumber
            )
        {
            // The argument only matters on the first call of either accessor; after that, the
            // cached object is returned whatever number is passed.
            return (m_instance ?? ( m_instance = new DecibelMeter( sourceGroupNumber )));
        }
        public bool IsSupported
        {
            get
            {
                if (null == m_soundMeter)
                {
                    return false;
                }//end if

                // Get the mainboard version is support or not
                return m_soundMeter.IsSupported;
            }
        }//end prop, IsSupported
        public ulong GroupNumber
        {
            get
            {
                if (null == m_soundMeter)
                {
                    return 0;
                }//end if

                return m_soundMeter.GroupNumber;
            }
        }//end GroupNumber
        /// <summary>
        /// Returns null without a meter, and setting is then ignored. Otherwise reads and writes go
        /// straight to the meter's range, whose Minimum its level lookup compares against.
        /// </summary>
        public SoundGenericRange<float> VoltageInRange
        {
            get
            {
                if (null == m_soundMeter)
                {
                    return null;
                }//end if

                return m_soundMeter.VoltageInRange;
            }
            set
            {
                if (null == m_soundMeter)
                {
                    return;
                }//end if

                m_soundMeter.VoltageInRange = value;
            }
        }//end prop, VoltageInRange
        /// <summary>
        /// Replaces the caller's list with one sound entry per microphone. The list ends up empty
        /// when the meter is unsupported, when no readings come back, or when the reading and title
        /// counts differ.
        /// </summary>
        public void Get(
            ref List<HardwareMonitoredData> pCurrentHardwareMonitoredDatas
            )
        {
            List<float> soundDatas = null;
            int length = 0;
            // Taken once, so every entry from one call carries the same detection time.
            DateTime now = DateTime.Now;
            UInt16 deviceId = 0;


            if (null == pCurrentHardwareMonitoredDatas)
            {
                return;
            }//end if

            if (0 < pCurrentHardwareMonitoredDatas.Count)
            {
                pCurrentHardwareMonitoredDatas.Clear();
            }

            if (false == IsSupported)
            {
                return;
            }//end if


            soundDatas = new List<float>();
            m_soundMeter.GetHardwareMonitorDatas(ref soundDatas);
            if (0 == soundDatas.Count)
            {
                return;
            }//end if


            // Pairing is by index, so a count mismatch adds nothing rather than attaching values
            // to the wrong titles.
            if (soundDatas.Count != m_soundMTitleTable.Count)
            {
                return;
            }//end if



            length = m_soundMTitleTable.Count;
            for (int index = 0; index < length; index++)
            {
                // Ids run upward from 1536 by microphone index: the first is 1536 and the second
                // is 1537.
                deviceId = (UInt16)(1536 + index);

                pCurrentHardwareMonitoredDatas.Add(new HardwareMonitoredData()
                {
                    Type = SensorTypes.Sound,
                    Title = m_soundMTitleTable[index],
                    DeviceUUID = deviceId,

                    Value = soundDatas[index],
                    Unit = "dB",

                    DetectionTime = now,

                    DisplayItem = true

                });
            }//end for

        }//Get
        

    }//end class
}//end namespace
