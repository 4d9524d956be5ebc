/*
 * Decides whether a fan control, named by index or by title, is a flow indicator. Titles are
 * matched against a list copied in by Initialize, and the resulting position is checked against
 * the per-control type table that the tachometer type manager fills. Both lookups return false
 * when the flow-indicator preference is off or any input or table is missing. Dispose releases the
 * tachometer manager once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences;

namespace Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator
{
    public class FlowIndicatorSupportStatus : IDisposable
    {
        private Fan.FanTachometer.FanTachometerTypeManagement m_fanTachometerTypeManagemer = null;
        private FlowIndicatorPreferences m_flowIndicatorPreferenceManager = null;

        public FlowIndicatorSupportStatus()
        {
            FanControlTitleTable = new List<string>();

            IsDisposed = false;

            m_fanTachometerTypeManagemer = new Fan.FanTachometer.FanTachometerTypeManagement();
            m_flowIndicatorPreferenceManager = new FlowIndicatorPreferences();
        }

        public List<string> FanControlTitleTable { get; protected set; }
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Replaces the stored titles with a copy that keeps their order, so a title's position
        /// lines up with the index that IsFlowIndicator(int) uses. An empty source returns early
        /// and leaves the earlier titles in place.
        /// </summary>
        public void Initialize(List<string> sourceFanControlTitleArray)
        {
            if (sourceFanControlTitleArray.Count == 0)
                return;

            if (FanControlTitleTable.Count > 0)
            {
                FanControlTitleTable.Clear();
            }

            foreach(string _fanControlTitle in sourceFanControlTitleArray)
            {
                FanControlTitleTable.Add(_fanControlTitle);
            }
        }

        /// <summary>
        /// Returns true only when the preference is enabled, the manager reports a flow indicator,
        /// and the table entry at fanControlIndex is FlowIndicator. For example, with the table
        /// [Fan, FlowIndicator], index 1 gives true, and index 2 gives false because it is past the
        /// end.
        /// </summary>
        public bool IsFlowIndicator(int fanControlIndex)
        {
            bool ret = false;
            List<CoolingDeviceTypes> fanTachometerTypeTable = null;

            if (this.m_flowIndicatorPreferenceManager == null)
                return ret;

            if (!this.m_flowIndicatorPreferenceManager.IsEnable())
                return ret;

            if (this.m_fanTachometerTypeManagemer == null)
                return ret;

            // The table is passed by ref, so the manager fills it or may replace it before it is
            // indexed.
            fanTachometerTypeTable = new List<CoolingDeviceTypes>();

            if (!this.m_fanTachometerTypeManagemer.IsAnyFlowIndicatorExist(ref fanTachometerTypeTable))
                return ret;

            if (fanControlIndex >= fanTachometerTypeTable.Count)
                return ret;

            ret = fanTachometerTypeTable[fanControlIndex] == CoolingDeviceTypes.FlowIndicator;

            return ret;
        }

        /// <summary>
        /// Maps the title to its position with IndexOf, which takes the first exact, case-sensitive
        /// match, and then reuses the index overload. An unknown title returns false.
        /// </summary>
        public bool IsFlowIndicator(string fanControlTitle)
        {
            bool ret = false;
            int fanControlIndex = 0;

            if (this.m_flowIndicatorPreferenceManager == null)
                return ret;

            if (!this.m_flowIndicatorPreferenceManager.IsEnable())
                return ret;

            if (string.IsNullOrEmpty(fanControlTitle) || string.IsNullOrWhiteSpace(fanControlTitle))
                return ret;

            if (FanControlTitleTable == null)
                return ret;

            if (FanControlTitleTable.Count == 0)
                return ret;

            fanControlIndex = FanControlTitleTable.IndexOf(fanControlTitle);

            if (fanControlIndex == -1)
                return ret;

            ret = this.IsFlowIndicator(fanControlIndex);

            return ret;
        }

        #region Interface <IDisposable>

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The IsDisposed flag makes repeated calls do nothing. The tachometer manager is disposed
        /// only on the disposing path, and the flag is still set when this is called with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (this.m_fanTachometerTypeManagemer != null)
                        this.m_fanTachometerTypeManagemer.Dispose();
                }

                IsDisposed = true;
            }
        }
        #endregion
    }
}
