/*
 * Answers whether a fan control, given by position or by title, is fed by a flow indicator. The
 * title overload looks the title up in the list given to Initialize and passes its position to the
 * index overload. The index overload requires the flow-indicator preference to be enabled and then
 * reads the device type at that position from the list FanTachometerTypeManagement returns. For
 * the title overload to give correct answers, Initialize must receive the titles in the same order
 * as that type list. Dispose releases the tachometer type manager once.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTachometer;
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences;

using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.FlowIndicator
{
    /// <summary>
    /// Flow Indicator 支援狀態檢查工具
    /// </summary>
    public class FlowIndicatorSupportStatus: IDisposable
    {
        #region Instance Variables

        /// <summary>
        /// Supplies the per-control device type list and is disposed together with this object.
        /// </summary>
        FanTachometerTypeManagement m_fanTachometerTypeManagemer;
        /// <summary>
        /// Holds the enable switch that both IsFlowIndicator overloads check first.
        /// </summary>
        FlowIndicatorPreferences m_flowIndicatorPreferenceManager;

        #endregion Instance Variables

        #region Properties
        /// <summary>
        /// 已初始化的風扇控制名稱暫存區
        /// </summary>
        public List<string> FanControlTitleTable { get; protected set; }

        /// <summary>
        /// 是否已經釋放資源了
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public FlowIndicatorSupportStatus()
        {
            FanControlTitleTable = new List<string>();
            IsDisposed = false;
            m_fanTachometerTypeManagemer = new FanTachometerTypeManagement();
            m_flowIndicatorPreferenceManager = new FlowIndicatorPreferences();
        }

        /// <summary>
        /// 保留在內部暫存區
        /// </summary>
        /// <param name="sourceFanControlTitleArray"></param>
        public void Initialize(List<string> sourceFanControlTitleArray)
        {
            // An empty list returns early and keeps any titles from an earlier call. A non-empty
            // list replaces them, and each title's position becomes its control index.
            if (sourceFanControlTitleArray.Count == 0)
            {
                return;
            }

            if (this.FanControlTitleTable.Count > 0)
            {
                this.FanControlTitleTable.Clear();
            }

            foreach (string fanTitleInfo in sourceFanControlTitleArray)
            {
                this.FanControlTitleTable.Add(fanTitleInfo);
            }
        }

        /// <summary>
        /// 檢查指定的ID是不是用了Flow Indicator
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        public bool IsFlowIndicator(int fanControlIndex)
        {
            bool result = false;
            List<CoolingDeviceTypes> coolingDeviceTypes = null;

            if (this.m_flowIndicatorPreferenceManager == null)
            {
                return result;
            }

            if (this.m_flowIndicatorPreferenceManager.IsEnable() == false)
            {
                return result;
            }

            if (this.m_fanTachometerTypeManagemer == null)
            {
                return result;
            }

            coolingDeviceTypes = new List<CoolingDeviceTypes>();
            // The type list is requested again on every call, and the index below is checked
            // against whatever it holds afterwards. If the manager reports no flow indicator, the
            // answer is false.
            if (!this.m_fanTachometerTypeManagemer.IsAnyFlowIndicatorExist(ref coolingDeviceTypes))
            {
                return result;
            }

            // For example, with three device types, indexes 0 to 2 are looked up, while -1 or 3
            // give false.
            if (fanControlIndex < 0 || fanControlIndex >= coolingDeviceTypes.Count)
            {
                return result;
            }

            result = coolingDeviceTypes[fanControlIndex] == CoolingDeviceTypes.FlowIndicator;
            return result;
        }

        /// <summary>
        /// 檢查指定的名稱是不是用了Flow Indicator
        /// </summary>
        /// <param name="fanControlTitle">FanControl名稱</param>
        /// <returns></returns>
        public bool IsFlowIndicator(string fanControlTitle)
        {
            bool result = false;
            int fanControlIndex = 0;

            if (this.m_flowIndicatorPreferenceManager == null)
            {
                return result;
            }

            if (this.m_flowIndicatorPreferenceManager.IsEnable() == false)
            {
                return result;
            }

            // IsNullOrWhiteSpace alone already covers null and empty strings; either way, a blank
            // title gives false.
            if (string.IsNullOrEmpty(fanControlTitle) || string.IsNullOrWhiteSpace(fanControlTitle))
            {
                return result;
            }

            if (this.FanControlTitleTable == null)
            {
                return result;
            }

            if (this.FanControlTitleTable.Count == 0)
            {
                return result;
            }

            // 找 locatedIndex
            fanControlIndex = this.FanControlTitleTable.IndexOf(fanControlTitle);
            // List<string>.IndexOf matches exactly, is case-sensitive and returns the first match,
            // so duplicate titles all resolve to the first position.
            if (fanControlIndex == -1)
            {
                return result;
            }

            result = IsFlowIndicator(fanControlIndex);
            return result;
        }

        #endregion Methods

        #region Dispose Pattern Methods

        public void Dispose()
        {
            // Dispose(true) releases the managed members, and SuppressFinalize tells the runtime
            // that no finalizer run is needed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed turns repeated calls into no-ops. Only the tachometer type manager is
            // released, and only when disposing is true.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (this.m_fanTachometerTypeManagemer != null)
                    {
                        this.m_fanTachometerTypeManagemer.Dispose();
                    }
                }

                this.IsDisposed = true;
            }
        }

        #endregion Dispose Pattern Methods
    }
}
