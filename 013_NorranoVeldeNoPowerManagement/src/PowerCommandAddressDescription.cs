/*
 * Describes a power command address on top of the base register address description. It adds a
 * command type and an access mode, which start as Unknown and Byte, and counts two descriptions
 * equal when access mode, address and value mask all match.
 */
using System;


namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerCommandAddressDescription : PowerRegisterAddressDescription, IEquatable<PowerCommandAddressDescription>
    {
        #region Constructors

        public PowerCommandAddressDescription()
        {
            Type = PowerCommandTypes.Unknown;
            AccessMode = PowerRegisterAccessModes.Byte;
        }

        #endregion

        #region Properties

        public PowerCommandTypes Type
        {
            get;
            set;
        }

        public PowerRegisterAccessModes AccessMode
        {
            get;
            set;
        }

        #endregion

        #region IEquatable interface implementation

        /// <summary>
        /// Returns false at the first field that differs. Type is not compared, so two descriptions
        /// with different command types but the same access mode, address and mask count as equal.
        /// </summary>
        public bool Equals(PowerCommandAddressDescription other)
        {
            Boolean returnResult = false;

            if (AccessMode != other.AccessMode)
                return returnResult;

            if (Address != other.Address)
                return returnResult;

            if (ValueMask != other.ValueMask)
                return returnResult;

            returnResult = true;

            return returnResult;
        }

        #endregion
    }
}
