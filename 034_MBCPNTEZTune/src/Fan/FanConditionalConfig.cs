using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// The content of a fan configuration export file: the fan configurations with the processor
    /// vendor and group number of the machine that wrote them.
    /// </summary>
    public class FanConditionalConfig : ConditionalConfigBase<SmartFanDataPointConfig>
    {
    }
}
