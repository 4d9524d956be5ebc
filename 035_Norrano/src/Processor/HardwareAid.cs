using Microsoft.Win32;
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
        private readonly string m_subkeyPath = RegistryNorranoKeyPath.Get(REG_DEFAULT_PROJECT_NAME, true, REG_SUBKEY_FOLDER);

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
