/*
 * Pairs a controller's device ID with a PnP entity device ID. The parameterless constructor starts
 * both as empty strings, while the other constructor stores whatever it is given, null included.
 */
namespace Norrano.ComputerSystemHardware.Storage.SCSIControllers
{
    public class SCSIControllerInfo 
    {
        public SCSIControllerInfo()
        {
            DeviceID = string.Empty;
            PnPEntityDeviceID = string.Empty;
        }
        
        public SCSIControllerInfo(string newDeviceID, string newPnPEntityDeviceID)
        {
            DeviceID = newDeviceID;
            PnPEntityDeviceID = newPnPEntityDeviceID;
        }

        public string DeviceID { get; set; }

        public string PnPEntityDeviceID { get; set; }

        /// <summary>
        /// Returns a new instance with both strings copied across.
        /// </summary>
        public virtual object Clone()
        {
            return new SCSIControllerInfo
            {
                DeviceID = DeviceID,
                PnPEntityDeviceID = PnPEntityDeviceID,
            };
        }
    }
}
