/*
 * Holds the settings that choose how an index-to-voltage table is built: the base voltage the
 * table counts from, and the table type GenerateTable switches on. A new instance starts as a
 * Normal table with base 0.
 */
using System;

namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    public class IndexNumericLookupTableInfo : IEquatable<IndexNumericLookupTableInfo>
    {
        #region Constructors

        public IndexNumericLookupTableInfo()
            : base()
        {
            this.BaseValue = 0;
            this.Type = IndexNumericLookupTableTypes.Normal;
        }

        #endregion

        #region Properties

        public double BaseValue
        {
            get;
            set;
        }

        public IndexNumericLookupTableTypes Type
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// MemberwiseClone gives a full copy here because both properties are value types. The
        /// caller casts the returned object back.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        ///     判斷指定的 IndexNumericLookupTableInfo 是否與本身的 IndexNumericLookupTableInfo 一樣。
        /// </summary>
        /// <param name="other">指定的 IndexNumericLookupTableInfo 。</param>
        public bool Equals(IndexNumericLookupTableInfo other)
        {
            bool _isEqual = false;

            // Both properties must match. BaseValue uses exact double equality with no tolerance.
            if (this.BaseValue != other.BaseValue)
                return _isEqual;
            if (this.Type != other.Type)
                return _isEqual;

            _isEqual = true;
            return _isEqual;
        }

        #endregion

    }
}
