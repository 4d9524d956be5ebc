/*
 * Decides whether the board and CPU are supported. It also keeps a per-function XML snapshot
 * beside the executing assembly holding CPU vendor ID, CPU product, group number and a voltage
 * field, so a later run can tell whether the hardware changed. The constructor fixes the file path
 * from the selected function. IsChange reads the current values through the base-class helpers,
 * compares them with the stored snapshot and seeds the file when it is missing or unreadable.
 * UpdateFileContent overwrites the snapshot unconditionally. Both skip the write whenever the
 * group number read back is zero.
 */
using System;
using System.Reflection;
using System.IO;
using Norrano.Xml;
using Norrano;
using Norrano.SystemInformation.Mainboard;
using Norrano.Processor;

namespace MB.CPNT.EZTune
{
    internal class CommonIdentifier : ConfigFileBase
    {
        private const string TXT_PREFIX_FILE_NAME = "mbezt";

        /// <summary>
        /// Builds the path from the assembly folder, the prefix, the function name and .xml, so
        /// FunctionTypes.Fan gives mbeztFan.xml. A value the enum does not define, such as a cast
        /// integer, throws NotSupportedException before any property is set.
        /// </summary>
        public CommonIdentifier(FunctionTypes selectedFunction)
        {
            string folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileName = string.Empty;

            if (!Enum.IsDefined(typeof(FunctionTypes), selectedFunction))
            {
                throw new NotSupportedException();
            }

            this.FunctionSelection = selectedFunction;
            fileName = string.Format("{0}{1}.xml", CommonIdentifier.TXT_PREFIX_FILE_NAME, selectedFunction.ToString());
            this.FilePath = Path.Combine(folderPath, fileName);
        }

        /// <summary>
        /// Checks whether the hardware supports the operations in Fan function and Performance function
        /// </summary>
        /// <returns>TRUE if has otherwise FALSE.</returns>
        /// <remarks>This function will invoke BIOS API, please don't use this function frequently..</remarks>
        public static bool IsSupportHardware()
        {
            bool result = false;
            ulong targetMotherboardGroupNumber = 0;
            ProcessorVendors cpuVendor = 0;
            uint productID = 0;

            // A group number of zero means no usable value was read, so the method reports
            // unsupported without asking the CPU. Any value above 0x90000000 is accepted outright.
            // Below that the CPU vendor decides: 0x85000000 passes on Intel, fails on AMD and
            // fails for any other vendor.
            ConfigFileBase.RetrieveSIVParameter(out targetMotherboardGroupNumber);

            if (targetMotherboardGroupNumber == 0)
            {
                return result;
            }

            result = CommonIdentifier.CheckSupportHardwareByUniversalGroupNumber(targetMotherboardGroupNumber);

            if (result)
            {
                return result;
            }

            ProcessorInterpretor.GetManuature(out cpuVendor, out productID);
            result = CommonIdentifier.CheckSupportHardwareByCpuManuature(cpuVendor, targetMotherboardGroupNumber);
            return result;
        }

        /// <summary>
        /// Set once in the constructor; IsChange uses it to choose how strict the comparison is.
        /// </summary>
        public FunctionTypes FunctionSelection
        {
            get;
            private set;
        }

        public string FilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Checked on every read, so it reflects the file system at call time rather than at
        /// construction.
        /// </summary>
        public bool Exists
        {
            get
            {
                return File.Exists(this.FilePath);
            }
        }

        /// <summary>
        /// Returns true when the stored snapshot exists but is unreadable or differs from the
        /// current hardware. For Fan only the CPU vendor and the group number are compared, so a
        /// different CPU from the same vendor is not a change. Performance and every other value
        /// compare all four fields through HardwareSummary.Equals. A missing file returns false,
        /// and the file is then created from the current values.
        /// </summary>
        public bool IsChange()
        {
            bool isChange = false;
            HardwareSummary currentHardwareSummary = null;
            HardwareSummary fileHardwareSummary = null;
            bool isFileNullorEmpty = false;
            bool isExceptionRaised = false;

            try
            {
                this.RetrieveSummaryFromMotherboard(out currentHardwareSummary);

                if (!this.Exists)
                {
                    isFileNullorEmpty = true;
                }
                else
                {
                    this.ReadSummaryFile(this.FilePath, out fileHardwareSummary);

                    // A file that exists but yields no object counts as a change, and the finally
                    // block rewrites it.
                    if (fileHardwareSummary == null)
                    {
                        isFileNullorEmpty = true;
                        isChange = true;
                    }
                    else
                    {
                        switch (this.FunctionSelection)
                        {
                            case FunctionTypes.Fan:
                                if (fileHardwareSummary.CPUVendorID != currentHardwareSummary.CPUVendorID)
                                {
                                    isChange = true;
                                }
                                else if (fileHardwareSummary.SIVNumber != currentHardwareSummary.SIVNumber)
                                {
                                    isChange = true;
                                }
                                else
                                {
                                    isChange = false;
                                }

                                break;

                            case FunctionTypes.Performance:
                            default:

                                isChange = !fileHardwareSummary.Equals(currentHardwareSummary);

                                break;
                        }
                    }
                }
            }
            catch (Exception expt)
            {
                // A failure while reading the hardware or the file suppresses the write below. No
                // comparison has set isChange at that point, so the method returns false.
                isExceptionRaised = true;
            }
            finally
            {
                if (!isExceptionRaised)
                {
                    // Seeding runs only when the file was missing or empty and a current summary
                    // was obtained. A zero group number is never written, so the next call sees a
                    // missing file again. An exception thrown by the write itself is not caught
                    // here and reaches the caller.
                    if (isFileNullorEmpty && currentHardwareSummary != null)
                    {
                        if (currentHardwareSummary.SIVNumber > 0)
                        {
                            this.WriteSummaryFile(this.FilePath, currentHardwareSummary);
                        }
                    }
                }
            }

            return isChange;
        }

        /// <summary>
        /// Replaces the snapshot with the current hardware values. A failure while reading the
        /// hardware is swallowed and leaves the old file untouched, and a zero group number also
        /// skips the write.
        /// </summary>
        public void UpdateFileContent()
        {
            HardwareSummary currentHardwareSummary = null;
            bool isExceptionRaised = false;

            try
            {
                this.RetrieveSummaryFromMotherboard(out currentHardwareSummary);
            }
            catch (Exception expt)
            {
                isExceptionRaised = true;
            }
            finally
            {
                if (!isExceptionRaised && currentHardwareSummary != null)
                {
                    if (currentHardwareSummary.SIVNumber > 0)
                    {
                        this.WriteSummaryFile(this.FilePath, currentHardwareSummary);
                    }
                }
            }
        }

        /// <summary>
        /// True only for values strictly above 0x90000000; 0x90000000 itself gives false.
        /// </summary>
        private static bool CheckSupportHardwareByUniversalGroupNumber(ulong targetMotherboardGroupNumber)
        {
            if (targetMotherboardGroupNumber > 0x90000000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Intel needs a value above 0x80000000 and AMD one above 0x90000000; any other vendor
        /// yields false.
        /// </summary>
        private static bool CheckSupportHardwareByCpuManuature(ProcessorVendors cpuVendor, ulong targetMotherboardGroupNumber)
        {
            bool result = false;

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    result = targetMotherboardGroupNumber > 0x80000000;
                    break;

                case ProcessorVendors.Amd:
                    result = targetMotherboardGroupNumber > 0x90000000;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gathers the four fields from the base-class helpers. The CPU vendor arrives already
        /// mapped to a numeric vendor ID, and the voltage field comes back as zero from its helper.
        /// </summary>
        private void RetrieveSummaryFromMotherboard(out HardwareSummary currentHardwareSummary)
        {
            ulong vendorID = 0;
            ulong cpuProductID = 0;
            ulong sivProductID = 0;
            ulong easyVoltageProductID = 0;

            ConfigFileBase.RetrieveCPUParameter(out vendorID, out cpuProductID);
            ConfigFileBase.RetrieveSIVParameter(out sivProductID);
            ConfigFileBase.RetrieveEasyVoltageParameter(out easyVoltageProductID);

            currentHardwareSummary = new HardwareSummary()
            {
                CPUVendorID = vendorID,
                CPUNumber = cpuProductID,
                SIVNumber = sivProductID,
                EZVNumber = easyVoltageProductID
            };

            return;
        }

        /// <summary>
        /// A blank path or a null summary makes this a no-op. Otherwise any existing file is
        /// deleted first, so the new snapshot never mixes with older content.
        /// </summary>
        private void WriteSummaryFile(string targetFilePath, HardwareSummary newHardwareSummary)
        {
            if (string.IsNullOrEmpty(targetFilePath) || string.IsNullOrWhiteSpace(targetFilePath))
            {
                return;
            }

            if (newHardwareSummary == null)
            {
                return;
            }

            if (File.Exists(targetFilePath))
            {
                File.Delete(targetFilePath);
            }

            GenericConfigurationFile<HardwareSummary> summaryFileAccess = new GenericConfigurationFileEx<HardwareSummary>(targetFilePath);
            summaryFileAccess.Write(newHardwareSummary, true);
        }

        /// <summary>
        /// Leaves the output null for a blank path or a missing file, which IsChange treats as an
        /// empty snapshot.
        /// </summary>
        private void ReadSummaryFile(string targetFilePath, out HardwareSummary targetHardwareSummary)
        {
            targetHardwareSummary = null;

            if (string.IsNullOrEmpty(targetFilePath) || string.IsNullOrWhiteSpace(targetFilePath))
            {
                return;
            }

            if (!File.Exists(targetFilePath))
            {
                return;
            }

            GenericConfigurationAccessBase<HardwareSummary> summaryFileAccess = new GenericConfigurationFileEx<HardwareSummary>(targetFilePath);
            summaryFileAccess.Read(ref targetHardwareSummary);
        }
    }
}
