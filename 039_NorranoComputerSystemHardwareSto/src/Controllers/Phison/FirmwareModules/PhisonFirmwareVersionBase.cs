/*
 * Pairs a firmware System.Version with a beta flag, both given defaults on construction.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules
{
    internal class PhisonFirmwareVersionBase
    {
        public PhisonFirmwareVersionBase()
        {
            // The parameterless Version constructor gives 0.0, so FirmwareVersion starts non-null.
            FirmwareVersion = new System.Version();
            BetaStatus = false;
        }
        /// <remarks>Example : [A4h] --> 0.0.0.164</remarks>
        public System.Version FirmwareVersion { get; set; }
        public bool BetaStatus { get; set; }
    }
}
