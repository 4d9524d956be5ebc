/*
 * Front end for the stress test's persisted settings. Initial chooses two back ends together: a
 * flag repository (file or registry) for the run flag, the voltage reset flag, Reset and
 * Completed, and a configuration streamer that stores a ProcessorOverclockConfiguration. The
 * constructor reads the core and thread counts once and then selects file storage. The ratio
 * methods here go through the configuration streamer, not through the repository's own ratio
 * value. Each flag and configuration method returns quietly when its back end is null.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;
using Norrano.Processor;
using Norrano.StressTest.SettingRecords.Repositories;
using Norrano.Xml;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.SettingRecords
{
    using Repository = Norrano.StressTest.SettingRecords.Repositories;
    using GenericConfigurationStreamer = Norrano.Xml.GenericConfigurationAccessBase<Norrano.StressTest.SettingRecords.ProcessorOverclockConfiguration>;
    using GenericConfigurationRegister = Norrano.Xml.GenericConfigurationRegister<Norrano.StressTest.SettingRecords.ProcessorOverclockConfiguration>;

    public class ProcessorSettingRecord
    {
        /// <summary>
        /// Set by Initial; after construction it holds the file repository unless Initial switches
        /// it.
        /// </summary>
        private ProcessorSettingRecordAccessBase m_recordCreater;
        /// <summary>
        /// Configuration store, paired with m_recordCreater and replaced together with it.
        /// </summary>
        private GenericConfigurationStreamer m_configurationStreamer;

        public ProcessorSettingRecord()
        {
            int temp_CoreCount = 0;
            int temp_ThreadCount = 0;

            // Starting from Unknow makes the Initial(File) call below differ from the current
            // type, so its early return does not skip the setup.
            this.RecordSaveType = RecordSaveTypes.Unknow;

            this.CoreCount = 0;
            this.ThreadCount = 0;
            // The counts come from one processor query; CoreCount later decides how many ratio
            // entries WriteRatio writes.
            ProcessorInterpretor.GetCoreThreadCount(out temp_CoreCount, out temp_ThreadCount);
            this.CoreCount = System.Convert.ToInt32(temp_CoreCount);
            this.ThreadCount = System.Convert.ToInt32(temp_ThreadCount);

            // Default operation is file.
            this.Initial(RecordSaveTypes.File);
        }

        public RecordSaveTypes RecordSaveType
        {
            get;
            protected set;
        }

        public int CoreCount
        {
            get;
            protected set;
        }

        public int ThreadCount
        {
            get;
            protected set;
        }

        // Methods
        public void Initial(RecordSaveTypes saveType)
        {
            // Don't do anything when save type is the same.
            if (this.RecordSaveType == saveType)
            {
                // Calling again with the current type keeps the existing repository and streamer.
                return;
            }

            this.RecordSaveType = saveType; // Save record  save type.

            // A save type other than the two cases below is recorded but leaves both back ends as
            // they were.
            switch (saveType)
            {
                case RecordSaveTypes.WindowsRegistry:
                    this.m_recordCreater = new Repository::ProcessorSettingRecordRegistry();
                    this.m_configurationStreamer = new GenericConfigurationRegister();

                    break;
                case RecordSaveTypes.File:
                    this.m_recordCreater = new Repository::ProcessorSettingRecordFile();
                    // The configuration XML sits in the same directory as the flag file, so both
                    // live in the AutoTune folder that the file repository prepares.
                    var configurationXmlFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName((this.m_recordCreater as Repository::ProcessorSettingRecordFile).FilePath), "ProcessorOverclockConfiguration.xml");

                    this.m_configurationStreamer = new GenericConfigurationFile<ProcessorOverclockConfiguration>(configurationXmlFilePath);
                    break;
            }
        }

        public void EnableVoltageResetFlag(bool bEnable)
        {
            if (this.m_recordCreater == null)
            {
                return;
            }

            this.m_recordCreater.EnableVoltageResetFlag(bEnable);
        }

        public bool IsEnableVoltageResetFlag()
        {
            bool result = false;

            if (this.m_recordCreater == null)
            {
                return result;
            }

            result = this.m_recordCreater.IsEnableVoltageResetFlag();
            return result;
        }

        public void EnableRunFlag(bool bEnable)
        {
            if (this.m_recordCreater == null)
            {
                return;
            }

            this.m_recordCreater.EnableRunFlag(bEnable);
        }

        public bool IsEnableRunFlag()
        {
            bool result = false;

            if (this.m_recordCreater == null)
            {
                return result;
            }

            result = this.m_recordCreater.IsEnableRunFlag();
            return result;
        }

        public void Reset()
        {
            if (this.m_recordCreater == null)
            {
                return;
            }

            this.m_recordCreater.Reset();
        }

        public void Completed()
        {
            if (this.m_recordCreater == null)
            {
                return;
            }

            this.m_recordCreater.Completed();
        }

        public void WriteRatio(uint cpuRatio)
        {
            ProcessorOverclockConfiguration overclockConfiguration = null;
            overclockConfiguration = new ProcessorOverclockConfiguration();

            // Reads the stored configuration first so that BaseClock and VCore are kept; only
            // CoreRatio is rebuilt.
            this.ReadOverclockConfiguration(ref overclockConfiguration);

            if (overclockConfiguration.CoreRatio.Count > 0)
            {
                overclockConfiguration.CoreRatio.Clear();
            }

            // One entry per physical core: with CoreCount 4 and cpuRatio 45 the list becomes [45,
            // 45, 45, 45].
            for (int i = 0; i < this.CoreCount; i++)
            {
                overclockConfiguration.CoreRatio.Add(cpuRatio);
            }

            this.WriteOverclockConfiguration(overclockConfiguration);
        }

        public void ReadRatio(out uint pCpuRatio)
        {
            ProcessorOverclockConfiguration overclockConfiguration = null;

            pCpuRatio = 0;

            overclockConfiguration = new ProcessorOverclockConfiguration();
            this.ReadOverclockConfiguration(ref overclockConfiguration);

            if (overclockConfiguration.CoreRatio.Count == 0)
            {
                return;
            }

            // Only the first core's ratio is reported; an absent or empty configuration yields 0.
            pCpuRatio = overclockConfiguration.CoreRatio[0];
        }

        public void ReadOverclockConfiguration(ref ProcessorOverclockConfiguration pCurrentConfiguration)
        {
            if (this.m_configurationStreamer == null)
            {
                return;
            }

            // When the store does not exist, the caller's object is left unchanged, so callers
            // pass a default instance.
            if (!this.m_configurationStreamer.Exists)
            {
                return;
            }

            this.m_configurationStreamer.Read(ref pCurrentConfiguration);
        }

        public void WriteOverclockConfiguration(ProcessorOverclockConfiguration newConfiguration)
        {
            if (this.m_configurationStreamer == null)
            {
                return;
            }

            // The write is skipped when the streamer reports that the store does not exist.
            if (!this.m_configurationStreamer.Exists)
            {
                return;
            }

            this.m_configurationStreamer.Write(newConfiguration);
        }
    }
}
