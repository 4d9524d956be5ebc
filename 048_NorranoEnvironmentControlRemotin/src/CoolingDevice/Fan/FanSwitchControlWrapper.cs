/*
 * Exposes one FanSwitchControl to remote callers. It forwards tachometer enable flags, tachometer
 * setup and secondary-controller switches to that manager. The constructor creates the manager,
 * and each member checks it for null first. When it is null, the properties return 0 or a fixed
 * default name, the getters report false for every flag, and the writes are skipped. Output flags
 * are set to false before forwarding, so callers always receive defined values.
 */
using System;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    /// <summary>
    /// As a MarshalByRefObject, remote clients get a proxy to this instance, so all calls reach the
    /// one FanSwitchControl created here.
    /// </summary>
    [Serializable()]
    public class FanSwitchControlWrapper : MarshalByRefObject, IFanSwitchControlWrapper
    {
        #region Member Variables
        FanSwitchControl m_fanSwitchMgr = null;
        #endregion //Member Variables

        #region Constructors
        public FanSwitchControlWrapper()
        {
            this.m_fanSwitchMgr = new FanSwitchControl();
        }
        #endregion //Constructors

        #region Properties
        public string ProductName
        {
            get
            {
                // Falls back to a fixed name instead of null, so callers can display the result
                // without a null check.
                if (this.m_fanSwitchMgr == null)
                    return "Norrano";

                return this.m_fanSwitchMgr.ProductName;
            }
        }

        public int FanCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                    return 0;
                return this.m_fanSwitchMgr.FanCount;
            }
        }

        public int FanControlCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                    return 0;
                return this.m_fanSwitchMgr.FanControlCount;
            }
        }

        public int TemperatureInputCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                    return 0;
                return this.m_fanSwitchMgr.TemperatureInputCount;
            }
        }

        public UInt32 HealthNumber
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                    return 0;

                return this.m_fanSwitchMgr.HealthNumber;
            }
        }
        #endregion //Properties

        #region Methods
        public void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            // All three flags start false, so when the manager is absent the caller sees every
            // tachometer as disabled.
            fanTac1Enable = fanTac2Enable = fanTac3Enable = false;

            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }

        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.EnableFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
        }

        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            // Tachometers 4 and 5 are read and written through their own pair of methods, separate
            // from tachometers 1 to 3, with the same false defaults.
            fanTac4Enable = fanTac5Enable = false;

            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
        }

        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
        }

        public void SetupFanTachometers()
        {
            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.SetupFanTachometers();
        }

        public void EnableFSPI4SecondaryEnvironmentController()
        {
            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.EnableFSPI4SecondaryEnvironmentController();
        }

        public void EnableSmartFanControl4Secondary(Boolean bEnable)
        {
            if (this.m_fanSwitchMgr == null)
                return;

            this.m_fanSwitchMgr.EnableSmartFanControl4Secondary(bEnable);
        }
        #endregion //Methods

        #region overrides
        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// This object should have a lifetime of infinite (null).
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
    }
}
