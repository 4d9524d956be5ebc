/*
 * Decodes an XMP bit byte into option flags: bit 0 adds XMP1 and bit 1 adds XMP2, so 0x03 gives
 * both and 0x01 gives only XMP1.
 */
using System;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile
{
    internal class XMPOrganiztion
    {
        private byte m_rawValue;

        public XMPOrganiztion(byte newRawValue)
        {
            this.m_rawValue = 0;
            this.Flags = ExtremeMemoryProfileOptions.Unknown;

            // A zero from the constructor leaves Flags as Unknown, whereas setting RawValue to 0
            // from a nonzero value gives None.
            if (newRawValue == 0)
            {
                return;
            }

            this.m_rawValue = newRawValue;
            this.RereshMemberVariables(newRawValue);
        }

        public byte RawValue
        {
            get { return this.m_rawValue; }
            set
            {
                // Assigning the current value skips decoding, so an instance built with 0 keeps
                // Unknown when 0 is assigned again.
                if (this.m_rawValue == value)
                {
                    return;
                }
                this.m_rawValue = value;
                this.RereshMemberVariables(this.m_rawValue);
            }
        }

        public ExtremeMemoryProfileOptions Flags { get; private set; }

        public object Clone()
        {
            // The copy is rebuilt from the raw byte, so a source whose value was set back to 0
            // shows None but its clone shows Unknown.
            return new XMPOrganiztion(this.m_rawValue);
        }

        private void RereshMemberVariables(byte newRawValue)
        {
            this.Flags = ExtremeMemoryProfileOptions.None;

            if (newRawValue == 0)
            {
                return;
            }

            if ((newRawValue & 0x01) > 0)
            {
                this.Flags = ExtremeMemoryProfileOptions.XMP1;
            }

            if ((newRawValue & 0x02) > 0)
            {
                this.Flags |= ExtremeMemoryProfileOptions.XMP2;
            }
        }
    }
}
