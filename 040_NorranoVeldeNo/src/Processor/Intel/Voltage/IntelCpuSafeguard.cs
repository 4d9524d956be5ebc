using System;
using Norrano.VeldeNo.Common;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// The protections the processor itself keeps in force, as safeguard flags on the voltage
    /// items: over-temperature (automatic thermal control, IA32_MISC_ENABLE bit 3), over-power
    /// (package power limit 1 enabled, MSR 0x610 bit 15) and over-current (a VR current limit set,
    /// MSR 0x601 bits 0-12).
    /// </summary>
    internal class IntelCpuSafeguard
    {
        private const uint MSR_IA32_MISC_ENABLE = 0x1A0;
        private const uint MSR_VR_CURRENT_CONFIG = 0x601;
        private const uint MSR_POWER_LIMIT = 0x610;

        public TuningSafeguardFeatures Feature
        {
            get
            {
                TuningSafeguardFeatures feature = TuningSafeguardFeatures.None;
                ulong value = 0;

                try
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLE, out value);
                    if ((value & (1UL << 3)) != 0)
                    {
                        feature |= TuningSafeguardFeatures.OTP;
                    }

                    value = 0;
                    NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out value);
                    if ((value & (1UL << 15)) != 0)
                    {
                        feature |= TuningSafeguardFeatures.OPP;
                    }

                    value = 0;
                    NativeYccMethodWrapper.ReadMSR(MSR_VR_CURRENT_CONFIG, out value);
                    if ((value & 0x1FFF) != 0)
                    {
                        feature |= TuningSafeguardFeatures.OCP;
                    }
                }
                catch (Exception)
                {
                    feature = TuningSafeguardFeatures.None;
                }

                return feature;
            }
        }
    }
}
