/*
 * Holds three unsigned settings (a run flag, a voltage reset flag and a ratio) that
 * ProcessorSettingRecordFile serializes to and from an XML file. A flag counts as set only when it
 * equals 1.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion  // StyleCop

namespace Norrano.StressTest.SettingRecords
{
    public class ProcessorOverclockFlag
    {
        // Constructors
        public ProcessorOverclockFlag()
        {
            this.RunFlag = 0;
            this.VoltageResetFlag = 0;
            this.Ratio = 0;
        }

        // Properties
        public uint RunFlag
        {
            get;
            set;
        }

        public uint VoltageResetFlag
        {
            get;
            set;
        }

        public uint Ratio
        {
            get;
            set;
        }

        // Methods
        public object Clone()
        {
            // All fields are value types, so this shallow copy is independent of the original.
            return this.MemberwiseClone(); // System::Object // A shallow copy of the current object.
        }
    }
}
