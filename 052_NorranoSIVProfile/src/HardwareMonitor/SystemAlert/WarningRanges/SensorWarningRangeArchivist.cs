/*
 * Picks the sensor warning-range table for the machine it runs on and forwards every query to that
 * table. The constructor reads the processor vendor and signature, then hands the signature and
 * the motherboard group number to an Intel or AMD initializer. Each initializer stores exactly one
 * ISensorWarningRange implementation in the single shared field, choosing it by code name, by
 * socket type, by platform series or by an exact group-number match. The count properties and both
 * Get overloads only check that field and delegate, so they return zero, an emptied list or null
 * whenever no implementation was chosen.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM5;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.NovaLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.RocketLake;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake;
using AmdMotherboardPlatformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges
{
    /// <summary>
    /// Implements ISensorWarningRange itself, so callers can use it in place of any concrete
    /// per-platform range without knowing which one was selected.
    /// </summary>
    internal class SensorWarningRangeArchivist : ISensorWarningRange
    {
        #region Data Members (Private)
        /// <summary>
        /// Holds the selected per-platform implementation. It stays null when the vendor is neither
        /// Intel nor AMD, or on the AM5 and AM4_Type2_B350 path when the group number is below
        /// 2415919104; every member below checks for that null case.
        /// </summary>
        private ISensorWarningRange m_sensorWarningRangeMgr;
        #endregion

        #region Constructors
        /// <summary>
        /// Passes group number 0, which never exceeds UInt16.MaxValue. Intel therefore selects by
        /// code name alone, AM4 gets AmdAM4SensorWarningRange, EnthusiastAM4 gets
        /// AmdAM4Ax399SensorWarningRange, and AM5 leaves the field null.
        /// </summary>
        public SensorWarningRangeArchivist() : this(0)
        { }
        /// <summary>
        /// Does all platform detection once, at construction; the chosen implementation is not
        /// changed afterwards.
        /// </summary>
        public SensorWarningRangeArchivist(ulong motherboardGroupNumber)
        {
            // These initial values are overwritten, because the call below fills both through out
            // parameters.
            ProcessorVendors manufacturer = ProcessorVendors.Intel;
            uint processorSignature = 0;
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturer, out processorSignature);
            // Only Intel and AMD are handled; any other vendor leaves m_sensorWarningRangeMgr
            // null, so all counts report 0.
            switch (manufacturer)
            {
                case ProcessorVendors.Intel:
                    InitIntelObject(processorSignature, motherboardGroupNumber);
                    break;
                case ProcessorVendors.AMD:
                    InitAmdObject(processorSignature, motherboardGroupNumber);
                    break;
            }
        }
        #endregion

        #region Properties (Public)
        /// <summary>
        /// Each count property follows the same rule: zero when no implementation was chosen,
        /// otherwise the value reported by the delegate.
        /// </summary>
        public int VoltageCount
        {
            get
            {
                if (m_sensorWarningRangeMgr == null)
                    return 0;
                else
                    return m_sensorWarningRangeMgr.VoltageCount;
            }
        }
        public int FrequencyCount
        {
            get
            {
                if (m_sensorWarningRangeMgr == null)
                    return 0;
                else
                    return m_sensorWarningRangeMgr.FrequencyCount;
            }
        }
        public int TemperatureCount
        {
            get
            {
                if (m_sensorWarningRangeMgr == null)
                    return 0;
                else
                    return m_sensorWarningRangeMgr.TemperatureCount;
            }
        }
        public int FanCount
        {
            get
            {
                if (m_sensorWarningRangeMgr == null)
                    return 0;
                else
                    return m_sensorWarningRangeMgr.FanCount;
            }
        }
        public int PowerConsumptionCount
        {
            get
            {
                if (m_sensorWarningRangeMgr == null)
                    return 0;
                else
                    return m_sensorWarningRangeMgr.PowerConsumptionCount;
            }
        }
        #endregion

        #region Methods (Public)
        /// <summary>
        /// Fills the caller's list with the ranges for one sensor type by clearing it and letting
        /// the delegate append to it.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This early return happens before the clear, so for SensorTypes.None the caller's
            // list keeps whatever it held before.
            if (sensorType == SensorTypes.None)
                return;
            if (pWarningRangeParameters == null)
                return;
            // The list is emptied before the null-manager check, so with no implementation the
            // caller receives an empty list instead of stale entries.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();
            if (m_sensorWarningRangeMgr == null)
                return;
            m_sensorWarningRangeMgr.Get(sensorType, ref pWarningRangeParameters);
        }
        /// <summary>
        /// Looks up the single range for one device of the given sensor type.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first so that every early return below leaves the out value as null.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
                return;
            if (m_sensorWarningRangeMgr == null)
                return;
            m_sensorWarningRangeMgr.Get(sensorType, deviceUUID, out pWarningRangeParameter);
        }
        #endregion

        #region Methods (Private)
        /// <summary>
        /// Routes on the size of the group number. For example, 268764683 is above 65535 and goes
        /// to the 32-bit table, while 0 from the default constructor goes to the code-name-only
        /// path.
        /// </summary>
        private void InitIntelObject(uint processorSignature, ulong motherboardGroupNumber)
        {
            if (motherboardGroupNumber > UInt16.MaxValue)
                InitIntelObject4UInt32(processorSignature, motherboardGroupNumber);
            else //UInt16
                InitIntelObject4UInt16(processorSignature, motherboardGroupNumber);
        } // InitIntelObject

        /// <summary>
        /// Used when the group number fits in 16 bits; the choice rests mainly on the Intel code
        /// name decoded from the processor signature.
        /// </summary>
        private void InitIntelObject4UInt16(uint processorSignature, ulong motherboardGroupNumber)
        {
            IntelCodeNames codeName = 0;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification motherboardGroupIdentification = 0;
            IntelCPUParser.ToCodeName(processorSignature, out codeName);
            // Cleared before the switch; every branch of the switch, including default, then
            // assigns a new instance.
            m_sensorWarningRangeMgr = null;
            motherboardGroupIdentification = (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)motherboardGroupNumber;
            switch (codeName)
            {
                case IntelCodeNames.RocketLake:
                    m_sensorWarningRangeMgr = new IntelRocketLakeSensorWarningRange();
                    break;
                case IntelCodeNames.CometLake:
                    m_sensorWarningRangeMgr = new IntelCometLakeSensorWarningRange();
                    break;
                case IntelCodeNames.CoffeeLake:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;
                // SkylakeX uses the BasinFalls namespace variant here; the 32-bit path can instead
                // pick the GlacierFalls variant for certain group numbers.
                case IntelCodeNames.SkylakeX:
                    m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelSkylakeXSensorWarningRange();
                    break;
                case IntelCodeNames.KabylakeX:
                    // The Unique variant is chosen only when the group identification equals this
                    // one value; any other value gets the ordinary BasinFalls KabylakeX range.
                    if ((long)motherboardGroupIdentification == 537200649L)
                        m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelKabylakeXUniqueSensorWarningRange();
                    else
                        m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelKabylakeXSensorWarningRange();
                    break;
                case IntelCodeNames.Kabylake:
                case IntelCodeNames.Skylake:
                    m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                    break;
                case IntelCodeNames.HaswellE:
                case IntelCodeNames.BroadwellE:
                    m_sensorWarningRangeMgr = new IntelHaswellESensorRange();
                    break;
                // Haswell and any code name not listed above share the Haswell range, so this path
                // never leaves the field null.
                case IntelCodeNames.Haswell:
                default:
                    m_sensorWarningRangeMgr = new IntelHaswellSensorRange();
                    break;
            } //switch
        } // InitIntelObject4UInt16

        /// <summary>
        /// Used when the group number exceeds 16 bits. Here the exact group identification decides
        /// first, and the processor code name is consulted only inside the GlacierFalls and
        /// BasinFalls groups.
        /// </summary>
        private void InitIntelObject4UInt32(uint processorSignature, ulong motherboardGroupNumber)
        {
            IntelCodeNames codeName = 0;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification motherboardGroupIdentification = 0;
            // The code name is decoded even though most cases ignore it; only the two nested
            // switches below read it.
            IntelCPUParser.ToCodeName(processorSignature, out codeName);
            m_sensorWarningRangeMgr = null;
            motherboardGroupIdentification = (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)motherboardGroupNumber;
            // The enum value is widened to long so it can be compared with these integer literals,
            // several of which are larger than int.MaxValue.
            switch ((long)motherboardGroupIdentification)
            {
                //NovaLake
                case 2952988167:
                case 2953184775:
                case 2953316619:
                case 2953447691:
                case 2953513227:
                case 2970093835:
                    m_sensorWarningRangeMgr = new IntelNovaLakeSensorWarningRange();
                    break;
                //ArrowLake
                case 2684486663:
                case 2684552199:
                case 2684552711:
                case 2684618247:
                case 2684683783:
                case 2684749319:
                case 2684881163:
                case 2684946699:
                case 2685012235:
                case 2685077771:
                case 2701263879:
                case 2701329927:
                case 2701395463:
                case 2701526535:
                case 2701658379:
                case 2701789451:
                case 2718107143:
                    m_sensorWarningRangeMgr = new IntelArrowLakeSensorWarningRange();
                    break;
                // This single value selects the Xeon range even though it sits among the ArrowLake
                // values.
                case 2685011979:
                    m_sensorWarningRangeMgr = new IntelXeonSensorWarningRange();
                    break;
                //Alder Lake
                case 2416576777:
                    m_sensorWarningRangeMgr = new IntelAlderLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case 2416116742:
                case 2416182790:
                case 2416248326:
                case 2416313862:
                case 2416445706:
                case 2416576778:
                case 2432893958:
                case 2432960006:
                case 2433025542:
                case 2433091078:
                case 2433222922:
                case 2433353994:
                    m_sensorWarningRangeMgr = new IntelAlderLakeWithDdr5SensorWarningRange();
                    break;
                case 2416116743:
                case 2416182791:
                case 2416248327:
                case 2416313863:
                case 2416445707:
                case 2432893959:
                case 2433091079:
                    m_sensorWarningRangeMgr = new IntelAlderLakeWithDdr4SensorWarningRange();
                    break;
                case 2148141321:
                    m_sensorWarningRangeMgr = new IntelAlderLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case 2147615750:
                case 2147681286:
                case 2147747334:
                case 2147812870:
                case 2147878406:
                case 2148010250:
                case 2148141322:
                case 2164524550:
                case 2164787466:
                case 2164918538:
                    m_sensorWarningRangeMgr = new IntelAlderLakeWithDdr5SensorWarningRange();
                    break;
                case 2147615751:
                case 2147681287:
                case 2147747335:
                case 2147812871:
                case 2147878407:
                case 2148010251:
                case 2164458503:
                case 2164524551:
                case 2164590087:
                    m_sensorWarningRangeMgr = new IntelAlderLakeWithDdr4SensorWarningRange();
                    break;
                //RocketLake
                case 1896483082:
                    m_sensorWarningRangeMgr = new IntelRocketLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case 1879180295:
                case 1879245831:
                case 1879246343:
                case 1879311367:
                case 1879311879:
                case 1879377415:
                case 1879442951:
                case 1879574795:
                case 1896220939:
                case 1896352011:
                case 1896483083:
                case 1912931847:
                case 1913129227:
                case 1913260299:
                case 1929906443:
                case 1930037515:
                    m_sensorWarningRangeMgr = new IntelRocketLakeSensorWarningRange();
                    break;
                //CometLake
                case 1627916554:
                    m_sensorWarningRangeMgr = new IntelCometLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case 1610744839:
                case 1610810375:
                case 1610875911:
                case 1610876423:
                case 1610941959:
                case 1611139339:
                case 1627522055:
                case 1627719175:
                case 1644693771:
                case 1661142535:
                case 1661339915:
                case 1661470987:
                case 1678117131:
                case 1695025419:
                    m_sensorWarningRangeMgr = new IntelCometLakeSensorWarningRange();
                    break;
                //GlacierFalls
                case 1342703882:
                case 1359481098:
                    // Both group numbers map to GlacierFalls ranges. SkylakeX gets its own table,
                    // and KabylakeX or any other code name falls back to the KabylakeX table.
                    switch (codeName)
                    {
                        case IntelCodeNames.SkylakeX:
                            m_sensorWarningRangeMgr = new Intel.GlacierFalls.IntelSkylakeXSensorWarningRange();
                            break;
                        case IntelCodeNames.KabylakeX:
                        default:
                            m_sensorWarningRangeMgr = new Intel.GlacierFalls.IntelKabylakeXSensorWarningRange();
                            break;
                    }
                    break;
                //CoffeeLake
                case 1074268426:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeNoIt8795VIN1SensorWarningRange();
                    break;
                case 1073873927:
                case 1073939207:
                case 1073939463:
                case 1074005511:
                case 1074071047:
                case 1074137355:
                case 1074268427:
                case 1090717191:
                case 1090914571:
                case 1107559943:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;
                // A second set of group numbers that selects the same CoffeeLake range as the set
                // above.
                case 805438471:
                case 805504007:
                case 805570055:
                case 805635591:
                case 805832971:
                case 822215687:
                case 822412807:
                case 822610187:
                case 839190023:
                    m_sensorWarningRangeMgr = new IntelCoffeeLakeSensorWarningRange();
                    break;
                //BasinFalls
                case 587729163:
                case 604506379:
                    m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelA1XSensorWarningRange();
                    break;
                case 537200651:
                case 537397515:
                case 554174731:
                case 570951947:
                    // This works like the GlacierFalls switch but uses the BasinFalls
                    // implementations: SkylakeX gets its own table, and every other code name gets
                    // the KabylakeX table.
                    switch (codeName)
                    {
                        case IntelCodeNames.SkylakeX:
                            m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelSkylakeXSensorWarningRange();
                            break;
                        case IntelCodeNames.KabylakeX:
                        default:
                            m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelKabylakeXSensorWarningRange();
                            break;
                    }
                    break;
                // This is the same value that selects the Unique KabylakeX range in the 16-bit
                // path, but here the code name is not checked.
                case 537200649:
                    m_sensorWarningRangeMgr = new Intel.BasinFalls.IntelKabylakeXUniqueSensorWarningRange();
                    break;
                //Skylake
                case 268764683:
                case 268830987:
                case 268962059:
                case 285739275:
                    m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                    break;
                // Unmatched group numbers fall back to the Skylake range, unlike the 16-bit path,
                // which falls back to Haswell.
                default:
                    m_sensorWarningRangeMgr = new IntelSkylakeSensorWarningRange();
                    break;
            } // switch
        } // InitIntelObject4UInt32

        /// <summary>
        /// Selects by socket type first, then, for large group numbers, by the platform series
        /// decoded from the group number.
        /// </summary>
        private void InitAmdObject(uint processorSignature, ulong motherboardGroupNumber)
        {
            AmdCodeNames codeName = 0;
            AmdSocketTypes socketType = 0;
            AmdMotherboardPlatformSeries amdMotherboardPlatformSeries = 0;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;
            // The code name is produced but not used; only socketType drives the selection below.
            AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
            m_sensorWarningRangeMgr = null;
            switch (socketType)
            {
                case AmdSocketTypes.AM4:
                    // Group numbers of 65535 or less carry no platform series to decode, so they
                    // get the generic AM4 range without parsing.
                    if (motherboardGroupNumber > UInt16.MaxValue)
                    {
                        // The group number is parsed into a basic description, and its
                        // PlatformNumber is then mapped to a platform series; both steps must run
                        // in this order before the switch.
                        Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupIdentificationBasicDescription);
                        amdMotherboardPlatformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupParser.To(motherboardGroupIdentificationBasicDescription.PlatformNumber);
                        switch (amdMotherboardPlatformSeries)
                        {
                            case AmdMotherboardPlatformSeries.X300:
                            case AmdMotherboardPlatformSeries.X400:
                                m_sensorWarningRangeMgr = new AmdAM4Family17hSensorWarningRange(motherboardGroupNumber);
                                break;
                            case AmdMotherboardPlatformSeries.X500:
                                // Within X500, only this exact group number gets the AOC variant;
                                // all other X500 boards get the ordinary ExtModel70h range.
                                if (motherboardGroupNumber == 1074268426)
                                    m_sensorWarningRangeMgr = new AmdAM4Family17hExtModel70hAOCSensorWarningRange(motherboardGroupNumber);
                                else
                                    m_sensorWarningRangeMgr = new AmdAM4Family17hExtModel70hSensorWarningRange(motherboardGroupNumber);
                                break;
                            case AmdMotherboardPlatformSeries.B550:
                            case AmdMotherboardPlatformSeries.A520:
                                m_sensorWarningRangeMgr = new AmdAM4Family17hExtModel70hSensorWarningRange(motherboardGroupNumber);
                                break;
                            // X500s always uses the AOC variant, whatever the exact group number.
                            case AmdMotherboardPlatformSeries.X500s:
                                m_sensorWarningRangeMgr = new AmdAM4Family17hExtModel70hAOCSensorWarningRange(motherboardGroupNumber);
                                break;
                            // A platform series not listed here gets the generic AM4 range, which,
                            // unlike the cases above, is built without the group number.
                            default:
                                m_sensorWarningRangeMgr = new AmdAM4SensorWarningRange();
                                break;
                        }
                    }
                    else
                        m_sensorWarningRangeMgr = new AmdAM4SensorWarningRange();
                    break;
                case AmdSocketTypes.EnthusiastAM4:
                    // Uses the same 65535 threshold as the AM4 branch. Both the small-number path
                    // and an unknown series fall back to the Ax399 range, so this socket always
                    // receives an implementation.
                    if (motherboardGroupNumber > UInt16.MaxValue)
                    {
                        Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupIdentificationBasicDescription);
                        amdMotherboardPlatformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupParser.To(motherboardGroupIdentificationBasicDescription.PlatformNumber);
                        switch (amdMotherboardPlatformSeries)
                        {
                            // These implementations take the group number, presumably to refine
                            // their ranges further, but that detail is not shown here.
                            case AmdMotherboardPlatformSeries.X399:
                                m_sensorWarningRangeMgr = new AmdAM4Ax399SensorWarningRange(motherboardGroupNumber);
                                break;
                            case AmdMotherboardPlatformSeries.X599:
                                m_sensorWarningRangeMgr = new AmdAM4Ax599SensorWarningRange(motherboardGroupNumber);
                                break;
                            default:
                                m_sensorWarningRangeMgr = new AmdAM4Ax399SensorWarningRange(motherboardGroupNumber);
                                break;
                        }
                    }
                    else
                        m_sensorWarningRangeMgr = new AmdAM4Ax399SensorWarningRange(motherboardGroupNumber);
                    break;
                case AmdSocketTypes.AM5:
                case AmdSocketTypes.AM4_Type2_B350:
                    // This branch uses a higher threshold, 2415919104, than the AM4 branches.
                    // Below it there is no else, so m_sensorWarningRangeMgr stays null; for
                    // example, with the default group number 0, all counts are 0 and Get returns
                    // nothing.
                    if (motherboardGroupNumber >= 2415919104)
                    {
                        Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupIdentificationBasicDescription);
                        amdMotherboardPlatformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupParser.To(motherboardGroupIdentificationBasicDescription.PlatformNumber);
                        switch (amdMotherboardPlatformSeries)
                        {
                            case AmdMotherboardPlatformSeries.X600:
                                m_sensorWarningRangeMgr = new AmdAm5Ax670SeriesSensorWarningRange(motherboardGroupNumber);
                                break;
                            case AmdMotherboardPlatformSeries.X800:
                                m_sensorWarningRangeMgr = new AmdAm5Ax870SeriesSensorWarningRange(motherboardGroupNumber);
                                break;
                            // An unlisted series on these sockets falls back to the AM4 range.
                            default:
                                m_sensorWarningRangeMgr = new AmdAM4SensorWarningRange();
                                break;
                        }
                    }
                    break;
                // Any other socket type gets the generic AMD range without consulting the group
                // number.
                default:
                    m_sensorWarningRangeMgr = new AmdSensorWarningRange();
                    break;
            } // switch
        } // InitAmdObject
        #endregion //Methods
    } // SensorWarningRangeArchivist
} // Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges
