/*
 * Wraps a 32-bit generic memory range register value. The base address comes from the upper 16
 * bits, and bit 0 reports whether decoding is on. Enable builds a changed value with one bit set
 * or cleared and returns it without storing it; Clone and Equals work on the raw value.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters
{
    internal class IntelLPCGenericMemoryRangeRegisterValue : IEquatable<IntelLPCGenericMemoryRangeRegisterValue>
    {
        private uint m_registerValue = 0;

        #region properties
        public uint Value
        {
            get { return m_registerValue; }
            set
            {
                if (m_registerValue == value) return;
                else
                {
                    m_registerValue = value;
                }
            }
        }

        /// <summary>
        /// Example: 0xFE0B0001 gives a BaseAddress of 0xFE0B0000 and IsDecodeEnabled true; a zero
        /// value gives 0 and false.
        /// </summary>
        public uint BaseAddress
        {
            get
            {
                if (Value == 0) return 0;
                else return (Value & 0xFFFF0000);
            }
        }

        public bool IsDecodeEnabled
        {
            get
            {
                if (Value == 0) return false;
                else return ((Value & 0x00000001) != 0 ? true : false);
            }
        }
        #endregion

        #region methods
        public object Clone ()
        {
            return (new IntelLPCGenericMemoryRangeRegisterValue (){
                Value = Value
            });
        }

        // generic memory access
        public uint Enable (bool bEnable
            , IntelBIOSDecodeEnableFieldTypes targetField)
        {
            // Follows the same bit rules as Enable on the decode enable register, but the enable
            // mask is a ushort, so only positions 0 to 15 can be set. The caller must assign the
            // returned value to Value.
            uint retValue = 0;
            int whichBit = 0;
            ushort enable = 0x0001;    // default : the first bit

            if (Value == 0 && !bEnable) return retValue;
            if (targetField != IntelBIOSDecodeEnableFieldTypes.Disable_FWH)
                whichBit = (int)targetField;

            #region which bit?
            if (bEnable)    // use a media area
            {
                if (whichBit > 0)
                {
                    enable = (ushort)(0x0001 << whichBit);
                }

                retValue = (uint)(Value | enable);
            }
            else
            {   // do not use a legacy area
                // Clearing works on the full 32 bits, so unlike enabling, any position from 0 to
                // 31 can be cleared.
                retValue = ZeroBit (Value, whichBit);
            }
            #endregion

            return retValue;
        }

        /// <summary>
        /// other must not be null.
        /// </summary>
        public bool Equals (IntelLPCGenericMemoryRangeRegisterValue other)
        {
            bool retValue = false;

            if (Value != other.Value)
                return retValue;
            retValue = true;
            return retValue;
        }

        private uint ZeroBit (uint value, int position)
        {
            return ((uint)(value & ~(0x0001 << position)));
        }
        #endregion
    }
}
