/*
 * Numbers the command routes upward from UNKNOWN at 0, which is the only member given an explicit
 * value.
 */
using System;


namespace Norrano.ComputerSystemHardware.Storage.Win32
{
    /* Enum to indicate which send command method to use */
    internal enum CommandTypes
    {
        UNKNOWN = 0,
        /// <summary>
        /// Each later member takes the next consecutive value, so NVME_REALTEK is 20 and DEBUG is
        /// 23. Inserting a member shifts every value after it.
        /// </summary>
        PHYSICAL_DRIVE,
        SCSI_MINIPORT,
        SILICON_IMAGE,
        SAT,
        SUNPLUS,
        IO_DATA,
        LOGITEC,
        PROLIFIC,
        JMICRON,
        CYPRESS,
        SAT_ASM1352R,
        CSMI,
        CSMI_PHYSICAL_DRIVE,
        WMI,
        NVME_SAMSUNG,
        NVME_INTEL,
        NVME_STORAGE_QUERY,
        NVME_JMICRON,
        NVME_ASMEDIA,
        NVME_REALTEK,
        NVME_INTEL_RST,
        MEGARAID,
        DEBUG
    }

}
