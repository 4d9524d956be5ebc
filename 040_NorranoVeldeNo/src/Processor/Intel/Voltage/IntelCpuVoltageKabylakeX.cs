/*
 * Adds no behaviour to IntelCpuVoltageSkylake; all voltage tuning is inherited as is.
 */
namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    internal class IntelCpuVoltageKabylakeX : IntelCpuVoltageSkylake
    {
        public IntelCpuVoltageKabylakeX() { }
    }
}
