/*
 * Finds the environment controllers reachable through two Super I/O configuration port pairs and
 * builds typed controller and H2RAM feature objects for them: 0x2E/0x2F for the main chip and
 * 0x4E/0x4F for the secondary one. A lookup copies a port pair out of m_specialAddressPorts. It
 * then reads the chip's configuration registers once, while holding a named system mutex and
 * inside the IT87Enter/IT87Exit bracket, and caches the readings in m_2eSuperIO or m_4eSuperIO.
 * Later lookups clone that cache without touching hardware, decode the stored chip ID, and pass
 * the base addresses and version into the new object. Public methods turn exceptions into a false
 * result or zeroed outputs, and FindSubzeroIoPort is the one probe that rereads the hardware on
 * every call.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Lighting;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// All port I/O goes through the inherited TestCode, IT87Enter, IT87Exit, Select, ReadByte and
    /// ReadWord helpers. Each probe passes the address and data port explicitly, so one finder can
    /// probe both port pairs without keeping a current port in its own state.
    /// </summary>
    public class IT8XXXFinder : SuperIO
    {
        /// <summary>
        /// Lazily filled finders, one per branch of CreateInstance. m_instance is also what the
        /// Instance property returns, so the default selection and Instance share one object and
        /// its configuration caches.
        /// </summary>
        protected static IT8XXXFinder m_instance = null;
        protected static IT8XXXFinderEx m_instanceEx = null;
        protected static IT8XXXFinderEx2 m_instanceEx2 = null;
        /// <summary>
        /// Indexes into m_specialAddressPorts that rely on the Add order in the constructor: entry
        /// 0 is the 0x2E/0x2F pair used for the main controller, and entry 1 is the 0x4E/0x4F pair
        /// used for the secondary one.
        /// </summary>
        protected const int VAL_2E2F_INDEX = 0;
        protected const int VAL_4E4F_INDEX = 1;

        /// <summary>
        /// Global configuration register numbers. The chip ID and the base address are read as
        /// 16-bit words, while only the low nibble of IT87_CHIP_VERSION_REGISTER is kept as the
        /// version.
        /// </summary>
        protected const byte CHIP_ID_REGISTER = 0x20;
        protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;
        protected const byte IT87_EC_MMIO_REGISTER = 0x24;
        protected const byte IT87_ENVIRONMENT_CONTROLLER_LDN = 0x04;
        protected const byte BASE_ADDRESS_REGISTER = 0x60;

        protected const byte IT87_GPIO_LDN = 0x07;
        protected const byte EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER = 0x2C;

        /// <summary>
        /// Registers used only on the 0x4E path. LDN 0x0F supplies the H2RAM base and its enable
        /// bit, and LDN 0x10 supplies the BRAM activate byte and the two bank base words at 0x60
        /// and 0x62. IT87_BRAM_ACTIVATE (0x30) is read in both devices.
        /// </summary>
        protected const byte IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN = 0x0F;
        protected const byte IT87_BRAM_CONFIGURATION_REGISTER_LDN = 0x10;
        protected const byte IT87_BRAM_ACTIVATE = 0x30;
        protected const byte IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER = 0x60;
        protected const byte IT87_BRAM_BANK0_BASE_ADDRESS_LSB_REGISTER = 0x61;
        protected const byte IT87_BRAM_BANK1_BASE_ADDRESS_MSB_REGISTER = 0x62;
        protected const byte IT87_BRAM_BANK1_BASE_ADDRESS_LSB_REGISTER = 0x63;

        /// <summary>
        /// Per-instance monitor that the public probe methods lock around their work. The finders
        /// built by CreateInstance each own a separate one, so only the named mutexes coordinate
        /// port access between them and with other processes.
        /// </summary>
        protected object m_findLock = null;
        /// <summary>
        /// Configuration readings for each port pair, filled the first time a probe succeeds and
        /// reused afterwards. Callers only receive clones, and nothing in this class clears a cache
        /// once it is set, so later register changes are not picked up by this object.
        /// </summary>
        protected IT8XXXConfiguration m_2eSuperIO = null;
        protected IT8XXXConfiguration m_4eSuperIO = null;
        /// <summary>
        /// Port pairs to probe. RetrieveSpecialAddressPort hands out copies, so callers never hold
        /// the list's own entries.
        /// </summary>
        protected List<SpecialAddressPort> m_specialAddressPorts = null;

        /// <summary>
        /// Sets the mutex name and timeout used by the main-port probe. It rebuilds the port list
        /// so that positions 0 and 1 match VAL_2E2F_INDEX and VAL_4E4F_INDEX, and starts with empty
        /// configuration caches.
        /// </summary>
        public IT8XXXFinder()
        {
            this.MutexName4MBPnPMode = "MBPnPModeMutex";
            // 800 ms is how long each probe waits on a named mutex before giving up and returning
            // false. The secondary and subzero probes use this timeout too, even though they lock
            // a mutex with a different name.
            this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);

            if (this.m_specialAddressPorts == null)
            {
                this.m_specialAddressPorts = new List<SpecialAddressPort>();
            }

            if (this.m_specialAddressPorts.Count > 0)
            {
                this.m_specialAddressPorts.Clear();
            }

            // Add order is significant. Swapping these two lines would send main-controller probes
            // to 0x4E and secondary probes to 0x2E, where the port checks in the probe methods
            // would reject them.
            this.m_specialAddressPorts.Add(new SpecialAddressPort { AddressPort = 0x2E, DataPort = 0x2F });
            this.m_specialAddressPorts.Add(new SpecialAddressPort { AddressPort = 0x4E, DataPort = 0x4F });

            if (this.m_findLock == null)
            {
                this.m_findLock = new object();
            }
            // Null caches make the first probe on each port pair read the hardware.
            this.m_2eSuperIO = null;
            this.m_4eSuperIO = null;
        }


        /// <summary>
        /// Returns a cached finder for the requested version: Third builds IT8XXXFinderEx2, Second
        /// builds IT8XXXFinderEx, and any other value falls to the plain IT8XXXFinder that Instance
        /// also returns. Each object is created on first request and reused afterwards, so its
        /// probe caches persist between calls.
        /// </summary>
        public static IT8XXXFinder CreateInstance(IT8XXXFinderVersionTypes versionSelection)
        {
            IT8XXXFinder instanceFinder = null;

            switch (versionSelection)
            {
                case IT8XXXFinderVersionTypes.Third:
                    if (m_instanceEx2 == null)
                    {
                        m_instanceEx2 = new IT8XXXFinderEx2();
                    }
                    instanceFinder = m_instanceEx2;
                    break;
                case IT8XXXFinderVersionTypes.Second:
                    if (m_instanceEx == null)
                    {
                        m_instanceEx = new IT8XXXFinderEx();
                    }
                    instanceFinder = m_instanceEx;
                    break;
                default:
                    if (m_instance == null)
                    {
                        m_instance = new IT8XXXFinder();
                    }
                    instanceFinder = m_instance;
                    break;
            }

            return instanceFinder;
        }

        public static IT8XXXFinder Instance
        {
            // Creates the default finder on first read through the ?? assignment and returns that
            // same object afterwards.
            get { return (m_instance ?? (m_instance = new IT8XXXFinder())); }
        }
        /// <summary>
        /// Name of the system-wide mutex held while the 0x2E/0x2F pair is in configuration mode.
        /// The setter is protected, so only this class and its subclasses can point the main probe
        /// at another mutex.
        /// </summary>
        public string MutexName4MBPnPMode
        {
            get; protected set;
        }

        public TimeSpan MutexTimeout4MBPnPMode
        {
            get; protected set;
        }
        /// <summary>
        /// Routes to the main (0x2E) or secondary (0x4E) lookup under m_findLock. The result is
        /// true only when an object was built. An exception from either path is swallowed and
        /// leaves pEnvironmentController null with a false result.
        /// </summary>
        public virtual bool Find(bool bMainController, out IT8XXXBase pEnvironmentController)
        {
            bool retVal = false;
            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                try
                {
                    if (bMainController == true)
                    {
                        this.FindMainEnvironmentController(out pEnvironmentController);
                    }
                    else
                    {
                        this.FindSecondaryEnvironmentController(out pEnvironmentController);
                    }

                    // The helper's own bool result is ignored; a non-null controller is the
                    // success test.
                    retVal = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Reports the Enable flag of the ECMMIO byte cached for the main chip, for the models
        /// CheckMainControllerECHWMMMIOEnable accepts. It returns false when the 0x2E entry is
        /// missing or the probe fails.
        /// </summary>
        public bool IsMainControllerECHWMMMIOEnable()
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;

            lock (this.m_findLock)
            {
                // Works on a copy of the 0x2E/0x2F entry, so the check cannot alter the shared
                // list.
                this.RetrieveSpecialAddressPort(VAL_2E2F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                retVal = this.CheckMainControllerECHWMMMIOEnable(targetAddressPort);
            }

            return retVal;
        }




        /// <summary>
        /// Builds a single-curve ITH2RamSmartFan from the cached 0x4E configuration. Here the port
        /// entry is copied before m_findLock is taken, while the sibling overloads copy it inside
        /// the lock; the copy only reads the list.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFan pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            lock (this.m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pEnvironmentController);

                    retVal = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Picks the multi-curve class that matches the firmware version read by GetSmartFanVersion
        /// and returns it as the base type. Only major version 0 is handled: minor 0x01 gives
        /// ITH2RamSmartFanMultiCurve, 0x03 gives ITH2RamSmartFanMultiCurveV0002 and 0x04 gives
        /// ITH2RamSmartFanMultiCurveV0004. Any other pair returns false with a null controller but
        /// still reports the version read.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFanMultiCurve pEnvironmentController, out int majorVersion, out int minorVersion)
        {
            bool retVal = false;
            ITH2RamSmartFanMultiCurve curveController = null;
            ITH2RamSmartFanMultiCurveV0002 curveControllerV0002 = null;
            ITH2RamSmartFanMultiCurveV0004 curveControllerV0004 = null;

            pEnvironmentController = null;
            majorVersion = 0;
            minorVersion = 0;

            // Reads the version through a separate locked probe before any controller is built.
            // Both outputs are zero when the secondary chip cannot be found, and zero falls
            // through the switch to false.
            this.GetSmartFanVersion(out majorVersion, out minorVersion);

            if (majorVersion == 0)
            {
                // Example: a reading of 0.4 selects the V0004 overload below, 1.1 skips the switch
                // entirely, and 0.2 matches no case.
                switch (minorVersion)
                {
                    case 0x01:
                        // Out arguments must match the parameter type exactly, so the declared
                        // type of each local decides which Find overload is called.
                        retVal = this.Find(out curveController);
                        if (retVal == false)
                        {
                            break;
                        }
                        pEnvironmentController = curveController;
                        break;
                    case 0x03:
                        // Minor version 0x03 is served by the V0002 class.
                        retVal = this.Find(out curveControllerV0002);
                        if (retVal == false)
                        {
                            break;
                        }
                        pEnvironmentController = curveControllerV0002;
                        break;
                    case 0x04:
                        retVal = this.Find(out curveControllerV0004);
                        if (retVal == true)
                        {
                            pEnvironmentController = curveControllerV0004;
                        }
                        break;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Builds the base multi-curve controller from the cached 0x4E configuration without
        /// checking the firmware version. The versioned overload above uses this one for minor
        /// 0x01.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pEnvironmentController);

                    retVal = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Same lookup as the base multi-curve overload, but it constructs the V0002 class. The
        /// versioned Find calls it for minor version 0x03.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFanMultiCurveV0002 pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pEnvironmentController);

                    retVal = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Constructs the V0004 multi-curve class. It is reached from the versioned Find for minor
        /// version 0x04, or directly by a caller that already knows the version.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFanMultiCurveV0004 pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pEnvironmentController);

                    retVal = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Builds the high-amperage fan header manager from the same cached 0x4E configuration. No
        /// firmware version check happens on this path.
        /// </summary>
        public virtual bool Find(out ITH2RamHighAmperageFanHeader pITH2RamHighAmpFanHeaderManager)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pITH2RamHighAmpFanHeaderManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pITH2RamHighAmpFanHeaderManager);

                    retVal = (pITH2RamHighAmpFanHeaderManager != null);
                }
                catch
                {
                    pITH2RamHighAmpFanHeaderManager = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the ITH2RamUSBDACUP manager under m_findLock. It returns false with a null
        /// manager when the 0x4E entry is missing or the probe fails.
        /// </summary>
        public virtual bool Find(out ITH2RamUSBDACUP pITH2RamUSBDACManager)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pITH2RamUSBDACManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pITH2RamUSBDACManager);

                    retVal = (pITH2RamUSBDACManager != null);
                }
                catch
                {
                    pITH2RamUSBDACManager = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the fan-stop variant of the multi-curve manager from the cached 0x4E
        /// configuration, independent of the version the versioned Find would pick.
        /// </summary>
        public virtual bool Find(out ITH2RamSmartFanMultiCurveFanStop pITH2RamSmartFanMultiCurveFanStopManager)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pITH2RamSmartFanMultiCurveFanStopManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pITH2RamSmartFanMultiCurveFanStopManager);

                    retVal = (pITH2RamSmartFanMultiCurveFanStopManager != null);
                }
                catch
                {
                    pITH2RamSmartFanMultiCurveFanStopManager = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Passes group number 0 with the ignore flag cleared, so this always takes the
        /// single-curve branch of the full overload.
        /// </summary>
        public virtual bool EnableSmartFanControl4Secondary(bool bEnable)
        {
            ulong motherboardGroupNumber = 0;
            return this.EnableSmartFanControl4Secondary(bEnable, false, motherboardGroupNumber);
        }


        /// <summary>
        /// Chooses the fan controller by motherboardGroupNumber. Above ushort.MaxValue (65535), it
        /// uses the versioned multi-curve controller when bIgnoreMotherboardGroupNumber is set, and
        /// otherwise returns true without touching hardware; 65535 or less uses the single-curve
        /// ITH2RamSmartFan. Success means the controller is supported and its IsEnable read-back
        /// equals bEnable. Example: 70000 with the flag false returns true at once, while 0 enables
        /// through ITH2RamSmartFan.
        /// </summary>
        public virtual bool EnableSmartFanControl4Secondary(bool bEnable, bool bIgnoreMotherboardGroupNumber, ulong motherboardGroupNumber)
        {
            bool retVal = false;
            ITH2RamSmartFan smartFanController = null;
            ITH2RamSmartFanMultiCurve smartFanMultiCurveController = null;
            int majorVersion = 0;
            int minorVersion = 0;

            try
            {
                if (motherboardGroupNumber > ushort.MaxValue)
                {
                    if (bIgnoreMotherboardGroupNumber == true)
                    {
                        // The versioned Find picks the base, V0002 or V0004 class by firmware
                        // version. Its bool result is not used; the null and IsSupported checks
                        // decide instead.
                        this.Find(out smartFanMultiCurveController, out majorVersion, out minorVersion);
                        if ((smartFanMultiCurveController != null) && (smartFanMultiCurveController.IsSupported))
                        {
                            smartFanMultiCurveController.Enable(bEnable);
                            // Reading the state back confirms the write took effect rather than
                            // trusting Enable alone.
                            retVal = (smartFanMultiCurveController.IsEnable() == bEnable);
                        }
                    }
                    else
                    {
                        // Large group numbers without the ignore flag are reported as done, and no
                        // controller is looked up.
                        retVal = true;
                    }
                }
                else if (motherboardGroupNumber <= ushort.MaxValue)
                {
                    // Single-curve path; retVal stays false when the chip is absent or the
                    // controller is unsupported.
                    this.Find(out smartFanController);
                    if ((smartFanController != null) && (smartFanController.IsSupported))
                    {
                        smartFanController.Enable(bEnable);
                        retVal = (smartFanController.IsEnable() == bEnable);
                    }
                }
            }
            catch
            {
                // Any exception from the lookups or the controller calls reports failure.
                retVal = false;
            }


            return retVal;
        }
        /// <summary>
        /// Reads the enable state from the base multi-curve controller when it exists and is
        /// supported, and otherwise falls back to the single-curve controller. It returns false
        /// when neither is usable or an exception occurs. This path uses the unversioned
        /// multi-curve Find, so it does not go through GetSmartFanVersion.
        /// </summary>
        public virtual bool IsEnableSmartFanControl4Secondary()
        {
            bool retVal = false;
            ITH2RamSmartFan smartFanController = null;
            ITH2RamSmartFanMultiCurve smartFanMultiCurveController = null;

            try
            {
                // The single-argument overload is chosen here, which always builds the base
                // multi-curve class whatever the firmware version.
                this.Find(out smartFanMultiCurveController);
                if ((smartFanMultiCurveController != null) && (smartFanMultiCurveController.IsSupported))
                {
                    retVal = smartFanMultiCurveController.IsEnable();
                }
                else
                {
                    this.Find(out smartFanController);
                    if ((smartFanController != null) && (smartFanController.IsSupported))
                    {
                        retVal = smartFanController.IsEnable();
                    }
                }
            }
            catch
            {
                retVal = false;
            }


            return retVal;
        }

        /// <summary>
        /// Reports the firmware version, preferring the base multi-curve controller: its ChipModel,
        /// H2RAM base register value and Version feed ITH2RamFirmwareVersion, whose MainVersion and
        /// SubVersion become the outputs. If that controller is unusable, the single-curve
        /// controller's FirmwareMainVersion and FirmwareSubVersion are used. Both outputs stay 0
        /// when neither works or anything throws.
        /// </summary>
        public virtual void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            ITH2RamSmartFan smartFanController = null;
            ITH2RamSmartFanMultiCurve smartFanMultiCurveController = null;
            ITH2RamFirmwareVersion fwVersion = null;

            majorVersion = 0;
            minorVersion = 0;

            try
            {
                this.Find(out smartFanMultiCurveController);
                if ((smartFanMultiCurveController != null) && (smartFanMultiCurveController.IsSupported))
                {
                    // The version object is built from properties of the controller just found,
                    // not from the cached configuration.
                    fwVersion = new ITH2RamFirmwareVersion(smartFanMultiCurveController.ChipModel,
                        smartFanMultiCurveController.H2RAMBaseAddressSet.RegisterValue.Value,
                        smartFanMultiCurveController.Version);

                    majorVersion = fwVersion.MainVersion;
                    minorVersion = fwVersion.SubVersion;
                }
                else
                {
                    this.Find(out smartFanController);
                    if ((smartFanController != null) && (smartFanController.IsSupported))
                    {
                        majorVersion = smartFanController.FirmwareMainVersion;
                        minorVersion = smartFanController.FirmwareSubVersion;
                    }
                }
            }
            catch
            {
                majorVersion = 0;
                minorVersion = 0;
            }
        }


        /// <summary>
        /// Reads the multi-curve firmware version through ITH2RamSmartFanMultiCurveVersion under
        /// m_findLock. Outputs stay 0 when the 0x4E entry is missing, the chip is not found or any
        /// step throws. The versioned Find treats 0.0 as matching no controller class.
        /// </summary>
        public virtual void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            ITH2RamSmartFanMultiCurveBase pITH2RamSmartFanMultiCurveManager = null;
            SpecialAddressPort targetAddressPort = null;

            majorVersion = 0;
            minorVersion = 0;

            lock (this.m_findLock)
            {
                try
                {
                    this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                    if (targetAddressPort == null)
                    {
                        return;
                    }

                    // Resolves to the FindIT8790H2RAM overload taking
                    // ITH2RamSmartFanMultiCurveBase, which builds the version-reading class.
                    this.FindIT8790H2RAM(targetAddressPort, out pITH2RamSmartFanMultiCurveManager);
                    if (pITH2RamSmartFanMultiCurveManager == null)
                    {
                        return;
                    }

                    majorVersion = pITH2RamSmartFanMultiCurveManager.MainVersion;
                    minorVersion = pITH2RamSmartFanMultiCurveManager.SubVersion;
                    return;
                }
                catch
                {
                    majorVersion = 0;
                    minorVersion = 0;
                }
            }
        }


        /// <summary>
        /// Builds an IT879XSubzero for the BRAM index/data port pair reported by FindSubzeroIoPort.
        /// It needs the list to hold the 0x4E/0x4F entry, BRAM reported active and both ports
        /// nonzero; any other outcome returns false with a null result. The port probe runs without
        /// m_findLock and relies on the named mutex inside FindSubzeroIoPort.
        /// </summary>
        public bool Find(out IT879XSubzero pSubzeroTemperature)
        {
            bool retVal = false;
            ChipModels chipset = ChipModels.Unknown;
            bool bramActivate = false;
            UInt16 indexPort = 0;
            UInt16 dataPort = 0;
            pSubzeroTemperature = null;

            if (m_specialAddressPorts == null)
            {
                return retVal;
            }

            // VAL_4E4F_INDEX is 1, so at least two entries are required before the list is indexed
            // directly.
            if (m_specialAddressPorts.Count < (VAL_4E4F_INDEX + 1))
            {
                return retVal;
            }

            try
            {
                pSubzeroTemperature = null;

                
                // The list entry's ports are passed straight through without copying the entry,
                // since only the port numbers are read. FindSubzeroIoPort itself rejects anything
                // but 0x4E/0x4F.
                this.FindSubzeroIoPort(m_specialAddressPorts[VAL_4E4F_INDEX].AddressPort, m_specialAddressPorts[VAL_4E4F_INDEX].DataPort, out chipset, out bramActivate, out indexPort, out dataPort);
                if (bramActivate == false)
                {
                    return retVal;
                }

                // A zero index port means the bank base register read 0. A zero data port arises
                // when the base is 0xFFFF and the increment wraps.
                if (indexPort == 0)
                {
                    return retVal;
                }

                if (dataPort == 0)
                {
                    return retVal;
                }

                pSubzeroTemperature = new IT879XSubzero(chipset, indexPort, dataPort);
                retVal = (pSubzeroTemperature != null);
            }
            catch
            {
                pSubzeroTemperature = null;
            }

            return retVal;
        }

        /// <summary>
        /// Builds the colour controller from the cached 0x4E configuration. Unlike the fan
        /// overloads, it receives only the H2RAM base and the version, not the environment
        /// controller base.
        /// </summary>
        public virtual bool Find(out ITH2RamColorControl pColorController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pColorController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pColorController);

                    retVal = (pColorController != null);
                }
                catch
                {
                    pColorController = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the PMBus manager the same way as the colour controller, passing only the H2RAM
        /// base address and the version.
        /// </summary>
        public virtual bool Find(out ITH2RamPMBus pPMBusManager)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pPMBusManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                try
                {
                    FindIT8790H2RAM(targetAddressPort, out pPMBusManager);

                    retVal = (pPMBusManager != null);
                }
                catch
                {
                    pPMBusManager = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds an SMBus notification object from the BRAM bank 0 base address of the cached 0x4E
        /// configuration, and takes no m_findLock. It returns false when the probe fails or bank 0
        /// reads 0. That also covers an inactive BRAM, since ReadBRAMBankBaseAddress leaves the
        /// bases at 0 then.
        /// </summary>
        public virtual bool Find(out IT879XSmbusNotification pSmbusNotificationManager)
        {
            bool retVal = false;
            IT8XXXConfiguration configurationRegister = null;
            ChipModels chipModel = ChipModels.Unknown;
            SpecialAddressPort targetAddressPort = null;
            pSmbusNotificationManager = null;

            this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
            if (retVal == false)
            {
                return retVal;
            }

            if (configurationRegister == null)
            {
                return retVal;
            }

            if (configurationRegister.BRAM.Bank0BaseAddress == 0)
            {
                return retVal;
            }

            // The raw chip ID is cast straight to ChipModels here, rather than going through
            // IT8XXXDecodeRange.AlternateConfiguration as the other 0x4E lookups do.
            chipModel = (ChipModels)configurationRegister.Global.ChipNumber;
            pSmbusNotificationManager = new IT879XSmbusNotification(chipModel, configurationRegister.BRAM.Bank0BaseAddress);
            retVal = true;

            return retVal;
        }

        /// <summary>
        /// Same lookup as the SMBus notification overload, building IT879XLiquidNotification from
        /// the bank 0 base; the out parameter keeps that overload's name.
        /// </summary>
        public virtual bool Find(out IT879XLiquidNotification pSmbusNotificationManager)
        {
            bool retVal = false;
            IT8XXXConfiguration configurationRegister = null;
            ChipModels chipModel = ChipModels.Unknown;
            SpecialAddressPort targetAddressPort = null;
            pSmbusNotificationManager = null;

            this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
            if (retVal == false)
            {
                return retVal;
            }

            if (configurationRegister == null)
            {
                return retVal;
            }

            if (configurationRegister.BRAM.Bank0BaseAddress == 0)
            {
                return retVal;
            }

            chipModel = (ChipModels)configurationRegister.Global.ChipNumber;
            pSmbusNotificationManager = new IT879XLiquidNotification(chipModel, configurationRegister.BRAM.Bank0BaseAddress);
            retVal = true;

            return retVal;
        }

        /// <summary>
        /// Builds the voltage input reader under m_findLock. This overload has no try block of its
        /// own; exceptions inside the probe are caught by the FindIT8790H2RAM helper.
        /// </summary>
        public virtual bool Find(out ITH2RamVoltageInput pVoltageInputReader)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pVoltageInputReader = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                if (targetAddressPort == null)
                {
                    return retVal;
                }

                this.FindIT8790H2RAM(targetAddressPort, out pVoltageInputReader);

                retVal = (pVoltageInputReader != null);
            }

            return retVal;
        }


        /// <summary>
        /// Builds a GPIO configuration register object for the secondary chip under m_findLock. The
        /// object is handed the 0x4E/0x4F port pair itself, and only the IT8790F, IT8791E and
        /// IT8795E models produce one.
        /// </summary>
        public bool Find(out IT879xGpioConfigurationRegister pGpioConfigurationRegister)
        {
            bool retVal = false;
            pGpioConfigurationRegister = null;

            lock (this.m_findLock)
            {
                try
                {
                    this.FindSecondaryGpioConfigurationRegister(out pGpioConfigurationRegister);

                    retVal = (pGpioConfigurationRegister != null);
                }
                catch
                {
                    pGpioConfigurationRegister = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Runs the full main-controller lookup and discards the object, so a true result also
        /// leaves the 0x2E readings cached for later Find calls.
        /// </summary>
        public bool IsExist()
        {
            bool retVal = false;
            IT8XXXBase pEnvironmentController = null;

            lock (this.m_findLock)
            {
                try
                {
                    this.FindMainEnvironmentController(out pEnvironmentController);

                    retVal = (pEnvironmentController != null);

                    pEnvironmentController = null;
                }
                catch
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Secondary counterpart of IsExist. It is true only for the models
        /// FindSecondaryEnvironmentController recognises, and the 0x4E readings stay cached
        /// afterwards.
        /// </summary>
        public bool IsSecondaryExist()
        {
            bool retVal = false;
            IT8XXXBase pEnvironmentController = null;

            lock (this.m_findLock)
            {
                try
                {
                    this.FindSecondaryEnvironmentController(out pEnvironmentController);

                    retVal = (pEnvironmentController != null);

                    pEnvironmentController = null;
                }
                catch
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Exposes the raw subzero port probe without the checks that Find(out IT879XSubzero)
        /// applies. The list is indexed directly, so a missing entry throws into the catch, which
        /// resets the outputs to Unknown, false and 0.
        /// </summary>
        public void ReadSubzeroIoPort(out ChipModels pChipset, out bool pBramActivate, out UInt16 pIndexPort, out UInt16 pDataPort)
        {
            try
            {
                this.FindSubzeroIoPort(m_specialAddressPorts[VAL_4E4F_INDEX].AddressPort, m_specialAddressPorts[VAL_4E4F_INDEX].DataPort, out pChipset, out pBramActivate, out pIndexPort, out pDataPort);
            }
            catch
            {
                pChipset = ChipModels.Unknown;
                pBramActivate = false;
                pIndexPort = 0;
                pDataPort = 0;
            }
        }


        /// <summary>
        /// Copies the list entry at the given index through ICloneable.Clone, so callers can change
        /// their copy without affecting the list. The output stays null when the list is null or
        /// empty, when the index is past the end, or when Clone returns something that is not a
        /// SpecialAddressPort.
        /// </summary>
        protected void RetrieveSpecialAddressPort(int sourceAddressPortIndex, out SpecialAddressPort destinationSpecialAddressPort)
        {
            destinationSpecialAddressPort = null;

            if (this.m_specialAddressPorts == null)
            {
                return;
            }

            if (this.m_specialAddressPorts.Count == 0)
            {
                return;
            }

            if (sourceAddressPortIndex >= this.m_specialAddressPorts.Count)
            {
                return;
            }

            // The as-cast yields null rather than throwing when the clone has another type.
            destinationSpecialAddressPort = ((ICloneable)(this.m_specialAddressPorts[sourceAddressPortIndex])).Clone() as SpecialAddressPort;
        }


        /// <summary>
        /// Reads and caches the main chip's configuration from the 0x2E/0x2F pair and returns a
        /// clone of it. The first successful call holds the MutexName4MBPnPMode mutex and enters
        /// configuration mode when TestCode allows. It then reads the chip ID, the ECMMIO byte, the
        /// environment controller base address and the version, and validates the address before
        /// caching. Later calls return a clone of m_2eSuperIO with no mutex or port access; a
        /// failed call caches nothing, so the next call reads again.
        /// </summary>
        protected bool RetrieveConfigurationRegistrer4MainEnvironmentController(SpecialAddressPort targetAddressPort, out IT8XXXConfiguration pNewConfigurationRegister)
        {
            bool retVal = false;
            UInt16 ldnAddress = 0x00;
            UInt16 baseAddress = 0x00;
            byte version = 0x00;
            UInt16 chipID = 0x0000;
            byte ecMMIOVersion = 0x00;

            bool bComplete = false;

            bool bFirst = false;
            Mutex mutex = null;
            bool bInitialOwner = false;
            bool bOwned = false;

            pNewConfigurationRegister = null;

            // Only the 0x2E/0x2F pair is accepted; any other pair returns false before the mutex
            // is touched.
            if (targetAddressPort.AddressPort != 0x2E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x2F)
            {
                return retVal;
            }

            try
            {
                if (this.m_2eSuperIO == null)
                {
                    // bInitialOwner is false, so bOwned starts false and the WaitOne branch below
                    // always runs. bComplete only reports whether the mutex was newly created.
                    mutex = new Mutex(bInitialOwner, this.MutexName4MBPnPMode, out bComplete);
                    bOwned = (bInitialOwner && bComplete);
                    if (!((bInitialOwner) && (bComplete)))
                    {
                        try
                        {
                            // Waits at most MutexTimeout4MBPnPMode. On a timeout, bOwned stays
                            // false, the method returns false, and the finally block closes the
                            // handle without calling ReleaseMutex, which throws for a mutex the
                            // thread does not own.
                            bOwned = mutex.WaitOne(this.MutexTimeout4MBPnPMode);
                        }
                        catch (AbandonedMutexException)
                        {
                            // An abandoned mutex still passes ownership to this thread, so the
                            // probe continues and the finally block releases it.
                            bOwned = true;
                        }
                        if (!bOwned)
                        {
                            return retVal;
                        }
                    }

                    // IT87Enter runs only when TestCode returns true for the chip ID register.
                    // bFirst records that, so the finally block issues the matching IT87Exit even
                    // after an early return.
                    if (this.TestCode(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER, "Chip ID"))
                    {
                        this.IT87Enter(targetAddressPort.AddressPort);
                        bFirst = true;
                    }

                    chipID = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER);
                    // A chip ID that decodes to 0 is rejected unless it is 0x0000 or 0xFFFF; those
                    // two values continue to the base address checks.
                    if ((IT8XXXDecodeRange.MajorConfiguration(chipID) == 0x0000) && (chipID != 0x0000) && (chipID != 0xFFFF))
                    {
                        return retVal;
                    }

                    // The ECMMIO byte is read before Select switches to the environment controller
                    // device. Only the main path stores this byte, for
                    // CheckMainControllerECHWMMMIOEnable.
                    ecMMIOVersion = this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_EC_MMIO_REGISTER);

                    this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_ENVIRONMENT_CONTROLLER_LDN);

                    // The base address is read twice with a 1 ms pause, and the two reads must
                    // agree, which rejects a value that changes between reads.
                    ldnAddress = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);
                    System.Threading.Thread.Sleep(1); /* delay */
                    baseAddress = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);

                    // Only the low four bits are kept: a register value of 0x12 gives version
                    // 0x02.
                    version = (byte)(this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_CHIP_VERSION_REGISTER) & 0x0F);

                    // The address must be stable, at least 0x100, below 0x1000 and a multiple of 8
                    // (mask 0xF007). Example: 0x0290 passes, 0x0295 fails the low-bit test, 0x1290
                    // fails the high-nibble test and 0x00A0 fails the lower bound.
                    if ((ldnAddress != baseAddress) || (ldnAddress < 0x100) || ((ldnAddress & 0xF007) != 0))
                    {
                        return retVal;
                    }

                    // Only these four readings are set for the main chip; the SMFI and BRAM
                    // sections of the configuration are not written here.
                    this.m_2eSuperIO = new IT8XXXConfiguration();
                    this.m_2eSuperIO.Global.ChipNumber = chipID;
                    this.m_2eSuperIO.Global.Version = version;
                    this.m_2eSuperIO.Global.ECMMIO = ecMMIOVersion;
                    this.m_2eSuperIO.EnvironmentControler.BaseAddress = ldnAddress;
                }
                // A clone is handed out so that a caller editing its configuration cannot change
                // the cache shared by later lookups.
                pNewConfigurationRegister = ((ICloneable)(this.m_2eSuperIO)).Clone() as IT8XXXConfiguration;
                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the try, so
                // configuration mode is left before the mutex is released.
                if (bFirst == true)
                {
                    this.IT87Exit(targetAddressPort.AddressPort, targetAddressPort.DataPort);
                    bFirst = false;
                }

                // Close disposes the handle; ReleaseMutex is skipped when the wait timed out,
                // because this thread never owned the mutex.
                if (mutex != null)
                {
                    if (bOwned)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                    mutex = null;
                }
            }


            return retVal;
        }

        /// <summary>
        /// Secondary counterpart of the main reader for the 0x4E/0x4F pair, which also reads the
        /// H2RAM base and enable bit from LDN 0x0F and the BRAM bank bases from LDN 0x10. It
        /// decodes with AlternateConfiguration and caches the result in m_4eSuperIO. It is virtual,
        /// so a subclass can replace how every 0x4E lookup in this class obtains its configuration.
        /// </summary>
        protected virtual bool RetrieveConfigurationRegistrer4SecondaryEnvironmentController(SpecialAddressPort targetAddressPort, out IT8XXXConfiguration pNewConfigurationRegister)
        {
            bool retVal = false;
            UInt16 ldnAddress = 0x00;
            UInt16 baseAddress = 0x00;
            byte version = 0x00;
            UInt16 chipID = 0x0000;
            UInt32 h2RamBaseAddress = 0x00;
            UInt32 h2RamBaseAddressMSB = 0x00;
            bool fwBramMailboxEnable = false;
            bool bramEnable = false;

            bool bComplete = false;
            bool bFirst = false;
            Mutex mutex = null;
            // The mutex name is fixed here rather than taken from MutexName4MBPnPMode.
            // FindSubzeroIoPort uses the same name, so the two 0x4E probes exclude each other.
            string strMutexName = "MBPnPMode4EMutex";
            bool bInitialOwner = false;
            bool bOwned = false;

            bool bramActivate = false;
            UInt16 bramBank0BaseAddress = 0;
            UInt16 bramBank1BaseAddress = 0;

            pNewConfigurationRegister = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                if (this.m_4eSuperIO == null)
                {
                    mutex = new Mutex(bInitialOwner, strMutexName, out bComplete);
                    bOwned = (bInitialOwner && bComplete);
                    if (!((bInitialOwner) && (bComplete)))
                    {
                        try
                        {
                            bOwned = mutex.WaitOne(this.MutexTimeout4MBPnPMode);
                        }
                        catch (AbandonedMutexException)
                        {
                            bOwned = true;
                        }
                        if (!bOwned)
                        {
                            return retVal;
                        }
                    }

                    if (this.TestCode(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER, "Chip ID"))
                    {
                        this.IT87Enter(targetAddressPort.AddressPort);
                        bFirst = true;
                    }

                    chipID = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER);
                    // Secondary chips are decoded with AlternateConfiguration instead of
                    // MajorConfiguration; the exemption for 0x0000 and 0xFFFF is the same as on
                    // the main path.
                    if ((IT8XXXDecodeRange.AlternateConfiguration(chipID) == 0x0000) && (chipID != 0x0000) && (chipID != 0xFFFF))
                    {
                        return retVal;
                    }

                    // The 0x60 reads follow the Select of IT87_ENVIRONMENT_CONTROLLER_LDN. The
                    // helpers called later select LDN 0x0F and 0x10, so this block has to stay
                    // ahead of them.
                    this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_ENVIRONMENT_CONTROLLER_LDN);

                    ldnAddress = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);
                    System.Threading.Thread.Sleep(1); /* delay */
                    baseAddress = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);

                    version = (byte)(this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_CHIP_VERSION_REGISTER) & 0x0F);

                    if ((ldnAddress != baseAddress) || (ldnAddress < 0x100) || ((ldnAddress & 0xF007) != 0))
                    {
                        return retVal;
                    }

                    // The H2RAM base and enable bit are read twice, and both readings must match,
                    // the same stability test applied to the base address above; a mismatch caches
                    // nothing.
                    this.RetrieveH2RAMBaseAddress4SecondaryEnvironmentController(targetAddressPort,
                        chipID,
                        out h2RamBaseAddress,
                        out fwBramMailboxEnable);

                    this.RetrieveH2RAMBaseAddress4SecondaryEnvironmentController(targetAddressPort,
                        chipID,
                        out h2RamBaseAddressMSB,
                        out bramEnable);

                    if (h2RamBaseAddress != h2RamBaseAddressMSB)
                    {
                        return retVal;
                    }

                    if (fwBramMailboxEnable != bramEnable)
                    {
                        return retVal;
                    }

                    // Its bool result is not checked. When BRAM is inactive the outputs are false
                    // and 0, and those zeros are cached as the bank bases.
                    this.ReadBRAMBankBaseAddress(targetAddressPort, out bramActivate, out bramBank0BaseAddress, out bramBank1BaseAddress);

                    // Unlike the main path, no ECMMIO byte is stored, so Global.ECMMIO is not set
                    // by this method.
                    this.m_4eSuperIO = new IT8XXXConfiguration();
                    this.m_4eSuperIO.Global.ChipNumber = chipID;
                    this.m_4eSuperIO.Global.Version = version;
                    this.m_4eSuperIO.EnvironmentControler.BaseAddress = ldnAddress;

                    this.m_4eSuperIO.SMFI.Activate = fwBramMailboxEnable;
                    this.m_4eSuperIO.SMFI.H2RamBaseAddress = h2RamBaseAddress;

                    this.m_4eSuperIO.BRAM.Activate = bramActivate;
                    this.m_4eSuperIO.BRAM.Bank0BaseAddress = bramBank0BaseAddress;
                    this.m_4eSuperIO.BRAM.Bank1BaseAddress = bramBank1BaseAddress;
                }

                pNewConfigurationRegister = ((ICloneable)(this.m_4eSuperIO)).Clone() as IT8XXXConfiguration;

                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                if (bFirst == true)
                {
                    this.IT87Exit(targetAddressPort.AddressPort, targetAddressPort.DataPort);
                    bFirst = false;
                }

                if (mutex != null)
                {
                    if (bOwned)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                    mutex = null;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Reads the H2RAM base address and enable bit from LDN 0x0F. It is called only from
        /// RetrieveConfigurationRegistrer4SecondaryEnvironmentController, after that method holds
        /// the mutex and has entered configuration mode. For that reason it takes neither itself
        /// and lets exceptions reach that caller's catch.
        /// </summary>
        protected void RetrieveH2RAMBaseAddress4SecondaryEnvironmentController(SpecialAddressPort targetAddressPort, UInt16 sourceChipNumber, out UInt32 destinationH2RAMBaseAddress, out bool destinationSMFIEnable)
        {
            UInt32 h2RamBaseAddress = 0;
            UInt32 h2RamBaseAddressMSB = 0;
            byte smfiStatus = 0;

            destinationH2RAMBaseAddress = 0;
            destinationSMFIEnable = false;

            this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN);

            smfiStatus = this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_BRAM_ACTIVATE);
            // Only bit 0 of register 0x30 counts as enabled: 0x01 and 0x03 give true, and 0x02
            // gives false.
            destinationSMFIEnable = ((smfiStatus & 0x01) > 0);

            // The word at 0xF5 supplies the low 16 bits of the base address.
            h2RamBaseAddress = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, 0xF5);
            destinationH2RAMBaseAddress = h2RamBaseAddress;

            // Only chip IDs 0x8695 and 0x8883 read the extra byte at 0xFC; for other chips the
            // base stays within 16 bits.
            if ((sourceChipNumber == 0x8695) || (sourceChipNumber == 0x8883))
            {
                h2RamBaseAddressMSB = this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, 0xFC);
                if (h2RamBaseAddressMSB > 0)
                {
                    // The byte becomes bits 16 to 23: a word of 0x1234 with 0xFC reading 0x05
                    // gives 0x00051234. The shift is done on UInt32, so even 0xFF yields
                    // 0x00FF0000 without overflow.
                    destinationH2RAMBaseAddress |= h2RamBaseAddressMSB << 16;  //16 bits
                }
            }
        }


        /// <summary>
        /// Copies the 0x2E/0x2F entry and delegates, returning false with a null controller when
        /// the entry is missing.
        /// </summary>
        private bool FindMainEnvironmentController(out IT8XXXBase pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            this.RetrieveSpecialAddressPort(VAL_2E2F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            retVal = this.FindMainEnvironmentController(targetAddressPort, out pEnvironmentController);
            return retVal;
        }

        /// <summary>
        /// Maps the cached main-chip ID to a controller class through
        /// IT8XXXDecodeRange.MajorConfiguration and constructs it with the environment controller
        /// base and the version. Models not listed in the switch leave the controller null, so the
        /// result is false even when the configuration read succeeded.
        /// </summary>
        private bool FindMainEnvironmentController(SpecialAddressPort targetAddressPort, out IT8XXXBase pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;

            if (targetAddressPort == null)
            {
                return retVal;
            }

            if (targetAddressPort.AddressPort != 0x2E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4MainEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                // The decoded model is not kept in the configuration, so the ID is decoded again
                // here from the cached chip number.
                chipModel = IT8XXXDecodeRange.MajorConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                switch (chipModel)
                {
                    case ChipModels.IT8728F:
                        pEnvironmentController = new IT8728(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        break;
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E:
                        pEnvironmentController = new IT8620(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        break;
                    case ChipModels.IT8686E:
                        pEnvironmentController = new IT8686(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        break;
                    case ChipModels.IT8688E:
                        // IT8688E parts reporting version 0x02 are driven by the IT8689 class, and
                        // other versions get IT8688. Example: a version register of 0x12, masked
                        // to 0x02, selects IT8689.
                        if (configurationRegister.Global.Version == 0x02)
                            pEnvironmentController = new IT8689(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        else
                            pEnvironmentController = new IT8688(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version); //it8688
                        break;
                    case ChipModels.IT8689E:
                    case ChipModels.IT8696E:
                    case ChipModels.IT8698E:
                        pEnvironmentController = new IT8689(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        break;
                }

                retVal = (pEnvironmentController != null);
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Parameterless form that copies the 0x2E entry itself. IsMainControllerECHWMMMIOEnable
        /// instead copies the entry and calls the overload below directly.
        /// </summary>
        private bool CheckMainControllerECHWMMMIOEnable()
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;

            this.RetrieveSpecialAddressPort(VAL_2E2F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            retVal = this.CheckMainControllerECHWMMMIOEnable(targetAddressPort);
            return retVal;
        }

        /// <summary>
        /// True only for IT8688E, IT8689E, IT8696E and IT8698E chips whose cached ECMMIO byte has
        /// the Enable flag as decoded by IT868xECMMIORegisterValue. Other models, an unreadable
        /// configuration or any exception give false.
        /// </summary>
        private bool CheckMainControllerECHWMMMIOEnable(SpecialAddressPort targetAddressPort)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;

            if (targetAddressPort == null)
            {
                return retVal;
            }

            if (targetAddressPort.AddressPort != 0x2E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;

                if (this.RetrieveConfigurationRegistrer4MainEnvironmentController(targetAddressPort, out configurationRegister) == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.MajorConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                switch (chipModel)
                {
                    case ChipModels.IT8688E:
                    case ChipModels.IT8689E:
                    case ChipModels.IT8696E:
                    case ChipModels.IT8698E:
                        IT868xECMMIORegisterValue ecMMIORegisterValue = new IT868xECMMIORegisterValue(configurationRegister.Global.ECMMIO);
                        retVal = ecMMIORegisterValue.Enable;
                        break;
                    default:
                        retVal = false;
                        break;
                }
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Copies the 0x4E/0x4F entry and delegates; exceptions are swallowed here as well as in
        /// the public callers.
        /// </summary>
        private bool FindSecondaryEnvironmentController(out IT8XXXBase pEnvironmentController)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pEnvironmentController = null;

            try
            {
                    this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

                    if (targetAddressPort != null)
                    {
                        retVal = this.FindSecondaryEnvironmentController(targetAddressPort, out pEnvironmentController);
                    }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Turns the cached 0x4E configuration into an IT8790 controller for IT8790F, IT8791E and
        /// IT8795E; any other decoded model leaves the controller null. The caller passes a copy
        /// already checked for null, and this overload does not check again.
        /// </summary>
        private bool FindSecondaryEnvironmentController(SpecialAddressPort targetAddressPort, out IT8XXXBase pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                // retVal is set before the switch and cleared by the default case, so only the
                // listed models report success.
                retVal = true;
                switch (chipModel)
                {
                    case ChipModels.IT8790F:
                    case ChipModels.IT8791E:
                    case ChipModels.IT8795E:
                        pEnvironmentController = new IT8790(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.Global.Version);
                        break;
                    default:
                        retVal = false;
                        break;
                }
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Copies the 0x4E entry and delegates to the overload that builds the GPIO register
        /// object.
        /// </summary>
        private bool FindSecondaryGpioConfigurationRegister(out IT879xGpioConfigurationRegister pGpioConfigurationRegister)
        {
            bool retVal = false;
            SpecialAddressPort targetAddressPort = null;
            pGpioConfigurationRegister = null;

            this.RetrieveSpecialAddressPort(VAL_4E4F_INDEX, out targetAddressPort);

            if (targetAddressPort == null)
            {
                return retVal;
            }

            retVal = this.FindSecondaryGpioConfigurationRegister(targetAddressPort, out pGpioConfigurationRegister);
            return retVal;
        }

        private bool FindSecondaryGpioConfigurationRegister(SpecialAddressPort targetAddressPort, out IT879xGpioConfigurationRegister pGpioConfigurationRegister)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            pGpioConfigurationRegister = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                retVal = true;
                switch (chipModel)
                {
                    case ChipModels.IT8790F:
                    case ChipModels.IT8791E:
                    case ChipModels.IT8795E:
                        // The register object receives the configuration port pair, not a base
                        // address from the cached configuration.
                        pGpioConfigurationRegister = new IT879xGpioConfigurationRegister(chipModel, targetAddressPort.AddressPort, targetAddressPort.DataPort);
                        break;
                    default:
                        retVal = false;
                        break;
                }
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// The FindIT8790H2RAM overloads share one shape: check the port pair, take the cached 0x4E
        /// configuration, reject an undecodable chip ID, then construct the requested H2RAM class.
        /// None of them restricts the model the way FindSecondaryEnvironmentController does, and
        /// the object is built from the cached H2RAM base whatever SMFI.Activate holds. This
        /// overload builds the single-curve ITH2RamSmartFan.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFan pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pEnvironmentController = new ITH2RamSmartFan(chipModel, configurationRegister.EnvironmentControler.BaseAddress,
                    configurationRegister.SMFI.H2RamBaseAddress,
                    configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Builds the base ITH2RamSmartFanMultiCurve. It is reached from the unversioned
        /// multi-curve Find, so the firmware version is not consulted here.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pEnvironmentController = new ITH2RamSmartFanMultiCurve(chipModel, configurationRegister.EnvironmentControler.BaseAddress,
                                            configurationRegister.SMFI.H2RamBaseAddress,
                                            configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Builds ITH2RamSmartFanMultiCurveV0002 with the same arguments as the base multi-curve
        /// class.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFanMultiCurveV0002 pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }


                pEnvironmentController = new ITH2RamSmartFanMultiCurveV0002(chipModel, configurationRegister.EnvironmentControler.BaseAddress,
                                            configurationRegister.SMFI.H2RamBaseAddress,
                                            configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds ITH2RamSmartFanMultiCurveV0004 from the environment controller base, the H2RAM
        /// base and the version.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFanMultiCurveV0004 pEnvironmentController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }


                pEnvironmentController = new ITH2RamSmartFanMultiCurveV0004(chipModel, configurationRegister.EnvironmentControler.BaseAddress,
                                            configurationRegister.SMFI.H2RamBaseAddress,
                                            configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Builds ITH2RamColorControl. Only AddressPort is checked here, not DataPort, and the
        /// environment controller base is not passed.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamColorControl pColorController)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pColorController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pColorController = new ITH2RamColorControl(chipModel, configurationRegister.SMFI.H2RamBaseAddress, configurationRegister.Global.Version);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds ITH2RamPMBus from the H2RAM base and the version; as with the colour controller,
        /// only AddressPort is checked.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamPMBus pPMBusManager)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pPMBusManager = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pPMBusManager = new ITH2RamPMBus(chipModel, configurationRegister.SMFI.H2RamBaseAddress, configurationRegister.Global.Version);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds ITH2RamHighAmperageFanHeader from the environment controller base, the H2RAM base
        /// and the version.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamHighAmperageFanHeader pITH2RamHighAmpFanHeaderManager)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pITH2RamHighAmpFanHeaderManager = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pITH2RamHighAmpFanHeaderManager = new ITH2RamHighAmperageFanHeader(chipModel, configurationRegister.EnvironmentControler.BaseAddress, configurationRegister.SMFI.H2RamBaseAddress, configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds ITH2RamUSBDACUP from the same three cached values as the fan classes.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamUSBDACUP pITH2RamUSBDACManager)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pITH2RamUSBDACManager = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pITH2RamUSBDACManager = new ITH2RamUSBDACUP(chipModel,
                    configurationRegister.EnvironmentControler.BaseAddress,
                    configurationRegister.SMFI.H2RamBaseAddress,
                    configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Builds ITH2RamSmartFanMultiCurveFanStop from the environment controller base, the H2RAM
        /// base and the version.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFanMultiCurveFanStop pITH2RamSmartFanMultiCurveFanStopManager)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pITH2RamSmartFanMultiCurveFanStopManager = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pITH2RamSmartFanMultiCurveFanStopManager = new ITH2RamSmartFanMultiCurveFanStop(chipModel,
                    configurationRegister.EnvironmentControler.BaseAddress,
                    configurationRegister.SMFI.H2RamBaseAddress,
                    configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Serves GetSmartFanVersion. The out type is the multi-curve base class, and the object
        /// built is ITH2RamSmartFanMultiCurveVersion, whose MainVersion and SubVersion the caller
        /// reads.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFanMultiCurveBase pITH2RamSmartFanMultiCurveVersion)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration configurationRegister = null;
            pITH2RamSmartFanMultiCurveVersion = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pITH2RamSmartFanMultiCurveVersion = new ITH2RamSmartFanMultiCurveVersion(chipModel, configurationRegister.EnvironmentControler.BaseAddress,
                    configurationRegister.SMFI.H2RamBaseAddress,
                    configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Builds ITH2RamVoltageInput; like the colour and PMBus lookups, it checks only
        /// AddressPort before reading the cached configuration.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamVoltageInput pITH2RamVoltageInput)
        {
            bool retVal = false;
            ChipModels chipModel = ChipModels.Unknown;
            string strFWBramMailBoxSpecificationType = string.Empty;
            pITH2RamVoltageInput = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            try
            {
                IT8XXXConfiguration configurationRegister = null;
                retVal = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out configurationRegister);
                if (retVal == false)
                {
                    return retVal;
                }

                if (configurationRegister == null)
                {
                    return retVal;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(configurationRegister.Global.ChipNumber);
                if ((chipModel == 0x0000) && (configurationRegister.Global.ChipNumber != 0x0000) && (configurationRegister.Global.ChipNumber != 0xFFFF))
                {
                    return retVal;
                }

                pITH2RamVoltageInput = new ITH2RamVoltageInput(chipModel,
                    configurationRegister.EnvironmentControler.BaseAddress,
                    configurationRegister.SMFI.H2RamBaseAddress,
                    configurationRegister.Global.Version);

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Reads the BRAM bank 0 base from LDN 0x10 of the 0x4E chip and turns it into an index
        /// port plus a data port one above it. It does not use m_4eSuperIO: every call waits on the
        /// MBPnPMode4EMutex mutex, enters configuration mode when TestCode allows, reads the chip
        /// ID and BRAM registers, and leaves again in finally. A true result only means the probe
        /// ran, so callers must check pBramActivate and the port values.
        /// </summary>
        private bool FindSubzeroIoPort(ushort registerPort, ushort valuePort, out ChipModels pChipset, out bool pBramActivate, out UInt16 pIndexPort, out UInt16 pDataPort)
        {
            bool retVal = false;
            UInt16 chipID = 0;
            ChipModels chipModel = ChipModels.Unknown;
            byte bramActive = 0;
            UInt16 ldnIndexPort = 0;

            bool bComplete = false;
            bool bFirst = false;
            Mutex mutex = null;
            string strMutexName = "MBPnPMode4EMutex";
            bool bInitialOwner = false;
            bool bOwned = false;

            pChipset = ChipModels.Unknown;
            pBramActivate = false;
            pIndexPort = 0;
            pDataPort = 0;

            if (registerPort != 0x4E)
            {
                return retVal;
            }

            if (valuePort != 0x4F)
            {
                return retVal;
            }

            try
            {
                // Same mutex pattern as the configuration readers: the mutex is not initially
                // owned, so WaitOne always runs, and an abandoned mutex counts as acquired.
                mutex = new Mutex(bInitialOwner, strMutexName, out bComplete);
                bOwned = (bInitialOwner && bComplete);
                if (!((bInitialOwner) && (bComplete)))
                {
                    try
                    {
                        bOwned = mutex.WaitOne(this.MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwned = true;
                    }
                    if (!bOwned)
                    {
                        return retVal;
                    }
                }

                if (this.TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    this.IT87Enter(registerPort);
                    bFirst = true;
                }

                chipID = this.ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);
                // Chip IDs that decode to 0 are rejected unless they are 0x0000 or 0xFFFF, in
                // which case the decoded model is reported as it stands.
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(chipID);
                if ((chipModel == 0x0000) && (chipID != 0x0000) && (chipID != 0xFFFF))
                {
                    return retVal;
                }
                // The model is reported even when the BRAM checks below end the probe early.
                pChipset = chipModel;

                this.Select(registerPort, valuePort, IT87_BRAM_CONFIGURATION_REGISTER_LDN); //0x10

                bramActive = this.ReadByte(registerPort, valuePort, IT87_BRAM_ACTIVATE);
                // An inactive BRAM is a successful probe, with pBramActivate false and both ports
                // 0.
                if (bramActive == 0)
                {
                    retVal = true;
                    return retVal;
                }

                // Requires the byte to be exactly 0x01, unlike ReadBRAMBankBaseAddress, which
                // tests only bit 0. A reading of 0x03 gives false here but true there, and the
                // ports are still read below.
                pBramActivate = (bramActive == 0x01);

                // The bank 0 base word at 0x60 serves as the index port.
                ldnIndexPort = this.ReadWord(registerPort, valuePort, IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER);
                // A zero base clears every output except the chip model and still returns true.
                if (ldnIndexPort == 0)
                {
                    retVal = true;
                    pBramActivate = false;
                    pIndexPort = 0;
                    pDataPort = 0;

                    return retVal;
                }

                pIndexPort = ldnIndexPort;
                // The pre-increment makes the data port the index port plus one: a base of 0x0A00
                // gives index 0x0A00 and data 0x0A01. A base of 0xFFFF wraps the data port to 0 in
                // the default unchecked context, and Find(out IT879XSubzero) rejects that.
                pDataPort = ++ldnIndexPort;
                retVal = true;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                if (bFirst == true)
                {
                    this.IT87Exit(registerPort, valuePort);
                    bFirst = false;
                }

                if (mutex != null)
                {
                    if (bOwned)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                    mutex = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads the BRAM activate byte and both bank base words from LDN 0x10. It takes no mutex
        /// and does not enter configuration mode, so it depends on being called from the secondary
        /// configuration reader, which has already done both.
        /// </summary>
        private bool ReadBRAMBankBaseAddress(SpecialAddressPort targetAddressPort, out bool pBramActivate, out UInt16 pBRamBank0BaseAddress, out UInt16 pBRamBank1BaseAddress)
        {
            bool retVal = false;
            byte bramActive = 0;
            UInt16 bramBaseAddress = 0;

            pBramActivate = false;
            pBRamBank0BaseAddress = 0;
            pBRamBank1BaseAddress = 0;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return retVal;
            }

            if (targetAddressPort.DataPort != 0x4F)
            {
                return retVal;
            }

            try
            {
                this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_BRAM_CONFIGURATION_REGISTER_LDN); //0x10

                bramActive = this.ReadByte(targetAddressPort.AddressPort,
                    targetAddressPort.DataPort,
                    IT87_BRAM_ACTIVATE);

                // A zero activate byte returns true with every output false or 0, and those zeros
                // end up cached in m_4eSuperIO.
                if (bramActive == 0)
                {
                    retVal = true;
                    return retVal;
                }

                // Only bit 0 decides activation; with 0x02 the bases are still read, but
                // pBramActivate stays false.
                pBramActivate = ((bramActive & 0x01) == 0x01);

                // Bank 0's base comes from the word at 0x60, and bank 1's from the word at 0x62.
                bramBaseAddress = this.ReadWord(targetAddressPort.AddressPort,
                    targetAddressPort.DataPort,
                    IT87_BRAM_BANK0_BASE_ADDRESS_MSB_REGISTER);

                pBRamBank0BaseAddress = bramBaseAddress;


                bramBaseAddress = 0;
                bramBaseAddress = this.ReadWord(targetAddressPort.AddressPort,
                    targetAddressPort.DataPort,
                    IT87_BRAM_BANK1_BASE_ADDRESS_MSB_REGISTER);

                pBRamBank1BaseAddress = bramBaseAddress;

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
    }
}
