using Norrano.VeldeNo.Overclock;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Inherits all register handling from IntelCpuVoltageHaswellE unchanged; the constructors only
    /// forward to the base initialisation.
    /// </summary>
    internal class IntelCpuVoltageBroadwellE : IntelCpuVoltageHaswellE
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelCpuVoltageBroadwellE"/> class.
        /// </summary>
        public IntelCpuVoltageBroadwellE()
            : this(null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelCpuVoltageBroadwellE"/> class.
        /// </summary>
        /// <param name="oVoltageControlManager">the voltage control manager</param>
        public IntelCpuVoltageBroadwellE(VoltageControl oVoltageControlManager)
        {

        }
    }
}
