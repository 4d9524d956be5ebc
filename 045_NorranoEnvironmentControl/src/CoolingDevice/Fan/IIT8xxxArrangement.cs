using System;
using System.Collections.Generic;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// <para>The Master IF of Device - IT87xx and IT57xx - Arrangement.</para>
    /// </summary>
    internal interface IIT8xxxArrangement
    {
        /// <summary>
        /// <para>To get the fan version.</para>
        /// </summary>
        IT8xxxFanVersion FanVersion { get; }

        /// <summary>
        /// <para>To get the Initialize Flags.</para>
        /// </summary>
        /// <param name="pInitializeFlags">The Out value - Initialize Flags.</param>
        void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags);

        /// <summary>
        /// <para>To get the Fan Control Placements.</para>
        /// </summary>
        /// <param name="pTargetFanControlPlacements">The Out value - Fan Control Placements.</param>
        void Get(ref List<LowPinCount.ITE.Data.Fan.FanControlPlacement> pTargetFanControlPlacements);

        /// <summary>
        /// <para>To get the Temperature Input Placements.</para>
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">The Out value - Temperature Input Placements.</param>
        void Get(ref List<LowPinCount.ITE.Data.TemperatureInputs.TemperatureInputPlacement> pTargetTemperatureInputPlacements);
    }
}
