/*
 * Declares a subclass that adds nothing, so every voltage operation is inherited from
 * IntelCpuVoltageHaswellE.
 */
namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    class IntelCpuVoltageBroadwellE : IntelCpuVoltageHaswellE
    {
        public IntelCpuVoltageBroadwellE()
            : base()
        {
        }
    }
}
