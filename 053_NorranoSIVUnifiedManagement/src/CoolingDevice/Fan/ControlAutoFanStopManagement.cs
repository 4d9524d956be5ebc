/*
 * Common-generation variant of the auto fan stop controller, built on the base class closed over
 * Boolean. It offers a lazily created shared Instance. Every Setup and SetupAsync override fails
 * Debug.Assert in debug builds and returns false, so it never applies any auto fan stop settings.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
    using Norrano.Processor;
    using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;

    public class ControlAutoFanStopManagement : ControlAutoFanStopBase<Boolean>
    {
        #region member variables
        /// <summary>
        /// Backing field for Instance; it is filled on the first read.
        /// </summary>
        private static ControlAutoFanStopManagement m_instance = null;
        #endregion

        #region constructor
        public ControlAutoFanStopManagement()
        {
            // Marks this object as the common-generation handler.
            this.SmartFanControlGeneration = FanControlGenerations.Common;
        }
        #endregion

        #region properties

        /// <summary>Gets the only one this class instance.</summary>
        /// <value>The only one this class instance.</value>
        public static ControlAutoFanStopManagement Instance
        {
            get
            {
                // Lazy creation without locking; later reads return the same object.
                return ControlAutoFanStopManagement.m_instance = ControlAutoFanStopManagement.m_instance ?? new ControlAutoFanStopManagement();
            }
        }
        #endregion

        #region methods
        public override bool Setup(List<bool> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults)
        {
            // Debug.Assert(false) only fires when DEBUG is defined; release builds just return
            // false.
            System.Diagnostics.Debug.Assert(false);

            return false;
        }
        #endregion

        public override bool SetupAsync(Boolean targetSmartFanConfig, bool bAutoFanStop4CalibbrationTestResult)
        {
            System.Diagnostics.Debug.Assert(false);

            return false;
        }

        /// <summary>
        /// Like the other overrides, this ignores both lists and reports failure.
        /// </summary>
        public override bool SetupAsync(List<Boolean> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults)
        {
            System.Diagnostics.Debug.Assert(false);
            return false;
        }
    }
}
