namespace Norrano.SIV.Profile
{
    /// <summary>
    /// The types of tuning selecting range.
    /// </summary>
    public enum TuningSelectingRangeTypes
    {
        /// <summary>
        /// None is selected.
        /// </summary>
        None = 0,
        /// <summary>
        /// Lower limit is selected.
        /// </summary>
        LowerLimit,
        /// <summary>
        /// Upper limit is selected.
        /// </summary>
        UpperLimit,
        /// <summary>
        /// Both limits are selected.
        /// </summary>
        Both
    };
}
