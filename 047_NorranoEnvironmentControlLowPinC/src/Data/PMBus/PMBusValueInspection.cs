/*
 * Decides whether a decoded PMBus reading is acceptable for its command. Fan speed readings must
 * be zero or positive; a value for any other command is always accepted.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    /// <summary>
    /// 
    /// </summary>
    internal static class PMBusValueInspection
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandCode"></param>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        public static bool IsValid(PMBusCommandCodes commandCode, double targetValue)
        {
            bool isValid = true;

            switch (commandCode)
            {
                case PMBusCommandCodes.READ_FAN_SPEED_1:
                case PMBusCommandCodes.READ_FAN_SPEED_2:
                case PMBusCommandCodes.READ_FAN_SPEED_3:
                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        // A fan speed of -1.0 is rejected and 0.0 is accepted. NaN fails the
                        // comparison and is rejected too.
                        isValid = (targetValue >= 0.00);
                    }
                    break;

                default:
                    {
                        isValid = true;
                    }
                    break;
            }

            return isValid;
        }
    }
}
