/*
 * Defines the contract shared by fan speed data stores: read into a caller's collection, write a
 * collection, delete, and an Exists check that reports false unless a store overrides it.
 */
namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    public abstract class FanSpeedDataAccessBase
    {
        #region ## Construct ##
        protected FanSpeedDataAccessBase()
        {
        }
        #endregion

        #region ## Properties ##
        public virtual bool Exists
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region ## Public Methods ##
        public abstract bool Read(ref FanSpeedDataCollection pFanSpeedDatas);
        public abstract bool Write(FanSpeedDataCollection newFanSpeedDatas);
        public abstract void Delete();
        #endregion
    }
}
