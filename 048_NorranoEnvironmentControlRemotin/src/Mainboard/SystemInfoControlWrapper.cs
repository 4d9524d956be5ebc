namespace Norrano.EnvironmentControl.Remoting.Mainboard
{
    using System;
    using Common.Mainboard;

    /// <summary>
    /// The wrapper of system information controller, include all action methods that provided to outside.
    /// </summary>
    [Serializable]
    public class SystemInfoControlWrapper
        : MarshalByRefObject, ISystemInfoControlWrapper
    {
        /// <summary>
        /// The target system information control
        /// </summary>
        private Norrano.EnvironmentControl.Mainboard.SystemInfoControl m_systemInfoMgr;

        /// <summary>
        /// The cached information of memory modules
        /// </summary>
        private MemoryInfoCollection m_memoryInfos;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Norrano.EnvironmentControl.Remoting.Mainboard.SystemInfoControlWrapper" />
        /// class.
        /// Create a system information control.
        /// </summary>
        public SystemInfoControlWrapper()
        {
            // The manager is created once and kept for the life of this remoted object.
            m_systemInfoMgr = new Norrano.EnvironmentControl.Mainboard.SystemInfoControl();
            // This starts empty, and an empty cache is what makes GetMemoryInfos query the
            // manager.
            m_memoryInfos = new MemoryInfoCollection();
        }

        #region ISystemInfoControlWrapper Members

        /// <summary>
        /// Gets the information of the processor current used.
        /// </summary>
        /// <param name="pProcessorInfo">The p processor information.</param>
        public void GetProcessorInfo(
                                               ref ProcessorInfo pProcessorInfo)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetProcessorInfo(ref pProcessorInfo);
        }

        /// <summary>
        /// Gets the current processor clock.
        /// </summary>
        /// <param name="pCpuFrequency">The frequency of CPU(clock).</param>
        /// <param name="pBclkFrequency">The BCLK frequency.</param>
        /// <param name="pMultipilier">The multiplier of the processor.</param>
        public void GetCurrentProcessorFrequency(out string pCpuFrequency,
                                                             out string pBclkFrequency,
                                                             out string pMultipilier)
        {
            // The defaults follow the "0.00 MHz" form that IsFrequencyTextZero checks for, so
            // callers can spot a missing reading.
            pCpuFrequency = string.Format("0.00 MHz");
            pBclkFrequency = string.Format("0.00 MHz");
            // This gives "0", the multiplier text returned when there is no manager.
            pMultipilier = string.Format("{0}", 0);

            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetCurrentProcessorFrequency(out pCpuFrequency,
                                                                  out pBclkFrequency,
                                                                  out pMultipilier);
        }

        /// <summary>
        /// Get the current frequency of the processor includes CPU clock, Multiplier and ,BCLK frequency
        /// and memory frequency.
        /// </summary>
        /// <param name="pCpuFrequency">The frequency of CPU(clock).</param>
        /// <param name="pBclkFrequency">The BCLK frequency.</param>
        /// <param name="pMultipilier">The multiplier of the processor.</param>
        /// <param name="pMemoryFrequency">The frequency of memory.</param>
        public void GetCurrentProcessorFrequency(
            out string pCpuFrequency,
            out string pBclkFrequency,
            out string pMultipilier,
            out string pMemoryFrequency)
        {
            pCpuFrequency = string.Format("0.00 MHz");
            pBclkFrequency = string.Format("0.00 MHz");
            pMultipilier = string.Format("{0}", 0);
            pMemoryFrequency = string.Format("0.00 MHz");

            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetCurrentProcessorFrequency(
                                                           out pCpuFrequency,
                                                           out pBclkFrequency,
                                                           out pMultipilier,
                                                           out pMemoryFrequency);
        }

        /// <summary>
        /// Gets the current processor ratio.
        /// </summary>
        /// <param name="pCpuRatio">The current highest ratio of the processor.</param>
        public void GetCurrentProcessorRatio(out uint pCpuRatio)
        {
            pCpuRatio = 0;

            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetCurrentProcessorRatio(out pCpuRatio);
        }

        /// <summary>
        /// Get the information of the memory module.
        /// </summary>
        /// <param name="pMemoryInfos">The p memory infos.</param>
        public void GetMemoryInfos(
                                            ref MemoryInfoCollection pMemoryInfos)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            // Memory modules are read only while the cache is empty; once it is filled, later
            // calls return the cached list and never read again.
            if (m_memoryInfos != null &&
                 m_memoryInfos.Count == 0)
            {
                // If the manager replaces the collection through ref with null, the Count check
                // below throws a NullReferenceException.
                m_systemInfoMgr.GetMemoryInfos(
                                                              ref m_memoryInfos);
            }

            // If nothing was found, the caller's collection is left exactly as it was passed in.
            if (m_memoryInfos.Count == 0)
            {
                return;
            }

            // The caller gets copies, so changes made through the remote reference cannot reach
            // the cache.
            CloneMemoryInfo(
                         ref m_memoryInfos,
                         ref pMemoryInfos);
        }

        /// <summary>
        /// Gets the memory infos.
        /// </summary>
        /// <param name="bCommandLine">if set to <c>true</c> use the command line interface to get, otherwise,
        /// use system "System.Management" or "Microsoft.VisualBasic.Devices" API.
        /// </param>
        /// <param name="pMemoryInfos">The p memory infos.</param>
        public void GetMemoryInfos(
                                            bool bCommandLine,
                                            ref MemoryInfoCollection pMemoryInfos)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            // Both overloads share one cache, so after the first successful fill the bCommandLine
            // argument has no effect.
            if (m_memoryInfos != null &&
                 m_memoryInfos.Count == 0)
            {
                // The cache is filled by whichever overload runs first while it is still empty.
                m_systemInfoMgr.GetMemoryInfos(
                                                              bCommandLine,
                                                              ref m_memoryInfos);
            }

            if (m_memoryInfos.Count == 0)
            {
                return;
            }

            CloneMemoryInfo(
                         ref m_memoryInfos,
                         ref pMemoryInfos);
        }

        /// <summary>
        /// Get the information of the mainboard.
        /// </summary>
        /// <param name="pMotherboardInfo">The p motherboard information.</param>
        public void GetMotherboardInfo(
                                                ref MotherboardInfo pMotherboardInfo)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetMotherboardInfo(
                                                           ref pMotherboardInfo);
        }

        /// <summary>
        /// check the frequency text is zero.
        /// </summary>
        /// <param name="frequencyText">The frequency text for test.</param>
        /// <returns>
        /// True means the frequency text is "0.00 MHz".
        /// </returns>
        public bool IsFrequencyTextZero(string frequencyText)
        {
            if (m_systemInfoMgr == null)
            {
                return false;
            }

            return m_systemInfoMgr.IsFrequencyTextZero(frequencyText);
        }

        /// <summary>
        /// Gets the memory ratio (current frequency/ original frequency).
        /// </summary>
        /// <param name="pMemoryRatio">The p memory ratio: the value means percent.</param>
        public void GetMemoryRatio(ref float pMemoryRatio)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetMemoryRatio(
                                                    ref pMemoryRatio);
        }

        /// <summary>
        /// Gets the information of the integrated graphics.
        /// </summary>
        /// <param name="pIntegratedGraphicsInfo">The p integrated graphics information.</param>
        public void GetIntegratedGraphicsInfo(
                                                            ref IntegratedGraphicsInfo pIntegratedGraphicsInfo)
        {
            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetIntegratedGraphicsInfo(
                                                                       ref pIntegratedGraphicsInfo);
        }

        /// <summary>
        /// Gets the integrated graphics BIOS version.
        /// </summary>
        /// <param name="pVideoBiosVersion">The p video bios version.</param>
        public void GetIntegratedGraphicsBiosVersion(
                                                                   out string pVideoBiosVersion)
        {
            pVideoBiosVersion = string.Empty;

            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetIntegratedGraphicsBiosVersion(
                                                                          out pVideoBiosVersion);
        }

        /// <summary>
        /// Gets the current integrated graphics frequency.
        /// </summary>
        /// <param name="pGraphicsFrequency">The p graphics frequency.</param>
        public void GetCurrentIntegratedGraphicsFrequency(
                                                                        out string pGraphicsFrequency)
        {
            // The default frequency is "0.00 MHz", so IsFrequencyTextZero treats an unavailable
            // reading as zero.
            pGraphicsFrequency = "0.00 MHz";

            if (m_systemInfoMgr == null)
            {
                return;
            }

            m_systemInfoMgr.GetCurrentIntegratedGraphicsFrequency(
                                                                                out pGraphicsFrequency);
        }
        #endregion

        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>
        /// Always <c>null</c>, so the remoted instance lives without a lease.
        /// </returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Private Methods

        /// <summary>
        /// Clone the information of the memory from source infomation to destination infomation.
        /// </summary>
        /// <param name="sourceInfos">The source infos.</param>
        /// <param name="destinationInfos">The destination infos.</param>
        private void CloneMemoryInfo(
                                                        ref MemoryInfoCollection sourceInfos,
                                                        ref MemoryInfoCollection destinationInfos)
        {
            // An empty source leaves the destination untouched rather than cleared.
            if (sourceInfos == null ||
                 sourceInfos.Count == 0)
            {
                return;
            }

            // The caller has to supply the collection; a null destination is not allocated here
            // and stays null.
            if (destinationInfos == null)
            {
                return;
            }

            if (destinationInfos.Count > 0)
            {
                // The destination is cleared before copying, so it ends up holding exactly the
                // cached modules.
                destinationInfos.Clear();
            }

            // If a copy fails partway, the destination keeps only the entries added before the
            // failure.
            try
            {

                foreach (MemoryInfo memoryInfo in sourceInfos)
                {
                    // we can not use the system API to create the instance for remoting.
                    // so we need to create the instance manually.
                    destinationInfos.Add(
                                                        new MemoryInfo
                                                        {
                                                            Title = memoryInfo.Title,
                                                            Capacity = memoryInfo.Capacity,
                                                            Date = memoryInfo.Date,
                                                            Manufacture = memoryInfo.Manufacture,
                                                            MaxFrequency = memoryInfo.MaxFrequency,
                                                            Type = memoryInfo.Type,
                                                            PartNumber = memoryInfo.PartNumber,
                                                            SerialNumber = memoryInfo.SerialNumber
                                                        });
                }
            }
            catch
            {
                //although has ecxception we need skip it(don't break the remoting channel).
            }
        }

        #endregion
    }
}
