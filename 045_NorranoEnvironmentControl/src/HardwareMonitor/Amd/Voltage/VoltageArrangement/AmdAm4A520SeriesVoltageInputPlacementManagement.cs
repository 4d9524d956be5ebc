/*
 * Describes the voltage input layout for a set of AMD boards: which inputs exist, their titles and
 * the ITE chip model each one belongs to. It also routes gain conversion to the right chip. The
 * constructor decides support from the group ID, reads VoltageInputCount from the parsed group
 * description and counts the placements per chip. Get rebuilds the placement list for the caller,
 * and ToVoltageGain converts raw readings for the first or second chip. For every ID this class
 * accepts, the second-chip check returns false, so only first-chip placements and conversion
 * produce data.
 */
using System;
using System.Collections.Generic;


using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    internal class AmdAm4A520SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Unsupported IDs return before GroupNumber, HealthNumber and the input counts are set, so
        /// those keep their defaults, and Get and ToVoltageGain return nothing.
        /// </summary>
        public AmdAm4A520SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription mhidDescription = null;

            List<VoltageInputPlacement> voltageInputPlacements = null;

            // The count taken below depends only on the seven titles, so the chip tag chosen here
            // does not change FirstSuperIOVoltageInputCount.
            var chipModel = ChipModels.IT8688E;

            this.IsSupported = this.CheckSupport(healthNumber);
           
            if(false == this.IsSupported)
            {
                return;
            }

            this.GroupNumber = Convert.ToUInt64(healthNumber);
            this.HealthNumber = healthNumber;

            // mhidDescription is read right after this without a null check, so the parser must
            // fill it for every ID that passed CheckSupport.
            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out mhidDescription);

            this.VoltageInputCount = mhidDescription.VoltageInputCount;
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            voltageInputPlacements = new List<VoltageInputPlacement>();

            this.InitVoltageInput4IT868x(chipModel, ref voltageInputPlacements);

            // InitVoltageInput4IT868x adds seven placements, so FirstSuperIOVoltageInputCount is
            // 7.
            this.FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            // CheckSupportStatus4SecondController returns false for every ID here, so this
            // constructor does not set SecondSuperIOVoltageInputCount.
            if(true == this.IsSecondSuperIOExist)
            {
                voltageInputPlacements.Clear();

                this.InitVoltageInput4IT879X(ref voltageInputPlacements);

                this.SecondSuperIOVoltageInputCount = voltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Empties the caller's list and refills it with the seven first-chip placements. They are
        /// tagged IT8688E for the A520M IDs and IT8689E for the X570 IDs.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            var curSuperIOModel = ChipModels.IT8688E;

            if(null == pTargetTemperatureInputPlacements)
            {
                return;
            }

            if(0 < pTargetTemperatureInputPlacements.Count)
            {
                //避免重複.
                pTargetTemperatureInputPlacements.Clear();
            }

            if(false == this.IsSupported)
            {
                return;
            }

            var healthNumber = this.HealthNumber;

            // The two case groups cover exactly the IDs CheckSupport accepts, so every supported
            // instance produces seven entries.
            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_M_AC:
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_S2H_AC:
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_M_SPECIAL_AC:
                    this.InitVoltageInput4IT868x(curSuperIOModel, ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.MHID_575007_X570_GAMING_U:
                case AmdMotherboardGroupIdentification.MHID_575107_AORUS_X570_XTREME:
                case AmdMotherboardGroupIdentification.MHID_575207_AORUS_X570_XTREME_WB:
                    curSuperIOModel = ChipModels.IT8689E;
                    this.InitVoltageInput4IT868x(curSuperIOModel, ref pTargetTemperatureInputPlacements);
                    break;
            }
        }

        /// <summary>
        /// Clears destinationValues before the other checks, so every early return below leaves it
        /// empty. sourceValues must be non-null, because its Count is read without a check. A true
        /// flag goes to ToVoltageGain4FirstSuperIO; a false flag goes to
        /// ToVoltageGain4SecondSuperIO, which returns false with an empty list.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            var ret = false;

            if(null == destinationValues)
            {
                return ret;
            }

            if(0 < destinationValues.Count)
            {
                //避免重複.
                destinationValues.Clear();
            }

            if(0 == sourceValues.Count)
            {
                return ret;
            }

            if(false == this.IsSupported)
            {
                return ret;
            }

            if(true == bFirstSuperIO)
            {
                ret = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                ret = this.ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return ret;
        }

        /// <summary>
        /// Accepts six IDs, three A520M and three X570; any other ID marks the instance
        /// unsupported.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            var ret = false;

            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_M_AC:
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_S2H_AC:
                case AmdMotherboardGroupIdentification.MHID_400007_A520M_M_SPECIAL_AC:
                case AmdMotherboardGroupIdentification.MHID_575007_X570_GAMING_U:
                case AmdMotherboardGroupIdentification.MHID_575107_AORUS_X570_XTREME:
                case AmdMotherboardGroupIdentification.MHID_575207_AORUS_X570_XTREME_WB:
                    ret = true;
                    break;

                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns false for every ID, since the non-zero path also ends with false.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            var ret = false;

            if(0 == healthid)
            {
                return ret;
            }

            ret = false;

            return ret;
        }

        /// <summary>
        /// Unknown and IT8688E both resolve to IT8688E; any other model is used as given. Appends
        /// seven placements with indices 0 to 6 after whatever the list already holds, and does
        /// nothing for a null list.
        /// </summary>
        private void InitVoltageInput4IT868x(ChipModels superIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            var curSuperIOModel = ChipModels.IT8688E;

            if(null == pVoltageInputPlacements)
            {
                return;
            }

            if(ChipModels.Unknown != superIoModel && ChipModels.IT8688E != superIoModel)
            {
                curSuperIOModel = superIoModel;
            }

            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 0, Title = "CPU Vcore", ChipModel = curSuperIOModel }); 
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 1, Title = "+3.3V", ChipModel = curSuperIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 2, Title = "+12V", ChipModel = curSuperIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 3, Title = "+5V", ChipModel = curSuperIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 4, Title = "CPU VCORE SOC", ChipModel = curSuperIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 5, Title = "CPU VDDP", ChipModel = curSuperIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 6, Title = "DRAM CH(A/B)", ChipModel = curSuperIOModel });
        }

        /// <summary>
        /// Adds four IT8791E placements with indices 0, 1, 3 and 4, with no entry for index 2. The
        /// list must be non-null.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 0, Title = "DDRVTT CH(A/B)", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 1, Title = "Chipset Core", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 3, Title = "CPU VDD18", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 4, Title = "PM_CLDO12", ChipModel = ChipModels.IT8791E });
        }

        /// <summary>
        /// Clears destinationValues and returns false for any input, so in this class the second
        /// chip yields no converted values.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            var ret = false;

            if(null == destinationValues)
            {
                return ret;
            }

            if(0 < destinationValues.Count)
            {
                //避免重複.
                destinationValues.Clear();
            }

            if(0 == sourceValues.Count)
            {
                return ret;
            }

            ret = false;

            return ret;
        }
    }
}
