/*
 * Abstract base for auto fan stop handlers. It holds the mainboard health identifier, the
 * fan-control placements and two lists of temperature-input placements (one marked for external
 * inputs) for derived classes to fill. Reading and writing the fan stop configurations and the
 * polling time are left to subclasses. IsSupported and HardwareInfo can be set only from within
 * the class hierarchy.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    using System.Collections.Generic;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
    using Norrano.EnvironmentControl.Mainboard.GroupNumber;

    internal abstract class AutoFanStopBase : IAutoFanStop
    {
        protected MotherboardHealthIdentifierBase m_mbHealthIdentifier;

        protected List<FanControlPlacement> m_fanControlPlacements;
        protected List<TemperatureInputPlacement> m_temperatureInputPlacements;

        protected List<TemperatureInputPlacement> m_temperatureInputPlacements4External;

        public bool IsSupported { get; protected set; }

        public EnvironmentControllerInfo HardwareInfo { get; protected set; }

        public abstract bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs);
        public abstract bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs);

        public abstract bool ReadPollingTime(out int pCurrentPollingTime);
        public abstract bool WritePollingTime(int newPollingTime);

        /// <summary>
        /// Scans m_fanControlPlacements for the first entry whose ChipModel matches. Unknown, a
        /// null list or an empty list all give false without scanning. Example: placements on
        /// IT8686E and IT8792E with target IT8792E return true at the first IT8792E entry.
        /// </summary>
        protected bool CheckAnyChipModelExist(ChipModels targetChipModel)
        {
            bool bResult = false;

            if (ChipModels.Unknown == targetChipModel)
            {
                return bResult;
            }

            if ((null == this.m_fanControlPlacements) || (0 == this.m_fanControlPlacements.Count))
            {
                return bResult;
            }

            foreach (var item in this.m_fanControlPlacements)
            {
                if (item.ChipModel == targetChipModel)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }
    }
}
