using Microsoft.Win32;
using Norrano.Processor;
using Norrano.WinRegistry;

namespace Norrano.Diagnostics
{
    /// <summary>
    /// Keeps the processor vendor and signature that ProcessorInterpretor found, under
    /// HKLM\SOFTWARE\Norrano\ThermalConsole\HardwareAid, so that later calls need not ask again.
    /// </summary>
    public class HardwareAid
    {
        private const string REG_DEFAULT_PROJECT_NAME = "ThermalConsole";
        private const string REG_SUBKEY_FOLDER = "HardwareAid";
        private const string REG_CPU_MANUFACTURER_NAME = "ProcessorManufacturer";
        private const string REG_CPU_SIGNATURE_NAME = "ProcessorSignature";

        private readonly RegistryKeyHandle m_regHandler = new RegistryKeyHandle();
        private readonly string m_subkeyPath;

        public HardwareAid()
            : this(REG_DEFAULT_PROJECT_NAME)
        {
        }

        /// <summary>
        /// The record kept under another product root folder (HKLM\SOFTWARE\Norrano\[root]\HardwareAid).
        /// </summary>
        private HardwareAid(string rootFolder)
        {
            m_subkeyPath = RegistryNorranoKeyPath.Get(rootFolder, true, REG_SUBKEY_FOLDER);
        }

        /// <summary>
        /// Hardware-change detection: true when the processor recorded under the root folder
        /// (vendor and signature) is not the one CPUID reports now on the first logical processor.
        /// No record, or a CPUID that can't be read, counts as unchanged. A query only: the record
        /// is left as it is.
        /// </summary>
        public static bool IsDifferentState(string rootFolder)
        {
            string recordedManufacturer = string.Empty;
            uint recordedSignature = 0;
            uint eax, ebx, ecx, edx;

            if (string.IsNullOrWhiteSpace(rootFolder))
            {
                rootFolder = REG_DEFAULT_PROJECT_NAME;
            }

            try
            {
                new HardwareAid(rootFolder).Read(ref recordedManufacturer, ref recordedSignature);
                if (string.IsNullOrWhiteSpace(recordedManufacturer) || recordedSignature == 0)
                {
                    return false;
                }

                if (!NativeCpuidMethods.CPUID(0, 0, 1, out eax, out ebx, out ecx, out edx))
                {
                    return false;
                }
                // The vendor string is EBX, EDX, ECX ("GenuineIntel"); the record names the vendor
                // as ProcessorInterpretor writes it ("Intel" or "AMD").
                bool isIntelNow = (ebx == 0x756E6547 && edx == 0x49656E69 && ecx == 0x6C65746E);
                bool isIntelRecorded = (string.Compare(recordedManufacturer, "intel", true) == 0);

                NativeCpuidMethods.CPUID(1, 0, 1, out eax, out ebx, out ecx, out edx);
                return (isIntelNow != isIntelRecorded) || (eax != recordedSignature);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Nothing recorded yet gives an empty vendor and a signature of 0.
        /// </summary>
        public void Read(ref string pProcessorManufacturer, ref uint pProcessorSignature)
        {
            m_regHandler.ReadStringValue(RegistryHive.LocalMachine, m_subkeyPath, REG_CPU_MANUFACTURER_NAME, out pProcessorManufacturer);
            m_regHandler.ReadDwordValue(RegistryHive.LocalMachine, m_subkeyPath, REG_CPU_SIGNATURE_NAME, out pProcessorSignature);
        }

        public void WriteProcessor(string processorManufacturer, uint processorSignature)
        {
            m_regHandler.WriteStringValue(RegistryHive.LocalMachine, m_subkeyPath, REG_CPU_MANUFACTURER_NAME, processorManufacturer);
            m_regHandler.WriteDwordValue(RegistryHive.LocalMachine, m_subkeyPath, REG_CPU_SIGNATURE_NAME, processorSignature);
        }
    }
}
