namespace Norrano.Utilities
{
    /// <summary>
    /// Bit helpers whose positions count from 1 at the least significant bit, as their callers use
    /// them (036, 045, 047): position 8 is a byte's top bit (0x80), GetBits(value, 6, 2) takes the
    /// byte's bits 6:5 (0-based), GetBits(value, 1, 8) its low byte. BitWiseHelper beside it counts
    /// from 0.
    /// </summary>
    public static class BitHelper
    {
        public static bool IsBitSet(uint value, int position)
        {
            return ((value >> (position - 1)) & 0x01) != 0;
        }

        public static bool IsBitSet(int value, int position)
        {
            return IsBitSet(unchecked((uint)value), position);
        }

        public static bool IsBitSet(byte value, int position)
        {
            return IsBitSet((uint)value, position);
        }

        public static byte SetBit(byte value, int position, bool bSet)
        {
            uint mask = 1u << (position - 1);
            return (byte)(bSet ? (value | mask) : (value & ~mask));
        }

        /// <summary>Flips the bit at position.</summary>
        public static byte ChangeBit(byte value, int position)
        {
            return (byte)(value ^ (1u << (position - 1)));
        }

        /// <summary>The count bits from position upwards, shifted down to bit 0.</summary>
        public static uint GetBits(uint value, int position, int count)
        {
            uint mask = (count >= 32) ? uint.MaxValue : ((1u << count) - 1);
            return (value >> (position - 1)) & mask;
        }

        public static byte GetBits(byte value, int position, int count)
        {
            return (byte)GetBits((uint)value, position, count);
        }
    }
}
