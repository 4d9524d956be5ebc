using System;

namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    /// <summary>
    /// One entry of an index-to-voltage table: the register value (Index) and the voltage it
    /// stands for. Tables sort by voltage, lowest first.
    /// </summary>
    public class IndexNumericLookupItem : IComparable<IndexNumericLookupItem>
    {
        public UInt32 Index { get; set; }

        public double VoltageValue { get; set; }

        public int CompareTo(IndexNumericLookupItem other)
        {
            if (other == null)
            {
                return 1;
            }

            return VoltageValue.CompareTo(other.VoltageValue);
        }
    }
}
