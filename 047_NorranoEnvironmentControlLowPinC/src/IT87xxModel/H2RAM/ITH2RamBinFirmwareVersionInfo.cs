/*
 * Holds a four-byte firmware version (serial, motherboard, main, sub) and packs it into one 32-bit
 * value, with Serial in the top byte and Sub in the lowest. RawValue is recomputed from the four
 * bytes on every read. ToString renders that packed value as three ASCII characters followed by
 * the last byte in two hex digits, or as an empty string when all four bytes are zero.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    public class ITH2RamBinFirmwareVersionInfo
    {
        #region .Ctors(1)

        /// <summary>
        ///     Initial instance of a ITH2RamFirmwareVersionInfo object.
        /// </summary>
        public ITH2RamBinFirmwareVersionInfo()
            : base()
        {
            // All four bytes start at zero, so a new instance has RawValue 0 and ToString returns
            // an empty string.
            Serial = 0;
            Motherboard = 0;
            Main = 0;
            Sub = 0;
            return;
        }

        #endregion


        #region Properties(5)

        public byte Serial { set; get; }
        public byte Motherboard { set; get; }
        public byte Main { set; get; }
        public byte Sub { set; get; }

        public UInt32 RawValue { get { return ToRawValue(this.Serial, this.Motherboard, this.Main, this.Sub); } }

        #endregion


        /* Methods */

        #region Methods(2)

        //Public Methods
        public object Clone()
        {
            return new ITH2RamBinFirmwareVersionInfo()
            {
                Serial = Serial,
                Motherboard = Motherboard,
                Main = Main,
                Sub = Sub
            };
        }

        public override string ToString()
        {
            byte[] bytes;
            string textVersion;

            CultureInfo enUsCulture = new CultureInfo("en-US");
            ASCIIEncoding asciiEncoding;

            UInt32 version = Convert.ToUInt32(Sub);
            string strVersion = string.Empty;
            if (Serial > 0)
                version |= Convert.ToUInt32(Serial) << 24;
            if (Motherboard > 0)
                version |= Convert.ToUInt32(Motherboard) << 16;
            if (Main > 0)
                version |= Convert.ToUInt32(Main) << 8;
            // Only RawValue decides the result, and when all four bytes are zero the empty string
            // is returned.
            version = RawValue;
            if (0 == version)
                return strVersion;

            bytes = BitConverter.GetBytes(version);
            if (bytes.Count() != 4)
                return strVersion;

            // On a little-endian machine GetBytes puts Sub first, so the reversal puts Serial
            // first: 0x41424305 becomes 41 42 43 05.
            Array.Reverse(bytes);

            asciiEncoding = new ASCIIEncoding();

            textVersion = asciiEncoding.GetString(bytes, 0, 1);
            textVersion += asciiEncoding.GetString(bytes, 1, 1);
            textVersion += asciiEncoding.GetString(bytes, 2, 1);

            // Continuing the example, the first three bytes decode to "ABC" and 0x05 prints as
            // "05", giving "ABC05"; a byte above 0x7F decodes to '?'.
            strVersion = string.Format(enUsCulture, "{0}{1:X2}", textVersion, bytes[3]);

            return strVersion;
        }

        //Private Methods
        private UInt32 ToRawValue(byte serialNumber, byte motherboardNumber, byte mainNumber, byte subNumber)
        {
            UInt32 rawValue = 0;

            // Example: serial 1, motherboard 2, main 3 and sub 4 pack to 0x01020304.
            rawValue = Convert.ToUInt32(subNumber);
            if (serialNumber > 0)
                rawValue = rawValue | (Convert.ToUInt32(serialNumber) << 24);

            if (motherboardNumber > 0)
                rawValue = rawValue | (Convert.ToUInt32(motherboardNumber) << 16);

            if (mainNumber > 0)
                rawValue = rawValue | (Convert.ToUInt32(mainNumber) << 8);

            return rawValue;
        }

        #endregion
    }
}
