/*
 * Plain property holders for the ACPI Root System Description Pointer: the base class carries the
 * revision-0 fields, and RSDPDescriptor20 adds the ACPI 2.0 length, the 64-bit XSDT address and
 * the extended checksum.
 */
namespace Norrano.ComputerSystemHardware.BusProtocol
{
	using System;

	public class RSDPDescriptor
	{
		public String Signature
		{
            get;
            set;
		}
		public UInt32 Checksum
		{
            get;
            set;
		}
		public String OEMID
		{
            get;
            set;
		}
		public UInt32 Revision
		{
            get;
            set;
		}
		public UInt32 RsdtAddress
		{
            get;
            set;
		}
        
	}


	public class RSDPDescriptor20 : RSDPDescriptor
	{
		public UInt32 Length
		{
            get;
            set;
		}
		/// <summary>
		/// Under ACPI 2.0 and later, the XSDT's physical address, which takes the place of
		/// RsdtAddress.
		/// </summary>
		public UInt64 XsdtAddress
		{
            get;
            set;
		}
		public UInt32 ExtendedChecksum
		{
            get;
            set;
		}
		public UInt32 Reserved
		{
            get;
            set;
		}
	}
}
