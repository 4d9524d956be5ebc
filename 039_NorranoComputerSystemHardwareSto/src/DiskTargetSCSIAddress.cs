/*
 * Extends the disk target address with a SCSI address. The base constructor sets Index to 0, then
 * this constructor resets it to -1. Clone copies Index and clones the SCSI address.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    internal class DiskTargetSCSIAddress : DiskTargetAddress
    {
        public DiskTargetSCSIAddress()
        {
            Index = -1;
            SCSIAddress = new SCSIAddressInfo();
        }

        #region Method

        public SCSIAddressInfo SCSIAddress { get; set; }

        public override object Clone()
        {
            return new DiskTargetSCSIAddress()
            {
                Index = this.Index,
                SCSIAddress = (SCSIAddressInfo)this.SCSIAddress.Clone()
            };
        }
        #endregion
    }
}
