/*
 * Builds the temperature input placement list for a set of AM5 board ids, where readings can come
 * from two chips: IT8696E for indices 0 to 5 and IT87952Chip for indices 6 to 8. The constructor
 * records support and the board id. Get clears the caller's list and sets per-board input types
 * over its defaults. It then calls Init6TemperatureInput4IT868x, which clears and refills indices
 * 0 to 5, and for some boards Init3TemperatureInput4IT879x, which appends indices 6 to 8. The
 * order matters: the first helper clears the list, so calling it second would drop the appended
 * entries.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl
{
  namespace CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
  {
    /// <summary>
    /// Both Init helpers are virtual, so a subclass can change how input types become titles while
    /// Get still decides which types each board passes.
    /// </summary>
    internal class AmdAm5Ax870SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
      public AmdAm5Ax870SeriesTemperatureInputPlacementManagement(
        AmdMotherboardGroupIdentification healthNumber)
      {
        // IsSupported is set first. For an unlisted id, the constructor returns before GroupNumber
        // and HealthNumber are assigned, and Get later yields an empty list.
        this.IsSupported = this.CheckSupport(healthNumber);
        if (!this.IsSupported)
          return;
        this.GroupNumber = (ulong) healthNumber;
        this.HealthNumber = healthNumber;
      }

      /// <summary>
      /// A null list is ignored. The list is cleared before the support check, so an unsupported
      /// board, or an id with no case below, gets an empty list.
      /// </summary>
      public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
      {
        // These defaults apply unless a case overrides them. In1 to In6 give System1, PCH, CPU,
        // PCIEX16, VRMMOS and EC_TEMP1 on IT8696E, and the second chip gets PCIEX4, EC_TEMP2 and
        // System2.
        ChipModels superIoModel = ChipModels.IT8696E;
        ChipModels hw = ChipModels.IT87952Chip;
        TemperatureInputTypes temperatureIn1Type = TemperatureInputTypes.System1;
        TemperatureInputTypes temperatureIn2Type = TemperatureInputTypes.PCH;
        TemperatureInputTypes temperatureIn3Type = TemperatureInputTypes.CPU;
        TemperatureInputTypes temperatureIn4Type = TemperatureInputTypes.PCIEX16;
        TemperatureInputTypes temperatureIn5Type = TemperatureInputTypes.VRMMOS;
        TemperatureInputTypes temperatureIn6Type = TemperatureInputTypes.EC_TEMP1;
        TemperatureInputTypes pciEx4InType = TemperatureInputTypes.PCIEX4;
        TemperatureInputTypes emTemp2InType = TemperatureInputTypes.EC_TEMP2;
        TemperatureInputTypes sys2InType = TemperatureInputTypes.System2;
        if (pTargetTemperatureInputPlacements == null)
          return;
        if (pTargetTemperatureInputPlacements.Count > 0)
          pTargetTemperatureInputPlacements.Clear();
        if (!this.IsSupported)
          return;
        switch (HealthNumber)
        {
          // These boards get nine entries: the defaults on the first chip, with PCIEX4 at index 6
          // on the second. The resulting titles, in order: System1, PCH, CPU, PCIEX16, VRMMOS,
          // EC_TEMP1, PCIEX4, EC_TEMP2, System2.
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO:
            pciEx4InType = TemperatureInputTypes.PCIEX4;
            emTemp2InType = TemperatureInputTypes.EC_TEMP2;
            sys2InType = TemperatureInputTypes.System2;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            this.Init3TemperatureInput4IT879x(hw, ref pTargetTemperatureInputPlacements, pciEx4InType, emTemp2InType, sys2InType);
            break;
          // Same nine entries as above, except that index 6 becomes PCIEX8.
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_WF_AD:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_PRO_AD:
            pciEx4InType = TemperatureInputTypes.PCIEX8;
            emTemp2InType = TemperatureInputTypes.EC_TEMP2;
            sys2InType = TemperatureInputTypes.System2;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            this.Init3TemperatureInput4IT879x(hw, ref pTargetTemperatureInputPlacements, pciEx4InType, emTemp2InType, sys2InType);
            break;
          // The PCH and VRMMOS types set here equal the defaults, so this board's layout matches
          // the group above: nine entries, with PCIEX8 at index 6.
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO_R20:
            temperatureIn2Type = TemperatureInputTypes.PCH;
            temperatureIn5Type = TemperatureInputTypes.VRMMOS;
            pciEx4InType = TemperatureInputTypes.PCIEX8;
            emTemp2InType = TemperatureInputTypes.EC_TEMP2;
            sys2InType = TemperatureInputTypes.System2;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            this.Init3TemperatureInput4IT879x(hw, ref pTargetTemperatureInputPlacements, pciEx4InType, emTemp2InType, sys2InType);
            break;
          // These boards swap indices 1 and 4, putting VRMMOS at index 1 and PCH at index 4, with
          // PCIEX4 at index 6; nine entries in all.
          case AmdMotherboardGroupIdentification.AM5_B840_T_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B850_AI_TOP_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_AI_TOP_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_AI_TOP_AD_R10:
          case AmdMotherboardGroupIdentification.AM5_B850_ELITE_X_ICE:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_X_WF6E_ICE:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_WF:
            temperatureIn2Type = TemperatureInputTypes.VRMMOS;
            temperatureIn5Type = TemperatureInputTypes.PCH;
            pciEx4InType = TemperatureInputTypes.PCIEX4;
            emTemp2InType = TemperatureInputTypes.EC_TEMP2;
            sys2InType = TemperatureInputTypes.System2;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            this.Init3TemperatureInput4IT879x(hw, ref pTargetTemperatureInputPlacements, pciEx4InType, emTemp2InType, sys2InType);
            break;
          // Same swap of indices 1 and 4, but with PCIEX8 at index 6.
          case AmdMotherboardGroupIdentification.AM5_B848_T_ELITE_AD:
          case AmdMotherboardGroupIdentification.AM5_X870E_AI_TOP_AD_R15:
            temperatureIn2Type = TemperatureInputTypes.VRMMOS;
            temperatureIn5Type = TemperatureInputTypes.PCH;
            pciEx4InType = TemperatureInputTypes.PCIEX8;
            emTemp2InType = TemperatureInputTypes.EC_TEMP2;
            sys2InType = TemperatureInputTypes.System2;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            this.Init3TemperatureInput4IT879x(hw, ref pTargetTemperatureInputPlacements, pciEx4InType, emTemp2InType, sys2InType);
            break;
          // Setting In6 to None makes Init6 stop after index 4, and no second-chip call follows.
          // These boards therefore get five entries: System1, PCH, CPU, PCIEX16, VRMMOS.
          case AmdMotherboardGroupIdentification.AM5_B840M_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B840M_GAMING_WF:
          case AmdMotherboardGroupIdentification.AM5_B840_GAMING_WF:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_PRO:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B840M_AORUS_ELITE_AD:
          case AmdMotherboardGroupIdentification.AM5_X870E_AI_TOP_AD_R16:
            temperatureIn6Type = TemperatureInputTypes.None;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            break;
          // Five entries as above, with indices 1 and 4 swapped: System1, VRMMOS, CPU, PCIEX16,
          // PCH.
          case AmdMotherboardGroupIdentification.AM5_B840_EAGLE_WIFI7:
            temperatureIn2Type = TemperatureInputTypes.VRMMOS;
            temperatureIn5Type = TemperatureInputTypes.PCH;
            temperatureIn6Type = TemperatureInputTypes.None;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            break;
          // These boards get six entries on the first chip only, with index 5 titled VSOCMOS
          // instead of EC_TEMP1.
          case AmdMotherboardGroupIdentification.AM5_AX870_X870_AORUS_ELIT_WF7_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_ELITE_WF7_ICE_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_GAMING_X_WF7_ICE_AD:
          case AmdMotherboardGroupIdentification.AM5_B870_ELITE_WF7_ICE_AD:
            temperatureIn6Type = TemperatureInputTypes.VSOCMOS;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn1Type, temperatureIn2Type, temperatureIn3Type, temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);
            break;
          // An id without a case here leaves the list empty.
          default:
            return;
        }
      }

      /// <summary>
      /// Each slot accepts only a small set of types and maps anything else to a fixed fallback, so
      /// no caller can put an arbitrary title at a given index. In4, In5 and In6 (indices 3 to 5)
      /// are optional: None skips that entry. The list must be non-null, and it is cleared first.
      /// </summary>
      protected virtual void Init6TemperatureInput4IT868x(
        ChipModels superIoModel,
        ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
        TemperatureInputTypes temperatureIn1Type,
        TemperatureInputTypes temperatureIn2Type,
        TemperatureInputTypes temperatureIn3Type,
        TemperatureInputTypes temperatureIn4Type,
        TemperatureInputTypes temperatureIn5Type,
        TemperatureInputTypes temperatureIn6Type)
      {
        TemperatureInputTypes temperatureInputTypes = TemperatureInputTypes.None;
        if (pTemperatureInputPlacements.Count > 0)
          pTemperatureInputPlacements.Clear();
        TemperatureInputPlacement temperatureInputPlacement1 = new TemperatureInputPlacement();
        temperatureInputPlacement1.Index = 0;
        temperatureInputPlacement1.ChipModel = superIoModel;
        // Both branches end at System1, so index 0 is always titled System1.
        if (temperatureIn1Type == TemperatureInputTypes.System1)
          temperatureInputTypes = temperatureIn1Type;
        else
          temperatureInputTypes = TemperatureInputTypes.System1;
        temperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
        pTemperatureInputPlacements.Add(temperatureInputPlacement1);
        TemperatureInputPlacement temperatureInputPlacement2 = new TemperatureInputPlacement();
        temperatureInputPlacement2.Index = 1;
        temperatureInputPlacement2.ChipModel = superIoModel;
        // Index 1 keeps PCH or VRMMOS. Any other type, None included, falls back to PCH, so index
        // 1 is never skipped.
        switch (temperatureIn2Type)
        {
          case TemperatureInputTypes.PCH:
          case TemperatureInputTypes.VRMMOS:
            temperatureInputTypes = temperatureIn2Type;
            break;
          default:
            temperatureInputTypes = TemperatureInputTypes.PCH;
            break;
        }
        temperatureInputPlacement2.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
        pTemperatureInputPlacements.Add(temperatureInputPlacement2);
        TemperatureInputPlacement temperatureInputPlacement3 = new TemperatureInputPlacement();
        temperatureInputPlacement3.Index = 2;
        temperatureInputPlacement3.ChipModel = superIoModel;
        temperatureInputTypes = TemperatureInputTypes.CPU;
        temperatureInputPlacement3.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
        pTemperatureInputPlacements.Add(temperatureInputPlacement3);
        if (temperatureIn4Type != TemperatureInputTypes.None)
        {
          TemperatureInputPlacement temperatureInputPlacement4 = new TemperatureInputPlacement();
          temperatureInputPlacement4.Index = 3;
          temperatureInputPlacement4.ChipModel = superIoModel;
          // PCIEX16 and PCIEX16_1 are kept; any other type becomes PCIEX16. For example, PCIEX8
          // passed here would be titled PCIEX16.
          temperatureInputTypes = temperatureIn4Type == TemperatureInputTypes.PCIEX16 || temperatureIn4Type == TemperatureInputTypes.PCIEX16_1 ? temperatureIn4Type : TemperatureInputTypes.PCIEX16;
          temperatureInputPlacement4.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
          pTemperatureInputPlacements.Add(temperatureInputPlacement4);
        }
        if (temperatureIn5Type != TemperatureInputTypes.None)
        {
          TemperatureInputPlacement temperatureInputPlacement5 = new TemperatureInputPlacement();
          temperatureInputPlacement5.Index = 4;
          temperatureInputPlacement5.ChipModel = superIoModel;
          // The fallback here is VRMMOS, while index 1 falls back to PCH. A type outside that pair
          // therefore gives different titles at the two indices.
          switch (temperatureIn5Type)
          {
            case TemperatureInputTypes.PCH:
            case TemperatureInputTypes.VRMMOS:
              temperatureInputTypes = temperatureIn5Type;
              break;
            default:
              temperatureInputTypes = TemperatureInputTypes.VRMMOS;
              break;
          }
          temperatureInputPlacement5.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
          pTemperatureInputPlacements.Add(temperatureInputPlacement5);
        }
        // With None, the list has no index 5 and ends at index 4, or lower if earlier optional
        // slots were skipped.
        if (temperatureIn6Type == TemperatureInputTypes.None)
          return;
        TemperatureInputPlacement temperatureInputPlacement6 = new TemperatureInputPlacement();
        temperatureInputPlacement6.Index = 5;
        temperatureInputPlacement6.ChipModel = superIoModel;
        // Only VSOCMOS is kept; every other non-None value gives EC_TEMP1.
        temperatureInputTypes = temperatureIn6Type == TemperatureInputTypes.VSOCMOS ? temperatureIn6Type : TemperatureInputTypes.EC_TEMP1;
        temperatureInputPlacement6.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
        pTemperatureInputPlacements.Add(temperatureInputPlacement6);
      }

      /// <summary>
      /// Appends indices 6 to 8 for the second chip without clearing, so it must run after
      /// Init6TemperatureInput4IT868x. A null list returns with nothing added.
      /// </summary>
      protected virtual void Init3TemperatureInput4IT879x(
        ChipModels superIoModel,
        ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
        TemperatureInputTypes temperatureIn7Type,
        TemperatureInputTypes temperatureIn8Type,
        TemperatureInputTypes temperatureIn9Type)
      {
        TemperatureInputTypes temperatureInputTypes = TemperatureInputTypes.None;
        if (pTemperatureInputPlacements == null)
          return;
        TemperatureInputPlacement temperatureInputPlacement4 = new TemperatureInputPlacement();
        temperatureInputPlacement4.Index = 6;
        temperatureInputPlacement4.ChipModel = superIoModel;
        // PCIEX16_2 and PCIEX8 are kept. Anything else, PCIEX4 or None included, gives PCIEX4.
        switch (temperatureIn7Type)
        {
          case TemperatureInputTypes.PCIEX16_2:
          case TemperatureInputTypes.PCIEX8:
            temperatureInputTypes = temperatureIn7Type;
            break;
          default:
            temperatureInputTypes = TemperatureInputTypes.PCIEX4;
            break;
        }
        temperatureInputPlacement4.Title = AmdTemperatureInNameGenerator.ToTitle(temperatureInputTypes);
        pTemperatureInputPlacements.Add(temperatureInputPlacement4);
        TemperatureInputPlacement temperatureInputPlacement5 = new TemperatureInputPlacement();
        temperatureInputPlacement5.Index = 7;
        temperatureInputPlacement5.ChipModel = superIoModel;
        // Index 7 is titled EC_TEMP2 on every call, whatever temperatureIn8Type holds.
        temperatureInputPlacement5.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
        pTemperatureInputPlacements.Add(temperatureInputPlacement5);
        TemperatureInputPlacement temperatureInputPlacement6 = new TemperatureInputPlacement();
        temperatureInputPlacement6.Index = 8;
        temperatureInputPlacement6.ChipModel = superIoModel;
        // Index 8 is likewise always titled System2.
        temperatureInputPlacement6.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
        pTemperatureInputPlacements.Add(temperatureInputPlacement6);
      }

      /// <summary>
      /// Lists the AM5 ids this class accepts. Any other id returns false, and Get then yields an
      /// empty list.
      /// </summary>
      private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
      {
        bool bSupported;
        switch (healthNumber)
        {
          case AmdMotherboardGroupIdentification.AM5_B840M_AORUS_PRO:
          case AmdMotherboardGroupIdentification.AM5_B840M_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B840M_GAMING_WF:
          case AmdMotherboardGroupIdentification.AM5_B840_GAMING_WF:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_PRO:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B840M_AORUS_ELITE_AD:
          case AmdMotherboardGroupIdentification.AM5_B840_AORUS_PRO_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_WF:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_WF_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO:
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_ELITE_X_ICE:
          case AmdMotherboardGroupIdentification.AM5_B840_T_ELITE:
          case AmdMotherboardGroupIdentification.AM5_B848_T_ELITE_AD:
          case AmdMotherboardGroupIdentification.AM5_B840_EAGLE_WIFI7:
          case AmdMotherboardGroupIdentification.AM5_B870_ELITE_WF7_ICE_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_ELITE_WF7_ICE_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_AORUS_PRO_R20:
          case AmdMotherboardGroupIdentification.AM5_B850_GAMING_X_WF6E_ICE:
          case AmdMotherboardGroupIdentification.AM5_X870_GAMING_X_WF7_ICE_AD:
          case AmdMotherboardGroupIdentification.AM5_B850_AI_TOP_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_AI_TOP_AD:
          case AmdMotherboardGroupIdentification.AM5_X870_AI_TOP_AD_R10:
          case AmdMotherboardGroupIdentification.AM5_X870E_AI_TOP_AD_R15:
          case AmdMotherboardGroupIdentification.AM5_X870E_AI_TOP_AD_R16:
          case AmdMotherboardGroupIdentification.AM5_AX870_X870_AORUS_ELIT_WF7_AD:
            bSupported = true;
            break;
          default:
            bSupported = false;
            break;
        }
        return bSupported;
      }
    }
  }
}
