/*
 * Implements auto fan-stop read and write, plus the fan-stop monitoring interval, by routing every
 * hardware access through m_lowTemperatureTriggerManager. Reads pull five per-slot lists through
 * RetrieveH2RamConfigs and turn them into per-fan configs with AutoFanStopConfigConverter. Writes
 * read the same lists first, merge the requested configs into them, and write back only the groups
 * whose change flags are set. Each public method first requires IsSupported, a supported trigger
 * manager and non-empty placement data. The manager field starts null, so every operation fails
 * until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    internal class IT86xxAutoFanStopBase : AutoFanStopBase
    {
        /// <summary>
        /// Source of all fan-stop register access here; while it is null or unsupported, each
        /// public method returns false.
        /// </summary>
        protected ITH2RamSmartFanMultiCurveFanStop m_lowTemperatureTriggerManager = null;

        /// <summary>
        /// [Read]
        ///  Automatic Fan Stop Mode
        /// </summary>
        public override bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
        {
            bool lbRet = false;

            List<bool> lstIsEnabled = null;
            List<int> lstMode = null;

            List<int> lstMinimumValue = null;
            List<int> lstDebounceValue = null;
            List<int> lstTemperatureInputSelection = null;

            if (pCurrentZeroRPMFanModeFanStopConfigs == null)
            {
                return lbRet;
            }
            // The caller's list is emptied before the support checks, so any false return leaves
            // it empty.
            if (pCurrentZeroRPMFanModeFanStopConfigs.Count > 0)
            {
                pCurrentZeroRPMFanModeFanStopConfigs.Clear();
            }
            // Pre-Check
            if(!this.IsSupported)
            {
                return lbRet;
            }
            if (m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return lbRet;
            }
            if (m_fanControlPlacements == null || m_fanControlPlacements.Count == 0)
            {
                return lbRet;
            }

            lstIsEnabled = new List<bool>();
            lstMode = new List<int>();
            lstMinimumValue = new List<int>();
            lstDebounceValue = new List<int>();
            lstTemperatureInputSelection = new List<int>();
            // Hardware values come back per physical slot; the converter maps them to
            // per-placement configs, and the external table decides how input selections are
            // renumbered.
            lbRet = this.RetrieveH2RamConfigs(ref lstIsEnabled, ref lstMode, ref lstMinimumValue, ref lstDebounceValue, ref lstTemperatureInputSelection);
            if (!lbRet)
            {
                return lbRet;
            }

            lbRet = AutoFanStopConfigConverter.To(m_fanControlPlacements, m_temperatureInputPlacements4External
                , lstIsEnabled
                , lstMode, lstMinimumValue, lstDebounceValue, lstTemperatureInputSelection
                , ref pCurrentZeroRPMFanModeFanStopConfigs);

            return lbRet;
        }

        /// <summary>
        /// [Write]
        ///  Automatic Fan Stop Mode
        /// </summary>
        public override bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            bool lbRet = false;

            List<bool> lstCurrentIsEnabled = null;
            List<int> lstCurrentMode = null;

            List<int> lstCurrentMinimumValue = null;
            List<int> lstCurrentDebounceValue = null;
            List<int> lstCurrentTemperatureInputSelection = null;

            bool lbChangeSet4IsEnabled = false;
            bool lbChangeSet4Mode = false;
            bool lbChangeSet4TemperatureMinimumValue = false;
            bool lbChangeSet4TemperatureDebounceValue = false;
            bool lbChangeSet4TemperatureInputSelection = false;

            // Pre-Check
            if (newZeroRPMFanModeFanStopConfigs.Count == 0)
            {
                return lbRet;
            }
            if (!this.IsSupported)
            {
                return lbRet;
            }
            if (m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return lbRet;
            }
            if (m_fanControlPlacements == null || m_fanControlPlacements.Count == 0)
            {
                return lbRet;
            }

            lstCurrentIsEnabled = new List<bool>();
            lstCurrentMode = new List<int>();
            lstCurrentMinimumValue = new List<int>();
            lstCurrentDebounceValue = new List<int>();
            lstCurrentTemperatureInputSelection = new List<int>();
            // Current values are read first so the merge below can compare against them and leave
            // unchanged settings alone.
            lbRet = this.RetrieveH2RamConfigs(ref lstCurrentIsEnabled, ref lstCurrentMode, ref lstCurrentMinimumValue, ref lstCurrentDebounceValue, ref lstCurrentTemperatureInputSelection);
            if (!lbRet)
            {
                return lbRet;
            }

            // Write Process 
            lbRet = AutoFanStopConfigConverter.To(m_fanControlPlacements, m_temperatureInputPlacements4External
                , newZeroRPMFanModeFanStopConfigs
                , ref lstCurrentIsEnabled
                , ref lstCurrentMode
                , ref lstCurrentMinimumValue
                , ref lstCurrentDebounceValue
                , ref lstCurrentTemperatureInputSelection
                , out lbChangeSet4IsEnabled, out lbChangeSet4Mode, out lbChangeSet4TemperatureMinimumValue, out lbChangeSet4TemperatureDebounceValue, out lbChangeSet4TemperatureInputSelection);
            if (!lbRet)
            {
                return lbRet;
            }
            // When no enable, minimum, debounce or input-selection entry changed, nothing is
            // written and the call succeeds.
            if (!lbChangeSet4IsEnabled && !lbChangeSet4TemperatureMinimumValue
                && !lbChangeSet4TemperatureDebounceValue && !lbChangeSet4TemperatureInputSelection)
            {
                lbRet = true;
                return lbRet;
            }

            // Enable flags are written first, and a failure there skips the temperature write. If
            // they succeed and the temperature write then fails, the new flags stay written and
            // the call returns false.
            if (lbChangeSet4IsEnabled)
            {
                lbRet = m_lowTemperatureTriggerManager.WriteEnableFlags(lstCurrentIsEnabled);
                if (!lbRet)
                {
                    return lbRet;
                }
            }

            if (lbChangeSet4TemperatureMinimumValue || lbChangeSet4TemperatureDebounceValue || lbChangeSet4TemperatureInputSelection)
            {
                // The three temperature lists are written together whenever any one of them
                // changed.
                lbRet = m_lowTemperatureTriggerManager.WriteTemperatureConfigs(lstCurrentMinimumValue, lstCurrentDebounceValue, lstCurrentTemperatureInputSelection);
                return lbRet;
            }

            return lbRet;
        }

        /// <summary>
        /// [Read]
        ///  Monitoring Interval - Automatic Fan Stop
        /// </summary>
        public override bool ReadPollingTime(out int pCurrentPollingTime)
        {
            bool lbRet = false;

            pCurrentPollingTime = 0;

            // Pre-Check
            if (!this.IsSupported)
            {
                return lbRet;
            }
            if (m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return lbRet;
            }
            // The interval methods check m_temperatureInputPlacements, not the fan placements.
            if (m_temperatureInputPlacements == null || m_temperatureInputPlacements.Count == 0)
            {
                return lbRet;
            }

            lbRet = m_lowTemperatureTriggerManager.ReadMonitorPollingTime(out pCurrentPollingTime);
            return lbRet;
        }

        /// <summary>
        /// [Write]
        ///  Monitoring Interval - Automatic Fan Stop
        /// </summary>
        public override bool WritePollingTime(int newPollingTime)
        {
            bool lbRet = false;

            int liCurrentPollingTime = 0;
            int liNewPollingTime = 0;
            bool lbChangeSet = false;

            // Pre-Check
            if (!this.IsSupported)
            {
                return lbRet;
            }
            if (m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return lbRet;
            }
            if (m_temperatureInputPlacements == null || m_temperatureInputPlacements.Count == 0)
            {
                return lbRet;
            }

            // Backup Current
            lbRet = m_lowTemperatureTriggerManager.ReadMonitorPollingTime(out liCurrentPollingTime);
            if (!lbRet)
            {
                return lbRet;
            }

            // Write
            if (newPollingTime < 2)
            {
                liNewPollingTime = 2;
            }
            else if (newPollingTime > 10)
            {
                liNewPollingTime = 10;
            }
            else
            {
                liNewPollingTime = newPollingTime;
            }
            // Returns true without writing when the clamped value equals the current one, for
            // example a current value of 10 and a request of 15.
            lbChangeSet = liCurrentPollingTime != liNewPollingTime;
            if (!lbChangeSet)
            {
                lbRet = true;
                return lbRet;
            }

            if (lbChangeSet)
            {
                lbRet = m_lowTemperatureTriggerManager.WriteMonitorPollingTime(liNewPollingTime);
                return lbRet;
            }

            return lbRet;
        }

        /// <summary>
        /// Rebuilds the external temperature-input table: it is always left non-null and empty
        /// first. TemperatureInNameGenerator then fills it from the manager's main and sub version,
        /// but only when the manager exists and is supported. An empty table makes the converters
        /// treat every input as a motherboard selection.
        /// </summary>
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput()
        {
            if (m_temperatureInputPlacements4External == null)
            {
                m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
            }
            if (m_temperatureInputPlacements4External.Count > 0)
            {
                m_temperatureInputPlacements4External.Clear();
            }
            if (m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return;
            }
            TemperatureInNameGenerator.ToTitle(m_lowTemperatureTriggerManager.MainVersion, m_lowTemperatureTriggerManager.SubVersion, ref m_temperatureInputPlacements4External);
        }

        /// <summary>
        /// Empties the five caller lists and refills them from the manager. Returns false if any
        /// list is null, the manager is null, there are no fan placements, or any read fails or
        /// comes back too short.
        /// </summary>
        protected virtual bool RetrieveH2RamConfigs(ref List<bool> pCurrentEnableFlagList, ref List<int> pCurrentBiosFanControlModeList
            , ref List<int> pCurrentMinimumValueList, ref List<int> pCurrentDebounceValueList, ref List<int> pCurrentTemperatureInputSelectionList)
        {
            bool lbRet = false;

            if (pCurrentEnableFlagList == null)
            {
                return lbRet;
            }
            if (pCurrentEnableFlagList.Count > 0)
            {
                pCurrentEnableFlagList.Clear();
            }
            if (pCurrentBiosFanControlModeList == null)
            {
                return lbRet;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }
            if (pCurrentMinimumValueList == null)
            {
                return lbRet;
            }
            if (pCurrentMinimumValueList.Count > 0)
            {
                pCurrentMinimumValueList.Clear();
            }
            if (pCurrentDebounceValueList == null)
            {
                return lbRet;
            }
            if (pCurrentDebounceValueList.Count > 0)
            {
                pCurrentDebounceValueList.Clear();
            }
            if (pCurrentTemperatureInputSelectionList == null)
            {
                return lbRet;
            }
            if (pCurrentTemperatureInputSelectionList.Count > 0)
            {
                pCurrentTemperatureInputSelectionList.Clear();
            }
            // Pre-Check
            if (m_lowTemperatureTriggerManager == null)
            {
                return lbRet;
            }
            if (m_fanControlPlacements == null || m_fanControlPlacements.Count == 0)
            {
                return lbRet;
            }

            lbRet = m_lowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentEnableFlagList);
            if (!lbRet)
            {
                return lbRet;
            }
            if (pCurrentEnableFlagList.Count == 0)
            {
                return false;
            }
            // The enable-flag and mode lists must hold at least one entry per fan placement; for
            // example, 4 placements against 3 flags returns false.
            if (m_fanControlPlacements.Count > pCurrentEnableFlagList.Count)
            {
                return false;
            }

            lbRet = m_lowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (!lbRet)
            {
                return lbRet;
            }
            if (pCurrentBiosFanControlModeList.Count == 0)
            {
                return false;
            }
            if (m_fanControlPlacements.Count > pCurrentBiosFanControlModeList.Count)
            {
                return false;
            }

            // The minimum, debounce and selection lists only need to be non-empty to count as a
            // successful read.
            lbRet = m_lowTemperatureTriggerManager.ReadTemperatureConfigs(ref pCurrentMinimumValueList, ref pCurrentDebounceValueList, ref pCurrentTemperatureInputSelectionList);
            if (!lbRet)
            {
                return lbRet;
            }
            if (pCurrentMinimumValueList.Count == 0 || pCurrentDebounceValueList.Count == 0 || pCurrentTemperatureInputSelectionList.Count == 0)
            {
                lbRet = false;
                return lbRet;
            }

            return lbRet;
        }
    }
}
