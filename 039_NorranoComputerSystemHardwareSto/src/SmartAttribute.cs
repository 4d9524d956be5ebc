/*
 * Holds one decoded SMART attribute: its raw current, worst and raw values sit in a nested
 * `SmartAttributeValue`, and a converted value and unit sit alongside. `Equals` compares these
 * field by field, and `ToString` gives one comma-separated line per attribute.
 */
using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.Storage
{
    public class SmartAttribute : IEquatable<SmartAttribute>
    {
        /// <summary>
        /// Defaults give an empty name, ID 0 and a zeroed nested value, so `OriginalValue` is never
        /// null on a new instance.
        /// </summary>
        public SmartAttribute()
        {
            DataType = SmartAttributeDataTypes.Original;

            Name = string.Empty;
            Identifier = 0;
            Flag = 0;
            OriginalValue = new SmartAttributeValue();
            DecodeValue = 0f;
            Unit = SmartAttributeUnitTypes.None;
        }

        public SmartAttributeDataTypes DataType { get; set; }
        public string Name { get; set; }
        public byte Identifier { get; set; }
        public short Flag { get; set; }
        public SmartAttributeValue OriginalValue { get; set; }
        public float DecodeValue { get; set; }
        public SmartAttributeUnitTypes Unit { get; set; }

        /// <summary>
        /// The nested initializer sets properties on the `OriginalValue` made by the constructor.
        /// `DataType` is not set here, so the clone keeps the constructor's `Original`.
        /// </summary>
        public virtual object Clone()
        {
            SmartAttribute clone = new SmartAttribute()
            {
                Name = this.Name,
                Identifier = this.Identifier,
                Flag = this.Flag,
                DecodeValue = this.DecodeValue,
                Unit = this.Unit,

                OriginalValue =
                {
                    CurrentValue = this.OriginalValue.CurrentValue,
                    WorstValue = this.OriginalValue.WorstValue,
                    RawData = this.OriginalValue.RawData
                }
            };

            return clone;
        }

        /// <summary>
        /// Fields are compared in order and the method returns at the first mismatch. The name
        /// match ignores case, so "Temp" equals "TEMP". `DataType` is not compared.
        /// </summary>
        public bool Equals(SmartAttribute other)
        {
            bool status = false;

            if (this.Identifier != other.Identifier)
                return status;

            if (this.Flag != other.Flag)
                return status;

            if (this.DecodeValue != other.DecodeValue)
                return status;

            if (this.Unit != other.Unit)
                return status;

            if (this.OriginalValue.CurrentValue != other.OriginalValue.CurrentValue)
                return status;

            if (this.OriginalValue.WorstValue != other.OriginalValue.WorstValue)
                return status;

            if (this.OriginalValue.RawData != other.OriginalValue.RawData)
                return status;

            if (string.Compare(this.Name, other.Name, true, CultureInfo.InvariantCulture) != 0)
                return status;

            status = true;

            return status;
        }

        /// <summary>
        /// Identifier 5, name "Temp" and DecodeValue 40 give "0x5,Temp,40," followed by a newline.
        /// The hex form has no leading zero padding.
        /// </summary>
        public override string ToString()
        {
            string toString = string.Empty;
            toString = string.Format("0x{0},{1},{2},{3}", this.Identifier.ToString("X"), this.Name, this.DecodeValue, Environment.NewLine);

            return toString;
        }
    }
}
