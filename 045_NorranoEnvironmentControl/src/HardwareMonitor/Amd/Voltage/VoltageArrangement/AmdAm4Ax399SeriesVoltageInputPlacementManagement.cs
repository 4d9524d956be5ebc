/*
 * Describes the voltage inputs of three B550 boards that carry two ITE chips: seven inputs on an
 * IT8686E and six on an IT8791E. The constructor checks support, takes VoltageInputCount from the
 * parsed group description and records how many placements each chip has. Get returns both chips'
 * placements in one list. ToVoltageGain scales raw readings for either chip; the first chip's
 * conversion is inherited, and the second chip's gain table lives in this class.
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
    internal class AmdAm4Ax399SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// For every supported ID a second chip is reported, so FirstSuperIOVoltageInputCount ends
        /// at 7 and SecondSuperIOVoltageInputCount at 6. Unsupported IDs leave all of these at
        /// their defaults.
        /// </summary>
        public AmdAm4Ax399SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription mhidDescription = null;

            List<VoltageInputPlacement> voltageInputPlacements = null;

            this.IsSupported = this.CheckSupport(healthNumber);
           
            if(false == this.IsSupported)
            {
                return;
            }

            this.GroupNumber = Convert.ToUInt64(healthNumber);
            this.HealthNumber = healthNumber;

            // mhidDescription is used right after this without a null check, so the parser must
            // fill it for each accepted ID.
            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out mhidDescription);

            this.VoltageInputCount = mhidDescription.VoltageInputCount;
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            voltageInputPlacements = new List<VoltageInputPlacement>();

            this.InitVoltageInput4IT8686(ref voltageInputPlacements);

            this.FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            if(true == this.IsSecondSuperIOExist)
            {
                // The scratch list is cleared and reused, so the second count covers only the
                // IT8791E entries.
                voltageInputPlacements.Clear();

                this.InitVoltageInput4IT879X(ref voltageInputPlacements);

                this.SecondSuperIOVoltageInputCount = voltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Empties the caller's list, then appends the seven IT8686E entries followed by the six
        /// IT8791E ones, thirteen in total. Indices restart at 0 for the second chip, so an entry
        /// is identified by Index together with ChipModel.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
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

            // The cases match CheckSupport, so every supported instance gets all thirteen entries.
            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_2008007_B550_GAMING_X_V2_AC:
                case AmdMotherboardGroupIdentification.MHID_2008107_B550_AORUS_PRO_AC:
                case AmdMotherboardGroupIdentification.MHID_2008108_B550_AORUS_MASTER_AC:
                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;
            }
        }

        /// <summary>
        /// Clears destinationValues before the other checks, and sourceValues must be non-null. A
        /// true flag uses the inherited first-chip conversion. A false flag uses
        /// ToVoltageGain4SecondSuperIO below, which for every supported ID returns true with one
        /// output per input.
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
        /// Accepts exactly three IDs. Each of them also passes CheckSupportStatus4SecondController,
        /// and each is handled by Get and by the second-chip conversion.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            var ret = false;

            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_2008007_B550_GAMING_X_V2_AC:
                case AmdMotherboardGroupIdentification.MHID_2008107_B550_AORUS_PRO_AC:
                case AmdMotherboardGroupIdentification.MHID_2008108_B550_AORUS_MASTER_AC:
                    ret = true;
                    break;

                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Reports a second chip for the same three IDs CheckSupport accepts, so every supported
        /// instance has one; the value 0 returns false early.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            var ret = false;

            if(0 == healthid)
            {
                return ret;
            }

            switch(healthid)
            {
                case AmdMotherboardGroupIdentification.MHID_2008007_B550_GAMING_X_V2_AC:
                case AmdMotherboardGroupIdentification.MHID_2008107_B550_AORUS_PRO_AC:
                case AmdMotherboardGroupIdentification.MHID_2008108_B550_AORUS_MASTER_AC:
                    ret = true;
                    break;

                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Appends seven IT8686E placements with indices 0 to 6; the list must be non-null.
        /// </summary>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 0, Title = "CPU Vcore", ChipModel = ChipModels.IT8686E }); 
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 1, Title = "+3.3V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 2, Title = "+12V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 3, Title = "+5V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 4, Title = "DRAM CH(C/D)", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 5, Title = "CPU VCORE SOC", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 6, Title = "DRAM CH(A/B)", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        /// Appends six IT8791E placements with indices 0 to 5. Their order matches the index switch
        /// in ToVoltageGain4SecondSuperIO, where the two DDRVPP inputs (indices 1 and 5) and 5VSB
        /// (index 3) are the ones scaled.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 0, Title = "CPU VCORE SIO", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 1, Title = "DDRVPP CH(A/B)", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 2, Title = "Chipset Core", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 3, Title = "5VSB", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 4, Title = "CPU VDD18", ChipModel = ChipModels.IT8791E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement { Index = 5, Title = "DDRVPP CH(C/D)", ChipModel = ChipModels.IT8791E });
        }

        /// <summary>
        /// For the three supported IDs, copies sourceValues into destinationValues unscaled; it
        /// returns false even after copying.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIOOld(List<float> sourceValues, ref List<float> destinationValues)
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

             var healthNumber = this.HealthNumber;

            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_2008007_B550_GAMING_X_V2_AC:
                case AmdMotherboardGroupIdentification.MHID_2008107_B550_AORUS_PRO_AC:
                case AmdMotherboardGroupIdentification.MHID_2008108_B550_AORUS_MASTER_AC:
                    foreach(var voltageInput in sourceValues)
                    {
                        destinationValues.Add(voltageInput);
                    }

                    break;
            }

            return ret;
        }

        /// <summary>
        /// For the three supported IDs, produces one output per input. Indices 1 and 5 are
        /// multiplied by 1.649 and index 3 by 2.5; all others are kept as read. Each result is
        /// rounded to five decimals with midpoints away from zero. For example, raw 0.728 at index
        /// 1 gives 1.20047, and raw 2.0 at index 3 gives 5.0. Any other ID returns false with an
        /// empty destination.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            var ret = false;
            var fConvertionFaxtor12 = 2.5f;
            var fConvertionFaxtor = 1.649f;

            var fSrcVal = 0.0f;
            var fDstVal = 0.0f;
            var fDstVal4Reg = 0.0f;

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

            var healthNumber = this.HealthNumber;

            switch(healthNumber)
            {
                case AmdMotherboardGroupIdentification.MHID_2008007_B550_GAMING_X_V2_AC:
                case AmdMotherboardGroupIdentification.MHID_2008107_B550_AORUS_PRO_AC:
                case AmdMotherboardGroupIdentification.MHID_2008108_B550_AORUS_MASTER_AC:
                    for(int iIndex = 0; iIndex < sourceValues.Count; iIndex++)
                    {
                        fDstVal4Reg = 0.0f;
                        fDstVal = 0.0f;
                        fSrcVal = sourceValues[iIndex];

                        // Zero or negative readings skip scaling and are still added as 0, so
                        // output positions stay aligned with the placement list.
                        if(0 < fSrcVal)
                        {
                           switch(iIndex)
                            {
                                case 1:
                                case 5:
                                    fDstVal = fSrcVal * fConvertionFaxtor;
                                    break;

                                case 3:  //+5V.
                                    fDstVal = fSrcVal * fConvertionFaxtor12;
                                    break;

                                default:
                                    fDstVal = fSrcVal;
                                    break;
                            }

                            //進位.
                            fDstVal4Reg = Convert.ToSingle(Math.Round(fDstVal, 5, MidpointRounding.AwayFromZero));
                        }

                        destinationValues.Add(fDstVal4Reg);
                    }
                    
                    ret = true;
                    break;

                default:
                    ret = false;
                    break;
            }

            return ret;
        }
    }
}
