using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.PowerManagement.ComprehensiveManagement
{
    /// <summary>
    /// Base of the regulators that set the voltage regulator up (input voltage, current and
    /// under-voltage limits) for a core count and maximum core ratio. The mode follows from the
    /// processor's own ratios: up to the non-turbo ratio (MSR_PLATFORM_INFO 0xCE bits 15:8) Base,
    /// up to the highest turbo ratio (MSR_TURBO_RATIO_LIMIT 0x1AD bits 7:0) Standard, up to
    /// TURBO_HEADROOM ratios above it Turbo, beyond that HighPerformance.
    /// </summary>
    public abstract class ProcessorFrequencyPowerRegulatorBase
    {
        private const uint MSR_PLATFORM_INFO = 0xCE;
        private const uint MSR_TURBO_RATIO_LIMIT = 0x1AD;
        private const uint TURBO_HEADROOM = 4;

        protected SMBusCommand m_smbusCommandManager;

        public bool IsSupported { get; protected set; }

        public uint EasyVoltageGroupNumber { get; protected set; }

        public abstract bool Setup(uint sourceNumberOfCores, uint sourceMaxCoreRatio);

        protected bool RetrievePowerEnhancementModes(uint sourceNumberOfCores, uint sourceMaxCoreRatio, out PowerEnhancementModes destinationMode)
        {
            ulong platformInfo = 0;
            ulong turboRatioLimit = 0;
            uint nonTurboRatio = 0;
            uint maxTurboRatio = 0;

            destinationMode = PowerEnhancementModes.Base;

            if (NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out platformInfo) != 0) { return false; }
            nonTurboRatio = (uint)((platformInfo >> 8) & 0xFF);
            maxTurboRatio = nonTurboRatio;
            if (NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboRatioLimit) == 0 && (turboRatioLimit & 0xFF) > nonTurboRatio)
            {
                maxTurboRatio = (uint)(turboRatioLimit & 0xFF);
            }

            if (sourceMaxCoreRatio <= nonTurboRatio)
            {
                destinationMode = PowerEnhancementModes.Base;
            }
            else if (sourceMaxCoreRatio <= maxTurboRatio)
            {
                destinationMode = PowerEnhancementModes.Standard;
            }
            else if (sourceMaxCoreRatio <= maxTurboRatio + TURBO_HEADROOM)
            {
                destinationMode = PowerEnhancementModes.Turbo;
            }
            else
            {
                destinationMode = PowerEnhancementModes.HighPerformance;
            }

            return true;
        }
    }
}
