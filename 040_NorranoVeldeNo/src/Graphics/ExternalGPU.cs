/*
 * Detects a discrete graphics card by scanning PCI configuration space through ports 0xCF8 and
 * 0xCFC, then routes tuning requests to the NVIDIA or AMD manager that matches the vendor ID
 * found. GetData converts the manager's limits and current value for one control into a
 * TuningConfigData entry with a fixed application ID and title. SetData finds the entry with that
 * same ID in a save list and writes its value back through the manager. The vendor and manager are
 * chosen once in the constructor. Both public entry points throw NotSupportedException unless the
 * manager's Initial reported success.
 */
using Norrano.NativeAPI;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using Norrano.EasyFunctions.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics
{
    class ExternalGPU
    {
        /// <summary>
        /// Each ID tags the entry that GetData produces and is the key SetData searches for, so
        /// reads and writes for a control must use the same constant.
        /// </summary>
        private const byte APPID_VGA_CORE_FREQ = 0xA0;
        private const byte APPID_VGA_MEMORY_FREQ = 0xA1;
        private const byte APPID_VGA_CORE_VOLTAGE = 0xB0;
        private const byte APPID_VGA_POWER = 0xC0;

        public VGAVendor Vendor { get; private set; }

        /// <summary>
        /// Low 16 bits of the PCI identification dword, which is the vendor ID compared against
        /// 0x10de and 0x1002.
        /// </summary>
        public uint VendorID { get; private set; }

        /// <summary>
        /// The full dword read from configuration register 0, with the device ID in the upper 16
        /// bits and the vendor ID in the lower 16.
        /// </summary>
        public uint DeviceVendorID { get; private set; }

        public bool Supported { get; private set; }

        /// <summary>
        /// Number of functions found with the VGA class code. Only the first one's vendor ID is
        /// kept.
        /// </summary>
        public uint VGACardCount { get; private set; }

        private NvidiaGPU m_VGAMgr;
        private AtiGPU m_atiVGAMgr;

        /// <summary>
        /// Scans PCI, picks the vendor, and sets Supported from the manager's Initial result.
        /// Supported stays false if no card is found, if the scan throws (the exception is
        /// swallowed and the counts stay 0), or if the vendor is neither NVIDIA nor AMD, because
        /// result is then never set to 1.
        /// </summary>
        public ExternalGPU()
        {
            UInt32 cardCount = 0;
            UInt32 result = 0;
            UInt32 vendorId = 0;

            Vendor = VGAVendor.Unknown;

            try
            {
                RetrieveDeviceVendorId(out vendorId, out cardCount);
            }
            catch (Exception)
            {
                // nothing
            }

            DeviceVendorID = vendorId;
            VendorID = vendorId & 0xffff;
            VGACardCount = cardCount;

            // With no card, Vendor stays Unknown and no manager is created.
            if (cardCount > 0)
            {
                if (VendorID == 0x10de)
                {
                    // NVIDIA
                    Vendor = VGAVendor.nVidia;
                    m_VGAMgr = new NvidiaGPU();
                    m_VGAMgr.Initial(out result);
                }
                else if (VendorID == 0x1002)
                {
                    // AMD
                    Vendor = VGAVendor.ATi;
                    m_atiVGAMgr = new AtiGPU();
                    m_atiVGAMgr.Initial(out result);
                }

                Supported = (result == 1) ? true : false;
            }
        }

        /// <summary>
        /// Appends at most one entry for the requested control. Nothing is added when the manager's
        /// limits fail validation, or when voltage or power is requested for an AMD card, since
        /// those readers only fill data for NVIDIA. An unknown control type throws
        /// IndexOutOfRangeException.
        /// </summary>
        public virtual void GetData(VGA_CONTROL_TYPE setupControlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData tuningConfigData = null;

            if (!Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                switch (setupControlType)
                {
                    case VGA_CONTROL_TYPE.GPUFrequency:
                        RetrieveGPUClockData(out tuningConfigData);
                        break;
                    case VGA_CONTROL_TYPE.MemoryFrequency:
                        RetrieveMemoryClockData(out tuningConfigData);
                        break;
                    case VGA_CONTROL_TYPE.GPUVoltage:
                        RetrieveGPUVoltageData(out tuningConfigData);
                        break;
                    case VGA_CONTROL_TYPE.Power:
                        RetrievePowerData(out tuningConfigData);
                        break;
                    default:
                        throw new IndexOutOfRangeException();
                }

                // Null means the reader rejected the range or has no data for this vendor. The
                // list is left untouched in that case.
                if (tuningConfigData != null)
                {
                    pTunningConfigDatas.Add(tuningConfigData);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Uses PCI configuration mechanism 1. For every bus from 1 to 255, device from 0 to 15 and
        /// function from 0 to 7, it reads register 0x08 and counts functions whose class code is
        /// 0x030000 (display controller, VGA compatible). It also reads register 0 of the first
        /// match to get its device and vendor IDs.
        /// </summary>
        protected void RetrieveDeviceVendorId(out UInt32 pDeviceVendorId, out UInt32 pCardCount)
        {
            UInt64 pciAddress = 0;
            UInt64 pciFunctionAddress = 0x80000000;
            UInt32 classCodeDataVga = 0x30000;
            UInt32 busIndex = 0;
            UInt32 deviceIndex = 0;
            UInt32 functionIndex = 0;
            UInt32 classCode = 0;
            UInt32 vendorId = 0;
            UInt32 cardCount = 0;

            pDeviceVendorId = 0;
            pCardCount = 0;

            try
            {
                for (busIndex = 1; busIndex <= 0xff; busIndex++)
                {
                    for (deviceIndex = 0; deviceIndex <= 0x0f; deviceIndex++)
                    {
                        for (functionIndex = 0; functionIndex <= 0x07; functionIndex++)
                        {
                            pciAddress = pciFunctionAddress;
                            // Example: bus 1, device 0, function 0 gives 0x80000000 | 0x10000 |
                            // 0x08 = 0x80010008. Bit 31 enables the configuration access and the
                            // low byte selects the class-code register.
                            pciAddress |= (busIndex << 16) | (deviceIndex << 11) | (functionIndex << 8) | 0x08;
                            NativeYccMethods.gb_outpd(0xCF8, pciAddress);
                            classCode = NativeYccMethods.gb_inpd(0xCFC);
                            // The register holds the revision ID in its low byte. Shifting it out
                            // leaves base class, sub-class and programming interface, so 0x030000
                            // matches only a VGA-compatible display controller.
                            classCode >>= 8;

                            if (classCode == classCodeDataVga)
                            {
                                // Byte0 = Revision ID
                                // Byte1 = Register-Level Programming Interface
                                // Byte2 = Sub-Class Code
                                // Byte3 = Base-Class Code

                                // Get Vendor ID 
                                pciAddress = pciAddress - 0x08;

                                // Only the first matching function supplies the vendor ID. Later
                                // matches only raise the count.
                                if (vendorId == 0)
                                {
                                    NativeYccMethods.gb_outpd(0xCF8, (UInt32)pciAddress);
                                    vendorId = NativeYccMethods.gb_inpd(0xCFC);
                                }

                                cardCount++;
                            }
                        }
                    }
                }

                pCardCount = cardCount;
                pDeviceVendorId = vendorId;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the core clock entry from the active vendor's manager. It returns null if the
        /// maximum is below the minimum or the step is 0. Example: min 300, max 1000, step 1,
        /// current 500 and default 700 give one range 300..1000 in steps of 1, current 500 and
        /// default 700.
        /// </summary>
        private void RetrieveGPUClockData(out TuningConfigData pTunningConfigData)
        {
            // GPU Clock Value 

            int uiDefaultValue = 0;
            int uiMin = 0;
            int uiMax = 0;
            int uiStepSize = 0;
            int uiCurrentVal = 0;

            UInt32 baseVal = 0;
            UInt32 increVal = 0;
            UInt32 maxVal = 0;

            try
            {
                // Must be set before any early return, because the out parameter has to be
                // assigned on every path.
                pTunningConfigData = null;

                //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                if (Vendor == VGAVendor.nVidia)
                {
                    m_VGAMgr.GetGPUClock_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_VGAMgr.GetCurrentCoreClock(out uiCurrentVal);
                }
                else if (Vendor == VGAVendor.ATi)
                {
                    m_atiVGAMgr.GetGPUClock_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_atiVGAMgr.GetCurrentCoreClock(out uiCurrentVal);
                }

                // A negative value from the manager makes Convert.ToUInt32 throw
                // OverflowException, which is rethrown to the caller.
                baseVal = Convert.ToUInt32(uiMin);
                increVal = Convert.ToUInt32(uiStepSize);
                maxVal = Convert.ToUInt32(uiMax);

                // A manager whose Get*_Info falls back to step 1 never fails the step test. The
                // max-below-min test is what rejects bad limits, for example when a zero default
                // forced the max down to 0.
                if ((baseVal < 0) || (maxVal < baseVal) || (increVal == 0))
                {
                    return;
                }

                pTunningConfigData = new TuningConfigData();

                pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                {
                    BaseValue = baseVal,
                    Increment = increVal,
                    MaximumValue = maxVal,
                    Precision = 1,
                });

                // The current and default clocks are not checked against the range, so they may
                // fall outside it.
                pTunningConfigData.CurrentValue = Convert.ToUInt32(uiCurrentVal);
                pTunningConfigData.DefaultValue = Convert.ToUInt32(uiDefaultValue);
                pTunningConfigData.ApplicationId = APPID_VGA_CORE_FREQ;
                pTunningConfigData.Title = "Core Clock";
                pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                pTunningConfigData.IsEditable = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as the core clock reader, but it uses the memory clock queries and tags the
        /// entry with APPID_VGA_MEMORY_FREQ.
        /// </summary>
        private void RetrieveMemoryClockData(out TuningConfigData pTunningConfigData)
        {
            // Memory Clock Value 

            int uiDefaultValue = 0;
            int uiMin = 0;
            int uiMax = 0;
            int uiStepSize = 0;
            int uiCurrentVal = 0;


            UInt32 baseVal = 0;
            UInt32 increVal = 0;
            UInt32 maxVal = 0;

            try
            {
                pTunningConfigData = null;

                //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                if (Vendor == VGAVendor.nVidia)
                {
                    m_VGAMgr.GetMemoryClock_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_VGAMgr.GetCurrentMemoryClock(out uiCurrentVal);
                }
                else if (Vendor == VGAVendor.ATi)
                {
                    m_atiVGAMgr.GetMemoryClock_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_atiVGAMgr.GetCurrentMemoryClock(out uiCurrentVal);
                }

                baseVal = Convert.ToUInt32(uiMin);
                increVal = Convert.ToUInt32(uiStepSize);
                maxVal = Convert.ToUInt32(uiMax);

                if ((baseVal < 0) || (maxVal < baseVal) || (increVal == 0))
                {
                    return;
                }

                pTunningConfigData = new TuningConfigData();

                pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                {
                    BaseValue = baseVal,
                    Increment = increVal,
                    MaximumValue = maxVal,
                    Precision = 1,
                });

                pTunningConfigData.CurrentValue = Convert.ToUInt32(uiCurrentVal);
                pTunningConfigData.DefaultValue = Convert.ToUInt32(uiDefaultValue);
                pTunningConfigData.ApplicationId = APPID_VGA_MEMORY_FREQ;
                pTunningConfigData.Title = "Memory Clock";
                pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                pTunningConfigData.IsEditable = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only the NVIDIA manager supplies core voltage. For any other vendor the out value stays
        /// null and GetData adds nothing.
        /// </summary>
        private void RetrieveGPUVoltageData(out TuningConfigData pTunningConfigData)
        {
            // GPU Voltage Value 

            int uiDefaultValue = 0;
            int uiMin = 0;
            int uiMax = 0;
            int uiStepSize = 0;
            int uiCurrentVal = 0;

            UInt32 baseVal = 0;
            UInt32 increVal = 0;
            UInt32 maxVal = 0;

            try
            {
                pTunningConfigData = null;

                //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                if (Vendor == VGAVendor.nVidia)
                {
                    m_VGAMgr.GetCoreVoltage_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_VGAMgr.GetCurrentCoreVoltage(out uiCurrentVal);

                    baseVal = Convert.ToUInt32(uiMin);
                    increVal = Convert.ToUInt32(uiStepSize);
                    maxVal = Convert.ToUInt32(uiMax);

                    if ((baseVal < 0) || (maxVal < baseVal) || (increVal == 0))
                    {
                        return;
                    }

                    pTunningConfigData = new TuningConfigData();

                    pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = baseVal,
                        Increment = increVal,
                        MaximumValue = maxVal,
                        Precision = 1,
                    });

                    pTunningConfigData.CurrentValue = Convert.ToUInt32(uiCurrentVal);
                    pTunningConfigData.DefaultValue = Convert.ToUInt32(uiDefaultValue);
                    pTunningConfigData.ApplicationId = APPID_VGA_CORE_VOLTAGE;
                    pTunningConfigData.Title = "Core Voltage";
                    pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                    pTunningConfigData.IsEditable = true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Power data also comes only from the NVIDIA manager, and it uses the same min/max/step
        /// validation as the clock readers.
        /// </summary>
        private void RetrievePowerData(out TuningConfigData pTunningConfigData)
        {
            // GPU Power Value 

            int uiDefaultValue = 0;
            int uiMin = 0;
            int uiMax = 0;
            int uiStepSize = 0;
            int uiCurrentVal = 0;

            UInt32 baseVal = 0;
            UInt32 increVal = 0;
            UInt32 maxVal = 0;

            try
            {
                pTunningConfigData = null;

                //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                if (Vendor == VGAVendor.nVidia)
                {
                    m_VGAMgr.GetPower_Info(out uiDefaultValue, out uiMax, out uiMin, out uiStepSize);
                    m_VGAMgr.GetCurrentPower(out uiCurrentVal);

                    baseVal = Convert.ToUInt32(uiMin);
                    increVal = Convert.ToUInt32(uiStepSize);
                    maxVal = Convert.ToUInt32(uiMax);

                    if ((baseVal < 0) || (maxVal < baseVal) || (increVal == 0))
                    {
                        return;
                    }

                    pTunningConfigData = new TuningConfigData();

                    pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = baseVal,
                        Increment = increVal,
                        MaximumValue = maxVal,
                        Precision = 1,
                    });

                    pTunningConfigData.CurrentValue = Convert.ToUInt32(uiCurrentVal);
                    pTunningConfigData.DefaultValue = Convert.ToUInt32(uiDefaultValue);
                    pTunningConfigData.ApplicationId = APPID_VGA_POWER;
                    pTunningConfigData.Title = "Power";
                    pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                    pTunningConfigData.IsEditable = true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Dispatches on the control type in the same way as GetData. An unknown type throws
        /// IndexOutOfRangeException, and the call is rejected when Supported is false.
        /// </summary>
        public void SetData(VGA_CONTROL_TYPE type, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (!Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                switch (type)
                {
                    case VGA_CONTROL_TYPE.GPUFrequency:
                        UpdateGPUClockData(ref pSaveTunningConfigDatas);    // GPU Core Clock
                        break;
                    case VGA_CONTROL_TYPE.MemoryFrequency:
                        UpdateMemoryClockData(ref pSaveTunningConfigDatas); // Memory Clock
                        break;
                    case VGA_CONTROL_TYPE.GPUVoltage:
                        UpdateGPUVoltageData(ref pSaveTunningConfigDatas);  // GPU Voltage
                        break;
                    case VGA_CONTROL_TYPE.Power:
                        UpdatePowerData(ref pSaveTunningConfigDatas);  // GPU Power
                        break;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies only the first entry whose ID is APPID_VGA_CORE_FREQ and then stops. Entries
        /// with other IDs are ignored, and a list with no match changes nothing.
        /// </summary>
        private void UpdateGPUClockData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            foreach (SaveTunningConfigData pData in pSaveTunningConfigDatas)
            {
                if (pData.ApplicationId == APPID_VGA_CORE_FREQ)
                {
                    // CurrentValue is converted to int. A value above int.MaxValue makes
                    // Convert.ToInt32 throw OverflowException.
                    int ProposedSetting = Convert.ToInt32(pData.CurrentValue);

                    if (Vendor == VGAVendor.nVidia)
                    {
                        m_VGAMgr.SetNewCoreClock(ProposedSetting);

                    }
                    else if (Vendor == VGAVendor.ATi)
                    {
                        m_atiVGAMgr.SetNewCoreClock(ProposedSetting);
                    }

                    // Ends the loop after the first match, so duplicate entries after it are never
                    // applied.
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup as the core clock, keyed by APPID_VGA_MEMORY_FREQ and sent to the vendor's
        /// memory clock setter.
        /// </summary>
        private void UpdateMemoryClockData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            foreach (SaveTunningConfigData pData in pSaveTunningConfigDatas)
            {
                if (pData.ApplicationId == APPID_VGA_MEMORY_FREQ)
                {
                    int ProposedSetting = Convert.ToInt32(pData.CurrentValue);

                    if (Vendor == VGAVendor.nVidia)
                    {
                        m_VGAMgr.SetNewMemoryClock(ProposedSetting);
                    }
                    else if (Vendor == VGAVendor.ATi)
                    {
                        m_atiVGAMgr.SetNewMemoryClock(ProposedSetting);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The first matching voltage entry is consumed even for AMD cards, but only the NVIDIA
        /// manager is called.
        /// </summary>
        private void UpdateGPUVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            foreach (SaveTunningConfigData pData in pSaveTunningConfigDatas)
            {
                if (pData.ApplicationId == APPID_VGA_CORE_VOLTAGE)
                {
                    int ProposedSetting = Convert.ToInt32(pData.CurrentValue);

                    //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                    if (Vendor == VGAVendor.nVidia)
                    {
                        m_VGAMgr.SetNewCoreVoltage(ProposedSetting);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Power writes follow the voltage rule: the first match ends the search, and only NVIDIA
        /// applies the value.
        /// </summary>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            foreach (SaveTunningConfigData pData in pSaveTunningConfigDatas)
            {
                if (pData.ApplicationId == APPID_VGA_POWER)
                {
                    int ProposedSetting = Convert.ToInt32(pData.CurrentValue);

                    //Vendor ID = 0x1002(ATi) or == 0x10de(NVIDIA)
                    if (Vendor == VGAVendor.nVidia)
                    {
                        m_VGAMgr.SetNewPower(ProposedSetting);
                    }

                    break;
                }
            }
        }
    }
}
