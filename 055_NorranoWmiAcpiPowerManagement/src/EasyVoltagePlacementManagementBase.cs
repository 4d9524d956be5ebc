namespace Norrano.WmiAcpi.PowerManagement
{
    using System.Collections.Generic;

    /// <summary>
    /// Base of the per-board placement tables (Z370, X299G, X570, TRX40, X670, TRX50, ...): each
    /// fills the list of rails its board offers, which the regulators get through Read.
    /// </summary>
    internal abstract class EasyVoltagePlacementManagementBase
    {
        /// <summary>
        /// Replaces the list contents with the board's rails; false when the board has none.
        /// </summary>
        public abstract bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions);
    }
}
