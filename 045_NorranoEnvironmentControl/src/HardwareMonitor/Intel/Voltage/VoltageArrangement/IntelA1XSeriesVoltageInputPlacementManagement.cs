/*
 * Describes the voltage inputs of two mainboard identifiers, A15S_3600_M1HP and AB350M_S2H_V3,
 * spread over an IT8686E first controller and an IT8792 second controller, and scales raw readings
 * from each controller into displayed values. The constructor accepts only those two identifiers
 * and resolves the processor code name, detecting the processor when Unknown is given. It then
 * reads the board's input count from the group parser and records how many placements each
 * controller has. Get hands out the combined placement list, and ToVoltageGain routes raw readings
 * to the first- or second-controller scaling; both test IsSupported first and return early for an
 * unsupported board.
 */
using System;
using System.Collections.Generic;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage;
using SMotherboardGroupParser = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupParser;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Per-board state lives in base-class properties (IsSupported, GroupNumber, HealthNumber,
    /// ProcessorCodeName and the input counts). The constructor fills them once and every other
    /// method only reads them.
    /// </summary>
    internal class IntelA1XSeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Passes IntelCodeNames.Unknown, so the processor is detected during construction.
        /// </summary>
        public IntelA1XSeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, IntelCodeNames.Unknown)  
        {
        }

        /// <summary>
        /// Fills the base-class state in a fixed order: support check, board identifiers, processor
        /// code name, board description, then the placement count for each controller.
        /// </summary>
        public IntelA1XSeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription tMotherboardDescription = null;
            List<VoltageInputPlacement> tVoltageInputPlacements = null;
            ProcessorVendors tProcessorVendor = ProcessorVendors.Unknown;
            UInt32 nFMS = 0;
            IntelCodeNames IntelCPU = IntelCodeNames.Unknown;
            IntelSocketTypes tSocketType = IntelSocketTypes.Unknown;

            // For any identifier other than the two accepted by CheckSupport, construction stops
            // here and GroupNumber, HealthNumber, ProcessorCodeName and the counts are not
            // assigned; later calls see IsSupported false and return early.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            //Get Processor Code Name
            //-----------------------
            if (processorCodeName == IntelCodeNames.Unknown)
            {
                // Unknown means the caller gave no code name, so it is derived from the value
                // returned in nFMS for the running processor; the vendor output is not used
                // further.
                ProcessorInterpretor.GetManuature(out tProcessorVendor, out nFMS);
                IntelCPUParser.ToCodeName(nFMS, out IntelCPU, out tSocketType);
            }    
            else
            {
                IntelCPU = processorCodeName;
                // With a caller-given code name only the socket type still has to be derived,
                // because GetDescription takes both.
                IntelCPUParser.ToSocketType(processorCodeName, out tSocketType);
            }
                
            ProcessorCodeName = IntelCPU;

            // tMotherboardDescription is dereferenced on the next line without a null check, so
            // GetDescription must set it for these boards.
            SMotherboardGroupParser.GetDescription(GroupNumber, IntelCPU, tSocketType, out tMotherboardDescription);
            VoltageInputCount = tMotherboardDescription.VoltageInputCount;

            // CheckSupportStatus4SecondController is true for both supported boards, so the
            // second-controller branch below runs for every instance that gets this far.
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            // This scratch list only counts placements and is not kept; the first controller
            // yields 7 entries (Index 0 to 6).
            tVoltageInputPlacements = new List<VoltageInputPlacement>();
            InitVoltageInput4IT8686(ref tVoltageInputPlacements);
            FirstSuperIOVoltageInputCount = tVoltageInputPlacements.Count;

            if (IsSecondSuperIOExist)
            {
                // Cleared because InitVoltageInput4IT879X appends rather than replaces; without it
                // the second count would be 7 + 4 = 11 instead of 4.
                tVoltageInputPlacements.Clear();
                InitVoltageInput4IT879X(ref tVoltageInputPlacements);
                SecondSuperIOVoltageInputCount = tVoltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Fills the caller's list with 11 placements: the seven first-controller entries, then the
        /// four second-controller ones. The list is cleared first, so an unsupported board yields
        /// an empty list; a null list is left alone.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            MotherboardGroupIdentification nttHealthNumber = HealthNumber;
            // This test repeats CheckSupport, so every supported instance reaches both
            // initialisers.
            if (nttHealthNumber == MotherboardGroupIdentification.A15S_3600_M1HP ||
                nttHealthNumber == MotherboardGroupIdentification.AB350M_S2H_V3)
            {
                // Both helpers append, so entries 0 to 6 are IT8686E and entries 7 to 10 are
                // IT8792, whose Index values (2, 4, 5, 8) restart per chip.
                InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
            }
        }

        /// <summary>
        /// Returns false when destinationValues is null, when sourceValues is empty or when the
        /// board is unsupported; in the last two cases destinationValues has already been cleared.
        /// sourceValues must not be null because its Count is read directly. Otherwise
        /// bFirstSuperIO picks which controller's conversion applies.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;

            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            if (IsSupported == false)
            {
                return bReturn;
            }

            if (bFirstSuperIO == true)
            {
                bReturn = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                bReturn = ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return bReturn;
        }

        /// <summary>
        /// Both supported boards use the same generic first-controller scaling.
        /// </summary>
        protected override bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            MotherboardGroupIdentification ntHealthNumber = HealthNumber;

            return ToVoltageGain4GenericFirstSuperIO(sourceValues, ref destinationValues);
        }

        protected bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;

            MotherboardGroupIdentification ntHealthNumber = HealthNumber;

            // For any other identifier the result stays false and destinationValues is not
            // touched.
            if (ntHealthNumber == MotherboardGroupIdentification.A15S_3600_M1HP ||
                ntHealthNumber == MotherboardGroupIdentification.AB350M_S2H_V3)
            {
                bReturn = ToVoltageGain4GenericSecondSuperIO(sourceValues, ref destinationValues);
            }

            return bReturn;
        }
        
        /// <summary>
        /// Only these two identifiers are supported; every other value, including Invalid, gives
        /// false.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bExist = false;
            if (healthNumber == MotherboardGroupIdentification.A15S_3600_M1HP ||
                healthNumber == MotherboardGroupIdentification.AB350M_S2H_V3)
            {
                bExist = true;
            }
            else
            {
                bExist = false;
            }
            return bExist;
        }

        /// <summary>
        /// Invalid is rejected up front; for every other value the result matches CheckSupport for
        /// the same identifier.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool bExist = false;
            if (healthid == MotherboardGroupIdentification.Invalid)
            {
                return bExist;
            }
            if (healthid == MotherboardGroupIdentification.A15S_3600_M1HP ||
                healthid == MotherboardGroupIdentification.AB350M_S2H_V3)
            {
                bExist = true;
            }
            else
            {
                bExist = false;
            }
            return bExist;
        }

        /// <summary>
        /// Appends seven IT8686E placements, Index 0 to 6, without clearing the list, so callers
        /// clear it when they want only these entries. The Index values match the reading positions
        /// scaled in ToVoltageGain4GenericFirstSuperIO.
        /// </summary>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 0,
                Title = "CPU VRIN",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 1,
                Title = "+3.3V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "+12V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 3,
                Title = "+5V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "DRAM CH(D/E/F)",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "CPU VCCSA",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 6,
                Title = "DRAM CH(A/B/C)",
                ChipModel = ChipModels.IT8686E
            });
        }

        /// <summary>
        /// Appends IT8792 placements only for Index 2, 4, 5 and 8; these are the same positions
        /// that ToVoltageGain4GenericSecondSuperIO keeps among indexes 0 to 11.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "PCH Core",
                ChipModel = ChipModels.IT8792
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VCCIO",
                ChipModel = ChipModels.IT8792
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "DDRVPP CH(A/B/C)",
                ChipModel = ChipModels.IT8792
            });


            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 8,
                Title = "DDRVPP CH(D/E/F)",
                ChipModel = ChipModels.IT8792
            });
        }

        /// <summary>
        /// Produces one output per input position. Readings at or below zero become 0; position 1
        /// is multiplied by 1.649, position 2 by 6.0, position 3 by 2.5, and the rest pass through.
        /// Each result is rounded to five decimals with midpoints away from zero. Example: raw 0.0,
        /// 2.0, 2.0, 2.0 gives 0, 3.298, 12, 5.
        /// </summary>
        private bool ToVoltageGain4GenericFirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;
            const float CONST_VCore = 1.649f;
            const float CONST_P12V = 6.0f;
            const float CONST_P5V = 2.5f;
            float fOrigin = 0.0f;
            float fConvert = 0.0f;
            float fResult = 0.0f;
            int nInputIndex = 0;
            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            nInputIndex = sourceValues.Count;
            try
            {
                for (int nIndex = 0; nIndex < nInputIndex; nIndex++)
                {
                    fResult = 0.0f;
                    fConvert = 0.0f;
                    fOrigin = sourceValues[nIndex];
                    // Leaving fResult at 0 for non-positive readings keeps the output aligned by
                    // position with the input.
                    if (fOrigin > 0.0f)
                    {
                        switch (nIndex)
                        {
                            case 1:
                                fConvert = fOrigin * CONST_VCore;
                                break;

                            case 2:
                                fConvert = fOrigin * CONST_P12V;
                                break;

                            case 3:
                                fConvert = fOrigin * CONST_P5V;
                                break;

                            default:
                                fConvert = fOrigin;
                                break;
                        }

                        if (fConvert > 0.0f)
                        {
                            fResult = Convert.ToSingle(Math.Round(fConvert, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    destinationValues.Add(fResult);
                }

                // With a KabylakeX code name and exactly seven readings the value at position 6 is
                // dropped, leaving six; any other count or code name keeps all positions.
                if(ProcessorCodeName == IntelCodeNames.KabylakeX && nInputIndex == 7)
                {
                    destinationValues.RemoveAt(6);
                }
                bReturn = true;
            }
            catch
            {
                // Any exception ends with false, and values added before it stay in
                // destinationValues.
                bReturn = false;
            }

            return bReturn;
        }


        /// <summary>
        /// Keeps positions 2, 4, 5 and 8, plus any index 12 or higher, in source order, and
        /// multiplies positions 5 and 8 by 1.649. Unlike the first-controller path there is no
        /// rounding and no zeroing of negative readings. Example: twelve readings with 0.8 at
        /// position 5 give four values, the second being about 1.3192.
        /// </summary>
        protected bool ToVoltageGain4GenericSecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bReturn = false;
            int nInputIndex = 0;
            const float CONST_VCore = 1.649f;
            if (destinationValues == null)
            {
                return bReturn;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bReturn;
            }

            nInputIndex = sourceValues.Count;
            for (int nIndex = 0; nIndex < nInputIndex; nIndex++)
            {
                if (nIndex == 0 ||
                    nIndex == 1 ||
                    nIndex == 3 ||
                    nIndex == 6 ||
                    nIndex == 7 ||
                    nIndex == 9 ||
                    nIndex == 10 ||
                    nIndex == 11)
                {
                    continue;
                }

                if (nIndex == 5 ||
                    nIndex == 8)
                {
                    destinationValues.Add(sourceValues[nIndex] * CONST_VCore);
                }
                else
                {
                    destinationValues.Add(sourceValues[nIndex]);
                }
            }
            bReturn = true;

            return bReturn;
        }
    }
}
