using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    /// <summary>
    /// Class to handle basic fan control mapping management.
    /// </summary>
    /// 適用於AMD硬體平台下具有散熱設備的硬體類的物件。
    internal class AmdBaseFanControlPlacementManagement : FanControlPlacementManagementBase
    {
        #region constructors & destructor.
        /// <summary>
        /// class constructor.
        /// </summary>
        public AmdBaseFanControlPlacementManagement()
        {
            // The defaults describe no board at all. Derived classes are expected to overwrite
            // them, and HealthNumber keeps the undefined marker that the regulator checks.
            IsSupported = false;
            GroupNumber = 0;
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            HealthNumber = AmdMotherboardGroupIdentification.AMD_MOTHERBOARD_GROUPNUMBER_NOT_DEFINED;
        }
        #endregion

        /// <summary>
        /// Return the wrapping result objects by the obtaining group.
        /// </summary>
        public AmdMotherboardGroupIdentification HealthNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the dependable chip's initialize flag.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag"></param>
        /// <param name="pbInitH2RamFlag"></param>
        /// <param name="pbInitSecondSuperIOFlag"></param>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // The base class needs no chip initialised, so all three flags are false.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
        }

        /// <summary>
        /// Get the dependable chip's initialize flag.
        /// </summary>
        /// <param name="pInitializeFlags"></param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // The combined form is built from the three-flag overload, so a derived class that
            // overrides only that overload changes both.
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;

            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            GetInitializeFlag(out bInitFirstSuperIOFlag, out bInitH2RamFlag, out bInitSecondSuperIOFlag);

            if (bInitFirstSuperIOFlag)
            {
                // Plain assignment is correct here because the value is still None; the later
                // flags are ORed onto it. For example, first and H2RAM together give SuperIOFirst
                // | H2RamIT87xx.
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
        /// Get the fan control items.
        /// </summary>
        /// <param name="pTargetFanControlPlacements"></param>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // A null list is left null, and the caller sees that as no mappings instead of an
            // exception.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // The base class contributes no entries, so a populated list always comes back empty.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }
        }
    }
}
