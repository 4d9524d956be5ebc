/*
 * Holds a 16-bit value as two separate bytes. MSB is the high byte and LSB is the low byte, and
 * Value joins them only when it is read, so setting either byte changes Value immediately. The
 * parameterless constructor starts both bytes at zero.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    class BigEndianUInt16
    {
        #region Constructor
        public BigEndianUInt16()
            :this((byte)0, (byte)0)
        {
        }//public BigEndianUInt16()
        public BigEndianUInt16(byte newMSBValue, byte newLSBValue)
        {
            this.MSB = newMSBValue;
            this.LSB = newLSBValue;
        }//public BigEndianUInt16(byte newMSBValue, byte newLSBValue)
        #endregion

        #region Properies
        public byte LSB
        {
            get;
            set;
        }
        public byte MSB
        {
            get;
            set;
        }
        public UInt16 Value
        {
            get
            {
                // MSB is shifted into the high byte and ORed with LSB, so MSB 0x12 and LSB 0x34
                // give 0x1234.
                UInt16 combinedValue = System.Convert.ToUInt16((this.MSB & 0xFF) << 8 | this.LSB); 
                return combinedValue;
            }//get
        }//public UInt16 Value

        #endregion

    }//class BigEndianUInt16
}//namespace
