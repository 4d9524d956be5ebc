namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application interface of fan calibration data files.
    /// </summary>
    public interface IFanCalibrateFile
    {
        /// <summary>
        /// Check whether calibration files exist or not.
        /// </summary>
        /// <returns>Return True if exist, otherwise return False.</returns>
        bool IsCalibrateFileExist();

        /// <summary>
        /// Check whether calibration file of the specified fan control index exist or not.
        /// </summary>
        /// <param name="fanControlIndex">Fan control index.</param>
        /// <returns>Return True if exist, otherwise return False.</returns>
        bool IsCalibrateFileExist(int fanControlIndex);

        /// <summary>
        /// Read calibration data of the specified fan control.
        /// </summary>
        /// <param name="fanControlIndex">Fan control index.</param>
        /// <param name="pFanSpeedDatas">Returned fan speed data.</param>
        void ReadCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas);

        /// <summary>
        /// Write calibration data of the specified fan control.
        /// </summary>
        /// <param name="fanControlIndex">Fan control index.</param>
        /// <param name="pFanSpeedDatas">Fan speed data to write.</param>
        void WriteCalibrateData(int fanControlIndex, ref FanSpeedDataCollection pFanSpeedDatas);

        /// <summary>
        /// Delete calibration data of the specified fan control.
        /// </summary>
        /// <param name="fanControlIndex">Fan control index.</param>
        void DeleteCalibrateData(int fanControlIndex);
    }
}
