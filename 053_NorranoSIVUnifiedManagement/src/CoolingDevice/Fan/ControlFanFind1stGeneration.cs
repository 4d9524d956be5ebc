/*
 * Fan-finding helper for first-generation hardware. The constructor records whether
 * FanControlModule is supported and, if so, its fan control count. Both detection methods return
 * false without touching any fan.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;

    public class ControlFanFind1stGeneration : ControlFanFindBase
    {
        #region variables
        FanControlModule m_fanControlManager = null;
        #endregion

        #region constructor
        public ControlFanFind1stGeneration()
        {
            this.IsSupported = false;
            this.SmartFanControlGeneration = FanControlGenerations.First;

            this.FanControlCount = 0;
            this.m_fanControlManager = new FanControlModule();

            // FanControlCount stays 0 when the module is not supported.
            this.IsSupported = this.m_fanControlManager.IsSupported;

            if (false == this.IsSupported)
            {
                return;
            }

            this.FanControlCount = m_fanControlManager.FanControlCount;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Does nothing and always returns false, whatever index is passed.
        /// </summary>
        public override bool SetupDetectingFan(int targetFanControlIndex4FullSpeed)
        {
            bool bRet = false;

            return bRet;
        }

        /// <summary>
        /// Always returns false; there is no detection state to undo here.
        /// </summary>
        public override bool ResetDetectingFan()
        {
            bool bRet = false;

            return bRet;
        }
        #endregion
    }
}
