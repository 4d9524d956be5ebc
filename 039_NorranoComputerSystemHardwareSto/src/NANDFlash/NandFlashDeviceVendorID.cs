/*
 * Splits a packed 64-bit identifier into a vendor number and a device number, and maps known
 * vendor and device pairs to a short model abbreviation. All the work happens in the RawValue
 * setter. It stores the raw value, decodes it, and then writes VendorID, DeviceID and Abbreviation
 * together, so the three read-only properties always reflect the last value assigned. Each private
 * helper turns a device number into an abbreviation for one vendor.
 */
namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal class NandFlashDeviceVendorID
    {
        /// <summary>
        /// Last value given to RawValue, kept undecoded so the getter returns exactly what was set.
        /// </summary>
        private ulong m_deviceVendorID;

        public NandFlashDeviceVendorID()
        {
            m_deviceVendorID = 0x0;

            VendorID = 0;
            DeviceID = 0x0;
            Abbreviation = string.Empty;
        }
        
        public ulong RawValue
        {
            get
            {
                return m_deviceVendorID;
            }
            set
            {
                uint venderID = 0x0;
                uint deviceID = 0x0;
                string abbreviation = string.Empty;
                NandFlashVendors vendorID = NandFlashVendors.Unknown;

                m_deviceVendorID = value;
                
                // Zero skips decoding and leaves the outputs at 0, 0 and an empty string.
                if (m_deviceVendorID > 0)
                {
                    // Bits 16 to 31 give the vendor and bits 0 to 15 give the device, and both
                    // masks drop any bits above 31. For example, 0x12345678 yields VendorID 0x1234
                    // and DeviceID 0x5678.
                    venderID = (uint)((m_deviceVendorID & 0xFFFF0000) >> 16);
                    deviceID = (uint)(m_deviceVendorID & 0x0000FFFF);
                    vendorID = (NandFlashVendors)venderID;

                    // Vendors other than these two leave the abbreviation empty, while VendorID
                    // and DeviceID are still set.
                    switch (vendorID)
                    {
                        case NandFlashVendors.Micron:
                            abbreviation = MicronToFlashAbbreviation(deviceID);
                            break;

                        case NandFlashVendors.Samsung:
                            abbreviation = SamsungToFlashAbbreviation(deviceID);
                            break;
                    }
                }

                VendorID = venderID;
                DeviceID = deviceID;
                Abbreviation = abbreviation;
            }
        }
        
        public uint VendorID { get; private set; }

        public uint DeviceID { get; private set; }

        public string Abbreviation { get; private set; }
        
        private string MicronToFlashAbbreviation(uint deviceID)
        {
            string abbreviation = string.Empty;
            NandFlashMicronModels model = NandFlashMicronModels.None;

            // A device number of zero, or any number not among the listed models, yields an empty
            // string.
            if (deviceID == 0x0)
            {
                return abbreviation;
            }

            model = (NandFlashMicronModels)deviceID;

            switch (model)
            {
                case NandFlashMicronModels.B27A:
                case NandFlashMicronModels.B27B:
                case NandFlashMicronModels.B47R:
                    // The enum member's own name becomes the abbreviation.
                    abbreviation = model.ToString();
                    break;
            }
            
            return abbreviation;
        }

        private string SamsungToFlashAbbreviation(uint deviceID)
        {
            string abbreviation = string.Empty;
            NandFlashSamsungModels model = NandFlashSamsungModels.None;

            if (deviceID == 0x0)
            {
                return abbreviation;
            }
            
            model = (NandFlashSamsungModels)deviceID;

            switch (model)
            {
                case NandFlashSamsungModels.SSV5:
                case NandFlashSamsungModels.SSV6:
                    abbreviation = model.ToString();
                    break;
                
                // This model reports SSV6 rather than its member name, so callers cannot tell it
                // apart from SSV6 by abbreviation.
                case NandFlashSamsungModels.SSV6d1:
                    abbreviation = "SSV6";
                    break;
            }
            
            return abbreviation;
        }
    }
}
