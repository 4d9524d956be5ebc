/*
 * Probes the two Super I/O configuration port pairs, 0x2E/0x2F for the main chip and 0x4E/0x4F for
 * the secondary one, and builds a controller object from what it reads. It reads the chip ID, the
 * version and the environment-controller base address. Each public Find, IsExist or
 * IsSecondaryExist call takes m_findLock and picks a private Find method. That method asks a
 * Retrieve method for a configuration snapshot and maps the decoded chip model to a controller
 * type. The Retrieve methods hold a named cross-process mutex and enter configuration mode when
 * TestCode asks for it; their finally blocks exit and release whatever was entered and acquired. A
 * snapshot that passes every check is cached per port pair, while the BRAM probe in
 * FindSubzeroIoPort reads the ports on every call.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Lighting;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber;


    /// <summary>
    /// Each probe runs a Select and then reads on the same port pair. Reads go to the logical
    /// device chosen by the most recent Select, so the order of steps inside each probe matters.
    /// </summary>
    public class IT87XXFinder : SuperIO
    {
        /// <summary>
        /// Read as a 16-bit word with ReadWord. The raw value is decoded through IT8XXXDecodeRange,
        /// with MajorConfiguration for 0x2E and AlternateConfiguration for 0x4E.
        /// </summary>
        protected const byte CHIP_ID_REGISTER = 0x20;

        protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;
        /// <summary>
        /// Selected before BASE_ADDRESS_REGISTER is read, so the word read at 0x60 is the
        /// environment controller's base address.
        /// </summary>
        protected const byte IT87_ENVIRONMENT_CONTROLLER_LDN = 0x04;
        protected const byte BASE_ADDRESS_REGISTER = 0x60;

        /// <summary>
        /// Register 0x2C of this device holds bit 3, which EnableFSPI4Secondary sets or clears.
        /// </summary>
        protected const byte IT87_GPIO_LDN = 0x07;
        protected const byte EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER = 0x2C;

        /// <summary>
        /// Register 0xF6 of this device is read to get the H2RAM base that is stored in the 0x4E
        /// snapshot.
        /// </summary>
        protected const byte IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN = 0x0F;
        /// <summary>
        /// Used only by FindSubzeroIoPort. A value of 0x01 at 0x30 marks BRAM as active, and the
        /// word read at 0x60 gives the index port; the data port is one above it.
        /// </summary>
        protected const byte IT87_BRAM_CONFIGURATION_REGISTER_LDN = 0x10;
        protected const byte IT87_BRAM_ACTIVATE = 0x30;
        protected const byte IT87_BRAM_BASE_ADDRESS_MSB_REGISTER = 0x60;
        protected const byte IT87_BRAM_BASE_ADDRESS_LSB_REGISTER = 0x61;

        /// <summary>
        /// Serializes the public Find, IsExist and IsSecondaryExist calls of one instance, so the
        /// two caches below are filled by one thread at a time.
        /// </summary>
        private object m_findLock;
        /// <summary>
        /// Cached snapshot for 0x2E/0x2F. It is set only after every check in
        /// RetrieveConfigurationRegistrer4MainEnvironmentController passes; while it is null, each
        /// probe reads the hardware again.
        /// </summary>
        private IT8XXXConfiguration m_2eSuperIO;
        /// <summary>
        /// Cached snapshot for 0x4E/0x4F, including the H2RAM base. It is shared by the secondary
        /// controller and all three H2RAM Find paths, so whichever of them runs first fills it.
        /// </summary>
        private IT8XXXConfiguration m_4eSuperIO;

        /// <summary>
        /// Index 0 is the 0x2E/0x2F pair and index 1 is the 0x4E/0x4F pair. The methods below pick
        /// pairs by these positions, so the insertion order in the constructor must stay as it is.
        /// </summary>
        private List<SpecialAddressPort> m_specialAddressPorts;

        /// <summary>
        /// Name of the mutex taken by the 0x2E probe. The 0x4E probes use the hard-coded name
        /// MBPnPMode4EMutex instead, so the two pairs are guarded by separate mutexes.
        /// </summary>
        public string MutexName4MBPnPMode { get; protected set; }
        public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }

        /// <summary>
        /// Builds the port table and the lock and leaves both caches null, so the first probe of
        /// each pair on a new instance reads the hardware.
        /// </summary>
        public IT87XXFinder()
        {
            this.MutexName4MBPnPMode = "MBPnPModeMutex";
            // This is how long each probe waits for the named cross-process mutex. A probe that
            // times out returns without touching the ports.
            this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);

            // Setup Environment Controller 
            if (m_specialAddressPorts == null)
            {
                m_specialAddressPorts = new List<SpecialAddressPort>();
            }

            if (m_specialAddressPorts.Count > 0)
            {
                m_specialAddressPorts.Clear();
            }
            // This entry becomes index 0, the main pair; the next one becomes index 1.
            m_specialAddressPorts.Add(new SpecialAddressPort() { AddressPort = Convert.ToUInt16(0x2E), DataPort = Convert.ToUInt16(0x2F) });
            m_specialAddressPorts.Add(new SpecialAddressPort() { AddressPort = Convert.ToUInt16(0x4E), DataPort = Convert.ToUInt16(0x4F) });

        
            if (m_findLock == null)
            {
                m_findLock = new object();
            }

            m_2eSuperIO = null;
            m_4eSuperIO = null;
        }

        /// <summary>
        /// Find IT87XX chip. 
        /// </summary>
        /// <param name="bMainController">True: Find main chip; False: Find secondary chip</param>
        /// <param name="pEnvironmentController"></param>
        /// <returns></returns>
        public bool Find(bool bMainController, out IT87XXBase pEnvironmentController)
        {
            // The private Find methods catch their own exceptions, and this catch clears the out
            // value if anything else throws. Since ret is computed from the out value, false
            // always comes with null.
            bool ret = false;

            pEnvironmentController = null;

            // Both branches may fill a cache field, so they run under the instance lock.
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

                    ret = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the 0x4E/0x4F snapshot, from the cache when present. FindIT8790H2RAM builds an
        /// ITH2RamSmartFan for every ID that passes the chip-ID check, not only for the IT879x
        /// models accepted by FindSecondaryEnvironmentController.
        /// </summary>
        public bool Find(out ITH2RamSmartFan pEnvironmentController)
        {
            bool ret = false;

            pEnvironmentController = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(this.m_specialAddressPorts[1], out pEnvironmentController);

                    ret = (pEnvironmentController != null);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Unlike the other overloads, this one takes no m_findLock and returns no flag; null means
        /// no usable BRAM ports. FindSubzeroIoPort uses no cache and holds MBPnPMode4EMutex while
        /// it reads.
        /// </summary>
        public void Find(out IT879XSubzero pSubzeroTemperature)
        {
            ChipModels pChipModel = ChipModels.Unknown;
            bool pBramActivated = false;
            ushort pIndexPort = 0;
            ushort pDataPort = 0;

            try
            {
                pSubzeroTemperature = null;

                FindSubzeroIoPort(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort,
                    out pChipModel, out pBramActivated, out pIndexPort, out pDataPort);

                // Only an activate value of exactly 0x01 sets pBramActivated. The return value of
                // FindSubzeroIoPort is ignored; a failed probe leaves this flag false and both
                // ports 0, so failure also ends in null.
                if (pBramActivated == false)
                {
                    return;
                }

                // A zero base word makes FindSubzeroIoPort clear both ports. These two checks also
                // cover a probe that stopped before reading the base.
                if (pIndexPort == 0)
                {
                    return;
                }
                if (pDataPort == 0)
                {
                    return;
                }

                pSubzeroTemperature = new IT879XSubzero(pChipModel, pIndexPort, pDataPort);
            }
            catch
            {
                pSubzeroTemperature = null;
            }
        }

        /// <summary>
        /// Same snapshot path as the fan overload. The color object gets only the H2RAM base and
        /// the version, not the environment-controller base.
        /// </summary>
        public bool Find(out ITH2RamColorControl pColorController)
        {
            bool ret = false;

            pColorController = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(this.m_specialAddressPorts[1], out pColorController);
                  
                    ret = (pColorController != null);
                }
                catch
                {
                    pColorController = null;
                }
            }

            return ret;
        }
        /// <summary>
        /// h2ramSpaceBaseOffset is passed unchanged to ITH2RamPMBus together with the H2RAM base
        /// and version from the 0x4E snapshot.
        /// </summary>
        public bool Find(Int32 h2ramSpaceBaseOffset, out ITH2RamPMBus pPMBusManager)
        {
            bool ret = false;

            pPMBusManager = null;

            lock (m_findLock)
            {
                try
                {
                    FindIT8790H2RAM(this.m_specialAddressPorts[1], h2ramSpaceBaseOffset, out pPMBusManager);

                    ret = (pPMBusManager != null);
                }
                catch
                {
                    pPMBusManager = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the main probe and drops the created object. Once the 0x2E snapshot is cached,
        /// later calls rebuild the object from the cached copy without reading the configuration
        /// ports again.
        /// </summary>
        public bool IsExist()
        {
            bool ret = false;
            IT87XXBase pIT87XX = null;

            lock (m_findLock)
            {
                try
                {
                    FindMainEnvironmentController(out pIT87XX);
            
                    ret = (pIT87XX != null);
                    pIT87XX = null;
                }
                catch
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same as IsExist but for the 0x4E/0x4F pair. It is true only for the three IT879x models
        /// mapped in FindSecondaryEnvironmentController.
        /// </summary>
        public bool IsSecondaryExist()
        {
            bool ret = false;
            IT87XXBase pIT87XX = null;

            lock (m_findLock)
            {
                try
                {
                    FindSecondaryEnvironmentController(out pIT87XX);
                    ret = (pIT87XX != null);
                    pIT87XX = null;
                }
                catch
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call compiled against this method is
        /// rejected by the compiler.
        /// </summary>
        [Obsolete("do not use this API", true)]
        public void EnableFSPI4Secondary(bool bEnableFSPI, bool bFindSecondaryEnvironmentController)
        {
            byte value = 0;
            ushort regPort = 0x4E;
            ushort valPort = 0x4F;

            if (bFindSecondaryEnvironmentController)
            {
                if (!IsSecondaryExist())
                {
                    return;
                }
            }

            this.Select(regPort, valPort, IT87_GPIO_LDN);
            value = this.ReadByte(regPort, valPort, EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER);
            Thread.Sleep(1);

            // Bit 3 is set when enabling and cleared when disabling; if it already has the wanted
            // value, the method returns without writing. Example: 0x01 with enable gives 0x09, and
            // 0x09 with disable gives 0x01.
            if (bEnableFSPI)
            {
                // 0x2C: bit3(multi-FSPI) = 0
                if (((value >> 3) & 0x01) == 0x01)
                {
                    return;
                }
                value |= Convert.ToByte(0x01 << 3);
            }
            else
            {
                // 0x2C: bit3(multi-FSPI) = 1
                if (((value >> 3) & 0x01) == 0x00)
                {
                    return;
                }
                value = Convert.ToByte(value & ~(0x01 << 3));
            }

            this.Select(regPort, valPort, IT87_GPIO_LDN);
            this.WriteByte(regPort, valPort, EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER, value);
        }

        /// <summary>
        /// A missing controller and any exception are swallowed, so the caller gets no sign of
        /// whether Enable ran.
        /// </summary>
        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            ITH2RamSmartFan pEnvironmentController = null;

            try
            {
                this.Find(out pEnvironmentController);
                if (pEnvironmentController == null)
                {
                    return;
                }

                pEnvironmentController.Enable(bEnable);
            }
            catch
            {
                //skip
            }
        }

        /// <summary>
        /// Exposes FindSubzeroIoPort on the 0x4E/0x4F pair and drops its boolean result. A rejected
        /// ID, a mutex timeout and inactive BRAM all come back as BRAM false with zero ports;
        /// pChipset stays Unknown when the probe stopped before the ID was accepted.
        /// </summary>
        public void ReadSubzeroIoPort(out ChipModels pChipset, out bool pBramActivate,
            out ushort pIndexPort, out ushort pDataPort)
        {
            try
            {
                FindSubzeroIoPort(m_specialAddressPorts[1].AddressPort, m_specialAddressPorts[1].DataPort,
                    out pChipset, out pBramActivate, out pIndexPort, out pDataPort);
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
        /// Always probes index 0 of the port table, the 0x2E/0x2F pair.
        /// </summary>
        private bool FindMainEnvironmentController(out IT87XXBase pEnvironmentController)
        {
            bool ret = false;

            pEnvironmentController = null;

            try
            {
                ret = FindMainEnvironmentController(
                    m_specialAddressPorts[0].AddressPort,
                    m_specialAddressPorts[0].DataPort,
                    out pEnvironmentController);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        private bool FindMainEnvironmentController(
            ushort registerPort, ushort valuePort,
            out IT87XXBase pEnvironmentController)
        {
            bool ret = false;
            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration superIOConfiguration = null;


            pEnvironmentController = null;

            // Only 0x2E is accepted here; any other port returns false without I/O. The Retrieve
            // method also requires data port 0x2F.
            if (registerPort != 0x2E)
            {
                return ret;
            }

            try
            {
                ret = RetrieveConfigurationRegistrer4MainEnvironmentController(
                        registerPort, valuePort,
                        out superIOConfiguration);
                if (ret == false)
                {
                    return ret;
                }
                else if (superIOConfiguration == null)
                {
                    return ret;
                }

                // MajorConfiguration decodes main-chip IDs; the 0x4E paths use
                // AlternateConfiguration instead.
                chipModel = IT8XXXDecodeRange.MajorConfiguration(superIOConfiguration.Global.ChipNumber);
           
                // An ID that decodes to the zero model is rejected unless the raw ID is 0x0000 or
                // 0xFFFF. Those two values already passed the same test in the Retrieve method and
                // go on to the model branches below.
                if ((chipModel == 0) && (superIOConfiguration.Global.ChipNumber != 0 && superIOConfiguration.Global.ChipNumber != 0xFFFF))
                {
                    return ret;
                }

                // Only IT8620E, IT8628E and IT8728F produce a controller. Any other model leaves
                // pEnvironmentController null, so the method returns false.
                if (chipModel == ChipModels.IT8620E || chipModel == ChipModels.IT8628E)
                {
                    pEnvironmentController = new IT8620(chipModel,
                          superIOConfiguration.EnvironmentControler.BaseAddress,
                          superIOConfiguration.Global.Version);
                }
                else if( chipModel == ChipModels.IT8728F)
                {
                    pEnvironmentController = new IT8728(chipModel,
                          superIOConfiguration.EnvironmentControler.BaseAddress,
                          superIOConfiguration.Global.Version);
                }

               

                ret = (pEnvironmentController != null);
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the result of Clone on the cached 0x2E snapshot and reads the ports only when
        /// the cache is empty. Once the snapshot is cached, no mutex is taken and no port is read.
        /// </summary>
        private bool RetrieveConfigurationRegistrer4MainEnvironmentController(
            ushort registerPort, ushort valuePort,
            out IT8XXXConfiguration pNewConfigurationRegister)
        {
            bool ret = false;
            ushort readINDEX1 = 0;
            ushort readINDEX2 = 0;
            byte readVALUE2 = 0;
            ushort readINDEX3 = 0;
            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;

            pNewConfigurationRegister = null;

            // Both ports must equal the 0x2E/0x2F pair exactly.
            if (registerPort != 0x2E)
            {
                return ret;
            }
            if (valuePort != 0x2F)
            {
                return ret;
            }

            try
            {
                if (m_2eSuperIO == null)
                {
                    // initiallyOwned is false, so the condition below always holds and every
                    // uncached probe waits on the mutex, whether this call created it or opened an
                    // existing one.
                    mbpnpModeMutex = new Mutex(mbpnpEntry, MutexName4MBPnPMode, out mbpnpModeMutexCreatedNew);
                    if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                    {
                        // AbandonedMutexException means a previous owner exited without releasing;
                        // the wait still acquires the mutex, so the probe counts it as entry.
                        try { mbpnpEntry = mbpnpModeMutex.WaitOne(MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpEntry = true; }
                    }
                    // On timeout the method returns false and the cache stays null, so a later
                    // call tries again.
                    if (!mbpnpEntry)
                    {
                        return ret;
                    }

                    //ChipID
                    //IT87Enter(registerPort) if necessary
                    if (this.TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID"))
                    {
                        // ite87Enter records that configuration mode was entered here, so finally
                        // calls IT87Exit only in that case. When TestCode returns false, the probe
                        // neither enters nor exits.
                        this.IT87Enter(registerPort);
                        ite87Enter = true;
                    }

                    // The chip ID is read before any logical device is selected.
                    readINDEX3 = this.ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);

                    // An ID that decodes to the zero model is rejected unless it is 0x0000 or
                    // 0xFFFF; those two values continue and can be cached.
                    if (IT8XXXDecodeRange.MajorConfiguration(readINDEX3) == 0)
                    {
                        if ((readINDEX3 != 0) && (readINDEX3 != 0xFFFF))
                        {
                            return ret;
                        }
                    }

                    // The environment-controller device is selected here so that the base address
                    // reads that follow go to its register 0x60.
                    this.Select(registerPort, valuePort, IT87_ENVIRONMENT_CONTROLLER_LDN);

                    // The base address is read twice, 1 ms apart. A mismatch returns false without
                    // caching.
                    readINDEX1 = this.ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    Thread.Sleep(1);
                    readINDEX2 = this.ReadWord(registerPort, valuePort, BASE_ADDRESS_REGISTER);
                    // Only the low four bits of register 0x22 are kept as the version; for example
                    // 0x35 gives 0x05.
                    readVALUE2 = Convert.ToByte(this.ReadByte(registerPort, valuePort, IT87_CHIP_VERSION_REGISTER) & 0x0F);

                    if (readINDEX1 != readINDEX2)
                    {
                        return ret;
                    }

                    // The address must be at least 0x100 and have bits 0 to 2 and 12 to 15 clear,
                    // so it is a multiple of 8 below 0x1000. Example: 0x0A40 passes, 0x0A44 fails
                    // on bit 2, 0x1290 fails on bit 12 and 0x00F8 fails the lower limit.
                    if ((readINDEX1 < 0x100) || ((readINDEX1 & 0xF007) != 0x00))
                    {
                        return ret;
                    }

                    // The cache is filled only after every check passes; any early return leaves
                    // it null.
                    m_2eSuperIO = new IT8XXXConfiguration();
                    m_2eSuperIO.Global.ChipNumber = readINDEX3;
                    m_2eSuperIO.Global.Version = readVALUE2;
                    m_2eSuperIO.EnvironmentControler.BaseAddress = readINDEX1;
                }

                pNewConfigurationRegister = (IT8XXXConfiguration)m_2eSuperIO.Clone();

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                // Configuration mode is exited before the mutex is released, so the next holder of
                // the mutex does not find the chip still in configuration mode from this probe.
                if (ite87Enter)
                {
                    this.IT87Exit(registerPort, valuePort);
                    ite87Enter = false;
                }
                // ReleaseMutex runs only when the mutex was acquired. The handle is always closed.
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpEntry)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }
            }

            return ret;
        }

        private bool FindSecondaryEnvironmentController(out IT87XXBase pEnvironmentController)
        {
            bool ret = false;

            pEnvironmentController = null;
            try
            {
                // Always probes index 1 of the port table, the 0x4E/0x4F pair.
                ret = FindSecondaryEnvironmentController(
                    m_specialAddressPorts[1],
                    out pEnvironmentController);

            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        private bool FindSecondaryEnvironmentController(SpecialAddressPort targetAddressPort, out IT87XXBase pEnvironmentController)

        {
            bool ret = false;
            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration superIOConfiguration = null;

            pEnvironmentController = null;

            // Only the address port is checked here; the Retrieve method also requires data port
            // 0x4F.
            if (targetAddressPort.AddressPort != 0x4E)
            {
                return ret;
            }

            try
            {
                ret = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(
                        targetAddressPort,
                        out superIOConfiguration);
                if (ret == false)
                {
                    return ret;
                }
                else if (superIOConfiguration == null)
                {
                    return ret;
                }

                // Secondary IDs are decoded with AlternateConfiguration, not MajorConfiguration.
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(superIOConfiguration.Global.ChipNumber);
           
                if ((chipModel == 0) && (superIOConfiguration.Global.ChipNumber != 0 && superIOConfiguration.Global.ChipNumber != 0xFFFF))
                {
                    return ret;
                }

                // ret is set to true before the switch and reset in the default case, so only
                // IT8795E, IT8791E and IT8790F yield true with an IT8790 object.
                ret = true;
                switch (chipModel)
                {
                    case ChipModels.IT8795E:
                    case ChipModels.IT8791E:
                    case ChipModels.IT8790F:
                        pEnvironmentController = new IT8790(chipModel,
                            superIOConfiguration.EnvironmentControler.BaseAddress,
                            superIOConfiguration.Global.Version);
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Follows the same steps as the main Retrieve method, on 0x4E/0x4F under MBPnPMode4EMutex,
        /// and adds the H2RAM base from LDN 0x0F register 0xF6. All values go into m_4eSuperIO only
        /// when every check passes, and later calls return a Clone of it without port I/O.
        /// </summary>
        private bool RetrieveConfigurationRegistrer4SecondaryEnvironmentController(
            SpecialAddressPort targetAddressPort,
            out IT8XXXConfiguration pNewConfigurationRegister)
        {
            bool ret = false;
            ushort readINDEX1 = 0;
            ushort readINDEX2 = 0;
            byte readVALUE2 = 0;
            ushort readINDEX3 = 0;

            ushort readW5 = 0;
            ushort readW6 = 0;

            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;
            string mbpnpModeMutexName = "MBPnPMode4EMutex";
            pNewConfigurationRegister = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return ret;
            }
            if (targetAddressPort.DataPort != 0x4F)
            {
                return ret;
            }

            Stopwatch st4RetrieveConfigurationRegistrer = Stopwatch.StartNew();
            try
            {
                if (m_4eSuperIO == null)
                {
                    mbpnpModeMutex = new Mutex(mbpnpEntry, mbpnpModeMutexName, out mbpnpModeMutexCreatedNew);
                    if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                    {
                        try { mbpnpEntry = mbpnpModeMutex.WaitOne(this.MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpEntry = true; }
                    }
                    if (!mbpnpEntry)
                    {
                        return ret;
                    }

                    //ChipID
                    //IT87Enter(registerPort) if necessary
                    if (this.TestCode(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER, "Chip ID"))
                    {
                        this.IT87Enter(targetAddressPort.AddressPort);
                        ite87Enter = true;
                    }

                    readINDEX3 = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, CHIP_ID_REGISTER);

                    // The ID rule matches the main probe but uses AlternateConfiguration: a zero
                    // model is rejected unless the raw ID is 0x0000 or 0xFFFF.
                    if (IT8XXXDecodeRange.AlternateConfiguration(readINDEX3) == 0)
                    {
                        if ((readINDEX3 != 0) && (readINDEX3 != 0xFFFF))
                        {
                            return ret;
                        }
                    }

                    this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_ENVIRONMENT_CONTROLLER_LDN);

                    readINDEX1 = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);
                    Thread.Sleep(1);
                    readINDEX2 = this.ReadWord(targetAddressPort.AddressPort, targetAddressPort.DataPort, BASE_ADDRESS_REGISTER);
                    readVALUE2 = Convert.ToByte(this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_CHIP_VERSION_REGISTER) & 0x0F);

                    if (readINDEX1 != readINDEX2)
                    {
                        return ret;
                    }

                    // Same alignment and range rule as the main probe: at least 0x100, a multiple
                    // of 8 and below 0x1000.
                    if ((readINDEX1 < 0x100) || ((readINDEX1 & 0xF007) != 0x00))
                    {
                        return ret;
                    }

                    //Select Share memory flash interface configuration register
                    this.Select(targetAddressPort.AddressPort, targetAddressPort.DataPort, IT87_SHARE_MEMORY_FLASH_INTERFACE_CONFIGURATION_REGISTER_LDN);

                    //Read Share memory flash interface configuration register (0xF6)
                    readW5 = this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, 0xF6);
                    // Register 0xF6 is read twice, 1 ms apart, like the base address. Differing
                    // reads return false without caching.
                    Thread.Sleep(1);
                    readW6 = this.ReadByte(targetAddressPort.AddressPort, targetAddressPort.DataPort, 0xF6);

                    if (readW5 != readW6)
                    {
                        return ret;
                    }

                    m_4eSuperIO = new IT8XXXConfiguration();
                    m_4eSuperIO.Global.ChipNumber = readINDEX3;
                    m_4eSuperIO.EnvironmentControler.BaseAddress = readINDEX1;
                    // The single byte from 0xF6 is stored as the H2RAM base without shifting, and
                    // the H2RAM objects receive it exactly as read.
                    m_4eSuperIO.SMFI.H2RamBaseAddress = readW5;
                    m_4eSuperIO.Global.Version = readVALUE2;
                }

                pNewConfigurationRegister = (IT8XXXConfiguration)m_4eSuperIO.Clone();

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                if (ite87Enter)
                {
                    this.IT87Exit(targetAddressPort.AddressPort, targetAddressPort.DataPort);
                    ite87Enter = false;
                }
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpEntry)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }

                st4RetrieveConfigurationRegistrer.Stop();
            }

            return ret;
        }

        /// <summary>
        /// Shares the 0x4E snapshot with FindSecondaryEnvironmentController, so either one may fill
        /// the cache for the other.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamSmartFan pEnvironmentController)

        {
            bool ret = false;
            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration superIOConfiguration = null;

            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return ret;
            }
            if (targetAddressPort.DataPort != 0x4F)
            {
                return ret;
            }

            try
            {
                ret = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(
                        targetAddressPort,
                        out superIOConfiguration);
                if (ret == false)
                {
                    return ret;
                }
                else if (superIOConfiguration == null)
                {
                    return ret;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(superIOConfiguration.Global.ChipNumber);
           
                if ((chipModel == 0) && (superIOConfiguration.Global.ChipNumber != 0 && superIOConfiguration.Global.ChipNumber != 0xFFFF))
                {
                    return ret;
                }

                // Built for any accepted ID, including a raw 0x0000 or 0xFFFF, from the
                // environment-controller base, the H2RAM base and the version.
                pEnvironmentController = new ITH2RamSmartFan(chipModel,
                    superIOConfiguration.EnvironmentControler.BaseAddress,
                    superIOConfiguration.SMFI.H2RamBaseAddress,
                    superIOConfiguration.Global.Version);

                ret = true;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Only the address port is checked here; the data port is still required to be 0x4F inside
        /// the Retrieve method.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamColorControl pColorController)

        {
            bool ret = false;

            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration superIOConfiguration = null;

            pColorController = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return ret;
            }

            try
            {
                ret = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(
                        targetAddressPort,
                        out superIOConfiguration);
                if (ret == false)
                {
                    return ret;
                }
                else if (superIOConfiguration == null)
                {
                    return ret;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(superIOConfiguration.Global.ChipNumber);
           
                if ((chipModel == 0) && (superIOConfiguration.Global.ChipNumber != 0 && superIOConfiguration.Global.ChipNumber != 0xFFFF))
                {
                    return ret;
                }

                // Receives the H2RAM base and the version only.
                pColorController = new ITH2RamColorControl(chipModel,
                    superIOConfiguration.SMFI.H2RamBaseAddress,
                    superIOConfiguration.Global.Version);

                ret = true;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, Int32 h2ramSpaceBaseOffset, out ITH2RamPMBus pPMBusManager)

        {
            bool ret = false;

            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration superIOConfiguration = null;

            pPMBusManager = null;

            if (targetAddressPort.AddressPort != 0x4E)
            {
                return ret;
            }

            try
            {
                ret = RetrieveConfigurationRegistrer4SecondaryEnvironmentController(
                        targetAddressPort,
                        out superIOConfiguration);
                if (ret == false)
                {
                    return ret;
                }
                else if (superIOConfiguration == null)
                {
                    return ret;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(superIOConfiguration.Global.ChipNumber);
           
                if ((chipModel == 0) && (superIOConfiguration.Global.ChipNumber != 0 && superIOConfiguration.Global.ChipNumber != 0xFFFF))
                {
                    return ret;
                }

                // Receives the same two values as the color controller, plus the caller's offset.
                pPMBusManager = new ITH2RamPMBus(chipModel,
                    superIOConfiguration.SMFI.H2RamBaseAddress,
                    superIOConfiguration.Global.Version,
                    h2ramSpaceBaseOffset);

                ret = true;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Reads the BRAM settings of LDN 0x10 on the 0x4E/0x4F pair and uses no cache. Each call
        /// takes MBPnPMode4EMutex, the same name the secondary Retrieve uses, and enters
        /// configuration mode when TestCode asks for it. It also returns true when BRAM is off, so
        /// callers must check pBramActivate and the ports.
        /// </summary>
        private bool FindSubzeroIoPort(
            ushort registerPort, ushort valuePort,
            out ChipModels pChipset,
            out bool pBramActivate,
            out ushort pIndexPort,
            out ushort pDataPort)
        {
            bool ret = false;

            ushort readINDEX = 0;
            ChipModels chipModel = ChipModels.Unknown;
            ushort readW1 = 0;
            ushort readW2 = 0;

            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;
            string mbpnpModeMutexName = "MBPnPMode4EMutex";
            pChipset = ChipModels.Unknown;
            pBramActivate = false;
            pIndexPort = 0x00;
            pDataPort = 0x00;

            if (registerPort != 0x4E)
            {
                return ret;
            }
            if (valuePort != 0x4F)
            {
                return ret;
            }

            try
            {
                // As in the Retrieve methods, no initial ownership is requested, so the wait below
                // always runs.
                mbpnpModeMutex = new Mutex(mbpnpEntry, mbpnpModeMutexName, out mbpnpModeMutexCreatedNew);
                if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                {
                    try { mbpnpEntry = mbpnpModeMutex.WaitOne(this.MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpEntry = true; }
                }
                if (!mbpnpEntry)
                {
                    return ret;
                }

                //IT87Enter(registerPort) if necessary
                if (this.TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    this.IT87Enter(registerPort);
                    ite87Enter = true;
                }

                readINDEX = this.ReadWord(registerPort, valuePort, CHIP_ID_REGISTER);

                // pChipset is set only after this check, so a rejected ID leaves it Unknown.
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(readINDEX);
           
                if ((chipModel == 0) && (readINDEX != 0 && readINDEX != 0xFFFF))
                {
                    return ret;
                }

                pChipset = chipModel;

                // The BRAM device must be selected before reading 0x30 and 0x60.
                this.Select(registerPort, valuePort, IT87_BRAM_CONFIGURATION_REGISTER_LDN);

                readW1 = this.ReadByte(registerPort, valuePort, IT87_BRAM_ACTIVATE);
                // A zero activate value ends the probe with success, BRAM off and both ports zero.
                if (readW1 == 0)
                {
                    ret = true;
                    return ret;
                }

                // Only the exact value 0x01 counts as active. Any other non-zero value leaves
                // pBramActivate false, but the base word is still read and the ports may be
                // filled.
                pBramActivate = (readW1 == 0x01) ? true : false;
                    
                readW2 = this.ReadWord(registerPort, valuePort, IT87_BRAM_BASE_ADDRESS_MSB_REGISTER);

                // A zero base word clears an active flag and both ports while still returning
                // true.
                if (readW2 == 0)
                {
                    ret = true;
                    pBramActivate = false;
                    pIndexPort = 0x00;
                    pDataPort = 0x00;
                    return ret;
                }

                // The data port is the port after the index port; for example, a base of 0x0070
                // gives index 0x70 and data 0x71.
                pIndexPort = readW2;
                pDataPort = ++readW2;
                ret = true;
            }
            catch 
            {
                ret = false;

            }
            finally
            {
                if (ite87Enter)
                {
                    this.IT87Exit(registerPort, valuePort);
                    ite87Enter = false;
                }
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpEntry)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }
            }

            return ret;
        }
    }
}
