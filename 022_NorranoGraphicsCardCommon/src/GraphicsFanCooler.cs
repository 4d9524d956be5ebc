using System;

namespace Norrano.GraphicsCard.Common
{
    /// <summary>
    /// One fan cooler as the NVIDIA client fan cooler interface describes it (filled by
    /// Norrano.GraphicsCard.Nvidia.GraphicsConverter).
    /// </summary>
    [Serializable]
    public class GraphicsFanCoolerInformation
    {
        public int CoolerId { get; set; }

        public bool TachometerSupported { get; set; }

        public uint RPMMinimum { get; set; }

        public uint RPMMaximum { get; set; }
    }

    /// <summary>
    /// The current reading of one fan cooler (filled by Norrano.GraphicsCard.Nvidia.GraphicsConverter).
    /// </summary>
    [Serializable]
    public class GraphicsFanCoolerStatus
    {
        public int CoolerId { get; set; }

        public uint RPMCurrent { get; set; }

        public uint LevelMinimum { get; set; }

        public uint LevelMaximum { get; set; }

        public uint LevelTarget { get; set; }
    }
}
