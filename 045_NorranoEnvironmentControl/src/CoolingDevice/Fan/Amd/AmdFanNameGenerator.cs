using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    /// <summary>
    /// Fan name generator.
    /// </summary>
    /// 適用於AMD平台硬體的風扇名稱。
    internal static class AmdFanNameGenerator
    {
        /// <summary>
        /// Obtain the fan name by the specific fan position.
        /// </summary>
        /// <param name="targetFanPosition"></param>
        /// <returns></returns>
        public static string ToTitle(FanPositions targetFanPosition)
        {
            string fanName = string.Empty;

            // Only PCH gets its name on AMD boards from this class; every other position uses the
            // shared generator.
            if (targetFanPosition == FanPositions.PCH)
            {
                fanName = "PCH";
            }
            else
            {
                fanName = FanNameGenerator.ToTitle(targetFanPosition);
            }

            return fanName;
        }
    }
}
