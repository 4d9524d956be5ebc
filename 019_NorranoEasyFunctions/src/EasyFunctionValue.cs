namespace Norrano.EasyFunctions
{
    /// <summary>
    /// second generation: easy voltage
    /// current value
    /// </summary>
    public class EasyCurrentValue
    {
        #region property
        /// <summary>
        /// Index of the device whose value is set, as passed to SetCurrentValue with a collection.
        /// </summary>
        public ulong DeviceIndex { get; set; }

        public ulong CurrentValue { get; set; }
        #endregion
    }

    /// <summary>
    /// second generation: easy voltage
    /// value range
    /// </summary>
    public class EasyValueRange
    {
        #region property
        /// <summary>
        /// One range of selectable values for a device; a device may carry several in ValueRanges.
        /// </summary>
        public ulong Precision { get; set; }

        public ulong BaseValue { get; set; }

        public ulong Increment { get; set; }

        public ulong MaximumValue { get; set; }
        #endregion
    }
}
