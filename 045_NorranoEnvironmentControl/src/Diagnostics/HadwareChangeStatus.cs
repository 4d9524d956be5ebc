using System.ServiceProcess;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.Diagnostics
{  
    /// <summary>
    /// Hardware change status.
    /// </summary>
    public enum HadwareChangeStatus
    {
        /// <summary>
        /// No hardware change.
        /// Need check CMOS Stop code to know what happened.
        /// </summary>
        HwChange_None = 0x00,

        /// <summary>
        /// Processor changed.
        /// </summary>
        HwChange_Processor = 0x01,

        /// <summary>
        /// BIOS version changed.
        /// </summary>
        HwChange_BiosVersion = 0x02,

        /// <summary>
        /// Motherboard model changed.
        /// </summary>
        HwChange_MotherboardModel = 0x03,

        /// <summary>
        /// Wmi detected On board VGA changed.
        /// </summary>
        HwChange_OnBoardVGA = 0x04,

        /// <summary>
        /// Wmi detected External VGA changed.
        /// </summary>
        HwChange_ExternalVGA = 0x05
    }
}
