/*
 * Base for reaching a programmable clock chip through an I2C controller. It holds the clock's
 * description properties and builds the vendor-specific controller object. The public interface
 * methods are virtual and here only report failure or zero, so a working clock needs an override
 * that fills the properties and supplies a controller. InitObject reads the CPU vendor and asks
 * the I2C plug-and-play finder for the controller at the chosen location. It then hands the
 * finder's summary to the Intel or AMD controller constructor, and any missing piece yields a null
 * controller.
 */
using System;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;


namespace Norrano.VeldeNo.ClockGenerators
{
    internal class ProgrammableClockViaI2C : IProgrammableClock
    {
        #region Variables

        /// <summary>
        /// Nothing in this class assigns this field; InitObject returns the controller through an
        /// out parameter instead.
        /// </summary>
        protected Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.II2cController m_i2cManager;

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

        public ClockGeneratorVendors Vendor
        {
            get;
            protected set;
        }

        #endregion Properties

        #region Constructor, Destructor

        /// <summary>
        /// Every property starts empty: not supported, not initialized, address and IDs 0, and
        /// vendor Unknown.
        /// </summary>
        public ProgrammableClockViaI2C()
        {
            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SlaveAddress = 0;
            this.ClockOffset = 0;
            this.MutexName = string.Empty;
            this.DefaultClockValue = 0;
            this.Vendor = ClockGeneratorVendors.Unknown;
        }

        #endregion Constructor, Destructor

        #region Interface Methods

        public virtual bool Initialize()
        {
            // This default implementation always fails; IsExist and SetClock below behave the same
            // way, and GetClock reports 0.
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

        #region Initialize Object
        /// <summary>
        /// Intel and AMD both map to the PCH_CPU location; any other vendor, including Unknown,
        /// returns a null controller without querying the finder.
        /// </summary>
        protected void InitObject(out Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.II2cController destinationObject)
        {
            Norrano.Processor.ProcessorVendors CpuVendor = Norrano.Processor.ProcessorVendors.Unknown;
            destinationObject = null;
            RetrieveCPUVendor(out CpuVendor);
            switch (CpuVendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    InitObject(Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.PCH_CPU, out destinationObject);
                    break;

                case Norrano.Processor.ProcessorVendors.AMD:
                    InitObject(Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.PCH_CPU, out destinationObject);
                    break;

                default:
                    destinationObject = null;
                    break;
            }
        }


        protected void InitObject(Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation sourceI2cLocation, out Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.II2cController destinationObject)
        {
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CPnPDeviceFinder      deviceFinder = null;
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation   ctrlLocation = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.PCH_CPU;
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CPnPDeviceSummary     deviceSummary = null;
            Norrano.Processor.ProcessorVendors							cpuVendor = Norrano.Processor.ProcessorVendors.Unknown;
            destinationObject = null;
            deviceFinder = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CPnPDeviceFinder.Instance;
            // A missing finder, or a location with no device summary, ends with a null controller.
            if (deviceFinder == null)   return;

            ctrlLocation = sourceI2cLocation;
            deviceFinder.Read(ctrlLocation, out deviceSummary);
            if (deviceSummary == null)   return;

            // The vendor is read again here, so this overload also works when called directly with
            // any location. Vendors other than Intel and AMD fall through the switch and leave the
            // controller null.
            RetrieveCPUVendor(out cpuVendor);
            switch (cpuVendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    InitIntelObject(ctrlLocation, deviceSummary, out destinationObject);
                    break;

                case Norrano.Processor.ProcessorVendors.AMD:
                    InitAmdObject(ctrlLocation, deviceSummary, out destinationObject);
                    break;
            }

        }
        #endregion Initialize Object

        #region Retrieve device configuration
        protected void RetrieveCPUVendor(out Norrano.Processor.ProcessorVendors pCurrentCPUVendor)
        {
            pCurrentCPUVendor = Norrano.Processor.ProcessorVendors.Unknown;
            uint CpuPlatformID = 0;
            // Only the vendor is kept; the platform ID from the same call is discarded.
            Norrano.Processor.ProcessorInterpretor.GetManuature(out pCurrentCPUVendor, out CpuPlatformID);
        }

        #endregion Retrieve device configuration

        /// <summary>
        /// Both builders use 7-bit addressing at SMBus 2.0 speed. The Intel controller also takes
        /// the driver location from the device summary.
        /// </summary>
        private void InitIntelObject(Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation sourceI2cLocation, Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CPnPDeviceSummary sourceI2cSummary, out Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.II2cController destinationObject)
        {
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation ctrlLocation = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.PCH_CPU;
            I2CControlSettings i2cSettings = null;
            destinationObject = null;
            if (sourceI2cSummary == null)   return;

            ctrlLocation = sourceI2cLocation;
            i2cSettings = new I2CControlSettings();
            i2cSettings.AddressingMode  = I2CBitAddressingModes.SevenBit;
            i2cSettings.BusSpeed        = I2CBusSpeed.SmBus2_0;
            destinationObject = new Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel.IntelI2cController(ctrlLocation, sourceI2cSummary.SignedDriver.Location, i2cSettings);
        }

        private void InitAmdObject(Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation sourceI2cLocation, Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CPnPDeviceSummary sourceI2cSummary, out Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.II2cController destinationObject)
        {
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation ctrlLocation = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.PCH_CPU;
            I2CControlSettings i2cSettings = null;
            destinationObject = null;
            if (sourceI2cSummary == null)   return;

            ctrlLocation = sourceI2cLocation;
            i2cSettings = new I2CControlSettings();
            i2cSettings.AddressingMode = I2CBitAddressingModes.SevenBit;
            i2cSettings.BusSpeed = I2CBusSpeed.SmBus2_0;
            // The AMD controller is built from location and settings only; the summary serves just
            // as the null check above.
            destinationObject = new Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd.AmdI2cController(ctrlLocation, i2cSettings);
        }





        #endregion Supporting Helper Methods

    }
}
