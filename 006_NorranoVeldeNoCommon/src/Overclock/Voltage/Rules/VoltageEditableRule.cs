/*
 * Applies voltage-mode editing rules to overclock configuration data, both in the on-screen
 * control list and in the entries prepared for saving. For the control list, the collection-based
 * Change overloads read a mode text, convert it with VoltageSwitchModeConverter.GetSwitchMode, and
 * let ChangeVCoreEditableRule lock or unlock a main and a dependent entry, resetting locked ones
 * to their ActiveIndex. For saving, the list-based Change overload passes the work to
 * ChangeByVoltageItem. That method adds missing relative entries from sourceDatas1 defaults and
 * removes entries that the selected mode makes redundant. Relative ids come from
 * FindData.GetApplicationId4RelativeByPrimaryKey, except in the single-collection Change, which
 * uses fixed id pairs. Every change is made in place on the ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.Common.Overclock.Voltage.Rules
{
    /// <summary>
    /// Voltage GUI editable rule for save config file use
    /// </summary>
    public static class VoltageEditableRule
    {
        #region Constants

        /// <summary>
        /// Voltage primary keyword 1
        /// </summary>
        private const int VAL_APPLICATION_ID_ADDITION_INT32 = 0x00008000;

        /// <summary>
        /// Voltage primary keyword 2
        /// </summary>
        private const int VAL_APPLICATION_ID1_ADDITION_INT32 = 0x00001100;

        /// <summary>
        /// Voltage primary keyword 3
        /// </summary>
        private const int VAL_APPLICATION_ID_VRIN_ADDITION_INT32 = 0x00008005;

        /// <summary>
        /// Voltage dependent keyword "Offset"
        /// </summary>
        public const string TXT_KEYWORD_OFFSET = "Offset";

        #endregion

        /// <summary>
        /// Checks the specified application identifier whether is switchable application id or not
        /// </summary>
        /// <param name="targetApplicationID">The application identifier that target to check</param>
        /// <returns>Return true if the targetApplicationID is switchable , else false</returns>
        public static bool IsSwitchableApplicationID(int targetApplicationID)
        {
            // An id counts as switchable when it holds every set bit of at least one of the three
            // masks, not when it equals a mask. Example: 0x00009100 has bit 0x8000 set, so the
            // first test passes. 0x00000100 fails all three: 0x100 & 0x8000 is 0, 0x100 & 0x1100
            // is 0x100 rather than 0x1100, and 0x100 & 0x8005 is 0.
            return ((targetApplicationID & VoltageEditableRule.VAL_APPLICATION_ID_ADDITION_INT32) == VoltageEditableRule.VAL_APPLICATION_ID_ADDITION_INT32)
                   || ((targetApplicationID & VoltageEditableRule.VAL_APPLICATION_ID1_ADDITION_INT32) == VoltageEditableRule.VAL_APPLICATION_ID1_ADDITION_INT32)
                   || ((targetApplicationID & VoltageEditableRule.VAL_APPLICATION_ID_VRIN_ADDITION_INT32) == VoltageEditableRule.VAL_APPLICATION_ID_VRIN_ADDITION_INT32);
        }

        /// <summary>
        /// Voltage editable rule for change control config UI
        /// </summary>
        /// <param name="targetControlConfigDatas">The control config datas that target to change</param>
        /// <returns>Change successful : Ture , Change fail : False</returns>
        public static bool Change(ref ControlConfigDataCollection targetControlConfigDatas)
        {
            // Refreshes which voltage entries can be edited, based on the modes currently selected
            // in the control list. It returns false only for a null, empty or non-voltage list.
            // Once those checks pass, it returns true whatever the four rule steps below do. A
            // step is skipped when its entry is missing or its selection is out of range.
            bool fIsSuccessful = false;
            int fExistApplicationID = 0;
            string fVoltageModeSelection = string.Empty;

            if (targetControlConfigDatas == null)
            {
                // A null or empty collection returns false before any entry is read or changed.
                return fIsSuccessful;
            }

            if (targetControlConfigDatas.Count == 0)
            {
                return fIsSuccessful;
            }

            // Check it the configs is voltage type or not
            if (targetControlConfigDatas[0].Type != TuningConfigDataType.OC_Voltage)
            {
                // Only the first element's type is checked; the rest of the list is assumed to be
                // voltage data as well.
                return fIsSuccessful;
            }

            // Voltage editable rule for APPLICATION_ID_VRIN_ADDITION_INT32 (0x00008005)
            fExistApplicationID = FindData.IndexOf(VoltageEditableRule.VAL_APPLICATION_ID_VRIN_ADDITION_INT32, ref targetControlConfigDatas);
            // The code treats a negative IndexOf result as not found. The index is checked against
            // Count, and the entry's CurrentIndex against its Parameters list, before either is
            // used. A missing id or a selection past the option list therefore leaves the
            // collection untouched instead of throwing.
            if (fExistApplicationID >= 0
                && fExistApplicationID < targetControlConfigDatas.Count
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex >= 0
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex < targetControlConfigDatas[fExistApplicationID].Parameters.Count)
            {
                // The mode text is the option string at the entry's CurrentIndex, not at its
                // ActiveIndex.
                fVoltageModeSelection = targetControlConfigDatas[fExistApplicationID].Parameters[targetControlConfigDatas[fExistApplicationID].CurrentIndex];
                if (!string.IsNullOrEmpty(fVoltageModeSelection) && !string.IsNullOrWhiteSpace(fVoltageModeSelection))
                {
                    // The literals 5 and 6 are passed as the main and dependent application ids
                    // whose editable flags this mode controls.
                    VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, 5, 6, ref targetControlConfigDatas);
                }
            }

            // The same read-and-apply step repeats for three more fixed ids, and each of them
            // controls the entries with ids 10 and 11. The steps run in order. If several of these
            // ids are present with valid selections, the last one processed decides the final
            // state of entries 10 and 11.
            fExistApplicationID = FindData.IndexOf(32774, ref targetControlConfigDatas);
            if (fExistApplicationID >= 0
                && fExistApplicationID < targetControlConfigDatas.Count
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex >= 0
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex < targetControlConfigDatas[fExistApplicationID].Parameters.Count)
            {
                fVoltageModeSelection = targetControlConfigDatas[fExistApplicationID].Parameters[targetControlConfigDatas[fExistApplicationID].CurrentIndex];
                if (!string.IsNullOrEmpty(fVoltageModeSelection) && !string.IsNullOrWhiteSpace(fVoltageModeSelection))
                {
                    VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, 10, 11, ref targetControlConfigDatas);
                }
            }
            fExistApplicationID = FindData.IndexOf(33040, ref targetControlConfigDatas);
            if (fExistApplicationID >= 0
                && fExistApplicationID < targetControlConfigDatas.Count
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex >= 0
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex < targetControlConfigDatas[fExistApplicationID].Parameters.Count)
            {
                fVoltageModeSelection = targetControlConfigDatas[fExistApplicationID].Parameters[targetControlConfigDatas[fExistApplicationID].CurrentIndex];
                if (!string.IsNullOrEmpty(fVoltageModeSelection) && !string.IsNullOrWhiteSpace(fVoltageModeSelection))
                {
                    VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, 10, 11, ref targetControlConfigDatas);
                }
            }
            fExistApplicationID = FindData.IndexOf(33044, ref targetControlConfigDatas);
            if (fExistApplicationID >= 0
                && fExistApplicationID < targetControlConfigDatas.Count
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex >= 0
                && targetControlConfigDatas[fExistApplicationID].CurrentIndex < targetControlConfigDatas[fExistApplicationID].Parameters.Count)
            {
                fVoltageModeSelection = targetControlConfigDatas[fExistApplicationID].Parameters[targetControlConfigDatas[fExistApplicationID].CurrentIndex];
                if (!string.IsNullOrEmpty(fVoltageModeSelection) && !string.IsNullOrWhiteSpace(fVoltageModeSelection))
                {
                    VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, 10, 11, ref targetControlConfigDatas);
                }
            }

            // Reached whenever validation passed. The result does not report whether any of the
            // four steps found its entry.
            fIsSuccessful = true;
            return fIsSuccessful;
        }

        /// <summary>
        /// Voltage editable rule try to change control config UI by specified application id and desired value
        /// </summary>
        /// <param name="sourceSwitchableApplicationID">Source switchable application id primary key</param>
        /// <param name="sourceVoltageModeSelection">Source voltage mode string "Static", "Auto" or "Dinamic Offset"</param>
        /// <param name="targetControlConfigDatas">Target control configs data</param>
        /// <returns>Change successful : true , Change fail : false</returns>
        /// <example>
        /// <code>
        /// ControlConfigDataCollection fControlConfigDatas = fOverclockBasicControlCSProxy.BasicControlConfigDatas;
        /// if (VoltageEditableRule.Change(8200, "Dynamic Offset", ref fControlConfigDatas))
        /// {
        ///    // Do until operation
        /// }
        /// </code>
        /// </example>
        public static bool Change(int sourceSwitchableApplicationID, string sourceVoltageModeSelection, ref ControlConfigDataCollection targetControlConfigDatas)
        {
            // Applies the rule for one switchable id using a mode text supplied by the caller,
            // rather than the selection stored in the list.
            bool fIsSuccessful = false;
            int fExistApplicationID = 0;
            string fVoltageModeSelection = string.Empty;
            List<int> destinationRelativeApplicationIDs = null;

            // Check the switchable application id is valid or not
            if (sourceSwitchableApplicationID == 0)
            {
                // An id of zero is refused before any lookup, and the method returns false.
                return fIsSuccessful;
            }

            // Check the voltage mode text
            if (string.IsNullOrEmpty(sourceVoltageModeSelection) || string.IsNullOrWhiteSpace(sourceVoltageModeSelection))
            {
                // Blank mode text does not return here. It goes on to ChangeVCoreEditableRule,
                // which rejects blank text and returns false, so nothing is changed.
                fIsSuccessful = false;
            }

            if (targetControlConfigDatas == null)
            {
                return fIsSuccessful;
            }

            if (targetControlConfigDatas.Count == 0)
            {
                return fIsSuccessful;
            }

            fVoltageModeSelection = sourceVoltageModeSelection;
            // The switchable id must itself exist in the list; otherwise the method returns false
            // and changes nothing.
            fExistApplicationID = FindData.IndexOf(sourceSwitchableApplicationID, ref targetControlConfigDatas);
            if (fExistApplicationID < 0 || fExistApplicationID >= targetControlConfigDatas.Count)
            {
                return fIsSuccessful;
            }

            // Step I : Get the relative ids by switchable application id
            destinationRelativeApplicationIDs = new List<int>();
            // The relative ids are used in the order the helper returns them: the first becomes
            // the main entry and the second the dependent entry. A failed lookup returns false.
            fIsSuccessful = FindData.GetApplicationId4RelativeByPrimaryKey(sourceSwitchableApplicationID, targetControlConfigDatas, ref destinationRelativeApplicationIDs);
            if (!fIsSuccessful)
            {
                return fIsSuccessful;
            }

            // Step II : Change editable rule
            if (destinationRelativeApplicationIDs.Count == 0)
            {
                return fIsSuccessful;
            }

            // Only one or two relative ids are supported. With one relative, 0 is passed as the
            // dependent id. With three or more, the result is false and nothing changes.
            switch (destinationRelativeApplicationIDs.Count)
            {
                case 1:
                    fIsSuccessful = VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, destinationRelativeApplicationIDs[0], 0, ref targetControlConfigDatas);
                    break;
                case 2:
                    fIsSuccessful = VoltageEditableRule.ChangeVCoreEditableRule(fVoltageModeSelection, destinationRelativeApplicationIDs[0], destinationRelativeApplicationIDs[1], ref targetControlConfigDatas);
                    break;
                default:
                    fIsSuccessful = false;
                    break;
            }

            // True when ChangeVCoreEditableRule accepted the list and the mode text. Because
            // GetSwitchMode maps unrecognised non-blank text to Static, any such text counts as
            // accepted.
            return fIsSuccessful;
        }

        /// <summary>
        /// Voltage editable rule for adding data during save config file
        /// </summary>
        /// <param name="sourceDatas1">The source datas1 that use to get "relative" value</param>
        /// <param name="sourceDatas2">The source datas2 that use to get current voltage mode status</param>
        /// <param name="destinationDatas">The destination that target to change</param>
        /// <returns>Change successful : true , Change fail : false</returns>
        public static bool Change(List<TuningConfigData> sourceDatas1, ControlConfigDataCollection sourceDatas2, ref List<SaveTunningConfigData> destinationDatas)
        {
            // Entry point for preparing saved data. All work is done by ChangeByVoltageItem, which
            // can both add entries to destinationDatas and remove entries from it.
            bool fIsSuccessful = false;

            // Add the voltage rule v1.9.2.1
            fIsSuccessful = ChangeByVoltageItem(sourceDatas1, sourceDatas2, ref destinationDatas);

            return fIsSuccessful;
        }

        #region Change the editable rule by operation

        /// <summary>
        /// Change the voltage editable rule
        /// </summary>
        /// <param name="sourceDatas1">Source data 1 from jumper-less cfg</param>
        /// <param name="sourceDatas2">Source data 2 from control config UI</param>
        /// <param name="destinationDatas">Destination data that need to change</param>
        /// <returns>True or False</returns>
        private static bool ChangeByVoltageOperationMode(List<TuningConfigData> sourceDatas1, ControlConfigDataCollection sourceDatas2, ref List<SaveTunningConfigData> destinationDatas)
        {
            // Removal-only counterpart of ChangeByVoltageItem. For each switchable entry in
            // destinationDatas, it reads the mode selected in sourceDatas2 and queues ids for
            // deletion. It never adds entries, and sourceDatas1 is only type-checked. The queued
            // ids are removed after the loop, because removing from destinationDatas inside its
            // foreach would invalidate the enumerator and throw.
            bool fIsSuccessful = false;
            List<int> fApplicationIds4Relatives = null;
            List<int> fExistApplicationIds = null;
            List<int> fApplicationIds = null;
            VoltageSwitchModes fVoltageSwitchMode = VoltageSwitchModes.Unknown;
            int fIndex = 0;
            int fExistedIndex = 0;
            string fVoltageModeText = string.Empty;
            int fRelativeID1 = 0;
            int fRelativeID2 = 0;
            int fExistID = 0;

            // Check validation
            if (sourceDatas1.Count == 0)
            {
                return fIsSuccessful;
            }

            // Both sources must be non-empty and must start with an OC_Voltage entry. A null or
            // empty destination also returns false, and no entry is changed in any of these cases.
            if (sourceDatas1[0].Type != TuningConfigDataType.OC_Voltage)
            {
                return fIsSuccessful;
            }

            if (sourceDatas2.Count == 0)
            {
                return fIsSuccessful;
            }

            if (sourceDatas2[0].Type != TuningConfigDataType.OC_Voltage)
            {
                return fIsSuccessful;
            }

            if (destinationDatas == null || destinationDatas.Count == 0)
            {
                return fIsSuccessful;
            }

            fApplicationIds4Relatives = new List<int>();
            fApplicationIds = new List<int>();

            foreach (SaveTunningConfigData saveTunningConfigData in destinationDatas)
            {
                // Get the APPLICATION_ID value
                if (IsSwitchableApplicationID(saveTunningConfigData.ApplicationId))
                {
                    // Main operation
                    // 1. Find the relative APPLIACTION_ID by APPLIACTION_ID
                    // 2. Find the current setting value from sourceOverclockBasicControlCSProxy
                    // 3. Change the editable rule

                    // 1. Find the relative APPLIACTION_ID by APPLIACTION_ID
                    fExistedIndex = FindData.IndexOf(saveTunningConfigData.ApplicationId, ref sourceDatas2);
                    // An entry is handled only if its id also exists in the control list and the
                    // helper reports its relative ids. Otherwise the entry stays in
                    // destinationDatas as it is.
                    if (fExistedIndex != -1 && FindData.GetApplicationId4RelativeByPrimaryKey(saveTunningConfigData.ApplicationId, sourceDatas2, ref fApplicationIds4Relatives))
                    {
                        if (fApplicationIds4Relatives.Count == 0)
                        {
                            continue;
                        }

                        // The first relative id is the main value. The second, when present, is
                        // the dependent value, and 0 marks a missing second id.
                        fRelativeID1 = fApplicationIds4Relatives[0];
                        fRelativeID2 = 0;
                        if (fApplicationIds4Relatives.Count > 1)
                        {
                            fRelativeID2 = fApplicationIds4Relatives[1];
                        }

                        // The mode comes from the control list's current selection for this
                        // switchable id. An out-of-range CurrentIndex skips the entry.
                        fIndex = sourceDatas2[fExistedIndex].CurrentIndex;
                        if (fIndex >= 0 && fIndex < sourceDatas2[fExistedIndex].Parameters.Count)
                        {
                            // 2. Find the current setting value from sourceOverclockBasicControlCSProxy
                            VoltageSwitchModeConverter.GetSwitchMode(sourceDatas2[fExistedIndex].Parameters[fIndex], out fVoltageSwitchMode);

                            // 3. Change the editable rule
                            switch (fVoltageSwitchMode)
                            {
                                // In Auto mode, every relative id still present in
                                // destinationDatas is queued for removal, so none of the group's
                                // relative values are saved.
                                case VoltageSwitchModes.Auto:
                                    // Delete all relative id
                                    for (int fCounter = 0; fCounter < fApplicationIds4Relatives.Count; fCounter++)
                                    {
                                        fExistID = FindData.IndexOf(fApplicationIds4Relatives[fCounter], ref destinationDatas);
                                        if (fExistID != -1)
                                        {
                                            fApplicationIds.Add(fApplicationIds4Relatives[fCounter]);
                                        }
                                    }
                                    break;
                                // In Dynamic Offset mode, nothing is queued unless at least one
                                // relative id is in destinationDatas. The switchable entry itself
                                // is then queued if the second relative is present. It is queued
                                // again if the first relative is present. The continue only moves
                                // on to the next entry.
                                case VoltageSwitchModes.DynamicOffset:

                                    // Find dependent offset data if exist
                                    fExistApplicationIds = new List<int>();
                                    if (CheckApplicationExist(fApplicationIds4Relatives, destinationDatas, ref fExistApplicationIds))
                                    {
                                        fExistID = FindData.IndexOf(fRelativeID2, ref destinationDatas);
                                        if (fExistID >= 0)
                                        {
                                            fExistID = FindData.IndexOf(saveTunningConfigData.ApplicationId, ref destinationDatas);
                                            if (fExistID >= 0)
                                            {
                                                fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                            }
                                        }

                                        fExistID = FindData.IndexOf(fRelativeID1, ref destinationDatas);
                                        if (fExistID < 0)
                                        {
                                            continue;
                                        }

                                        fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                    }

                                    break;
                                // Static mode mirrors the Dynamic Offset case with the two
                                // relatives swapped. Nothing happens when no relative is in
                                // destinationDatas.
                                case VoltageSwitchModes.Static:
                                    fExistApplicationIds = new List<int>();
                                    // Find dependent offset data if exist
                                    if (!CheckApplicationExist(fApplicationIds4Relatives, destinationDatas, ref fExistApplicationIds))
                                    {
                                        continue;
                                    }

                                    // The switchable entry is queued if the first relative is
                                    // present.
                                    fExistID = FindData.IndexOf(fRelativeID1, ref destinationDatas);
                                    if (fExistID >= 0)
                                    {
                                        fExistID = FindData.IndexOf(saveTunningConfigData.ApplicationId, ref destinationDatas);
                                        if (fExistID >= 0)
                                        {
                                            fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                        }
                                    }

                                    // It is queued a second time if the second relative is also
                                    // present.
                                    fExistID = FindData.IndexOf(fRelativeID2, ref destinationDatas);
                                    if (fExistID < 0)
                                    {
                                        continue;
                                    }

                                    fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                    break;
                            }
                        }
                    }
                }
            }

            // Delete the data
            for (int i = 0; i < fApplicationIds.Count; i++)
            {
                // Each queued id removes at most one entry: the first one IndexOf finds. Example:
                // a queue of [200, 200] with a single entry 200 removes it once, and the second
                // lookup then finds nothing.
                fExistID = FindData.IndexOf(fApplicationIds[i], ref destinationDatas);
                if (fExistID >= 0)
                {
                    destinationDatas.RemoveAt(fExistID);
                }
            }

            // True once validation passed, however many entries were removed.
            fIsSuccessful = true;
            return fIsSuccessful;
        }

        /// <summary>
        /// Change the voltage editable rule
        /// </summary>
        /// <param name="sourceDatas1">Source data 1 from jumper-less cfg</param>
        /// <param name="sourceDatas2">Source data 2 from control config UI</param>
        /// <param name="destinationDatas">Destination data that need to change</param>
        /// <returns>True or False</returns>
        private static bool ChangeByVoltageItem(List<TuningConfigData> sourceDatas1, ControlConfigDataCollection sourceDatas2, ref List<SaveTunningConfigData> destinationDatas)
        {
            // Builds the saved voltage entries to match the selected modes. For every switchable
            // entry in destinationDatas, it reads the mode chosen in the control list
            // (sourceDatas2). It then queues new entries, built from sourceDatas1 default values,
            // and ids to remove. Additions go to fNewDatas and removals to fApplicationIds because
            // destinationDatas cannot change while its foreach runs. Both queues are applied after
            // the loop, additions first.
            bool fIsSuccessful = false;
            List<int> fApplicationIds4Relatives = null;
            List<int> fApplicationIds = null;
            VoltageSwitchModes fVoltageSwitchMode = VoltageSwitchModes.Unknown;
            int fIndex = 0;
            int fExistedIndex = 0;
            string fVoltageModeText = string.Empty;
            int fRelativeID1 = 0;
            int fRelativeID2 = 0;
            int fExistID = 0;
            List<SaveTunningConfigData> fNewDatas = null;

            // Check validation
            if (sourceDatas1.Count == 0)
            {
                return fIsSuccessful;
            }

            if (sourceDatas1[0].Type != TuningConfigDataType.OC_Voltage)
            {
                return fIsSuccessful;
            }

            if (sourceDatas2.Count == 0)
            {
                return fIsSuccessful;
            }

            if (sourceDatas2[0].Type != TuningConfigDataType.OC_Voltage)
            {
                return fIsSuccessful;
            }

            if (destinationDatas == null || destinationDatas.Count == 0)
            {
                // A null or empty destination returns false, as do empty or non-voltage sources.
                // Only the first element of each source is type-checked.
                return fIsSuccessful;
            }

            fApplicationIds4Relatives = new List<int>();
            fApplicationIds = new List<int>();
            fNewDatas = new List<SaveTunningConfigData>();

            // =========================================================================
            // 1. Process for delete data
            foreach (SaveTunningConfigData saveTunningConfigData in destinationDatas)
            {
                // Get the APPLICATION_ID value
                if (IsSwitchableApplicationID(saveTunningConfigData.ApplicationId))
                {
                    // Main operation
                    // 1. Find the relative APPLIACTION_ID by APPLIACTION_ID
                    // 2. Find the current setting value from sourceOverclockBasicControlCSProxy
                    // 3. Change the editable rule

                    // 1. Find the relative APPLIACTION_ID by APPLIACTION_ID
                    fExistedIndex = FindData.IndexOf(saveTunningConfigData.ApplicationId, ref sourceDatas2);
                    // Entries whose id is missing from the control list, or for which no relative
                    // ids are returned, keep their current state in the saved data.
                    if (fExistedIndex != -1 && FindData.GetApplicationId4RelativeByPrimaryKey(saveTunningConfigData.ApplicationId, sourceDatas2, ref fApplicationIds4Relatives))
                    {
                        if (fApplicationIds4Relatives.Count == 0)
                        {
                            continue;
                        }

                        // Only the first two relative ids are used as main and dependent. Any
                        // further ids matter only in the Auto branch, which loops over all of
                        // them.
                        fRelativeID1 = fApplicationIds4Relatives[0];
                        fRelativeID2 = 0;
                        if (fApplicationIds4Relatives.Count > 1)
                        {
                            fRelativeID2 = fApplicationIds4Relatives[1];
                        }

                        fIndex = sourceDatas2[fExistedIndex].CurrentIndex;
                        // An out-of-range selection leaves this entry untouched.
                        if (fIndex >= 0 && fIndex < sourceDatas2[fExistedIndex].Parameters.Count)
                        {
                            // 2. Find the current setting value from sourceOverclockBasicControlCSProxy
                            VoltageSwitchModeConverter.GetSwitchMode(sourceDatas2[fExistedIndex].Parameters[fIndex], out fVoltageSwitchMode);

                            // 3. Change the editable rule
                            switch (fVoltageSwitchMode)
                            {
                                // In Auto mode, every relative value already in the list is queued
                                // for removal and nothing is added, so the group keeps only its
                                // switchable mode entry.
                                case VoltageSwitchModes.Auto:
                                    // Delete all relative id
                                    for (int fCounter = 0; fCounter < fApplicationIds4Relatives.Count; fCounter++)
                                    {
                                        fExistID = FindData.IndexOf(fApplicationIds4Relatives[fCounter], ref destinationDatas);
                                        if (fExistID != -1)
                                        {
                                            fApplicationIds.Add(fApplicationIds4Relatives[fCounter]);
                                        }
                                    }
                                    break;
                                case VoltageSwitchModes.DynamicOffset:
                                    // Dynamic Offset mode needs the second relative. If it is
                                    // missing from the save list, it is created from the
                                    // DefaultValue in sourceDatas1, marked editable and typed
                                    // OC_Voltage. If sourceDatas1 lacks it too, nothing is added.
                                    // Example: relatives [101, 102] and a save list holding 200
                                    // and 101 but not 102. A 102 entry with its default is queued,
                                    // and because 101 is present, 200 is queued for removal.
                                    if (fRelativeID2 > 0)
                                    {
                                        // Find dependent offset data if exist
                                        fExistID = FindData.IndexOf(fRelativeID2, ref destinationDatas);
                                        // Add the dependent offset data if not exist
                                        if (fExistID == -1)
                                        {
                                            fIndex = FindData.IndexOf(fRelativeID2, ref sourceDatas1);
                                            if (fIndex >= 0)
                                            {
                                                SaveTunningConfigData fAddedData = new SaveTunningConfigData
                                                {
                                                    ApplicationId = fRelativeID2,
                                                    CurrentValue = sourceDatas1[fIndex].DefaultValue,
                                                    IsEditable = true,
                                                    Type = TuningConfigDataType.OC_Voltage
                                                };
                                                fNewDatas.Add(fAddedData);
                                            }
                                        }
                                    }

                                    // If the first relative is non-positive or absent from the
                                    // save list, work on this entry ends and the switchable entry
                                    // is kept.
                                    if (fRelativeID1 <= 0)
                                    {
                                        continue;
                                    }

                                    fExistID = FindData.IndexOf(fRelativeID1, ref destinationDatas);
                                    if (fExistID < 0)
                                    {
                                        continue;
                                    }

                                    fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                    break;
                                case VoltageSwitchModes.Static:
                                    // Static mode is the mirror image. The first relative is
                                    // created from its default when absent. The switchable entry
                                    // is queued for removal only if the second relative is already
                                    // in the save list.
                                    if (fRelativeID1 > 0)
                                    {
                                        // Find dependent offset data if exist
                                        fExistID = FindData.IndexOf(fRelativeID1, ref destinationDatas);
                                        // Add the dependent offset data if not exist
                                        if (fExistID == -1)
                                        {
                                            fIndex = FindData.IndexOf(fRelativeID1, ref sourceDatas1);
                                            if (fIndex >= 0)
                                            {
                                                SaveTunningConfigData fAddedData = new SaveTunningConfigData
                                                {
                                                    ApplicationId = fRelativeID1,
                                                    CurrentValue = sourceDatas1[fIndex].DefaultValue,
                                                    IsEditable = true,
                                                    Type = TuningConfigDataType.OC_Voltage
                                                };
                                                fNewDatas.Add(fAddedData);
                                            }
                                        }
                                    }

                                    if (fRelativeID2 <= 0)
                                    {
                                        continue;
                                    }

                                    fExistID = FindData.IndexOf(fRelativeID2, ref destinationDatas);
                                    if (fExistID < 0)
                                    {
                                        continue;
                                    }

                                    fApplicationIds.Add(saveTunningConfigData.ApplicationId);
                                    break;
                            }
                        }
                    }
                }
            }

            // =========================================================================
            // Add data if necessary
            for (int i = 0; i < fNewDatas.Count; i++)
            {
                // New entries are appended before deletions run, so the deletion lookups below
                // also search the newly added entries.
                destinationDatas.Add(fNewDatas[i]);
            }

            // =========================================================================
            // Delete data if necessary
            for (int i = 0; i < fApplicationIds.Count; i++)
            {
                // Each queued id removes only the first matching entry that IndexOf finds.
                fExistID = FindData.IndexOf(fApplicationIds[i], ref destinationDatas);
                if (fExistID >= 0)
                {
                    destinationDatas.RemoveAt(fExistID);
                }
            }

            // True once validation passed. It does not report how many entries were added or
            // removed.
            fIsSuccessful = true;
            return fIsSuccessful;
        }

        #endregion

        /// <summary>
        /// Change the editable rule for control config UI
        /// </summary>
        /// <param name="sourceVoltageModeText">Source voltage mode text</param>
        /// <param name="sourceMainApplicationID">Source main application id</param>
        /// <param name="sourceDepentApplicationID">Source depent application id</param>
        /// <param name="destinationControlConfigDatas">The destination control coonfig datas that target to change</param>
        /// <returns>Change successful : true , Change fail : false</returns>
        private static bool ChangeVCoreEditableRule(string sourceVoltageModeText, int sourceMainApplicationID, int sourceDepentApplicationID, ref ControlConfigDataCollection destinationControlConfigDatas)
        {
            // Sets the editable flags on the main and dependent entries for one mode. Whenever an
            // entry is locked, its CurrentIndex is also reset to its ActiveIndex. An id that is
            // not in the list is skipped on its own, and the method still returns true for the
            // mode.
            bool fIsSuccessful = false;
            int fMainApplicationIndex = 0;
            int fDepentApplicationIndex = 0;
            int fNoneSwitchApplicationIndex = 0;
            string fVoltageModeText = string.Empty;
            VoltageSwitchModes fVoltageSwitchMode = VoltageSwitchModes.Unknown;

            if (destinationControlConfigDatas == null)
            {
                return fIsSuccessful;
            }

            if (destinationControlConfigDatas.Count == 0)
            {
                return fIsSuccessful;
            }

            // Check it the configs is voltage type or not
            if (destinationControlConfigDatas[0].Type != TuningConfigDataType.OC_Voltage)
            {
                return fIsSuccessful;
            }

            if (string.IsNullOrEmpty(sourceVoltageModeText) || string.IsNullOrWhiteSpace(sourceVoltageModeText))
            {
                // Blank text is refused here, before GetSwitchMode would map it to Unknown.
                return fIsSuccessful;
            }

            fVoltageModeText = sourceVoltageModeText;
            fMainApplicationIndex = FindData.IndexOf(sourceMainApplicationID, ref destinationControlConfigDatas);
            fDepentApplicationIndex = FindData.IndexOf(sourceDepentApplicationID, ref destinationControlConfigDatas);
            // Looked up with the main id, so it refers to the same entry as fMainApplicationIndex,
            // and its branches set that entry again with the same values.
            fNoneSwitchApplicationIndex = FindData.IndexOf(sourceMainApplicationID, ref destinationControlConfigDatas);
            // GetSwitchMode matches Auto, Dynamic Offset and Static ignoring case, and maps any
            // other non-blank text to Static. Unrecognised text therefore unlocks the main entry.
            VoltageSwitchModeConverter.GetSwitchMode(fVoltageModeText, out fVoltageSwitchMode);
            switch (fVoltageSwitchMode)
            {
                // Auto mode locks both entries and resets each one's selection to its ActiveIndex.
                case VoltageSwitchModes.Auto:
                    fIsSuccessful = true;

                    if (fMainApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fMainApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fMainApplicationIndex].CurrentIndex = destinationControlConfigDatas[fMainApplicationIndex].ActiveIndex;
                    }

                    if (fDepentApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fDepentApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fDepentApplicationIndex].CurrentIndex = destinationControlConfigDatas[fDepentApplicationIndex].ActiveIndex;
                    }

                    if (fNoneSwitchApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fNoneSwitchApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fNoneSwitchApplicationIndex].CurrentIndex = destinationControlConfigDatas[fNoneSwitchApplicationIndex].ActiveIndex;
                    }
                    break;
                // Dynamic Offset mode locks and resets the main entry, and unlocks the dependent
                // entry without touching its selection.
                case VoltageSwitchModes.DynamicOffset:
                    fIsSuccessful = true;

                    if (fMainApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fMainApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fMainApplicationIndex].CurrentIndex = destinationControlConfigDatas[fMainApplicationIndex].ActiveIndex;
                    }

                    if (fDepentApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fDepentApplicationIndex].IsEditable = true;
                    }

                    if (fNoneSwitchApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fNoneSwitchApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fNoneSwitchApplicationIndex].CurrentIndex = destinationControlConfigDatas[fNoneSwitchApplicationIndex].ActiveIndex;
                    }
                    break;
                // Static mode is the reverse of Dynamic Offset. The main entry is unlocked with
                // its selection kept, and the dependent entry is locked and reset.
                case VoltageSwitchModes.Static:
                    fIsSuccessful = true;

                    if (fMainApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fMainApplicationIndex].IsEditable = true;
                    }

                    if (fDepentApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fDepentApplicationIndex].IsEditable = false;
                        destinationControlConfigDatas[fDepentApplicationIndex].CurrentIndex = destinationControlConfigDatas[fDepentApplicationIndex].ActiveIndex;
                    }

                    if (fNoneSwitchApplicationIndex >= 0)
                    {
                        destinationControlConfigDatas[fNoneSwitchApplicationIndex].IsEditable = true;
                    }
                    break;
                default:
                    fIsSuccessful = false;
                    break;
            }

            return fIsSuccessful;
        }

        /// <summary>
        /// Check the data is exist or not
        /// </summary>
        /// <param name="sourceDependentApplicationIDs">Source dependent application ids</param>
        /// <param name="sourceSaveTunningConfigDatas">Source save tunning config datas</param>
        /// <param name="destinationExistTable">Destination exist table</param>
        /// <returns>Find the target data is exist or not</returns>
        private static bool CheckApplicationExist(List<int> sourceDependentApplicationIDs, List<SaveTunningConfigData> sourceSaveTunningConfigDatas, ref List<int> destinationExistTable)
        {
            // Fills destinationExistTable with the dependent ids found in the save list, in input
            // order, and returns true if at least one is found. The table is cleared first, so ids
            // from an earlier call with the same list do not remain. A null table returns false.
            // Empty inputs return false with the table emptied. Example: ids [101, 102] with only
            // 102 saved give table [102] and true.
            bool fIsExist = false;

            if (destinationExistTable == null)
            {
                return fIsExist;
            }

            if (destinationExistTable.Count > 0)
            {
                destinationExistTable.Clear();
            }

            if (sourceDependentApplicationIDs.Count == 0)
            {
                return fIsExist;
            }

            if (sourceSaveTunningConfigDatas.Count == 0)
            {
                return fIsExist;
            }

            for (int fCounter = 0; fCounter < sourceDependentApplicationIDs.Count; fCounter++)
            {
                if (FindData.IndexOf(sourceDependentApplicationIDs[fCounter], ref sourceSaveTunningConfigDatas) != -1)
                {
                    destinationExistTable.Add(sourceDependentApplicationIDs[fCounter]);
                }
            }

            fIsExist = destinationExistTable.Count > 0;
            return fIsExist;
        }

        /// <summary>
        /// Retrieve the application id by the title keyword
        /// </summary>
        /// <param name="sourceTitleKeyword">Source title keyword that "Voltage"</param>
        /// <param name="sourceDependentApplicationIDs">Source dependent application ids</param>
        /// <param name="sourceControlConfigDatas">Source control config datas</param>
        /// <param name="destinationApplicationID">Destination application id</param>
        /// <returns>True or False</returns>
        private static bool RetrieveApplicationByTitleKeyword(string sourceTitleKeyword, List<int> sourceDependentApplicationIDs, ControlConfigDataCollection sourceControlConfigDatas, out int destinationApplicationID)
        {
            // Returns the first dependent id whose control entry title contains the keyword. Ids
            // of -1, ids not in the list and entries with blank titles are skipped. Example:
            // keyword TXT_KEYWORD_OFFSET with titles "Core Voltage" then "Core Offset" picks the
            // second id.
            bool fIsExistApplicationID = false;
            int fApplicationID = 0;
            int fDataIndex = 0;
            string fControlConfigDataTitle = string.Empty;

            // The out value is set to 0 first, so every early return leaves it defined and reports
            // false.
            destinationApplicationID = 0;
            if (string.IsNullOrEmpty(sourceTitleKeyword) || string.IsNullOrWhiteSpace(sourceTitleKeyword))
            {
                return fIsExistApplicationID;
            }

            if (sourceDependentApplicationIDs.Count == 0)
            {
                return fIsExistApplicationID;
            }

            if (sourceControlConfigDatas.Count == 0)
            {
                return fIsExistApplicationID;
            }

            for (int i = 0; i < sourceDependentApplicationIDs.Count; i++)
            {
                fApplicationID = sourceDependentApplicationIDs[i];
                if (fApplicationID == -1)
                {
                    continue;
                }

                fDataIndex = FindData.IndexOf(fApplicationID, ref sourceControlConfigDatas);
                if (fDataIndex == -1)
                {
                    continue;
                }

                fControlConfigDataTitle = sourceControlConfigDatas[fDataIndex].Title;
                if (string.IsNullOrEmpty(fControlConfigDataTitle) || string.IsNullOrWhiteSpace(fControlConfigDataTitle))
                {
                    continue;
                }

                // This is a substring test that ignores case under the invariant culture, so
                // "offset" also matches a title such as "Dynamic Offset Voltage".
                if (fControlConfigDataTitle.IndexOf(sourceTitleKeyword, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    destinationApplicationID = fApplicationID;
                    break;
                }
            }

            // Success means a positive id, so a match on id 0 or on a negative id other than -1
            // still returns false.
            fIsExistApplicationID = destinationApplicationID > 0;
            return fIsExistApplicationID;
        }
    }
}
