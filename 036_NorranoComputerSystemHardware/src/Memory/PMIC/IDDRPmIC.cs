/*
 * Contract for a memory device reader that exposes a mutex name, its memory type and register
 * settings, and returns a temperature value.
 */
namespace Norrano.ComputerSystemHardware.Memory.PMIC
{
    public interface IDDRPmIC
    {
        string MutexName
        {
            get;
        }

        MemoryDeviceTypes MemoryType
        {
            get;
        }

        MemoryRegisterConfig RegisterParameter
        {
            get;
        }

        /// <param name="pTemperatureValue">
        /// Memory temperature value.
        /// </param>
        void ReadTemperature(out int pTemperatureValue);
    }
}
