/*
 * Checks whether a PMBus reading is plausible for its command code. Fan speed readings must be
 * zero or more. Every other code is treated as valid, whatever the value.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.PMBus;
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    static class PMBusValueInspection
    {
        public static Boolean IsValid(PMBusCommandCodes commandCode, Double targetValue)
        {
            Boolean bIsValid = true;

            switch (commandCode)
            {
                case PMBusCommandCodes.READ_FAN_SPEED_1:
                case PMBusCommandCodes.READ_FAN_SPEED_2:
                case PMBusCommandCodes.READ_FAN_SPEED_3:
                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        // A negative speed fails this check, and so does NaN, because any
                        // comparison with NaN is false.
                        bIsValid = targetValue >= 0d;
                        break;
                    }
            }//switch

            return bIsValid;

        }//public static Boolean IsValid(...
    }//class PMBusValueInspection
}//namespace
