namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    using DSC = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    /// <summary>
    /// Common contract for a fan speed data store. Exists defaults to false for stores that do not
    /// override it.
    /// </summary>
    public abstract class FanSpeedDataAccessBase
    {
        public virtual bool Exists
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// IO read interface
        /// </summary>
        /// <param name="pFanSpeedDatas">outputs</param>
        public abstract bool Read(ref DSC.FanSpeedDataCollection pFanSpeedDatas);

        /// <summary>
        /// IO write interface
        /// </summary>
        /// <param name="newFanSpeedDatas">inputs</param>
        public abstract bool Write(DSC.FanSpeedDataCollection newFanSpeedDatas);

        /// <summary>
        /// Delete IO data
        /// </summary>
        public abstract void Delete();
    }
}
