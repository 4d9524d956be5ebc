/*
 * Reports AMD integrated graphics details from WMI video-controller data, and helps derive an MMIO
 * base from PCI configuration space. GetInfo tries one adapter-compatibility query and then two
 * video-processor queries in a fixed order, and the first one that returns a driver version fills
 * the result. Frequency and video BIOS version are not read from hardware here: they come back as
 * 0 and an empty string.
 */
using System;

using Norrano.Win32.YCC;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.ComputerSystemHardware.Processor.Amd.Graphics
{
    public class AmdIntegratedGraphicsBase : IntegratedGraphicsBase
    {
        #region Construct and Destruct
        public AmdIntegratedGraphicsBase()
            : base()
        {
            // Starts disabled with no MMIO base. Nothing in this class sets either value later, so
            // subclasses must do it.
            this.IsEnable = false;
            this.MMIOBaseAddress = 0;
        }
        #endregion

        #region Public properties
        public UInt32 MMIOBaseAddress { get; set; }
        #endregion
 
        #region Override access methods
        public override void GetFrequency(out float pCurrentFrequency)
        {
            pCurrentFrequency = (float)0;
        }

        /// <summary>
        /// When none of the three queries returns a driver version, pInfo is still a new, non-null
        /// object with default field values.
        /// </summary>
        public override void GetInfo(out IntegratedGraphicsProcessorInfo pInfo)
        {
            pInfo = new IntegratedGraphicsProcessorInfo();

            string name = string.Empty;
            string AdapterCompatibility = string.Empty;
            UInt32 AdapterRam = 0;
            string AdapterDACType = string.Empty;
            string DriverVersion = string.Empty;
            string pDriverDate = string.Empty;

            // First tries the adapter-compatibility string; the video-processor queries below run
            // only if this one finds no driver version.
            this.QueryDataWhereAdapterCompatibility("Advanced Micro Devices, Inc.", 
                                                    out name, 
                                                    out AdapterCompatibility,
                                                    out AdapterRam,
                                                    out AdapterDACType,
                                                    out pDriverDate, 
                                                    out DriverVersion);
            // A non-empty driver version is the only test of a match. Name or other fields being
            // empty does not stop the result from being used.
            if(!String.IsNullOrEmpty(DriverVersion))
            {
                DateTime driverDate;

                pInfo.Name = name;
                pInfo.AdapterCompatibility = AdapterCompatibility;
                pInfo.AdapterRam = AdapterRam;
                pInfo.AdapterDACType = AdapterDACType;
                pInfo.DriverVersion = DriverVersion;
                // The WMI date string is converted to a DateTime before it is stored.
                this.WmiDateTimeToDateTime(pDriverDate, out driverDate);
                pInfo.DriverDate = driverDate;
                return;
            }

            this.QueryDataWhereVideoProcessor("AMD", out name, out AdapterCompatibility, out AdapterRam, out AdapterDACType, out pDriverDate, out DriverVersion);
            if (!String.IsNullOrEmpty(DriverVersion))
            {
                DateTime driverDate;

                pInfo.Name = name;
                pInfo.AdapterCompatibility = AdapterCompatibility;
                pInfo.AdapterRam = AdapterRam;
                pInfo.AdapterDACType = AdapterDACType;
                pInfo.DriverVersion = DriverVersion;
                this.WmiDateTimeToDateTime(pDriverDate, out driverDate);
                pInfo.DriverDate = driverDate;
                return;
            }

            // Last fallback, matching the longer video-processor name.
            this.QueryDataWhereVideoProcessor("AMD Radeon Graphics Processor", out name, out AdapterCompatibility, out AdapterRam, out AdapterDACType, out pDriverDate, out DriverVersion);
            if (!String.IsNullOrEmpty(DriverVersion))
            {
                DateTime driverDate;

                pInfo.Name = name;
                pInfo.AdapterCompatibility = AdapterCompatibility;
                pInfo.AdapterRam = AdapterRam;
                pInfo.AdapterDACType = AdapterDACType;
                pInfo.DriverVersion = DriverVersion;
                this.WmiDateTimeToDateTime(pDriverDate, out driverDate);
                pInfo.DriverDate = driverDate;
                return;
            }
        }

        public override void GetVideoBiosVersion(out string pVideoBiosVersion)
        {
            pVideoBiosVersion = string.Empty;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Reads the dword at offset 0x48 of PCI bus 0, device 0, function 0, and clears bit 0. For
        /// example, a raw 0x12345679 gives 0x12345678. A zero read or any exception gives 0.
        /// </summary>
        protected void RetrieveMmioBaseAddress(out UInt32 pMmioBaseAddress)
        {
            UInt32 mmioBaseAddress = 0;

            pMmioBaseAddress = 0;
            try
            {
                PCIAddress pciAddress = new PCIAddress(0, 0, 0);

                mmioBaseAddress = PCIConfigurationSpaceAccess.ReadUInt32(pciAddress, 0x48);
                if (mmioBaseAddress == 0)
                {
                    return;
                }
                pMmioBaseAddress = mmioBaseAddress & 0xFFFFFFFE;
            }
            catch
            {
                pMmioBaseAddress = 0;
            }
        }

        /// <summary>
        /// Always returns false here.
        /// </summary>
        protected bool CheckExist()
        {
            return false;
        }
        #endregion
    }
}
