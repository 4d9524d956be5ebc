using System;
using Norrano.EnvironmentControl;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice
{
    /// <summary>
    /// Provides the utility to control Fan switch and Temperature Input
    /// </summary>
    [Serializable]
    public class FanSwitchControlWrapper : MarshalByRefObject, IFanSwitchControlWrapper
    {
        /// <summary>
        /// Set once in the constructor and never cleared here; the null checks below only guard
        /// against a failed construction.
        /// </summary>
        private FanSwitchControl m_fanSwitchMgr = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FanSwitchControlWrapper()
        {
            m_fanSwitchMgr = new FanSwitchControl();
        }

        #region IFanSwitchControlWrapper Implementation

        /// <summary>
        /// Get Motherboard Name
        /// </summary>
        public string ProductName
        {
            get
            {
                // This fixed name is returned only if the manager is missing; otherwise the name
                // comes from the hardware.
                if (m_fanSwitchMgr == null) return "Norrano";
                return m_fanSwitchMgr.ProductName;
            }
        }

        /// <summary>
        /// GetFanCount
        /// </summary>
        /// <see cref="IFanSwitchControl.FanCount"/>        
        public int FanCount
        {
            get
            {
                if (m_fanSwitchMgr == null)
                    return 0;
                return m_fanSwitchMgr.FanCount;
            }
        }

        /// <summary>
        /// 取得目前支援interface數量
        /// </summary>
        /// <see cref="IFanSwitchControl.FanControlCount"/>        
        public int FanControlCount
        {
            get
            {
                if (m_fanSwitchMgr == null)
                    return 0;
                return m_fanSwitchMgr.FanControlCount;
            }
        }

        /// <summary>
        /// 取得支援Temp Input數量
        /// </summary>
        /// <see cref="IFanSwitchControl.TemperatureInputCount"/>        
        public int TemperatureInputCount
        {
            get
            {
                if (m_fanSwitchMgr == null)
                    return 0;
                return m_fanSwitchMgr.TemperatureInputCount;
            }
        }

        /// <summary>
        /// health service number
        /// </summary>
        public uint HealthNumber
        {
            get
            {
                if (m_fanSwitchMgr == null) return 0;
                else return m_fanSwitchMgr.HealthNumber;
            }
        }

        #region fan switch
        /// <summary>
        /// 取得 Fan Speed Tachometer Enable 的 mask 狀態        
        /// </summary>
        /// <param name="fanTac1Enable">TacOut 配置給System Fan用時, for 所使用 Fan header CPU, System1, System2, Power fan, 可設定為Disable, Tacout, Duty3Tacin, Tacin2</param>
        /// <param name="fanTac2Enable">TacOut 配置給System Fan用時, for 所使用 Fan header CPU, System1, System2, Power fan, 可設定為Disable, Tacout, Duty3Tacin, Tacin2</param>
        /// <param name="fanTac3Enable">為固定值PowerFanTac 不需設定</param>
        /// <see cref="IFanSwitchControl.GetFanTachometerEnableStatus(out bool, out bool, out bool)"/>
        public void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            // Each out flag must be set on every path; false means disabled or unknown while no
            // manager exists.
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }
        /// <summary>
        /// 設定 Fan Speed Tachometer Enable 的 mask 狀態        
        /// </summary>
        /// <param name="fanTac1Enable">TacOut 配置給System Fan用時, for 所使用 Fan header CPU, System1, System2, Power fan, 可設定為Disable, Tacout, Duty3Tacin, Tacin2</param>
        /// <param name="fanTac2Enable">TacOut 配置給System Fan用時, for 所使用 Fan header CPU, System1, System2, Power fan, 可設定為Disable, Tacout, Duty3Tacin, Tacin2</param>
        /// <param name="fanTac3Enable">為固定值PowerFanTac 不需設定</param>        
        /// <see cref="IFanSwitchControl.EnableFanTachometerEnableStatus(bool, bool, bool)"/>
        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.EnableFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
        }
        #endregion

        #region Tachin
        /// <summary>
        /// 取得 Fan Tachometer 4/5 使用 Tachin 偵測 Fan Speed 啟用狀態
        /// </summary>
        /// <param name="fanTac4Enable">fanTac4Enable</param>
        /// <param name="fanTac5Enable">fanTac5Enable</param>
        /// <see cref="IFanSwitchControl.GetFanTachometer4And5EnableStatus(out bool, out bool)"/>
        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            // The managers take ref parameters, so the flags are defaulted first and stay false
            // when there is no manager.
            fanTac4Enable = false;
            fanTac5Enable = false;
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.GetFanTachometer4And5EnableStatus(ref fanTac4Enable, ref fanTac5Enable);
        }
        /// <summary>
        /// 設定 Fan Tachometer 4/5 使用 Tachin 偵測 Fan Speed
        /// </summary>        
        /// <param name="fanTac4Enable">fanTac4Enable</param>
        /// <param name="fanTac5Enable">fanTac5Enable</param>
        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
        }
        #endregion

        /// <summary>
        /// Set Fan Tachometers
        /// 程式会自动依照目前电脑环境的配置设定,所有的Fan Tachometers
        /// </summary>
        public void SetupFanTachometers()
        {
            if (m_fanSwitchMgr == null) return;
            // Delegates the whole tachometer layout to the manager, which picks settings for the
            // current machine.
            m_fanSwitchMgr.SetupFanTachometers();
        }


        /// <summary>
        /// 開啟secondary環控
        /// </summary>
        public void EnableFSPI4SecondaryEnvironmentController()
        {
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.EnableFSPI4SecondaryEnvironmentController();
        }

        /// <summary>
        /// 在secondary環控開啟的狀態下，設定是否將secondary環控當作smart fan的主控
        /// 開啟後，可讓表面溫度（secondary）來控制面板上散熱風扇
        /// </summary>
        /// <param name="bEnable">true為開啟，false為關閉</param>
        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            // The secondary controller is assumed to be on already, via
            // EnableFSPI4SecondaryEnvironmentController, before this switch matters.
            if (m_fanSwitchMgr == null) return;
            m_fanSwitchMgr.EnableSmartFanControl4Secondary(bEnable);
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Override InitializeLifetimeService(). This function returns null. We are signifying
        /// here that this object has infinite lifetime. If we don't override this function the
        /// remoting service would consider the object to be dead after about 5 minutes of inactivity
        /// and thus making the object susceptible to garbage collection.
        /// </summary>
        /// <returns>Returns a ILease sponsor. Returns null to signify infinitely valid.</returns>
        public override object InitializeLifetimeService()
        {
            // Infinite lease, as in FanControlWrapper, so remote clients keep a stable instance.
            return null;
        }

        #endregion
    }
}
