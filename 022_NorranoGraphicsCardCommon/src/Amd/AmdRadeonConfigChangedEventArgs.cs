/*
 * Event data naming the AMD tuning feature that changed, serializable for passing by value.
 */
namespace Norrano.GraphicsCard.Common.Amd
{
    using System;

    [Serializable]
    public class AmdRadeonConfigChangedEventArgs : EventArgs
    {
        #region Properties

        public AmdRadeonTunningFeatures Feature { get; set; }
        #endregion
    }
}
