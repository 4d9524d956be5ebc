using Norrano.WmiAcpi.PowerManagement.Voltage;

namespace Norrano.VeldeNo.PowerManagement.Voltage.WMI
{
    /// <summary>
    /// The board's voltages through the BIOS (055's VoltageRegulator).
    /// </summary>
    internal class WmiVoltageRegulator : PowerRegulatorWmiAcpiBase
    {
        public WmiVoltageRegulator()
        {
            m_gas1PowerManagemer = VoltageRegulator.Instance;
            IsSupported = m_gas1PowerManagemer.IsSupported;
            if (!IsSupported)
            {
                return;
            }
            HardwareID = m_gas1PowerManagemer.HardwareID;
        }
    }
}
