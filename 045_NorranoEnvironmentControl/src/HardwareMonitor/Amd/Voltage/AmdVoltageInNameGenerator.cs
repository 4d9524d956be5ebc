/*
 * Turns a voltage input type into a display title for the AMD monitor. Inputs specific to this
 * platform get fixed labels in the switch, and every other value is handed to the shared
 * VoltageInNameGenerator. Whatever text results is checked last, so a blank title from either path
 * becomes a generic placeholder.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage
{
    internal static class AmdVoltageInNameGenerator
    {
        /// <summary>
        /// Returns a non-blank title for every value passed in, including enum values that none of
        /// the cases name.
        /// </summary>
        public static string ToTitle(VoltageInputTypes targetVoltageIn)
        {
            string targetVoltageInName = string.Empty;

            switch (targetVoltageIn)
            {
                case VoltageInputTypes.CPU_VCore:
                    targetVoltageInName = "CPU Vcore";
                    break;
                case VoltageInputTypes.CPU_VCoreSoc:
                    targetVoltageInName = "CPU Vcore SOC";
                    break;
                case VoltageInputTypes.CPU_VCore_Misc:
                    targetVoltageInName = "CPU VCORE MISC";
                    break;
                case VoltageInputTypes.CPU_VDD11_S3:
                    targetVoltageInName = "CPU VDD11 S3";
                    break;
                case VoltageInputTypes.CPU_VDD18:
                    targetVoltageInName = "CPU VDD18";
                    break;
                case VoltageInputTypes.CPU_VDD18_S5:
                    targetVoltageInName = "CPU VDD18 S5";
                    break;
                case VoltageInputTypes.CPU_VDDIO_MEM:
                    targetVoltageInName = "CPU VDDIO MEM";
                    break;
                case VoltageInputTypes.PCH_Core:
                    targetVoltageInName = "Chipset Core";
                    break;
                case VoltageInputTypes.PM_CLDO12:
                    targetVoltageInName = "PM_CLDO12";
                    break;
                case VoltageInputTypes.PM_VCC18:
                    targetVoltageInName = "PM_VCC18";
                    break;
                case VoltageInputTypes.PM_VDD1V:
                    targetVoltageInName = "PM_VDD1V";
                    break;
                default:
                    // Values without an AMD-specific label, such as a common input type or an
                    // undefined enum number, take whatever title the shared generator gives.
                    targetVoltageInName = VoltageInNameGenerator.ToTitle(targetVoltageIn);
                    break;
            }

            // The delegated call may return null, empty or whitespace. Each of those is replaced,
            // so callers can show the result without checking it first.
            if (string.IsNullOrEmpty(targetVoltageInName) || string.IsNullOrWhiteSpace(targetVoltageInName))
            {
                targetVoltageInName = "unknown voltage";
            }

            return targetVoltageInName;
        }
    }
}
