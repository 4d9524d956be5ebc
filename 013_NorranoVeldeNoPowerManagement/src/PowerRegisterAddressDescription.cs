/*
 * Holds one register address together with a mask for the value bits at that address. Two
 * descriptions are equal only when both address and mask match exactly. The constructor starts
 * both at 0, and Clone copies both numbers.
 */
using System;

namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerRegisterAddressDescription : IEquatable<PowerRegisterAddressDescription>
    {
        #region SET/GET

        public UInt32 Address { get; set; }
        public UInt32 ValueMask { get; set; }

        #endregion

        public PowerRegisterAddressDescription()
        {
            Address = 0;
            ValueMask = 0;
        }

        #region Clone, IEquatable

        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool Equals(PowerRegisterAddressDescription other)
        {
            bool result = false;

            if (Address != other.Address)
            {
                return result;
            }

            if (ValueMask != other.ValueMask)
            {
                return result;
            }

            result = true;

            return result;
        }

        #endregion
    }
}
