using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Base of the Intel temperature input placement tables (the Intel*SeriesTemperatureInputPlacementManagement classes):
    /// the Intel counterpart of AmdBaseTemperatureInputPlacementManagement, keyed by the Intel motherboard group.
    /// </summary>
    internal class IntelBaseTemperatureInputPlacementManagement : TemperatureInputPlacementManagementBase
    {
        #region constructors & destructor.
        /// <summary>
        /// class constructor.
        /// </summary>
        public IntelBaseTemperatureInputPlacementManagement()
        {
            IsSupported = false;
            GroupNumber = 0;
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
        /// Get the temperature input items; the base class has none.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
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
