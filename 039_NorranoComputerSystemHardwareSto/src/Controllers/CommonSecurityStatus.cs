/*
 * Wraps a raw 32-bit security status word and reads single bits of it as named boolean flags. A
 * caller stores the word through Value and then queries the flag properties, which recompute their
 * answer from the word on every read. Nothing checks the word, so any bit pattern is accepted.
 * Clone copies only the word, and ToString renders the word followed by one line per flag.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    internal class CommonSecurityStatus
    {
        /// <summary>
        /// The only state. It starts at zero, and every flag derives from it, so one assignment to
        /// Value changes all flags together.
        /// </summary>
        private UInt32 m_value;

        public CommonSecurityStatus()
        {
            m_value = 0;
        }

        public UInt32 Value
        {
            get
            {
                return m_value;
            }

            set
            {
                m_value = value;
            }
        }

        public bool IsSecuritySupported
        {
            get
            {
                // A zero word short-circuits to false. The bit test below would give the same
                // answer, so this branch does not change any result.
                if (m_value == 0)
                {
                    return false;
                }
                else
                {
                    // Bit 0 test. Example: a Value of 5 (binary 101) makes this flag true, bit 1
                    // false and bit 2 true.
                    return (m_value & (1u << 0)) != 0;
                }
            }
        }

        public bool IsSecurityEnabled
        {
            get
            {
                if (m_value == 0)
                {
                    return false;
                }
                else
                {
                    return (m_value & (1u << 1)) != 0;
                }
            }
        }

        public bool IsSecurityLocked
        {
            get
            {
                if (m_value == 0)
                {
                    return false;
                }
                else
                {
                    return (m_value & (1u << 2)) != 0;
                }
            }
        }

        public bool IsSecurityFrozen
        {
            get
            {
                if (m_value == 0)
                {
                    return false;
                }
                else
                {
                    return (m_value & (1u << 3)) != 0;
                }
            }
        }

        public bool IsSecurityCountExpired
        {
            get
            {
                if (m_value == 0)
                {
                    return false;
                }
                else
                {
                    return (m_value & (1u << 4)) != 0;
                }
            }
        }

        public bool IsEnhancedSecurityEraseSupported
        {
            get
            {
                // Reads through the Value property rather than the field. The getter returns the
                // field unchanged, so the result is the same.
                if (Value == 0)
                {
                    return false;
                }
                else
                {
                    return (Value & (1u << 5)) != 0;
                }
            }
        }

        public bool IsMasterPasswordCapability
        {
            get
            {
                if (Value == 0)
                {
                    return false;
                }
                else
                {
                    // Bit 8, mask 0x100. Bits 6 and 7 have no property. Example: a Value of 0x100
                    // makes only this flag true.
                    return (Value & (1u << 8)) != 0;
                }
            }
        }

        /// <summary>
        /// The new object receives the same word. The state is a single value type, so the copy
        /// shares nothing with this instance.
        /// </summary>
        public virtual Object Clone()
        {
            return new CommonSecurityStatus
            {
                Value = Value
            };
        }

        public override String ToString()
        {
            String retString = String.Empty;

            // Each flag property is evaluated again here. The reserved lines print labels only,
            // with no bit values. Every line ends with Environment.NewLine, so the text ends in a
            // trailing newline.
            retString += String.Format("Value = {0}{1}", Value, Environment.NewLine)
                      +  String.Format("Bit 0 - Security Supported = {0}{1}", IsSecuritySupported, Environment.NewLine)
                      +  String.Format("Bit 1 - Security Enabled = {0}{1}", IsSecurityEnabled, Environment.NewLine)
                      +  String.Format("Bit 2 - Security Locked = {0}{1}", IsSecurityLocked, Environment.NewLine)
                      +  String.Format("Bit 3 - Security Frozen = {0}{1}", IsSecurityFrozen, Environment.NewLine)
                      +  String.Format("Bit 4 - Security Count Expired = {0}{1}", IsSecurityCountExpired, Environment.NewLine)
                      +  String.Format("Bit 5 - Enhanced Security Erase Supported = {0}{1}", IsEnhancedSecurityEraseSupported, Environment.NewLine)
                      +  String.Format("Bit 7:6 - Reserved{0}", Environment.NewLine)
                      +  String.Format("Bit 8 - Master Password Capability = {0}{1}", IsMasterPasswordCapability, Environment.NewLine)
                      +  String.Format("Bit 15:5 - Reserved{0}", Environment.NewLine);

            return retString;
        }
    }
}
