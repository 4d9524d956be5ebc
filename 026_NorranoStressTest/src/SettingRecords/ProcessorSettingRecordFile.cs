/*
 * Keeps a processor overclock record (run flag, voltage reset flag and ratio) as one XML file in a
 * subfolder of the directory that WorkingDirectory.GetCurrentDirectory returns. The constructor
 * fixes the file path once. Each setter reads the whole record, makes a fresh one if none could be
 * read, changes one field and writes the whole record back, so the other fields keep their values.
 * Getters return false or 0 when the file is missing or cannot be read back.
 */
using System;
using System.IO;
using Norrano.Xml;
using Norrano.SystemManagement;

namespace Norrano.StressTest.SettingRecords
{
    /// <summary>
    /// Record flag by file
    /// </summary>
    class ProcessorSettingRecordFile : ProcessorSettingRecordAccessBase
    {
        // instance interface
        public ProcessorSettingRecordFile()
        {
            // Runs before any other member, so FilePath is set and the folder exists before the
            // first read or write.
            InitObjects("VeldeNo", "AutoTune");
        }

        /// <summary>
        /// path of the flag file
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// to check if the flag file exists
        /// instance interface
        /// </summary>
        public override bool Exists
        {
            get
            {
                // With no path there is no file, so RetrieveData reports no record.
                if (string.IsNullOrEmpty(FilePath))
                {
                    return false;
                }
                return File.Exists(FilePath);
            }
        }

        /// <summary>
        /// instance interface
        /// </summary>
        /// <param name="bEnable"></param>
        public override void EnableVoltageResetFlag(bool bEnable)
        {
            ProcessorOverclockFlag myFlag = null;
            // Null here means the file is absent or unreadable; the new record then gives the
            // other fields whatever ProcessorOverclockFlag's constructor sets.
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                myFlag = new ProcessorOverclockFlag();
            }
            // Stored as 1 or 0, and readers test for exactly 1, so any other stored value reads as
            // disabled.
            myFlag.VoltageResetFlag = Convert.ToUInt32(bEnable ? 1 : 0);

            UpdateData(myFlag);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        /// <returns></returns>
        public override bool IsEnableVoltageResetFlag()
        {
            bool bResult = false;
            ProcessorOverclockFlag myFlag;
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                return bResult;
            }
            bResult = (myFlag.VoltageResetFlag == 1);
            return bResult;
        }


        /// <summary>
        /// instance interface
        /// </summary>
        /// <param name="bEnable"></param>
        public override void EnableRunFlag(bool bEnable)
        {
            ProcessorOverclockFlag myFlag = null;
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                myFlag = new ProcessorOverclockFlag();
            }
            myFlag.RunFlag = Convert.ToUInt32(bEnable ? 1 : 0);

            UpdateData(myFlag);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        /// <returns></returns>
        public override bool IsEnableRunFlag()
        {
            bool bResult = false;
            ProcessorOverclockFlag myFlag;
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                return bResult;
            }
            bResult = (myFlag.RunFlag == 1);
            return bResult;
        }

        /// <summary>
        /// instance interface
        /// </summary>
        /// <param name="cpuRatio"></param>
        public override void WriteRatio(uint cpuRatio)
        {
            ProcessorOverclockFlag myFlag = null;
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                myFlag = new ProcessorOverclockFlag();
            }
            myFlag.Ratio = cpuRatio;

            UpdateData(myFlag);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        /// <param name="pCpuRatio"></param>
        public override void ReadRatio(out UInt32 pCpuRatio)
        {
            ProcessorOverclockFlag myFlag = null;
            // Set first so the caller gets 0 when no record can be read.
            pCpuRatio = 0;
            RetrieveData(out myFlag);
            if (myFlag == null)
            {
                return;
            }
            pCpuRatio = myFlag.Ratio;
        }

        /// <summary>
        /// instance interface
        /// </summary>
        public override void Reset()
        {
            // Two separate read-modify-write cycles, each rewriting the file; the voltage reset
            // flag keeps its stored value.
            EnableRunFlag(false);
            WriteRatio(0);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        public override void Completed()
        {
            // Clears only the voltage reset flag; the run flag and ratio are left as stored.
            EnableVoltageResetFlag(false);
        }

        private void InitObjects(string productName, string subfolder)
        {
            string exePath = string.Empty;
            string folder = string.Empty;
            string path = string.Empty;

            exePath = WorkingDirectory.GetCurrentDirectory(true);
            folder = Path.Combine(exePath, subfolder);
            if (Directory.Exists(folder) != true)
            {
                // Try to create the directory.
                DirectoryInfo di = Directory.CreateDirectory(folder);
                // Assigning the attributes marks the newly created folder as hidden.
                di.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(folder));
            }

            // The file itself is first written by UpdateData; until then Exists is false.
            FilePath = Path.Combine(folder, "AutoTuneFlag.xml");
        }

        private void RetrieveData(out ProcessorOverclockFlag pFlag)
        {
            pFlag = null;
            if (Exists != true)
            {
                return;
            }
            try
            {
                // Any read failure is caught below and turned into null, so a corrupt file acts
                // like a missing one until the next setter writes a new record.
                pFlag = XmlGenerater.SerializeObjectFromXML<ProcessorOverclockFlag>(FilePath);
            }
            catch
            {
                pFlag = null;
            }
        }

        private void UpdateData(ProcessorOverclockFlag newFlag)
        {
            // Without a path nothing is written, so the setters return without storing anything.
            if (string.IsNullOrEmpty(FilePath))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(FilePath))
            {
                return;
            }          
            try
            {
                // Write errors are rethrown to the caller, whereas read errors in RetrieveData are
                // swallowed.
                XmlGenerater.SerializeObjectToXML<ProcessorOverclockFlag>(newFlag, FilePath);
            }
            catch
            {
                throw;
            }         
        }

    }//ProcessorSettingRecordFile
}
