/*
 * Locates the main Super I/O chip at configuration ports 0x2E/0x2F and a secondary chip at
 * 0x4E/0x4F, then builds driver objects from what it reads. Public Find overloads lock, turn
 * exceptions into false with a null output, and call a private finder. That finder gets a
 * configuration snapshot and picks the class to build from the decoded chip model. The two
 * Retrieve methods take a named mutex, enter configuration mode when TestCode returns true, read
 * chip ID, base addresses and version, then exit and release. Their first successful probe is
 * cached, and later calls get copies without touching hardware.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// The register indexes and logical device numbers below are passed to Select, ReadByte and
    /// ReadWord from the SuperIO base. Select with an LDN must come before reading that device's
    /// registers, because 0x60 is the environment base address under LDN 0x04 but the BRAM bank 0
    /// base under LDN 0x10.
    /// </summary>
    internal class IT8XXXFinder : SuperIO
    {
        protected const Byte CHIP_ID_REGISTER = 0x20;
        protected const Byte IT87_CHIP_VERSION_REGISTER = 0x22;
        protected const Byte IT87_ENVIRONMENT_CONTROLLER_LDN = 0x04;
        protected const Byte BASE_ADDRESS_REGISTER = 0x60;
        protected const Byte IT87_GPIO_LDN = 0x07;
        protected const Byte EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER = 0x2C;
        /// <summary>
        /// This LDN is selected before byte 0xF6 is read; that byte becomes the H2RAM base address
        /// kept in the 0x4E snapshot.
        /// </summary>
        protected const Byte IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN = 0x0F;
        /// <summary>
        /// Under this LDN, register 0x30 holds the BRAM activate value and registers 0x60 and 0x62
        /// are read as the bank 0 and bank 1 base addresses.
        /// </summary>
        protected const Byte IT87_BRAM_CONFIGURATION_REGISTER_LDN = 0x10;
        protected const Byte IT87_BRAM_ACTIVATE = 0x30;
        protected const Byte IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER = 0x60;
        protected const Byte IT87_BRAM_BANK0_BASE_ADDRESS_LSB_REGISTER = 0x61;
        protected const Byte IT87_BRAM_BANK1_BASE_ADDRESS_MSB_REGISTER = 0x62;
        protected const Byte IT87_BRAM_BANK1_BASE_ADDRESS_LSB_REGISTER = 0x63;

        /// <summary>
        /// Serializes the locked public finders within one instance; the named mutexes order access
        /// across processes. Find for subzero and for SMBus notification and ReadSubzeroIoPort
        /// reach the hardware without taking this lock, and the smart fan helpers only take it
        /// inside the Find overloads they call.
        /// </summary>
        private Object m_findLock;

        /// <summary>
        /// Snapshot of the first probe at 0x2E that passed every check. It stays null after a
        /// failed probe, so the next call probes again. Nothing in this class resets it after
        /// success, so later changes on the chip are not seen.
        /// </summary>
        private IT8XXXConfigurationRegister m_2eSuperIO;
        /// <summary>
        /// Same role as m_2eSuperIO for the 0x4E chip, but it also holds the H2RAM base and both
        /// BRAM bank addresses.
        /// </summary>
        private IT8XXXConfigurationRegister m_4eSuperIO;
        /// <summary>
        /// Index 0 is the 0x2E/0x2F pair and index 1 is the 0x4E/0x4F pair. Callers pick a pair by
        /// position, and each private finder rejects any pair but its own, so reordering these
        /// entries makes every lookup fail.
        /// </summary>
        private List<SpecialAddressPort> m_specialAddressPorts;

        public IT8XXXFinder()
        {
            // These must be set before any probe: the 0x2E path uses both the name and the
            // timeout, while the 0x4E paths use only the timeout with their own hard-coded mutex
            // name.
            MutexName4MBPnPMode = "MBPnPModeMutex";
            MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800.0);

            if (m_specialAddressPorts == null)
            { m_specialAddressPorts = new List<SpecialAddressPort>(); }
            if (m_specialAddressPorts.Count > 0)
            { m_specialAddressPorts.Clear(); }

            // The order of these two Add calls fixes the indexes 0 and 1 that every finder below
            // relies on.
            m_specialAddressPorts.Add(new SpecialAddressPort { AddressPort = 0x2E, DataPort = 0x2F });
            m_specialAddressPorts.Add(new SpecialAddressPort { AddressPort = 0x4E, DataPort = 0x4F });

            if (m_findLock == null)
            { m_findLock = new Object(); }

            m_2eSuperIO = null;
            m_4eSuperIO = null;
        }

        /// <summary>
        /// Names the mutex for the 0x2E probe only. The protected setter lets a subclass change it,
        /// which must happen before the first probe to take effect.
        /// </summary>
        public String MutexName4MBPnPMode { get; protected set; }
        /// <summary>
        /// Applies to all three mutex waits. When a wait runs past 800 ms the probe returns false
        /// and leaves the cache empty.
        /// </summary>
        public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }

        /// <summary>
        /// With bMainController true the 0x2E chip is probed and only IT8620E, IT8628E, IT8728F or
        /// IT8686E yield a controller; otherwise the 0x4E chip is probed and only IT8790F or
        /// IT8791E do.
        /// </summary>
        public Boolean Find(Boolean bMainController, out IT8XXXBase pEnvironmentController)
        {
            Boolean result;
            pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    if (bMainController)
                    {
                        FindMainEnvironmentController(out pEnvironmentController);
                    }
                    else
                    {
                        FindSecondaryEnvironmentController(out pEnvironmentController);
                    }

                    // Success is judged by the output object, not by the private finder's returned
                    // flag.
                    result = ((pEnvironmentController != null) ? true : false);
                }
                catch (Exception)
                {
                    pEnvironmentController = null;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Probes the 0x4E pair. The object is built for any decoded model, so true here does not
        /// mean the chip supports it; the smart fan helpers check Supported afterwards.
        /// </summary>
        public Boolean Find(out ITH2RamSmartFan pEnvironmentController)
        {
            Boolean result;
            pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pEnvironmentController);
                    result = ((pEnvironmentController != null) ? true : false);
                }
                catch (Exception)
                {
                    pEnvironmentController = null;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Same as the single-curve overload but builds the multi-curve class; both read the same
        /// cached 0x4E snapshot.
        /// </summary>
        public Boolean Find(out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            Boolean result;
            pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pEnvironmentController);
                    result = ((pEnvironmentController != null) ? true : false);
                }
                catch (Exception)
                {
                    pEnvironmentController = null;
                    result = false;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Reads the group number from the mainboard and never ignores it, so on a board whose
        /// group number is above 0xFFFF this returns true without writing to the chip.
        /// </summary>
        public Boolean EnableSmartFanControl4Secondary(Boolean bEnable)
        {
            UInt64 groupNo = 0;

            MotherboardGroupIdentifier mobo = null;
            mobo = new MotherboardGroupIdentifier();
            ((MotherboardHealthIdentifierBase)mobo).GetGroupNumber(out groupNo);

            return EnableSmartFanControl4Secondary(bEnable, false, groupNo);
        }

        /// <summary>
        /// Worked cases: group 0x10000 with bIgnore false returns true and nothing is written. The
        /// same group with bIgnore true uses the multi-curve controller. Group 0x1234 uses the
        /// single-curve controller. Success on a hardware path needs the read-back state to equal
        /// bEnable.
        /// </summary>
        public Boolean EnableSmartFanControl4Secondary(Boolean bEnable, Boolean bIgnoreMotherboardGroupNumber, UInt64 motherboardGroupNumber)
        {
            Boolean bResult = false;
            Boolean bStatus = false;
            ITH2RamSmartFan pEnvironmentControllerH2 = null;
            ITH2RamSmartFanMultiCurve pEnvironmentControllerH2MultiCurve = null;

            try
            {
                // Group numbers above 0xFFFF are tied to the multi-curve controller and numbers up
                // to 0xFFFF to the single-curve one.
                if (motherboardGroupNumber > 0xFFFF)
                {
                    if (bIgnoreMotherboardGroupNumber)
                    {
                        Find(out pEnvironmentControllerH2MultiCurve);
                        if (pEnvironmentControllerH2MultiCurve != null && pEnvironmentControllerH2MultiCurve.Supported)
                        {
                            pEnvironmentControllerH2MultiCurve.Enable(bEnable);
                            bStatus = pEnvironmentControllerH2MultiCurve.IsEnable();
                            bResult = (bStatus == bEnable);
                        }
                    }
                    else
                    {
                        // Reports success without touching the chip.
                        bResult = true;
                    }
                }
                else if (motherboardGroupNumber <= 0xFFFF)
                {
                    Find(out pEnvironmentControllerH2);
                    if (pEnvironmentControllerH2 != null && pEnvironmentControllerH2.Supported)
                    {
                        // Reading the state back after Enable confirms that the chip took the
                        // setting instead of trusting the call.
                        pEnvironmentControllerH2.Enable(bEnable);
                        bStatus = pEnvironmentControllerH2.IsEnable();
                        bResult = (bStatus == bEnable);
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Tries the multi-curve controller first. If it is missing or its Supported is false, the
        /// single-curve one is asked. Returns false when neither is supported or a probe throws.
        /// </summary>
        public Boolean IsEnableSmartFanControl4Secondary()
        {
            Boolean bResult = false;
            ITH2RamSmartFan pEnvironmentControllerH2 = null;
            ITH2RamSmartFanMultiCurve pEnvironmentControllerH2MultiCurve = null;

            try
            {
                Find(out pEnvironmentControllerH2MultiCurve);
                if (pEnvironmentControllerH2MultiCurve != null && pEnvironmentControllerH2MultiCurve.Supported)
                {
                    bResult = pEnvironmentControllerH2MultiCurve.IsEnable();
                }
                else
                {
                    Find(out pEnvironmentControllerH2);
                    if (pEnvironmentControllerH2 != null && pEnvironmentControllerH2.Supported)
                    {
                        bResult = pEnvironmentControllerH2.IsEnable();
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        
        /// <summary>
        /// Both outputs are 0 when no supported controller is found or a step throws. The
        /// multi-curve path derives the numbers from model, H2RAM address bits and version through
        /// ITH2RamFirmwareVersion. The single-curve path reads them straight from the controller.
        /// </summary>
        public void GetFirmwareVersion(out Int32 majorVersion, out Int32 minorVersion)
        {
            ITH2RamSmartFan pEnvironmentControllerH2 = null;
            ITH2RamSmartFanMultiCurve pEnvironmentControllerH2MultiCurve = null;
            ITH2RamFirmwareVersion fwVersion = null;

            majorVersion = 0;
            minorVersion = 0;
            try
            {
                Find(out pEnvironmentControllerH2MultiCurve);
                if (pEnvironmentControllerH2MultiCurve != null && pEnvironmentControllerH2MultiCurve.Supported)
                {
                    fwVersion = new ITH2RamFirmwareVersion(pEnvironmentControllerH2MultiCurve.ChipModel, pEnvironmentControllerH2MultiCurve.H2RamAddressBits, pEnvironmentControllerH2MultiCurve.Version);
                    majorVersion = fwVersion.MainVersion;
                    minorVersion = fwVersion.SubVersion;
                }
                else
                {
                    Find(out pEnvironmentControllerH2);
                    if (pEnvironmentControllerH2 != null && pEnvironmentControllerH2.Supported)
                    {
                        majorVersion = pEnvironmentControllerH2.FirmwareMainVersion;
                        minorVersion = pEnvironmentControllerH2.FirmwareSubVersion;
                    }
                }
            }
            catch
            {
                majorVersion = 0;
                minorVersion = 0;
            }

            return;
        }
        
        /// <summary>
        /// Only the multi-curve controller carries a smart fan version, so a chip with only the
        /// single-curve controller reports 0 and 0.
        /// </summary>
        public void GetSmartFanVersion(out Int32 majorVersion, out Int32 minorVersion)
        {
            ITH2RamSmartFanMultiCurve pEnvironmentControllerH2MultiCurve = null;

            majorVersion = 0;
            minorVersion = 0;
            try
            {
                Find(out pEnvironmentControllerH2MultiCurve);
                if (pEnvironmentControllerH2MultiCurve != null && pEnvironmentControllerH2MultiCurve.Supported)
                {
                    majorVersion = pEnvironmentControllerH2MultiCurve.MainVersion;
                    minorVersion = pEnvironmentControllerH2MultiCurve.SubVersion;
                }
            }
            catch
            {
                majorVersion = 0;
                minorVersion = 0;
            }

            return;
        }

        /// <summary>
        /// Never uses the cache: every call enters and probes the 0x4E chip. The output stays null
        /// unless the BRAM activate value is exactly 0x01 and both ports are nonzero. For example,
        /// a bank 0 base of 0x0A00 yields index port 0x0A00 and data port 0x0A01.
        /// </summary>
        public void Find(out IT879XSubzero pSubzeroTemperature)
        {
            ChipModels chipset = ChipModels.Unknown;
            Boolean bActivated = false;
            UInt16 indexPort = 0;
            UInt16 dataPort = 0;

            try
            {
                pSubzeroTemperature = null;
                FindSubzeroIoPort(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out chipset, out bActivated, out indexPort, out dataPort);
                // FindSubzeroIoPort can return true with BRAM inactive or ports 0, so these
                // checks, not its flag, decide whether an object is built.
                if (bActivated == false)
                { return; }
                if (indexPort == 0)
                { return; }
                if (dataPort == 0)
                { return; }

                pSubzeroTemperature = new IT879XSubzero(chipset, indexPort, dataPort);
            }
            catch (Exception)
            {
                pSubzeroTemperature = null;
            }
        }

        /// <summary>
        /// The color controller gets only the H2RAM base and version, not the environment base
        /// address, and is built for any decoded model.
        /// </summary>
        public Boolean Find(out ITH2RamColorControl pColorController)
        {
            Boolean result;
            pColorController = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pColorController);
                    result = ((pColorController != null) ? true : false);
                }
                catch (Exception)
                {
                    pColorController = null;
                    result = false;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Built the same way as the color controller, from the H2RAM base and version of the
        /// cached 0x4E snapshot.
        /// </summary>
        public Boolean Find(out ITH2RamPMBus pPMBusManager)
        {
            Boolean result;
            pPMBusManager = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pPMBusManager);
                    result = ((pPMBusManager != null) ? true : false);
                }
                catch (Exception)
                {
                    pPMBusManager = null;
                    result = false;
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Runs without the instance lock or a try block, on the same 0x4E snapshot the other
        /// secondary finders use. It needs a nonzero BRAM bank 0 base, which stays 0 when the
        /// activate register read 0.
        /// </summary>
        public Boolean Find(out IT879XSmbusNotification pSmbusNotificationManager)
        {
            Boolean result = false;
            IT8XXXConfigurationRegister pConfigurationRegister = null;
            ChipModels model = ChipModels.Unknown;
            UInt16 bramAddress = 0;
            pSmbusNotificationManager = null;

            result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pConfigurationRegister); ;
            if (result == false)
            { return result; }
            if (pConfigurationRegister == null)
            { return result; }
            if (pConfigurationRegister.BRAMBank0BaseAddress == 0)
            { return result; }
            
            // The raw chip number is cast straight to ChipModels here, unlike the other secondary
            // finders, which decode it with AlternateConfiguration.
            model = (ChipModels)pConfigurationRegister.ChipNumber;
            bramAddress = pConfigurationRegister.BRAMBank0BaseAddress;
            pSmbusNotificationManager = new IT879XSmbusNotification(model, bramAddress);
            
            result = true;
            return result;
        }

        /// <summary>
        /// Runs the full main probe and drops the object. A first success fills m_2eSuperIO, so
        /// later calls answer from the cache without touching the chip.
        /// </summary>
        public Boolean IsExist()
        {
            Boolean result;
            IT8XXXBase pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    FindMainEnvironmentController(out pEnvironmentController);
                    result = ((pEnvironmentController != null) ? true : false);
                    pEnvironmentController = null;
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            
            return result;
        }

        /// <summary>
        /// True only when the 0x4E chip decodes as IT8790F or IT8791E; other models on that port
        /// count as absent.
        /// </summary>
        public Boolean IsSecondaryExist()
        {
            Boolean result;
            IT8XXXBase pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    FindSecondaryEnvironmentController(out pEnvironmentController);
                    result = ((pEnvironmentController != null) ? true : false);
                    pEnvironmentController = null;
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Passes on the raw results of FindSubzeroIoPort. pChipset can be set while the ports are
        /// 0 when BRAM is inactive. A thrown exception reports Unknown, false and zero ports, the
        /// same as a chip with nothing enabled.
        /// </summary>
        public void ReadSubzeroIoPort(out ChipModels pChipset, out Boolean pBramActivate, out UInt16 pIndexPort, out UInt16 pDataPort)
        {
            try
            {
                FindSubzeroIoPort(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pChipset, out pBramActivate, out pIndexPort, out pDataPort);
            }
            catch (Exception)
            {
                pChipset = ChipModels.Unknown;
                pBramActivate = false;
                pIndexPort = 0;
                pDataPort = 0;
            }

            return;
        }
        
        /// <summary>
        /// Always uses pair index 0, the 0x2E/0x2F ports.
        /// </summary>
        private Boolean FindMainEnvironmentController(out IT8XXXBase pEnvironmentController)
        {
            Boolean result;
            pEnvironmentController = null;

            try
            {
                result = FindMainEnvironmentController(m_specialAddressPorts[0].AddressPort, m_specialAddressPorts[0].DataPort, out pEnvironmentController);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private Boolean FindMainEnvironmentController(UInt16 registerPort, UInt16 valuePort, out IT8XXXBase pEnvironmentController)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pEnvironmentController = null;

            // Only 0x2E port
            if (registerPort != 0x2E)
            {
                return false;
            }

            result = false;
            IT8XXXConfigurationRegister pConfigurationRegister = null;
            try
            {
                result = RetrieveConfigurationRegistrer4MainEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }
                // A model value of 0 is rejected unless the chip number is 0x0000 or 0xFFFF. Those
                // two values pass this check and reach the switch. Returning here leaves the
                // output null, which the callers in this class treat as not found.
                model = IT8XXXDecodeRange.MajorConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                // Any decoded model outside these cases leaves the output null, so result becomes
                // false below.
                switch (model)
                {
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E:
                        {
                            pEnvironmentController = new IT8620(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.Version);
                        }
                        break;

                    case ChipModels.IT8728F:
                        {
                            pEnvironmentController = new IT8728(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.Version);
                        }
                        break;

                    case ChipModels.IT8686E:
                        {
                            pEnvironmentController = new IT8686(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.Version);
                        }
                        break;
                }

                result = ((pEnvironmentController != null) ? true : false);
            }
            catch (Exception ex)
            {
                result = false;
                // The full exception text goes to the event log file, and the caller only sees
                // false.
                message = String.Format("Exception = {0}", ex);
                EventLogFile.Write(message);
            }

            return result;
        }

        /// <summary>
        /// Once m_2eSuperIO is set, this neither takes the mutex nor touches the ports. The caller
        /// receives a new object with the cached values, so changing it leaves the cache as it was.
        /// </summary>
        private Boolean RetrieveConfigurationRegistrer4MainEnvironmentController(UInt16 registerPort, UInt16 valuePort, out IT8XXXConfigurationRegister pNewConfigurationRegister)
        {
            Boolean result = false;

            UInt16 exclusiveFunctionCheck0x0060 = 0;
            UInt16 exclusiveFunctionCheck0x0061 = 0;
            Byte version = 0;
            UInt16 chipNo = 0;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            Boolean bEnterStatus = false;
            Boolean bActivate = false;
            Boolean bCreateFirst = false;

            Mutex pMutex = null;
            pNewConfigurationRegister = null;

            // Only 0x2E:0x2F port
            if (registerPort != 0x2E)
            {
                return result;
            }
            if (valuePort != 0x2F)
            {
                return result;
            }

            try
            {
                if (m_2eSuperIO == null)
                {
                    // The named mutex is shared by every process that touches the configuration
                    // ports at 0x2E, so only one of them sequences enter, select and exit at a
                    // time. When this thread creates it, it already owns it. Otherwise it waits up
                    // to MutexTimeout4MBPnPMode, and the probe fails if the wait times out.
                    pMutex = new Mutex(true, MutexName4MBPnPMode, out bCreateFirst);
                    if (!bCreateFirst)
                    {
                        try { bCreateFirst = pMutex.WaitOne(MutexTimeout4MBPnPMode); }
                        catch (AbandonedMutexException) { bCreateFirst = true; }
                    }
                    if (!bCreateFirst)
                    { return result; }

                    // When TestCode returns false, IT87Enter is not called and bEnterStatus stays
                    // false. The finally block then skips IT87Exit, leaving configuration mode as
                    // this call found it.
                    bActivate = TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID");
                    if (bActivate == false)
                    {
                        message = "MB PnP Mode is entered.";
                    }
                    else
                    {
                        IT87Enter(registerPort);
                        bEnterStatus = true;
                    }

                    // The chip ID is read only after the enter step, under the mutex.
                    chipNo = ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);
                    model = IT8XXXDecodeRange.MajorConfiguration(chipNo);
                    // An unknown model returns before the cache is filled, so the next call probes
                    // the hardware again.
                    if ((UInt16)model == 0 && chipNo != 0x0000 && chipNo != 0xFFFF)
                    { return result; }

                    // Selecting the environment controller LDN first makes 0x60 read as its base
                    // address.
                    Select(registerPort, valuePort, IT87_ENVIRONMENT_CONTROLLER_LDN);
                    // The base address is read twice about 1 ms apart, so a value that changes
                    // between reads is rejected instead of cached.
                    exclusiveFunctionCheck0x0060 = ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    Thread.Sleep(1);
                    exclusiveFunctionCheck0x0061 = ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    // Keeps the low nibble only: a register value of 0x23 gives version 3.
                    version = (Byte)(ReadByte(registerPort, valuePort, IT87_CHIP_VERSION_REGISTER) & 0x0F);
                    // Accepts only two equal reads of at least 0x100 that also clear mask 0xF007,
                    // meaning below 0x1000 and 8-byte aligned. 0x0290 passes; 0x0295 fails on the
                    // low bits; 0x00A0 fails the lower bound; 0x1290 fails the high nibble.
                    if (exclusiveFunctionCheck0x0060 != exclusiveFunctionCheck0x0061 || exclusiveFunctionCheck0x0060 < 0x100 || (exclusiveFunctionCheck0x0060 & 0xF007) != 0)
                    { return result; }

                    // The cache is written only after every check has passed, so a partial probe
                    // never leaves a half-filled snapshot.
                    m_2eSuperIO = new IT8XXXConfigurationRegister();
                    m_2eSuperIO.ChipNumber = chipNo;
                    m_2eSuperIO.EnvironmentControlerBaseAddress = exclusiveFunctionCheck0x0060;
                    m_2eSuperIO.Version = version;
                    pNewConfigurationRegister = new IT8XXXConfigurationRegister
                    {
                        ChipNumber = m_2eSuperIO.ChipNumber,
                        EnvironmentControlerBaseAddress = m_2eSuperIO.EnvironmentControlerBaseAddress,
                        Version = m_2eSuperIO.Version
                    };
                }
                else
                {
                    pNewConfigurationRegister = new IT8XXXConfigurationRegister
                    {
                        ChipNumber = m_2eSuperIO.ChipNumber,
                        EnvironmentControlerBaseAddress = m_2eSuperIO.EnvironmentControlerBaseAddress,
                        Version = m_2eSuperIO.Version
                    };
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                message = String.Format("Exception = {0}", ex);
                EventLogFile.Write(message);
            }
            finally
            {
                // IT87Exit runs only if this call entered configuration mode, and it runs even
                // when a check returned early or an exception was thrown.
                if (bEnterStatus)
                {
                    IT87Exit(registerPort, valuePort);
                    bEnterStatus = false;
                }
                // The mutex is released only when this call owns it, either by creating it or
                // by a wait that did not time out.
                if (pMutex != null && bCreateFirst)
                {
                    pMutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Always uses pair index 1, the 0x4E/0x4F ports.
        /// </summary>
        private Boolean FindSecondaryEnvironmentController(out IT8XXXBase pEnvironmentController)
        {
            Boolean result;
            pEnvironmentController = null;

            try
            {
                result = FindSecondaryEnvironmentController(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort, out pEnvironmentController);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds an IT8790 controller only for IT8790F or IT8791E. Any other decoded model returns
        /// false with a null output.
        /// </summary>
        private Boolean FindSecondaryEnvironmentController(UInt16 registerPort, UInt16 valuePort, out IT8XXXBase pEnvironmentController)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pEnvironmentController = null;

            // Only 0x4E port
            if (registerPort != 0x4E)
            {
                return false;
            }

            result = false;
            IT8XXXConfigurationRegister pConfigurationRegister = null;
            try
            {
                result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }

                // The 0x4E chip is decoded with AlternateConfiguration, while the 0x2E chip uses
                // MajorConfiguration, so the same chip number can map to different models on the
                // two ports.
                model = IT8XXXDecodeRange.AlternateConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                // Set before the switch so the matching cases keep true and the default case
                // resets it.
                result = true;

                switch (model)
                {
                    case ChipModels.IT8790F:
                    case ChipModels.IT8791E:
                        {
                            pEnvironmentController = new IT8790(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.Version);
                        }
                        break;

                    default:
                        {
                            result = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                result = false;
                message = String.Format("Exception = {0}", ex);
                EventLogFile.Write(message);
            }

            return result;
        }

        /// <summary>
        /// Follows the same enter, read, exit and release sequence as the 0x2E version, then also
        /// reads H2RAM and BRAM data. The hard-coded mutex name is shared with FindSubzeroIoPort
        /// and differs from MutexName4MBPnPMode, so 0x2E and 0x4E probes do not block each other.
        /// </summary>
        private Boolean RetrieveConfigurationRegistrer4SecondaryEnvironmentController(UInt16 registerPort, UInt16 valuePort, out IT8XXXConfigurationRegister pNewConfigurationRegister)
        {
            Boolean result = false;
            
            UInt16 exclusiveFunctionCheck0x0060 = 0;
            UInt16 exclusiveFunctionCheck0x0061 = 0;
            Byte version = 0;
            UInt16 h2RamExclusiveFunctionCheck0x00f6 = 0;
            UInt16 h2RamExclusiveFunctionCheck0x00f7 = 0;
            UInt16 chipNo = 0;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            Boolean bEnterStatus = false;
            Boolean bActivate = false;
            Boolean bCreateFirst = false;

            Mutex pMutex = null;
            String mutexName = "MBPnPMode4EMutex";

            Boolean bBRAMActivate = false;
            UInt16 bram0Address = 0;
            UInt16 bram1Address = 0;

            pNewConfigurationRegister = null;

            // Only 0x4E:0x4F port
            if (registerPort != 0x4E)
            {
                return result;
            }
            if (valuePort != 0x4F)
            {
                return result;
            }

            try
            {
                if (m_4eSuperIO == null)
                {
                    // Ownership follows the same rule as the 0x2E probe: created, or acquired
                    // before the timeout (an abandoned mutex counts as acquired); otherwise the
                    // probe fails.
                    pMutex = new Mutex(true, mutexName, out bCreateFirst);
                    if (!bCreateFirst)
                    {
                        try { bCreateFirst = pMutex.WaitOne(MutexTimeout4MBPnPMode); }
                        catch (AbandonedMutexException) { bCreateFirst = true; }
                    }
                    if (!bCreateFirst)
                    { return result; }

                    bActivate = TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID");
                    if (bActivate == false)
                    {
                        message = "MB PnP Mode is entered.";
                    }
                    else
                    {
                        IT87Enter(registerPort);
                        bEnterStatus = true;
                    }

                    chipNo = ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);
                    model = IT8XXXDecodeRange.AlternateConfiguration(chipNo);
                    if ((UInt16)model == 0 && chipNo != 0x0000 && chipNo != 0xFFFF)
                    { return result; }

                    Select(registerPort, valuePort, IT87_ENVIRONMENT_CONTROLLER_LDN);
                    exclusiveFunctionCheck0x0060 = ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    Thread.Sleep(1);
                    exclusiveFunctionCheck0x0061 = ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    version = (Byte)(ReadByte(registerPort, valuePort, IT87_CHIP_VERSION_REGISTER) & 0x0F);
                    if (exclusiveFunctionCheck0x0060 != exclusiveFunctionCheck0x0061 || exclusiveFunctionCheck0x0060 < 0x100 || (exclusiveFunctionCheck0x0060 & 0xF007) != 0)
                    { return result; }

                    // The H2RAM byte at 0xF6 must also read the same twice, about 1 ms apart, or
                    // the probe fails and nothing is cached.
                    Select(registerPort, valuePort, IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN);
                    h2RamExclusiveFunctionCheck0x00f6 = ReadByte(registerPort, valuePort, 0xF6);
                    Thread.Sleep(1);
                    h2RamExclusiveFunctionCheck0x00f7 = ReadByte(registerPort, valuePort, 0xF6);
                    if (h2RamExclusiveFunctionCheck0x00f6 != h2RamExclusiveFunctionCheck0x00f7)
                    { return result; }

                    // Get Configuration Base Address
                    ReadBRAMBankBaseAddress(registerPort, valuePort, out bBRAMActivate, out bram0Address, out bram1Address);

                    // The flag and activate output from ReadBRAMBankBaseAddress are not kept. Its
                    // bank addresses stay 0 when the activate register reads 0 or the read throws,
                    // and a 0 bank 0 address makes the SMBus notification finder report nothing.
                    m_4eSuperIO = new IT8XXXConfigurationRegister();
                    m_4eSuperIO.ChipNumber = chipNo;
                    m_4eSuperIO.EnvironmentControlerBaseAddress = exclusiveFunctionCheck0x0060;
                    // The single byte read from 0xF6 is stored widened to 16 bits.
                    m_4eSuperIO.H2RamBaseAddress = h2RamExclusiveFunctionCheck0x00f6;
                    m_4eSuperIO.Version = version;
                    m_4eSuperIO.BRAMBank0BaseAddress = bram0Address;
                    m_4eSuperIO.BRAMBank1BaseAddress = bram1Address;
                    pNewConfigurationRegister = new IT8XXXConfigurationRegister
                    {
                        ChipNumber = m_4eSuperIO.ChipNumber,
                        EnvironmentControlerBaseAddress = m_4eSuperIO.EnvironmentControlerBaseAddress,
                        H2RamBaseAddress = m_4eSuperIO.H2RamBaseAddress,
                        Version = m_4eSuperIO.Version,
                        BRAMBank0BaseAddress = m_4eSuperIO.BRAMBank0BaseAddress,
                        BRAMBank1BaseAddress = m_4eSuperIO.BRAMBank1BaseAddress
                    };
                }
                else
                {
                    // Later calls get a fresh copy of all six cached fields without any port
                    // access.
                    pNewConfigurationRegister = new IT8XXXConfigurationRegister
                    {
                        ChipNumber = m_4eSuperIO.ChipNumber,
                        EnvironmentControlerBaseAddress = m_4eSuperIO.EnvironmentControlerBaseAddress,
                        H2RamBaseAddress = m_4eSuperIO.H2RamBaseAddress,
                        Version = m_4eSuperIO.Version,
                        BRAMBank0BaseAddress = m_4eSuperIO.BRAMBank0BaseAddress,
                        BRAMBank1BaseAddress = m_4eSuperIO.BRAMBank1BaseAddress
                    };
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                message = String.Format("Exception = {0}", ex);
                EventLogFile.Write(message);
            }
            finally
            {
                if (bEnterStatus)
                {
                    IT87Exit(registerPort, valuePort);
                    bEnterStatus = false;
                }
                // Released only when this call owns the mutex, matching the ownership rule used
                // when it was taken.
                if (pMutex != null && bCreateFirst)
                {
                    pMutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the single-curve object for any model that passes the unknown-model check,
        /// including chip numbers 0x0000 and 0xFFFF; the smart fan helpers then rely on Supported.
        /// </summary>
        private Boolean FindIT8790H2RAM(UInt16 registerPort, UInt16 valuePort, out ITH2RamSmartFan pEnvironmentController)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pEnvironmentController = null;

            // Only 0x4E port
            if (registerPort != 0x4E)
            {
                return false;
            }

            // Only 0x4F port
            if (valuePort != 0x4F)
            {
                return false;
            }

            try
            {
                IT8XXXConfigurationRegister pConfigurationRegister = null;
                result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }

                model = IT8XXXDecodeRange.AlternateConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                pEnvironmentController = new ITH2RamSmartFan(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.H2RamBaseAddress, pConfigurationRegister.Version);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same steps as the single-curve overload, building the multi-curve class from the
        /// environment base, H2RAM base and version.
        /// </summary>
        private Boolean FindIT8790H2RAM(UInt16 registerPort, UInt16 valuePort, out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pEnvironmentController = null;

            // Only 0x4E port
            if (registerPort != 0x4E)
            {
                return false;
            }

            // Only 0x4F port
            if (valuePort != 0x4F)
            {
                return false;
            }

            try
            {
                IT8XXXConfigurationRegister pConfigurationRegister = null;
                result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }

                model = IT8XXXDecodeRange.AlternateConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                pEnvironmentController = new ITH2RamSmartFanMultiCurve(model, pConfigurationRegister.EnvironmentControlerBaseAddress, pConfigurationRegister.H2RamBaseAddress, pConfigurationRegister.Version);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Checks only the address port here; the Retrieve call still rejects any data port other
        /// than 0x4F.
        /// </summary>
        private Boolean FindIT8790H2RAM(UInt16 registerPort, UInt16 valuePort, out ITH2RamColorControl pColorController)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pColorController = null;

            // Only 0x4E port
            if (registerPort != 0x4E)
            {
                return false;
            }

            try
            {
                IT8XXXConfigurationRegister pConfigurationRegister = null;
                result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }

                model = IT8XXXDecodeRange.AlternateConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                pColorController = new ITH2RamColorControl(model, pConfigurationRegister.H2RamBaseAddress, pConfigurationRegister.Version);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same steps as the color overload, building the PMBus class from the H2RAM base and
        /// version.
        /// </summary>
        private Boolean FindIT8790H2RAM(UInt16 registerPort, UInt16 valuePort, out ITH2RamPMBus pPMBusManager)
        {
            Boolean result;
            ChipModels model = ChipModels.Unknown;
            String message = String.Empty;
            pPMBusManager = null;

            // Only 0x4E port
            if (registerPort != 0x4E)
            {
                return false;
            }

            try
            {
                IT8XXXConfigurationRegister pConfigurationRegister = null;
                result = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(registerPort, valuePort, out pConfigurationRegister);
                if (result == false)
                { return result; }
                if (pConfigurationRegister == null)
                { return result; }

                model = IT8XXXDecodeRange.AlternateConfiguration(pConfigurationRegister.ChipNumber);
                if ((UInt16)model == 0 && pConfigurationRegister.ChipNumber != 0x0000 && pConfigurationRegister.ChipNumber != 0xFFFF)
                { return result; }

                pPMBusManager = new ITH2RamPMBus(model, pConfigurationRegister.H2RamBaseAddress, pConfigurationRegister.Version);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Never uses or fills the cache, so every call takes the shared 0x4E mutex and probes the
        /// chip. Returning true means the probe finished, not that ports were found; inactive BRAM
        /// gives true with zero ports.
        /// </summary>
        private Boolean FindSubzeroIoPort(UInt16 registerPort, UInt16 valuePort, out ChipModels pChipset, out Boolean pBramActivate, out UInt16 pIndexPort, out UInt16 pDataPort)
        {
            Boolean result;
            UInt16 chipNo = 0;
            ChipModels model = ChipModels.Unknown;
            UInt16 bramIndexPort = 0;
            UInt16 readActivate = 0;
            Boolean bActivate = false;
            String message = String.Empty;
            Boolean bEnterStatus = false;
            Boolean bCreateFirst = false;
            Mutex pMutex = null;
            String mutexName = "MBPnPMode4EMutex";

            pChipset = ChipModels.Unknown;
            pBramActivate = false;
            pIndexPort = 0;
            pDataPort = 0;

            // Only 0x4E:0x4F port
            if (registerPort != 0x4E)
            {
                return false;
            }
            if (valuePort != 0x4F)
            {
                return false;
            }

            try
            {
                pMutex = new Mutex(true, mutexName, out bCreateFirst);
                if (!bCreateFirst)
                {
                    try { bCreateFirst = pMutex.WaitOne(MutexTimeout4MBPnPMode); }
                    catch (AbandonedMutexException) { bCreateFirst = true; }
                }
                if (!bCreateFirst)
                { return false; }

                // Read Chip No.
                bActivate = TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID");
                // Enters configuration mode only when TestCode returns true, and records that so
                // the finally block exits only then.
                if (bActivate == true)
                {
                    IT87Enter(registerPort);
                    bEnterStatus = true;
                }

                chipNo = ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);
                model = IT8XXXDecodeRange.AlternateConfiguration(chipNo);
                // Returns false before pChipset is set, so the caller sees Unknown.
                if ((UInt16)model == 0 && chipNo != 0x0000 && chipNo != 0xFFFF)
                { return false; }
                // Set before the BRAM checks, so the caller learns the model even when no ports
                // are found.
                pChipset = model;

                Select(registerPort, valuePort, IT87_BRAM_CONFIGURATION_REGISTER_LDN);
                readActivate = ReadByte(registerPort, valuePort, IT87_BRAM_ACTIVATE);
                // An activate value of 0 ends the probe as a success with all ports 0.
                if (readActivate == 0x00)
                {
                    result = true;
                    return result;
                }
                // Needs exactly 0x01. A value of 0x03 counts as inactive here, while
                // ReadBRAMBankBaseAddress tests bit 0 only and would count it as active.
                pBramActivate = (readActivate == 0x01);

                bramIndexPort = ReadWord(registerPort, valuePort, IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER);
                // A zero bank 0 base clears the activate flag too, so the caller sees a plain
                // inactive result.
                if (bramIndexPort == 0x00)
                {
                    result = true;
                    pBramActivate = false;
                    pIndexPort = 0;
                    pDataPort = 0;
                    return result;
                }

                pIndexPort = bramIndexPort;
                // The data port is the index port plus one: 0x0A00 gives 0x0A01. The prefix
                // increment runs after pIndexPort has already been copied.
                pDataPort = ++bramIndexPort;

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // Exits configuration mode only if this call entered it, and does so on every path
                // out of the try block.
                if (bEnterStatus)
                {
                    IT87Exit(registerPort, valuePort);
                    bEnterStatus = false;
                }
                if (pMutex != null && bCreateFirst)
                {
                    pMutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Takes no mutex and does not enter configuration mode, so the caller must already hold
        /// the 0x4E mutex and have entered. It leaves LDN 0x10 selected, so any register read after
        /// it must select its own LDN first.
        /// </summary>
        private Boolean ReadBRAMBankBaseAddress(UInt16 registerPort, UInt16 valuePort, out Boolean pBramActivate, out UInt16 pBRamBank0BaseAddress, out UInt16 pBRamBank1BaseAddress)
        {
            Boolean result;
            UInt16 readActivate = 0;
            UInt16 readBramAddress = 0;
            
            pBramActivate = false;
            pBRamBank0BaseAddress = 0;
            pBRamBank1BaseAddress = 0;

            // Only 0x4E:0x4F port
            if (registerPort != 0x4E)
            {
                return false;
            }
            if (valuePort != 0x4F)
            {
                return false;
            }

            try
            {
                Select(registerPort, valuePort, IT87_BRAM_CONFIGURATION_REGISTER_LDN);
                readActivate = ReadByte(registerPort, valuePort, IT87_BRAM_ACTIVATE);
                // An activate value of 0 returns true with both bank addresses 0.
                if (readActivate == 0x00)
                {
                    result = true;
                    return result;
                }
                // Only bit 0 decides the flag, but both banks are read for any nonzero value. An
                // activate value of 0x02 gives false while still recording both addresses.
                pBramActivate = ((readActivate & 0x01) == 0x01);

                // Bank0 Address
                readBramAddress = ReadWord(registerPort, valuePort, IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER);
                pBRamBank0BaseAddress = readBramAddress;

                // Bank1 Address
                readBramAddress = 0;
                // Bank 1 is read from 0x62 the same way as bank 0 from 0x60. It is stored even
                // when it is 0, and nothing in this class checks it.
                readBramAddress = ReadWord(registerPort, valuePort, IT87_BRAM_BANK1_BASE_ADDRESS_MSB_REGISTER);
                pBRamBank1BaseAddress = readBramAddress;

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            
            return result;
        }
    }
}
