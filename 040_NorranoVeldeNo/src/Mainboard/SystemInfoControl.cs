/*
 * Gathers processor, memory, XMP and motherboard details by copying them into caller-supplied
 * objects or out parameters, and builds a memory frequency string from overclock tuning data. The
 * processor source is created at construction, while the motherboard source and the overclock
 * manager are created on first use when absent, so either constructor can be followed by any call.
 * IsFrequencyTextZero takes text shaped like the strings produced here, such as "3200 MHz", and
 * reports whether its number is zero.
 */
using Norrano.Processor;
using System;
using Norrano.EasyFunctions;
using Norrano.VeldeNo.Overclock;
using Norrano.VeldeNo.Overclock.Memory;
using Norrano.VeldeNo.CPU;
using System.Collections.Generic;
using Norrano.VeldeNo.DataStructure;
using System.Linq;
using System.Globalization;

namespace Norrano.VeldeNo.Mainboard
{
    public class SystemInfoControl
    {
        /// <summary>
        /// Created in InitObject for every instance and read by GetProcessorInfo and
        /// GetCurrentProcessorFrequency.
        /// </summary>
        private GenericCPU m_cpuInfo;
        /// <summary>
        /// Left null by InitObject and built by whichever of GetMotherboardInfo or
        /// IsSupportAutoTuning runs first; later calls reuse it.
        /// </summary>
        private Motherboard m_motherboardInfo;
		/// <summary>
		/// Set only when a manager is passed to the constructor; otherwise
		/// GetCurrentMemoryFrequency creates one the first time it runs.
		/// </summary>
		private OverclockControl m_overclockMgr;

        #region Construtors and Destructors
        public SystemInfoControl()
        {
            this.InitObject(null);
        }

		public SystemInfoControl(OverclockControl oOverclockManager)
        {
            this.InitObject(oOverclockManager);
        }

        /// <summary>
        /// Copies the processor fields one by one into the caller's object; because the parameter
        /// is passed by ref, the caller's own variable receives the values even if ProcessorInfo is
        /// a value type.
        /// </summary>
        public void GetProcessorInfo(ref Norrano.VeldeNo.CPU.ProcessorInfo pProcessorInfo)
        {
            try
            {
                pProcessorInfo.Name = this.m_cpuInfo.Name;
                pProcessorInfo.CodeName = this.m_cpuInfo.CodeName;
                pProcessorInfo.TDP = this.m_cpuInfo.TDP;
                pProcessorInfo.Socket = this.m_cpuInfo.Socket;
                pProcessorInfo.Technology = this.m_cpuInfo.Technology;
                pProcessorInfo.CoreVoltage = this.m_cpuInfo.CoreVoltage;
                pProcessorInfo.Specification = this.m_cpuInfo.Specification;
                pProcessorInfo.Family = this.m_cpuInfo.Family;
                pProcessorInfo.Model = this.m_cpuInfo.Model;
                pProcessorInfo.Stepping = this.m_cpuInfo.Stepping;
                pProcessorInfo.ExtFamily = this.m_cpuInfo.ExtFamily;
                pProcessorInfo.ExtModel = this.m_cpuInfo.ExtModel;
                pProcessorInfo.Revision = this.m_cpuInfo.Revision;
                pProcessorInfo.Instrcutions = this.m_cpuInfo.Instrcutions;
                pProcessorInfo.L1DataCache = this.m_cpuInfo.L1DataCache;
                pProcessorInfo.L1Trace = this.m_cpuInfo.L1Trace;
                pProcessorInfo.L2Cache = this.m_cpuInfo.L2Cache;
                pProcessorInfo.L3Cache = this.m_cpuInfo.L3Cache;
                pProcessorInfo.CoreCount = this.m_cpuInfo.CoreCount;
                pProcessorInfo.ThreadCount = this.m_cpuInfo.ThreadCount;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetCurrentProcessorFrequency(out string cpuFrequency, out string bclkFrequency, out string multipilier)
        {
            try
            {
                this.m_cpuInfo.GetCurrentFrequency(out cpuFrequency,
                                                     out bclkFrequency,
                                                     out multipilier);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Uses two tuning entries: ApplicationId 1 gives a base value, CurrentValue divided by the
        /// Precision of its first range, and ApplicationId 9 gives the multiplier. The result is
        /// base times multiplier over 100, cut to a whole number. For example, CurrentValue 10000
        /// with Precision 100 gives a base of 100, and a multiplier of 3200 then gives "3200 MHz".
        /// When several entries share an id, the last one seen wins.
        /// </summary>
        public void GetCurrentMemoryFrequency(out string pMemoryFrequency)
        {
			List<TuningConfigData> configurations;
			float baseFrequency = 0.0f;
			UInt64 multipiler = 0;
			UInt32 memFreqValue = 0;

			if (m_overclockMgr == null)
				m_overclockMgr = new OverclockControl();

            // Gives the out parameter a value before any step that can fail; a computed result
            // replaces it with whole MHz and no decimals.
            pMemoryFrequency = "0.00 MHz";

            try
            {
				configurations = new List<TuningConfigData>();
                m_overclockMgr.GetData(OVERCLOCK_CONTROL_TYPE.Frequency, ref configurations);

				foreach (TuningConfigData config in configurations)
				{
					switch (config.ApplicationId)
					{
						case 1:
							if ((config.CurrentValue > 0) && (config.ValueRanges[0].Precision > 0))
								baseFrequency = (float)(config.CurrentValue / config.ValueRanges[0].Precision);

							break;
						case 9:
							multipiler = config.CurrentValue;

							break;
					}
				}

				// A base of zero, from a missing entry, a zero CurrentValue or a zero Precision,
				// falls back to 100, so the multiplier alone sets the result; with no
				// ApplicationId 9 entry the multiplier stays 0 and the text becomes "0 MHz".
				if (baseFrequency == 0.0f)
					baseFrequency = 100.0f;

				memFreqValue = (UInt32)((baseFrequency * multipiler) / 100.0f);

				pMemoryFrequency = string.Concat(memFreqValue.ToString(), " MHz");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A new PhysicalMemory is made on each call here and in GetXMPInfos, so no memory state is
        /// kept between calls.
        /// </summary>
        public void GetMemoryInfos(ref MemoryInfoCollection pMemoryCollection)
        {
            try
            {
                PhysicalMemory memory = new PhysicalMemory();
                memory.GetMemoryInfo(ref pMemoryCollection);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void GetXMPInfos(ref Int32 XMP_Mode, ref Int32 Memory_Speed)
        {
            try
            {
                PhysicalMemory memory = new PhysicalMemory();
                memory.GetXMPInfo(ref XMP_Mode, ref Memory_Speed);

                return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetMotherboardInfo(ref MotherboardInfo pMotherboardInfo)
        {
            if (m_motherboardInfo == null)
            {
                m_motherboardInfo = new Motherboard();
            }

            try
            {
                pMotherboardInfo.Model = this.m_motherboardInfo.Model;
                pMotherboardInfo.BiosVersion = this.m_motherboardInfo.BiosVersion;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty text returns false without parsing. Otherwise only the part before the first space
        /// is parsed, so "0.00 MHz" gives 0 and returns true while "3200 MHz" returns false; text
        /// that is not a number makes float.Parse throw.
        /// </summary>
        public bool IsFrequencyTextZero(string frequencyText)
        {
            bool bRetValue = false;
			string[] strContents;
			float freqValue = 0.0f;

            if (frequencyText.Length == 0)
                return bRetValue;

			// The current culture is cloned before its separator is changed, so the culture used
			// by the rest of the process is left alone.
			CultureInfo _Culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
			_Culture.NumberFormat.CurrencyDecimalSeparator = ".";

			strContents = frequencyText.Split(' ');
			if (strContents.Count() == 1)
				freqValue = float.Parse(frequencyText, System.Globalization.NumberStyles.Any, _Culture);
			else
				freqValue = float.Parse(strContents[0], System.Globalization.NumberStyles.Any, _Culture);

			bRetValue = (freqValue == 0.0f) ? true : false;

            return bRetValue;
        } 

        public bool IsSupportAutoTuning()
        {
            if (m_motherboardInfo == null)
                m_motherboardInfo = new Motherboard();

            return m_motherboardInfo.IsSupportAutoTuning();
        }

		#endregion

        #region Private Methods
		/// <summary>
		/// Only a non-null manager replaces the field, so the parameterless constructor leaves it
		/// null for GetCurrentMemoryFrequency to fill. The motherboard reference is cleared so it
		/// is built on first use.
		/// </summary>
		private void InitObject(OverclockControl oOverclockManager)
        {
            try
            {
				if (oOverclockManager != null)
					m_overclockMgr = oOverclockManager;

				m_cpuInfo = new GenericCPU();

                m_motherboardInfo = null;
            }
            catch (Exception)
            {
                throw;
            }
        }
		#endregion
	}
}
