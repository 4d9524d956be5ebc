/*
 * Maps BIOS fan control mode numbers to FanSpeedControlModes and back.
 */
namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS
{
    public static class FanControlModeConvertor
    {
        /// <summary>
        /// Only 2 maps to PWM; every other number, including 0 and 1, gives Voltage.
        /// </summary>
        public static FanSpeedControlModes To(int sourceFanControlModeValue)
        {
            FanSpeedControlModes resutl = FanSpeedControlModes.Voltage;

            switch (sourceFanControlModeValue)
            {
                case 2:
                    resutl = FanSpeedControlModes.PWM;
                    break;
                default:
                    resutl = FanSpeedControlModes.Voltage;
                    break;
            }

            return resutl;
        }

        /// <summary>
        /// Voltage gives 1, PWM gives 2 and any other mode gives 0. Voltage and PWM therefore
        /// survive a round trip, while Auto becomes 0 and comes back as Voltage.
        /// </summary>
        public static int To(FanSpeedControlModes sourceFanControlMode)
        {
            int result = 0;

            switch (sourceFanControlMode)
            {
                case FanSpeedControlModes.Voltage:
                    result = 1;
                    break;
                case FanSpeedControlModes.PWM:
                    result = 2;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }
    }
}
