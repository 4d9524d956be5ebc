/*
 * Holds the precision, minimum, increment and maximum words stored in each control slot.
 */
namespace Norrano.EnvironmentControl.OCPanel
{
    public class OCPanelValueRange
    {
        public uint Precision{ get; set; }
        public uint Minimum{ get; set; }
        public uint Increment{ get; set; }
        public uint Maximum{ get; set; }
    }
}
