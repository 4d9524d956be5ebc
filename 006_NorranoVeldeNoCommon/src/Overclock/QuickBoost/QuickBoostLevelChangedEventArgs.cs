namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    using System;

    /// <summary>
    /// Quick Boost level changed event Args.
    /// </summary>
    [Serializable]
    public class QuickBoostLevelChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public QuickBoostLevelChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Current new level
        /// </summary>
        public QuickBoostLevels NewLevel { get; set; }
    }
}
