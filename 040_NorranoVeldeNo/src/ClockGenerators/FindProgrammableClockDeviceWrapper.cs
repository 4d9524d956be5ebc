using Norrano.Processor;
using System;

using Norrano.VeldeNo.Mainboard;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.VeldeNo.ClockGenerators.Renesas;
using Norrano.Win32.YCC;


namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// This is more another common methods type to find the clock generator or any programmable clock buffer.
    /// To identify what clock generator is used, regardless of Intel or AMD in new or old platform, the classes will categorize into base class and derived class. To retrieve the enumeration of the specific model of clock generator, it must borrow the finder object type 'FindProgrammableClockDevice'.
    /// </summary>
    class FindProgrammableClockDeviceWrapper
    {
        #region Local Static Constants

        /// <summary>
        /// Model-Specific Register (MSR) address read by CPU instruction index;
        /// CheckIntelProcessorKSKU takes bits 17 to 19 from it.
        /// </summary>
        private const uint MSR_FLEX_RATIO = 0x194;
        #endregion

        #region Object Fields

        private static FindProgrammableClockDeviceWrapper m_instance;
        FindProgrammableClockDevice m_clockDeviceFinder;

        #endregion

        #region

        /// <summary>
        /// Construct a new instance
        /// </summary>
        public FindProgrammableClockDeviceWrapper()
        {
            // This builds its own finder, which is separate from the
            // FindProgrammableClockDevice.Instance singleton.
            m_clockDeviceFinder = new FindProgrammableClockDevice();
            // When the device is not supported, MotherboardID stays null, and the later methods
            // check for that.
            if (!m_clockDeviceFinder.IsSupported)
            { return; }

            MotherboardID = new MotherboardIdentity();
        }

        #endregion

        public static FindProgrammableClockDeviceWrapper Instance
        {
            get
            {
                if (m_instance == null)
                { m_instance = new FindProgrammableClockDeviceWrapper(); }

                return m_instance;
            }
        }

        /// <summary>
        /// Gets the status whethe the device is supported or not
        /// </summary>
        public bool IsSupported
        {
            get
            {
                if (m_clockDeviceFinder == null)
                { return false; }

                return m_clockDeviceFinder.IsSupported;
            }
        }

        /// <summary>
        /// Gets the motherboard identity
        /// </summary>
        public MotherboardIdentity MotherboardID
        {
            get; private set;
        }

        /// <summary>
        /// Gets the new Clock Generator Object
        /// </summary>
        /// <param name="pNewProgrammableClock">New Programmable Clock Object</param>
        /// <param name="pNewDeltaBaseClockInterval">The delta base clock interval</param>
        public void Get(out IProgrammableClock pNewProgrammableClock, out double pNewDeltaBaseClockInterval)
        {
            pNewProgrammableClock = null;
            pNewDeltaBaseClockInterval = 0;

            if (!IsSupported)
            {  return;  }

            Norrano.Processor.ProcessorVendors currCPUVendor = MotherboardID.CPUVendor;
            // Only Intel returns a clock object here; every other vendor gets null and an offset
            // of 0.
            if (currCPUVendor != Norrano.Processor.ProcessorVendors.Intel)
            {
                return;
            }

            RetrieveObjectByIntel(out pNewProgrammableClock, out pNewDeltaBaseClockInterval);
        }

        #region Private Mehtods

        /// <summary>
        /// Gets the new Clock Generator Object for using by Intel CPU
        /// </summary>
        /// <param name="pNewProgrammableClock">New Programmable Clock Object</param>
        /// <param name="pNewDeltaBaseClockInterval">New Consumer Frequency Interval value</param>
        private void RetrieveObjectByIntel(out IProgrammableClock pNewProgrammableClock, out double pNewDeltaBaseClockInterval)
        {
            IDTClockGeneratorModels currentClockGeneratorModel = IDTClockGeneratorModels.Unknown;
            RenesasClockGeneratorModels currentRenesasClockGeneratorModel = RenesasClockGeneratorModels.Unknown;  // Reason for surperate [RenesasClockGeneratorModels] is the special case of Skylake-X
            IIDTClockBuffer idtClockBuffer = null;
            IRenesasClockBuffer renesasClockBuffer = null;
            pNewProgrammableClock = null;
            pNewDeltaBaseClockInterval = 0;

            if (this.m_clockDeviceFinder == null || !this.m_clockDeviceFinder.IsSupported)
            {  return;  }
            if (this.MotherboardID == null)
            { return; }

            // Platform IDs of 8 and above use the I2C path, and lower IDs use the SMBus
            // device-number path.
            if(this.MotherboardID.PlatformID >= 8)
            {
                RetrieveObjectByIntelPlatformID(this.MotherboardID.PlatformID, out pNewProgrammableClock);
                // RetrieveObjectByIntelPlatformID leaves the clock object null for IDs above 13 or
                // for a non-I2C bus, and then no clock object is returned.
                if (pNewProgrammableClock == null)
                { return; }
                switch (pNewProgrammableClock.Vendor)
                {
                    case ClockGeneratorVendors.IDT:
                        idtClockBuffer = pNewProgrammableClock as IIDTClockBuffer;
                        if (idtClockBuffer != null)
                        { currentClockGeneratorModel = idtClockBuffer.Model; }
                        break;

                    case ClockGeneratorVendors.Renesas:
                        renesasClockBuffer = pNewProgrammableClock as IRenesasClockBuffer;
                        if (renesasClockBuffer != null)
                        { currentRenesasClockGeneratorModel = renesasClockBuffer.Model; }
                        break;
                }
            }
            else
            {
                RetrieveObjectByIntelSMBus(out pNewProgrammableClock, out currentClockGeneratorModel);
            }

            // IDT models are checked first, and at most one of the two model variables is known
            // after the branches above.
            if (currentClockGeneratorModel != IDTClockGeneratorModels.Unknown)
            {
                RetrieveDeltaBaseClockIntervalByIntel(currentClockGeneratorModel, out pNewDeltaBaseClockInterval);
            }
            else if(currentRenesasClockGeneratorModel != RenesasClockGeneratorModels.Unknown)
            {
                RetrieveDeltaBaseClockIntervalByIntel(currentRenesasClockGeneratorModel, out pNewDeltaBaseClockInterval);
            }
        }

        /// <summary>
        /// Retrieves the Clock Generator Object by SMBUS type
        /// </summary>
        /// <param name="pNewProgrammableClock">New Programmable Clock Object</param>
        /// <param name="pCurrentClockGeneratorModel">Current clock generator Model</param>
        private void RetrieveObjectByIntelSMBus(out IProgrammableClock pNewProgrammableClock, out IDTClockGeneratorModels pCurrentClockGeneratorModel)
        {
            FindProgrammableClockDevice findClockDevice = null;
            uint currentDeviceNumber = 0;
            pNewProgrammableClock = null;
            IDTClockGeneratorModels tmpClockGeneratorModel = IDTClockGeneratorModels.Unknown;
            pCurrentClockGeneratorModel = IDTClockGeneratorModels.Unknown;

            if(this.m_clockDeviceFinder == null || !this.m_clockDeviceFinder.IsSupported)
            { return;  }

            findClockDevice = this.m_clockDeviceFinder;   // No meanning for declaring a new variable just for migration purpose

            // A device number of 0 means nothing was detected, and the clock object stays null.
            findClockDevice.ReadDeviceNumber(out currentDeviceNumber);
            if (currentDeviceNumber == 0)
            {  return;   }

            Norrano.VeldeNo.ClockGenerators.IDT.IDTClockGeneratorModelConverter converter = new Norrano.VeldeNo.ClockGenerators.IDT.IDTClockGeneratorModelConverter();
            converter.ToEnum(currentDeviceNumber, out tmpClockGeneratorModel);

            switch (tmpClockGeneratorModel)
            {
                case IDTClockGeneratorModels.IDT9FGP530:

                    pNewProgrammableClock = new IDT530ClockBuffer(findClockDevice.ControllerAddress.BusNumber, findClockDevice.ControllerAddress.DeviceNumber, findClockDevice.ControllerAddress.FunctionNumber);
                    break;

                case IDTClockGeneratorModels.IDT9FGP630:

                    pNewProgrammableClock = new IDT630ClockBuffer(findClockDevice.ControllerAddress.BusNumber, findClockDevice.ControllerAddress.DeviceNumber, findClockDevice.ControllerAddress.FunctionNumber);
                    break;

                case IDTClockGeneratorModels.IDT9FGP310:

                    pNewProgrammableClock = new IDT310ClockBuffer(findClockDevice.ControllerAddress.BusNumber, findClockDevice.ControllerAddress.DeviceNumber, findClockDevice.ControllerAddress.FunctionNumber);
                    break;

                case IDTClockGeneratorModels.IDT9FGP41742:

                    pNewProgrammableClock = new IDT41742ClockBuffer(findClockDevice.ControllerAddress.BusNumber, findClockDevice.ControllerAddress.DeviceNumber, findClockDevice.ControllerAddress.FunctionNumber);
                    break;

                case IDTClockGeneratorModels.IDT6V41821:
                    // Model IDT6V41821 builds an IDT41842ClockBuffer from the whole controller
                    // address and the fixed arguments 210 and 10000, unlike the other models.
                    pNewProgrammableClock = new IDT41842ClockBuffer(findClockDevice.ControllerAddress, 210, 10000);
                    break;
            }

            // The model is reported only when a clock object was created, so models not handled by
            // the switch stay Unknown.
            if (pNewProgrammableClock != null)
            { pCurrentClockGeneratorModel = tmpClockGeneratorModel; }
        }

        /// <summary>
        /// Retrieves the Clock Generator Object for Skylake-X platform by PlatformID
        /// </summary>
        /// <param name="sourcePlatformID">Platform ID</param>
        /// <param name="destinationProgrammableClock">New Programmable Clock Device Object</param>
        private void RetrieveObjectByIntelPlatformID(uint sourcePlatformID, out IProgrammableClock destinationProgrammableClock)
        {
            FindProgrammableClockDevice findClockDevice = null;
            Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation controllerLocation = Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.I2CControllerLocation.Primary;
            destinationProgrammableClock = null;

            if (this.m_clockDeviceFinder == null || !this.m_clockDeviceFinder.IsSupported)
            { return; }
            if (this.MotherboardID == null)
            { return; }

            findClockDevice = this.m_clockDeviceFinder;   // No meanning for declaring a new variable just for migration purpose

            // Only platform IDs 8 to 13 on an I2C bus get an RC26012A, and any other combination
            // leaves the output null.
            if(sourcePlatformID >= 8 && sourcePlatformID <= 13 && findClockDevice.ControllerBusType == ProgrammableClockBusTypes.I2C)
            {
                // The result of the as-cast is not checked, so a core object that is not I2C would
                // throw on the next line.
                FindProgrammableClockDeviceViaI2C findClockDeviceViaI2C = findClockDevice.CoreObject as FindProgrammableClockDeviceViaI2C;
                controllerLocation = findClockDeviceViaI2C.ControllerLocation;
                destinationProgrammableClock = new RenesasRC26012A(controllerLocation, findClockDeviceViaI2C.SlaveAddress);
            }
        }

        /// <summary>
        /// Retrieves delta interval value which causes base clock value between utilization and consumer frequency (Intel IDT Clock Generator)
        /// </summary>
        /// <param name="currentClockGeneratorModel">Current Clock Generator Mode, IDT = 1</param>
        /// <param name="pNewDeltaBaseClockInterval">New Consumer Frequency Interval value</param>
        private void RetrieveDeltaBaseClockIntervalByIntel(IDTClockGeneratorModels currentClockGeneratorModel, out double pNewDeltaBaseClockInterval)
        {
            bool isKSKU = false;

            pNewDeltaBaseClockInterval = 0;
            switch (currentClockGeneratorModel)
            {
                case IDTClockGeneratorModels.IDT9FGP530:
                    pNewDeltaBaseClockInterval = 3.0;
                    break;

                case IDTClockGeneratorModels.IDT9FGP630:
                    // On an IDT9FGP630, a K-SKU CPU gives an offset of 4.5 and any other CPU gives
                    // 2.5.
                    isKSKU = CheckIntelProcessorKSKU();

                    pNewDeltaBaseClockInterval = (isKSKU == true) ? 4.5 : 2.5;
                    break;

                case IDTClockGeneratorModels.IDT9FGP310:
                    pNewDeltaBaseClockInterval = 2.7;
                    break;

                case IDTClockGeneratorModels.IDT9FGP41742:
                    pNewDeltaBaseClockInterval = 5.0;
                    break;

                case IDTClockGeneratorModels.IDT6V41821:
                    pNewDeltaBaseClockInterval = 3.0;
                    break;
                // Models not listed here keep an offset of 0.
                default:
                    break;
            }
        }

        private void RetrieveDeltaBaseClockIntervalByIntel(RenesasClockGeneratorModels currentClockGeneratorModel, out double pNewDeltaBaseClockInterval)
        {
            pNewDeltaBaseClockInterval = 0;

            if (currentClockGeneratorModel == RenesasClockGeneratorModels.RC26012A)
            {
                pNewDeltaBaseClockInterval = 3.0;
            }
        }

        /// <summary>
        /// Check whether the processor is KSKU
        /// </summary>
        /// <returns>Returns the check result. true is KSKU; false is not KSKU</returns>
        private bool CheckIntelProcessorKSKU()
        {
            bool isKsku = false;
            ulong msrValue = 0x0;
            ulong andValue = 0x0;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out msrValue);

                andValue = 0xe0000;
                // Bits 17 to 19 of the MSR must all be set; for example, 0xE0000 masked and
                // shifted right by 17 gives 7, which counts as K-SKU.
                isKsku = (((msrValue & andValue) >> 17) == 0x7);
            }
            catch
            {
                isKsku = false;
            }

            return isKsku;
        }

        #endregion
    }

}
