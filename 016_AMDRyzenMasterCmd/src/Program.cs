/*
 * Runs a 64-bit, AMD-only command-line tool that exports or imports graphics clock and voltage
 * tuning settings through an XML configuration file. Main checks the process and CPU vendor, then
 * parses RyzenMasterOptions. For the Graphic control type it hands off to
 * RunOptionsAndReturnExitCode, which exports when OutputFile is set and otherwise imports when
 * InputFile is set. Export reads clock and voltage packages from AmdRyzenGPU and writes them as
 * one list. Import reads the file in one of two list shapes and normalises it to
 * SaveTunningConfigData, and SetupGfx applies the values. Every path ends with one status line
 * printed by Main's finally block.
 */
using AMDRyzenMasterCmd.DataStructure;
using CommandLine;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Amd.Graphics;
using Norrano.Processor;
using Norrano.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AMDRyzenMasterCmd
{
    class Program
    {
        static void Main(string[] args)
        {
            // Starts at -1 so the early returns for a 32-bit process or a non-AMD CPU still print
            // "status: failed" from the finally block; it becomes 0 only once both checks pass.
            int nStatus = -1;

            uint nCPUFamilyId = 0;
            ProcessorVendors manufatureVendor = 0;

            try
            {
                // A pointer size below 8 bytes means the process is running as 32-bit.
                if (IntPtr.Size < 8)
                {
                    Console.WriteLine("Microsoft Windows 32-bit version is unsupported.");
                    return;
                }

                ProcessorInterpretor.GetManuature(out manufatureVendor, out nCPUFamilyId);

                if (manufatureVendor != ProcessorVendors.Amd)
                {
                    Console.WriteLine("CPU is unsupported.");
                    return;
                }

                nStatus = 0;
                RyzenMasterOptions options = new RyzenMasterOptions();
                // The parsed options replace the default instance only when parsing succeeds; on a
                // parse failure the status becomes 1 and no operation runs.
                if (Parser.Default.ParseArguments<RyzenMasterOptions>(args).WithParsed(parsed => options = parsed).Tag == ParserResultType.Parsed)
                {
                    // Only the Graphic type is dispatched; any other control type yields status 1.
                    switch (options.Type)
                    {
                        case OverClockControlTypes.Graphic:
                            {
                                nStatus = RunOptionsAndReturnExitCode(options);
                            }
                            break;
                        default:
                            {
                                nStatus = 1;
                                Console.WriteLine("The control type of overclock is unsupported.");
                            }
                            break;
                    }
                }
                else
                {
                    nStatus = 1;
                }
            }
            catch (Exception exception)
            {
                // Any exception escaping the checks, the parse or the dispatch is reported only
                // through the failed status line.
                nStatus = -1;
            }
            finally
            {
                // Status 0 means success, 1 a parse failure or unsupported type, and -1 a failed
                // operation or exception; every non-zero value prints the same failure line.
                if (0 == nStatus)
                {
                    Console.WriteLine("status: Ok");
                }
                else
                {
                    Console.WriteLine("status: failed");
                }
            }
        }

        /// <summary>
        /// Runs exactly one operation, and a non-blank OutputFile wins, so passing both files
        /// exports and ignores the input. With neither set, nothing runs and 0 is returned, which
        /// Main reports as Ok. A failed export or import maps to -1.
        /// </summary>
        private static int RunOptionsAndReturnExitCode(RyzenMasterOptions options)
        {
            int nStatus = 0;
            bool bNeedReboot = false;

            if (!string.IsNullOrEmpty(options.OutputFile) && !String.IsNullOrWhiteSpace(options.OutputFile))
            {
                switch (options.Type)
                {
                    case OverClockControlTypes.Graphic:
                        {
                            nStatus = ExportFile4Gfx(options.OutputFile) ? 0 : -1;
                        }
                        break;
                    default:
                        {
                            nStatus = 1;
                        }
                        break;
                }

            }
            else if (!string.IsNullOrEmpty(options.InputFile) && !String.IsNullOrWhiteSpace(options.InputFile))
            {
                switch (options.Type)
                {
                    case OverClockControlTypes.Graphic:
                        {
                            nStatus = ImportFile4Gfx(options.InputFile, out bNeedReboot) ? 0 : -1;
                        }
                        break;
                    default:
                        {
                            nStatus = 1;
                        }
                        break;
                }
            }
            return nStatus;
        }

        private static void HandleParseError(IEnumerable<RyzenMasterOptions> errs)
        {
        }

        /// <summary>
        /// Collects the GPU's clock and voltage packages, skipping either one that comes back null,
        /// and writes the non-empty list to the path as a List&lt;TuningConfigData&gt;. It returns
        /// false for a blank path, an unsupported GPU, no data or any exception, and an exception
        /// is also printed.
        /// </summary>
        private static bool ExportFile4Gfx(string sourceOutputFilePath)
        {
            bool bIsExported = false;

            AmdRyzenGPU amdRyzenGpu = null;

            TuningConfigData clockDataPackage = null;
            TuningConfigData voltageDataPackage = null;

            List<TuningConfigData> outputDataPackages = null;

            if (String.IsNullOrEmpty(sourceOutputFilePath) || String.IsNullOrWhiteSpace(sourceOutputFilePath))
            {
                return bIsExported;
            }

            // The existing file is deleted before the GPU is queried, so any early return below
            // leaves no file at that path.
            if (File.Exists(sourceOutputFilePath))
            {
                File.Delete(sourceOutputFilePath);
            }

            try
            {
                amdRyzenGpu = new AmdRyzenGPU();

                if (!amdRyzenGpu.IsSupported)
                {
                    return bIsExported;
                }

                outputDataPackages = new List<TuningConfigData>();

                amdRyzenGpu.GetClock(out clockDataPackage);
                if (null != clockDataPackage)
                {
                    outputDataPackages.Add(clockDataPackage);
                }

                amdRyzenGpu.GetVoltage(out voltageDataPackage);
                if (null != voltageDataPackage)
                {
                    outputDataPackages.Add(voltageDataPackage);
                }

                // With neither package available nothing is written, so the path stays absent.
                if (0 == outputDataPackages.Count)
                {
                    return bIsExported;
                }

                GenericConfigurationFile<List<TuningConfigData>> targetXml = new GenericConfigurationFile<List<TuningConfigData>>(sourceOutputFilePath);

                bIsExported = targetXml.Write(outputDataPackages);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                bIsExported = false;
            }

            return bIsExported;
        }

        /// <summary>
        /// Loads tuning entries from an existing file and applies them through SetupGfx.
        /// pbRebootSystem is cleared first and takes SetupGfx's value only when entries reach it.
        /// Any exception from reading, converting or applying gives false.
        /// </summary>
        private static bool ImportFile4Gfx(string sourceInputFilePath, out bool pbRebootSystem)
        {
            bool bIsImported = false;

            List<TuningConfigData> tuningConfigDatas = null;
            List<SaveTunningConfigData> newSaveTunningConfigDatas = null;
            TuningConfigDataConverter configDataConverter = null;

            pbRebootSystem = false;

            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return bIsImported;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return bIsImported;
            }

            try
            {
                configDataConverter = new TuningConfigDataConverter();

                tuningConfigDatas = new List<TuningConfigData>();
                newSaveTunningConfigDatas = new List<SaveTunningConfigData>();

                // The file is first read as TuningConfigData, the shape ExportFile4Gfx writes, and
                // those entries are converted into SaveTunningConfigData. If that read yields no
                // entries, the same file is read again as a SaveTunningConfigData list, so files
                // in either shape can be imported.
                RetrieveConfig(sourceInputFilePath, ref tuningConfigDatas);
                if (tuningConfigDatas.Count > 0)
                {
                    configDataConverter.ToSaveTunningConfigData(ref tuningConfigDatas, ref newSaveTunningConfigDatas);
                }
                else
                {
                    RetrieveConfig(sourceInputFilePath, ref newSaveTunningConfigDatas);
                }

                // An empty list after conversion or after the fallback read counts as a failed
                // import.
                if (0 == newSaveTunningConfigDatas.Count)
                {
                    return bIsImported;
                }

                bIsImported = SetupGfx(newSaveTunningConfigDatas, out pbRebootSystem);
            }
            catch
            {
                bIsImported = false;
            }

            return bIsImported;
        }

        /// <summary>
        /// Picks the clock and voltage values out of the Gfx-type entries and calls the AmdRyzenGPU
        /// setter that matches which of the two were found. It returns false for an empty list, an
        /// unsupported GPU, no matching entry or an exception.
        /// </summary>
        private static bool SetupGfx(List<SaveTunningConfigData> newSaveTunningConfigDatas, out bool pbRebootSystem)
        {
            bool bIsSetuped = false;

            AmdRyzenGPU amdRyzenGpu = null;

            uint nClockData = 0;
            uint nVoltageData = 0;
            // Bit 0x1 records that a clock value was found and bit 0x2 a voltage value, so 3 means
            // both were found.
            uint nSetupStatuses = 0x0;

            pbRebootSystem = false;

            if (newSaveTunningConfigDatas.Count == 0)
            {
                return false;
            }

            try
            {
                amdRyzenGpu = new AmdRyzenGPU();

                if (!amdRyzenGpu.IsSupported)
                {
                    return false;
                }

                // A later entry with the same id overwrites the earlier value until both bits are
                // set; then the loop stops and the remaining entries are ignored. For entries
                // 11→a, 11→b, 4354→c, 11→d the clock is b and the voltage c.
                foreach (var currentItem in newSaveTunningConfigDatas.Where(x => x.Type == TuningConfigDataType.Gfx))
                {
                    switch (currentItem.ApplicationId)
                    {
                        case 11:
                            {
                                nClockData = currentItem.CurrentValue;
                                nSetupStatuses |= 0x1;
                                break;
                            }
                        case 4354:
                            {
                                nVoltageData = currentItem.CurrentValue;
                                nSetupStatuses |= 0x2;
                                break;
                            }
                        default:
                           break;
                    }

                    if (nSetupStatuses == 3)
                    {
                        break;
                    }
                }

                // Set before the GPU call, so success depends on a value being found and the
                // setter not throwing; an exception resets it to false in the catch.
                bIsSetuped = true;

                // All (Setup)
                if (nSetupStatuses == 3)
                {
                    amdRyzenGpu.SetClock(nClockData, nVoltageData);
                }
                // Clock Only (Setup)
                else if (nSetupStatuses == 1)
                {
                    amdRyzenGpu.SetClock(nClockData);
                }
                // Voltage Only (Setup)
                else if (nSetupStatuses == 2)
                {
                    amdRyzenGpu.SetVoltage(nVoltageData);
                }
                else
                {
                    // No Gfx entry with either id was found, so nothing is applied.
                    bIsSetuped = false;
                }
            }
            catch
            {
                bIsSetuped = false;
            }

            return bIsSetuped;
        }

        /// <summary>
        /// Deserializes the file into destinationDatas through GenericConfigurationFile. A blank or
        /// missing path returns early and leaves the caller's list as it was.
        /// </summary>
        private static void RetrieveConfig(string sourceInputFilePath, ref List<TuningConfigData> destinationDatas)
        {
            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return;
            }

            GenericConfigurationFile<List<TuningConfigData>> targetXml = new GenericConfigurationFile<List<TuningConfigData>>(sourceInputFilePath);

            targetXml.Read(ref destinationDatas);
        }

        /// <summary>
        /// Same as the overload above, but reads the file as a list of SaveTunningConfigData;
        /// ImportFile4Gfx uses it as the fallback shape.
        /// </summary>
        private static void RetrieveConfig(string sourceInputFilePath, ref List<SaveTunningConfigData> destinationDatas)
        {
            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return;
            }

            GenericConfigurationFile<List<SaveTunningConfigData>> targetSaveTunningConfigData = new GenericConfigurationFile<List<SaveTunningConfigData>>(sourceInputFilePath);
            targetSaveTunningConfigData.Read(ref destinationDatas);
        }
    }
}
