using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Text;
using Microsoft.Win32;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// Intel processor: the die code name from the signature, the package/core/graphics/DRAM power
    /// from the RAPL energy counters, and the integrated graphics adapter. Used by 045
    /// (HardwareMonitor, SystemInfoControl).
    /// </summary>
    public class IntelCPU : GenericCPU
    {
        private const uint MSR_RAPL_POWER_UNIT = 0x606;
        private const uint MSR_PKG_ENERGY_STATUS = 0x611;
        private const uint MSR_DRAM_ENERGY_STATUS = 0x619;
        private const uint MSR_PP0_ENERGY_STATUS = 0x639;
        private const uint MSR_PP1_ENERGY_STATUS = 0x641;
        private const uint GT_PERF_STATUS = 0x5948;
        private const string DISPLAY_CLASS_KEY = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}";

        private static readonly KeyValuePair<IntelEnergySensorTypes, uint>[] m_energyStatusRegisters =
        {
            new KeyValuePair<IntelEnergySensorTypes, uint>(IntelEnergySensorTypes.CpuPackage, MSR_PKG_ENERGY_STATUS),
            new KeyValuePair<IntelEnergySensorTypes, uint>(IntelEnergySensorTypes.CpuCores, MSR_PP0_ENERGY_STATUS),
            new KeyValuePair<IntelEnergySensorTypes, uint>(IntelEnergySensorTypes.CpuGraphics, MSR_PP1_ENERGY_STATUS),
            new KeyValuePair<IntelEnergySensorTypes, uint>(IntelEnergySensorTypes.CpuDRAM, MSR_DRAM_ENERGY_STATUS),
        };

        private List<IntelEnergyCounter> m_lastEnergyCounters = new List<IntelEnergyCounter>();

        #region Construct and Destuct
        public IntelCPU()
        {
            UInt32 processorSignature = this.ProcessorSignature;
            UInt32 processorFeatureFlags = 0;
            ProcessorVendors vendor = ProcessorVendors.Intel;
            IntelCodeNames codeName = IntelCodeNames.Unknown;
            ulong value = 0;

            // The signature falls back to WMI, then to the cached identification, when the base
            // class has not filled it in.
            if (processorSignature == 0)
            {
                this.RetrieveProcessorSignatureByWmi(out processorSignature, out processorFeatureFlags);
            }
            if (processorSignature == 0)
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);
            }
            this.ProcessorSignature = processorSignature;

            IntelCPUParser.ToCodeName(processorSignature, out codeName);
            this.DieCodeName = codeName.ToString();

            this.SupportPowerEnergyStatus = (NativeYccMethodWrapper.ReadMSR(MSR_RAPL_POWER_UNIT, out value) == 0)
                                         && (NativeYccMethodWrapper.ReadMSR(MSR_PKG_ENERGY_STATUS, out value) == 0);
        }
        #endregion

        #region Public properties
        public string DieCodeName { get; protected set; }

        /// <summary>True when the RAPL power unit and the package energy counter can be read.</summary>
        public bool SupportPowerEnergyStatus { get; protected set; }
        #endregion

        #region Public methods
        /// <summary>
        /// One entry per RAPL domain whose counter can be read, with the power drawn since this
        /// object last read that counter (energy units of 1/2^ESU joule, MSR 0x606 bits 12:8; the
        /// 32-bit counters wrap). A counter's first reading gives 0 W.
        /// </summary>
        public void GetEnergyConsumption(ref List<IntelEnergyConsumption> pEnergyConsumptions)
        {
            ulong powerUnit = 0;
            ulong value = 0;

            if (pEnergyConsumptions == null)
            {
                return;
            }
            if (pEnergyConsumptions.Count > 0)
            {
                pEnergyConsumptions.Clear();
            }

            if (NativeYccMethodWrapper.ReadMSR(MSR_RAPL_POWER_UNIT, out powerUnit) != 0)
            {
                return;
            }
            double joulesPerCount = 1.0 / Math.Pow(2, (powerUnit >> 8) & 0x1F);

            foreach (KeyValuePair<IntelEnergySensorTypes, uint> register in m_energyStatusRegisters)
            {
                if (NativeYccMethodWrapper.ReadMSR(register.Value, out value) != 0)
                {
                    continue;
                }

                IntelEnergyCounter current = new IntelEnergyCounter()
                {
                    Type = register.Key,
                    Value = (UInt32)(value & 0xFFFFFFFF),
                    DetectTime = DateTime.Now
                };
                IntelEnergyConsumption consumption = new IntelEnergyConsumption()
                {
                    Type = register.Key,
                    DetectTime = current.DetectTime,
                    EnergyConsumed = 0
                };

                int index = FindProcessorData.IndexOf(register.Key, ref m_lastEnergyCounters);
                if (index >= 0)
                {
                    IntelEnergyCounter last = m_lastEnergyCounters[index];
                    double seconds = (current.DetectTime - last.DetectTime).TotalSeconds;
                    if (seconds > 0)
                    {
                        consumption.EnergyConsumed = unchecked(current.Value - last.Value) * joulesPerCount / seconds;
                    }
                    m_lastEnergyCounters[index] = current;
                }
                else
                {
                    m_lastEnergyCounters.Add(current);
                }

                pEnergyConsumptions.Add(consumption);
            }
        }

        public void GetTitle(IntelEnergySensorTypes type, ref string pTitle)
        {
            switch (type)
            {
                case IntelEnergySensorTypes.CpuPackage:
                    pTitle = "CPU Package";
                    break;
                case IntelEnergySensorTypes.CpuCores:
                    pTitle = "CPU Cores";
                    break;
                case IntelEnergySensorTypes.CpuGraphics:
                    pTitle = "CPU Graphics";
                    break;
                case IntelEnergySensorTypes.CpuDRAM:
                    pTitle = "CPU DRAM";
                    break;
                default:
                    pTitle = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// The first Intel adapter WMI Win32_VideoController lists; null when there is none.
        /// </summary>
        public void GetGraphicsInfo(out IntegratedGraphicsProcessorInfo pGraphicsInfo)
        {
            pGraphicsInfo = null;

            using (ManagementClass videoControllers = new ManagementClass("Win32_VideoController"))
            {
                foreach (ManagementObject adapter in videoControllers.GetInstances())
                {
                    string compatibility = Convert.ToString(adapter["AdapterCompatibility"]);
                    if (compatibility.IndexOf("Intel", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        continue;
                    }

                    pGraphicsInfo = new IntegratedGraphicsProcessorInfo()
                    {
                        Name = Convert.ToString(adapter["Name"]),
                        AdapterCompatibility = compatibility,
                        AdapterRam = Convert.ToUInt32(adapter["AdapterRAM"]),
                        AdapterDACType = Convert.ToString(adapter["AdapterDACType"]),
                        DriverDate = (adapter["DriverDate"] == null) ? DateTime.MinValue : ManagementDateTimeConverter.ToDateTime(adapter["DriverDate"].ToString()),
                        DriverVersion = Convert.ToString(adapter["DriverVersion"]),
                        IsEnable = (Convert.ToUInt16(adapter["ConfigManagerErrorCode"]) == 0)
                    };
                    break;
                }
            }
        }

        /// <summary>
        /// The video BIOS string the Intel display driver records under its device class key
        /// (HardwareInformation.BiosString); empty when there is none.
        /// </summary>
        public void GetGraphicsBiosVersion(out string pVideoBiosVersion)
        {
            pVideoBiosVersion = string.Empty;

            using (RegistryKey classKey = Registry.LocalMachine.OpenSubKey(DISPLAY_CLASS_KEY))
            {
                if (classKey == null)
                {
                    return;
                }

                foreach (string name in classKey.GetSubKeyNames())
                {
                    using (RegistryKey adapterKey = classKey.OpenSubKey(name))
                    {
                        if (adapterKey == null)
                        {
                            continue;
                        }

                        string provider = Convert.ToString(adapterKey.GetValue("ProviderName"));
                        if (provider.IndexOf("Intel", StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            continue;
                        }

                        object biosString = adapterKey.GetValue("HardwareInformation.BiosString");
                        byte[] unicodeText = biosString as byte[];
                        pVideoBiosVersion = (unicodeText != null) ? Encoding.Unicode.GetString(unicodeText).TrimEnd('\0') : Convert.ToString(biosString);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The graphics clock from GT_PERF_STATUS (GTTMMADR of 0:2.0 + 0x5948, bits 17:9 the ratio
        /// in 50/3 MHz units), as "NNN.NN Mhz"; "0.00 Mhz" without integrated graphics.
        /// </summary>
        public void GetCurrentGraphicsFrequency(out string pGraphicsFrequency)
        {
            PCIAddress graphics = new PCIAddress(0, 2, 0);
            IntPtr mapped = IntPtr.Zero;
            UInt32 status = 0;
            float frequency = 0;

            pGraphicsFrequency = "0.00 Mhz";

            if ((PCIConfigurationSpaceAccess.ReadUInt32(graphics, 0x00) & 0xFFFF) != 0x8086)
            {
                return;
            }

            UInt64 gttmmadr = PCIConfigurationSpaceAccess.ReadUInt32(graphics, 0x10) & 0xFFFFFFF0UL;
            if (gttmmadr == 0)
            {
                return;
            }

            mapped = NativeYccMethodWrapper.MapMem((uint)(gttmmadr + GT_PERF_STATUS), 4);
            if (mapped == IntPtr.Zero)
            {
                return;
            }
            try
            {
                unsafe
                {
                    status = *(UInt32*)mapped.ToPointer();
                }
            }
            finally
            {
                NativeYccMethodWrapper.UnMapMem(mapped, 4);
            }

            frequency = ((status >> 9) & 0x1FF) * 50.0f / 3.0f;
            pGraphicsFrequency = string.Format(CultureInfo.GetCultureInfo("en-US"), "{0:F2} Mhz", frequency);
        }
        #endregion
    }
}
