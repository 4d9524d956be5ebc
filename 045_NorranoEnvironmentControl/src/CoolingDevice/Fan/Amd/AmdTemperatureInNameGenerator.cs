using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    /// <summary>
    /// Implementation of external temperature input source's name generator.
    /// </summary>
    ///適用於AMD硬體平台硬體的外部溫度輸入源的名稱。
    internal static class AmdTemperatureInNameGenerator
    {
        /// <summary>
        /// Obtain the temperature input name by the temperature input type.
        /// </summary>
        /// <param name="targetTemperatureIn"></param>
        /// <returns></returns>
        public static string ToTitle(TemperatureInputTypes targetTemperatureIn)
        {
            // AMD boards add no special names here; every type is named by the shared generator.
            return TemperatureInNameGenerator.ToTitle(targetTemperatureIn);
        }
    }
}
