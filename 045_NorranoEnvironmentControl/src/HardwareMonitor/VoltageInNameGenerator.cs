using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Diagnostics.CodeAnalysis;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Maps voltage inputs to fixed display titles; these are not localized.
    /// </summary>
    internal static class VoltageInNameGenerator
    {
        public static string ToTitle(VoltageInputTypes targetVoltageIn)
        {
            string result = string.Empty;

            switch (targetVoltageIn)
            {
                case VoltageInputTypes.CPU_VCore:
                    result = "CPU VCore";
                    break;
                case VoltageInputTypes.CPU_VRIN:
                    result = "CPU VRIN";
                    break;
                case VoltageInputTypes.Positive3:
                    result = "+3.3V";
                    break;
                case VoltageInputTypes.Positive5:
                    result = "+5V";
                    break;
                case VoltageInputTypes.Positive12:
                    result = "+12V";
                    break;
                case VoltageInputTypes.DRAM_Channel_AB:
                    result = "DRAM CH(A/B)";
                    break;
                case VoltageInputTypes.DRAM_Channel_CD:
                    result = "DRAM CH(C/D)";
                    break;
                case VoltageInputTypes.DDRVPP_Channel_AB:
                    result = "DDRVPP CH(A/B)";
                    break;
                case VoltageInputTypes.DDRVPP_Channel_CD:
                    result = "DDRVPP CH(C/D)";
                    break;
                case VoltageInputTypes.DDRVTT_Channel_AB:
                    result = "DDRVTT CH(A/B)";
                    break;
                case VoltageInputTypes.DDRVTT_Channel_CD:
                    result = "DDRVTT CH(C/D)";
                    break;
                // Unlisted inputs get an empty title instead of throwing, so callers must handle a
                // blank name.
                default:
                    break;
            }
            return result;
        }
    }
}
