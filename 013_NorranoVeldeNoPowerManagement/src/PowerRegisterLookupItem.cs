/*
 * Describes one entry of a register lookup: a raw register value with text or numeric content, a
 * flag for which content applies, and a default marker. New items start with empty strings, value
 * 0 and not default.
 */
using System;

namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerRegisterLookupItem : IEquatable<PowerRegisterLookupItem>
    {
        #region Constructors

        public PowerRegisterLookupItem()
        {
            TextRepresentation = false;

            TextContent = String.Empty;

            NumericContent = String.Empty;

            RegisterValue = 0;

            IsDefault = false;
        }

        #endregion

        #region Properties

        public Boolean TextRepresentation
        {
            get;

            set;
        }

        public String TextContent
        {
            get;

            set;
        }

        public String NumericContent
        {
            get;

            set;
        }

        public UInt32 RegisterValue
        {
            get;

            set;
        }

        public Boolean IsDefault
        {
            get;

            set;
        }

        #endregion

        #region ICloneable interface members

        /// <summary>
        /// Shallow copy. The two items share string instances, but strings cannot change, so
        /// setting a property on either item leaves the other as it was.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region IEquatable interface implementation

        /// <summary>
        /// Content strings are compared case-insensitively under the invariant culture, so "ON"
        /// equals "on", and two null strings count as equal. IsDefault is not compared.
        /// </summary>
        public bool Equals(PowerRegisterLookupItem other)
        {
            Boolean returnResult = false;

            if (TextRepresentation != other.TextRepresentation)
                return returnResult;

            if (string.Compare(TextContent, other.TextContent, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                return returnResult;

            if (string.Compare(NumericContent, other.NumericContent, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                return returnResult;

            if (RegisterValue != other.RegisterValue)
                return returnResult;

            returnResult = true;

            return returnResult;
        }

        #endregion
    }
}
