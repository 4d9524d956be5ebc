/*
 * Builds a display title for a FanTemperatureInput. SYSTEM3, SYSTEM4 and SYSTEM5 get the fixed
 * titles E_SENSOR1 to E_SENSOR3, and every other value uses its enum name.
 */
namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class FanTemperatureInputConvertor
    {
        public static string ToTitle(FanTemperatureInput targetFanTemperatureInput)
        {
            string strRest = string.Empty;
            switch (targetFanTemperatureInput)
            {
                case FanTemperatureInput.SYSTEM3:
                    {
                        strRest = "E_SENSOR1";
                        break;
                    }
                case FanTemperatureInput.SYSTEM4:
                    {
                        strRest = "E_SENSOR2";
                        break;
                    }
                case FanTemperatureInput.SYSTEM5:
                    {
                        strRest = "E_SENSOR3";
                        break;
                    }
                default:
                    {
                        // Enum ToString returns the member name, or the number as text for a value
                        // that has no defined name.
                        strRest = targetFanTemperatureInput.ToString();
                        break;
                    }
            }
            return strRest;
        }
    }
}
