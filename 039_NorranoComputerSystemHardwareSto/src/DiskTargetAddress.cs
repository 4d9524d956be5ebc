/*
 * Holds a disk's device index as a settable value defaulting to 0. Its virtual Clone is overridden
 * by the SCSI and SAT subclasses so they can copy their extra fields.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    //Diskdrive to IOCTL_STORAGE_GET_DEVICE_NUMBER
    //http://docs.microsoft.com/en-us/windows-hardware/drivers/ddi/ntddstor/ns-ntddstor-_storage_device_number
    internal class DiskTargetAddress 
    {
        public DiskTargetAddress()
        {
            Index = 0;
        }

        #region Method

        public int Index { get; set; }

        public virtual object Clone() 
        {
            return new DiskTargetAddress() {Index=Index };
        }
        #endregion
    }
}
