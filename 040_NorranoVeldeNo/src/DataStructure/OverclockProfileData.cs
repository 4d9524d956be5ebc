/*
 * Plain record holding the raw unsigned value of one overclock setting, keyed by ApplicationId,
 * which FindData.IndexOf uses to locate it in a list; new records start editable with id 0.
 */
using System;

namespace Norrano.VeldeNo.DataStructure
{
    public class OverclockProfileData
    {
        public OverclockProfileData()
        {
            this.ApplicationId = 0;
            this.Type = TuningConfigDataType.None;
            this.CurrentValue = 0;
            this.IsEditable = true;
        }

        #region Properties
        public int ApplicationId { get; set; }
        public TuningConfigDataType Type { get; set; }
        public uint CurrentValue { get; set; }
        public bool IsEditable { get; set; }
        #endregion Properties
    }
}
