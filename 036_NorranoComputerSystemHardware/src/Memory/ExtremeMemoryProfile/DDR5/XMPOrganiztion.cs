/*
 * Turns one raw byte into XMP profile flags; the constructor and the RawValue setter each store
 * the byte and rebuild Flags through RereshMemberVariables.
 */
using System;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR5
{
	internal class XMPOrganiztion
	{

		byte m_rawValue = 0;

		public XMPOrganiztion(byte newRawValue)
		{
			Flags = ExtremeMemoryProfileOptions.Unknown;
			// A zero byte leaves Flags as Unknown, whereas decoding zero later through the setter
			// yields None.
			if (newRawValue == 0x00)
			{
				return;
			}
			m_rawValue = newRawValue;
			this.RereshMemberVariables(newRawValue);
		}


		/// <summary>
		/// Raw value
		/// </summary>
		public byte RawValue
		{
			get
			{
				return m_rawValue;
			}
			set
			{
				if (m_rawValue == value)
				{
					return;
				}
				m_rawValue = value;
				this.RereshMemberVariables(m_rawValue);
			}
		}


		/// <summary>
		/// Flags
		/// </summary>
		public ExtremeMemoryProfileOptions Flags { get; private set; }

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>Object</returns>
		public Object Clone()
		{
			// Rebuilt from the byte, so a zero raw value clones as Unknown even if this object
			// reports None.
			return new XMPOrganiztion(m_rawValue);
		}


		/// <summary>
		/// Reresh member variables
		/// </summary>
		/// <param name="newRawValue">New raw value</param>
		private void RereshMemberVariables(byte newRawValue)
		{
			this.Flags = ExtremeMemoryProfileOptions.None;
			if (newRawValue == 0x00)
			{
				return;
			}
			else
			{
				// Only the low three bits count; for example 0x05 gives XMP1 | XMP3 and 0x08 gives
				// None.
				if ((newRawValue & 0x01) > 0)
				{
					this.Flags = ExtremeMemoryProfileOptions.XMP1;
				}
				if ((newRawValue & 0x02) > 0)
				{
					this.Flags = this.Flags | ExtremeMemoryProfileOptions.XMP2;
				}
				if ((newRawValue & 0x04) > 0)
				{
					this.Flags = this.Flags | ExtremeMemoryProfileOptions.XMP3;
				}
			}
		}

	}
}
