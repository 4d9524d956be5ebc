/*
 * Event data naming the NVIDIA tuning feature that changed, serializable for passing by value.
 */
namespace Norrano.GraphicsCard.Common.Nvidia
{
    using System;

    [Serializable]
    public class NvidiaGeForceConfigChangedEventArgs : EventArgs
    {
        #region Properties

        public NvidiaTunningFeatures Feature { get; set; }
        #endregion
    }
}
