/*
 * Pairs a chip model and a zero-based fan index with one monitor reading, and adds a deep Clone
 * and a field-by-field Equals.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    public class ITH2RamMonitorData : IEquatable<ITH2RamMonitorData>
    {
        #region .Ctors(1)

        public ITH2RamMonitorData()
            : base()
        {
            this.Model = ChipModels.Unknown;
            // Model starts as Unknown and Index as -1, and MonitorValue is a fresh object so Clone
            // and Equals can read it right away.
            this.Index = -1;
            this.MonitorValue = new ITH2RamMonitorValue();
        }

        #endregion


        #region Properties(3)

        public ChipModels Model { get; set; }

        /// <summary>
        ///     Gets/sets a zero-based index value associated with each FAN device.
        ///     i.e. 0:FAN1, 1:FAN2, 2:FAN3 ... etc.
        /// </summary>
        public Int32 Index { get; set; }
        public ITH2RamMonitorValue MonitorValue { get; set; }

        #endregion


        /* Methods */

        #region Methods(2)

        //Public Methods
        public object Clone()
        {
            // The nested MonitorValue is cloned too, so changes to the copy's reading don't reach
            // the original.
            return new ITH2RamMonitorData()
            {
                Model = this.Model,
                Index = this.Index,
                MonitorValue = (ITH2RamMonitorValue)this.MonitorValue.Clone(),
            };
        }

        public Boolean Equals(ITH2RamMonitorData other)
        {
            bool result = false;

            // other and both MonitorValue objects must be non-null, because their members are read
            // without checks; the reading's float Value is compared exactly.
            if (this.Model != other.Model)
                return result;
            if (this.Index != other.Index)
                return result;
            if (this.MonitorValue.Index != other.MonitorValue.Index)
                return result;
            if (this.MonitorValue.Value != other.MonitorValue.Value)
                return result;

            result = true;
            return result;
        }

        #endregion
    }
}
