using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Temperature input name generator of the Intel placement tables (the counterpart of AmdTemperatureInNameGenerator).
    /// </summary>
    internal static class IntelTemperatureInNameGenerator
    {
        /// <summary>
        /// Obtain the temperature input name by the temperature input type.
        /// </summary>
        /// <param name="targetTemperatureIn"></param>
        /// <returns></returns>
        public static string ToTitle(TemperatureInputTypes targetTemperatureIn)
        {
            // Intel boards add no special names; every type is named by the shared generator.
            return TemperatureInNameGenerator.ToTitle(targetTemperatureIn);
        }
    }
}
