/*
 * Holds a GPIO address and value mask, can copy itself, and counts two descriptions equal when
 * both fields match.
 */
using System;


namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerGPIOAddressDescription : IEquatable<PowerGPIOAddressDescription>
    {
        #region Properties

        public UInt32 Address
        {
            get;

            set;
        }

        public UInt32 ValueMask
        {
            get;

            set;
        }

        #endregion

        #region ICloneable interface members

        /// <summary>
        /// MemberwiseClone copies both UInt32 values, so the copy can change without affecting the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region IEquatable interface implementation

        public bool Equals(PowerGPIOAddressDescription other)
        {
            Boolean result = false;

            if (Address != other.Address)
                return result;

            if (ValueMask != other.ValueMask)
                return result;

            result = true;

            return result;
        }

        #endregion
    }
}
