/*
 * Holds one indexed float reading, with a Clone that copies both fields and an Equals that
 * compares them.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    public class ITH2RamMonitorValue
    {
        #region .Ctors(1)

        public ITH2RamMonitorValue()
            : base()
        {
            this.Index = -1;
            this.Value = 0.0f;
        }

        #endregion


        #region Properties(2)

        public Int32 Index { get; set; }
        public float Value { get; set; }

        #endregion


        /* Methods */

        #region Methods(2)

        //Public Methods
        public object Clone()
        {
            return new ITH2RamMonitorValue()
            {
                Index = this.Index,
                Value = this.Value
            };
        }

        public Boolean Equals(ITH2RamMonitorValue other)
        {
            bool result = false;

            // other must be non-null. Value is compared with !=, so readings must match exactly,
            // and a NaN Value never equals anything, not even itself.
            if (this.Index != other.Index)
                return result;

            if (this.Value != other.Value)
                return result;

            result = true;
            return result;
        }

        #endregion
    }
}
