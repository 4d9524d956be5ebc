namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    /// <summary>
    /// How a register's raw value and its displayed value convert into each other (see
    /// PowerRegisterFormulaCalculator and IndexNumericLookupTableConvertor).
    /// </summary>
    public enum PowerRegisterFormulaTypes
    {
        None = 0,
        // Lookupitems: the register value of the chosen item.
        LookupTable,
        // A table of index (register value) to voltage built from the range (IndexNumericLookupTableConvertor).
        IndexNumericLookupTable,
        // As IndexNumericLookupTable, with the register value moving by 5 per voltage step.
        IndexNumericLookupTableBySteping5,
        // Two registers: the first holds the value shifted right by one, bit 0 goes to the second register's mask.
        LeftShift1bitFirstArrayAndAddTogether,
        // register value = (value - base) / step, spread over the setting addresses (first = high byte).
        MultiplyBySteping,
        MultiplyBySteping5,
        MultiplyBySteping10
    }
}
