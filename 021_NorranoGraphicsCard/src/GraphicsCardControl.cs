/*
 * Detects AMD and NVIDIA graphics adapters when constructed, then hands out per-adapter objects
 * and driver version strings. The constructor runs InitObjects, which creates one vendor finder
 * for each requested vendor, records whether either finder reports support and caches each
 * vendor's card count. GetObjects turns the matching finder's adapter info into AmdRadeonGpu or
 * NvidiaGpu items. Driver versions come from WMI Win32_VideoController queries, not from the
 * finders, so they do not depend on Supported. Dispose releases the finders that reported support
 * and marks the instance disposed.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Norrano.GraphicsCard
{
    using Norrano.GraphicsCard.Amd;
    using Norrano.GraphicsCard.Common;
    using Norrano.GraphicsCard.Nvidia;

    [Serializable]
    public class GraphicsCardControl : IDisposable
    {
        /// <summary>
        /// Created at most once, by InitAmdObjects. It stays null when AMD detection was not
        /// requested, and it is kept even when it reports no support.
        /// </summary>
        private AmdGpuFinder m_amdGpuFinder;
        private NvidiaGpuFinder m_nvdGpuFinder;

        /// <summary>
        /// Requests detection for both vendors.
        /// </summary>
        public GraphicsCardControl() : this(GraphicsCardDetectingTypes.Scan, GraphicsCardDetectingTypes.Scan) { }
        /// <summary>
        /// State is reset before InitObjects, so a failed detection leaves Supported false and both
        /// counts at zero.
        /// </summary>
        public GraphicsCardControl(GraphicsCardDetectingTypes amdProcedureType, GraphicsCardDetectingTypes nVidiaProcedureType)
        {
            this.Supported = false;
            this.AmdGpuCount = 0;
            this.NvidiaGpuCount = 0;
            this.IsDisposed = false;

            InitObjects(amdProcedureType, nVidiaProcedureType);
        }

        /// <summary>
        /// True when at least one vendor finder reported support; it does not say which vendor.
        /// </summary>
        public bool Supported { get; protected set; }

        public int AmdGpuCount { get; protected set; }

        public int NvidiaGpuCount { get; protected set; }

        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Fills the caller's existing list in place; the list reference itself is never replaced.
        /// </summary>
        public void GetObjects(ref List<AmdRadeonGpu> pAmdRadeonGPUs)
        {
            RetrieveAmdRadeonGpuObjects(ref pAmdRadeonGPUs);
        }

        public void GetObjects(ref List<NvidiaGpu> pNvidiaGPUs)
        {
            RetrieveNvidiaGpuObjects(ref pNvidiaGPUs);
        }

        /// <summary>
        /// Never throws. Any failure, including a controller whose DriverVersion is null, yields an
        /// empty string. Vendors other than ATI and NVIDIA also give an empty string.
        /// </summary>
        public void GetDriverVersion(GraphicsHardwareVendor vendor, out string pDriverVersion)
        {
            try
            {
                pDriverVersion = string.Empty;
                switch (vendor)
                {
                    case GraphicsHardwareVendor.ATI:
                        RetrieveDriverVersion4Amd(out pDriverVersion);
                        break;
                    case GraphicsHardwareVendor.NVIDIA:
                        RetrieveDriverVersion4Nvidia(out pDriverVersion);
                        break;
                    default: break;
                }
            }
            catch
            {
                pDriverVersion = string.Empty;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finders are disposed whether or not disposing is true, but only when they reported
        /// support. Setting IsDisposed makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                }

                ////////////////////////////////////////////////////////////
                // Release the NVIDIA objects

                if (m_nvdGpuFinder != null &&
                    m_nvdGpuFinder.Supported)
                {
                    // Releases the library instance the finder holds.
                    m_nvdGpuFinder.Dispose();
                }


                ////////////////////////////////////////////////////////////
                // Release the AMD objects

                if (m_amdGpuFinder != null &&
                    m_amdGpuFinder.Supported)
                {
                    m_amdGpuFinder.Dispose();
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Only Scan and Exist start detection for a vendor. Any other value leaves that vendor's
        /// finder null and its count at zero. Exceptions are swallowed and leave Supported false.
        /// </summary>
        private void InitObjects(GraphicsCardDetectingTypes amdProcedureType, GraphicsCardDetectingTypes nVidiaProcedureType)
        {
            bool bAmdResult = false;
            bool bNvResult  = false;

            try
            {
                this.Supported = false;

                switch (amdProcedureType)
                {
                    case GraphicsCardDetectingTypes.Scan:
                    case GraphicsCardDetectingTypes.Exist:
                        bAmdResult = this.InitAmdObjects();
                        break;
                }

                switch (nVidiaProcedureType)
                {
                    case GraphicsCardDetectingTypes.Scan:
                    case GraphicsCardDetectingTypes.Exist:
                        bNvResult = this.InitNvObjects();
                        break;
                }

                if (bAmdResult || bNvResult) this.Supported = true;
            }
            catch
            {
                this.Supported = false;
            }
        }

        private bool InitAmdObjects()
        {
            bool bResult = false;

            // An existing finder is reused, and its card count is not refreshed.
            if (m_amdGpuFinder != null)
            {
                bResult = m_amdGpuFinder.Supported;
                return bResult;
            }

            try
            {
                this.AmdGpuCount = 0;
                m_amdGpuFinder   = new AmdGpuFinder();
                // An unsupported finder keeps AmdGpuCount at zero, which later makes
                // RetrieveAmdRadeonGpuObjects return an empty list.
                if (!m_amdGpuFinder.Supported) return bResult;

                bResult = m_amdGpuFinder.Supported;

                this.AmdGpuCount = m_amdGpuFinder.GetGraphicsCardCount();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private bool InitNvObjects()
        {
            bool bResult = false;

            if (m_nvdGpuFinder != null)
            {
                bResult = m_nvdGpuFinder.Supported;
                return bResult;
            }

            try
            {
                this.NvidiaGpuCount = 0;

                bResult = false;
                // NvidiaGpuCount is only set after this assignment, so a nonzero count implies the
                // finder is not null; RetrieveNvidiaGpuObjects relies on that.
                m_nvdGpuFinder = new NvidiaGpuFinder();
                if (!m_nvdGpuFinder.Supported) return bResult;

                bResult = m_nvdGpuFinder.Supported;

                this.NvidiaGpuCount = m_nvdGpuFinder.GetGraphicsCardCount();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private void RetrieveAmdRadeonGpuObjects(ref List<AmdRadeonGpu> pAmdRadeonGPUs)
        {
            List<ADLAdapterInfo> devices = null;

            // The list is cleared before the support checks, so callers get an empty list rather
            // than old entries when AMD is unavailable.
            if (pAmdRadeonGPUs == null) return;
            if (pAmdRadeonGPUs.Count > 0) pAmdRadeonGPUs.Clear();

            if (!this.Supported) return;
            if (this.AmdGpuCount == 0) return;
            if (m_amdGpuFinder == null) return;

            try
            {
                devices = new List<ADLAdapterInfo>();
                m_amdGpuFinder.GetGraphicsCardInfo(ref devices);
                if (devices.Count == 0) return;

                foreach (var device in devices)
                {
                    // Adapter names are trimmed; the index and the PCI bus, device and function
                    // numbers are copied as given.
                    var gpu = new AmdRadeonGpu(device.AdapterName.Trim(), device.AdapterIndex, device.BusNumber, device.DeviceNumber, device.FunctionNumber);
                    pAmdRadeonGPUs.Add(gpu);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on both success and failure, and clears only the local temporary list, not
                // the caller's.
                if (devices != null && devices.Count > 0) devices.Clear();
            }
        }

        private void RetrieveNvidiaGpuObjects(ref List<NvidiaGpu> pNvidiaGPUs)
        {
            // These checks run before the list is cleared, so an unsupported or zero-count NVIDIA
            // state leaves the caller's list as it was.
            if (!this.Supported) return;
            if (this.NvidiaGpuCount == 0) return;
            if (pNvidiaGPUs == null) return;

            if (pNvidiaGPUs.Count > 0) pNvidiaGPUs.Clear();

            try
            {
                var gpus = new List<GraphicsAdapterInfo>();
                m_nvdGpuFinder.GetGraphicsCardInfo(ref gpus);

                foreach (var gpu in gpus)
                {
                    var device = new NvidiaGpu(gpu.AdapterName.Trim(), gpu.AdapterIndex, gpu.BusNumber, gpu.DeviceNumber, gpu.FunctionNumber);
                    pNvidiaGPUs.Add(device);
                }
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveDriverVersion4Amd(out string pDriverVersion)
        {
            string driverVersion = string.Empty;
            pDriverVersion = string.Empty;

            ////////////////////////////////////////////////
            // Query driver version (AMD chip)

            this.QueryDataWhereAdapterCompatibility("AMD", out driverVersion);
            // Falls back to matching the VideoProcessor name when no adapter's compatibility
            // string starts with AMD.
            if (!string.IsNullOrEmpty(driverVersion))
            {
                pDriverVersion = driverVersion;
            }
            else
            {
                this.QueryDataWhereVideoProcessor("AMD", out driverVersion);
                if (!string.IsNullOrEmpty(driverVersion))
                {
                    pDriverVersion = driverVersion;
                }
            }
        }


        private void RetrieveDriverVersion4Nvidia(out string pDriverVersion)
        {
            string driverVersion = string.Empty;
            pDriverVersion = string.Empty;

            ////////////////////////////////////////////////
            // Query driver version (NVIDIA chip)

            this.QueryDataWhereAdapterCompatibility("NVIDIA", out driverVersion);
            if (!string.IsNullOrEmpty(driverVersion))
            {
                pDriverVersion = driverVersion;
            }
            else
            {
                // The fallback matches processor names that start with GeForce instead of NVIDIA.
                this.QueryDataWhereVideoProcessor("GeForce", out driverVersion);
                if (!string.IsNullOrEmpty(driverVersion))
                {
                    pDriverVersion = driverVersion;
                }
            }
        }

        private void QueryDataWhereAdapterCompatibility(string keyword, out string pDriverVersion)
        {
            pDriverVersion = string.Empty;

            // LIKE with a trailing % is a prefix match, so the keyword matches any
            // AdapterCompatibility value that begins with it.
            string selectQuery = string.Format("SELECT * FROM Win32_VideoController WHERE AdapterCompatibility LIKE '{0}%'", keyword);
            ManagementObjectSearcher oSearch = new ManagementObjectSearcher(@"root\CIMV2", selectQuery);
            oSearch.Get();

            // Only the first matching controller is read. Any further matches are ignored, and
            // with no match the result stays empty.
            foreach (ManagementObject oReturn in oSearch.Get())
            {
                pDriverVersion = oReturn["DriverVersion"].ToString();
                break;
            }

            oSearch.Dispose();
        }

        private void QueryDataWhereVideoProcessor(string keyword, out string pDriverVersion)
        {
            pDriverVersion = string.Empty;

            // Same prefix match as above, but applied to the VideoProcessor property.
            string selectQuery = string.Format("SELECT * FROM Win32_VideoController WHERE VideoProcessor LIKE '{0}%'", keyword);
            ManagementObjectSearcher oSearch = new ManagementObjectSearcher(@"root\CIMV2", selectQuery);
            oSearch.Get();

            foreach (ManagementObject oReturn in oSearch.Get())
            {
                pDriverVersion = oReturn["DriverVersion"].ToString();
                break;
            }

            oSearch.Dispose();
        }
    }
}
