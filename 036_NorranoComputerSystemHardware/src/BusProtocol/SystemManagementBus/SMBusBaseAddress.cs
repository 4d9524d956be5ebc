/*
 * Finds the SMBus host's PCI function by its class code and reads that function's I/O base address
 * from PCI configuration space. A constructor records the bus, device and function numbers. It
 * sets IsSupported only when FindClassCodeRegister confirms or finds a match. The Read overloads
 * then use those numbers to fetch the dword at offset 0x00 and the base register at offset 0x20,
 * and on success they cache the results in DeviceVendorID and BaseAddress. The overloads that take
 * bWithLookupField return that cache without hardware access once the needed values are nonzero.
 * Instance shares one object built by the scanning constructor.
 */
using Norrano.NativeFunctions;

namespace Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus
{
    public partial class SMBusBaseAddress
    {
        #region Protected const or readonly fields

        /// <summary>
        /// Matched against the PCI class code register; split into bytes it is class 0x0C, subclass
        /// 0x05, programming interface 0x00.
        /// </summary>
        private const uint VAL_CALSS_CODE = 0x0C0500;

        /// <summary>
        /// Backing field for Instance, null until the first access.
        /// </summary>
        private static SMBusBaseAddress m_instance;

        #endregion End of Protected const or readonly fields
    }

    public partial class SMBusBaseAddress
    {
        public SMBusBaseAddress()
        {
            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;

            this.IsSupported = false;
            this.ClassCode = VAL_CALSS_CODE;
            this.BusNumber = 0;
            this.DeviceNumber = 0;
            this.FunctionNumber = 0;

            // Scans for any function that carries ClassCode; on failure the object keeps
            // IsSupported false and all location numbers 0, so every hardware Read returns false.
            if (FindClassCodeRegister.Find(ClassCode,
                                           out busNumber,
                                           out deviceNumber,
                                           out functionNumber) == false)
            {
                return;
            }

            this.BusNumber = busNumber;
            this.DeviceNumber = deviceNumber;
            this.FunctionNumber = functionNumber;
            this.IsSupported = true;
        }
        public SMBusBaseAddress(uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint realBusNumber = 0;
            uint realDeviceNumber = 0;
            uint realFunctionNumber = 0;

            this.IsSupported = false;
            this.ClassCode = VAL_CALSS_CODE;
            this.BusNumber = busNumber;
            this.DeviceNumber = deviceNumber;
            this.FunctionNumber = functionNumber;

            // Keeps the caller's bus/device/function when that exact function carries ClassCode.
            // Otherwise it falls back to a scan, and if the scan also fails the caller's numbers
            // stay recorded but IsSupported is false.
            if (FindClassCodeRegister.Find(ClassCode,
                                           busNumber,
                                           deviceNumber,
                                           functionNumber))
            {
                this.IsSupported = true;
                return;
            }

            if (FindClassCodeRegister.Find(ClassCode,
                                           out realBusNumber,
                                           out realDeviceNumber,
                                           out realFunctionNumber) == false)
            {
                this.IsSupported = false;
                return;
            }

            this.BusNumber = realBusNumber;
            this.DeviceNumber = realDeviceNumber;
            this.FunctionNumber = realFunctionNumber;
            this.IsSupported = true;
        }

        #region Properties
        public static SMBusBaseAddress Instance
        {
            // Created on first access by the scanning constructor and reused afterwards.
            get { return m_instance ?? (m_instance = new SMBusBaseAddress()); }
        }

        public bool IsSupported { get; protected set; }
        public uint ClassCode { get; protected set; }
        public uint BusNumber { get; protected set; }
        public uint DeviceNumber { get; protected set; }
        public uint FunctionNumber { get; protected set; }
        public uint DeviceVendorID { get; protected set; }
        public uint BaseAddress { get; protected set; }

        #endregion End of Properties

        #region Read methods
        public bool Read(bool bWithLookupField, out uint pSMBusBaseAddress)
        {
            bool result = false;
            uint deviceVendorID = 0;

            pSMBusBaseAddress = 0;

            // Serves the cached BaseAddress when asked to and when it is nonzero; a zero cache, or
            // bWithLookupField false, falls through to a hardware read, which refreshes the cache
            // on success.
            if (bWithLookupField && this.BaseAddress > 0)
            {
                pSMBusBaseAddress = this.BaseAddress;
            }

            if (pSMBusBaseAddress > 0)
            {
                result = true;
                return result;
            }

            result = Read(out deviceVendorID, out pSMBusBaseAddress);
            return result;
        }
        public bool Read(bool bWithLookupField, out uint pDeviceVendorID, out uint pSMBusBaseAddress)
        {
            bool result = false;
            pDeviceVendorID = 0;
            pSMBusBaseAddress = 0;

            // Both cached values must be nonzero to skip hardware access; if either is 0, both are
            // read again.
            if (bWithLookupField && this.DeviceVendorID > 0 && this.BaseAddress > 0)
            {
                pDeviceVendorID = this.DeviceVendorID;
                pSMBusBaseAddress = this.BaseAddress;
            }

            if (pDeviceVendorID > 0 && pSMBusBaseAddress > 0)
            {
                result = true;
                return result;
            }

            result = Read(out pDeviceVendorID, out pSMBusBaseAddress);
            return result;
        }
        public bool Read(out uint pSMBusBaseAddress)
        {
            uint deviceVendorID = 0;
            return Read(out deviceVendorID, out pSMBusBaseAddress);
        }

        public bool Read(out uint pDeviceVendorID, out uint pSMBusBaseAddress)
        {
            bool result = false;
            uint deviceAddress = 0;

            uint busIndex = 0;
            uint deviceIndex = 0;
            uint functionIndex = 0;
            uint deviceVendorID = 0;

            pDeviceVendorID = 0;
            pSMBusBaseAddress = 0;

            if (this.IsSupported == false)
            {
                return result;
            }

            busIndex = this.BusNumber;
            deviceIndex = this.DeviceNumber;
            functionIndex = this.FunctionNumber;

            try
            {
                // The success of this read is not checked; a failure leaves pDeviceVendorID at 0
                // and the method goes on to the base register.
                ReadDwordOnPci(busIndex, deviceIndex, functionIndex, 0x00, ref deviceVendorID);
                pDeviceVendorID = deviceVendorID;

                // Offset 0x20 is the fifth base address register of a PCI type 0 header.
                result = ReadDwordOnPci(busIndex, deviceIndex, functionIndex, 0x20, ref deviceAddress);
                if (result == false)
                {
                    return result;
                }
                // A zero register falls back to port 0x0B00. Otherwise bit 0 is masked off along
                // with every bit above 15, so 0x0000EFA1 gives 0xEFA0, while 0x00010001 gives 0
                // and makes the read fail.
                if (deviceAddress == 0)
                {
                    pSMBusBaseAddress = 0x0B00;
                }
                else
                {
                    pSMBusBaseAddress = deviceAddress & 0xFFFE;
                }
                result = (pSMBusBaseAddress != 0);
            }
            catch
            {
                result = false;
            }
            finally
            {
                // Only a successful read updates the cached DeviceVendorID and BaseAddress, so a
                // failure keeps any earlier values for the lookup overloads.
                if (result)
                {
                    this.DeviceVendorID = pDeviceVendorID;
                    this.BaseAddress = pSMBusBaseAddress;
                }
            }
            return result;
        }

        protected bool ReadDwordOnPci(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, ref uint pDwordValue)
        {
            bool result = false;
            uint address = 0;

            pDwordValue = 0;
            try
            {
                // The built address is written to port 0x0CF8 and the dword is read back from
                // 0x0CFC, the PCI configuration address/data pair; the data read returns the
                // register chosen by the preceding address write, so the two calls must stay in
                // this order.
                address = PciFunctionAddress.ToAddress(busIndex, deviceIndex, functionIndex, offset);
                NativeYccMethods.gb_outpd(0x0CF8, address);
                pDwordValue = NativeYccMethods.gb_inpd(0x0CFC);
                result = true;
            }
            catch
            {
                pDwordValue = 0;
                result = false;
            }
            return result;
        }
        #endregion End of ReadMethods
    }
}
