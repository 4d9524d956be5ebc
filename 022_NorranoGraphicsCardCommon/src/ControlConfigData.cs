using System;

namespace Norrano.GraphicsCard.Common
{
    /// <summary>
    /// One tuning control of a graphics card. FindData.IndexOf reads TunningFeature as an AMD or
    /// NVIDIA tuning feature id.
    /// </summary>
    [Serializable]
    public class ControlConfigData
    {
        public int TunningFeature { get; set; }
    }

    /// <summary>
    /// The state of one fan mode button, held by ControlConfigDataFanButtons.
    /// </summary>
    [Serializable]
    public class FanButtonInfo
    {
    }

    /// <summary>
    /// The contract GraphicsCardEngine serves under ipc://NorranoGraphicsCardEngine/Management and
    /// that Norrano.Engine.GraphicsCard.GraphicsCardControlModule implements on the client side.
    /// </summary>
    public interface IGraphicsCardControlWrapper : IGraphicsCardControl
    {
    }
}
