namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Each value is the chip ID word. Names and values do not always match, so compare by value.
    /// </summary>
    public enum ChipModels
        : ushort
    {
        Unknown = 0x0000,

        IT8728F = 0x8728,
        IT8790F = 0x8790,
        IT8791E = 0x8733,
        IT8795E = 0x8695,
        IT8620E = 0x8620,
        IT8628E = 0x8628,
        IT8686E = 0x8686,
        IT8688E = 0x8688,
        IT8689E = 0x8689,
        IT8696E = 0x8696,
        IT8698E = 0x8698,

        IT5701 = 0x5701,
        IT5711 = 0x5711,

        // Chips 045 names that have a chip ID of their own.
        IT8611 = 0x8611,
        IT8718 = 0x8718,
        IT8720 = 0x8720,
        IT8793 = 0x8793,
        It8665E = 0x8665,
        It8671E = 0x8671,

        // Variants 045's coordinate-system regulators route apart from the chip they are based on
        // (they stand in one switch with it); no chip reads these values.
        It8686D = 0xF001,
        It8689FN = 0xF002,
        It879KE = 0xF003,

        // Other spellings 045 uses for the chips above (a chip's ID word is the same whatever the
        // board's package or ROM size): the IT8792E and the IT879x EC read 0x8733 (IT8791E above), the
        // IT8695E/IT87952E read 0x8695 (IT8795E above); the AMD regulators' Ith2R1 (the H2RAM EC)
        // and Ite879X stand where the Intel ones have IT8792 and IT8790F.
        IT8792 = IT8791E,
        IT8792E = IT8791E,
        IT8792Chip = IT8791E,
        IT8792E_S_128 = IT8791E,
        IT8792E_EX = IT8791E,
        IT8792EXGX = IT8791E,
        IT8792IXGX = IT8791E,
        IT879X = IT8791E,
        IT879XE = IT8791E,
        Ith2R1 = IT8791E,
        Ite879X = IT8790F,
        IT8695 = IT8795E,
        IT8695E = IT8795E,
        IT87952E = IT8795E,
        IT87952Chip = IT8795E,
        IT8795E6 = IT8795E,
        IT8797E = IT8795E,
        IT8798E = IT8795E,
        It8793E = IT8795E,
        IT8620F_128KB = IT8620E,
        IT8620F_256KB = IT8628E,
        IT8620E_FN = IT8628E,
        IT8688_256 = IT8688E,
        IT8688E_AXS_128 = IT8688E,
        IT8688Trx50 = IT8688E,
        IT8689_128 = IT8689E,
        IT8689E_ZX = IT8689E,
        IT8689EXGX = IT8689E,
        IT8689IXGX = IT8689E,
        IT8698E_GX = IT8698E,
        IT57 = IT5701,
        IT57xx = IT5701,
        IT5722 = IT5701,
        It5702E = IT5701
    }
}
