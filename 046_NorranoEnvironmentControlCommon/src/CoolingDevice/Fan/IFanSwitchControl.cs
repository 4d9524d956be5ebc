/*
 * Declares switches for the fan tachometer inputs and a secondary smart fan controller, alongside
 * the product name and fan, header and temperature-input counts. Tachometers 1 to 3 are read and
 * written together as three flags, and tachometers 4 and 5 as a pair. Each read returns its flags
 * through out parameters in the same order the matching enable call takes them.
 */
using HWMonitorSource = Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region IFanSwitchControl

    // v01.01.02
    public interface IFanSwitchControl
    {
        #region Common Information

        #region Product Name

        string ProductName { get; }

        #endregion


        #endregion


        #region Fan Header Information

        #region Fan Count

        int FanCount { get; }

        int FanControlCount { get; }

        #endregion

        #endregion


        #region Temperature Input Information

        #region Temperature Input Count

        int TemperatureInputCount { get; }

        #endregion

        #endregion


        #region PH: Just keep it for compatible under multi-platform scenario. Print sometime is hard.

        uint HealthNumber { get; }

        #endregion

        #region 06.FAN TACHOMETER AND SMART FAN CONTROL EMBEDDED CONTROLLER SWITCH

        #region 06.01.Enable / Disable FAN Tachometer Function

        void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable);

        /// <summary>
        /// Takes all three flags at once, so changing one tachometer means reading the current
        /// states first and passing the others back unchanged.
        /// </summary>
        void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable);

        #endregion

        #region 06.02.Enable / Disable FAN Tachometer 4 & Tachometer 5 Function
        void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable);

        void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable);

        #endregion

        #region 06.03.Fan Tachometer Setup

        void SetupFanTachometers();
        #endregion

        void EnableFSPI4SecondaryEnvironmentController();

        void EnableSmartFanControl4Secondary(bool bEnable);

        #endregion
    }

    #endregion

}
