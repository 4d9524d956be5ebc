/*
 * Sets up H2RAM access for an audio jack on IT8791E or IT8790F chips. For other chips, or zero
 * address bits, the constructor returns early and the properties keep their defaults. The
 * constructor also sets Supported to false. ReadImpedance returns false while Supported is false,
 * and always reports an impedance of 0.
 */
using System;
using UInt16 = System.UInt16;
using UInt32 = System.UInt32;
using UInt64 = System.UInt64;
using Byte = System.Byte;
using Math = System.Math;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
	internal class ITH2RamAudioJack : ITH2RamBase
	{
		private const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
		private const int EC_SPACE_OFFSET_BASE = 0xA00;

		public ITH2RamAudioJack(ChipModels chip, ushort h2ramAddressBits, byte version)
		{
			bool bSupportedChip = false;
			UInt32 dwAddressBits = 0;
			UInt32 dwBaseAddress = 0;

			if (chip == ChipModels.IT8791E || chip == ChipModels.IT8790F)
			{
				bSupportedChip = true;
			}
			else
			{
				bSupportedChip = false;
			}

			if (!bSupportedChip)
			{
				return;
			}

			// Zero address bits give no usable window, so the properties are left unset.
			if (h2ramAddressBits == 0)
			{
				return;
			}

			this.BaseAddress = 0;
			this.ChipModel = chip;
			this.Version = version;
			this.AddressRegister = 0;
			this.DataRegister = 0;
			this.GpioAddress = 0;
			this.Supported = false;

			dwAddressBits = h2ramAddressBits;
			// The address bits fill bits 16 and up under an 0xFF top byte. For bits 0x3:
			// 0xFF000000 | 0x30000 = 0xFF030000, plus 0xA00 gives 0xFF030A00.
			dwBaseAddress = 0xFF000000 | (dwAddressBits << 16);
			dwBaseAddress += EC_SPACE_OFFSET_BASE;
			this.H2RamBaseAddress = dwBaseAddress;
			// Zero means unmapped; MountShareMemory in the base class only maps while this is 0.
			this.H2RamPhysicalAddress = 0;
		}

		/// <summary>
		/// Returns true when the audio jack is supported; pCurrentAudioJackImpedance stays 0.
		/// </summary>
		/// <param name="pCurrentAudioJackImpedance"></param>
		/// <returns></returns>
		public bool ReadImpedance(out int pCurrentAudioJackImpedance)
		{
			bool bRet = false;
			pCurrentAudioJackImpedance = 0;

			if (!this.Supported)
			{
				return bRet;
			}

			try
			{
				bRet = true;
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}
	}
}
