/*
 * Decides which voltage inputs are reported for a set of Intel Z390 board groups, and converts raw
 * readings from an IT8792E second sensor chip on the boards that have one. The constructor does
 * several things in order: it checks the group is supported, resolves the processor code name and
 * socket, reads VoltageInputCount from the board description, and precomputes per-chip input
 * counts. It gets those counts by building the same placement lists that Get later returns. Get
 * fills a caller list with the IT8686E entries first, then any IT8792E entries. ToVoltageGain
 * sends readings to the conversion for one chip. For an unsupported group the constructor stops
 * early, and both calls then return empty results.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;


namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    internal class Intel390SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        // Constructor
        public Intel390SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, 0)
        {
            
        }

        public Intel390SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription itemDescription = null;
            List<VoltageInputPlacement> tempVoltageInputPlacements = null;
            
            ProcessorVendors enuVendor = ProcessorVendors.None;
            
            uint pntFamEx_ModEx_fam_mod_sip = 0;
            
            IntelCodeNames enuCodeName = 0;
            
            IntelSocketTypes enuSocketType = 0;

            // An unsupported group returns here with every later property left at its default, so
            // Get and ToVoltageGain see IsSupported false and bail out.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            // With no code name given, the running CPU's signature is read and both code name and
            // socket are derived from it; otherwise the given name is used as is and only its
            // socket is looked up.
            if (processorCodeName == IntelCodeNames.None)
            {
                ProcessorInterpretor.GetManuature(out enuVendor, out pntFamEx_ModEx_fam_mod_sip);
                IntelCPUParser.ToCodeName(pntFamEx_ModEx_fam_mod_sip, out enuCodeName, out enuSocketType);
            }
            else
            {
                enuCodeName = processorCodeName;
                IntelCPUParser.ToSocketType(processorCodeName, out enuSocketType);
            }

            ProcessorCodeName = enuCodeName;

            // The description lookup takes the code name and socket as well as the group, so both
            // branches above must finish before this call.
            MotherboardGroupParser.GetDescription(GroupNumber, enuCodeName, enuSocketType, out itemDescription);

            VoltageInputCount = itemDescription.VoltageInputCount;

            // For second Super IO measurement. 
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            // This list is only counted, never kept; it is built with the same init methods Get
            // uses, so the counts match Get's output, e.g. the IT8686E method adds 7 entries,
            // making FirstSuperIOVoltageInputCount 7.
            tempVoltageInputPlacements = new List<VoltageInputPlacement>();

            // IT8686
            InitVoltageInput4IT8686(ref tempVoltageInputPlacements);
            FirstSuperIOVoltageInputCount = tempVoltageInputPlacements.Count;
            if (IsSecondSuperIOExist)
            {
                // IT879X
                tempVoltageInputPlacements.Clear();
                if (HealthNumber == MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP)
                {
                    Init3VoltageInput4IT879X(ref tempVoltageInputPlacements);
                }
                else
                {
                    Init4VoltageInput4IT879X(ref tempVoltageInputPlacements);
                }
                // sensor count for second Super IO.
                SecondSuperIOVoltageInputCount = tempVoltageInputPlacements.Count;
            }

        }


        // Methods (Override)
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null target is left untouched; otherwise the list is always emptied first, so an
            // unsupported or unmatched group yields an empty list rather than stale entries.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            // All eleven groups accepted by CheckSupport have a case here. Dual-chip groups append
            // the seven IT8686E entries before the IT8792E ones, so the second chip's entries
            // start at position FirstSuperIOVoltageInputCount.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.Z390_AORUS_MASTER_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_REV10_GROUP:
                    InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    Init4VoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;

                // This group uses the three-entry IT8792E set without DDRVTT at Input1, matching
                // the Input1 skip for this group in ToVoltageGain4SecondSuperIO.
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP:
                    InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    Init3VoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;

                case MotherboardGroupIdentification.Z390_GAMING_X_GROUP:
                case MotherboardGroupIdentification.Z390_DESIGNARE_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_PRO_GROUP:
                case MotherboardGroupIdentification.Z390_UD_GROUP:
                case MotherboardGroupIdentification.Z390_M_GAMING_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_ULTRA_GROUP:
                case MotherboardGroupIdentification.Z390_I_AORUS_PRO_WIFI_GROUP:
                   InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    break;

            }
        }

        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;

            // Returns false without converting when the destination is null, the sources are empty
            // or the group is unsupported; the destination is cleared before the later two checks,
            // so it comes back empty in those cases.
            if (destinationValues == null)
            {
                return bResult;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bResult;
            }

            if (!IsSupported)
            {
                return bResult;
            }

            // The second-chip path only produces values for the four dual-chip groups; for any
            // other supported group it returns false.
            if (bFirstSuperIO)
            {
                bResult = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                bResult = ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return bResult;
        }


        // Methods (Private)
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool status = false;

            // These eleven groups must stay in step with the cases in Get, since a group accepted
            // here but missing there would get an empty placement list.
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z390_GAMING_X_GROUP:
                case MotherboardGroupIdentification.Z390_DESIGNARE_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_MASTER_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_REV10_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_PRO_GROUP:
                case MotherboardGroupIdentification.Z390_UD_GROUP:
                case MotherboardGroupIdentification.Z390_M_GAMING_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_ULTRA_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP:
                case MotherboardGroupIdentification.Z390_I_AORUS_PRO_WIFI_GROUP:
                    status = true;
                    break;

                default:
                    status = false;
                    break;
            }

            return status;
        }

        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool bValudataion = false;

            if (healthid == MotherboardGroupIdentification.None)
            {
                return bValudataion;
            }

            // These four groups are the same dual-chip cases used in Get and
            // ToVoltageGain4SecondSuperIO; adding a second-chip group means updating all three
            // places.
            if (healthid == MotherboardGroupIdentification.Z390_AORUS_MASTER_GROUP
                || healthid == MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP 
                || healthid == MotherboardGroupIdentification.Z390_AORUS_XTREME_GROUP 
                || healthid == MotherboardGroupIdentification.Z390_AORUS_XTREME_REV10_GROUP)
            {
                bValudataion = true;
            }
            else
            {
                bValudataion = false;
            }

            return bValudataion;
        }

        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Seven entries from Input0 through Input6, all tagged IT8686E; their order sets their
            // positions in the list Get returns.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input0,
                Title = "CPU Vcore",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input1,
                Title = "+3.3V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input2,
                Title = "+12V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input3,
                Title = "+5V",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input4,
                Title = "CPU VAXG",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input5,
                Title = "CPU VCCSA",
                ChipModel = ChipModels.IT8686E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input6,
                Title = "DRAM CH(A/B)",
                ChipModel = ChipModels.IT8686E
            });

        }

        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Four IT8792E entries at Input1, Input2, Input4 and Input5; Input0 and Input3 have no
            // entry, and those are positions the second-chip conversion drops.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input1,
                Title = "DDRVTT CH(A/B)",
                ChipModel = ChipModels.IT8792E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input2,
                Title = "PCH Core",
                ChipModel = ChipModels.IT8792E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input4,
                Title = "CPU VCCIO",
                ChipModel = ChipModels.IT8792E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input5,
                Title = "DDRVPP CH(A/B)",
                ChipModel = ChipModels.IT8792E
            });

        }

        private void Init3VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // The four-entry set minus DDRVTT at Input1, used only for the WATERFORCE group.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input2,
                Title = "PCH Core",
                ChipModel = ChipModels.IT8792E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input4,
                Title = "CPU VCCIO",
                ChipModel = ChipModels.IT8792E
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = (int)ITE87DataIndex.Input5,
                Title = "DDRVPP CH(A/B)",
                ChipModel = ChipModels.IT8792E
            });

        }

        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bUpdate = false;

            // Applied only to the reading at Input5, the position labelled DDRVPP in the IT8792E
            // placements; every other kept reading passes through unscaled.
            float fRatio = 1.649f;
            float fValue = 0;
            float fSource = 0;
            float fDest = 0;

            if (destinationValues == null)
            {
                return bUpdate;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return bUpdate;
            }

            MotherboardGroupIdentification GroupNumber = HealthNumber;
            switch (GroupNumber)
            {

                case MotherboardGroupIdentification.Z390_AORUS_MASTER_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_GROUP:
                case MotherboardGroupIdentification.Z390_AORUS_XTREME_REV10_GROUP:
                    // Each source position is one chip input; skipped positions add nothing to the
                    // output, so the destination ends up shorter than the source.
                    for (int iCounter = 0; iCounter < sourceValues.Count; iCounter++)
                    {
                        if (iCounter == (int)ITE87DataIndex.Input0)
                        {
                            continue;
                        }

                        if ((iCounter == (int)ITE87DataIndex.Input1) && (HealthNumber == MotherboardGroupIdentification.Z390_AORUS_XTREME_WATERFORCE_GROUP))
                        {
                            continue;
                        }

                        // Position 3 is compared as a plain number, not through ITE87DataIndex,
                        // and is dropped for all four groups.
                        if (iCounter == 3)
                        {
                            continue;
                        }

                        fDest = 0;
                        fSource = 0;
                        fValue = 0;
                        fSource = sourceValues[iCounter];

                        // For example, a raw 0.7273 at Input5 becomes 0.7273 × 1.649 = 1.1993177,
                        // which rounds to 1.19932 below.
                        if (iCounter == (int)ITE87DataIndex.Input5)
                        {
                            fValue = fSource * fRatio;
                        }
                        else
                        {
                            fValue = fSource;
                        }

                        // Zero or negative readings are not rounded and are stored as 0, but they
                        // still take an output slot.
                        if (fValue > 0)
                        {
                            fDest = 0;
                            fDest = Convert.ToSingle(Math.Round(fValue, 5, MidpointRounding.AwayFromZero));
                        }

                        // Every position not skipped adds exactly one value, including positions
                        // beyond Input5 when the source list is longer.
                        destinationValues.Add(fDest);

                    }
                    // Reported as true for these groups even if every position was skipped and
                    // nothing was added.
                    bUpdate = true;
                    break;

                // Groups without a second chip fall through here and return false, leaving the
                // destination empty.
                default:
                    break;

            }
            return bUpdate;
        }
    }
}
