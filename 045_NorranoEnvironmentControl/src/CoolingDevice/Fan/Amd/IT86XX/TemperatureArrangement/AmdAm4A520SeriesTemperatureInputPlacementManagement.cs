/*
 * Builds the list of temperature input placements (index, title and chip model) for a fixed set of
 * AM4 board ids. The constructor decides once whether the id is supported and stores it. Get
 * clears the caller's list, picks the chip model by board id and calls one of the Init helpers,
 * which fill the list with five or six entries. Each helper clears the list again before adding,
 * so the list ends up holding only the layout chosen.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl
{
  namespace CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
  {
    /// <summary>
    /// Support is decided once, at construction; every call to Get reads IsSupported and
    /// HealthNumber from that stored state.
    /// </summary>
    internal class AmdAm4A520SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
      public AmdAm4A520SeriesTemperatureInputPlacementManagement(
        AmdMotherboardGroupIdentification healthNumber)
      {
        // IsSupported is set first because the rest depends on it. For an id not listed in
        // CheckSupport, the constructor returns before storing GroupNumber and HealthNumber, and
        // Get later returns an empty list.
        this.IsSupported = this.CheckSupport(healthNumber);
        if (!this.IsSupported)
          return;
        // GroupNumber holds the same enum value, widened to ulong.
        this.GroupNumber = (ulong) healthNumber;
        this.HealthNumber = healthNumber;
      }

      /// <summary>
      /// Fills pTargetTemperatureInputPlacements in place. A null list is ignored. Any earlier
      /// contents are dropped before the support check, so an unsupported board gets an empty list
      /// rather than stale entries.
      /// </summary>
      public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
      {
        // These defaults are shared by the cases below: IT8688E as the chip model, System2 for
        // index 1 and PCIEX16 for index 3. The IT8689E cases override only the chip model.
        ChipModels superIoModel = ChipModels.IT8688E;
        TemperatureInputTypes temperatureIn2Type = TemperatureInputTypes.System2;
        TemperatureInputTypes temperatureIn4Type = TemperatureInputTypes.PCIEX16;
        if (pTargetTemperatureInputPlacements == null)
          return;
        if (pTargetTemperatureInputPlacements.Count > 0)
          pTargetTemperatureInputPlacements.Clear();
        if (!this.IsSupported)
          return;
        // Each of the six ids accepted by CheckSupport has a case here. For example,
        // B450M_S2H_ITE8689 gives six entries on IT8689E, titled System1, System2, CPU, PCIEX16,
        // VRMMOS and PCH at indices 0 to 5.
        switch (HealthNumber)
        {
          case AmdMotherboardGroupIdentification.B450_AORUS_M:
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn2Type, temperatureIn4Type);
            break;
          // These two boards keep the IT8688E default and use the five-input layout.
          case AmdMotherboardGroupIdentification.B450M_DS3H_V2:
          case AmdMotherboardGroupIdentification.B450M_S2H_V2:
            this.Init5TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
            break;
          // These boards use the same five-input layout, but placed on IT8689E.
          case AmdMotherboardGroupIdentification.B450M_DS3H_V2_ITE8689:
          case AmdMotherboardGroupIdentification.B450M_S2H_V2_R10:
            superIoModel = ChipModels.IT8689E;
            this.Init5TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
            break;
          case AmdMotherboardGroupIdentification.B450M_S2H_ITE8689:
            superIoModel = ChipModels.IT8689E;
            this.Init6TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements, temperatureIn2Type, temperatureIn4Type);
            break;
        }
      }

      /// <summary>
      /// Writes six placements at indices 0 to 5, all on one chip model.
      /// pTemperatureInputPlacements is dereferenced without a check, so it must be non-null; Get
      /// checks this before calling.
      /// </summary>
      protected void Init6TemperatureInput4IT868x(
        ChipModels superIoModel,
        ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
        TemperatureInputTypes temperatureIn2Type,
        TemperatureInputTypes temperatureIn4Type)
      {
        TemperatureInputPlacement placement1 = null;
        TemperatureInputPlacement placement2 = null;
        TemperatureInputPlacement placement3 = null;
        TemperatureInputPlacement placement4 = null;
        // The chip model falls back to IT8688E only when superIoModel is Unknown; any other value
        // is used as given. For example, IT8689E in gives IT8689E, and Unknown in gives IT8688E.
        ChipModels chipModels = ChipModels.IT8688E;
        if (pTemperatureInputPlacements.Count > 0)
          pTemperatureInputPlacements.Clear();
        if (superIoModel != ChipModels.Unknown && superIoModel != chipModels)
          chipModels = superIoModel;
        placement1 = new TemperatureInputPlacement()
        {
          Index = 0,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement1);
        TemperatureInputPlacement temperatureInputPlacement1 = new TemperatureInputPlacement();
        temperatureInputPlacement1.Index = 1;
        temperatureInputPlacement1.ChipModel = chipModels;
        // Index 1 is titled System2 only when that type is passed; any other type, None included,
        // gives EC_TEMP1.
        switch (temperatureIn2Type)
        {
          case TemperatureInputTypes.System2:
            temperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            break;
          default:
            temperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
            break;
        }
        pTemperatureInputPlacements.Add(temperatureInputPlacement1);
        placement2 = new TemperatureInputPlacement()
        {
          Index = 2,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement2);
        TemperatureInputPlacement temperatureInputPlacement2 = new TemperatureInputPlacement();
        temperatureInputPlacement2.Index = 3;
        temperatureInputPlacement2.ChipModel = chipModels;
        // Only PCIEX16_1 selects its own title. Every other value, PCIEX16 or not, gives the
        // PCIEX16 title.
        if (temperatureIn4Type == TemperatureInputTypes.PCIEX16 || temperatureIn4Type != TemperatureInputTypes.PCIEX16_1)
          temperatureInputPlacement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
        else
          temperatureInputPlacement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
        pTemperatureInputPlacements.Add(temperatureInputPlacement2);
        placement3 = new TemperatureInputPlacement()
        {
          Index = 4,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement3);
        placement4 = new TemperatureInputPlacement()
        {
          Index = 5,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement4);
      }

      /// <summary>
      /// The five-input layout writes indices 0, 1, 2, 4 and 5 and leaves no entry at index 3. List
      /// position and Index therefore differ from the fourth entry on: position 3 holds Index 4,
      /// and position 4 holds Index 5.
      /// </summary>
      protected void Init5TemperatureInput4IT868x(
        ChipModels superIoModel,
        ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
      {
        TemperatureInputPlacement placement1 = null;
        TemperatureInputPlacement placement2 = null;
        TemperatureInputPlacement placement3 = null;
        TemperatureInputPlacement placement4 = null;
        TemperatureInputPlacement placement5 = null;
        // Same chip-model fallback as the six-input layout: Unknown becomes IT8688E, and any other
        // model is kept.
        ChipModels chipModels = ChipModels.IT8688E;
        if (pTemperatureInputPlacements.Count > 0)
          pTemperatureInputPlacements.Clear();
        if (superIoModel != ChipModels.Unknown && superIoModel != chipModels)
          chipModels = superIoModel;
        // Index 0 here is titled System, not System1 as in the six-input layout.
        placement1 = new TemperatureInputPlacement()
        {
          Index = 0,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement1);
        placement2 = new TemperatureInputPlacement()
        {
          Index = 1,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VSOCMOS),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement2);
        placement3 = new TemperatureInputPlacement()
        {
          Index = 2,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement3);
        placement4 = new TemperatureInputPlacement()
        {
          Index = 4,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement4);
        placement5 = new TemperatureInputPlacement()
        {
          Index = 5,
          Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
          ChipModel = chipModels
        };
        pTemperatureInputPlacements.Add(placement5);
      }

      protected void Init3TemperatureInput4IT8792(
        ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
        TemperatureInputTypes temperatureIn1Type,
        TemperatureInputTypes temperatureIn2Type)
      {
        TemperatureInputPlacement placement1 = null;
        TemperatureInputPlacement placement2 = null;
        TemperatureInputPlacement placement3 = null;
        ChipModels chipModels = ChipModels.IT8792Chip;
        if (pTemperatureInputPlacements == null)
          return;
        placement1 = new TemperatureInputPlacement();
        placement1.Index = 6;
        placement1.ChipModel = chipModels;
        switch (temperatureIn1Type)
        {
          case TemperatureInputTypes.PCIEX16_2:
            placement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
            break;
          case TemperatureInputTypes.PCIEX4:
            placement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX4);
            break;
          default:
            placement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
            break;
        }
        pTemperatureInputPlacements.Add(placement1);
        placement2 = new TemperatureInputPlacement();
        placement2.Index = 7;
        placement2.ChipModel = chipModels;
        switch (temperatureIn2Type)
        {
          case TemperatureInputTypes.EC_TEMP1:
            placement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
            break;
          default:
            placement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
            break;
        }
        pTemperatureInputPlacements.Add(placement2);
        placement3 = new TemperatureInputPlacement();
        placement3.Index = 8;
        placement3.ChipModel = chipModels;
        placement3.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
        pTemperatureInputPlacements.Add(placement3);
      }

      /// <summary>
      /// Membership test over the six AM4 ids that Get handles; any id not listed returns false.
      /// </summary>
      private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
      {
        bool bSupported;
        switch (healthNumber)
        {
          case AmdMotherboardGroupIdentification.B450_AORUS_M:
          case AmdMotherboardGroupIdentification.B450M_DS3H_V2:
          case AmdMotherboardGroupIdentification.B450M_S2H_V2:
          case AmdMotherboardGroupIdentification.B450M_S2H_V2_R10:
          case AmdMotherboardGroupIdentification.B450M_S2H_ITE8689:
          case AmdMotherboardGroupIdentification.B450M_DS3H_V2_ITE8689:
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
