using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    /// <summary>
    /// Class to handle basic temperature input mapping management.
    /// </summary>
    /// 適用於AMD硬體平台下具有散熱設備的硬體類的物件。
    internal class AmdBaseTemperatureInputPlacementManagement : TemperatureInputPlacementManagementBase
    {
        #region constructors & destructor.
        /// <summary>
        /// class constructor.
        /// </summary>
        public AmdBaseTemperatureInputPlacementManagement()
        {
            // HealthNumber starts at the undefined marker, so an unconfigured instance can be
            // recognised as having no group.
            IsSupported = false;
            GroupNumber = 0;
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
        /// Get the temperature input items.
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements"></param>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // Null input is ignored, and an existing list is emptied because the base class has no
            // inputs to add.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }
        }
    }
}
