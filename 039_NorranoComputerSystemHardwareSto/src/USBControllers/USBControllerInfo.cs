/*
 * Describes a USB controller by its PNP device ID and derives the controller vendor from that ID
 * whenever the ID is assigned.
 */
namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public class USBControllerInfo
    {
        private PNPDeviceInfo<uint> m_pnpDeviceInfo;

        #region Constructors

        public USBControllerInfo()
        {
            /************************************** Managed Objects ***************************************/
            m_pnpDeviceInfo = new PNPDeviceInfo<uint>();
        }

        #endregion Constructors

        #region Properties

        public USBControllerVendors VendorID { get; private set; }

        public PNPDeviceInfo<uint> PNPDeviceID
        {
            get { return m_pnpDeviceInfo; }

            // Only the Id is copied into the existing instance, so the getter keeps returning the
            // same object; VendorID is recomputed on each set by casting the parsed vendor number,
            // and a null value throws.
            set
            {
                m_pnpDeviceInfo.Id = value.Id;
                VendorID = (USBControllerVendors) m_pnpDeviceInfo.VendorID;
            }
        }

        #endregion Properties
    }
}
