/*
 * Holds a SCSI port, target id and bus, all starting at zero. Clone builds a new instance with the
 * three values copied.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    public class SCSIAddressInfo
    {
        public SCSIAddressInfo()
        {
            this.Port = 0;
            this.TargetId = 0;
            this.Bus = 0;
        }

        public uint Port { get; set; }

        public uint TargetId { get; set; }

        public uint Bus { get; set; }


        /// <summary>
        /// The return type is object, so callers must cast the result back to SCSIAddressInfo.
        /// </summary>
        public virtual object Clone()
        {
            SCSIAddressInfo result = new SCSIAddressInfo();
            result.Port = this.Port;
            result.TargetId = this.TargetId;
            result.Bus = this.Bus;
            return result;
        }
    }
}
