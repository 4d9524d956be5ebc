/*
 * Locates the SMBus host controller and identifies the programmable clock chip behind it, either
 * by reading ID registers or by matching board group numbers. The constructor gets the
 * controller's PCI location and I/O port through SMBusBaseAddress and wraps the port in an
 * SMBusCommand. IsSupported is true only when that command exists, and every register reader
 * checks it. ReadDeviceNumber picks a CPU-vendor path, then a chipset or board-group path, and
 * falls back to raw register reads. Those paths also rewrite SlaveAddress, so callers should read
 * SlaveAddress after ReadDeviceNumber to get the address the search settled on.
 */
using System;
using System.Linq;


using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;

using Norrano.Processor;


namespace Norrano.VeldeNo.ClockGenerators
{
    internal class FindProgrammableClockDeviceViaSMbus : IFindClockDevice
    {
        #region Variables

        /// <summary>
        /// Set once in the constructor and shared by every register reader; null means the host
        /// controller could not be read.
        /// </summary>
        private SMBusCommand m_smbusCommander = null;

        #endregion Variables

        #region Properties

        public bool IsSupported
        {
            get;
            private set;
        }

        public PCIAddress ControllerAddress
        {
            get;
            private set;
        }

        public ProgrammableClockBusTypes ControllerBusType
        {
            get;
            private set;
        }

        public uint SlaveAddress
        {
            get;
            // Starts at 0xD2 and is overwritten by the AMD path (0xD8), the 0x0B00-port path
            // (0xD6) and the failed fallback scans (0xD0).
            protected set;
        }

        #endregion Properties

        #region Constructor, Destructor

        public FindProgrammableClockDeviceViaSMbus()
        {
            uint MainboardSmbusBus      = 0;
            uint MainboardSmbusDevice   = 0;
            uint MainboardSmbusFunction = 0;
            uint vendorID               = 0;
            uint SMBusIoPort            = 0;

            this.IsSupported       = false;
            this.ControllerAddress = new PCIAddress();
            this.ControllerBusType = ProgrammableClockBusTypes.Unknown;

            this.SlaveAddress   = 0xD2; //11010010b; //default slave address for all ASIC Chip
            m_smbusCommander    = null;

            // On a failed controller read every out value is zero and the command is null, so
            // ControllerAddress becomes 0:0:0 rather than staying unset.
            InitObject4SMBusCommand(out MainboardSmbusBus, out MainboardSmbusDevice, out MainboardSmbusFunction, out vendorID, out SMBusIoPort, out m_smbusCommander);
            ControllerAddress.BusNumber	      = MainboardSmbusBus;	// UInt32
            ControllerAddress.DeviceNumber	  = MainboardSmbusDevice;	// UInt32
            ControllerAddress.FunctionNumber  = MainboardSmbusFunction;	// UInt32

            if (m_smbusCommander != null)
            {
                this.IsSupported = true;
                this.ControllerBusType = ProgrammableClockBusTypes.SMBus;
            }
        }

        #endregion Constructor, Destructor

        #region Methods

        /// <summary>
        /// Returns the fixed raw value 1 without touching the bus; the enum overload below depends
        /// on it.
        /// </summary>
        public void ReadVendorID(out uint pCurrentVendorID)
        {
            pCurrentVendorID = 0x00000001;
        }
        public void ReadVendorID(out ClockGeneratorVendors pCurrentVendor)
        {
            uint CurrentVendorID = 0;

            pCurrentVendor = ClockGeneratorVendors.Unknown;
            ReadVendorID(out CurrentVendorID);
            // A raw ID of 0 is treated as no vendor and keeps Unknown.
            if (CurrentVendorID == 0)   return;
            // Converts by numeric value, so raw ID 1 becomes whichever ClockGeneratorVendors
            // member has value 1; an ID with no matching member still produces an enum holding
            // that number.
            pCurrentVendor = (ClockGeneratorVendors)Enum.ToObject(typeof(ClockGeneratorVendors), CurrentVendorID);
        }
        public void ReadDeviceNumber(out uint pCurrentDeviceNumber)
        {
            ProcessorVendors CpuVendor      = ProcessorVendors.Intel;
            uint     CpuPlatformID          = 0;

            pCurrentDeviceNumber = 0;
            // The platform ID is read but not used, and only the vendor picks the path. The bool
            // results of the vendor readers are discarded, so a failed read shows up only as a
            // device number of 0.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out CpuVendor, out CpuPlatformID);
            switch (CpuVendor)
            {
                case ProcessorVendors.Intel:
                    ReadIntelPlatformDeviceNumber(out pCurrentDeviceNumber);
                    break;

                case ProcessorVendors.AMD:
                    ReadAmdPlatformDeviceNumber(out pCurrentDeviceNumber);
                    break;

                default:
                    break;
            }
        }

        #endregion Methods

        #region Supporting Helper Methods

        #region InitObject4SMBusCommand

        /// <summary>
        /// Copies the PCI bus, device and function of the SMBus host and its I/O port out of the
        /// SMBusBaseAddress singleton. All outputs are zeroed first, so an early return on a failed
        /// read leaves zeros and a null command.
        /// </summary>
        protected void InitObject4SMBusCommand(out uint pBusNumber, out uint pDeviceNumber, out uint pFunctionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out SMBusCommand pNewSMBusCommand)
        {
            uint CurrentVendorID = 0;
            uint CurrentSmBusIO = 0;
            SMBusBaseAddress hostIoBase = null;
            pBusNumber      = 0;
            pDeviceNumber   = 0;
            pFunctionNumber = 0;

            pDeviceVendorID = 0;
            pSMBusIoPort    = 0;
            pNewSMBusCommand = null;

            hostIoBase = SMBusBaseAddress.Instance;
            if (hostIoBase.Read(true, out CurrentVendorID, out CurrentSmBusIO) == false)  return;

            pBusNumber			= hostIoBase.BusNumber;	    // UInt32
            pDeviceNumber		= hostIoBase.DeviceNumber;	// UInt32
            pFunctionNumber		= hostIoBase.FunctionNumber;// UInt32

            pDeviceVendorID  = CurrentVendorID;
            pSMBusIoPort     = CurrentSmBusIO;
            // The command object is bound to the I/O port read here; every later ReadByte and
            // WriteByte goes through this port.
            pNewSMBusCommand = new SMBusCommand(CurrentSmBusIO);
        }

        #endregion InitObject4SMBusCommand

        #region Read device number from customized platforms

        private bool ReadIntelPlatformDeviceNumber(out uint pCurrentDeviceNumber)
        {
            bool        IsExecute               = false;
            SeriesChipsets  currentSeriesChipset    = SeriesChipsets.Unknow;
            pCurrentDeviceNumber = 0;
            // Chipsets not listed below fall back to a generic register scan at the current
            // SlaveAddress, then at 0xD0.
            Motherboard.GetSeriesChipsets(ref currentSeriesChipset);
            switch(currentSeriesChipset)
            {
                case SeriesChipsets.Intel_X299Series:
                    IsExecute = ReadIntelPlatformDeviceNumber4X299(out pCurrentDeviceNumber);
                    break;

                case SeriesChipsets.Intel_Z300Series:
                    IsExecute = ReadIntelPlatformDeviceNumber4Z300(out pCurrentDeviceNumber);
                    break;

                case SeriesChipsets.Intel_Z400Series:
                    IsExecute = ReadIntelPlatformDeviceNumber4Z400(out pCurrentDeviceNumber);
                    break;

                case SeriesChipsets.Intel_Z500Series:
                    IsExecute = ReadIntelPlatformDeviceNumber4Z500(out pCurrentDeviceNumber);
                    break;

                default:
                    IsExecute = ReadDeviceNumber4ScanAll(out pCurrentDeviceNumber);
                    break;
            }
            return IsExecute;
        }
        private bool ReadIntelPlatformDeviceNumber4Z500(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            pCurrentDeviceNumber = 0;

            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported == false)
                return IsExecute;
            // The converted group identifier is not kept; the result comes only from the bus read
            // below.
            EasyVoltageGroupIdentificationConverter.To(EasyVoltageGroupNumberComWrapper.Instance.GroupNumber);
            // A successful read is reported as the fixed number 0x00C121 whatever bytes were read;
            // a failed read returns false with 0.
            IsExecute = ReadDeviceNumberFromOffset80And81(this.SlaveAddress, out pCurrentDeviceNumber);
            if (IsExecute == true)
            {
                pCurrentDeviceNumber = 0x00C121;
            }
            return IsExecute;
        }
        private bool ReadIntelPlatformDeviceNumber4Z400(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            pCurrentDeviceNumber = 0;

            // Without group-number support the method returns false before any bus access.
            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported == false)
                return IsExecute;
            EasyVoltageGroupIdentificationConverter.To(EasyVoltageGroupNumberComWrapper.Instance.GroupNumber);
            IsExecute = ReadDeviceNumberFromOffset80And81(this.SlaveAddress, out pCurrentDeviceNumber);
            // Unlike the Z500 variant, this tests the value: any number other than 0 and 0xFFFF
            // maps to 0x00C121 and true. A successful read of two zero bytes still returns true
            // with 0, because IsExecute keeps the read's result.
            if (pCurrentDeviceNumber != 0x00000000 && pCurrentDeviceNumber != 0x0000FFFF)
            {
                IsExecute = true;
                pCurrentDeviceNumber = 0x00C121;
            }
            return IsExecute;
        }
        private bool ReadIntelPlatformDeviceNumber4X299(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            EasyVoltageGroupIdentification groupID = EasyVoltageGroupIdentification.EVGID_Unknown;
            // Ten board group identifiers; matching them needs no bus access, and any match yields
            // device number 0x008111.
            const UInt32 x299Group1                     = 0x74CD;
            const UInt32 x299Group2                     = 0x74CE;
            const UInt32 x299Group3                     = 0x74CF;
            const UInt32 x299Group4                     = 0x74D0;
            const UInt32 x299Group5                     = 0x74D1;
            const UInt32 x299Group6                     = 0x74D2;
            const UInt32 x299Group7                     = 0x74D3;
            const UInt32 x299Group8                     = 0x74F5;
            const UInt32 x299Group9                     = 0x74F9;
            const UInt32 x299Group10                    = 0x74FA;
            pCurrentDeviceNumber = 0;

            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported == false)
                return IsExecute;
            // The raw group number is converted to an EasyVoltageGroupIdentification and compared
            // with the constants cast to that enum.
            groupID = EasyVoltageGroupIdentificationConverter.To(EasyVoltageGroupNumberComWrapper.Instance.GroupNumber);
            switch (groupID)
            {
                case (EasyVoltageGroupIdentification)x299Group1:
                case (EasyVoltageGroupIdentification)x299Group2:
                case (EasyVoltageGroupIdentification)x299Group3:
                case (EasyVoltageGroupIdentification)x299Group4:
                case (EasyVoltageGroupIdentification)x299Group5:
                case (EasyVoltageGroupIdentification)x299Group6:
                case (EasyVoltageGroupIdentification)x299Group7:
                case (EasyVoltageGroupIdentification)x299Group8:
                case (EasyVoltageGroupIdentification)x299Group9:
                case (EasyVoltageGroupIdentification)x299Group10:
                    IsExecute = true;
                    pCurrentDeviceNumber = 0x008111;
                    break;
                default:
                    IsExecute = false;
                    break;
            }
            return IsExecute;
        }
        private bool ReadIntelPlatformDeviceNumber4Z300(out uint pCurrentDeviceNumber)
        {
            bool    IsExecute           = false;
            ulong   veldeNoGroupNo     = 0;
            const uint UIntZ370GroupA         = 0x30050607;
            const uint UIntZ370GroupB         = 0x3008090B;
            const uint UIntZ370GroupC         = 0x3108090B;
            pCurrentDeviceNumber = 0;

            // Reads the board group number through the smart-fan wrapper. Its return value is
            // ignored, so a failed call leaves 0, matches no group and falls through to the
            // register read.
            EasySmartFanComWrapper.Instance.GetGroupNumber(true, out veldeNoGroupNo);
            // GroupA gives 0x1919, and GroupB or GroupC give 0xC011, without any bus read.
            if (veldeNoGroupNo == UIntZ370GroupA)
            {
                pCurrentDeviceNumber = 0x1919;
                IsExecute = true;
            }
            else if (veldeNoGroupNo == UIntZ370GroupB || veldeNoGroupNo == UIntZ370GroupC)
            {
                pCurrentDeviceNumber = 0xC011;
                IsExecute = true;
            }
            else
            {
                IsExecute = ReadDeviceNumberFromOffset80And81(this.SlaveAddress, out pCurrentDeviceNumber);
            }
            return IsExecute;
        }
        private bool ReadAmdPlatformDeviceNumber(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            ulong veldeNoGroupNo = 0;
            pCurrentDeviceNumber = 0;
            // AMD boards use 0xD8 as the starting address before any path below may replace it.
            SlaveAddress = 0xD8;
            EasySmartFanComWrapper.Instance.GetGroupNumber(true, out veldeNoGroupNo);
            // These two group numbers keep 0xD8 and return false with device number 0 without
            // touching the bus.
            if (veldeNoGroupNo == 0x4108090B || veldeNoGroupNo == 0x4208090B)
            { 
                SlaveAddress = 0xD8;
                IsExecute = false;
            }
            else
            {
                if (m_smbusCommander == null)   return IsExecute;
                // The host's I/O port selects the probing style: port 0x0B00 reads one byte at
                // 0xD6, and any other port runs the multi-step chain in ReadDeviceNumber4F010.
                if (m_smbusCommander.IoPort == 0x0b00)
                {
                    IsExecute = ReadDeviceNumber4B00(out pCurrentDeviceNumber);
                }
                else
                {
                    IsExecute = ReadDeviceNumber4F010(out pCurrentDeviceNumber);
                }
            }
            return IsExecute;
        }

        private bool ReadDeviceNumber4ScanAll(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            pCurrentDeviceNumber = 0;
            // Probes in order: offsets 0x81/0x80 at the current SlaveAddress, then offsets
            // 0x03/0x08 at 0xD0. The first success wins and leaves SlaveAddress untouched.
            IsExecute = ReadDeviceNumberFromOffset80And81(this.SlaveAddress, out pCurrentDeviceNumber);
            if (IsExecute == true)  return IsExecute;
            IsExecute = ReadDeviceNumberFromOffset03And08(0xD0, out pCurrentDeviceNumber);
            if (IsExecute == true)  return IsExecute;
            // After both probes fail, SlaveAddress is left at 0xD0 for later callers.
            this.SlaveAddress = 0xD0;
            return IsExecute;
        }
        /// <summary>
        /// Device number = BIOS-80h + BIOS-81h
        /// </summary>
        private bool ReadDeviceNumber4F010(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            // Tries the X299 group match first, which needs no bus access, then the same two
            // register probes as ReadDeviceNumber4ScanAll.
            IsExecute = ReadIntelPlatformDeviceNumber4X299(out pCurrentDeviceNumber);
            if (IsExecute == true)  return IsExecute;
            IsExecute = ReadDeviceNumberFromOffset80And81(this.SlaveAddress, out pCurrentDeviceNumber);
            if (IsExecute == true)  return IsExecute;
            IsExecute = ReadDeviceNumberFromOffset03And08(0xD0, out pCurrentDeviceNumber);
            if (IsExecute == true)  return IsExecute;
            this.SlaveAddress = 0xD0;
            return IsExecute;
        }
        private bool ReadDeviceNumberFromOffset80And81(uint slaveAddress, out uint pCurrentDeviceNumber)
        {
            bool	IsExecute   = false;
            byte	DataOffset  = 0x00;
            byte	DataLow	    = 0x00;
            byte	DataHigh    = 0x00;

            pCurrentDeviceNumber = 0;

            if (IsSupported == false)	return IsExecute;
            if (m_smbusCommander == null)	return IsExecute;
            try
            {
                // Offset 0x81 goes into DataLow and is later shifted into the upper byte of the
                // result.
                DataOffset = 0x81;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataLow);
                if (IsExecute == false)     return IsExecute;
                DataOffset = 0x80;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataHigh);
                if (IsExecute == false)     return IsExecute;
                // When offset 0x80 does not hold 0x08, offset 0x87 replaces it as the low byte of
                // the result.
                if (DataHigh != 0x08)
                {
                    DataOffset = 0x87;
                    IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataHigh);
                    if (IsExecute == false)     return IsExecute;
                }
                // 0xFF/0xFF is read as no device responding, so this returns false.
                if (DataLow == 0xFF && DataHigh == 0xFF)    return false;
                IsExecute = true;
                // Two zero bytes count as a successful read but leave the device number at 0.
                if (DataLow == 0x00 && DataHigh == 0x00)    return IsExecute;
                // Example: 0x81 = 0xC1 and 0x80 = 0x08 give (0xC1 << 8) | 0x08 = 0xC108.
                pCurrentDeviceNumber = Convert.ToUInt32(((DataLow << 8) | DataHigh));
            }
            catch
            {
                // Any exception from the command object becomes a false result with device number
                // 0.
                pCurrentDeviceNumber = 0;
                IsExecute = false;
            }
            return IsExecute;
        }
        private bool ReadDeviceNumberFromOffset03And08(uint slaveAddress, out uint pCurrentDeviceNumber)
        {
            bool	IsExecute   = false;
            byte	DataOffset  = 0x00;
            byte	DataLow	    = 0x00;
            byte	DataHigh    = 0x00;

            pCurrentDeviceNumber = 0;

            if (IsSupported == false)	return IsExecute;
            if (m_smbusCommander == null)	return IsExecute;
            try
            {
                // Same byte order as the 0x81/0x80 reader: offset 0x03 forms the upper byte and
                // 0x08 the lower, so 0x12 and 0x34 give 0x1234. There is no 0xFF/0xFF check here,
                // so an all-ones pair returns true with 0xFFFF.
                DataOffset = 0x03;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataLow);
                if (IsExecute == false)     return IsExecute;
                DataOffset = 0x08;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataHigh);
                if (IsExecute == false)     return IsExecute;
                IsExecute = true;
                if (DataLow == 0x00 && DataHigh == 0x00)    return IsExecute;
                pCurrentDeviceNumber = Convert.ToUInt32(((DataLow << 8) | DataHigh));
            }
            catch
            {
                pCurrentDeviceNumber = 0;
                IsExecute = false;
            }
            return IsExecute;
        }
        private bool ReadDeviceNumber4B00(out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            // This address is used both for the read and as the lasting SlaveAddress.
            SlaveAddress = 0xD6;
            IsExecute = ReadDeviceNumberFromOffset87(SlaveAddress, out pCurrentDeviceNumber);
            return IsExecute;
        }
        private bool ReadDeviceNumberFromOffset87(uint slaveAddress, out uint pCurrentDeviceNumber)
        {
            bool IsExecute = false;
            byte DataOffset = 0x00;
            byte DataLow = 0x00;

            pCurrentDeviceNumber = 0;

            if (IsSupported == false) return IsExecute;
            if (m_smbusCommander == null) return IsExecute;
            try
            {
                SlaveAddress = 0xD6;
                DataOffset = 0x87;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataLow);
                if (IsExecute == false) return IsExecute;
                // The single byte becomes the whole device number, so the result ranges from 0 to
                // 0xFF; for example, a read of 0x21 gives 0x21.
                pCurrentDeviceNumber = Convert.ToUInt32(DataLow);
                IsExecute = true;
            }
            catch
            {
                pCurrentDeviceNumber = 0;
                IsExecute = false;
            }
            return IsExecute;
        }
        /// <summary>
        /// Read-modify-write of register 0x85 that sets bit 4 and keeps the other bits, so 0x03
        /// becomes 0x13. The write happens only if the read succeeded, and the result is the
        /// write's outcome.
        /// </summary>
        private bool EnableOffset85(uint slaveAddress)
        {
            bool IsExecute = false;
            byte DataOffset = 0;
            byte DataBuffer = 0;


            if (IsSupported == false) return IsExecute;
            if (m_smbusCommander == null) return IsExecute;
            try
            {
                DataOffset = 0x85;
                IsExecute = m_smbusCommander.ReadByte(slaveAddress, DataOffset, out DataBuffer);
                if (IsExecute == false) return IsExecute;

                DataBuffer = (byte)(DataBuffer | 0x10);
                IsExecute = m_smbusCommander.WriteByte(slaveAddress, DataOffset, DataBuffer);
            }
            catch
            {
                IsExecute = false;
            }
            return IsExecute;
        }
        #endregion Read device number from customized platforms


        #endregion Supporting Helper Methods
    }
}
