/*
 * Maps three supported AMD motherboard group numbers to the fan headers of an IT8686E chip plus an
 * IT8792 chip, and reports which chips need initializing. The constructor calls CheckSupport
 * first. Only when that check passes are the group number, the health number and the fan,
 * tachometer and temperature counts stored, and each later method tests IsSupported before it
 * reads HealthNumber. Get clears the caller's list, has Init5FanControl4IT8686 fill it with five
 * IT8686E entries, then has Init3FanControl4IT8792 append three IT8792 entries, giving eight
 * placements in that order. The Init4, Init3 and Init2 IT8686 helpers build smaller fixed IT8686E
 * sets in the same way.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// <para>The AM4 AX399 series - Fan Control Placement Management.</para>
    /// </summary>
    internal class AmdAm4Ax399SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        /// <summary>
        /// <para>The Constructor Method.</para>
        /// </summary>
        /// <param name="healthNumber">The Health Number.</param>
        public AmdAm4Ax399SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // Filled by MotherboardGroupBasicParser.ToDescription below; it supplies the counts
            // that are copied into the base-class properties.
            Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription targetDescription = null;

            // Support is decided before anything else. An unsupported number returns at once and
            // leaves GroupNumber, HealthNumber and the counts at whatever the base class holds.
            IsSupported = this.CheckSupport(healthNumber);

            if (!IsSupported)
            {
                return;
            }

            // The enum's numeric value is the key passed to
            // MotherboardGroupBasicParser.ToDescription.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(GroupNumber, out targetDescription);

            FanControlCount = targetDescription.FanControlCount;

            FanTachometerInputCount = targetDescription.FanControlCount;
            
            TemperatureInputCount = targetDescription.TemperatureInputCount;
        }

        /// <summary>
        /// <para>Get the Initialize Flags.</para>
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">The Out value - Initialize the First Super IO Flag.</param>
        /// <param name="pbInitH2RamFlag">The Out value - Initialize the H2 Ram Flag.</param>
        /// <param name="pbInitSecondSuperIOFlag">The Out value - Initialize the Second Super IO Flag.</param>
        public override void GetInitializeFlag(
                                    out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // All three outputs are set to false before the support check, so an unsupported board
            // returns with no chip initialization requested.
            pbInitFirstSuperIOFlag = false;

            pbInitH2RamFlag = false;

            pbInitSecondSuperIOFlag = false;

            if (!IsSupported)
            {
                return;
            }

            // All three supported numbers request the first Super I/O and the H2 RAM. Neither
            // branch requests the second Super I/O, and the default branch leaves H2 RAM off for
            // any other number.
            switch ((ulong)HealthNumber)
            {
                case 537397517L:
                case 554174733L:
                case 570951949L:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;

                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// <para>Get the Fan Control Placements.</para>
        /// </summary>
        /// <param name="pTargetFanControlPlacements">The Out value - The Fan Control Placements.</param>
        public override void Get(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pTargetFanControlPlacements)
        {
            // A null list is left alone: nothing is returned and no exception is raised.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // Earlier contents are discarded, so an unsupported board returns an empty list rather
            // than stale entries.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            // The cases differ only in which system fans take the VRM role. Example: 554174733
            // passes NorthBridgeFan for fan 1, so entry 1 becomes "System 1/VRM" with temperature
            // input 4, while entry 2 stays "System 2" with input 0. The list ends with 8 entries:
            // IT8686E indexes 0-4, then IT8792 indexes 0-2.
            switch ((ulong)HealthNumber)
            {
                case 537397517L:
                    // Order matters here. This call clears the list and adds the IT8686E entries,
                    // and Init3FanControl4IT8792 appends only when the list is not empty.
                    this.Init5FanControl4IT8686(
                        ref pTargetFanControlPlacements, true,
                        Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;
                case 554174733L:
                    this.Init5FanControl4IT8686(
                        ref pTargetFanControlPlacements, true,
                        Common.CoolingDevice.Fan.FanHeaderFunctionTypes.NorthBridgeFan, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;
                // Mirror of the previous case: fan 2, not fan 1, takes the VRM title and
                // temperature input 4.
                case 570951949L:
                    this.Init5FanControl4IT8686(
                        ref pTargetFanControlPlacements, true,
                        Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan, Common.CoolingDevice.Fan.FanHeaderFunctionTypes.NorthBridgeFan);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;

                // Any other number leaves the list empty.
                default:
                    break;
            }
        }


        /// <summary>
        /// <para>Initialize the 5 Fan Control for the IT8686.</para>
        /// </summary>
        /// <param name="bIT8792Exist">To indicate that the IT8792 exist.</param>
        /// <param name="pFanControlPlacements">The Fan Control Placements.</param>
        /// <param name="newSystemFan1FunctionType">The New the System Fan 1 Function Type.</param>
        /// <param name="newSystemFan2FunctionType">The New the System Fan 2 Function Type.</param>
        protected void Init5FanControl4IT8686(
                                    ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pFanControlPlacements,
                                    bool bIT8792Exist,
                                    Common.CoolingDevice.Fan.FanHeaderFunctionTypes newSystemFan1FunctionType, Common.CoolingDevice.Fan.FanHeaderFunctionTypes newSystemFan2FunctionType)
        {
            LowPinCount.ITE.Data.Fan.FanControlPlacement targetPlacement;
            
            LowPinCount.ITE.Data.Fan.FanControlPlacement targetPlacement1;

            LowPinCount.ITE.Data.Fan.FanControlPlacement targetPlacement2;

            LowPinCount.ITE.Data.Fan.FanControlPlacement targetPlacement3;

            LowPinCount.ITE.Data.Fan.FanControlPlacement targetPlacement4;

            // A null list is ignored, and a non-null list is emptied first, so the five entries
            // land at list positions 0-4.
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            targetPlacement = new LowPinCount.ITE.Data.Fan.FanControlPlacement();
            // The CPU header uses FanPositions.CPU, which is 0, as both its control index and its
            // tachometer index. It runs in ManualRPM mode and reads temperature input 2. Every
            // other IT8686E entry in this method uses AutomaticPWM.
            targetPlacement.Index = (int)FanPositions.CPU;
            targetPlacement.FanTachometerInputIndex = (int)FanPositions.CPU;
            targetPlacement.Title = "CPU";
            targetPlacement.ChipModel = LowPinCount.ITE.ChipModels.IT8686E;
            targetPlacement.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.ManualRPM;
            targetPlacement.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(targetPlacement);

            targetPlacement1 = new LowPinCount.ITE.Data.Fan.FanControlPlacement();
            targetPlacement1.Index = 1;
            targetPlacement1.FanTachometerInputIndex = 1;
            targetPlacement1.ChipModel = LowPinCount.ITE.ChipModels.IT8686E;
            targetPlacement1.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM;
            targetPlacement1.TemperatureInputIndex = 0;
            // Only NorthBridgeFan changes the entry: it adds "/VRM" to the title and moves the
            // temperature source from input 0 to input 4. CPU_Fan and any other type keep "System
            // 1" with input 0.
            if (newSystemFan1FunctionType == Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan)
            {
                targetPlacement1.Title = "System 1";
            }
            else if (newSystemFan1FunctionType == Common.CoolingDevice.Fan.FanHeaderFunctionTypes.NorthBridgeFan)
            {
                targetPlacement1.Title = "System 1/VRM";
                targetPlacement1.TemperatureInputIndex = 4;
            }
            else
            {
                targetPlacement1.Title = "System 1";
            }
            pFanControlPlacements.Add(targetPlacement1);

            targetPlacement2 = new LowPinCount.ITE.Data.Fan.FanControlPlacement();
            targetPlacement2.Index = 2;
            targetPlacement2.FanTachometerInputIndex = 2;
            targetPlacement2.ChipModel = LowPinCount.ITE.ChipModels.IT8686E;
            targetPlacement2.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM;
            targetPlacement2.TemperatureInputIndex = 0;
            // Same rule as for system fan 1, applied to the second system header.
            if (newSystemFan2FunctionType == Common.CoolingDevice.Fan.FanHeaderFunctionTypes.CPU_Fan)
            {
                targetPlacement2.Title = "System 2";
            }
            else if (newSystemFan2FunctionType == Common.CoolingDevice.Fan.FanHeaderFunctionTypes.NorthBridgeFan)
            {
                targetPlacement2.Title = "System 2/VRM";
                targetPlacement2.TemperatureInputIndex = 4;
            }
            else
            {
                targetPlacement2.Title = "System 2";
            }
            pFanControlPlacements.Add(targetPlacement2);

            targetPlacement3 = new LowPinCount.ITE.Data.Fan.FanControlPlacement();
            targetPlacement3.Index = 3;
            targetPlacement3.FanTachometerInputIndex = 3;
            targetPlacement3.Title = "System 3";
            targetPlacement3.ChipModel = LowPinCount.ITE.ChipModels.IT8686E;
            targetPlacement3.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM;
            targetPlacement3.TemperatureInputIndex = 0;
            pFanControlPlacements.Add(targetPlacement3);

            // CPU OPT is the fifth IT8686E entry, at index 4, and shares the CPU header's
            // temperature input 2.
            targetPlacement4 = new LowPinCount.ITE.Data.Fan.FanControlPlacement();
            targetPlacement4.Index = 4;
            targetPlacement4.FanTachometerInputIndex = 4;
            targetPlacement4.Title = "CPU OPT";
            targetPlacement4.ChipModel = LowPinCount.ITE.ChipModels.IT8686E;
            targetPlacement4.Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM;
            targetPlacement4.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(targetPlacement4);
        }

        /// <summary>
        /// <para>Initialize the 4 Fan Control for the IT8686.</para>
        /// </summary>
        /// <param name="pFanControlPlacements">The Fan Control Placements.</param>
        protected void Init4FanControl4IT8686(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pFanControlPlacements)
        {
            // Null and pre-filled lists are handled as in Init5FanControl4IT8686: a null list is
            // ignored, and any other list is cleared before entries are added.
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // Four fixed IT8686E entries: CPU plus System 1-3. Unlike the five-fan layout, System
            // 3 here reads temperature input 2, and no VRM title variant is offered.
            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = (int)FanPositions.CPU,
                        FanTachometerInputIndex = (int)FanPositions.CPU,
                        Title = "CPU",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.ManualRPM,
                        TemperatureInputIndex = 2,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 1,
                        FanTachometerInputIndex = 1,
                        Title = "System 1",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 0,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 2,
                        FanTachometerInputIndex = 2,
                        Title = "System 2",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 0,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 3,
                        FanTachometerInputIndex = 3,
                        Title = "System 3",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 2,
                    }
                );
        }

        /// <summary>
        /// <para>Initialize the 3 Fan Control for the IT8686.</para>
        /// </summary>
        /// <param name="pFanControlPlacements">The Fan Control Placements.</param>
        protected void Init3FanControl4IT8686(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The first three entries of the four-fan layout: CPU on input 2 in ManualRPM, and
            // System 1 and System 2 on input 0.
            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = (int)FanPositions.CPU,
                        FanTachometerInputIndex = (int)FanPositions.CPU,
                        Title = "CPU",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.ManualRPM,
                        TemperatureInputIndex = 2,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 1,
                        FanTachometerInputIndex = 1,
                        Title = "System 1",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 0,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 2,
                        FanTachometerInputIndex = 2,
                        Title = "System 2",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 0,
                    }
                );
        }

        /// <summary>
        /// <para>Initialize the 2 Fan Control for the IT8686.</para>
        /// </summary>
        /// <param name="pFanControlPlacements">The Fan Control Placements.</param>
        protected void Init2FanControl4IT8686(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // Only CPU and System 1, with the same settings as in the larger layouts.
            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = (int)FanPositions.CPU,
                        FanTachometerInputIndex = (int)FanPositions.CPU,
                        Title = "CPU",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.ManualRPM,
                        TemperatureInputIndex = 2,
                    }
                );

            pFanControlPlacements.Add(

                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 1,
                        FanTachometerInputIndex = 1,
                        Title = "System 1",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 0,
                    }
                );
        }

        /// <summary>
        /// <para>Initialize the 3 Fan Control for the IT8792.</para>
        /// </summary>
        /// <param name="pFanControlPlacements">The Fan Control Placements.</param>
        protected void Init3FanControl4IT8792(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            // Unlike the IT8686 helpers, this method never clears the list. It refuses an empty
            // list, so the IT8792 entries are only appended after other placements already exist.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // Indexes restart at 0 and pair with ChipModel IT8792, which tells these entries apart
            // from IT8686E entries with the same index. Titles do not follow index order: indexes
            // 0 and 1 are pumps 5 and 6, and index 2 is System 4.
            pFanControlPlacements.Add(
                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 0,
                        FanTachometerInputIndex = 0,
                        Title = "System 5 Pump",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8792,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 2,
                    }
                );

            pFanControlPlacements.Add(
                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 1,
                        FanTachometerInputIndex = 1,
                        Title = "System 6 Pump",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8792,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 2,
                    }
                );

            // System 4 is the only placement in this class that reads temperature input 8; the two
            // pumps use input 2.
            pFanControlPlacements.Add(
                    new LowPinCount.ITE.Data.Fan.FanControlPlacement()
                    {
                        Index = 2,
                        FanTachometerInputIndex = 2,
                        Title = "System 4",
                        ChipModel = LowPinCount.ITE.ChipModels.IT8792,
                        Mode = Common.CoolingDevice.Fan.FanSpeedControlModes.AutomaticPWM,
                        TemperatureInputIndex = 8,
                    }
                );
        }



        /// <summary>
        /// <para>To check the support.</para>
        /// </summary>
        /// <param name="healthNumber">The Health Number.</param>
        /// <returns>To indicate the input Health Number is supported.</returns>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bRet = false;

            // The same three group numbers appear in GetInitializeFlag and Get, so supporting
            // another board means adding its number to all three switches.
            switch ((ulong)healthNumber)
            {
                case 537397517L:
                case 554174733L:
                case 570951949L:
                    bRet = true;
                    break;

                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }
    }
}
