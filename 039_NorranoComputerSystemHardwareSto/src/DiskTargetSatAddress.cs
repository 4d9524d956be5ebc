/*
 * Extends the disk target address with a numeric device type. Index defaults to -1 and DeviceType
 * to 0, and Clone returns a new instance carrying both values.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    internal class DiskTargetSatAddress : DiskTargetAddress
    {
        public DiskTargetSatAddress()
        {
            Index = -1;
            DeviceType = 0;
        }

        #region Method
        public uint DeviceType { get; set; }

        public override object Clone()
        {
            return new DiskTargetSatAddress()
            {
                Index = this.Index,
                DeviceType = this.DeviceType
            };
        }
        #endregion
    }
}
