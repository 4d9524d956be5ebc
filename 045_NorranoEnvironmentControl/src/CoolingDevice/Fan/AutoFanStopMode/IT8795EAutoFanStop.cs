/*
 * Reads and writes zero-RPM fan stop settings through one or two H2RAM fan-stop managers: per-fan
 * enable flags, control modes, minimum values, debounce values and temperature input selections,
 * plus a monitor polling time. A read pulls the raw per-fan lists from the managers and passes
 * them, with the fan and external temperature placement tables, to AutoFanStopConfigConverter,
 * which builds AutoFanStopConfig objects. A write first reads the current raw lists and lets the
 * converter merge the new configs into them and report which lists changed. If nothing changed it
 * stops. Otherwise it writes either straight to the main manager or, when CheckAnyChipModelExist
 * returns true for IT8795E or IT8792, split between both managers. The split uses
 * AutoFanStopValueArrangeInfo, which counts fan placements per chip model and picks a split type,
 * and AutoFanStopValueContainer, which cuts one list into a front segment and a back segment.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// AutoFanStop value arrangement info.
    /// </summary>
    internal class AutoFanStopValueArrangeInfo : System.IEquatable<AutoFanStopValueArrangeInfo>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AutoFanStopValueArrangeInfo()
        {
            // Starts with an empty but non-null table, so ParseChipModelCount can fill ChipCount
            // in place. Count stays 0 and ArrangeType stays None until Refresh runs.
            m_chipCountTable = new Dictionary<LowPinCount.ITE.ChipModels, int>();
            ArrangeType = AutoFanStopValueArrangeTypes.None;
            m_fanControlCount = 0;
        }

        /// <summary>
        /// Parse chip model information from fan control placement infomration table.
        /// </summary>
        /// <param name="fanControlTable">
        /// The instance of LowPinCount.ITE.Data.Fan.FanControlPlacement list.
        /// </param>
        /// <param name="pChipModelCount">
        /// Returned count of each existed chip model.
        /// If not parse chip model count successfully,
        /// the count table will be cleared automatically.
        /// </param>
        public static void ParseChipModelCount(List<LowPinCount.ITE.Data.Fan.FanControlPlacement> fanControlTable,
                                               ref Dictionary<LowPinCount.ITE.ChipModels, int> pChipModelCount)
        {
            // Groups the placements by chip model into a temporary dictionary, then copies its
            // entries into the caller's dictionary.
            Dictionary<LowPinCount.ITE.ChipModels, int> chipModelCountTable = null;

            // A null table is left null and nothing is returned through it; the method never
            // creates a dictionary for the caller.
            if (pChipModelCount == null)
            {
                return;
            }

            // Reset return data
            if (pChipModelCount.Count > 0)
            {
                // Clearing before the input is checked means a null or empty placement list leaves
                // the caller's table empty rather than holding earlier counts.
                pChipModelCount.Clear();
            }

            if ((fanControlTable == null) ||
                (fanControlTable.Count == 0))
            {
                return;
            }

            // Each key is a chip model and each value is the number of placements on that model;
            // for example nine placements on one model and two on another give two entries, 9 and
            // 2.
            chipModelCountTable =
                fanControlTable.GroupBy(fcp => fcp.ChipModel).ToDictionary(group => group.Key,
                                                                           group => group.Count());
            if (chipModelCountTable.Count == 0)
            {
                return;
            }

            // Entries are added to the caller's existing instance rather than replacing it. The
            // container constructor relies on this, because it passes the very dictionary that
            // ArrangeInfo.ChipCount holds.
            foreach (var currentChipModelCount in chipModelCountTable)
            {
                pChipModelCount.Add(currentChipModelCount.Key, currentChipModelCount.Value);
            }
        }

        // ============
        // Properties
        // ============
        public Dictionary<LowPinCount.ITE.ChipModels, int> ChipCount
        {
            get
            {
                // The setter can install null or a table shared with other code. Refresh and
                // Exists treat null like an empty table, but Clone does not check for null.
                return m_chipCountTable;
            }
            set
            {
                m_chipCountTable = value;
            }
        }
        public int Count
        {
            get
            {
                // Count is only changed by Refresh, which sets it to the sum of the per-model
                // counts.
                return m_fanControlCount;
            }
            private set
            {
                m_fanControlCount = value;
            }
        }
        public AutoFanStopValueArrangeTypes ArrangeType
        {
            // Set by Refresh from the number of chip models, or directly by the
            // AutoFanStopValueContainer(int) constructor. AutoFanStopValueContainer.Arrange reads
            // it to choose the split point.
            get;
            set;
        }

        // ==========
        // Methods
        // ==========
        /// <summary>
        /// Recalculate all custom properties, which value always depends on other normal property's value.
        /// </summary>
        public void Refresh()
        {
            // Sums the per-model counts into Count, then picks the split type from the number of
            // distinct chip models rather than from the total.
            int totalCount = 0;
            AutoFanStopValueArrangeTypes arrangeType = AutoFanStopValueArrangeTypes.None;

            // With no table or no entries the type falls back to None and Count keeps whatever
            // value it had.
            if ((ChipCount == null) ||
                (ChipCount.Count == 0))
            {
                ArrangeType = AutoFanStopValueArrangeTypes.None;
                return;
            }

            foreach (var chipModelCount in ChipCount)
            {
                // Adds up the placements per model; for the table {9, 2} the total is 11.
                totalCount += chipModelCount.Value;
            }

            if (Count != totalCount)
            {
                Count = totalCount;
            }

            // Two or more distinct models give Front9Back2, so 9 and 2 placements become Count 11
            // with a 9/2 split. A single model, even with 11 placements, leaves None, and Arrange
            // then keeps every value in the first segment.
            if (ChipCount.Count >= 2)
            {
                // Dual chip case.
                arrangeType = AutoFanStopValueArrangeTypes.Front9Back2;
            }

            ArrangeType = arrangeType;
        }
        /// <summary>
        /// Return a new AutoFanStopValueArrangeInfo instance, with same data (deeply copied).
        /// </summary>
        /// <returns>
        /// Instance of object for sake of cloneing object.
        /// </returns>
        public virtual object Clone()
        {
            // The copy gets its own dictionary, and entries are copied one by one, so later
            // changes to either table do not show up in the other. Only ArrangeType and the table
            // are copied.
            AutoFanStopValueArrangeInfo copyTarget = new AutoFanStopValueArrangeInfo();

            copyTarget.ArrangeType = ArrangeType;
            foreach (var currentChipModelCount in ChipCount)
            {
                copyTarget.ChipCount.Add(currentChipModelCount.Key, currentChipModelCount.Value);
            }
            return copyTarget;
        }

        /// <summary>
        /// Check whether the specified chip mode has be detected.
        /// </summary>
        /// <param name="chipModel">
        /// Target chip model.
        /// </param>
        /// <returns>
        /// True means detected.
        /// False means not detected.
        /// </returns>
        public bool Exists(LowPinCount.ITE.ChipModels chipModel)
        {
            // Returns false for a null or empty table; otherwise it is a key lookup on the chip
            // model.
            bool detected = false;

            if ((ChipCount == null) ||
                (ChipCount.Count == 0))
            {
                return detected;
            }

            detected = ChipCount.ContainsKey(chipModel);
            return detected;
        }

        // ============================
        // IEquatable member functions
        // ============================
        public bool Equals(AutoFanStopValueArrangeInfo other)
        {
            // Two instances count as equal when Count and ArrangeType match; the per-model tables
            // are not compared, so different model mixes with the same total are equal.
            bool equal = false;

            if (Count != other.Count)
            {
                return equal;
            }

            if (ArrangeType != other.ArrangeType)
            {
                return equal;
            }

            equal = true;
            return equal;
        }

        // =============
        // Private
        // =============
        private AutoFanStopValueArrangeTypes To(int newCount)
        {
            // Maps a total count to a split type: 11 gives Front9Back2, while 10, 8, 9 and any
            // other value keep the Front8Back2 default.
            AutoFanStopValueArrangeTypes arrangeType = AutoFanStopValueArrangeTypes.Front8Back2;

            switch (newCount)
            {
                case 10:
                    arrangeType = AutoFanStopValueArrangeTypes.Front8Back2;
                    break;

                case 11:
                    arrangeType = AutoFanStopValueArrangeTypes.Front9Back2;
                    break;

                case 8:
                case 9:
                default:
                    break;
            }

            return arrangeType;
        }

        // =======
        // Fields
        // =======
        private Dictionary<LowPinCount.ITE.ChipModels, int> m_chipCountTable;
        /// <summary>
        /// Total number of fan control placements over all chip models, kept in step with the table
        /// by Refresh.
        /// </summary>
        private int m_fanControlCount;
    }

    /// <summary>
    /// AutoFanStop value container.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class AutoFanStopValueContainer<T> : System.IEquatable<AutoFanStopValueContainer<T>>
    {
        public AutoFanStopValueContainer()
        {
            // ArrangeType stays None here, so Arrange on a container built this way puts the whole
            // list into Segment1.
            ArrangeInfo = new AutoFanStopValueArrangeInfo();
            Segment1 = new List<T>();
            Segment2 = new List<T>();
        }
        public AutoFanStopValueContainer(int itemCount)
        {
            ArrangeInfo = new AutoFanStopValueArrangeInfo();
            // Front9Back2 is chosen from the item count alone, without looking at chip models.
            // With 11 items Arrange gives 9 and 2; with 8 items all 8 go to Segment1 and Segment2
            // stays empty. Counts below 8 keep None.
            if (itemCount >= 8)
            {
                ArrangeInfo.ArrangeType = AutoFanStopValueArrangeTypes.Front9Back2;
            }
            Segment1 = new List<T>();
            Segment2 = new List<T>();
        }
        public AutoFanStopValueContainer(List<LowPinCount.ITE.Data.Fan.FanControlPlacement> fanArrangeTable)
        {
            Dictionary<LowPinCount.ITE.ChipModels, int> ChipModelCount = null;

            ArrangeInfo = new AutoFanStopValueArrangeInfo();
            // ChipModelCount refers to the same dictionary as ArrangeInfo.ChipCount, so the parse
            // below fills the arrangement table in place. ArrangeType is not derived here; callers
            // must call ArrangeInfo.Refresh before Arrange, as CreateAutoFanStopValueContainer
            // does.
            ChipModelCount = ArrangeInfo.ChipCount;
            AutoFanStopValueArrangeInfo.ParseChipModelCount(fanArrangeTable, ref ChipModelCount);

            Segment1 = new List<T>();
            Segment2 = new List<T>();
        }

        // ============
        // Properties
        // ============
        public AutoFanStopValueArrangeInfo ArrangeInfo
        {
            get;
            set;
        }
        public List<T> Segment1
        {
            get;
            set;
        }
        public List<T> Segment2
        {
            get;
            set;
        }

        // ==========
        // Methods
        // ==========
        public void Arrange(List<T> newTable)
        {
            int targetSegment1Count = 0;
            AutoFanStopValueArrangeTypes arrangeType = AutoFanStopValueArrangeTypes.None;

            // The split type sets how many leading values go to Segment1: 8, 9, or the whole list
            // for None or any other type. For example 11 values with Front8Back2 split 8 and 3,
            // and with Front9Back2 split 9 and 2.
            arrangeType = ArrangeInfo.ArrangeType;
            switch (arrangeType)
            {
                case AutoFanStopValueArrangeTypes.Front8Back2:
                    targetSegment1Count = 8;
                    break;

                case AutoFanStopValueArrangeTypes.Front9Back2:
                    targetSegment1Count = 9;
                    break;

                case AutoFanStopValueArrangeTypes.None:
                default:
                    targetSegment1Count = newTable.Count;
                    break;
            }
            // For None the maximum equals the list length, so every value lands in Segment1 and
            // Segment2 ends up empty.
            ArrangeSegment(targetSegment1Count, newTable);
        }

        public virtual object Clone()
        {
            // Builds a new container whose ArrangeInfo is cloned and whose segment lists are new
            // lists holding the same elements.
            AutoFanStopValueContainer<T> copyTarget = new AutoFanStopValueContainer<T>();

            // The cloned ArrangeInfo keeps ArrangeType, so calling Arrange on the copy splits at
            // the same index. SetupTemperatureConfigs relies on this to keep its three lists lined
            // up.
            copyTarget.ArrangeInfo = (AutoFanStopValueArrangeInfo)(ArrangeInfo.Clone());
            foreach (var currentData in Segment1)
            {
                // Elements are copied one by one; for a reference-type T both containers hold the
                // same element objects.
                copyTarget.Segment1.Add(currentData);
            }

            foreach (var currentData in Segment2)
            {
                copyTarget.Segment2.Add(currentData);
            }
            return copyTarget;
        }

        // ============================
        // IEquatable member functions
        // ============================
        public bool Equals(AutoFanStopValueContainer<T> other)
        {
            // List<T> does not override Equals, so these are reference comparisons: two containers
            // are equal only when they share the same Segment1 and Segment2 list instances.
            // ArrangeInfo is not compared.
            bool isSegment1Equal = Segment1.Equals(other.Segment1);
            bool isSegment2Equal = Segment2.Equals(other.Segment2);
            bool isEqual = isSegment1Equal && isSegment2Equal;

            return isEqual;
        }

        // =============
        // Private
        // =============
        private void ArrangeSegment(int sourceSegmentMaximumCount, List<T> newTable)
        {
            // Refills both segments from newTable. The first sourceSegmentMaximumCount items go to
            // Segment1 and the rest to Segment2, keeping their original order.
            int totalTableCount = 0;
            int segmentFirstCount = 0;

            // Reset container
            if (Segment1.Count > 0)
            {
                // Clearing first makes repeated Arrange calls replace the segments instead of
                // adding to them.
                Segment1.Clear();
            }

            if (Segment2.Count > 0)
            {
                Segment2.Clear();
            }

            // An empty table or a zero split point leaves both segments empty.
            if (newTable.Count == 0)
            {
                return;
            }

            if (sourceSegmentMaximumCount == 0)
            {
                return;
            }

            totalTableCount = newTable.Count;
            segmentFirstCount = sourceSegmentMaximumCount;
            // Example: 11 items with a split point of 9 put indexes 0 to 8 into Segment1 and 9 to
            // 10 into Segment2. With 7 items and the same split point, all 7 go to Segment1.
            for (int currentFanControlIndex = 0; currentFanControlIndex < totalTableCount; currentFanControlIndex++)
            {
                if (currentFanControlIndex < segmentFirstCount)
                {
                    Segment1.Add(newTable[currentFanControlIndex]);
                }
                else
                {
                    Segment2.Add(newTable[currentFanControlIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Represent ITE IT8795 AutoFanStop implmenetation.
    /// </summary>
    internal class IT86xxAutoFanStopV0100Base : AutoFanStopBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IT86xxAutoFanStopV0100Base()
        {
            // Both managers start null. Every method here that uses them checks for null first and
            // returns false, or skips that manager, when one is missing.
            m_lowTemperatureTriggerManager = null;
            m_lowTemperatureTriggerIT57xxManager = null;
        }

        /// <summary>
        /// Read AutoFanStop related configs from the existed handler in WMI-ACPI BIOS.
        /// </summary>
        /// <param name="pCurrentZeroRPMFanModeFanStopConfigs">
        /// The returned collection of Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig.
        /// Each instance in this collection stands for the ZeroRPMFanMode configuration on AutoFanStop functionality.
        /// If there's no any FAN avaiable or the FAN placement information table is empty,
        /// or not parse configuratiosn from WMI-ACPI BIOS successfully,
        /// then the collection will be cleared and return it.
        /// <para>Please refer to the property value of SupportedFanControlListAttribute of LowPinCount.ITE.Data.Fan.CoordinateSystem.FanNum if need the sorting rule.</para>
        /// </param>
        /// <returns>
        /// True means read action succeded.
        /// False means read action failed.
        /// </returns>
        public override bool Read(ref List<Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
        {
            // Clears the output list, checks support and the placement table, reads the raw
            // per-fan lists, and converts them into configs. The first failing step decides the
            // result.
            bool isRead = false;
            List<bool> biosFanControlStopEnables = null;
            List<int> biosFanControlModes = null;
            List<int> biosFanControlMinimumValues = null;
            List<int> biosFanControlDebounceValues = null;
            List<int> biosFanControlTemperatureInputSelection = null;

            // Without a list there is nowhere to return configs, so the read fails.
            if (pCurrentZeroRPMFanModeFanStopConfigs == null)
            {
                return isRead;
            }

            if (pCurrentZeroRPMFanModeFanStopConfigs.Count > 0)
            {
                // Clearing before the remaining checks means every failure path below returns an
                // empty list.
                pCurrentZeroRPMFanModeFanStopConfigs.Clear();
            }

            if (IsSupported == false)
            {
                return isRead;
            }

            if ((m_fanControlPlacements == null) ||
                (m_fanControlPlacements.Count == 0))
            {
                return isRead;
            }

            biosFanControlStopEnables = new List<bool>();
            biosFanControlModes = new List<int>();
            biosFanControlMinimumValues = new List<int>();
            biosFanControlDebounceValues = new List<int>();
            biosFanControlTemperatureInputSelection = new List<int>();
            // The five lists come back ordered by fan control index, and on IT8795E/IT8792 systems
            // the second manager's values are appended after the main manager's.
            isRead = RetrieveH2RamConfigs(ref biosFanControlStopEnables,
                                          ref biosFanControlModes,
                                          ref biosFanControlMinimumValues,
                                          ref biosFanControlDebounceValues,
                                          ref biosFanControlTemperatureInputSelection);
            if (isRead == false)
            {
                return isRead;
            }

            // The converter pairs the raw values with the fan placements and the external
            // temperature input table to build the configs; its result is the method's result.
            isRead = AutoFanStopConfigConverter.To(m_fanControlPlacements,
                                                   m_temperatureInputPlacements4External,
                                                   biosFanControlStopEnables,
                                                   biosFanControlModes,
                                                   biosFanControlMinimumValues,
                                                   biosFanControlDebounceValues,
                                                   biosFanControlTemperatureInputSelection,
                                                   ref pCurrentZeroRPMFanModeFanStopConfigs);

            return isRead;
        }
        /// <summary>
        /// Write AutoFanStop related configs to the existed handler in WMI-ACPI BIOS.
        /// </summary>
        /// <param name="newZeroRPMFanModeFanStopConfigs">
        /// The collection of Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig.
        /// Each instance in this collection stands for the ZeroRPMFanMode configuration on AutoFanStop functionality.
        /// An instance which is null value will be replaced by a default object except its Enabled is true.
        /// If the count of collection is 0 or the FAN placement information table is empty,
        /// or the collection is null pointer, 
        /// or not parse configuratiosn from WMI-ACPI BIOS successfully,
        /// or the count of collection is not equal to the count of this.m_fanControlPlacements (if it's not null),
        /// then return false.
        /// <para>Please refer to the property value of SupportedFanControlListAttribute of LowPinCount.ITE.Data.Fan.CoordinateSystem.FanNum if need the sorting rule.</para>
        /// </param>
        /// <returns>
        /// True means setup action succeded.
        /// False means setup action failed.
        /// </returns>
        public override bool Write(List<Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            // Validates the input, reads the current raw values, merges the new configs into them,
            // and writes only the lists the converter reports as changed. Enable flags are always
            // written before temperature settings.
            bool isWrite = false;
            List<bool> currentEnableFlagTable = null;
            List<int> currentBiosControlModes = null;
            List<int> currentMinimumValues = null;
            List<int> currentDebounceValues = null;
            List<int> currentTemperatureInput = null;
            bool isEnableChanged = false;
            bool isBiosControlModeChanged = false;
            bool isMinimumValueChanged = false;
            bool isDebounceValueChanged = false;
            bool isTemperatureInputChanged = false;

            if ((newZeroRPMFanModeFanStopConfigs == null) ||
                (newZeroRPMFanModeFanStopConfigs.Count == 0))
            {
                return isWrite;
            }

            if (IsSupported == false)
            {
                return isWrite;
            }

            if ((m_lowTemperatureTriggerManager == null) ||
                (m_lowTemperatureTriggerManager.IsSupported == false))
            {
                return isWrite;
            }

            if ((m_fanControlPlacements == null) ||
                (m_fanControlPlacements.Count == 0))
            {
                return isWrite;
            }

            // Retrieve old AutoFanStop configs
            currentEnableFlagTable = new List<bool>();
            // Current values are read first so the converter has a complete baseline to merge the
            // new configs into and can compare each list against it.
            currentBiosControlModes = new List<int>();
            currentMinimumValues = new List<int>();
            currentDebounceValues = new List<int>();
            currentTemperatureInput = new List<int>();
            isWrite = RetrieveH2RamConfigs(ref currentEnableFlagTable,
                                           ref currentBiosControlModes,
                                           ref currentMinimumValues,
                                           ref currentDebounceValues,
                                           ref currentTemperatureInput);
            // A failed read stops the write before anything reaches the hardware.
            if (isWrite == false)
            {
                return isWrite;
            }

            // Combine the enable flag and temperature configs
            isWrite = AutoFanStopConfigConverter.To(m_fanControlPlacements,
                                                    m_temperatureInputPlacements4External,
                                                    newZeroRPMFanModeFanStopConfigs,
                                                    ref currentEnableFlagTable,
                                                    ref currentBiosControlModes,
                                                    ref currentMinimumValues,
                                                    ref currentDebounceValues,
                                                    ref currentTemperatureInput,
                                                    out isEnableChanged,
                                                    out isBiosControlModeChanged,
                                                    out isMinimumValueChanged,
                                                    out isDebounceValueChanged,
                                                    out isTemperatureInputChanged);
            // Once the converter succeeds, the five lists hold the merged values and the five
            // flags show which lists differ from what was read.
            if (isWrite == false)
            {
                return isWrite;
            }

            // When none of these lists changed, the write counts as a success without touching the
            // hardware. The control-mode flag is not part of this check, and neither write path
            // below takes control modes.
            if ((isEnableChanged == false) && 
                (isMinimumValueChanged == false) &&
                (isDebounceValueChanged == false) &&
                (isTemperatureInputChanged == false))
            {
                isWrite = true;
                return isWrite;
            }

            // On this path the merged lists are split between the main manager and the IT57xx
            // manager. On the other path each whole list goes to the main manager.
            if (CheckAnyChipModelExist(LowPinCount.ITE.ChipModels.IT8795E |
                                       LowPinCount.ITE.ChipModels.IT8792) == true)
            {
                // For IT8795E/IT8792E

                if (isEnableChanged == true)
                {
                    // If writing the enable flags fails, the temperature settings are not written.
                    isWrite = SetupEnableFlags(currentEnableFlagTable);
                    if (isWrite == false)
                    {
                        return isWrite;
                    }
                }

                if ((isMinimumValueChanged == true) ||
                    (isDebounceValueChanged == true) ||
                    (isTemperatureInputChanged == true))
                {
                    // The temperature write result becomes the method's result, since the enable
                    // flags either succeeded or were not needed.
                    isWrite = SetupTemperatureConfigs(currentMinimumValues,
                                                      currentDebounceValues,
                                                      currentTemperatureInput);
                }
            }
            else
            {
                // For IT8628E, IT8688E

                // Update enable flags.
                if (isEnableChanged == true)
                {
                    // Same order as above: flags first, and a failed flag write skips the
                    // temperature write.
                    isWrite = m_lowTemperatureTriggerManager.WriteEnableFlags(currentEnableFlagTable);
                    if (isWrite == false)
                    {
                        return isWrite;
                    }
                }

                if ((isMinimumValueChanged == true) ||
                   (isDebounceValueChanged == true) ||
                   (isTemperatureInputChanged == true))
                {
                    // All three temperature lists go to the main manager in a single call and keep
                    // their full length.
                    isWrite = m_lowTemperatureTriggerManager.WriteTemperatureConfigs(currentMinimumValues,
                                                                                     currentDebounceValues,
                                                                                     currentTemperatureInput);
                }
            }

            return isWrite;
        }

        /// <summary>
        /// Read polling time configuration from the existed handler in WMI-ACPI BIOS.
        /// </summary>
        /// <param name="pCurrentPollingTime">
        /// Returned polling time configuration.
        /// </param>
        /// <returns>
        /// True means read action succeded.
        /// False means read action failed.
        /// </returns>
        public override bool ReadPollingTime(out int pCurrentPollingTime)
        {
            // The output is set to 0 first, so every failure path returns 0 along with false.
            bool isRead = false;

            pCurrentPollingTime = 0;

            if (IsSupported == false)
            {
                return isRead;
            }

            if ((m_lowTemperatureTriggerManager == null) ||
                (m_lowTemperatureTriggerManager.IsSupported == false))
            {
                return isRead;
            }

            // The temperature input placement table must be non-empty even though it is not passed
            // to the manager.
            if ((m_temperatureInputPlacements == null) ||
                (m_temperatureInputPlacements.Count == 0))
            {
                return isRead;
            }

            // The result and the value both come directly from the main manager.
            isRead = m_lowTemperatureTriggerManager.ReadMonitorPollingTime(out pCurrentPollingTime);
            return isRead;
        }
        /// <summary>
        /// Write polling time configuration to the existed handler in WMI-ACPI BIOS.
        /// </summary>
        /// <param name="newPollingTime">
        /// New polling time configuration.
        /// <para>Unit: secs.</para>
        /// </param>
        /// <returns>
        /// True means write action succeded.
        /// False means write action failed.
        /// </returns>
        public override bool WritePollingTime(int newPollingTime)
        {
            // Reads the current polling time, clamps the request to the range 2 to 10, and writes
            // only when the clamped value differs from the current one.
            bool isWrite = false;
            int bkPollingTime = 0;
            int newValidPollingTime = 0;
            bool isChanged = false;

            if (IsSupported == false)
            {
                return isWrite;
            }

            if ((m_lowTemperatureTriggerManager == null) ||
                (m_lowTemperatureTriggerManager.IsSupported == false))
            {
                return isWrite;
            }

            if ((m_temperatureInputPlacements == null) ||
                (m_temperatureInputPlacements.Count == 0))
            {
                return isWrite;
            }

            // The current value is needed for the comparison below; a failed read stops the write.
            isWrite = m_lowTemperatureTriggerManager.ReadMonitorPollingTime(out bkPollingTime);
            if (isWrite == false)
            {
                return isWrite;
            }

            // Check new configuration.
            if (newPollingTime < 2)
            {
                // Values below 2 are raised to 2 and values above 10 are lowered to 10, so a
                // request of 1 becomes 2, 15 becomes 10, and 5 is kept.
                newValidPollingTime = 2;
            }
            else if (newPollingTime > 10)
            {
                newValidPollingTime = 10;
            }
            else
            {
                newValidPollingTime = newPollingTime;
            }
            // Example: with 10 already set, a request of 25 clamps to 10, which equals the current
            // value, so the method returns true without writing.
            isChanged = (bkPollingTime != newValidPollingTime);
            if (isChanged == false)
            {
                isWrite = true;
                return isWrite;
            }

            if (isChanged == true)
            {
                // Writes the clamped value and returns the manager's result.
                isWrite = m_lowTemperatureTriggerManager.WriteMonitorPollingTime(newValidPollingTime);
                return isWrite;
            }

            return isWrite;
        }

        // ==============
        // Protected
        // ==============
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput()
        {
            // Makes sure the external temperature input table exists and is empty before it is
            // filled, so an earlier call leaves no stale entries.
            if (m_temperatureInputPlacements4External == null)
            {
                m_temperatureInputPlacements4External = new List<LowPinCount.ITE.Data.TemperatureInputs.TemperatureInputPlacement>();
            }

            if (m_temperatureInputPlacements4External.Count > 0)
            {
                m_temperatureInputPlacements4External.Clear();
            }

            // Without a supported main manager the table stays empty, and the converter then
            // receives an empty external table in Read and Write.
            if ((m_lowTemperatureTriggerManager == null) ||
                (m_lowTemperatureTriggerManager.IsSupported == false))
            {
                return;
            }

            // The table is filled according to the major and minor parts of the main manager's
            // content version.
            TemperatureInNameGenerator.ToTitle(m_lowTemperatureTriggerManager.ContentVersion.Major,
                                               m_lowTemperatureTriggerManager.ContentVersion.Minor,
                                               ref m_temperatureInputPlacements4External);
        }

        /// <summary>
        /// Produces the five per-fan lists in fan control order. On IT8795E/IT8792 systems the main
        /// manager's values come first and the IT57xx manager's values follow; on other systems
        /// only the main manager is read.
        /// </summary>
        protected virtual bool RetrieveH2RamConfigs(ref List<bool> pCurrentEnableFlagList,
                                                    ref List<int> pCurrentBiosFanControlModeList,
                                                    ref List<int> pCurrentMinimumValueList,
                                                    ref List<int> pCurrentDebounceValueList,
                                                    ref List<int> pCurrentTemperatureInputSelectionList)
        {
            bool isRead = false;
            List<bool> H2RamUpperPartResult = null;
            List<int> H2RamUpperBiosControlModes = null;
            List<int> H2RamUpperMinimumValues = null;
            List<int> H2RamUpperDebounceValues = null;
            List<int> H2RamUpperTemperatureInput = null;
            int lowerIndexFillStart = 0;

            // The lists are checked and cleared one at a time, so a null list further down causes
            // a false result after the earlier lists have already been cleared.
            if (pCurrentEnableFlagList == null)
            {
                return isRead;
            }

            if (pCurrentEnableFlagList.Count > 0)
            {
                pCurrentEnableFlagList.Clear();
            }

            if (pCurrentBiosFanControlModeList == null)
            {
                return isRead;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentMinimumValueList == null)
            {
                return isRead;
            }

            if (pCurrentMinimumValueList.Count > 0)
            {
                pCurrentMinimumValueList.Clear();
            }

            if (pCurrentDebounceValueList == null)
            {
                return isRead;
            }

            if (pCurrentDebounceValueList.Count > 0)
            {
                pCurrentDebounceValueList.Clear();
            }

            if (pCurrentTemperatureInputSelectionList == null)
            {
                return isRead;
            }

            if (pCurrentTemperatureInputSelectionList.Count > 0)
            {
                pCurrentTemperatureInputSelectionList.Clear();
            }

            // Both branches need the main manager, so a missing one fails the whole read.
            if ((m_lowTemperatureTriggerManager == null))
            {
                return isRead;
            }

            if (CheckAnyChipModelExist(LowPinCount.ITE.ChipModels.IT8795E |
                                       LowPinCount.ITE.ChipModels.IT8792) == true)
            {
                // For IT8795E/IT8792E

                isRead = RetrieveH2RamConfigs4IT879x(ref pCurrentEnableFlagList,
                                                     ref pCurrentBiosFanControlModeList,
                                                     ref pCurrentMinimumValueList,
                                                     ref pCurrentDebounceValueList,
                                                     ref pCurrentTemperatureInputSelectionList);
                // If the main read fails, the IT57xx manager is not read.
                if (isRead == false)
                {
                    return isRead;
                }

                // Separate lists are used because the IT570x retriever clears whatever lists it
                // receives, which would wipe the main manager's values already in the output
                // lists.
                H2RamUpperPartResult = new List<bool>();
                H2RamUpperBiosControlModes = new List<int>();
                H2RamUpperMinimumValues = new List<int>();
                H2RamUpperDebounceValues = new List<int>();
                H2RamUpperTemperatureInput = new List<int>();
                isRead = RetrieveH2RamConfigs4IT570x(ref H2RamUpperPartResult,
                                                     ref H2RamUpperBiosControlModes,
                                                     ref H2RamUpperMinimumValues,
                                                     ref H2RamUpperDebounceValues,
                                                     ref H2RamUpperTemperatureInput);
                if (isRead == false)
                {
                    return isRead;
                }
                // The IT57xx values are appended after the main values, one index at a time. For
                // example 9 main flags followed by 2 more give 11 entries; these are the same
                // positions that a Front9Back2 split cuts apart again on write.
                lowerIndexFillStart = H2RamUpperPartResult.Count;
                for (int currentFanControlIndex = 0; currentFanControlIndex < lowerIndexFillStart; currentFanControlIndex++)
                {
                    pCurrentEnableFlagList.Add(H2RamUpperPartResult[currentFanControlIndex]);
                    // Neither retriever here adds to a control-mode list, so this guard keeps the
                    // loop from indexing an empty list.
                    if ((H2RamUpperBiosControlModes.Count > 0) &&
                        (currentFanControlIndex < H2RamUpperBiosControlModes.Count))
                    {
                        pCurrentBiosFanControlModeList.Add(H2RamUpperBiosControlModes[currentFanControlIndex]);
                    }
                    // These lists are read at the enable-flag index, so each must hold at least as
                    // many entries as the IT57xx enable-flag list.
                    pCurrentMinimumValueList.Add(H2RamUpperMinimumValues[currentFanControlIndex]);
                    pCurrentDebounceValueList.Add(H2RamUpperDebounceValues[currentFanControlIndex]);
                    pCurrentTemperatureInputSelectionList.Add(H2RamUpperTemperatureInput[currentFanControlIndex]);
                }
            }
            else
            {
                // For IT8628E, IT8688E

                isRead = RetrieveH2RamConfigs4IT879x(ref pCurrentEnableFlagList,
                                                     ref pCurrentBiosFanControlModeList,
                                                     ref pCurrentMinimumValueList,
                                                     ref pCurrentDebounceValueList,
                                                     ref pCurrentTemperatureInputSelectionList);
            }
            // With nothing appended, for example when the IT57xx read returns empty lists, the
            // output holds only the main manager's values.
            return isRead;
        }

        // ====================
        // Private
        // ====================
        private bool SetupEnableFlags(List<bool> biosFanControlStopEnable)
        {
            // Splits the merged enable flags with a container built from the placement table,
            // sends Segment1 to the main manager and any Segment2 to the IT57xx manager.
            bool isSetup = false;
            AutoFanStopValueContainer<bool> valContainer = null;
            int count = 0;

            if ((biosFanControlStopEnable == null) ||
                (biosFanControlStopEnable.Count == 0))
            {
                return isSetup;
            }
            // The placement count only serves as a guard: with no placements there is no split to
            // compute.
            RetrieveFanCountFromPredefineTable(out count);
            if (count == 0)
            {
                return isSetup;
            }

            // The container's split type comes from Refresh over the placement table, so it is
            // Front9Back2 only when the placements span two or more chip models.
            valContainer = CreateAutoFanStopValueContainer<bool>();
            if (valContainer == null)
            {
                return isSetup;
            }
            // Example: 11 flags with Front9Back2 give 9 flags for the main manager and 2 for the
            // IT57xx manager; with None all 11 go to the main manager.
            valContainer.Arrange(biosFanControlStopEnable);

            if (m_lowTemperatureTriggerManager != null)
            {
                // A failed main write returns false at once and the IT57xx manager is not written.
                isSetup = m_lowTemperatureTriggerManager.WriteEnableFlags(valContainer.Segment1);
                if (isSetup == false)
                {
                    return isSetup;
                }
            }
            
            // Segment2 is only written when it has items. If it is empty, the method returns the
            // main manager's result, or false if there is no main manager.
            if ((m_lowTemperatureTriggerIT57xxManager != null) &&
                (valContainer.Segment2.Count > 0))
            {
                isSetup = m_lowTemperatureTriggerIT57xxManager.WriteEnableFlags(valContainer.Segment2);
            }

            return isSetup;
        }

        private bool SetupTemperatureConfigs(List<int> newMinimumValues,
                                             List<int> newDebounceValues,
                                             List<int> newTemperatureInputSelection)
        {
            // Splits the minimum, debounce and temperature input lists at the same point and sends
            // the front parts to the main manager and the back parts to the IT57xx manager.
            bool isSetup = false;
            AutoFanStopValueContainer<int> valContainer = null;
            AutoFanStopValueContainer<int> debounceValContainer = null;
            AutoFanStopValueContainer<int> temperatureInputValContainer = null;
            int count = 0;
            int fanCount = 0;

            if ((newMinimumValues == null) ||
                (newMinimumValues.Count == 0))
            {
                return isSetup;
            }
            RetrieveFanCountFromPredefineTable(out fanCount);
            if (fanCount == 0)
            {
                return isSetup;
            }

            // All three lists must have the same length, so that splitting them at the same index
            // keeps each fan's three values together.
            count = newMinimumValues.Count;
            if ((newDebounceValues == null) ||
                (count != newDebounceValues.Count))
            {
                return isSetup;
            }
            if ((newTemperatureInputSelection == null) ||
                (count != newTemperatureInputSelection.Count))
            {
                return isSetup;
            }

            // The container is built from the placement table; it is null only when there are no
            // placements.
            valContainer = CreateAutoFanStopValueContainer<int>();
            if (valContainer == null)
            {
                return isSetup;
            }
            valContainer.Arrange(newMinimumValues);
            // Cloning keeps the split type, so the debounce and temperature input lists are cut at
            // exactly the same index as the minimum values.
            debounceValContainer = (AutoFanStopValueContainer<int>)(valContainer.Clone());
            debounceValContainer.Arrange(newDebounceValues);
            temperatureInputValContainer = (AutoFanStopValueContainer<int>)(valContainer.Clone());
            temperatureInputValContainer.Arrange(newTemperatureInputSelection);

            if (m_lowTemperatureTriggerManager != null)
            {
                // The three front segments belong to the same fans and go to the main manager
                // together; a failure stops before the IT57xx manager.
                isSetup = m_lowTemperatureTriggerManager.WriteTemperatureConfigs(valContainer.Segment1,
                                                                                 debounceValContainer.Segment1,
                                                                                 temperatureInputValContainer.Segment1);
                if (isSetup == false)
                {
                    return isSetup;
                }
            }

            // The back segments go out only when the minimum values produced a non-empty Segment2.
            // Because the lengths are equal, the other two back segments then have the same size.
            if ((m_lowTemperatureTriggerIT57xxManager != null) &&
                (valContainer.Segment2.Count > 0))
            {
                isSetup = m_lowTemperatureTriggerIT57xxManager.WriteTemperatureConfigs(valContainer.Segment2,
                                                                                       debounceValContainer.Segment2,
                                                                                       temperatureInputValContainer.Segment2);
            }

            return isSetup;
        }

        /// <summary>
        /// Clears the five lists and fills them from the main manager: enable flags first, then the
        /// three temperature lists. The control-mode list is cleared but not filled here.
        /// </summary>
        private bool RetrieveH2RamConfigs4IT879x(ref List<bool> pCurrentEnableFlagList,
                                                 ref List<int> pCurrentBiosFanControlModeList,
                                                 ref List<int> pCurrentMinimumValueList,
                                                 ref List<int> pCurrentDebounceValueList,
                                                 ref List<int> pCurrentTemperatureInputSelectionList)
        {
            bool isRead = false;

            if (pCurrentEnableFlagList == null)
            {
                return isRead;
            }

            if (pCurrentEnableFlagList.Count > 0)
            {
                pCurrentEnableFlagList.Clear();
            }

            if (pCurrentBiosFanControlModeList == null)
            {
                return isRead;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentMinimumValueList == null)
            {
                return isRead;
            }

            if (pCurrentMinimumValueList.Count > 0)
            {
                pCurrentMinimumValueList.Clear();
            }

            if (pCurrentDebounceValueList == null)
            {
                return isRead;
            }

            if (pCurrentDebounceValueList.Count > 0)
            {
                pCurrentDebounceValueList.Clear();
            }

            if (pCurrentTemperatureInputSelectionList == null)
            {
                return isRead;
            }

            if (pCurrentTemperatureInputSelectionList.Count > 0)
            {
                pCurrentTemperatureInputSelectionList.Clear();
            }

            if ((m_lowTemperatureTriggerManager == null))
            {
                return isRead;
            }

            // A failed enable-flag read fails the method before temperature settings are read.
            isRead = m_lowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentEnableFlagList);
            if (isRead == false)
            {
                return isRead;
            }
            // No enable flags still counts as success, but the temperature settings are not read
            // and those lists stay empty.
            if (pCurrentEnableFlagList.Count == 0)
            {
                return isRead;
            }

            isRead = false;
            isRead = m_lowTemperatureTriggerManager.ReadTemperatureConfigs(ref pCurrentMinimumValueList,
                                                                           ref pCurrentDebounceValueList,
                                                                           ref pCurrentTemperatureInputSelectionList);
            if (isRead == false)
            {
                return isRead;
            }
            // After a successful temperature read, an empty list in any of the three turns the
            // result into failure.
            if ((pCurrentMinimumValueList.Count == 0) ||
                (pCurrentDebounceValueList.Count == 0) ||
                (pCurrentTemperatureInputSelectionList.Count == 0) )
            {
                isRead = false;
                return isRead;
            }

            return isRead;
        }

        /// <summary>
        /// Reads the IT57xx manager into the given lists, which the caller then appends after the
        /// main manager's values. Without more than 8 fan controls it succeeds with all lists
        /// empty.
        /// </summary>
        private bool RetrieveH2RamConfigs4IT570x(ref List<bool> pCurrentEnableFlagList,
                                                 ref List<int> pCurrentBiosFanControlModeList,
                                                 ref List<int> pCurrentMinimumValueList,
                                                 ref List<int> pCurrentDebounceValueList,
                                                 ref List<int> pCurrentTemperatureInputSelectionList)
        {
            bool isRead = false;
            // Used only as the minimum number of IT57xx enable flags needed before the temperature
            // settings are read.
            int fanControlNumStartIndex = 2;

            if (pCurrentEnableFlagList == null)
            {
                return isRead;
            }

            if (pCurrentEnableFlagList.Count > 0)
            {
                pCurrentEnableFlagList.Clear();
            }

            if (pCurrentBiosFanControlModeList == null)
            {
                return isRead;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentMinimumValueList == null)
            {
                return isRead;
            }

            if (pCurrentMinimumValueList.Count > 0)
            {
                pCurrentMinimumValueList.Clear();
            }

            if (pCurrentDebounceValueList == null)
            {
                return isRead;
            }

            if (pCurrentDebounceValueList.Count > 0)
            {
                pCurrentDebounceValueList.Clear();
            }

            if (pCurrentTemperatureInputSelectionList == null)
            {
                return isRead;
            }

            if (pCurrentTemperatureInputSelectionList.Count > 0)
            {
                pCurrentTemperatureInputSelectionList.Clear();
            }

            if ((m_lowTemperatureTriggerIT57xxManager == null))
            {
                return isRead;
            }

            // With 8 or fewer fan controls the method succeeds with empty lists, so the caller
            // appends nothing.
            if (HardwareInfo.FanControlCount <= 8)
            {
                isRead = true;
                return isRead;
            }

            isRead = m_lowTemperatureTriggerIT57xxManager.ReadEnableFlags(ref pCurrentEnableFlagList);
            if (isRead == false)
            {
                return isRead;
            }
            // No enable flags counts as success, and the temperature lists stay empty.
            if (pCurrentEnableFlagList.Count == 0)
            {
                return isRead;
            }

            // With fewer than 2 flags the method returns true while keeping the flags it read and
            // leaving the temperature lists empty.
            if (fanControlNumStartIndex > pCurrentEnableFlagList.Count)
            {
                return isRead;
            }

            isRead = m_lowTemperatureTriggerIT57xxManager.ReadTemperatureConfigs(ref pCurrentMinimumValueList,
                                                                                 ref pCurrentDebounceValueList,
                                                                                 ref pCurrentTemperatureInputSelectionList);
            if (isRead == false)
            {
                return isRead;
            }
            // After a successful temperature read, an empty list in any of the three turns the
            // result into failure.
            if ((pCurrentMinimumValueList.Count == 0) ||
                (pCurrentDebounceValueList.Count == 0) ||
                (pCurrentTemperatureInputSelectionList.Count == 0))
            {
                isRead = false;
                return isRead;
            }

            return isRead;
        }

        private void RetrieveFanCountFromPredefineTable(out int pFanCount)
        {
            // Returns 0 for a null or empty placement table; otherwise the number of placements.
            pFanCount = 0;
            if ((m_fanControlPlacements == null) ||
                (m_fanControlPlacements.Count == 0))
            {
                return;
            }
            pFanCount = m_fanControlPlacements.Count;
        }

        /// <summary>
        /// Returns null when there are no placements; otherwise a container whose chip-model counts
        /// and split type come from the placement table.
        /// </summary>
        private AutoFanStopValueContainer<T> CreateAutoFanStopValueContainer<T>()
        {
            AutoFanStopValueContainer<T> valContainer = null;

            if ((m_fanControlPlacements == null) || (m_fanControlPlacements.Count == 0))
            {
                return valContainer;
            }

            // This constructor fills only the chip-model counts, and ArrangeType is still None at
            // this point.
            valContainer = new AutoFanStopValueContainer<T>(m_fanControlPlacements);
            // Refresh derives Count and ArrangeType from those counts. Without it Arrange would
            // keep every value in Segment1 and the IT57xx manager would receive nothing.
            valContainer.ArrangeInfo.Refresh();

            return valContainer;
        }

        // ===============
        // Fields
        // ===============
        protected LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem.ITH2RamSmartFanCoordinateSystemFanStop m_lowTemperatureTriggerManager;
        /// <summary>
        /// On IT8795E/IT8792 systems this second manager supplies the values appended after the
        /// main manager's on read and receives Segment2 on write. When it is null, those steps are
        /// skipped.
        /// </summary>
        protected LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem.ITH2RamSmartFanCoordinateSystemIT57xxFanStop m_lowTemperatureTriggerIT57xxManager;
    }
}
