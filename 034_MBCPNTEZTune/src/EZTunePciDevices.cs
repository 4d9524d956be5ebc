/*
 * Reads PCI configuration space through the legacy I/O ports 0xCF8 and 0xCFC, using port-access
 * functions imported from a native library, to fetch the identifying dword of the LPC controller.
 * ReadDeviceVendorID picks the bus, device and function from the CPU vendor. It then confirms that
 * the device's class code is an ISA bridge and reads offset 0x00. A failure at any step leaves the
 * result at zero.
 */
using System;
using System.Runtime.InteropServices;
using Norrano.Processor;

namespace MB.CPNT.EZTune
{
    internal class EZTunePciDevices
    {
        private const uint VAL_CLASSCODE_ISA_BRIDGE = 0x060100; //[ref.] PCI_CODE_AND_ID_NUMBER, Revision 1.1, June 24, 2014

        [DllImport("YccDrvv3.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern void gb_outpd(uint Port, uint DataValue);

        [DllImport("YccDrvv3.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint gb_inpd(uint Port);

        /// <summary>
        /// Only LPCController does any work; Unknown and any other type return zero. The value is
        /// the whole dword at offset 0x00, whose low 16 bits are the vendor ID and high 16 bits the
        /// device ID.
        /// </summary>
        public void ReadDeviceVendorID(EZTunePciDeviceTypes pciDeviceSelection, out uint pciDeviceVendorID)
        {
            ProcessorVendors cpuVendor = 0;
            uint productID = 0;
            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;
            uint classCode = 0;

            pciDeviceVendorID = 0;

            if (pciDeviceSelection == EZTunePciDeviceTypes.Unknown)
            {
                return;
            }

            if (pciDeviceSelection == EZTunePciDeviceTypes.LPCController)
            {
                ProcessorInterpretor.GetManuature(out cpuVendor, out productID);

                if (this.RetrieveLPCControllerFunctionAddress(cpuVendor, out busNumber, out deviceNumber, out functionNumber))
                {
                    this.ReadClassCode(busNumber, deviceNumber, functionNumber, out classCode);

                    if (classCode == VAL_CLASSCODE_ISA_BRIDGE) //Check whether the device is LPC Controller
                    {
                        this.ReadRawValue(busNumber, deviceNumber, functionNumber, 0x00, out pciDeviceVendorID);
                    }
                }
            }
        }

        /// <summary>
        /// Uses fixed locations: Intel at bus 0, device 31, function 0, and AMD at bus 0, device
        /// 20, function 3. Other vendors return false, and the caller then reads nothing.
        /// </summary>
        private bool RetrieveLPCControllerFunctionAddress(ProcessorVendors cpuVendor, out uint busNumber, out uint deviceNumber, out uint functionNumber)
        {
            bool result = true;

            busNumber = 0;
            deviceNumber = 0;
            functionNumber = 0;

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    busNumber = 0;
                    deviceNumber = 31;
                    functionNumber = 0;
                    break;

                case ProcessorVendors.Amd:
                    busNumber = 0;
                    deviceNumber = 20;
                    functionNumber = 3;
                    break;

                default:
                    result = false;
                    break;

            }
            return result;
        }

        private void ReadClassCode(uint busNumber, uint deviceNumber, uint functionNumber, out uint pClassCode)
        {
            uint rawValue = 0;
            pClassCode = 0;

            // Offset 0x08 holds the revision ID in its low byte and the 24-bit class code above
            // it. Shifting right by 8 drops the revision, so 0x06010005 becomes 0x060100.
            this.ReadRawValue(busNumber, deviceNumber, functionNumber, 0x08, out rawValue);

            if (rawValue > 0)
            {
                pClassCode = rawValue >> 8;
            }
        }

        private void ReadRawValue(uint busNumber, uint deviceNumber, uint functionNumber, uint rawValueOffset, out uint pRawValue)
        {
            uint cfgaddress = 0;
            uint cfgbus = 0;
            uint cfgdev = 0;
            uint cfgfun = 0;
            uint cfgreg = 0;
            uint cfgenable = 0x80000000;
            uint regData = 0;

            pRawValue = 0;

            try
            {
                cfgbus = busNumber;
                cfgdev = deviceNumber;
                cfgfun = functionNumber;
                cfgreg = rawValueOffset;

                cfgaddress = cfgenable;
                // Builds the configuration address with the enable bit 31, the bus in bits 16 to
                // 23, the device in bits 11 to 15, the function in bits 8 to 10 and the register
                // offset below. Device 31, function 0 at offset 0x08 gives 0x80000000 | 0xF800 |
                // 0x08 = 0x8000F808.
                cfgaddress |= ((cfgbus << 16) | (cfgdev << 11) | (cfgfun << 8) | cfgreg);

                // The address must be written to 0xCF8 before the data is read from 0xCFC, because
                // the data port returns the register selected by the last address written.
                gb_outpd(0x0CF8, cfgaddress);

                regData = gb_inpd(0x0CFC);

                // A zero read returns zero. Any exception from the native calls, such as a missing
                // library, also yields zero.
                if (regData == 0)
                {
                    return;
                }

                pRawValue = regData;
            }
            catch (Exception expt)
            {
                pRawValue = 0;
            }
        }
    }
}
