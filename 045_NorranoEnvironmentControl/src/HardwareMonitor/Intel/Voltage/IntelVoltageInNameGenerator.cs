/*
 * Maps voltage-input identifiers to display titles for processor and chipset rails, and hands any
 * identifier without an entry here to the shared VoltageInNameGenerator.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage
{
    internal static class IntelVoltageInNameGenerator
    {
        /// <summary>
        /// A stateless lookup. Most listed members map to their own name with underscores turned
        /// into spaces. CPU_1d05, PCH_1d8 and PCH_0d82 instead read as 1.05V, 1.8V and 0.82V.
        /// </summary>
        public static string ToTitle(VoltageInputTypes targetVoltageIn)
        {
            string hr = string.Empty;

            switch (targetVoltageIn)
            {
                case VoltageInputTypes.CPU_VRIN:
                    hr = "CPU VRIN"; break;
                case VoltageInputTypes.CPU_VAXG:
                    hr = "CPU VAXG"; break;
                case VoltageInputTypes.CPU_VCCSA:
                    hr = "CPU VCCSA"; break;
                // This is the only entry whose wording does not follow the order of the member
                // name, so anyone searching for the displayed text must look for "Internal CPU
                // Vcore".
                case VoltageInputTypes.CPU_VCoreInternal:
                    hr = "Internal CPU Vcore"; break;
                case VoltageInputTypes.CPU_VCCIO:
                    hr = "CPU VCCIO"; break;
                case VoltageInputTypes.CPU_MESH:
                    hr = "CPU MESH"; break;
                case VoltageInputTypes.CPU_VCCIN_AUX:
                    hr = "CPU VCCIN AUX"; break;
                case VoltageInputTypes.CPU_1d05:
                    hr = "CPU 1.05V"; break;
                case VoltageInputTypes.CPU_VDD2:
                    hr = "CPU VDD2"; break;
                case VoltageInputTypes.CPU_VNNAON:
                    hr = "CPU VNNAON"; break;
                case VoltageInputTypes.CPU_DLVRin_Vcore:
                    hr = "CPU DLVRin Vcore"; break;
                case VoltageInputTypes.VCCIN:
                    hr = "VCCIN"; break;
                case VoltageInputTypes.VCCVNN:
                    hr = "VCCVNN"; break;
                case VoltageInputTypes.VCCDHV:
                    hr = "VCCDHV"; break;
                case VoltageInputTypes.VCCINFAON:
                    hr = "VCCINFAON"; break;
                case VoltageInputTypes.VCCFAEHV:
                    hr = "VCCFAEHV"; break;
                case VoltageInputTypes.VCCFAFIVRA:
                    hr = "VCCFAFIVRA"; break;
                case VoltageInputTypes.PCH_Core:
                    hr = "PCH Core"; break;
                case VoltageInputTypes.PCH_1d8:
                    hr = "PCH 1.8V"; break;
                case VoltageInputTypes.PCH_0d82:
                    hr = "PCH 0.82V"; break;
                // Every member not listed above falls through to the shared generator. A title
                // specific to this class therefore needs its own case here to replace the shared
                // result, and removing a case here changes that member's title to whatever the
                // shared generator returns.
                default:
                    hr = VoltageInNameGenerator.ToTitle(targetVoltageIn);
                    break;
            }
            return hr;
        }
    }
}
