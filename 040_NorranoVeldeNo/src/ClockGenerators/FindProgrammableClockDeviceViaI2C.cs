/*
 * Detects whether the board's programmable clock chip can be reached through an I2C controller
 * and, if so, obtains the controller object used to talk to it. The constructor does all the work
 * once. It reads the CPU vendor and platform ID, gates on a minimum platform ID per vendor and
 * picks a controller location. It then asks I2CSeeker for the controller's PCI address and command
 * object. IsSupported, ControllerBusType and ControllerLocation leave their defaults only when
 * that command object comes back non-null. ReadVendorID re-reads the platform identity on each
 * call and maps it to a clock vendor without touching the bus.
 */
using System;


using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd;

using Norrano.Processor;

using Norrano.VeldeNo.Mainboard;


namespace Norrano.VeldeNo.ClockGenerators
{
    internal class FindProgrammableClockDeviceViaI2C : IFindClockDevice
    {
        #region Variables

        /// <summary>
        /// Command object returned by the seeker; its presence alone decides IsSupported, and it
        /// stays null when the platform check fails or no controller is found.
        /// </summary>
        II2cController m_i2cCommander = null;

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
            private set;
        }

        public I2CControllerLocation ControllerLocation
        {
            get;
            private set;
        }


        #endregion Properties

        #region Constructor, Destructor

        public FindProgrammableClockDeviceViaI2C()
        {
            PCIAddress  ctrlAddress     = null;
            MotherboardIdentity         motherboardIdentity = null;
            I2CControllerLocation       ctrlLocation		= I2CControllerLocation.PCH_CPU;

            this.IsSupported = false;
            this.ControllerAddress = new PCIAddress();
            this.ControllerBusType = ProgrammableClockBusTypes.Unknown;

            // Starting slave address; nothing in this class changes it afterwards.
            this.SlaveAddress   = 0xD2; //11010010b; //default slave address for all ASIC Chip
            this.ControllerLocation = I2CControllerLocation.PCH_CPU;
            m_i2cCommander = null;

            motherboardIdentity = new MotherboardIdentity();
            // Intel below platform ID 0x0008 or AMD below 0x0009 stops here, leaving IsSupported
            // false, the bus type Unknown and ControllerAddress at its default. Other CPU vendors
            // pass the check.
            if (CheckSupport4GroupNumber(motherboardIdentity.CPUVendor, motherboardIdentity.PlatformID) == false)  return;

            RetrieveI2CLocation(motherboardIdentity.CPUVendor, motherboardIdentity.PlatformID, out ctrlLocation);
            InitObject4I2C(ctrlLocation, out ctrlAddress, out m_i2cCommander);

            // A null address leaves ControllerAddress as the empty instance created above; the
            // fields are copied into that instance rather than replacing the reference.
            if (ctrlAddress != null)
            {
                ControllerAddress.BusNumber = ctrlAddress.BusNumber;	    // UInt32
                ControllerAddress.DeviceNumber = ctrlAddress.DeviceNumber;	// UInt32
                ControllerAddress.FunctionNumber = ctrlAddress.FunctionNumber;	// UInt32
            }
            // Support hinges on the command object alone, so a found address without a command
            // object still reports unsupported.
            if (m_i2cCommander != null)
            {
                this.IsSupported = true;
                this.ControllerBusType = ProgrammableClockBusTypes.I2C;
                this.ControllerLocation = ctrlLocation;
            }
        }

        #endregion Constructor, Destructor

        #region Methods

        public void ReadVendorID(out ClockGeneratorVendors pCurrentVendor)
        {
            MotherboardIdentity motherboardIdentity = null;
            pCurrentVendor = ClockGeneratorVendors.Unknown;
            // Unsupported instances return Unknown without reading the platform identity.
            if (this.IsSupported == false)  return;

            motherboardIdentity = new MotherboardIdentity();
            RetrieveChipsetVendor(motherboardIdentity.CPUVendor, motherboardIdentity.PlatformID, out pCurrentVendor);
        }
        public void ReadDeviceNumber(out uint pCurrentDeviceNumber)
        {
            pCurrentDeviceNumber = 0;
            MotherboardIdentity motherboardIdenity = new MotherboardIdentity();
            ProcessorVendors cpuVendor = motherboardIdenity.CPUVendor;
            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    break;

                case ProcessorVendors.AMD:
                    break;

                default:
                    break;
            }
        }

        #endregion Methods

        #region Supporting Helper Methods

        #region InitObject4I2C

        private void InitObject4I2C(I2CControllerLocation sourceI2cLocation, out PCIAddress destinationAddress, out II2cController destinationObject)
        {
            I2CControllerLocation ctrlLocation				= I2CControllerLocation.PCH_CPU;
            I2CControlSettings   i2cSettings				= null;
            PCIAddressString    pciAddress					= null;
            destinationAddress  = null;
            destinationObject   = null;
            i2cSettings = new I2CControlSettings();
            // Seven-bit addressing at SMBus 2.0 speed, the same settings ProgrammableClockViaI2C
            // uses for its controllers.
            i2cSettings.AddressingMode  = I2CBitAddressingModes.SevenBit;
            i2cSettings.BusSpeed        = I2CBusSpeed.SmBus2_0;

            new I2CSeeker().Find(ctrlLocation, i2cSettings, out pciAddress, out destinationObject);
            // When the seeker finds no address, destinationAddress stays null and the constructor
            // keeps its default ControllerAddress; destinationObject is set by the seeker
            // independently of the address.
            if (pciAddress != null)
            {
                destinationAddress = new PCIAddress();
                destinationAddress.BusNumber      = pciAddress.BusNumber;       // UInt32
                destinationAddress.DeviceNumber	  = pciAddress.DeviceNumber;    // UInt32
                destinationAddress.FunctionNumber = pciAddress.FunctionNumber;  // UInt32
            }
        }

        #endregion InitObject4I2C


        /// <summary>
        /// Returns true for Intel at platform ID 8 or above, AMD at 9 or above, and any other
        /// vendor. For example, Intel 0x0007 gives false and AMD 0x000A gives true.
        /// </summary>
        private bool CheckSupport4GroupNumber(ProcessorVendors sourceCpuVendor, ulong sourcePlatformID)
        {
            bool isExecute = false;
            switch (sourceCpuVendor)
            {
                case ProcessorVendors.Intel:
                    isExecute = (sourcePlatformID >= 0x0008) ;
                    break;

                case ProcessorVendors.AMD:
                    isExecute = (sourcePlatformID >= 0x0009);
                    break;

                default:
                    isExecute = true;
                    break;
            }
            return isExecute;
        }

        #region RetrieveI2CLocation
        /// <summary>
        /// Defaults to Host; only Intel at 8 or above and AMD at 9 or above select PCH_CPU. Vendors
        /// that pass CheckSupport4GroupNumber through its default branch therefore get Host.
        /// </summary>
        private void RetrieveI2CLocation(ProcessorVendors sourceCpuVendor, ulong sourcePlatformID, out I2CControllerLocation destinationI2cLocation)
        {
            destinationI2cLocation = I2CControllerLocation.Host;

            switch (sourceCpuVendor)
            {
                case ProcessorVendors.Intel:
                    if (sourcePlatformID >= 0x0008)
                        destinationI2cLocation = I2CControllerLocation.PCH_CPU;
                    break;

                case ProcessorVendors.AMD:
                    if (sourcePlatformID >= 0x0009)
                        destinationI2cLocation = I2CControllerLocation.PCH_CPU;
                    break;

                default:
                    break;
            }
        }
        #endregion RetrieveI2CLocation

        #region RetrieveChipsetVendor
        /// <summary>
        /// Matches the platform ID exactly, not as a minimum. Intel 0x0008 or AMD 0x0009 yield the
        /// named vendor, while Intel 0x0009 passes the support check but still reports Unknown.
        /// </summary>
        private void RetrieveChipsetVendor(ProcessorVendors sourceCpuVendor, ulong sourcePlatformID, out ClockGeneratorVendors destinationVendor)
        {
            destinationVendor = ClockGeneratorVendors.Unknown;

            switch (sourceCpuVendor)
            {
                case ProcessorVendors.Intel:
                    if (sourcePlatformID == 0x0008)
                        destinationVendor = ClockGeneratorVendors.Renesas;
                    break;

                case ProcessorVendors.AMD:
                    if (sourcePlatformID == 0x0009)
                        destinationVendor = ClockGeneratorVendors.Renesas;
                    break;

                default:
                    break;
            }
        }
        #endregion RetrieveChipsetVendor

        #endregion Supporting Helper Methods

    }
}
