/*
 * Stores a 16-bit unsigned number as two separately settable bytes, high byte first, and joins
 * them into one value on each read. The parameterless constructor starts both bytes at zero.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    public class BigEndianUInt16
    {
        /// <summary>
        /// 
        /// </summary>
        public BigEndianUInt16() : this(0, 0) { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newMSBValue"></param>
        /// <param name="newLSBValue"></param>
        public BigEndianUInt16(byte newMSBValue, byte newLSBValue)
        {
            MSB = newMSBValue;
            LSB = newLSBValue;
        }

        /// <summary>
        /// 
        /// </summary>
        public byte LSB { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public byte MSB { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public UInt16 Value
        {
            get
            {
                // The high byte is shifted up eight bits and the low byte is ORed in, so MSB 0x12
                // with LSB 0x34 gives 0x1234. The mask keeps only the low eight bits, which a byte
                // already is. The result is rebuilt on every read, so later changes to MSB or LSB
                // show up at once.
                UInt16 currentValue = (UInt16)((MSB & 0xFF) << 8 | LSB);
                return currentValue;
            }
        }
    }
}
