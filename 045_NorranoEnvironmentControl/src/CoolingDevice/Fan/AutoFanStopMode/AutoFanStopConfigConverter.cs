/*
 * Translates auto fan-stop settings between per-fan AutoFanStopConfig objects and parallel lists
 * indexed by physical fan slot (enable flag, mode, minimum temperature, debounce,
 * temperature-input selection) that hold the hardware values. The read direction builds one config
 * per fan placement, mapping each placement to its slot through FanStopValueConverter. The write
 * direction walks the configs back through the same mapping, overwrites only the list entries that
 * differ, and reports one change flag per list. When an external temperature-input table has
 * entries, input selections are renumbered between hardware and UI form through
 * SmartFanMultiCurveConfigConverter; otherwise the raw selection value passes through unchanged.
 * The overloads without that table pass an empty list, which selects the pass-through path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    internal static class AutoFanStopConfigConverter
    {
        /// <summary>
        /// Read-direction overload for callers with no external sensor table. It supplies an empty,
        /// non-null table, so the existence flag in the worker is true but its Count check sends
        /// every fan down the raw-selection path.
        /// </summary>
        public static bool To(List<FanControlPlacement> sourceFanControlPlacementList
            , List<bool> sourceIsBiosFanControlStopEnabledList
            , List<int> sourceBiosFanControlModeList
            , List<int> sourceTemperatureMinimumValues
            , List<int> sourceTemperatureDebounceValues
            , List<int> sourceTemperatureInputSelection
            , ref List<AutoFanStopConfig> destinationConfigs)
        {
            List<TemperatureInputPlacement> lstTemperatureInPlacementList4External = new List<TemperatureInputPlacement>();
            return AutoFanStopConfigConverter.To(sourceFanControlPlacementList, lstTemperatureInPlacementList4External, sourceIsBiosFanControlStopEnabledList, sourceBiosFanControlModeList, sourceTemperatureMinimumValues, sourceTemperatureDebounceValues, sourceTemperatureInputSelection, ref destinationConfigs);
        }
        /// <summary>
        /// Fills destinationConfigs from hardware lists indexed by physical slot, one config per
        /// placement in placement order, and returns true only when at least one config was
        /// produced. It returns false with nothing added when destinationConfigs is null, the
        /// placement list is empty, or the placement list has more entries than the enable list.
        /// </summary>
        public static bool To(List<FanControlPlacement> sourceFanControlPlacementList
            , List<TemperatureInputPlacement> sourceTemperatureInPlacementList4External
            , List<bool> sourceIsBiosFanControlStopEnabledList, List<int> sourceBiosFanControlModeList
            , List<int> sourceTemperatureMinimumValues, List<int> sourceTemperatureDebounceValues, List<int> sourceTemperatureInputSelection
            , ref List<AutoFanStopConfig> destinationConfigs)
        {
            bool lbRet = false;

            int liChipFansIndex = 0;
            int liChipFansCount = 0;

            // This flag is set when an external sensor table is supplied, so the external lookup
            // branch below can run.
            bool lbTemperatureInPlacementList4ExternalExist = sourceTemperatureInPlacementList4External != null;

            if (destinationConfigs == null)
            {
                return lbRet;
            }
            // Previous contents are dropped before the input checks, so even a false return leaves
            // the caller's list empty.
            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            liChipFansCount = sourceFanControlPlacementList.Count;
            if (liChipFansCount == 0)
            {
                return lbRet;
            }
            // Each placement needs an enable-flag entry; for example, 4 placements against 3 flags
            // fails here before any config is built.
            if (liChipFansCount > sourceIsBiosFanControlStopEnabledList.Count)
            {
                return lbRet;
            }

            for (int i = 0; i < liChipFansCount; i++)
            {
                AutoFanStopConfig loTempConfig = null;

                // The placement's Index and ChipModel are mapped to the physical slot that is then
                // used to index every source list.
                liChipFansIndex = FanStopValueConverter.GetFanControlPhysicalIndex(sourceFanControlPlacementList[i].Index
                    , sourceFanControlPlacementList[i].ChipModel);
                // An unmappable fan discards all configs built so far, so the method returns false
                // rather than a partial set.
                if (liChipFansIndex == -1)
                {
                    destinationConfigs.Clear();
                    break;
                }

                // Index is the placement position i, not the physical slot; the write direction
                // uses it to look the same placement up again.
                loTempConfig = new AutoFanStopConfig()
                {
                    Index = i,
                    Title = sourceFanControlPlacementList[i].Title
                };

                // Mode and IsEnabled are copied only when the slot lies inside their list;
                // otherwise they keep whatever a new AutoFanStopConfig holds.
                if (liChipFansIndex < sourceBiosFanControlModeList.Count)
                {
                    loTempConfig.Mode = sourceBiosFanControlModeList[liChipFansIndex];
                }

                if (liChipFansIndex < sourceIsBiosFanControlStopEnabledList.Count)
                {
                    loTempConfig.IsEnabled = sourceIsBiosFanControlStopEnabledList[liChipFansIndex];
                }
                // The minimum, debounce and selection lists are read at the slot with no bound
                // check, so each must have an entry there.
                loTempConfig.TemperatureInputConfig.MinimumValue = sourceTemperatureMinimumValues[liChipFansIndex];
                loTempConfig.TemperatureInputConfig.DebounceValue = sourceTemperatureDebounceValues[liChipFansIndex];

                // With a populated external table, a selection that GetLogicalIndex finds in it is
                // converted to UI numbering; a selection not found there is stored as is.
                if (lbTemperatureInPlacementList4ExternalExist && sourceTemperatureInPlacementList4External.Count > 0)
                {
                    int liTemperatureInputLogicalIndex = 0;

                    TemperatureInputPlacementFind.GetLogicalIndex(sourceTemperatureInPlacementList4External, sourceTemperatureInputSelection[liChipFansIndex], out liTemperatureInputLogicalIndex);
                    if (liTemperatureInputLogicalIndex >= 0)
                    {
                        loTempConfig.TemperatureInputConfig.Index = SmartFanMultiCurveConfigConverter.TemperatureInputSelection4ECToUI(sourceTemperatureInputSelection[liChipFansIndex]);
                    }
                    else
                    {
                        loTempConfig.TemperatureInputConfig.Index = sourceTemperatureInputSelection[liChipFansIndex];
                    }
                }else
                {
                    loTempConfig.TemperatureInputConfig.Index = sourceTemperatureInputSelection[liChipFansIndex];
                }

                destinationConfigs.Add(loTempConfig);
            }

            lbRet = destinationConfigs.Count > 0;
            return lbRet;
        }

        /// <summary>
        /// Write-direction overload without an external table. The empty list makes the worker
        /// treat every input as a motherboard selection and copy the UI index straight into the
        /// selection list.
        /// </summary>
        public static bool To(List<FanControlPlacement> sourceFanControlPlacementList
            , List<AutoFanStopConfig> sourceConfigs
            , ref List<bool> destinationIsBiosFanControlStopEnabledList, ref List<int> destinationBiosFanControlModeList
            , ref List<int> destinationTemperatureMinimumValueList, ref List<int> destinationTemperatureDebounceValueList, ref List<int> destinationTemperatureInputSelectionList
            , out bool pbChangeSet4IsBiosFanControlStopEnabledList, out bool pbChangeSet4BiosFanControlModeList
            , out bool pbChangeSet4TemperatureMinimumValueList, out bool pbChangeSetTemperatureDebounceValueList, out bool pbChangeSet4TemperatureInputSelectionList)
        {
            List<TemperatureInputPlacement> lstTemperatureInPlacementList4External = new List<TemperatureInputPlacement>();
            return AutoFanStopConfigConverter.To(sourceFanControlPlacementList, lstTemperatureInPlacementList4External
                , sourceConfigs
                , ref destinationIsBiosFanControlStopEnabledList, ref destinationBiosFanControlModeList
                , ref destinationTemperatureMinimumValueList, ref destinationTemperatureDebounceValueList, ref destinationTemperatureInputSelectionList
                , out pbChangeSet4IsBiosFanControlStopEnabledList, out pbChangeSet4BiosFanControlModeList
                , out pbChangeSet4TemperatureMinimumValueList, out  pbChangeSetTemperatureDebounceValueList, out pbChangeSet4TemperatureInputSelectionList);
        }
        /// <summary>
        /// Merges sourceConfigs into the hardware lists in place, writing an entry only when it
        /// differs and setting the matching out flag, so callers can skip unchanged groups. It
        /// needs non-null destination lists, with the minimum, debounce and selection lists the
        /// same length as the enable list; the mode list is only checked for null. It also needs
        /// non-empty placement and config lists, otherwise it returns false with all flags false.
        /// </summary>
        public static bool To(List<FanControlPlacement> sourceFanControlPlacementList
            , List<TemperatureInputPlacement> sourceTemperatureInPlacementList4External
            , List<AutoFanStopConfig> sourceConfigs
            , ref List<bool> destinationIsBiosFanControlStopEnabledList, ref List<int> destinationBiosFanControlModeList
            , ref List<int> destinationTemperatureMinimumValueList, ref List<int> destinationTemperatureDebounceValueList, ref List<int> destinationTemperatureInputSelectionList
            , out bool pbChangeSet4IsBiosFanControlStopEnabledList, out bool pbChangeSet4BiosFanControlModeList
            , out bool pbChangeSet4TemperatureMinimumValueList, out bool pbChangeSetTemperatureDebounceValueList,out bool pbChangeSet4TemperatureInputSelectionList)
        {
            bool lbRet = false;

            bool lbIsParsingOK = true;
            int liChipFansIndex = 0, liGroupAssuredFanIndex = 0;
            ProductDeviceTypes enTemperatureInputType = default(ProductDeviceTypes);
            int liChipFansCount = 0;

            // The flags start false so every early return reports no change.
            pbChangeSet4IsBiosFanControlStopEnabledList = false;
            pbChangeSet4BiosFanControlModeList = false;
            pbChangeSet4TemperatureMinimumValueList = false;
            pbChangeSetTemperatureDebounceValueList = false;
            pbChangeSet4TemperatureInputSelectionList = false;
            if (destinationIsBiosFanControlStopEnabledList == null)
            {
                return lbRet;
            }

            if (destinationBiosFanControlModeList == null)
            {
                return lbRet;
            }

            if (destinationTemperatureMinimumValueList == null)
            {
                return lbRet;
            }
            if (destinationTemperatureMinimumValueList.Count != destinationIsBiosFanControlStopEnabledList.Count)
            {
                return lbRet;
            }
            if (destinationTemperatureDebounceValueList == null)
            {
                return lbRet;
            }
            if (destinationTemperatureMinimumValueList.Count != destinationTemperatureDebounceValueList.Count)
            {
                return lbRet;
            }
            if (destinationTemperatureInputSelectionList == null)
            {
                return lbRet;
            }
            if (destinationTemperatureMinimumValueList.Count != destinationTemperatureInputSelectionList.Count)
            {
                return lbRet;
            }
            if (sourceFanControlPlacementList.Count == 0)
            {
                return lbRet;
            }
            if (sourceConfigs.Count == 0)
            {
                return lbRet;
            }

            liChipFansCount = sourceFanControlPlacementList.Count;
            // Any exception, for example from a negative config Index, ends the merge with false,
            // but entries already overwritten stay changed and their flags stay set.
            try
            {
                foreach (AutoFanStopConfig loItem in sourceConfigs)
                {
                    // A config Index past the placement list fails the whole call; for example,
                    // Index 3 with 3 placements returns false.
                    if (loItem.Index >= liChipFansCount)
                    {
                        lbIsParsingOK = false;
                        break;
                    }
                    liGroupAssuredFanIndex = sourceFanControlPlacementList[loItem.Index].Index;
                    // An unmapped placement, an unmappable slot, or a slot beyond the enable list
                    // stops the loop but still returns true. The changes made for earlier configs
                    // are kept and the remaining configs are skipped.
                    if (liGroupAssuredFanIndex == -1)
                    {
                        lbIsParsingOK = true;
                        break;
                    }
                    liChipFansIndex = FanStopValueConverter.GetFanControlPhysicalIndex(sourceFanControlPlacementList[loItem.Index].ChipModel, liGroupAssuredFanIndex);
                    if (liChipFansIndex == -1)
                    {
                        lbIsParsingOK = true;
                        break;
                    }
                    if (liChipFansIndex >= destinationIsBiosFanControlStopEnabledList.Count)
                    {
                        lbIsParsingOK = true;
                        break;
                    }

                    if (destinationIsBiosFanControlStopEnabledList[liChipFansIndex] != loItem.IsEnabled)
                    {
                        destinationIsBiosFanControlStopEnabledList[liChipFansIndex] = loItem.IsEnabled;
                        if (!pbChangeSet4IsBiosFanControlStopEnabledList)
                        {
                            pbChangeSet4IsBiosFanControlStopEnabledList = true;
                        }
                    }
                    // Mode is written only when the slot lies inside the mode list, since that
                    // list's length is not checked against the others.
                    if(destinationBiosFanControlModeList.Count >0 && liChipFansIndex < destinationBiosFanControlModeList.Count && destinationBiosFanControlModeList[liChipFansIndex] != loItem.Mode)
                    {
                        destinationBiosFanControlModeList[liChipFansIndex] = loItem.Mode;
                        if (!pbChangeSet4BiosFanControlModeList)
                        {
                            pbChangeSet4BiosFanControlModeList = true;
                        }
                    }

                    // The UI index decides the input type only when an external table has entries;
                    // without one, the input is always handled as a motherboard input.
                    if(sourceTemperatureInPlacementList4External.Count > 0)
                    {
                        enTemperatureInputType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(loItem.TemperatureInputConfig.Index);
                    }else
                    {
                        enTemperatureInputType = ProductDeviceTypes.Motherboard;
                    }
                    switch (enTemperatureInputType)
                    {
                        // Motherboard selections are stored in the same numbering the UI uses.
                        case ProductDeviceTypes.Motherboard:
                            if (destinationTemperatureInputSelectionList[liChipFansIndex] != loItem.TemperatureInputConfig.Index)
                            {
                                destinationTemperatureInputSelectionList[liChipFansIndex] = loItem.TemperatureInputConfig.Index;
                                if(!pbChangeSet4TemperatureInputSelectionList)
                                {
                                    pbChangeSet4TemperatureInputSelectionList = true;
                                }
                            }
                            break;
                        // Graphics-card and external inputs convert the UI index to a position in
                        // the external table and store that placement's own Index. An out-of-range
                        // position or a null entry leaves the selection untouched, and device
                        // types not listed here change no selection.
                        case ProductDeviceTypes.GraphicsCards:
                        case ProductDeviceTypes.ExternalDevice:
                            int liTemperatureInputSelection = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection4EC(loItem.TemperatureInputConfig.Index);
                            if (liTemperatureInputSelection < 0 || liTemperatureInputSelection >= sourceTemperatureInPlacementList4External.Count)
                            {
                                break;
                            }

                            TemperatureInputPlacement loTemperatureInPlacement4External = sourceTemperatureInPlacementList4External[liTemperatureInputSelection];
                            if (loTemperatureInPlacement4External == null)
                            {
                                break;
                            }
                            if (destinationTemperatureInputSelectionList[liChipFansIndex] == loTemperatureInPlacement4External.Index)
                            {
                                break;
                            }
                            
                            destinationTemperatureInputSelectionList[liChipFansIndex] = loTemperatureInPlacement4External.Index;
                            if (pbChangeSet4TemperatureInputSelectionList)
                            {
                                break;
                            }

                            pbChangeSet4TemperatureInputSelectionList = true;
                            break;
                    }

                    // Minimum and debounce are updated for every merged config, whatever its input
                    // type.
                    if (destinationTemperatureMinimumValueList[liChipFansIndex] != loItem.TemperatureInputConfig.MinimumValue)
                    {
                        destinationTemperatureMinimumValueList[liChipFansIndex] = loItem.TemperatureInputConfig.MinimumValue;
                        if(!pbChangeSet4TemperatureMinimumValueList)
                        {
                            pbChangeSet4TemperatureMinimumValueList = true;
                        }
                    }
                    if (destinationTemperatureDebounceValueList[liChipFansIndex] != loItem.TemperatureInputConfig.DebounceValue)
                    {
                        destinationTemperatureDebounceValueList[liChipFansIndex] = loItem.TemperatureInputConfig.DebounceValue;
                        if(!pbChangeSetTemperatureDebounceValueList)
                        {
                            pbChangeSetTemperatureDebounceValueList = true;
                        }
                    }

                }

                // True unless an out-of-range config Index ended the parsing.
                lbRet = lbIsParsingOK;
            }
            catch
            {
                lbRet = false;
            }
            

            return lbRet;
        }
    }
}
