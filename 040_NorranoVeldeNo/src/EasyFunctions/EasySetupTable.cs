/*
 * Presents the settings of a setup interface, reached through EasySetupComWrapper, as
 * TuningConfigData lists for display, and takes SaveTunningConfigData entries back to write. For a
 * read, the code fetches every device description from the wrapper and keeps those whose
 * application ID belongs to the requested control; RetrieveConfiguration then turns each one into
 * a current value plus value ranges. UpdateSettingData reverses that conversion and sends the
 * values by device position. The constructor identifies the processor and fixes the platform
 * flags, the PCIe base address and the SMBus I/O port, and the memory-module probes later rely on
 * all of these. Those probes decide which XMP profiles the XMP control offers, reading modules
 * through SMBusCommand or through the _X99 register methods. Whichever public method runs first
 * creates the wrapper, and all later calls share it.
 */
using System;

using Norrano;
using Norrano.VeldeNo;
using Norrano.VeldeNo.Common;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

using System.Collections.Generic;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary> A easy setup table.</summary>
    public class EasySetupTable
    {
        #region Nested Types
        /// <summary> Values that represent ease setup appication identifiers.(reference VeldeNo Optimizer Reference Manual 1.0.pdf)</summary>
        private const byte APPID_CPU_BCLK = 1;                  // ideal BCLK/Memory
        private const byte APPID_CPU_RATIO = 2;                 // ideal CPU Ratio
        // User application IDs
        private const byte APPID_CPU_1C = 3;                    // IS_AP3_MAX_CORE_RATIO
        private const byte APPID_CPU_2C = 4;                    // IS_AP4_MAX_CORE_RATIO
        private const byte APPID_CPU_3C = 5;                    // IS_AP5_MAX_CORE_RATIO
        private const byte APPID_CPU_4C = 6;                    // IS_AP6_MAX_CORE_RATIO
        private const byte APPID_CPU_5C = 7;                    // IS_AP7_MAX_CORE_RATIO
        private const byte APPID_CPU_6C = 8;                    // IS_AP8_MAX_CORE_RATIO
        /// <summary>
        /// The per-core IDs are not consecutive: one to six active cores use 3 to 8, seven and
        /// eight use 28 and 29, and nine to twenty-two use 39 to 52. RetrieveCPUTurboRatioData
        /// matches each ID in its own case, so no arithmetic maps a core count to its ID, and a new
        /// core count needs both a constant and a case.
        /// </summary>
        private const byte APPID_CPU_7C = 28;                   // IS_AP28_MAX_CORE_RATIO
        private const byte APPID_CPU_8C = 29;                   // IS_AP29_MAX_CORE_RATIO
        private const byte APPID_CPU_9C = 39;                   // IS_AP39_MAX_CORE_RATIO
        private const byte APPID_CPU_10C = 40;                  // IS_AP40_MAX_CORE_RATIO
        private const byte APPID_CPU_11C = 41;                  // IS_AP41_MAX_CORE_RATIO
        private const byte APPID_CPU_12C = 42;                  // IS_AP42_MAX_CORE_RATIO
        private const byte APPID_CPU_13C = 43;                  // IS_AP43_MAX_CORE_RATIO
        private const byte APPID_CPU_14C = 44;                  // IS_AP44_MAX_CORE_RATIO
        private const byte APPID_CPU_15C = 45;                  // IS_AP45_MAX_CORE_RATIO
        private const byte APPID_CPU_16C = 46;                  // IS_AP46_MAX_CORE_RATIO
        private const byte APPID_CPU_17C = 47;                  // IS_AP47_MAX_CORE_RATIO
        private const byte APPID_CPU_18C = 48;                  // IS_AP48_MAX_CORE_RATIO
        private const byte APPID_CPU_19C = 49;                  // IS_AP49_MAX_CORE_RATIO
        private const byte APPID_CPU_20C = 50;                  // IS_AP50_MAX_CORE_RATIO
        private const byte APPID_CPU_21C = 51;                  // IS_AP51_MAX_CORE_RATIO
        private const byte APPID_CPU_22C = 52;                  // IS_AP52_MAX_CORE_RATIO
        
        /// <summary>
        /// ID 9 is read by RetrieveMemoryRatioData, 10 by RetrieveMemoryXMPData (which also starts
        /// the module probe), 11 by RetrieveGFXRatioData, 15 to 18 together by RetrieveVoltageData
        /// and 20 by RetrieveCPBStatusData.
        /// </summary>
        private const byte APPID_DDR_RATIO = 9;                 // SOC/Memory 	or SMemory
        private const byte APPID_DDR_XMP = 10;                  // ideal XMP
        private const byte APPID_GFX_RATIO = 11;                // ideal GFX
        private const byte APPID_GFX_DVID = 15;				// (reference VeldeNo Optimizer Reference Manual 1.0.pdf)
        private const byte APPID_VCORE_OVERRIDE = 16;           // ideal Vcore
        private const byte APPID_GFX_OVERRIDE = 17;			    // ideal Gfx
        private const byte APPID_VCORE_DVID = 18;
        private const byte APPID_CPB_STATUS = 20;
        private const byte APPID_USB_DAC = 53;                  // USB DAC UP
        private const byte APPID_HEADSET1 = 54;                 // Headset 
        private const byte APPID_HEADSET2 = 55;                 // Headset 
        #endregion

        #region Fields
        /// <summary> Easy setup management.</summary>
        protected EasySetupComWrapper m_easySetupMgr;

        /// <summary> true if DDR4 series memory.</summary>
        protected bool bDDR4Series = false;

        /// <summary> true if DDR3 series memory.</summary>
        protected bool bDDR3Series = false;

        /// <summary>
        /// Set for the Skylake and KabyLake code names. It moves the SMBus base read to PCI
        /// function 4. Together with bAMD, it sends DDR4 probes through SMBus_Select_Mode and
        /// SMBus_RetrieveValues instead of the _X99 register methods.
        /// </summary>
        protected bool bSkylake = false;

        /// <summary>
        /// Set for every processor vendor other than INTEL, not only for AMD. Besides choosing the
        /// direct SMBus probe path, it lets RetrieveXMP_Supported_Status probe modules whatever
        /// chipset series the motherboard reports.
        /// </summary>
        protected bool bAMD = false;
        #endregion

        #region Constructors
        /// <summary> Default constructor.</summary>
        public EasySetupTable()
            : this(0, 0)
        {
            
        }

        /// <summary> Initializes a new instance of the Norrano.VeldeNo.EasyFunctions.EasySetupTable class.</summary>
        /// <param name="processorVendor">       The processor vendor </param>
        /// <param name="processorSignature">   The processor signature </param>
        public EasySetupTable(ProcessorVendors processorVendor, uint processorSignature)
        {
            // These locate the word that holds the SMBus I/O base: bus 0, device 0x1f, offset
            // 0x20, with function 3 unless the Skylake branch below changes it to 4.
            uint lBusIndex = 0x00000000;
            uint lDeviceIndex = 0x0000001f;
            uint lFunctionIndex = 0x00000003;
            uint uOffset = 0x00000020;
            uint uValueSMBusBase = 0;

            ProcessorVendors lProcessorVendor = 0;
            uint lProcessorSignature = 0x00000000;
            IntelCodeNames lIntelCodeName = IntelCodeNames.Unknown;

            PciDeviceAddressParser lDeviceAddressParser = null;

            try
            {
                // The flags start cleared and the wrapper is left null; the first public call
                // creates it. Each flag can only be switched on below, so an Intel code name
                // outside the switch leaves all four false.
                m_easySetupMgr = null;
                bDDR4Series = false;
                bDDR3Series = false;
                bSkylake = false;
                bAMD = false;

                // A signature of 0 means the caller supplied nothing, so vendor and signature are
                // detected here; the default constructor always takes this path. Any non-zero
                // signature makes the given vendor be used as it stands.
                if (processorSignature == 0)
                {
                    ProcessorInterpretor.GetProcessorManufacturerByPreparation(out lProcessorVendor, out lProcessorSignature);
                }
                else
                {
                    lProcessorVendor = processorVendor;
                    lProcessorSignature = processorSignature;
                }

                // These are stored before any branching because RetrieveCPURatioData later reads
                // ProcessorVendor and ProcessorSignature again to decide whether to offer a CPU
                // ratio entry at all.
                this.ProcessorVendor = lProcessorVendor;
                this.ProcessorSignature = lProcessorSignature;

                if (lProcessorVendor == ProcessorVendors.INTEL)
                {
                    IntelCPUParser.ToCodeName(lProcessorSignature, out lIntelCodeName);
                    // Only these code names set a flag. IvyBridge and Haswell mark DDR3, Broadwell
                    // marks DDR4, and Skylake and KabyLake mark only the platform. With no series
                    // flag, CheckDDR_XMP1_Status and CheckDDR_XMP2_Status report false until
                    // RetrieveDDR_PartNumber sets one.
                    switch (lIntelCodeName)
                    {
                        case IntelCodeNames.IvyBridge:
                        case IntelCodeNames.Haswell:
                            bDDR3Series = true;
                            break;
                        case IntelCodeNames.Broadwell:
                            bDDR4Series = true;
                            break;
                        case IntelCodeNames.Skylake:
                        case IntelCodeNames.KabyLake:
                            bSkylake = true;
                            break;
                    }


                    if (bSkylake)
                    {
                        //Skylake
                        lFunctionIndex = 0x00000004;
                    }

                    // The PCIe base is stored only when the parser reports a positive value;
                    // otherwise the property stays 0. If that value does not fit in 32 bits,
                    // Convert.ToUInt32 throws OverflowException, which the catch below passes on
                    // to the caller.
                    lDeviceAddressParser = new PciDeviceAddressParser();

                    if (lDeviceAddressParser.BaseAddress4PciE > 0)
                    {
                        this.PCIeBaseAddress = Convert.ToUInt32(lDeviceAddressParser.BaseAddress4PciE);
                    }

                    // This read has to follow the PCIeBaseAddress assignment. RetrievePciWord
                    // returns 0 while that address is 0, which would leave SMBusIoPort at 0 as
                    // well.
                    this.RetrievePciWord(lBusIndex, lDeviceIndex, lFunctionIndex, uOffset, ref uValueSMBusBase);
                    // Only bits 1 to 15 of the read are kept. For example, a read of 0xF001 gives
                    // port 0xF000; any bits above bit 15 are dropped too.
                    this.SMBusIoPort = (uValueSMBusBase & 0x0000fffe);
                }
                else
                {
                    // Every non-Intel vendor lands here and is treated as a DDR4 system with the
                    // fixed SMBus port 0xB00. PCIeBaseAddress is never assigned on this path and
                    // stays 0.
                    bAMD = true;
                    bDDR4Series = true;
                    this.SMBusIoPort = 0x00000b00;
                }

            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary> Gets or sets the processor vendor.</summary>
        /// <value> The processor vendor.</value>
        public ProcessorVendors ProcessorVendor
        {
            // Assigned only in the constructor, either from the argument or by detection;
            // RetrieveCPURatioData reads it back to choose between the Intel and AMD rules.
            get;
            protected set;
        }

        /// <summary> Gets or sets the processor signature.</summary>
        /// <value> The processor signature.</value>
        public uint ProcessorSignature
        {
            get;
            protected set;
        }

        /// <summary> Gets or sets the SMBus i/o port.</summary>
        /// <value> The port of already seated SMBus i/o.</value>
        public uint SMBusIoPort
        {
            // Fixed by the constructor: the masked configuration word on Intel, 0xB00 otherwise.
            // Every SMBusCommand created in this class is built on this port, so a value of 0
            // reaches all SMBus probes unchanged.
            get;
            protected set;
        }

        /// <summary> Gets or sets the pci e base address. This property is 32-bit address value, so 64-bit Windows OS will not match address.</summary>
        /// <value> The pci e base address.</value>
        public uint PCIeBaseAddress
        {
            // Stays 0 unless the constructor found a positive base on an Intel system.
            // RetrievePciWord and both _X99 methods return without any hardware access while it is
            // 0.
            get;
            protected set;
        }

        #region Interface Implementation
        /// <summary> Gets the data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        public virtual void GetData(EasySetupControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Every public entry point repeats this lazy creation, so whichever one runs first
            // builds the single wrapper that all later calls share.
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            // This check sits outside the try, so an unsupported wrapper always surfaces as
            // NotSupportedException before any device data is read.
            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                // Each handler fetches a fresh description list from the wrapper and appends to
                // the caller's list without clearing it, so two calls for one control add the
                // entries twice. A control with no matching device adds nothing and raises no
                // error.
                switch (controlType)
                {
                    case EasySetupControlTypes.BCLK:
                        this.RetrieveBCLKData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.Memory:
                        this.RetrieveMemoryRatioData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.XMP:
                        this.RetrieveMemoryXMPData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.Ratio:
                        this.RetrieveCPURatioData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.TurboRatio:
                        this.RetrieveCPUTurboRatioData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.GFX:
                        this.RetrieveGFXRatioData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.Voltage:
                        this.RetrieveVoltageData(ref pTunningConfigDatas);
                        break;
                    case EasySetupControlTypes.CPBStatus:
                        this.RetrieveCPBStatusData(ref pTunningConfigDatas);
                        break;
                    default:
                        // Any control value without a case here, including integers outside the
                        // enum, is rejected with IndexOutOfRangeException.
                        throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Sets the data.</summary>
        /// <param name="pSaveTunningConfigDatas">  [in,out] The save tunning configuration datas. </param>
        public virtual void SetData(EasySetupControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                // The control type only decides whether a write is allowed; it does not filter the
                // list. UpdateSettingData matches every entry by ApplicationId, so a single call
                // may write settings that belong to several controls.
                switch (controlType)
                {
                    case EasySetupControlTypes.BCLK:
                    case EasySetupControlTypes.Memory:
                    case EasySetupControlTypes.XMP:
                    case EasySetupControlTypes.Ratio:
                    case EasySetupControlTypes.GFX:
                    case EasySetupControlTypes.Voltage:
                    case EasySetupControlTypes.CPBStatus:
                        UpdateSettingData(ref pSaveTunningConfigDatas);
                        break;
                    // TurboRatio can be read through GetData but cannot be written here; it gets
                    // the same exception as an unknown control type.
                    case EasySetupControlTypes.TurboRatio:
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            catch
            {
                throw;
            }
            return;
        }
        #endregion

        #region BCLK
        /// <summary> Gets the base clock.</summary>
        /// <param name="pBclkConfigData">  [in,out] The bclk configuration data. </param>
        public void GetBaseClock(out TuningConfigData pBclkConfigData)
        {
            // Cleared first, so the caller receives null when no description carries the BCLK ID.
            pBclkConfigData = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                // The empty catch discards every exception raised during the read, so apart from
                // the NotSupportedException above, the caller never sees an error from this
                // method.
                this.RetrieveBCLKData(out pBclkConfigData);
            }
            catch
            {
            }
        }

        /// <summary> Sets a base clock.</summary>
        /// <param name="pSaveTunningConfigData">   [in,out] Information describing the save tunning
        ///                                         configuration. </param>
        public void SetBaseClock(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            List<SaveTunningConfigData> lSaveTunningConfigDatas = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            // An entry whose ApplicationId is not the BCLK ID is ignored without error, so this
            // method can only ever write the base clock.
            if (pSaveTunningConfigData.ApplicationId != APPID_CPU_BCLK)
            {
                return;
            }

            // The single entry is wrapped in a new list because UpdateSettingData works on lists.
            // The caller's object is only read, never replaced.
            lSaveTunningConfigDatas = new List<SaveTunningConfigData>();
            lSaveTunningConfigDatas.Add(pSaveTunningConfigData);
            this.UpdateSettingData(ref lSaveTunningConfigDatas);
        }
        #endregion

        #region Memory Ratio
        /// <summary> Gets the memory ratio.</summary>
        /// <param name="pMemoryRatioConfigData">   [in,out] Information describing the memory ratio
        ///                                         configuration. </param>
        public void GetMemoryRatio(out TuningConfigData pMemoryRatioConfigData)
        {
            // Same pattern as GetBaseClock: the output is null first, and any exception from the
            // read is discarded.
            pMemoryRatioConfigData = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveMemoryRatioData(out pMemoryRatioConfigData);
            }
            catch
            {
            }
        }

        /// <summary> Sets a memory ratio.</summary>
        /// <param name="pSaveTunningConfigData">   [in,out] Information describing the save tunning
        ///                                         configuration. </param>
        public void SetMemoryRatio(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            List<SaveTunningConfigData> lSaveTunningConfigDatas = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            // Only entries carrying the memory-ratio ID are written; any other entry is ignored
            // silently.
            if (pSaveTunningConfigData.ApplicationId != APPID_DDR_RATIO)
            {
                return;
            }

            lSaveTunningConfigDatas = new List<SaveTunningConfigData>();
            lSaveTunningConfigDatas.Add(pSaveTunningConfigData);
            this.UpdateSettingData(ref lSaveTunningConfigDatas);
        }
        #endregion

        #region Memory XMP
        /// <summary> Gets the memory xmp.</summary>
        /// <param name="pMemoryXMPConfigData"> [in,out] Information describing the memory xmp
        ///                                     configuration. </param>
        public void GetMemoryXMP(out TuningConfigData pMemoryXMPConfigData)
        {
            // Same pattern as GetBaseClock. Reading this entry also probes the memory modules, so
            // this call can take noticeably longer than the other getters.
            pMemoryXMPConfigData = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveMemoryXMPData(out pMemoryXMPConfigData);
            }
            catch
            {
            }
        }

        /// <summary> Sets a memory xmp.</summary>
        /// <param name="pSaveTunningConfigData">   [in,out] Information describing the save tunning
        ///                                         configuration. </param>
        public void SetMemoryXMP(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            List<SaveTunningConfigData> lSaveTunningConfigDatas = null;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            // Only entries carrying the XMP ID pass. UpdateSettingData fetches the descriptions
            // again, so the value goes to whatever device position carries that ID at write time.
            if (pSaveTunningConfigData.ApplicationId != APPID_DDR_XMP)
            {
                return;
            }

            lSaveTunningConfigDatas = new List<SaveTunningConfigData>();
            lSaveTunningConfigDatas.Add(pSaveTunningConfigData);
            this.UpdateSettingData(ref lSaveTunningConfigDatas);
        }
        #endregion

        /// <summary> Retrieve configuration.</summary>
        /// <param name="deviceDescription">        [in,out] Information describing the device. </param>
        /// <param name="pTunningConfigData">       [in,out] Information describing the tunning
        ///                                         configuration. </param>
        protected virtual void RetrieveConfiguration(ref EasySetupDeviceDescription deviceDescription, ref TuningConfigData pTunningConfigData)
        {
            // Fills a TuningConfigData from one device description: ID and title, a display value
            // derived from the raw current value, and one TuningValueRange per range in the
            // description. The config object's ValueRanges list must already exist, because ranges
            // are appended to it.
            ulong uBaseValue = 0;
            ulong uIncrement = 0;
            ulong uPrecision = 0;
            ulong uMaximumValue = 0;
            ulong uCurrentValue = 0;

            string pGetTitle = string.Empty;

            pTunningConfigData.ApplicationId = deviceDescription.Attribute.cApplicationId;
            // The title comes from the wrapper by ID; the description itself supplies no text.
            this.RetrieveDeviceDescriptionTitle(deviceDescription.Attribute.cApplicationId, out pGetTitle);
            pTunningConfigData.Title = pGetTitle;
            pTunningConfigData.IsSpecialIndexBase33MHZ = deviceDescription.Attribute.bSpecialIndexBase33MHZ;

            // A current value of 0 is taken as unset and replaced by the default value below, with
            // no index shift applied.
            if (deviceDescription.CurrentValue > 0)
            {
                // Index conversion runs only when the description is index-based and reports a
                // non-zero DeviceSettingCount. The first value range then supplies the base and
                // the step.
                if (deviceDescription.Attribute.bIndexBaseValue == true && deviceDescription.DeviceSettingCount > 0)
                {
                    EasyValueRange lFirstEasyValueRange = deviceDescription.ValueRanges[0];

                    // Only a BCLK value below 8000 is converted into a frequency. At 8000 or
                    // above, the raw value passes through, and UpdateSettingData uses the same
                    // 8000 boundary when converting back.
                    if (pTunningConfigData.ApplicationId == APPID_CPU_BCLK && deviceDescription.CurrentValue < 8000)
                    {
                        // Values smaller than the step count steps along the first range, minus
                        // one for each leading Auto or Normal option. Example: base 10000,
                        // increment 25, current 3, both options present gives (3 - 2) * 25 + 10000
                        // = 10025, which becomes 10027 after the shift below.
                        if (deviceDescription.CurrentValue < lFirstEasyValueRange.Increment && deviceDescription.CurrentValue != 0)
                        {
                            ulong uerNormalOption = 0;

                            if (deviceDescription.Attribute.bAutoOption == true)
                            {
                                uerNormalOption += 1;
                            }

                            if (deviceDescription.Attribute.bNormalOptionExistence == true)
                            {
                                uerNormalOption += 1;
                            }

                            uCurrentValue = (deviceDescription.CurrentValue - uerNormalOption) * lFirstEasyValueRange.Increment + lFirstEasyValueRange.BaseValue;
                        }
                        else
                        {
                            // Values at or above the step are taken as an offset from the base.
                            // With base 10000 and current 50 this gives 10050, or 10052 once both
                            // options add their shift.
                            uCurrentValue = deviceDescription.CurrentValue + lFirstEasyValueRange.BaseValue;
                        }

                    }
                    else
                    {
                        // Index-based settings other than BCLK keep their raw index before the
                        // shift; for example, 5 becomes 6 when only an Auto option exists.
                        uCurrentValue = deviceDescription.CurrentValue;
                    }

                    // Index-based settings shift by one for each extra leading option, so the
                    // value the UI shows lines up with its option list. UpdateSettingData removes
                    // the same shift when it writes values back.
                    if (deviceDescription.Attribute.bAutoOption == true)
                    {
                        uCurrentValue += 1;
                    }

                    if (deviceDescription.Attribute.bNormalOptionExistence == true)
                    {
                        uCurrentValue += 1;
                    }
                }
                else
                {                   
                    // Settings that are not index-based, or that are index-based but count no
                    // settings, show the raw value with no shift.
                    uCurrentValue = deviceDescription.CurrentValue;
                }

            }
            else
            {
                // Reached whenever the current value is 0, whatever the attributes say.
                uCurrentValue = deviceDescription.DefaultValue;
            }

            // Convert.ToUInt32 throws OverflowException for any value above uint.MaxValue, and the
            // callers' catch blocks pass it on. ActiveValue starts out equal to the displayed
            // current value.
            pTunningConfigData.CurrentValue = Convert.ToUInt32(uCurrentValue);
            pTunningConfigData.DefaultValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            pTunningConfigData.ActiveValue = pTunningConfigData.CurrentValue;

            // Ranges are appended in the description's order. An empty range list adds nothing,
            // and the XMP handling below never runs in that case.
            for (int i = 0; i < deviceDescription.ValueRanges.Count; i++)
            {
                EasyValueRange lEasyValueRange = deviceDescription.ValueRanges[i];

                uBaseValue = lEasyValueRange.BaseValue;
                uIncrement = lEasyValueRange.Increment;
                // A precision of 0 is reported as 1, so consumers never see a zero precision.
                uPrecision = lEasyValueRange.Precision == 0 ? 1 : lEasyValueRange.Precision;
                uMaximumValue = lEasyValueRange.MaximumValue;

                // A GFX range that looks like a fine-grained frequency list is shown in steps of
                // 50 instead: base at least 100, maximum at least 1000, with precision and
                // increment both 1. For example, 100 to 1200 in steps of 1 becomes 100 to 1200 in
                // steps of 50.
                if (pTunningConfigData.ApplicationId == APPID_GFX_RATIO && uBaseValue >= 100 && uMaximumValue >= 1000 && uPrecision == 1 && uIncrement == 1)
                {
                    uIncrement = 50;
                }

                if (deviceDescription.Attribute.cApplicationId == APPID_DDR_XMP)
                {
                    XMPOptions I_X;

                    this.RetrieveXMP_Supported_Status(out I_X);
                    // The module probe above runs once for each value range of the XMP
                    // description, and reads the modules again each time. None keeps the described
                    // range but marks the entry read-only. The other cases replace base, increment
                    // and maximum so that only the listed profiles can be picked; XMP2 alone uses
                    // increment 2, leaving 0 and 2 as the only steps.
                    switch (I_X)
                    {
                        case XMPOptions.None:
                            pTunningConfigData.IsEditable = false;
                            pTunningConfigData.SpecialString = "0=Disable";
                            break;
                        case XMPOptions.XMP1:
                            uBaseValue = 0;
                            uIncrement = 1;
                            uMaximumValue = 1;
                            pTunningConfigData.SpecialString = "0=Disable,1=Profile 1";
                            break;
                        case XMPOptions.XMP2:
                            uBaseValue = 0;
                            uIncrement = 2;
                            uMaximumValue = 2;
                            pTunningConfigData.SpecialString = "0=Disable,2=Profile 2";
                            break;
                        case XMPOptions.All:
                            uBaseValue = 0;
                            uIncrement = 1;
                            uMaximumValue = 2;
                            pTunningConfigData.SpecialString = "0=Disable,1=Profile 1,2=Profile 2";
                            break;
                    }
                }

                TuningValueRange lTuningValueRange = new TuningValueRange();

                lTuningValueRange.BaseValue = Convert.ToUInt32(uBaseValue);
                lTuningValueRange.Increment = Convert.ToUInt32(uIncrement);
                lTuningValueRange.MaximumValue = Convert.ToUInt32(uMaximumValue);
                lTuningValueRange.Precision = Convert.ToUInt32(uPrecision);

                pTunningConfigData.ValueRanges.Add(lTuningValueRange);
            }
        }

        /// <summary> Updates the setting data described by pSaveTunningConfigDatas.</summary>
        /// <param name="pSaveTunningConfigDatas">  [in,out] The save tunning configuration datas. </param>
        protected virtual void UpdateSettingData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Turns saved entries into EasyCurrentValue records and sends them in a single
            // SetCurrentValue call. Device positions come from a fresh GetCurrentValue list, so an
            // entry reaches every device whose ApplicationId matches it. Entries with no matching
            // device are dropped without error.
            List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();

            List<EasyCurrentValue> lEasyCurrentValues = new List<EasyCurrentValue>();

            ulong uCurrentValue = 0;

            try
            {
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                // For each device, every saved entry with the same ID produces a record. Duplicate
                // IDs in the input therefore send several values for one device index, in list
                // order.
                for (int j = 0; j < lEasySetupDeviceDescriptions.Count; j++)
                {
                    EasySetupDeviceDescription lEasySetupDeviceDescription = lEasySetupDeviceDescriptions[j];

                    uCurrentValue = 0;

                    foreach (SaveTunningConfigData lSaveTunningConfigData in pSaveTunningConfigDatas)
                    {
                        if (lSaveTunningConfigData.ApplicationId == lEasySetupDeviceDescription.Attribute.cApplicationId)
                        {
                            if (lEasySetupDeviceDescription.Attribute.bIndexBaseValue == true)
                            {
                                uCurrentValue = lSaveTunningConfigData.CurrentValue;
                                // Saved values 0 and 1 stay as they are. From 2 upward the Auto
                                // and Normal slots are removed, undoing the shift
                                // RetrieveConfiguration applies when reading.
                                if (uCurrentValue >= 2)
                                {
                                    if (lEasySetupDeviceDescription.Attribute.bAutoOption == true)
                                    {
                                        uCurrentValue -= 1;
                                    }

                                    if (lEasySetupDeviceDescription.Attribute.bNormalOptionExistence == true)
                                    {
                                        uCurrentValue -= 1;
                                    }
                                }

                                // A BCLK frequency is turned back into a step index. Example:
                                // saved 10027 with both options loses 2 and becomes 10025; with
                                // base 10000 and increment 25 that gives (10025 - 10000) / 25 + 1
                                // = 2. Values of 8000 or less are sent as they stand after the
                                // option shift.
                                if (lSaveTunningConfigData.ApplicationId == APPID_CPU_BCLK)
                                {
                                    if (uCurrentValue > 8000)
                                    {
                                        // Integer division drops any remainder, so 10030 also
                                        // gives index 2. An Increment of 0 in the first range
                                        // raises DivideByZeroException, which the catch passes on.
                                        uCurrentValue = (uCurrentValue - lEasySetupDeviceDescription.ValueRanges[0].BaseValue) / lEasySetupDeviceDescription.ValueRanges[0].Increment + 1;

                                        // An index of 1, meaning a frequency at the base value, is
                                        // sent as 0. A result that equals the first range's
                                        // BaseValue is sent as 0 as well.
                                        if (uCurrentValue == 1 || uCurrentValue == lEasySetupDeviceDescription.ValueRanges[0].BaseValue)
                                        {
                                            uCurrentValue = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Settings that are not index-based are written exactly as saved,
                                // with no option shift.
                                uCurrentValue = lSaveTunningConfigData.CurrentValue;
                            }

                            EasyCurrentValue lEasyCurrentValue = new EasyCurrentValue();

                            // DeviceIndex is the position j in the list just fetched, not an
                            // application ID; it is how SetCurrentValue receives the target
                            // device.
                            lEasyCurrentValue.DeviceIndex = (ulong)j;
                            lEasyCurrentValue.CurrentValue = uCurrentValue;

                            lEasyCurrentValues.Add(lEasyCurrentValue);
                        }
                    }
                }

                // With no match at all, the wrapper is never called, so an empty or unrelated list
                // writes nothing and raises no error.
                if (lEasyCurrentValues.Count == 0)
                {
                    return;
                }

                m_easySetupMgr.SetCurrentValue(lEasyCurrentValues);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve device description title.</summary>
        /// <param name="applicationId">    Identifier for the application. </param>
        /// <param name="pVal">             [in,out] The value. </param>
        protected virtual void RetrieveDeviceDescriptionTitle(byte applicationId, out string pVal)
        {
            // Delegates straight to the wrapper. m_easySetupMgr must already exist, and every
            // public entry point ensures this before any path reaches here.
            m_easySetupMgr.GetTitle(applicationId, out pVal);
        }

        #region Retrieve
        /// <summary> Retrieve memory ratio data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveMemoryRatioData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            // The list form wraps the single-entry form and appends only a found entry, so a
            // missing memory-ratio device leaves the caller's list unchanged.
            this.RetrieveMemoryRatioData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieve memory ratio data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveMemoryRatioData(out TuningConfigData pTunningConfigData)
        {
            pTunningConfigData = null;

            try
            {
                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                // The loop does not stop on a match, so if several descriptions carry the
                // memory-ratio ID, the last one wins.
                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;
                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_DDR_RATIO:
                            {
                                pTunningConfigData = new TuningConfigData();
                                RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.OC_Memory;
                                // The hint is built from the title just fetched, so it has to be
                                // set after RetrieveConfiguration has filled Title.
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve bclk data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveBCLKData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            this.RetrieveBCLKData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieve bclk data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveBCLKData(out TuningConfigData pTunningConfigData)
        {
            bool bFoundEntry = false;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupComWrapper();
            }

            if (m_easySetupMgr.Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                pTunningConfigData = null;

                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_CPU_BCLK:
                            {
                                pTunningConfigData = new TuningConfigData();
                                RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.Frequency;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

                                bFoundEntry = true;
                            }
                            break;
                    }

                    // Stops at the first BCLK description, unlike the memory, XMP, GFX and CPB
                    // readers, which keep the last match.
                    if (bFoundEntry)
                    {
                        break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve memory xmp data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveMemoryXMPData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            this.RetrieveMemoryXMPData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieve memory xmp data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveMemoryXMPData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;

                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                // The last description with the XMP ID wins. Building it starts the module probe
                // inside RetrieveConfiguration.
                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_DDR_XMP:
                            {
                                pTunningConfigData = new TuningConfigData();
                                RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.OC_Memory;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve cpu ratio data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveCPURatioData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            this.RetrieveCPURatioData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieve cpu ratio data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveCPURatioData(out TuningConfigData pTunningConfigData)
        {
            // A ratio entry is offered only for Intel Nehalem, SandyBridge and SandyBridgeE
            // processors and for AMD. Any other vendor or Intel code name gives null, even when a
            // device with the ratio ID exists.
            List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions;
            IntelCodeNames lIntelCodeName = IntelCodeNames.Unknown;

            try
            {
                pTunningConfigData = null;

                lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_CPU_RATIO:
                            {
                                if (this.ProcessorVendor == ProcessorVendors.INTEL)
                                {
                                    // The code name is derived again from the signature the
                                    // constructor stored, so the outcome follows the values
                                    // recorded at construction.
                                    IntelCPUParser.ToCodeName(this.ProcessorSignature, out lIntelCodeName);
                                    switch (lIntelCodeName)
                                    {
                                        case IntelCodeNames.Nehalem:
                                        case IntelCodeNames.SandyBridge:
                                        case IntelCodeNames.SandyBridgeE:
                                            pTunningConfigData = new TuningConfigData();
                                            RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                            pTunningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
                                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                                            break;
                                    }
                                }
                                else if (this.ProcessorVendor == ProcessorVendors.AMD)
                                {
                                    pTunningConfigData = new TuningConfigData();
                                    RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                    pTunningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
                                    pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                                }
                                break;
                            }
                    }
                    // Stops at the first description that produced an entry. An Intel description
                    // that was skipped leaves the result null, and the search goes on.
                    if (pTunningConfigData != null)
                    {
                        break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve cpu turbo ratio data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveCPUTurboRatioData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription lEasySetupDeviceDescription_X = lEasySetupDeviceDescription;
                    // A new config object is built for every description but appended only for a
                    // per-core ID, so the result holds one OC_PerCore entry per matching device,
                    // in the wrapper's order. All twenty-two cases below do the same work and
                    // differ only in the ID.
                    TuningConfigData lTunningConfigData = new TuningConfigData();

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_CPU_1C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_2C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_3C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_4C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_5C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_6C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_7C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_8C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_9C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_10C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_11C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_12C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_13C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_14C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_15C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_16C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_17C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_18C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_19C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_20C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_21C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_CPU_22C:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                lTunningConfigData.Type = TuningConfigDataType.OC_PerCore;
                                lTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", lTunningConfigData.Title);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;                       
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve gfx ratio data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveGFXRatioData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            this.RetrieveGFXRatioData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieve gfx ratio data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveGFXRatioData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;

                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;

                    // The last description with the GFX ID wins. Its ranges may have their step
                    // widened to 50 inside RetrieveConfiguration.
                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_GFX_RATIO:
                            {
                                pTunningConfigData = new TuningConfigData();
                                RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.Gfx;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieve voltage data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription lEasySetupDeviceDescription_X = lEasySetupDeviceDescription;
                    // Entries for the four voltage-related IDs are appended in the wrapper's
                    // order. Unlike the other readers, this one sets no Type or Hint, so both keep
                    // whatever a new TuningConfigData starts with.
                    TuningConfigData lTunningConfigData = new TuningConfigData();

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        case APPID_GFX_DVID:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_VCORE_OVERRIDE:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_GFX_OVERRIDE:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                        case APPID_VCORE_DVID:
                            {
                                RetrieveConfiguration(ref lEasySetupDeviceDescription_X, ref lTunningConfigData);
                                pTunningConfigDatas.Add(lTunningConfigData);
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary> Retrieves the cpb status data.</summary>
        /// <param name="pTunningConfigDatas">  [in,out] The tunning configuration datas. </param>
        private void RetrieveCPBStatusData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData lTunningConfigData = null;

            this.RetrieveCPBStatusData(out lTunningConfigData);

            if (lTunningConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(lTunningConfigData);
        }

        /// <summary> Retrieves the cpb status data.</summary>
        /// <param name="pTunningConfigData">   [in,out] Information describing the tunning
        ///                                     configuration. </param>
        private void RetrieveCPBStatusData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;

                List<EasySetupDeviceDescription> lEasySetupDeviceDescriptions = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref lEasySetupDeviceDescriptions);

                foreach (EasySetupDeviceDescription lEasySetupDeviceDescription in lEasySetupDeviceDescriptions)
                {
                    EasySetupDeviceDescription I_X = lEasySetupDeviceDescription;

                    switch (lEasySetupDeviceDescription.Attribute.cApplicationId)
                    {
                        // The last description with the CPB ID wins and is tagged OC_Cores.
                        case APPID_CPB_STATUS:
                            {
                                pTunningConfigData = new TuningConfigData();
                                RetrieveConfiguration(ref I_X, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.OC_Cores;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region DDR series
        /// <summary> Check ddr xmp 1 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR_XMP1_Status(ref uint dimm_index, out bool bSupported)
        {
            bSupported = false;

            // When both series flags are set, the DDR4 check runs second and its answer replaces
            // the DDR3 one. With neither flag set, the result stays false.
            if (bDDR3Series)
            {
                CheckDDR3_XMP1_Status(ref dimm_index, out bSupported);
            }

            if (bDDR4Series)
            {
                CheckDDR4_XMP1_Status(ref dimm_index, out bSupported);
            }
        }

        /// <summary> Check ddr xmp 2 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR_XMP2_Status(ref uint dimm_index, out bool bSupported)
        {
            bSupported = false;

            // Same order as the profile 1 check: a DDR4 answer overrides a DDR3 one.
            if (bDDR3Series)
            {
                CheckDDR3_XMP2_Status(ref dimm_index, out bSupported);
            }

            if (bDDR4Series)
            {
                CheckDDR4_XMP2_Status(ref dimm_index, out bSupported);
            }
        }

        /// <summary> Check ddr 3 xmp 1 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR3_XMP1_Status(ref uint dimm_index, out bool bSupported)
        {
            bool bStatus = false;

            // Each probe builds its own SMBusCommand on SMBusIoPort; no command object is kept
            // between calls.
            SMBusCommand lSMBusCommand = new SMBusCommand(SMBusIoPort);
            byte bValueMemoryType = 0;
            byte bValueXMPProfile = 0;

            bSupported = false;

            // Each slot index moves the device address by 2, so slot 0 reads from 0xA0 and slot 3
            // from 0xA6. A failed read ends the check with false.
            bStatus = lSMBusCommand.ReadByte(0xa0 + (dimm_index * 2), 0xb0, out bValueMemoryType);
            if (bStatus == false)
            {
                return;
            }


            bStatus = lSMBusCommand.ReadByte(0xa0 + (dimm_index * 2), 0xba, out bValueXMPProfile);
            if (bStatus == false)
            {
                return;
            }

            // Supported only when byte 0xB0 equals 0x0C and byte 0xBA is non-zero.
            if (bValueMemoryType == 0x0c && bValueXMPProfile != 0x00)
            {
                bSupported = true;
            }
        }

        /// <summary> Check ddr 3 xmp 2 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR3_XMP2_Status(ref uint dimm_index, out bool bSupported)
        {
            bool bStatus = false;

            SMBusCommand lSMBusCommand = new SMBusCommand(SMBusIoPort);
            byte bValueMemoryType = 0;
            byte bValueXMPProfile = 0;

            bSupported = false;

            bStatus = lSMBusCommand.ReadByte(0xa0 + (dimm_index * 2), 0xb0, out bValueMemoryType);
            if (bStatus == false)
            {
                return;
            }

            // Same procedure as the profile 1 check, but the second byte comes from offset 0xDD.
            bStatus = lSMBusCommand.ReadByte(0xa0 + (dimm_index * 2), 0xdd, out bValueXMPProfile);
            if (bStatus == false)
            {
                return;
            }

            if (bValueMemoryType == 0x0c && bValueXMPProfile != 0x00)
            {
                bSupported = true;
            }
        }

        /// <summary> Check ddr 4 xmp 1 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR4_XMP1_Status(ref uint dimm_index, out bool bSupported)
        {
            bool bStatus = false;

            // Reads three bytes of one module after switching to bank 1. Offset 0x80 gates the
            // check, 0x81 must be 0x4A, and 0x8C must be neither 0x00 nor 0xFF for profile 1 to
            // count. Bank 0 is selected again at the end.
            uint dwSMBusValueBase = 0x80;
            uint dwSMBusValue = 0;
            uint pStateValue = 0;

            bSupported = false;

            // The direct path uses SMBus_Select_Mode and SMBus_RetrieveValues. The other platforms
            // use the _X99 register methods, which report a real state nibble alongside the byte.
            if (bSkylake || bAMD)
            {
                bStatus = SMBus_Select_Mode(ref dimm_index, 1);
                if (!bStatus)
                {
                    return;
                }

                bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                if (!bStatus)
                {
                    return;
                }

                // The direct path has no state nibble, so the state is set to 0x0C and the checks
                // below then depend on the byte alone.
                pStateValue = 0x0c;
            }
            else
            {
                // Mode 1 with bank 1 and then mode 0 with bank 1 are issued in this order before
                // reading. RetrieveDDR4_Exist uses the same pair with bank 0.
                SMBus_Select_Mode_X99(ref dimm_index, 1, 1);
                SMBus_Select_Mode_X99(ref dimm_index, 0, 1);
                SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
            }

            // The check goes on when either the byte or the state equals 0x0C. The direct path
            // forces the state to 0x0C, so only the _X99 path can stop here.
            if (dwSMBusValue != 0x0c && pStateValue != 0x0c)
            {
                return;
            }

            dwSMBusValueBase = dwSMBusValueBase + 1;

            if (bSkylake || bAMD)
            {
                bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                if (!bStatus)
                {
                    return;
                }

                pStateValue = 0x0c;
            }
            else
            {
                SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
            }

            // A state other than 0x0C, or a byte at 0x81 other than 0x4A, means no profile 1.
            if (pStateValue != 0x0c || dwSMBusValue != 0x4a)
            {
                bSupported = false;
            }
            else
            {
                // 0x81 + 11 = 0x8C. A value of 0x00 or 0xFF there is read as empty.
                dwSMBusValueBase = dwSMBusValueBase + 11;

                if (bSkylake || bAMD)
                {
                    bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                    if (!bStatus)
                    {
                        return;
                    }

                    pStateValue = 0x0c;
                }
                else
                {
                    SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
                }

                if (pStateValue == 0x0c && dwSMBusValue != 0x00 && dwSMBusValue != 0xff)
                {
                    bSupported = true;
                }
            }

            // Reached on every path that did not return early. It selects bank 0 again, using mode
            // 1 with bank 0 on the _X99 path.
            if (bSkylake || bAMD)
            {
                SMBus_Select_Mode(ref dimm_index, 0);
            }
            else
            {
                SMBus_Select_Mode_X99(ref dimm_index, 1, 0);
            }
        }

        /// <summary> Check ddr 4 xmp 2 status.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="bSupported">   [in,out] true if supported. </param>
        private void CheckDDR4_XMP2_Status(ref uint dimm_index, out bool bSupported)
        {
            bool bStatus = false;

            // Same sequence as the profile 1 check, except that the third byte is read from 0x81 +
            // 0x3A = 0xBB.
            uint dwSMBusValueBase = 0x80;
            uint dwSMBusValue = 0;
            uint pStateValue = 0;

            bSupported = false;

            if (bSkylake || bAMD)
            {
                bStatus = SMBus_Select_Mode(ref dimm_index, 1);
                if (!bStatus)
                {
                    return;
                }

                bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                if (!bStatus)
                {
                    return;
                }

                pStateValue = 0x0c;
            }
            else
            {
                SMBus_Select_Mode_X99(ref dimm_index, 1, 1);
                SMBus_Select_Mode_X99(ref dimm_index, 0, 1);
                SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
            }

            if (dwSMBusValue != 0x0c && pStateValue != 0x0c)
            {
                return;
            }

            dwSMBusValueBase = dwSMBusValueBase + 1;

            if (bSkylake || bAMD)
            {
                bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                if (!bStatus)
                {
                    return;
                }

                pStateValue = 0x0c;
            }
            else
            {
                SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
            }

            if (pStateValue != 0x0c || dwSMBusValue != 0x4a)
            {
                bSupported = false;
            }
            else
            {
                // 0x81 + 0x3A = 0xBB; the same 0x00 and 0xFF rule applies to this byte.
                dwSMBusValueBase = dwSMBusValueBase + 0x3a;

                if (bSkylake || bAMD)
                {
                    bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue);
                    if (!bStatus)
                    {
                        return;
                    }

                    pStateValue = 0x0c;
                }
                else
                {
                    SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusValueBase, out dwSMBusValue, out pStateValue);
                }

                if (pStateValue == 0x0c && dwSMBusValue != 0x00 && dwSMBusValue != 0xff)
                {
                    bSupported = true;
                }
            }

            if (bSkylake || bAMD)
            {
                SMBus_Select_Mode(ref dimm_index, 0);
            }
            else
            {
                SMBus_Select_Mode_X99(ref dimm_index, 1, 0);
            }
        }
    
        /// <summary> Retrieve ddr part number.</summary>
        /// <param name="dimm_index">           [in,out] Zero-based index of the dimm. </param>
        /// <param name="bIsExist">             [in,out] true if this ddr part number is exist. </param>
        /// <param name="strPartNumber">        [in,out] The part number. </param>
        private void RetrieveDDR_PartNumber(ref uint dimm_index, out bool bIsExist, out string strPartNumber)
        {
            // Decides whether a module sits in the slot, and may set bDDR3Series or bDDR4Series as
            // a side effect, which changes which XMP checks run later. On the direct SMBus
            // platforms, the DDR3 part-number read is tried and a success returns at once;
            // otherwise the DDR4 probe decides presence.
            bIsExist = false;
            strPartNumber = string.Empty;

            // A DDR4 module found here marks the DDR4 series for the whole object, not only for
            // this slot.
            RetrieveDDR4_Exist(ref dimm_index, out bIsExist);
            if (bIsExist)
            {
                bDDR4Series = true;
            }

            // When DDR3 is flagged, bIsExist reflects the 18-byte part-number read, and the DDR4
            // block below may overwrite it.
            if (bDDR3Series)
            {
                RetrieveDDR3_PartNumber(ref dimm_index, out bIsExist, out strPartNumber);
            }

            // For DDR4 no part-number bytes are read; the string is set to "Exist" when a module
            // is detected.
            if (bDDR4Series)
            {
                RetrieveDDR4_Exist(ref dimm_index, out bIsExist);
                if (bIsExist)
                {
                    strPartNumber = "Exist";
                }
            }

            // On Skylake, KabyLake or non-Intel systems, both kinds are probed whatever the
            // earlier flags say. A complete DDR3 part number sets bDDR3Series and returns;
            // otherwise presence comes from the DDR4 probe.
            if (bSkylake || bAMD)
            {
                RetrieveDDR3_PartNumber(ref dimm_index, out bIsExist, out strPartNumber);
                if (bIsExist)
                {
                    bDDR3Series = true;
                    strPartNumber = "Exist";
                    return;
                }

                RetrieveDDR4_Exist(ref dimm_index, out bIsExist);
                if (bIsExist)
                {
                    bDDR4Series = true;
                }
            }
        }

        /// <summary> Retrieve ddr 3 part number.</summary>
        /// <param name="dimm_index">           [in,out] Zero-based index of the dimm. </param>
        /// <param name="bIsExist">             [in,out] true if is exist. </param>
        /// <param name="strPartNumber">        [in,out] The part number. </param>
        private void RetrieveDDR3_PartNumber(ref uint dimm_index, out bool bIsExist, out string strPartNumber)
        {
            bool bStatus = false;

            SMBusCommand lSMBusCommand = new SMBusCommand(SMBusIoPort);
            byte bValue = 0;

            bIsExist = true;
            strPartNumber = string.Empty;

            // Reads 18 bytes, offsets 0x80 to 0x91, from the slot's device address.
            for (uint unit_remainder = 0x80; unit_remainder < 0x92; unit_remainder++)
            {
                bStatus = lSMBusCommand.ReadByte(0xa0 + (dimm_index * 2), unit_remainder, out bValue);
                if (bStatus == false)
                {
                    bIsExist = false;
                    return;
                }

                // A byte of 0x00 or 0xFF, like a failed read, means no part number. The string
                // keeps whatever was read before that byte.
                if (bValue == 0xff || bValue == 0)
                {
                    bIsExist = false;
                    return;
                }

                // Each byte becomes the character with the same code point, so the bytes are read
                // as Latin-1 text; values 1 to 254 are all valid code points.
                strPartNumber = strPartNumber + char.ConvertFromUtf32(bValue);
            }
        }

        /// <summary> Retrieve ddr 4 exist.</summary>
        /// <param name="dimm_index">           [in,out] Zero-based index of the dimm. </param>
        /// <param name="bIsExist">             [in,out] true if is exist. </param>
        private void RetrieveDDR4_Exist(ref uint dimm_index, out bool bIsExist)
        {
            bool bStatus = false;
            uint dwSMBusValue = 0;
            uint dwSMBusBank = 0x00;
            uint dwSMBusBase = 0x00;
            uint pStateValue = 0;

            // On the direct platforms, presence is byte 0 of the module after selecting bank 0:
            // any value except 0x00 or 0xFF counts.
            if (bSkylake || bAMD)
            {
                bIsExist = false;
                dwSMBusBank = 0;
                bStatus = SMBus_Select_Mode(ref dimm_index, dwSMBusBank);
                if (!bStatus)
                {
                    return;
                }

                bStatus = SMBus_RetrieveValues(ref dimm_index, ref dwSMBusBase, out dwSMBusValue);
                if (!bStatus)
                {
                    return;
                }

                if (dwSMBusValue != 0xff && dwSMBusValue != 0x00)
                {
                    bIsExist = true;
                    return;
                }
            }
            else
            {
                // Here dwSMBusBank is passed as the mode argument and dwSMBusBase as the bank, so
                // the calls are mode 1 with bank 0, then mode 0 with bank 0.
                bIsExist = false;
                dwSMBusBank = 0x01;
                dwSMBusBase = 0x00;
                SMBus_Select_Mode_X99(ref dimm_index, dwSMBusBank, dwSMBusBase);
                dwSMBusBank = 0x00;
                dwSMBusBase = 0x00;
                SMBus_Select_Mode_X99(ref dimm_index, dwSMBusBank, dwSMBusBase);

                // Reads offset 0. Only the state nibble decides presence; the byte value plays no
                // part.
                SMBus_RetrieveValues_X99(ref dimm_index, ref dwSMBusBase, out dwSMBusValue, out pStateValue);
                if (pStateValue == 0x0c)
                {
                    bIsExist = true;
                }
            }
        }

        #endregion

        #region SMBus
        /// <summary> Smbus select mode.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="iBank">        The bank. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private bool SMBus_Select_Mode(ref uint dimm_index, uint iBank)
        {
            bool bStatus = false;
            // The write goes to device 0x6C for bank 0 and to 0x6E for any other bank, with
            // command 0x00 and data 0x00. The slot index does not change the address.
            uint dev = 0x6c;
            SMBusCommand commandProtocal = new SMBusCommand(SMBusIoPort);
            byte pd = 0;

            if (iBank == 0)
            {
                pd = Convert.ToByte(dev + 0x00);
            }
            else
            {
                pd = Convert.ToByte(dev + 0x02);
            }

            bStatus = commandProtocal.WriteByte(pd, 0x00, 0x00);
            // The WriteByte result is overwritten with true, so callers such as
            // CheckDDR4_XMP1_Status go on to their reads whatever the write reported.
            bStatus = true;
            return bStatus;
        }

        /// <summary> Smbus retrieve values.</summary>
        /// <param name="dimm_index">       [in,out] Zero-based index of the dimm. </param>
        /// <param name="base_offset">      [in,out] The base offset. </param>
        /// <param name="pValue">           [in,out] The value. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private bool SMBus_RetrieveValues(ref uint dimm_index, ref uint base_offset, out uint pValue)
        {
            bool bStatus = false;
            uint dwSMBus = 0;
            byte bValue = 0;

            SMBusCommand commandProtocal = new SMBusCommand(SMBusIoPort);

            pValue = 0;

            // Slot n is read at device 0xA0 + 2n; for example, slot 2 is read at 0xA4.
            dwSMBus = 0xa0 + (dimm_index * 2);

            bStatus = commandProtocal.ReadByte(dwSMBus, base_offset, out bValue);
            if (bStatus == false)
            {
                return bStatus;
            }

            // The byte is widened to uint. After a failed read, pValue stays 0 and false is
            // returned.
            pValue = bValue;
            return bStatus;
        }

        /// <summary> Smbus select mode x 99.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="iMode">        The mode. </param>
        /// <param name="iBank">        The bank. </param>
        private unsafe void SMBus_Select_Mode_X99(ref uint dimm_index, uint iMode, uint iBank)
        {
            // Writes registers of bus 0xFF, device 0x13, function 0 through memory-mapped PCIe
            // configuration space. Mode 0 and mode 1 each rewrite the top byte of the second
            // dword, and mode 1 also writes a bank selector into the first dword. Any other mode
            // maps and unmaps without writing.
            uint lBusIndex = 0x000000ff;
            uint lDeviceIndex = 0x00000013;
            uint lFunctionIndex = 0x00000000;
            uint vOffset = 0x184;
            uint lAddress = 0x00000000;

            ulong handler = 0;
            uint value = 0;

            uint* pTargetAddr = null;
            uint* pTargetValue = null;

            ulong MappedDWORDSize = 8;

            // Slots 4 and up use the register pair 0x10 higher, at 0x194 instead of 0x184.
            if (dimm_index >= 0x04)
            {
                vOffset += 0x10;
            }

            // Without a PCIe base address, as the constructor leaves it when none was found, the
            // method returns before any access.
            lAddress = this.PCIeBaseAddress;
            if (lAddress == 0)
            {
                return;
            }

            // Bus, device and function go into bits 20, 15 and 12, as in PCIe memory-mapped
            // configuration. The part ORed into the base is 0x0FF98184, or 0x0FF98194 for slots 4
            // to 7.
            lAddress |= (lBusIndex << 20 | lDeviceIndex << 15 | lFunctionIndex << 12 | vOffset);

            // Eight bytes are mapped so that the two adjacent dwords at the register offset can be
            // reached. A handle of 0 means the mapping failed, and nothing is written.
            handler = NativeYccMethods.MapMemEx(lAddress, MappedDWORDSize);
            if (handler == 0)
            {
                return;
            }

            pTargetAddr = (UInt32*)handler;
            pTargetValue = (UInt32*)(handler + 4);

            // The low 24 bits of the second dword are kept and the top byte is replaced:
            // 0x12345678 becomes 0xAC345678 in mode 0, or 0x6C345678 in mode 1.
            value = (*pTargetValue) & 0xffffff;

            if (iMode == 0)
            {
                value = ((value) | 0xAC000000);

                *pTargetValue = value;
                // Each write is followed by a 10 ms pause before the next step.
                System.Threading.Thread.Sleep(10);
            }
            else if (iMode == 1)
            {
                value = ((value) | 0x6C000000);

                *pTargetValue = value;
                System.Threading.Thread.Sleep(10);

                // Bank 0 writes 0x86000000 and bank 1 writes 0x87000000 to the first dword; any
                // other bank leaves that dword untouched.
                if (iBank == 0)
                {
                    *pTargetAddr = 0x86000000;
                }
                else if (iBank == 1)
                {
                    *pTargetAddr = 0x87000000;
                }

                System.Threading.Thread.Sleep(10);
            }

            // The mapping is released on every path that created one.
            NativeYccMethods.UnMapMemEx(handler);
            handler = 0;
        }

        /// <summary> Smbus retrieve values x 99.</summary>
        /// <param name="dimm_index">   [in,out] Zero-based index of the dimm. </param>
        /// <param name="base_offset">  [in,out] The base offset. </param>
        /// <param name="pValue">       [in,out] The value. </param>
        /// <param name="pState">       [in,out] State of the value. </param>
        private unsafe void SMBus_RetrieveValues_X99(ref uint dimm_index, ref uint base_offset, out uint pValue, out uint pState)
        {
            // Requests one byte at base_offset for a slot through the register pair at 0x180
            // (0x190 for slots 4 to 7), waits 10 ms, then reads the result dword. pState gets the
            // top 4 bits and pValue the low byte, but only when the state is 0x0C; otherwise
            // pValue is 0.
            uint lBusIndex = 0x000000ff;
            uint lDeviceIndex = 0x00000013;
            uint lFunctionIndex = 0x00000000;
            uint vOffset = 0x180;
            uint lAddress = 0x00000000;

            ulong handler = 0;

            uint* pWriteAddr = null;
            uint* pTargetAddr = null;

            ulong MappedDWORDSize = 8;

            // Both outputs start at 0, so an early return or a slot index above 7 reports state 0,
            // which every caller treats as no data.
            pValue = 0;
            pState = 0;

            if (dimm_index >= 0x04)
            {
                vOffset += 0x10;
            }

            lAddress = this.PCIeBaseAddress;
            if (lAddress == 0)
            {
                return;
            }
            lAddress |= (lBusIndex << 20 | lDeviceIndex << 15 | lFunctionIndex << 12 | vOffset);

            handler = NativeYccMethods.MapMemEx(lAddress, MappedDWORDSize);
            if (handler == 0)
            {
                return;
            }

            // The request goes into the second dword, and the result is read from the first.
            pWriteAddr = (UInt32*)(handler + 4);

            // The top byte picks the slot within its group of four: 0x80, 0x81, 0x84 or 0x85. The
            // offset goes into bits 16 to 23, so slot 1 with offset 0x81 gives 0x81810000. An
            // offset above 0xFF would carry into the top byte; the offsets used in this class go
            // up to 0xBB.
            switch (dimm_index)
            {
                case 0x00:
                case 0x04:
                    *pWriteAddr = 0x80000000 | (base_offset << 16);
                    break;
                case 0x01:
                case 0x05:
                    *pWriteAddr = 0x81000000 | (base_offset << 16);
                    break;
                case 0x02:
                case 0x06:
                    *pWriteAddr = 0x84000000 | (base_offset << 16);
                    break;
                case 0x03:
                case 0x07:
                    *pWriteAddr = 0x85000000 | (base_offset << 16);
                    break;
            }

            System.Threading.Thread.Sleep(10);
            pTargetAddr = (uint*)handler;

            if (handler == 0)
            {
                return;
            }

            switch (dimm_index)
            {
                case 0x00:
                case 0x04:
                    // Example: a result of 0xC000004A gives state 0xC and value 0x4A; the middle
                    // bits are ignored.
                    pState = ((*pTargetAddr) & 0xf0000000) >> 28;
                    if (pState == 0x0c)
                    {
                        pValue = (*pTargetAddr) & 0xff;
                    }
                    else
                    {
                        pValue = 0;
                    }
                    break;
                case 0x01:
                case 0x05:
                    pState = ((*pTargetAddr) & 0xf0000000) >> 28;
                    if (pState == 0x0c)
                    {
                        pValue = (*pTargetAddr) & 0xff;
                    }
                    else
                    {
                        pValue = 0;
                    }
                    break;
                case 0x02:
                case 0x06:
                    pState = ((*pTargetAddr) & 0xf0000000) >> 28;
                    if (pState == 0x0c)
                    {
                        pValue = (*pTargetAddr) & 0xff;
                    }
                    else
                    {
                        pValue = 0;
                    }
                    break;
                case 0x03:
                case 0x07:
                    pState = ((*pTargetAddr) & 0xf0000000) >> 28;
                    if (pState == 0x0c)
                    {
                        pValue = (*pTargetAddr) & 0xff;
                    }
                    else
                    {
                        pValue = 0;
                    }
                    break;
            }

            // Unmapped before returning. The early returns above happen before any mapping exists.
            NativeYccMethods.UnMapMemEx(handler);
        }

        /// <summary> Reads a word.</summary>
        /// <param name="index">    Zero-based index of the. </param>
        /// <param name="data">     The data. </param>
        /// <param name="offset">   The offset. </param>
        /// <returns>   A ushort. </returns>
        private ushort ReadWord(uint index, uint data, ushort offset)
        {
            // Reads a 16-bit value as two halves through an index and data port pair: offset + 1
            // supplies the high byte, and offset supplies the low byte.
            ushort word = 0;
            ushort byte1 = 0;

            NativeYccMethods.gb_outpw(index, (ushort)(offset + 1));
            byte1 = NativeYccMethods.gb_inpw(data);

            NativeYccMethods.gb_outpw(index, Convert.ToUInt16(offset));
            word = NativeYccMethods.gb_inpw(data);

            // The high read is shifted left by 8 and cut to 16 bits, then ORed over the low read;
            // for example, 0x12 and 0x34 give 0x1234.
            word |= (ushort)(byte1 << 8);
            return word;
        }

        /// <summary> Retrieve pci word.</summary>
        /// <param name="busIndex">         Zero-based index of the bus. </param>
        /// <param name="deviceIndex">      Zero-based index of the device. </param>
        /// <param name="functionIndex">    Zero-based index of the function. </param>
        /// <param name="offset">           The offset. </param>
        /// <param name="pWordValue">       [in,out] The word value. </param>
        private void RetrievePciWord(uint busIndex, uint deviceIndex, uint functionIndex, uint offset, ref uint pWordValue)
        {
            // Reads one configuration word through ports 0xCF8 and 0xCFC, the PCI configuration
            // address and data ports. The result is 0 whenever PCIeBaseAddress is 0.
            uint absoluteV = 0;

            pWordValue = 0;

            absoluteV = this.PCIeBaseAddress;
            if (absoluteV == 0)
            {
                return;
            }

            // Bus, device and function go into bits 16, 11 and 8. For bus 0, device 0x1F, function
            // 3 and offset 0x20 the low part is 0xFB20 (0xFC20 for function 4), ORed into
            // PCIeBaseAddress.
            absoluteV |= (busIndex << 16 | deviceIndex << 11 | functionIndex << 8 | offset);

            NativeYccMethods.gb_outpd(0x0cf8, absoluteV);
            pWordValue = NativeYccMethods.gb_inpw(0x0cfc);
        }
        #endregion

        #region XMP Status
        /// <summary> Retrieve xmp supported status.</summary>
        /// <param name="XMPStatus">    [in,out] The xmp status. </param>
        private void RetrieveXMP_Supported_Status(out XMPOptions XMPStatus)
        {
            bool bStatus = false;
            string strDDR_PartNumber = string.Empty;
            string ptrDIMM_X_PartNumber = string.Empty;

            bool bSupportedOn_XMP1 = false;
            bool bSupportedOn_XMP2 = false;

            bool bFirstRetValue = false;

            SeriesChipsets lSeriesChipsets = SeriesChipsets.Unknow;

            // The chipset series is queried from the motherboard each time this method runs;
            // nothing is cached.
            Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref lSeriesChipsets);
            // Only the listed chipset series, or an AMD processor, are probed over SMBus. Every
            // other board reports no XMP support without touching the bus. (The 6-series, 7-series
            // and X79 this list also named have no member in SeriesChipsets, whose Intel 8-series
            // members are these.)
            if ((lSeriesChipsets != SeriesChipsets.Intel_Z87Series) && (lSeriesChipsets != SeriesChipsets.Intel_Z85Series) &&
                (lSeriesChipsets != SeriesChipsets.Intel_H81Series) && (lSeriesChipsets != SeriesChipsets.Intel_H86Series) &&
                (lSeriesChipsets != SeriesChipsets.Intel_H87Series) && (lSeriesChipsets != SeriesChipsets.Intel_Q85Series) &&
                (lSeriesChipsets != SeriesChipsets.Intel_Q87Series) && (lSeriesChipsets != SeriesChipsets.Intel_B85Series) &&
                (bAMD == false))
            {
                XMPStatus = XMPOptions.None;
                return;
            }

            // Slots 0 to 7 are tried in order, and the loop stops at the first slot that holds a
            // module, so only that module decides the result. With no module found, both flags
            // stay false and the result is None.
            for (uint loop_index = 0; loop_index < 8; loop_index++)
            {
                ptrDIMM_X_PartNumber = string.Empty;

                // Besides reporting presence, this call may set bDDR3Series or bDDR4Series, which
                // the XMP checks just below depend on.
                RetrieveDDR_PartNumber(ref loop_index, out bStatus, out ptrDIMM_X_PartNumber);
                if (bStatus)
                {
                    if (!bFirstRetValue)
                    {
                        bFirstRetValue = true;

                        // Profile 1 and profile 2 are checked separately. Each check switches
                        // banks and restores bank 0 on its own.
                        CheckDDR_XMP1_Status(ref loop_index, out bSupportedOn_XMP1);
                        CheckDDR_XMP2_Status(ref loop_index, out bSupportedOn_XMP2);
                    }

                    // The first part number read becomes the reference, and a different non-empty
                    // part number clears both profile flags.
                    if (strDDR_PartNumber == string.Empty)
                    {
                        strDDR_PartNumber = ptrDIMM_X_PartNumber;
                    }

                    if (strDDR_PartNumber != ptrDIMM_X_PartNumber && ptrDIMM_X_PartNumber != string.Empty)
                    {
                        bSupportedOn_XMP1 = false;
                        bSupportedOn_XMP2 = false;
                    }

                    break;
                }
            }

            // Both profiles give All, only profile 2 gives XMP2, only profile 1 gives XMP1, and
            // neither gives None. RetrieveConfiguration turns these into the 0, 1 and 2 choices.
            if (bSupportedOn_XMP1)
            {
                if (bSupportedOn_XMP2)
                {
                    XMPStatus = XMPOptions.All;
                    return;
                }
            }

            if (!bSupportedOn_XMP1)
            {
                if (bSupportedOn_XMP2)
                {
                    XMPStatus = XMPOptions.XMP2;
                    return;
                }
            }

            if (bSupportedOn_XMP1 && !bSupportedOn_XMP2)
            {
                XMPStatus = XMPOptions.XMP1;
                return;
            }

            XMPStatus = XMPOptions.None;
        }
        #endregion

    }

}
