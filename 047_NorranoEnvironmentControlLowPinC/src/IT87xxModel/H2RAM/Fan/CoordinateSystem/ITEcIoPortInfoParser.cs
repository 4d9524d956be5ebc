/*
 * Reads a fan content version as two bytes from the EC space through an IT879xECIoPort: the major
 * number at one of two base offsets and the minor number at the byte after it.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	internal class ITEcIoPortInfoParser
	{
		public const int EC_SPACE_FAN_OFFSET_BASE            = 0x900;
		public const int EC_SPACE_FAN_IT5701_OFFSET_BASE     = 0xC00;
	
		public ITEcIoPortInfoParser()
		{
		}

		/// <summary>
		/// Both outputs start at zero. If the major read fails, both stay zero; if only the minor
		/// read fails, the major is kept, e.g. 2 and 0.
		/// </summary>
		public static void GetFanVersion(out Int32 pMajorVersion, out Int32 pMinorVersion)
		{
			IT879xECIoPort    ec=null;
			UInt32            address=EC_SPACE_FAN_OFFSET_BASE;
			Byte              value=0;
		
			pMajorVersion = pMinorVersion = 0;
			
			ec = new IT879xECIoPort();
			if (!ec.Read(address, out value))
				return;
				
			pMajorVersion = value;
			value = 0;
			address++;
			
			if (ec.Read(address, out value))
				pMinorVersion = value;
		}

		/// <summary>
		/// Same two-byte read as GetFanVersion, taken from the IT5701 base offset instead.
		/// </summary>
		public static void GetFanVersionIT5701(out Int32 pMajorVersion, out Int32 pMinorVersion)
		{
			IT879xECIoPort    ec=null;
			UInt32            address=(UInt32)EC_SPACE_FAN_IT5701_OFFSET_BASE;
			Byte              value=0;
		
			pMajorVersion = pMinorVersion = 0;
			
			ec = new IT879xECIoPort();
			if (!ec.Read(address, out value))
				return;
				
			pMajorVersion = value;
			value = 0;
			address++;
			
			if (ec.Read(address, out value))
				pMinorVersion = value;
		}
	}
}
