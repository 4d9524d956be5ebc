/*
 * Plain property holders for the fields of an ACPI Root System Description Pointer; the subclass
 * adds length, XSDT address and extended checksum.
 */
using System;

namespace Norrano.VeldeNo.BusProtocol
{
    public class RSDPDescriptor
    {
        public string Signature { get; set; }
        public UInt32 Checksum { get; set; }
        public string OEMID { get; set; }
        public UInt32 Revision {get; set; }
        public UInt32 RsdtAddress { get; set; }
    }

    public class RSDPDescriptor20 : RSDPDescriptor
    {
        public UInt32 Length { get; set; }
        /// <summary>
        /// UInt64, unlike the 32-bit RsdtAddress field.
        /// </summary>
        public UInt64 XsdtAddress { get; set; }
        public UInt32 ExtendedChecksum { get; set; }
        public UInt32 reserved { get; set; }
    }
}
