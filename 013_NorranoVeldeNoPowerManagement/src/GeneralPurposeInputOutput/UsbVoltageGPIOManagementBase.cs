using System;
using System.Runtime.InteropServices;

using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput
{
    /// <summary>
    /// Switches a USB port's power through the chipset GPIO that enables its voltage regulator.
    /// A PowerGPIOAddressDescription gives the GPIO's 32-bit memory-mapped pad register (physical
    /// address) and the output bit(s): set = the port's power is on.
    /// </summary>
    public abstract class UsbVoltageGPIOManagementBase
    {
        private const uint PAD_REGISTER_LENGTH = 4;

        /// <summary>
        /// True when the GPIO output bits under the mask are set.
        /// </summary>
        public bool IsEnable(PowerGPIOAddressDescription sourceGPIOAddress)
        {
            uint value = 0;

            if (sourceGPIOAddress == null) { return false; }
            if (!ReadPadRegister(sourceGPIOAddress.Address, out value)) { return false; }

            return (value & sourceGPIOAddress.ValueMask) != 0;
        }

        /// <summary>
        /// Sets (bEnable) or clears the GPIO output bits under the mask, keeping the pad's other bits.
        /// </summary>
        public bool Enable(PowerGPIOAddressDescription sourceGPIOAddress, bool bEnable)
        {
            uint value = 0;

            if (sourceGPIOAddress == null) { return false; }
            if (!ReadPadRegister(sourceGPIOAddress.Address, out value)) { return false; }

            value = bEnable ? (value | sourceGPIOAddress.ValueMask) : (value & ~sourceGPIOAddress.ValueMask);

            return WritePadRegister(sourceGPIOAddress.Address, value);
        }

        private static bool ReadPadRegister(uint physicalAddress, out uint value)
        {
            IntPtr mapped = IntPtr.Zero;
            value = 0;

            try
            {
                mapped = NativeYccMethodWrapper.MapMem(physicalAddress, PAD_REGISTER_LENGTH);
                if (mapped == IntPtr.Zero) { return false; }
                value = unchecked((uint)Marshal.ReadInt32(mapped));
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (mapped != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(mapped, PAD_REGISTER_LENGTH); }
            }
        }

        private static bool WritePadRegister(uint physicalAddress, uint value)
        {
            IntPtr mapped = IntPtr.Zero;

            try
            {
                mapped = NativeYccMethodWrapper.MapMem(physicalAddress, PAD_REGISTER_LENGTH);
                if (mapped == IntPtr.Zero) { return false; }
                Marshal.WriteInt32(mapped, unchecked((int)value));
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (mapped != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(mapped, PAD_REGISTER_LENGTH); }
            }
        }
    }
}
