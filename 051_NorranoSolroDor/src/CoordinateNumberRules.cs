/*
 * Declares bit flags, one per axis, with None meaning zero.
 */
namespace Norrano.SolroDor
{
    /// <summary>
    /// Flags allows XAxisEvent | YAxisEvent to combine into 0x03.
    /// </summary>
    [System.Flags]
    public enum CoordinateNumberRules { None = 0x00, XAxisEvent = 0x01, YAxisEvent = 0x02, }
}
