/*
 * Chooses, for an AMD motherboard group identifier, a matching pair of fan-control and
 * temperature-input placement managers for IT86xx-family fan controllers, and exposes their
 * placements through one cached object. ToFanVersion first maps the identifier to a fan version,
 * using the parsed platform number and a fixed list of identifiers. The constructor then looks the
 * identifier up in that version's table and keeps the two managers it creates. CreateInstance
 * shares one instance and rebuilds it when another identifier is asked for. The Get and
 * GetInitializeFlag calls forward to the managers, returning empty results when no manager was
 * matched or a manager reports itself unsupported.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX
{
  /// <summary>
  /// The state is fixed at construction. FanVersion and HealthNumber stay at Unknown and 0 unless
  /// the lookup produced both managers, so they show whether this arrangement is usable.
  /// </summary>
  class AmdFanIT86xxArrangement : IIT8xxxArrangement
  {
    public AmdFanIT86xxArrangement(AmdMotherboardGroupIdentification healthNumber)
    {
      IT8xxxFanVersion destinationVersion = IT8xxxFanVersion.Unknown;
      m_fanControlPlacementManager = null;
      m_temperatureInputPlacementManager = null;
      // Defaults are set before the lookup so that any failed path leaves the object in the same
      // empty state, with no identifier recorded.
      HealthNumber = 0;
      FanVersion = IT8xxxFanVersion.Unknown;
      // The version decides which identifier table is searched. Unknown falls to the default
      // branch and leaves both managers null.
      ToFanVersion(healthNumber, out destinationVersion);

      switch (destinationVersion)
      {
        default:
          break;
        case IT8xxxFanVersion.Five:
          InitFanndTemperaturePlacementObjectVersion5(healthNumber, out m_fanControlPlacementManager, out m_temperatureInputPlacementManager);
          break;
        case IT8xxxFanVersion.Six:
          InitFanndTemperaturePlacementObjectVersion6(healthNumber, out m_fanControlPlacementManager, out m_temperatureInputPlacementManager);
          break;
      }

      // Both managers must exist before the identifier and version are recorded. A table hit
      // always sets both together, but checking both keeps a half-built pair from being reported
      // as valid.
      if ((m_fanControlPlacementManager != null)
        && (m_temperatureInputPlacementManager != null))
      {
        HealthNumber = healthNumber;
        FanVersion = destinationVersion;
      }
    }

    /// <summary>
    /// Returns the shared instance while the requested identifier equals the cached HealthNumber,
    /// and otherwise replaces it. For example, a call for X builds an instance, a second call for X
    /// returns that same object, and a call for Y discards it and builds a new one. An instance
    /// whose lookup failed keeps HealthNumber 0, so a later call with the same nonzero identifier
    /// rebuilds it.
    /// </summary>
    public static AmdFanIT86xxArrangement CreateInstance(AmdMotherboardGroupIdentification healthNumber)
    {
      if (m_instance != null)
      {
        if (m_instance.HealthNumber == healthNumber)
        {
          return m_instance;
        }
        else
        {
          // The old instance is dropped here and replaced just below; callers still holding it
          // keep a separate object.
          m_instance = null;
        }
      }

      m_instance = new AmdFanIT86xxArrangement(healthNumber);

      return m_instance;
    }

    /// <summary>
    /// Decides between Five and Six from the parsed description of the identifier. The result stays
    /// Unknown when the platform number is not positive.
    /// </summary>
    public static void ToFanVersion(AmdMotherboardGroupIdentification sourceMGID, out IT8xxxFanVersion destinationVersion)
    {
      Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationDescription = null;

      destinationVersion = IT8xxxFanVersion.Unknown;
      // The enum is widened to ulong because the parser works on the raw numeric identifier.
      Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription((ulong)sourceMGID, out motherboardGroupIdentificationDescription);
      if (motherboardGroupIdentificationDescription.PlatformNumber <= 0)
      {
        return;
      }
      // A platform number of 8 or more selects Six without checking the identifier list.
      if (motherboardGroupIdentificationDescription.PlatformNumber >= 0x8)
      {
        destinationVersion = IT8xxxFanVersion.Six;
        return;
      }
      if (motherboardGroupIdentificationDescription.PlatformNumber > 0)
      {
        // For platform numbers 1 to 7, only these listed identifiers use Six. For example,
        // platform number 3 with an identifier outside this list ends as Five.
        if (sourceMGID == AmdMotherboardGroupIdentification.MGID_31030507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_32020507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_32030507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_32040607
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_32050607
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_60060507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_60060607
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_61020507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_61030507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_61040507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_61050607
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_71020507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_71030507
          || sourceMGID == AmdMotherboardGroupIdentification.MGID_71050607)
        {
          destinationVersion = IT8xxxFanVersion.Six;
          return;
        }

        // Any other identifier with a positive platform number below 8 falls back to Five.
        destinationVersion = IT8xxxFanVersion.Five;
      }
    }

    public IT8xxxFanVersion FanVersion { get; private set; }

    public AmdMotherboardGroupIdentification HealthNumber { get; private set; }

    /// <summary>
    /// Reports None unless a fan-control manager exists and says it is supported. The
    /// temperature-input manager is not consulted for these flags.
    /// </summary>
    public void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
    {
      pInitializeFlags = EnvironmentControlInitializeFlags.None;
      if (m_fanControlPlacementManager == null)
      {
        return;
      }

      if (!m_fanControlPlacementManager.IsSupported)
      {
        return;
      }

      m_fanControlPlacementManager.GetInitializeFlag(out pInitializeFlags);
    }

    /// <summary>
    /// Fills the caller's list with the fan-control placements. A null list is ignored, and the
    /// list is emptied before any manager check, so an unsupported or unmatched arrangement yields
    /// an empty list rather than stale entries.
    /// </summary>
    public void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
    {
      if (pTargetFanControlPlacements == null)
      {
        return;
      }

      // Clearing happens even when nothing will be added, so callers can reuse one list across
      // calls.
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

      m_fanControlPlacementManager.Get(ref pTargetFanControlPlacements);
    }

    /// <summary>
    /// Same contract as the fan overload, but reads from the temperature-input manager. It is
    /// independent of the fan manager's support state.
    /// </summary>
    public void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
    {
      if (pTargetTemperatureInputPlacements == null)
      {
        return;
      }

      if (pTargetTemperatureInputPlacements.Count > 0)
      {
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
    /// Builds the manager pair for identifiers that ToFanVersion mapped to version Five. Each
    /// branch creates a fan manager and a temperature manager of the same series, both given the
    /// identifier.
    /// </summary>
    protected void InitFanndTemperaturePlacementObjectVersion5(AmdMotherboardGroupIdentification healthid, out AmdBaseFanControlPlacementManagement pFanControlPlacementManager, out AmdBaseTemperatureInputPlacementManagement pTemperatureInputPlacementManagement)
    {
      pFanControlPlacementManager = null;
      pTemperatureInputPlacementManagement = null;

      // Switching on the long value compares against each enum member's numeric value. An
      // identifier missing from every case leaves both outputs null, which the constructor treats
      // as not supported.
      switch ((long)healthid)
      {
        case 268567815:
        case 268633351:
        case 268699143:
        case 268764679:
        case 268962059:
        case 285541895:
        case 302122247:
          pFanControlPlacementManager = new AmdAm4SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 537397517:
        case 554174733:
        case 570951949:
          pFanControlPlacementManager = new AmdAm4Ax399SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax399SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 805438727:
        case 805504263:
        case 805570055:
        case 805635591:
        case 805832967:
        case 805832971:
        case 822215943:
        case 822281479:
        case 822347271:
        case 822412807:
        case 822610187:
          pFanControlPlacementManager = new AmdAm4Ax470SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax470SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1073939463:
        case 1074071047:
        case 1074268426:
        case 1074268427:
        case 1091045643:
        case 1107822859:
        case 1124600075:
          pFanControlPlacementManager = new AmdAm4Ax570SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax570SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1342703883:
        case 1359481099:
        case 1376258315:
        case 1393035530:
          pFanControlPlacementManager = new AmdAm4Ax599SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax599SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1610810631:
        case 1610941959:
        case 1611139339:
        case 1627916555:
          pFanControlPlacementManager = new AmdAm4B550SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4B550SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1879180551:
        case 1879246087:
        case 1879377415:
          pFanControlPlacementManager = new AmdAm4A520SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4A520SeriesTemperatureInputPlacementManagement(healthid);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Builds the manager pair for identifiers mapped to version Six, with a separate table from
    /// version Five. An identifier absent here leaves the arrangement empty, even though its
    /// version was resolved.
    /// </summary>
    protected void InitFanndTemperaturePlacementObjectVersion6(AmdMotherboardGroupIdentification healthid, out AmdBaseFanControlPlacementManagement pFanControlPlacementManager, out AmdBaseTemperatureInputPlacementManagement pTemperatureInputPlacementManagement)
    {
      pFanControlPlacementManager = null;
      pTemperatureInputPlacementManagement = null;

      switch ((long)healthid)
      {
        // This identifier also appears in the version Five table. Which pair is built follows from
        // the version ToFanVersion returned, not from the table order.
        case 822281479:
        case 838993159:
        case 839058695:
        case 839124487:
        case 839190023:
          pFanControlPlacementManager = new AmdAm4Ax470SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax470SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1611007239:
        case 1611007495:
        case 1627522311:
        case 1627587847:
        case 1627653383:
        case 1627719175:
          pFanControlPlacementManager = new AmdAm4B550SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4B550SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 1895957767:
        case 1896023303:
        case 1896154631:
          pFanControlPlacementManager = new AmdAm4A520SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4A520SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 2147681287:
        case 2147878407:
        case 2148010250:
        case 2148141322:
        case 2164787466:
          pFanControlPlacementManager = new AmdAm4Ax570SeriesRefreshFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm4Ax570SeriesRefreshTemperatureInputPlacementManagement(healthid);
          break;
        case 2416116742:
        case 2416116998:
        case 2416117254:
        case 2416182535:
        case 2416182790:
        case 2416248070:
        case 2416248326:
        case 2416313607:
        case 2416313862:
        case 2416445705:
        case 2416511241:
        case 2416576777:
        case 2432894214:
        case 2432960006:
        case 2433353993:
        case 2449737222:
        case 2584348936:
        case 2584414472:
        case 2684552454:
          pFanControlPlacementManager = new AmdAm5Ax670SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm5Ax670SeriesTemperatureInputPlacementManagement(healthid);
          break;
        case 2684552455:
        case 2684552711:
        case 2684617991:
        case 2684618247:
        case 2684683527:
        case 2684683783:
        case 2684749063:
        case 2684749319:
        case 2684881160:
        case 2684881162:
        case 2685012232:
        case 2685012234:
        case 2685077770:
        case 2685143304:
        case 2685143306:
        case 2701329671:
        case 2701395207:
        case 2701526279:
        case 2701658378:
        case 2701789450:
        case 2701920520:
        case 2718172423:
        case 2718435594:
        case 2718566666:
        case 2735212808:
        case 2735212810:
        case 2751990026:
          pFanControlPlacementManager = new AmdAm5Ax870SeriesFanControlPlacementManagement(healthid);
          pTemperatureInputPlacementManagement = new AmdAm5Ax870SeriesTemperatureInputPlacementManagement(healthid);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// The single shared instance handed out by CreateInstance, keyed by its HealthNumber.
    /// </summary>
    private static AmdFanIT86xxArrangement m_instance = null;

    /// <summary>
    /// Null when the identifier matched no table entry. Every public method checks for that before
    /// forwarding.
    /// </summary>
    private AmdBaseFanControlPlacementManagement m_fanControlPlacementManager = null;

    /// <summary>
    /// Set together with the fan manager in each table branch, so the two are null or non-null
    /// together after construction.
    /// </summary>
    private AmdBaseTemperatureInputPlacementManagement m_temperatureInputPlacementManager = null;
  }
}
