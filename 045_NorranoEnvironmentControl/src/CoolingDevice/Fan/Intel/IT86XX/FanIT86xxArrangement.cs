/*
 * Chooses, for a motherboard group identification, the pair of Intel fan-control and
 * temperature-input placement managers that an IT8xxx arrangement uses, and passes their placement
 * lists on to callers. CreateInstance keeps one shared instance and builds a new one whenever a
 * different identification is requested. The constructor first sorts the identification into a fan
 * version with ToFanVersion, then calls the version 5 or version 6 initializer, whose switch maps
 * each listed identification to a matching pair of managers. HealthNumber and FanVersion are set
 * only when both managers were built, so they also mark success. GetInitializeFlag and both Get
 * overloads forward to the managers and return empty results when a manager is missing or reports
 * that it is unsupported.
 */
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX
{
    /// <summary>
    /// Implements IIT8xxxArrangement. Instances are normally reached through CreateInstance, but
    /// the constructor is public too, so an object built directly is not the cached one and does
    /// not replace it.
    /// </summary>
    internal class FanIT86xxArrangement : IIT8xxxArrangement
    {
        /// <summary>
        /// Holds the most recent object built by CreateInstance and is shared by all callers. It is
        /// replaced, not updated, when a different identification is requested.
        /// </summary>
        private static FanIT86xxArrangement m_instance;
        /// <summary>
        /// Fan placement source chosen by the version initializer. It stays null for any
        /// identification that no switch case lists, and then every fan query below returns
        /// nothing.
        /// </summary>
        private IntelBaseFanControlPlacementManagement m_fanControlPlacementManager;
        /// <summary>
        /// Temperature-input partner of the fan manager. Both are assigned in the same switch case,
        /// so the two are either both built or both null.
        /// </summary>
        private IntelBaseTemperatureInputPlacementManagement m_temperatureInputPlacementManager;
        // constructor
        public FanIT86xxArrangement(MotherboardGroupIdentification healthNumber)
        {
            // fanVersion is overwritten by ToFanVersion through out. Unknown here only matters if that
            // call changes.
            IT8xxxFanVersion fanVersion = IT8xxxFanVersion.Unknown;
            // These defaults are the failed state. If fanVersion stays Unknown or the
            // identification is not listed in the matching table, both managers stay null and
            // HealthNumber stays 0.
            m_fanControlPlacementManager = null;
            m_temperatureInputPlacementManager = null;
            this.HealthNumber = 0;
            FanVersion = IT8xxxFanVersion.Unknown;

            // check fan version by healthnumber
            ToFanVersion(healthNumber, out fanVersion);

            // Unknown has no case, so both managers stay null. For example, an identification
            // whose PlatformNumber is 7 gives Six, and its pair is then looked up in the version 6
            // table.
            switch (fanVersion)
            {
                case IT8xxxFanVersion.Five:
                    InitFanndTemperaturePlacementObjectVersion5(healthNumber, out m_fanControlPlacementManager, out m_temperatureInputPlacementManager);
                    break;
                case IT8xxxFanVersion.Six:
                    InitFanndTemperaturePlacementObjectVersion6(healthNumber, out m_fanControlPlacementManager, out m_temperatureInputPlacementManager);
                    break;
            }

            // Both managers are checked because HealthNumber and FanVersion serve as the success
            // marker. After a failed build HealthNumber stays 0, so CreateInstance will not match
            // it against the requested identification and will build again on the next call.
            if ((m_fanControlPlacementManager != null) && 
                (m_temperatureInputPlacementManager != null))
            {
                this.HealthNumber = healthNumber;
                FanVersion = fanVersion;
            }
        }
        // public methods
        public static FanIT86xxArrangement CreateInstance(MotherboardGroupIdentification healthNumber)
        {
            // Reuse depends on HealthNumber, which equals the argument only after a successful
            // build. An instance whose build failed is replaced on every call, except when the
            // argument itself is 0, because that matches the failed instance's HealthNumber and
            // the cached instance is returned.
            if (m_instance != null)
            {
                if (m_instance.HealthNumber == healthNumber)
                {
                    return m_instance;
                }
                else
                {
                    // Clearing the field before building again does not affect callers that still
                    // hold the old object; they keep using its managers. The static field only
                    // tracks the newest instance.
                    m_instance = null;
                }
            }

            // A new instance is cached even if its build failed, so later calls go through the
            // HealthNumber comparison above again.
            m_instance = new FanIT86xxArrangement(healthNumber);
            return m_instance;
        }
        /// <summary>
        /// 尋找相對應的Fan版本
        /// </summary>
        public static void ToFanVersion(MotherboardGroupIdentification sourceMGID, out IT8xxxFanVersion destinationVersion)
        {
            // Both values start in the "no result" state. destinationVersion is assigned up front
            // so the out parameter holds Unknown on every path that reaches no branch below.
            MotherboardGroupIdentificationBasicDescription basicInfo = null;
            destinationVersion = IT8xxxFanVersion.Unknown;

            // The identification is cast to ulong for the parser, which fills basicInfo. Only its
            // PlatformNumber is read afterwards.
            MotherboardGroupBasicParser.ToDescription((ulong)(sourceMGID), out basicInfo);

            // Worked cases: a PlatformNumber of 7 or more gives Six; a value from 1 to 6 gives
            // Five, except for MGID_61020407, which goes to Six; any other value keeps Unknown.
            if (basicInfo.PlatformNumber >= 7)
            {
                destinationVersion = IT8xxxFanVersion.Six;
            }
            else if (basicInfo.PlatformNumber > 0)
            {
                // This one identification is sent to the version 6 table, where its own case
                // builds the 490-series managers. The version 5 table has no case for it, so
                // routing it there would leave both managers null.
                if(MotherboardGroupIdentification.MGID_61020407 == sourceMGID)
                {
                    destinationVersion = IT8xxxFanVersion.Six;
                }
                else
                {
                    destinationVersion = IT8xxxFanVersion.Five;
                }
            }
            // Default case: destinationVersion = IT8xxxFanVersion.Unknown;
        }
        // properties
        public IT8xxxFanVersion FanVersion { get; private set; }
        /// <summary>
        /// Holds the identification only after both managers were built, and 0 otherwise.
        /// CreateInstance uses it as the cache key.
        /// </summary>
        public MotherboardGroupIdentification HealthNumber
        {
            get;
            private set;
        }
        // public methods
        public void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // None is the result whenever the manager is missing or reports that it is
            // unsupported, so callers never need to check this object's state first.
            pInitializeFlags = EnvironmentControlInitializeFlags.None;
            if (m_fanControlPlacementManager == null)
            {
                return;
            }

            // IsSupported is checked as a separate step, so a manager that exists but reports
            // unsupported gives the same None result as a missing one.
            if (!m_fanControlPlacementManager.IsSupported)
            {
                return;
            }

            m_fanControlPlacementManager.GetInitializeFlag(out pInitializeFlags);
        }
        /// <summary>
        /// Fills the caller's list with fan placements. A null list is ignored and nothing is
        /// created in its place.
        /// </summary>
        public void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if ( pTargetFanControlPlacements == null )
            {
                return;
            }

            // The list is cleared before the manager checks, so a missing or unsupported manager
            // leaves it empty instead of keeping entries from an earlier call.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (m_fanControlPlacementManager == null)
            {
                return;
            }

            if (!m_fanControlPlacementManager.IsSupported)
            {
                return;
            }

            // The manager receives the list by ref, so it can replace the caller's reference as
            // well as add entries to it.
            m_fanControlPlacementManager.Get(ref pTargetFanControlPlacements);
        }
        /// <summary>
        /// Follows the same steps as the fan overload, but reads from the temperature-input
        /// manager.
        /// </summary>
        public void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                // The list is cleared first here too, so callers see an empty list rather than
                // stale temperature placements when no manager applies.
                pTargetTemperatureInputPlacements.Clear();
            }

            if (m_temperatureInputPlacementManager == null)
            {
                return;
            }

            if (!m_temperatureInputPlacementManager.IsSupported)
            {
                return;
            }

            m_temperatureInputPlacementManager.Get(ref pTargetTemperatureInputPlacements);
        }

        /// <summary>
        /// Version 6 table. Each case group builds a fan manager and a temperature manager of the
        /// same series, and both receive the identification. Identifications that are not listed
        /// leave both outputs null, which the constructor treats as a failed build.
        /// </summary>
        protected void InitFanndTemperaturePlacementObjectVersion6(MotherboardGroupIdentification healthid, out IntelBaseFanControlPlacementManagement pFanControlPlacementManager, out IntelBaseTemperatureInputPlacementManagement pTemperatureInputPlacementManagement)
        {
            pFanControlPlacementManager = null;
            pTemperatureInputPlacementManagement = null;

            // Cases match exact enum values. A new identification needs its own case here, even if
            // ToFanVersion already reports Six for it, or it ends with null managers.
            switch (healthid)
            {
                // Reached only through the exception in ToFanVersion. It builds the same
                // 490-series managers that the last case group of the version 5 table uses.
                case MotherboardGroupIdentification.MGID_61020407:
                    pFanControlPlacementManager = new FanArrangement.Intel490SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel490SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_90030406:
                case MotherboardGroupIdentification.MGID_90030407:
                case MotherboardGroupIdentification.MGID_90040606:
                case MotherboardGroupIdentification.MGID_90040607:
                case MotherboardGroupIdentification.MGID_90050606:
                case MotherboardGroupIdentification.MGID_90050607:
                case MotherboardGroupIdentification.MGID_90060606:
                case MotherboardGroupIdentification.MGID_90060607:
                case MotherboardGroupIdentification.MGID_9008090A:
                case MotherboardGroupIdentification.MGID_9008090B:
                case MotherboardGroupIdentification.MGID_900A0909:
                case MotherboardGroupIdentification.MGID_900A090A:
                case MotherboardGroupIdentification.MGID_91030406:
                case MotherboardGroupIdentification.MGID_91030407:
                case MotherboardGroupIdentification.MGID_91040606:
                case MotherboardGroupIdentification.MGID_91050606:
                case MotherboardGroupIdentification.MGID_91060606:
                case MotherboardGroupIdentification.MGID_91060607:
                case MotherboardGroupIdentification.MGID_9108090A:
                case MotherboardGroupIdentification.MGID_910A090A:
                    // The identification is passed into each manager's constructor, so managers of
                    // the same series can still differ per identification inside their own code.
                    pFanControlPlacementManager = new FanArrangement.Intel790SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel790SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_A0020407:
                case MotherboardGroupIdentification.MGID_A0030407:
                case MotherboardGroupIdentification.MGID_A0030607:
                case MotherboardGroupIdentification.MGID_A0040607:
                case MotherboardGroupIdentification.MGID_A0050607:
                case MotherboardGroupIdentification.MGID_A0060607:
                case MotherboardGroupIdentification.MGID_A008090B:
                case MotherboardGroupIdentification.MGID_A009090B:
                case MotherboardGroupIdentification.MGID_A00A080B:
                case MotherboardGroupIdentification.MGID_A00A090B:
                case MotherboardGroupIdentification.MGID_A00B090B:
                case MotherboardGroupIdentification.MGID_A1020407:
                case MotherboardGroupIdentification.MGID_A1030607:
                case MotherboardGroupIdentification.MGID_A1040607:
                case MotherboardGroupIdentification.MGID_A1060607:
                case MotherboardGroupIdentification.MGID_A108090B:
                case MotherboardGroupIdentification.MGID_A10A090B:
                case MotherboardGroupIdentification.MGID_A2030607:
                    pFanControlPlacementManager = new FanArrangement.Intel890SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel890SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_B0030607:
                case MotherboardGroupIdentification.MGID_B0060607:
                case MotherboardGroupIdentification.MGID_B008090B:
                case MotherboardGroupIdentification.MGID_B00A090B:
                case MotherboardGroupIdentification.MGID_B00B090B:
                case MotherboardGroupIdentification.MGID_B108090B:
                    pFanControlPlacementManager = new FanArrangement.Intel990SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel990SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_80020406:
                case MotherboardGroupIdentification.MGID_80020407:
                case MotherboardGroupIdentification.MGID_80030406:
                case MotherboardGroupIdentification.MGID_80030407:
                case MotherboardGroupIdentification.MGID_80040606:
                case MotherboardGroupIdentification.MGID_80040607:
                case MotherboardGroupIdentification.MGID_80050606:
                case MotherboardGroupIdentification.MGID_80050607:
                case MotherboardGroupIdentification.MGID_80060606:
                case MotherboardGroupIdentification.MGID_80060607:
                case MotherboardGroupIdentification.MGID_8008090A:
                case MotherboardGroupIdentification.MGID_8008090B:
                case MotherboardGroupIdentification.MGID_800A0909:
                case MotherboardGroupIdentification.MGID_800A090A:
                case MotherboardGroupIdentification.MGID_81030407:
                case MotherboardGroupIdentification.MGID_81040606:
                case MotherboardGroupIdentification.MGID_81040607:
                case MotherboardGroupIdentification.MGID_81050607:
                case MotherboardGroupIdentification.MGID_8108090A:
                case MotherboardGroupIdentification.MGID_810A090A:
                    pFanControlPlacementManager = new FanArrangement.Intel690SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel690SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_70020407:
                case MotherboardGroupIdentification.MGID_70030407:
                case MotherboardGroupIdentification.MGID_70030607:
                case MotherboardGroupIdentification.MGID_70040407:
                case MotherboardGroupIdentification.MGID_70040607:
                case MotherboardGroupIdentification.MGID_70050607:
                case MotherboardGroupIdentification.MGID_70060607:
                case MotherboardGroupIdentification.MGID_7008090B:
                case MotherboardGroupIdentification.MGID_7106090B:
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_72050607:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                    pFanControlPlacementManager = new FanArrangement.Intel590SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel590SeriesTemperatureInputPlacementManagement(healthid);
                    break;
            }
        }
        /// <summary>
        /// Version 5 table with the same shape as version 6: both outputs start null, and only a
        /// listed identification fills both of them with managers of one series.
        /// </summary>
        protected void InitFanndTemperaturePlacementObjectVersion5(MotherboardGroupIdentification healthid, out IntelBaseFanControlPlacementManagement pFanControlPlacementManager, out IntelBaseTemperatureInputPlacementManagement pTemperatureInputPlacementManagement)
        {
            pFanControlPlacementManager = null;
            pTemperatureInputPlacementManagement = null;

            // Only identifications that ToFanVersion classed as Five arrive here. A listed value
            // whose PlatformNumber reads 7 or more would go to the version 6 table and never reach
            // this switch.
            switch (healthid)
            {
                case MotherboardGroupIdentification.MGID_10020407:
                case MotherboardGroupIdentification.MGID_10030407:
                case MotherboardGroupIdentification.MGID_10040607:
                case MotherboardGroupIdentification.MGID_10050607:
                case MotherboardGroupIdentification.MGID_1005060B:
                case MotherboardGroupIdentification.MGID_1006090B:
                case MotherboardGroupIdentification.MGID_1008090B:
                case MotherboardGroupIdentification.MGID_1108090B:
                    pFanControlPlacementManager = new FanArrangement.Intel200SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel200SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_20050809:
                case MotherboardGroupIdentification.MGID_2005080B:
                case MotherboardGroupIdentification.MGID_2008090B:
                case MotherboardGroupIdentification.MGID_2108090B:
                case MotherboardGroupIdentification.MGID_2208090B:
                    pFanControlPlacementManager = new FanArrangement.IntelX299SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.IntelX299SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                // Only these two identifications use the A1X managers.
                case MotherboardGroupIdentification.MGID_2308090B:
                case MotherboardGroupIdentification.MGID_2408090B:
                    pFanControlPlacementManager = new FanArrangement.IntelA1XSeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.IntelA1XSeriesTemperatureInputPlacementManagement(healthid);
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
                    pFanControlPlacementManager = new FanArrangement.Intel300SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel300SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_40020407:
                case MotherboardGroupIdentification.MGID_40030307:
                case MotherboardGroupIdentification.MGID_40030407:
                case MotherboardGroupIdentification.MGID_40040607:
                case MotherboardGroupIdentification.MGID_40050607:
                case MotherboardGroupIdentification.MGID_4006090B:
                case MotherboardGroupIdentification.MGID_4008090A:
                case MotherboardGroupIdentification.MGID_4008090B:
                case MotherboardGroupIdentification.MGID_41030607:
                case MotherboardGroupIdentification.MGID_4106090B:
                case MotherboardGroupIdentification.MGID_42040607:
                    pFanControlPlacementManager = new FanArrangement.Intel390SeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel390SeriesTemperatureInputPlacementManagement(healthid);
                    break;
                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                    pFanControlPlacementManager = new FanArrangement.IntelX299GSeriesFanControlPlacementManagement(healthid);
                    pTemperatureInputPlacementManagement = new TemperatureArrangement.IntelX299GSeriesTemperatureInputPlacementManagement(healthid);
                    break;
                // This group uses the same 490-series manager types that the version 6 table uses
                // for MGID_61020407, so both fan versions can end with the same pair of classes.
                case MotherboardGroupIdentification.MGID_60020407:
                case MotherboardGroupIdentification.MGID_60030407:
                case MotherboardGroupIdentification.MGID_60040407:
                case MotherboardGroupIdentification.MGID_60040607:
                case MotherboardGroupIdentification.MGID_60050607:
                case MotherboardGroupIdentification.MGID_6008090B:
                case MotherboardGroupIdentification.MGID_61050607:
                case MotherboardGroupIdentification.MGID_6108090A:
                case MotherboardGroupIdentification.MGID_6208090B:
                case MotherboardGroupIdentification.MGID_63030607:
                case MotherboardGroupIdentification.MGID_6306090B:
                case MotherboardGroupIdentification.MGID_6308090B:
                case MotherboardGroupIdentification.MGID_6406090B:
                case MotherboardGroupIdentification.MGID_6508090B:
                    pFanControlPlacementManager = new FanArrangement.Intel490SeriesFanControlPlacementManagement(healthid); 
                pTemperatureInputPlacementManagement = new TemperatureArrangement.Intel490SeriesTemperatureInputPlacementManagement(healthid);
                    break;
            }
        }
    }
}
