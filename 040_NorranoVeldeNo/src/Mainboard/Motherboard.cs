/*
 * Identifies the mainboard. It reads the model and BIOS version from a BIOS data record, then
 * reads a 32-bit identifier from PCI configuration space through ports 0xCF8 and 0xCFC and maps it
 * to a SeriesChipsets value. On Intel CPUs the identifier comes from bus 0, device 0x1F, function
 * 0. On other vendors it comes from device 0x14, function 3, and the chipset is then chosen from
 * the CPU's extended family rather than from the identifier. The constructor runs these steps in
 * order and keeps the results in properties with protected setters, while GetSeriesChipsets
 * repeats the lookup without an instance.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS.BDR;
using Norrano.Processor;
using Norrano.EasyFunctions;
using Norrano.VeldeNo;
using Norrano.VeldeNo.CPU;
using Norrano.NativeAPI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Norrano.VeldeNo.Mainboard
{
    internal class Motherboard
    {
        /// <summary>
        /// These values are compared against the dword read at PCI configuration offset 0, whose
        /// upper 16 bits hold the device ID and lower 16 bits the vendor ID.
        /// </summary>
        private const UInt32 VAL_Z97SERIES = 0x8CC48086;
        private const UInt32 VAL_H97SERIES = 0x8CC68086;

        private const UInt32 VAL_Z87SERIES = 0x8C448086;
        private const UInt32 VAL_Z85SERIES = 0x8C468086;
        private const UInt32 VAL_H81SERIES = 0x8C5C8086;
        private const UInt32 VAL_H86SERIES = 0x8C498086;
        private const UInt32 VAL_H87SERIES = 0x8C4A8086;
        private const UInt32 VAL_Q85SERIES = 0x8C4C8086;
        private const UInt32 VAL_Q87SERIES = 0x8C4E8086;
        private const UInt32 VAL_B85SERIES = 0x8C508086;
        private const UInt32 VAL_X79SERIES = 0x1D418086;
        private const UInt32 VAL_X99SERIES = 0x8D478086;

        private const UInt32 VAL_AM2SERIES = 0x1002;
        private const UInt32 VAL_AM3SERIES = 0x11002;
        private const UInt32 VAL_FM1SERIES = 0x21002;
        private const UInt32 VAL_FM2SERIES = 0x31002;
        private const UInt32 VAL_AM3PLUSSERIES = 0x41002;
        private const UInt32 VAL_FM2PLUSSERIES = 0x51002;


        /// <summary>
        /// Holds the identifiers that CheckAutoTuningSupportStatus accepts; the constructor fills
        /// it through InitAutoTuningVariables.
        /// </summary>
        private List<UInt32> m_autoTuningSupportList;

        /// <summary>
        /// The order matters because RetrieveChipsetInfo needs the series number read just before
        /// it. The series number is read through the device-0x1F path with no vendor check. On a
        /// non-Intel CPU, RetrieveChipsetInfo only tests that value for zero, so any nonzero read
        /// still lets the family-based mapping run, while a zero read leaves Chipset as Unknow.
        /// </summary>
        public Motherboard() {
            string strModel;
            string strBiosVersion;
            UInt32 seriesNumber = 0;
            SeriesChipsets chipsetInfo = SeriesChipsets.Unknow;

            RetrieveBoardInfo(out strModel, out strBiosVersion);
            this.BiosVersion = strBiosVersion;
            this.Model = strModel;

            RetrieveMotherboardSeriesNumber(out seriesNumber);
            this.SeriesNumber = seriesNumber;

            RetrieveChipsetInfo(seriesNumber, out chipsetInfo);
            this.Chipset = chipsetInfo;

            InitAutoTuningVariables();
        }

        public string Model { get; protected set; }

        public string BiosVersion { get; protected set; }

        public UInt32 SeriesNumber { get; protected set; }

        public SeriesChipsets Chipset { get; protected set; }

        public bool IsSupportAutoTuning() {
            bool isSupport = false;
            
            return isSupport;
        }

        /// <summary>
        /// This static variant needs no instance: it picks the PCI read by CPU vendor, then maps
        /// the result. When it returns, pChipsetInfo has been overwritten, so the value the caller
        /// passed in is ignored.
        /// </summary>
        public static void GetSeriesChipsets(ref SeriesChipsets pChipsetInfo) {
            UInt32 seriesNumber = 0;
            SeriesChipsets chipsetInfo = SeriesChipsets.Unknow;
            GenericCPU cpu = new GenericCPU();

            if (cpu.Vendor == ProcessorVendors.Intel) {
                Motherboard.RetrieveMotherboardSeriesNumber(out seriesNumber);
            }
            else {
                Motherboard.RetrieveAMDMotherboardSeriesNumber(out seriesNumber);
            }

            pChipsetInfo = SeriesChipsets.Unknow;
            Motherboard.RetrieveChipsetInfo(seriesNumber, out chipsetInfo);
            pChipsetInfo = chipsetInfo;
        }

        /// <summary>
        /// Clearing first means a second call rebuilds the same eight entries instead of appending
        /// duplicates.
        /// </summary>
        private void InitAutoTuningVariables() {
            if (m_autoTuningSupportList == null) {
                m_autoTuningSupportList = new List<UInt32>();
            }

            if (m_autoTuningSupportList.Count > 0) {
                m_autoTuningSupportList.Clear();
            }

            m_autoTuningSupportList.Add(0x1E448086);
            m_autoTuningSupportList.Add(0x1E498086);
            m_autoTuningSupportList.Add(0x1E4A8086);
            m_autoTuningSupportList.Add(0x1E478086);
            m_autoTuningSupportList.Add(VAL_Z87SERIES);
            m_autoTuningSupportList.Add(VAL_Z97SERIES);
            m_autoTuningSupportList.Add(VAL_H97SERIES);
            m_autoTuningSupportList.Add(0x88888086);
        }

        /// <summary>
        /// The second StringBuilder receives the text returned by the native board API. The first
        /// is passed but never read, and any exception from the native call is rethrown unchanged.
        /// </summary>
        private void RetrieveBiosVersion(out string pBiosVersion) {
            StringBuilder bufReserved = new StringBuilder(255);
            StringBuilder bufBiosVersion = new StringBuilder(255);
            pBiosVersion = string.Empty;
            try {
                Norrano.NativeAPI.NativeMbApi.GBFunc(16, 0, bufReserved, bufBiosVersion);
                pBiosVersion = bufBiosVersion.ToString();
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Same pattern as RetrieveBiosVersion with a different request code; only the second
        /// buffer is read back.
        /// </summary>
        private void RetrieveModel(out string pModel) {
            StringBuilder bufReserved = new StringBuilder(255);
            StringBuilder bufModel = new StringBuilder(255);
            pModel = string.Empty;
            try {
                Norrano.NativeAPI.NativeMbApi.GBFunc(2, 0, bufReserved, bufModel);
                pModel = bufModel.ToString();
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// The model and version come from BIOSDataRecordAid; RetrieveModel and RetrieveBiosVersion are
        /// not used for this.
        /// </summary>
        private void RetrieveBoardInfo(out string pModel, out string pBiosVersion) {
            BIOSDataRecordAid bdr = new BIOSDataRecordAid();
            bdr.GetMotherboardInfo(out pModel, out pBiosVersion);
        }

        /// <summary>
        /// A zero series number returns Unknow before the CPU is queried. On Intel, the exact
        /// identifier selects the value, with Z97 folding into Intel_Z87Series and H97 into
        /// Intel_H87Series. An identifier with no branch, such as VAL_X79SERIES, stays Unknow. On
        /// other vendors the identifier is not compared at all, and the CPU's ExtFamily string
        /// decides.
        /// </summary>
        private static void RetrieveChipsetInfo(UInt32 seriesNumber, out SeriesChipsets pChipsetInfo) {
            pChipsetInfo = SeriesChipsets.Unknow;
            if (seriesNumber == 0) {
                return;
            }
            GenericCPU cpu = new GenericCPU();

            if (cpu.Vendor == ProcessorVendors.Intel) {
                if (seriesNumber == VAL_Z87SERIES || seriesNumber == VAL_Z97SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_Z87Series;
                    return;
                }

                if (seriesNumber == VAL_Z85SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_Z85Series;
                    return;
                }

                if (seriesNumber == VAL_H81SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_H81Series;
                    return;
                }

                if (seriesNumber == VAL_H86SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_H86Series;
                    return;
                }

                if (seriesNumber == VAL_H87SERIES || seriesNumber == VAL_H97SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_H87Series;
                    return;
                }

                if (seriesNumber == VAL_Q85SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_Q85Series;
                    return;
                }

                if (seriesNumber == VAL_Q87SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_Q87Series;
                    return;
                }

                if (seriesNumber == VAL_B85SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_B85Series;
                    return;
                }

                if (seriesNumber == VAL_X99SERIES) {
                    pChipsetInfo = SeriesChipsets.Intel_X99Series;
                    return;
                }
            }
            else {
                // String.Compare is case-sensitive here, so a lowercase "0f", or "F" without its
                // leading zero, falls through every branch and leaves Unknow.
                if (String.Compare(cpu.ExtFamily, "0F") == 0) {
                    pChipsetInfo = SeriesChipsets.AMD_AM2Series;
                    return;
                }
                else if (String.Compare(cpu.ExtFamily, "10") == 0) {
                    pChipsetInfo = SeriesChipsets.AMD_AM3Series;
                    return;
                }
                else if (String.Compare(cpu.ExtFamily, "12") == 0 || String.Compare(cpu.ExtFamily, "14") == 0) {
                    pChipsetInfo = SeriesChipsets.AMD_FM1Series;
                    return;
                }
                else if (String.Compare(cpu.ExtFamily, "15") == 0) {
                    // Family "15" is split by the extended model, parsed as hex. For example,
                    // ExtModel "02" gives 2, which is below 0x10, so the result is AM3Plus; "13"
                    // gives 0x13 = 19, so the result is FM2Plus. A non-hex ExtModel makes
                    // int.Parse throw FormatException.
                    decimal value = 0;
                    value = int.Parse(cpu.ExtModel, NumberStyles.HexNumber);

                    if (value < 0x10) {
                        pChipsetInfo = SeriesChipsets.AMD_AM3PlusSeries;
                        return;
                    }

                    pChipsetInfo = SeriesChipsets.AMD_FM2PlusSeries;
                    return;
                }
                else if (String.Compare(cpu.ExtFamily, "16") == 0) {
                    pChipsetInfo = SeriesChipsets.AMD_FM2PlusSeries;
                    return;
                }
            }

        }

        /// <summary>
        /// Builds a PCI configuration mechanism 1 address: bit 31 enables the access, followed by
        /// the bus, device, function and register fields. With bus 0, device 0x1F, function 0 and
        /// register 0, the result is 0x80000000 | (0x1F &lt;&lt; 11) = 0x8000F800.
        /// </summary>
        private static void RetrieveMotherboardSeriesNumber(out UInt32 pSeriesNumber) {
            UInt32 _PCI_CONFIG_WINIO_BUS_PCI0 = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_VID = 0;
            UInt32 buf = 0x80000000;
            UInt32 address = 0;
            UInt32 vendorId = 0;

            try {
                pSeriesNumber = 0;
                _PCI_CONFIG_WINIO_BUS_PCI0 = 0x0;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE = 0x1F;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC = 0x0;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_VID = 0x00;


                address = buf;
                address |= (_PCI_CONFIG_WINIO_BUS_PCI0 << 16) |
                            (_REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE << 11) |
                            (_REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC << 8) |
                            _REGISTRY_BUS_PCI_CONFIG_WINIO_VID;

                // Writing the address to 0xCF8 selects the register, and the dword read from 0xCFC
                // returns its contents, so the write must come before the read.
                NativeYccMethods.gb_outpd(0x0CF8, address);
                vendorId = NativeYccMethods.gb_inpd(0x0CFC);

                // A zero read leaves pSeriesNumber at 0, which RetrieveChipsetInfo maps to Unknow.
                if (vendorId == 0) {
                    return;
                }

                pSeriesNumber = vendorId;
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Performs the same read as RetrieveMotherboardSeriesNumber at device 0x14, function 3,
        /// giving 0x80000000 | (0x14 &lt;&lt; 11) | (3 &lt;&lt; 8) = 0x8000A300.
        /// </summary>
        private static void RetrieveAMDMotherboardSeriesNumber(out UInt32 pSeriesNumber) {
            UInt32 _PCI_CONFIG_WINIO_BUS_PCI0 = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC = 0;
            UInt32 _REGISTRY_BUS_PCI_CONFIG_WINIO_VID = 0;
            UInt32 buf = 0x80000000;
            UInt32 address = 0;
            UInt32 vendorId = 0;

            try {
                pSeriesNumber = 0;
                _PCI_CONFIG_WINIO_BUS_PCI0 = 0x0;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE = 0x14;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC = 0x3;
                _REGISTRY_BUS_PCI_CONFIG_WINIO_VID = 0x00;

                address = buf;
                address |= (_PCI_CONFIG_WINIO_BUS_PCI0 << 16) |
                            (_REGISTRY_BUS_PCI_CONFIG_WINIO_DID_BRIDGE << 11) |
                            (_REGISTRY_BUS_PCI_CONFIG_WINIO_FUNC_BRIDGE_LPC << 8) |
                            _REGISTRY_BUS_PCI_CONFIG_WINIO_VID;

                NativeYccMethods.gb_outpd(0x0CF8, address);
                vendorId = NativeYccMethods.gb_inpd(0x0CFC);

                if (vendorId == 0) {
                    return;
                }

                pSeriesNumber = vendorId;

            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Reads the identifier again from hardware through the device-0x1F path instead of using
        /// SeriesNumber, then scans the list for an exact match. An empty list returns false
        /// without any port access.
        /// </summary>
        private void CheckAutoTuningSupportStatus(out bool bSupported) {
            UInt32 seriesNum = 0;
            bSupported = false;
            if (m_autoTuningSupportList.Count == 0) {
                return;
            }
            try {
                RetrieveMotherboardSeriesNumber(out seriesNum);
                foreach (UInt32 vid in m_autoTuningSupportList) {
                    if (vid == seriesNum) {
                        bSupported = true;
                        break;
                    }
                }
            }
            catch {
                throw;
            }
        }
    }
}
