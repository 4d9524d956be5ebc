using System;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// <para>The Flags that used to the Auto Fan Stop mode config.</para>
    /// </summary>
    [
        Flags()
    ]
    internal enum AutoFanStopChangeFlags
    {
        /// <summary>
        /// Flags mark which auto fan stop settings have changed, so a write can touch only those.
        /// For example, Enable | TemperatureMin gives 0x03.
        /// </summary>
        None = 0,
        
        Enable = 0x01,
        TemperatureMin = 0x02,
        TemperatureDelta = 0x04,

        TemperatureInSelection = 0x08,
    }
}
