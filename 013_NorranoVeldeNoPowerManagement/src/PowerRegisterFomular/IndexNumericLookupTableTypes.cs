namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    /// <summary>
    /// How IndexNumericLookupTableConvertor numbers the steps around the table's base value.
    /// </summary>
    public enum IndexNumericLookupTableTypes
    {
        // index = steps from the base, upward only
        Normal = 0,
        // steps above the base have bit 7 set
        RaiseBit7ForIncrementPowerValue,
        // steps below the base have bit 7 set
        RaiseBit7ForDecrementPowerValue,
        // steps above the base are stored as two's complement (-n)
        TwoComplementForIncrementPowerValue,
        // steps below the base are stored as two's complement (-n)
        TwoComplementForDecrementPowerValue
    }
}
