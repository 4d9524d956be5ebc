using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Fan name generator of the Intel placement tables (the counterpart of AmdFanNameGenerator).
    /// </summary>
    internal static class IntelFanNameGenerator
    {
        /// <summary>
        /// Obtain the fan name by the specific fan position.
        /// </summary>
        /// <param name="targetFanPosition"></param>
        /// <returns></returns>
        public static string ToTitle(FanPositions targetFanPosition)
        {
            // Intel boards add no special names; every position is named by the shared generator.
            return FanNameGenerator.ToTitle(targetFanPosition);
        }
    }
}
