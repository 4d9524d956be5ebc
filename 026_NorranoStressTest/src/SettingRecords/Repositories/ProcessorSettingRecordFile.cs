/*
 * Stores the run flag, the voltage reset flag and the ratio as one ProcessorOverclockFlag,
 * serialized to AutoTuneFlag.xml in an AutoTune folder under the working directory (the folder is
 * made hidden when it is created here). Every setter reads the whole object, changes one field and
 * writes the whole object back, so the other two fields keep their stored values. A missing or
 * unreadable file reads as a default object, with both flags off and a ratio of 0.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;
using System.IO;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.SettingRecords.Repositories
{
    using SystemManagement; 
    using Xml;

    internal class ProcessorSettingRecordFile : ProcessorSettingRecordAccessBase
    {
        #region field
        /// <summary>
        /// Get the file path.
        /// </summary>
        /// <value></value>
        public string FilePath { get; set; }
        #endregion // field

        #region method
        public ProcessorSettingRecordFile()
        {
            // Sets FilePath before any other member runs; Exists, RetrieveData and UpdateData all
            // depend on it.
            this.InitObjects("VeldeNo", "AutoTune");
        }

        #region property
        /// <summary>
        /// Get Exists
        /// </summary>
        /// <value></value>
        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FilePath))
                {
                    return false;
                }

                // Only the presence of the file decides this, not its content; a file that is
                // present but cannot be read still reports true, and RetrieveData catches the
                // failure later.
                return (System.IO.File.Exists(this.FilePath)) ? true : false;
            }
        }
        #endregion // property

        public override void EnableVoltageResetFlag(bool bEnable)
        {
            ProcessorOverclockFlag flag = null;

            this.RetrieveData(out flag);

            // With no readable file, start from defaults so the write below creates the file with
            // only this flag set.
            if (flag == null)
            {
                flag = new ProcessorOverclockFlag();
            }

            flag.VoltageResetFlag = Convert.ToUInt32(bEnable ? 0x1 : 0x0);

            this.UpdateData(flag);
        }

        public override bool IsEnableVoltageResetFlag()
        {
            bool result = false;
            ProcessorOverclockFlag flag = null;

            this.RetrieveData(out flag);

            if (flag == null)
            {
                return result;
            }

            // Only exactly 1 counts as enabled; any other stored value, such as 2, reads as false.
            result = flag.VoltageResetFlag == 0x1;
            return result;
        }

        public override void EnableRunFlag(bool bEnable)
        {
            ProcessorOverclockFlag flag = null;

            this.RetrieveData(out flag);

            if (flag == null)
            {
                flag = new ProcessorOverclockFlag();
            }

            flag.RunFlag = Convert.ToUInt32(bEnable ? 0x1 : 0x0);

            this.UpdateData(flag);
        }

        public override bool IsEnableRunFlag()
        {
            bool result = false;
            ProcessorOverclockFlag flag = null;

            this.RetrieveData(out flag);

            if (flag == null)
            {
                return result;
            }

            result = flag.RunFlag == 0x1;
            return result;
        }

        /// <summary>
        /// Runs two separate read-modify-write cycles: the run flag is cleared and saved, then the
        /// ratio is set to 0 and saved. The voltage reset flag stays as stored.
        /// </summary>
        public override void Reset()
        {
            this.EnableRunFlag(false);
            this.WriteRatio(0);
        }

        public override void Completed()
        {
            this.EnableVoltageResetFlag(false);
        }

        public override void WriteRatio(uint cpuRatio)
        {
            ProcessorOverclockFlag flag = null;

            this.RetrieveData(out flag);

            if (flag == null)
            {
                flag = new ProcessorOverclockFlag();
            }

            flag.Ratio = cpuRatio;

            this.UpdateData(flag);
        }

        public override void ReadRatio(out uint pCpuRatio)
        {
            ProcessorOverclockFlag flag = null;

            pCpuRatio = 0;

            this.RetrieveData(out flag);

            if (flag == null)
            {
                return;
            }

            pCpuRatio = flag.Ratio;
        }

        #region private method
        private void InitObjects(string productName, string subfolder)
        {
            var currentDirectory = string.Empty;
            var autoTuneDirectory = string.Empty;

            // Create directory when it is missing.
            currentDirectory = WorkingDirectory.GetCurrentDirectory(true);

            autoTuneDirectory = Path.Combine(currentDirectory, subfolder);

            if (!Directory.Exists(autoTuneDirectory))
            {
                // Directory.CreateDirectory also makes any missing parent folders; the new folder
                // is then marked hidden.
                Directory.CreateDirectory(autoTuneDirectory).Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                // Get the creation time of a well-known directory.
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(autoTuneDirectory));
            }

            // The flag file name is fixed, and ProcessorSettingRecord derives its configuration
            // file location from this path's directory.
            this.FilePath = Path.Combine(autoTuneDirectory, "AutoTuneFlag.xml");
        }

        private void RetrieveData(out ProcessorOverclockFlag pFlag)
        {
            pFlag = null;

            if (!this.Exists)
            {
                return;
            }

            try
            {
                pFlag = XmlGenerater.SerializeObjectFromXML<ProcessorOverclockFlag>(this.FilePath);
            }
            catch
            {
                // Any deserialization failure is reported as no data, so callers fall back to
                // defaults instead of seeing an exception.
                pFlag = null;
            }
        }

        private void UpdateData(ProcessorOverclockFlag newFlag)
        {
            if (string.IsNullOrEmpty(this.FilePath))
            {
                return;
            }

            // Whitespace-only paths are also rejected, so serialization never runs against a blank
            // path.
            if (string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }

            try
            {
                XmlGenerater.SerializeObjectToXML<ProcessorOverclockFlag>(newFlag, this.FilePath);
            }
            catch
            {
                // Write failures propagate to the caller, unlike read failures.
                throw;
            }
        }
        #endregion // private method
        #endregion // method
    }
}
