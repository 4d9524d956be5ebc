using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// A two-byte register value kept as separate MSB and LSB bytes, in the order the chip exposes
    /// them. Value combines them on demand.
    /// </summary>
    class BigEndianUInt16
    {
        #region Constructors
        //-----------------------------------------------------------------
        // Constructors
        //-----------------------------------------------------------------
        //
        // Summary:
        //     Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.BigEndianUInt16 class.
        public BigEndianUInt16() : this(0, 0) { }

        //
        // Summary:
        //     Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.BigEndianUInt16 class.
        //
        // Parameters:
        //   newMSBValue:
        //     One-byte value to store in the MSB property of the new Norrano.EnvironmentControl.LowPinCount.ITE.BigEndianUInt16
        //     instance.
        //
        //   newLSBValue:
        //     One-byte value to store in the LSB property of the new Norrano.EnvironmentControl.LowPinCount.ITE.BigEndianUInt16
        //     instance.
        public BigEndianUInt16(byte newMSBValue, byte newLSBValue)
        {
            MSB = newMSBValue;
            LSB = newLSBValue;
        }
        #endregion
         
        #region Public Properties
        //
        // Summary:
        //     The least significant byte (LSB) of this twos multiple bytes register.
        public byte LSB { get; set; }
        //
        // Summary:
        //     The most significant byte (MSB) of this twos multiple bytes register.
        public byte MSB { get; set; }

        //
        // Summary:
        //     Gets the destination UInt16 value contained in this instance.
        public UInt16 Value
        {
            get
            {
                // MSB goes to the high byte. For example, MSB 0x12 and LSB 0x34 give 0x1234. The &
                // 0xFF mask has no effect on a byte.
                return (ushort)(((MSB & 0xFF) << 8) | LSB);
            }
        }
        #endregion
    }
}
