/*
 * Describes one register field as an address, a mask of generic type T and a bit position. A
 * caller can set these directly, copy them from another pattern shifted by an address offset,
 * clone the pattern or compare it with another. Equals compares all three members, and compares
 * the mask through EqualityComparer<T>.Default, so any T works. The class reads and writes no
 * hardware; it only holds these three values.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ITERegisterPattern<T> : IEquatable<ITERegisterPattern<T>>
    {
        /// <summary>
        /// 
        /// </summary>
        public ITERegisterPattern()
        {
            // FieldMask is left at default(T), which is zero for a numeric T and null for a
            // reference type.
            Address = 0x00;
            BitPosition = 0;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newAddress"></param>
        /// <param name="newFieldMask"></param>
        /// <param name="newBitPosition"></param>
        public ITERegisterPattern(Int32 newAddress, T newFieldMask, Int32 newBitPosition)
        {
            // The values are stored as given, with no check that the bit position falls inside the
            // mask.
            Address = newAddress;
            FieldMask = newFieldMask;
            BitPosition = newBitPosition;
        }

        /// <summary>
        /// 
        /// </summary>
        public Int32 Address { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public T FieldMask { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public Int32 BitPosition { get; set; }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="newAddressOffsetAddition"></param>
        public void ChangeValue(ITERegisterPattern<T> sourceValue, Int32 newAddressOffsetAddition)
        {
            // Derives a pattern at a shifted address. A source at 0x15 with an addition of 0x08
            // gives address 0x1D, with the mask and bit position unchanged. sourceValue must not
            // be null.
            Address = sourceValue.Address + newAddressOffsetAddition;
            FieldMask = sourceValue.FieldMask;
            BitPosition = sourceValue.BitPosition;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newAddress"></param>
        /// <param name="newFieldMask"></param>
        /// <param name="newBitPosition"></param>
        public void ChangeValue(Int32 newAddress, T newFieldMask, Int32 newBitPosition)
        {
            // Overwrites all three members at once, so a partial update cannot leave a mix of old
            // and new values.
            Address = newAddress;
            FieldMask = newFieldMask;
            BitPosition = newBitPosition;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies the three members into a new pattern. For a reference-type T, the mask object
            // itself is shared between the two patterns.
            return
                new ITERegisterPattern<T>()
                {
                    Address = this.Address,

                    FieldMask = this.FieldMask,

                    BitPosition = this.BitPosition
                };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ITERegisterPattern<T> other)
        {
            // Compares the address, then the bit position, then the mask, and returns false at the
            // first difference. other must not be null.
            bool isEqual = false;

            if (this.Address != other.Address)
            {
                return isEqual;
            }

            if (this.BitPosition != other.BitPosition)
            {
                return isEqual;
            }

            // EqualityComparer<T>.Default calls T's own equality. For value types that implement
            // IEquatable<T>, such as byte, it does this without boxing.
            isEqual = EqualityComparer<T>.Default.Equals(this.FieldMask, other.FieldMask);

            if (isEqual == false)
            {
                return isEqual;
            }

            isEqual = true;

            return isEqual;
        }
    }
}
