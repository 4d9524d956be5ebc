/*
 * Abstract base for readers of subzero-capable temperature sensors. Derived classes supply the
 * display names, the list of readings and a per-index connection check. This class holds the
 * shared reader field and the Supported, Count and HealthId state.
 */
using System.Collections.Generic;
using LowPinCount = Norrano.EnvironmentControl.LowPinCount;
using CommonDef = Norrano.EnvironmentControl.Common;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    abstract class SubzeroTemperatureMeter
    {
        #region == member variable ==
        /// <summary>
        /// This class neither reads nor assigns the reader itself; it is left to derived classes.
        /// </summary>
        protected LowPinCount.ITE.IT879XSubzero m_subzeroReader;
        #endregion == member variable ==

        #region == Properties ==
        public bool Supported { get; protected set; }

        public int Count { get; protected set; }

        public CommonDef.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification HealthId { get; set; }
        #endregion == Properties ==

        #region == methods ==
        public abstract void GetDisplayName(
                int temperatureIndex,
                out string pDisplayName
                );

        public abstract void GetHardwareMonitorDatas(
                ref List<float> pTemperatureDatas
                );

        public abstract bool IsSensorConnected(
                int targetIndex
                );
        #endregion == methods ==
    }
}
