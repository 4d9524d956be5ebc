/*
 * Base for reaching a programmable clock chip through the SMBus host controller. It holds the
 * clock's description properties and builds the SMBusCommand bound to the host's I/O port. The
 * interface methods are virtual and here only report failure or zero. The two
 * InitObject4SMBusCommand overloads differ in how the host is found: through the default singleton
 * lookup, or through an explicit PCI bus, device and function.
 */
namespace Norrano.VeldeNo.ClockGenerators
{
    internal class ProgrammableClockViaSMBus : IProgrammableClock
    {

        #region Variables

        /// <summary>
        /// Nothing in this class assigns this field; the builders return the command through an out
        /// parameter.
        /// </summary>
        protected Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand m_smbMgr;

        #endregion Variables

        #region Properties


        public bool IsSupported
        {
            get;
            protected set;
        }
        public bool IsInitialize
        {
            get;
            protected set;
        }
        public uint DeviceID
        {
            get;
            protected set;
        }

        public uint SlaveAddress
        {
            get;
            protected set;
        }
        public uint ClockOffset
        {
            get;
            protected set;
        }
        public string MutexName
        {
            get;
            protected set;
        }
        public uint DefaultClockValue
        {
            get;
            protected set;
        }
        /// <summary>
        /// The host I/O port the command object is bound to; it stays 0 until set.
        /// </summary>
        public uint SMBusIoPort
        {
            get;
            protected set;
        }
        public ClockGeneratorVendors Vendor
        {
            get;
            protected set;
        }

        #endregion Properties

        #region Constructor, Destructor

        /// <summary>
        /// Every property starts empty, with SMBusIoPort 0 and vendor Unknown.
        /// </summary>
        public ProgrammableClockViaSMBus()
        {
            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SlaveAddress = 0;
            this.ClockOffset = 0;
            this.MutexName = string.Empty;
            this.DefaultClockValue = 0;
            this.SMBusIoPort = 0;
            this.Vendor = ClockGeneratorVendors.Unknown;
        }

        #endregion Constructor, Destructor

        #region Interface Methods

        public virtual bool Initialize()
        {
            return false;
        }
        public virtual bool IsExist()
        {
            return false;
        }

        public virtual bool SetClock(float newClockFrequency)
        {
            return false;
        }
        public virtual void GetClock(out float pClockFrequency)
        {
            pClockFrequency = 0;
        }
        #endregion Interface Methods

        #region Supporting Helper Methods

        #region InitObject4SMBusCommand

        /// <summary>
        /// Reads the vendor ID and I/O port from the SMBusBaseAddress singleton; on a failed read
        /// all outputs stay 0 and the command is null.
        /// </summary>
        protected void InitObject4SMBusCommand(out uint pDeviceVendorID, out uint pSMBusIoPort, out Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand pNewSMBusCommand)
        {
            uint CurrentVendorID = 0;
            uint CurrentSmBusIO = 0;
            pDeviceVendorID = 0;
            pSMBusIoPort    = 0;
            pNewSMBusCommand = null;

            if (Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress.Instance.Read(true, out CurrentVendorID, out CurrentSmBusIO) == false) return;

            pDeviceVendorID = CurrentVendorID;
            pSMBusIoPort = CurrentSmBusIO;
            pNewSMBusCommand = new Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand(CurrentSmBusIO);
        }

        /// <summary>
        /// Builds a new SMBusBaseAddress for the given PCI location and lets its Read write the
        /// vendor ID and port directly. After a failed read those two hold whatever Read assigned,
        /// and only the command is certain to be null.
        /// </summary>
        protected void InitObject4SMBusCommand(uint busNumber, uint deviceNumber, uint functionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand pNewSMBusCommand)
        {
            pDeviceVendorID = 0;
            pSMBusIoPort    = 0;
            pNewSMBusCommand = null;

            if (new Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress(busNumber, deviceNumber, functionNumber).Read(out pDeviceVendorID, out pSMBusIoPort) == false) return;
            
            pNewSMBusCommand = new Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand(pSMBusIoPort);
        }
        #endregion InitObject4SMBusCommand


        #endregion Supporting Helper Methods
    }
}
