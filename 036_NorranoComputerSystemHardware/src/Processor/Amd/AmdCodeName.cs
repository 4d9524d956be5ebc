/*
 * Lists AMD processor code names; Unknown is the zero default.
 */
namespace Norrano.ComputerSystemHardware.Processor.Amd
{
    public enum AmdCodeName
    {
        Unknown, Zambezi, Trinity, Richland
    }
}
