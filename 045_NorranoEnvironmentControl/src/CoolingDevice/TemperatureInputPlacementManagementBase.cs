/*
 * Abstract base for classes that report temperature input placements: derived classes set
 * IsSupported and GroupNumber through the protected setters, and Get fills the caller's list.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice
{
    internal abstract class TemperatureInputPlacementManagementBase
    {
        public abstract void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements);

        public bool IsSupported { get; protected set; }

        public ulong GroupNumber { get; protected set; }

        protected TemperatureInputPlacementManagementBase()
        {
        }
    }
}
