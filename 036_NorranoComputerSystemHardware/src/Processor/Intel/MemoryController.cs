using System;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Processor.Intel;
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// The memory controller of an Intel client processor, by its die code name (IntelCPU.
    /// DieCodeName). GetRatio reads the DRAM clock the firmware set from MCHBAR (host bridge
    /// 0:0.0 offset 0x48): MC_BIOS_REQ at +0x5E00 (bit 4: 100 MHz reference instead of 133.33 MHz)
    /// and MC_BIOS_DATA at +0x5E04 (bits 3:0: the QCLK ratio). The ratio given is the memory's
    /// transfer rate over a 100 MHz base clock (DDR: two transfers per QCLK), so that base clock
    /// times ratio is the rate callers show (DDR4-2666: QCLK ratio 10 at 133.33 MHz, ratio 26.67).
    /// Processors with another layout (before Sandy Bridge, Alder Lake on) give 0.
    /// </summary>
    public class MemoryController
    {
        private const UInt32 MCHBAR_REGISTER = 0x48;
        private const UInt32 MC_BIOS_REQ = 0x5E00;
        private const UInt32 MC_BIOS_DATA = 0x5E04;

        private readonly IntelCodeNames m_codeName;

        public MemoryController(string dieCodeName)
        {
            m_codeName = IntelCpuConvert.ToCodeName(dieCodeName ?? string.Empty);
        }

        public void GetRatio(out float pMemoryRatio)
        {
            UInt32 request = 0;
            UInt32 data = 0;
            float referenceClock = 0;

            pMemoryRatio = 0;

            switch (m_codeName)
            {
                case IntelCodeNames.SandyBridge:
                case IntelCodeNames.IvyBridge:
                case IntelCodeNames.SandyBridgeE:
                case IntelCodeNames.IvyBridgeE:
                case IntelCodeNames.Haswell:
                case IntelCodeNames.Broadwell:
                case IntelCodeNames.HaswellE:
                case IntelCodeNames.BroadwellE:
                case IntelCodeNames.Skylake:
                case IntelCodeNames.SkylakeX:
                case IntelCodeNames.KabyLake:
                case IntelCodeNames.KabylakeX:
                case IntelCodeNames.CoffeeLake:
                case IntelCodeNames.CometLake:
                case IntelCodeNames.RocketLake:
                    break;
                default:
                    return;
            }

            UInt64 mchbar = PCIConfigurationSpaceAccess.ReadUInt32(new PCIAddress(0, 0, 0), MCHBAR_REGISTER);
            if ((mchbar & 0x1) == 0)
            {
                return;
            }
            mchbar &= 0xFFFFFFFEUL;

            if (!ReadMmio(mchbar + MC_BIOS_REQ, out request) || !ReadMmio(mchbar + MC_BIOS_DATA, out data))
            {
                return;
            }

            referenceClock = ((request >> 4) & 0x1) == 1 ? 100.0f : (400.0f / 3.0f);
            pMemoryRatio = (float)Math.Round((data & 0xF) * referenceClock * 2 / 100.0f, 2);
        }

        private static bool ReadMmio(UInt64 physicalAddress, out UInt32 pValue)
        {
            IntPtr mapped = IntPtr.Zero;

            pValue = 0;
            mapped = NativeYccMethodWrapper.MapMem((uint)physicalAddress, 4);
            if (mapped == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                unsafe
                {
                    pValue = *(UInt32*)mapped.ToPointer();
                }
            }
            finally
            {
                NativeYccMethodWrapper.UnMapMem(mapped, 4);
            }

            return true;
        }
    }
}
