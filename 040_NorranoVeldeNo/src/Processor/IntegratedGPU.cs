using Norrano.VeldeNo.Common;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// Base of the processor graphics managers (Processor/Intel/Graphics, Processor/Amd/Graphics):
    /// finds the graphics function on the PCI bus by the device/vendor IDs a subclass puts in
    /// m_gpuList, and declares the clock and voltage calls each generation implements.
    /// </summary>
    public abstract class IntegratedGPU
    {
        #region Property
        public uint VendorID
        {
            get;
            protected set;
        }

        public uint DeviceVendorID
        {
            get;
            protected set;
        }

        public bool IsSupported
        {
            get;
            protected set;
        }

        public uint PciFunctionAddress
        {
            get;
            protected set;
        }

        public uint BaseAddressRegister
        {
            get;
            protected set;
        }

        protected List<uint> m_gpuList;
        #endregion

        #region Method
        /// <summary>
        /// Scans the configuration space through ports 0xCF8/0xCFC and stops at the first function
        /// whose ID dword is in m_gpuList: pPciFunctionAddress is that function's configuration
        /// address, pBaseAddressRegister the address of its first base address register (offset
        /// 0x10). Both stay 0 when nothing matches. Throws ArgumentException when the list is empty.
        /// </summary>
        protected void RetrieveBaseAddress(ref uint pPciFunctionAddress, ref uint pBaseAddressRegister)
        {
            const uint BASE_ADDRESS_VALUE = 0x80000000;

            pPciFunctionAddress = 0;
            pBaseAddressRegister = 0;

            if (m_gpuList == null || 0 == m_gpuList.Count)
                throw new ArgumentException();

            for (uint bus = 0; bus <= 0xFF; bus++)
            {
                for (uint dev = 0; dev <= 0x1F; dev++)
                {
                    for (uint func = 0; func <= 0x7; func++)
                    {
                        uint addressValue = BASE_ADDRESS_VALUE | (bus << 16) | (dev << 11) | (func << 8);

                        NativeYccMethodWrapper.gb_outpd(0x0CF8, addressValue);
                        uint registerValue = NativeYccMethodWrapper.gb_inpd(0x0CFC);

                        if (FindDeviceVenderId(registerValue, ref m_gpuList))
                        {
                            pPciFunctionAddress = addressValue;
                            pBaseAddressRegister = addressValue + 0x10;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the class code at offset 8; only a display controller (base class 3) yields its
        /// device/vendor dword, anything else leaves pDeviceVendorId 0.
        /// </summary>
        protected void RetrieveDeviceVenderId(uint pciFunctionAddress, ref uint pDeviceVendorId)
        {
            const uint DISPLAY_DEVICE_PCI = 0x3;

            pDeviceVendorId = 0;

            if (0 == pciFunctionAddress)
                throw new ArgumentException();

            NativeYccMethodWrapper.gb_outpd(0x0CF8, pciFunctionAddress + 8);
            if ((NativeYccMethodWrapper.gb_inpd(0x0CFC) >> 24) != DISPLAY_DEVICE_PCI)
                return;

            NativeYccMethodWrapper.gb_outpd(0x0CF8, pciFunctionAddress);
            pDeviceVendorId = NativeYccMethodWrapper.gb_inpd(0x0CFC);
        }

        /// <summary>
        /// Whether deviceVenderId is in the list; false for an empty list.
        /// </summary>
        protected bool FindDeviceVenderId(uint deviceVenderId, ref List<uint> pDeviceVenderIdArray)
        {
            if (pDeviceVenderIdArray == null || 0 == pDeviceVenderIdArray.Count)
                return false;

            return pDeviceVenderIdArray.IndexOf(deviceVenderId) >= 0;
        }
        #endregion

        #region Abstract
        public abstract void GetClock(out TuningConfigData pGfxClockTuningConfigData);
        public abstract void GetClock(out uint pGfxClockValue);
        public abstract void SetClock(uint newGfxClockValue);
        public abstract void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData);
        public abstract void SetVoltage(uint newGfxVoltageValue);

        /// <summary>
        /// Clock and voltage together; a manager that can apply both in one step overrides this.
        /// </summary>
        public virtual void SetClock(uint newGfxClockValue, uint newGfxVoltageValue)
        {
            SetClock(newGfxClockValue);
            SetVoltage(newGfxVoltageValue);
        }
        #endregion
    }
}
