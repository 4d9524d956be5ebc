/*
 * Picks, once at construction, a sensor warning range table to match the detected processor and
 * motherboard group, and forwards every ISensorWarningRange call to it. The constructor asks
 * ProcessorInterpretor for the vendor and processor signature. InitIntelObject or InitAmdObject
 * then turns the signature into a code name or socket type and, together with the motherboard
 * group number, stores the concrete table in m_sensorWarningRangeMgr. The count properties and
 * both Get overloads check their inputs and delegate to that stored object, giving zero or empty
 * results when none was chosen. Only the constructor makes the choice, so a new instance is needed
 * to detect the hardware again.
 */
using System;
using System.Collections.Generic;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

// Intel
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake;
// Amd
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges
{
    #region Interface

    internal class SensorWarningRangeArchivist:
        ISensorWarningRange
    {
        /// <summary>
        /// Set by the constructor and never changed afterwards. Both Intel init paths and all the
        /// Amd branches assign a table, so this stays null only for a vendor other than Intel or
        /// Amd. That is why every member below checks it before use.
        /// </summary>
        private ISensorWarningRange m_sensorWarningRangeMgr = null;

        #region Constructor and Destructor

        /// <summary>
        /// Passes group number 0. An Intel processor then takes the code-name path in
        /// InitIntelObject4UInt16, and an AM4 or EnthusiastAM4 processor skips platform-series
        /// parsing.
        /// </summary>
        public SensorWarningRangeArchivist()
            :  this(0)
        {
        }

        public SensorWarningRangeArchivist(ulong motherboardGroupNumber)
        {
            // The out call below overwrites these starting values before they are read.
            ProcessorVendors List_ProcessorVendors = ProcessorVendors.Intel;
            uint processorSignature = 0;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out List_ProcessorVendors, out processorSignature);

            // Any vendor besides Intel and Amd falls to default and leaves no table, so the
            // instance reports zero counts and empty results.
            switch (List_ProcessorVendors)
            {
                case ProcessorVendors.Intel:
                    {
                        InitIntelObject(processorSignature, motherboardGroupNumber);
                        break;
                    }
                case ProcessorVendors.Amd:
                    {
                        InitAmdObject(processorSignature, motherboardGroupNumber);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        #endregion

        #region ISensorWarningRange Members

        /// <summary>
        /// Each of the five counts returns 0 when no table was chosen, and otherwise returns the
        /// table's own count.
        /// </summary>
        public int VoltageCount
        {
            get
            {
                return m_sensorWarningRangeMgr == null ? 0 : m_sensorWarningRangeMgr.VoltageCount;
            }
        }

        public int FrequencyCount
        {
            get
            {
                return m_sensorWarningRangeMgr == null ? 0 : m_sensorWarningRangeMgr.FrequencyCount ;
            }
        }

        public int TemperatureCount
        {
            get
            {
                return m_sensorWarningRangeMgr == null ? 0 : m_sensorWarningRangeMgr.TemperatureCount ;
            }
        }

        public int FanCount
        {
            get
            {
                return m_sensorWarningRangeMgr == null ? 0 : m_sensorWarningRangeMgr.FanCount ;
            }
        }

        public int PowerConsumptionCount
        {
            get
            {
                return m_sensorWarningRangeMgr == null ? 0 : m_sensorWarningRangeMgr.PowerConsumptionCount ;
            }
        }

        /// <summary>
        /// Fills the caller's list with the table's ranges for one sensor type. A None type or a
        /// null list returns before clearing, so a list holding 3 entries passed with
        /// SensorTypes.None still holds those 3. Clearing comes before the table check, so when no
        /// table exists the caller gets an empty list.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (SensorTypes.None == sensorType)
                return;

            if (null == pWarningRangeParameters)
                return;

            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (null == m_sensorWarningRangeMgr)
                return;

            // The list goes in already cleared and is passed by ref, so the table may fill it or
            // replace the reference.
            m_sensorWarningRangeMgr.Get(sensorType, ref pWarningRangeParameters);
        }

        /// <summary>
        /// Looks up one range by sensor type and device id. The out value is set to null first, so
        /// a None type or a missing table yields null.
        /// </summary>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (SensorTypes.None == sensorType)
                return;

            if (null == m_sensorWarningRangeMgr)
                return;

            m_sensorWarningRangeMgr.Get(sensorType, deviceUUID, out pWarningRangeParameter);
        }
        #endregion
        #region private

        /// <summary>
        /// Group numbers above 0xFFFF choose by motherboard group in InitIntelObject4UInt32.
        /// Numbers from 0 to 0xFFFF, including the default 0, choose by processor code name in
        /// InitIntelObject4UInt16.
        /// </summary>
        private void InitIntelObject(uint processorSignature, ulong motherboardGroupNumber)
        {
            if (motherboardGroupNumber > 0xFFFF)
                InitIntelObject4UInt32(processorSignature, motherboardGroupNumber);
            else
                InitIntelObject4UInt16(processorSignature, motherboardGroupNumber);
        }

        /// <summary>
        /// Chooses by processor code name, and the group number matters only for KabylakeX. Pairs
        /// such as HaswellE/BroadwellE and Skylake/Kabylake share a table. Any unlisted code name,
        /// including Unknown, falls back to IntelHaswellSensorRange.
        /// </summary>
        private void InitIntelObject4UInt16(uint processorSignature, ulong motherboardGroupNumber)
        {
            IntelCodeNames intelCodeName = IntelCodeNames.Unknown;
            MotherboardGroupIdentification mgid = MotherboardGroupIdentification.MGID_Unknown;

            // The out value replaces the Unknown default, so the switch below sees the parser's
            // result.
            IntelCPUParser.ToCodeName(processorSignature, out intelCodeName);

            m_sensorWarningRangeMgr = null;
            // The cast is used only to compare against MGID_20050809 in the KabylakeX case. A
            // number with no matching enum member is still a legal enum value and just compares
            // unequal.
            mgid = (MotherboardGroupIdentification)motherboardGroupNumber;

            switch (intelCodeName)
            {
                case IntelCodeNames.Haswell:
                    m_sensorWarningRangeMgr = new IntelHaswellSensorRange();
                    break;

                case IntelCodeNames.HaswellE:
                case IntelCodeNames.BroadwellE:
                    m_sensorWarningRangeMgr = new IntelHaswellESensorRange();
                    break;

                case IntelCodeNames.Skylake:
                case IntelCodeNames.Kabylake:
                    m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                    break;
              
                case IntelCodeNames.KabylakeX:
                    m_sensorWarningRangeMgr = new IntelKabylakeXSensorWarningRange();

                    // The generic KabylakeX table built just above is replaced for this one group,
                    // so only MGID_20050809 gets IntelKabylakeXUniqueSensorWarningRange.
                    if (MotherboardGroupIdentification.MGID_20050809 == mgid)
                        m_sensorWarningRangeMgr = new IntelKabylakeXUniqueSensorWarningRange();
                    break;

                case IntelCodeNames.SkylakeX:
                    m_sensorWarningRangeMgr = new IntelSkylakeXSensorWarningRange();
                    break;

                case IntelCodeNames.CoffeeLake:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;

                case IntelCodeNames.CometLake:
                    m_sensorWarningRangeMgr = new IntelCometLakeSensorWarningRange();
                    break;

                default:
                    {
                        m_sensorWarningRangeMgr = new IntelHaswellSensorRange();
                        break;
                    }
            }
        }

        /// <summary>
        /// Chooses mainly by motherboard group. The code name only decides SkylakeX against the
        /// other processors in two sets of groups. Unlisted groups fall back to
        /// IntelSkylakeSensorWarningRange, unlike the code-name path, which falls back to the
        /// Haswell table.
        /// </summary>
        private void InitIntelObject4UInt32(uint processorSignature, ulong motherboardGroupNumber)
        {
            IntelCodeNames intelCodeName = IntelCodeNames.Unknown;
            MotherboardGroupIdentification mgid = MotherboardGroupIdentification.MGID_Unknown;

            IntelCPUParser.ToCodeName(processorSignature, out intelCodeName);

            m_sensorWarningRangeMgr = null;
            mgid = (MotherboardGroupIdentification)motherboardGroupNumber;

            switch (mgid)
            {
                case MotherboardGroupIdentification.MGID_1005060B:
                case MotherboardGroupIdentification.MGID_1006090B:
                case MotherboardGroupIdentification.MGID_1008090B:
                case MotherboardGroupIdentification.MGID_1108090B:
                    m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                    break;

                // This is the same table the code-name path picks for this group with a KabylakeX
                // processor, but here it is chosen whatever the code name is.
                case MotherboardGroupIdentification.MGID_20050809:
                    m_sensorWarningRangeMgr = new IntelKabylakeXUniqueSensorWarningRange();
                    break;
                case MotherboardGroupIdentification.MGID_2005080B:
                case MotherboardGroupIdentification.MGID_2008090B:
                case MotherboardGroupIdentification.MGID_2108090B:
                case MotherboardGroupIdentification.MGID_2208090B:

                    // SkylakeX gets its own table, and every other code name, including Unknown,
                    // gets the KabylakeX table.
                    if (IntelCodeNames.SkylakeX == intelCodeName)
                        m_sensorWarningRangeMgr = new IntelSkylakeXSensorWarningRange();
                    else
                        m_sensorWarningRangeMgr = new IntelKabylakeXSensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_2308090B:
                case MotherboardGroupIdentification.MGID_2408090B:
                    // These two groups are the only ones that get IntelA1XSensorWarningRange.
                    m_sensorWarningRangeMgr = new IntelA1XSensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_30020407:
                case MotherboardGroupIdentification.MGID_30030407:
                case MotherboardGroupIdentification.MGID_30040607:
                case MotherboardGroupIdentification.MGID_30050607:
                case MotherboardGroupIdentification.MGID_3008090B:
                case MotherboardGroupIdentification.MGID_31020407:
                case MotherboardGroupIdentification.MGID_31050607:
                case MotherboardGroupIdentification.MGID_3108090B:
                case MotherboardGroupIdentification.MGID_32050607:
                    // The groups in this case and the two CoffeeLake cases after it share the
                    // standard CoffeeLake table. They differ only from MGID_4008090A.
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_40020407:
                case MotherboardGroupIdentification.MGID_40030307:
                case MotherboardGroupIdentification.MGID_40030407:
                case MotherboardGroupIdentification.MGID_40040607:
                case MotherboardGroupIdentification.MGID_40050607:
                case MotherboardGroupIdentification.MGID_4006090B:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_4008090A:
                    // This single group gets a separate CoffeeLake variant instead of the shared
                    // CoffeeLake table.
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeNoIt8795VIN1SensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_4008090B:
                case MotherboardGroupIdentification.MGID_41030607:
                case MotherboardGroupIdentification.MGID_4106090B:
                case MotherboardGroupIdentification.MGID_42040607:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;
                
                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                    {
                        // Same SkylakeX split as the earlier groups, but the class names are
                        // qualified with the Intel.GlacierFalls namespace. They are therefore
                        // different classes from the same-named ones chosen for those groups.
                        if (IntelCodeNames.SkylakeX == intelCodeName)
                            m_sensorWarningRangeMgr = new Intel.GlacierFalls.IntelSkylakeXSensorWarningRange();
                        else
                            m_sensorWarningRangeMgr = new Intel.GlacierFalls.IntelKabylakeXSensorWarningRange();
                        break;
                    }

                case MotherboardGroupIdentification.MGID_60020407:
                case MotherboardGroupIdentification.MGID_60030407:
                case MotherboardGroupIdentification.MGID_60040407:
                case MotherboardGroupIdentification.MGID_60040607:
                case MotherboardGroupIdentification.MGID_60050607:
                case MotherboardGroupIdentification.MGID_6008090B:
                case MotherboardGroupIdentification.MGID_61050607:
                    m_sensorWarningRangeMgr = new IntelCometLakeSensorWarningRange();
                    break;

                case MotherboardGroupIdentification.MGID_6108090A:
                    // This single group gets a separate CometLake variant. The groups before and
                    // after it share the standard CometLake table.
                    m_sensorWarningRangeMgr = new IntelCometLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case MotherboardGroupIdentification.MGID_6208090B:
                case MotherboardGroupIdentification.MGID_63030607:
                case MotherboardGroupIdentification.MGID_6306090B:
                case MotherboardGroupIdentification.MGID_6308090B:
                case MotherboardGroupIdentification.MGID_6406090B:
                case MotherboardGroupIdentification.MGID_6508090B:
                    m_sensorWarningRangeMgr = new IntelCometLakeSensorWarningRange();
                    break;

                default:
                    {
                        // An unlisted group, including one whose code name is known, still gets
                        // the Skylake table here.
                        m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                        break;
                    }
            }
        }

        /// <summary>
        /// Chooses by the socket type decoded from the processor signature. For both AM4 sockets it
        /// also uses the platform series decoded from group numbers above 0xFFFF. Any other socket,
        /// including Unknown, gets Amd.AmdSensorWarningRange.
        /// </summary>
        private void InitAmdObject(uint processorSignature, ulong motherboardGroupNumber)
        {
            AmdCodeNames amdCodeName = AmdCodeNames.Unknown;
            AmdSocketTypes amdSocketType = AmdSocketTypes.Unknown;
            AmdMotherboardPlatformSeries amdMainboardSeries = AmdMotherboardPlatformSeries.Unknown;
            MotherboardGroupIdentificationBasicDescription mgidBasicDesc = null;

            // Only the socket type decides the branch here. The code name is read but not used by
            // any branch below.
            AmdCPUParser.ToCodeName(processorSignature, out amdCodeName, out amdSocketType);

            m_sensorWarningRangeMgr = null;

            switch (amdSocketType)
            {
                // AM4
                case AmdSocketTypes.AM4:
                    if (motherboardGroupNumber > 0xFFFF)
                    {
                        // The group number is parsed into a basic description, and its
                        // PlatformNumber is then mapped to a platform series. The tables chosen
                        // per series also receive the raw group number.
                        MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out mgidBasicDesc);
                        amdMainboardSeries = AmdMotherboardGroupParser.To(mgidBasicDesc.PlatformNumber);

                        // X300 and X400 share the Family17h table, while X500, B550 and A520 share
                        // the ExtModel70h table. Any other series falls back to the generic AM4
                        // table, which takes no group number.
                        switch (amdMainboardSeries)
                        {
                            case AmdMotherboardPlatformSeries.X300:
                            case AmdMotherboardPlatformSeries.X400:
                                m_sensorWarningRangeMgr = new AmdAM4Family17hSensorWarningRange(motherboardGroupNumber);
                                break;

                            case AmdMotherboardPlatformSeries.X500:
                            case AmdMotherboardPlatformSeries.B550:
                            case AmdMotherboardPlatformSeries.A520:
                                m_sensorWarningRangeMgr = new AmdAM4Family17hExtModel70hSensorWarningRange(motherboardGroupNumber);
                                break;

                            default:
                                {
                                    m_sensorWarningRangeMgr = new AmdAM4SensorWarningRange();
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Group numbers up to 0xFFFF, including the default 0, skip parsing and
                        // use the generic AM4 table.
                        m_sensorWarningRangeMgr = new AmdAM4SensorWarningRange();
                    }
                    break;

                case AmdSocketTypes.EnthusiastAM4:
                    if (motherboardGroupNumber > 0xFFFF)
                    {
                        MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out mgidBasicDesc);
                        amdMainboardSeries = AmdMotherboardGroupParser.To(mgidBasicDesc.PlatformNumber);

                        // Only X599 gets its own table. Every other series, and every group number
                        // up to 0xFFFF, uses the Ax399 table, which still receives the group
                        // number.
                        switch (amdMainboardSeries)
                        {
                            case AmdMotherboardPlatformSeries.X599:
                                m_sensorWarningRangeMgr = new AmdAM4Ax599SensorWarningRange(motherboardGroupNumber);
                                break;

                            default:
                                {
                                    m_sensorWarningRangeMgr = new AmdAM4Ax399SensorWarningRange(motherboardGroupNumber);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        m_sensorWarningRangeMgr = new AmdAM4Ax399SensorWarningRange(motherboardGroupNumber);
                    }
                    break;

                default:
                    // Any socket type other than AM4 and EnthusiastAM4 lands here, so an Amd
                    // processor always gets a table.
                    m_sensorWarningRangeMgr = new Amd.AmdSensorWarningRange();
                    break;
            }
        }
        #endregion
    }
    #endregion
}
