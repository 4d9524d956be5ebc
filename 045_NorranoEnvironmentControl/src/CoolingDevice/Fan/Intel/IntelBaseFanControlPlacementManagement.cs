using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Base of the Intel fan control placement tables (the Intel*SeriesFanControlPlacementManagement classes):
    /// the Intel counterpart of AmdBaseFanControlPlacementManagement, keyed by the Intel motherboard group.
    /// </summary>
    internal class IntelBaseFanControlPlacementManagement : FanControlPlacementManagementBase
    {
        #region constructors & destructor.
        /// <summary>
        /// class constructor.
        /// </summary>
        public IntelBaseFanControlPlacementManagement()
        {
            // No board until a derived class sets one; HealthNumber keeps the unknown group.
            IsSupported = false;
            GroupNumber = 0;
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            HealthNumber = MotherboardGroupIdentification.MGID_Unknown;
        }
        #endregion

        /// <summary>
        /// The Intel motherboard group this table was built for.
        /// </summary>
        public MotherboardGroupIdentification HealthNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the dependable chip's initialize flag.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
        }

        /// <summary>
        /// Get the dependable chip's initialize flag, combined from the three-flag overload.
        /// </summary>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;

            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            GetInitializeFlag(out bInitFirstSuperIOFlag, out bInitH2RamFlag, out bInitSecondSuperIOFlag);

            if (bInitFirstSuperIOFlag)
            {
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }

            if (bInitH2RamFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }

            if (bInitSecondSuperIOFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }
        }

        /// <summary>
        /// Get the fan control items; the base class has none.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }
        }
    }
}
