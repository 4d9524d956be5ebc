/*
 * Kinds of ACPI method; Undefined, Type1 and Type2 are aliases for the first three.
 */
namespace Norrano.WmiAcpi
{
    public enum ACPIMethodTypes
    {
        None,
        OCPanelMethod,
        GAS1AcpiMethod,
        Undefined = None,
        Type1 = OCPanelMethod,
        Type2 = GAS1AcpiMethod,
    }
}
