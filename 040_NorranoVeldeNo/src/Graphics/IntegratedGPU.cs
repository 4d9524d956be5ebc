/*
 * Base for integrated GPU drivers that finds the graphics function by probing PCI configuration
 * space through I/O ports 0xCF8 and 0xCFC. It then checks the function's class and its combined
 * device/vendor ID against m_gpuList. Subclasses fill m_gpuList first and call
 * RetrieveBaseAddress. They then pass the returned address to RetrieveDeviceVenderId, pass the
 * resulting ID to FindDeviceVenderId, and store the results through the protected setters. Each
 * port access writes an address dword to 0xCF8 and reads the selected register from 0xCFC, so two
 * such pairs must not interleave.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics
{
    abstract class IntegratedGPU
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

        public bool Supported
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

        /// <summary>
        /// Supported combined IDs. Subclass constructors create and fill the list, and the scan and
        /// ID-read helpers require it to be non-empty.
        /// </summary>
        protected List<uint> m_gpuList;
        #endregion

        #region Method
        protected void RetrieveBaseAddress(ref uint pPciFunctionAddress, ref uint pBaseAddressRegister)
        {
            const uint BASE_ADDRESS_VALUE = 0x80000000;

            uint bus = 0;
            uint dev = 0;
            uint func = 0;
            uint offset = 0;

            uint registerAdress = 0;
            uint addressValue = 0;
            uint registerValue = 0;

            pPciFunctionAddress = 0;
            pBaseAddressRegister = 0;

            // Throws ArgumentException when no IDs are listed, before any port is touched.
            if (0 == m_gpuList.Count)
                throw new ArgumentException();

            try
            {
                // Bus
                for (bus = 0; bus <= 0xFF /* MAX_BUS_NUMBER */; bus++)
                {
                    // Device
                    for (dev = 0; dev <= 0xF /* MAX_DEVICE_NUMBER */; dev ++)
                    {
                        // Function
                        for (func = 0; func <= 0x7 /* MAX_FUNCTION_NUMBER */; func ++)
                        {
                            addressValue = BASE_ADDRESS_VALUE;
                            // Offset stays 0, so the dword read is the first configuration
                            // register, which holds the device and vendor IDs. Example: bus 0,
                            // device 2, function 0 gives 0x80000000 | 0x1000 = 0x80001000.
                            addressValue |= ((bus << 15) | (dev << 11) | (func << 8) | offset);
                            NativeAPI.NativeYccMethods.gb_outpd(0x0CF8, addressValue);
                            registerValue = NativeAPI.NativeYccMethods.gb_inpd(0x0CFC);

                            if(true == FindDeviceVenderId(registerValue, ref m_gpuList))
                            {
                                // Address of configuration offset 0x10 of the matching function. A
                                // non-zero value here also ends the device and bus loops.
                                registerAdress = addressValue + 0x10;
                                break;
                            }
                        }

                        if(registerAdress > 0)
                            break;
                    }

                    if(registerAdress > 0)
                        break;
                }

            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if(registerAdress > 0)
                    pBaseAddressRegister = registerAdress;

                // addressValue is non-zero after the first probe. Without a match, the caller
                // still gets the last probed address while pBaseAddressRegister stays 0.
                if(addressValue > 0)
                    pPciFunctionAddress = addressValue;
            }
        }

        protected void RetrieveDeviceVenderId(uint pciFunctionAddress, ref uint pDeviceVendorId)
        {
            uint addressValue = 0;
            uint registerValue = 0;
            const uint DISPLAY_DEVICE_PCI = 0x3;
            uint deviceVenderId = 0;

            pDeviceVendorId = 0;

            if (0 == pciFunctionAddress)
                throw new ArgumentException();

            if (0 == m_gpuList.Count)
                throw new ArgumentException();

            // The top byte of the dword at offset 8 is the PCI base class, and 3 is the
            // display-controller class. Any other class returns with pDeviceVendorId 0.
            addressValue = pciFunctionAddress + 8;
            NativeAPI.NativeYccMethods.gb_outpd(0x0CF8, addressValue);
            registerValue = NativeAPI.NativeYccMethods.gb_inpd(0x0CFC);
            registerValue >>= 24;

            if (registerValue != DISPLAY_DEVICE_PCI)
                return;

            addressValue -= 8;
            NativeAPI.NativeYccMethods.gb_outpd(0x0CF8, addressValue);
            deviceVenderId = NativeAPI.NativeYccMethods.gb_inpd(0x0CFC);

            if (0 < deviceVenderId)
                pDeviceVendorId = deviceVenderId;
        }

        protected bool FindDeviceVenderId(uint deviceVenderId, ref List<uint> pDeviceVenderIdArray)
        {
            bool boolRet = false;

            if (0 == pDeviceVenderIdArray.Count)
                return boolRet;

            // True only when the exact combined ID is listed; an empty list gives false.
            boolRet = (0 <= pDeviceVenderIdArray.IndexOf(deviceVenderId)) ? true : false;

            return boolRet;
        }
        #endregion

        #region Abstract
        abstract public void GetData(ref List<TuningConfigData> pTunningConfigDatas);
        abstract public void GetFrequency(out uint pClockValue);
        abstract public void SetFrequency(uint clockValue);
        #endregion
    }
}
