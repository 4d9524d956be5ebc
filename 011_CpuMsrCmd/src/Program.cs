/*
 * Command-line tool that reads, saves and applies per-core CPU ratio settings through
 * OverclockAdvancedControl, then prints "status: Ok" or "status: failed". Main parses the file
 * options, and RunCpuMsrFileOptions runs exactly one mode: export the current Cores settings to a
 * file, apply settings from a file, or set one ratio on all cores. Import and all-core both end in
 * SetData on the Cores group, which sets a reboot flag through an out parameter. A separate path
 * reads or writes one MSR through NativeYccV2Methods, optionally after pinning the process to one
 * logical processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.IO;

using CommandLine;
using Norrano.NativeFunctions;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;
using Norrano.SystemManagement;
using Norrano.Xml;
using CpuMsrCmd.DataStructure;

namespace CpuMsrCmd
{
    class Program
    {
        /// <summary>
        /// All-core ratios must fall in this inclusive range, 12 through 83. The one exception is
        /// 0, which SetupAllCore treats as "restore defaults".
        /// </summary>
        private const int VAL_MIN_CPU_CORE_RATIO = 12;
        private const int VAL_MAX_CPU_CORE_RATIO = 83;

        static void Main(string[] args)
        {
            bool bResult = false;
            WorkingDirectory.ChangeToExeDirectory();
            CpuMsrFileOptions options = new CpuMsrFileOptions();
            // WithParsed copies the parsed object into options. Any parse error leaves Tag as
            // NotParsed, and the run is then reported as failed.
            if (Parser.Default.ParseArguments<CpuMsrFileOptions>(args).WithParsed(parsed => options = parsed).Tag == ParserResultType.Parsed)
            {
                bResult = RunCpuMsrFileOptions(options);
            }
            else
            {
                bResult = false;
            }

            if (bResult)
            {
                Console.WriteLine("status: Ok");
            }
            else
            {
                Console.WriteLine("status: failed");
            }
        }

        static bool RunCpuMsrFileOptions(CpuMsrFileOptions sourceCpuMsrFileOptions)
        {
            bool bChk = false;
            bool bRebootSystem = false;

            // Modes are checked in a fixed order, so only one runs. An output path wins over an
            // input path, and an input path wins over a ratio. Blank or whitespace-only paths
            // count as not given, and with nothing given the result is false.
            if ((!String.IsNullOrEmpty(sourceCpuMsrFileOptions.OutputFile)) && (!String.IsNullOrWhiteSpace(sourceCpuMsrFileOptions.OutputFile)))
            {
                bChk = ExportFile(sourceCpuMsrFileOptions.OutputFile);
            }
            else if ((!String.IsNullOrEmpty(sourceCpuMsrFileOptions.InputFile)) && (!String.IsNullOrWhiteSpace(sourceCpuMsrFileOptions.InputFile)))
            {
                bChk = ImportFile(sourceCpuMsrFileOptions.InputFile, out bRebootSystem);
            }
            else if(sourceCpuMsrFileOptions.SetupAllCore >= 0)
            {
                bChk = SetupAllCore(sourceCpuMsrFileOptions.SetupAllCore, out bRebootSystem);
            }
            else
            {
                bChk = false;
            }
            return bChk;
        }

        static bool ExportFile(string sourceOutputFilePath)
        {
            bool bChk = false;
            OverclockAdvancedControl pAOverclockAdvancedControl = null;
            List<TuningConfigData> pAControlDatas = null;

            if (String.IsNullOrEmpty(sourceOutputFilePath) || String.IsNullOrWhiteSpace(sourceOutputFilePath))
            {
                return bChk;
            }

            try
            {
                // Any existing file is deleted before the CPU is queried. If the delete throws,
                // the export stops with false.
                if (File.Exists(sourceOutputFilePath))
                {
                    File.Delete(sourceOutputFilePath);
                }
            }
            catch
            {
                return bChk;
            }

            try
            {
                pAOverclockAdvancedControl = new OverclockAdvancedControl();
                // By this point the old file is already deleted. So an unsupported system, an
                // empty result or a write failure can leave no file at all.
                if(!pAOverclockAdvancedControl.IsSupported)
                {
                    return bChk;
                }

                 pAControlDatas = new List<TuningConfigData>();
                 // GetData fills the list through ref with the current Cores settings. An empty
                 // list counts as failure, so no empty file is written.
                 pAOverclockAdvancedControl.GetData(OverClockControlTypes.Cores, ref pAControlDatas);
                if (pAControlDatas.Count == 0)
                {
                    return bChk;
                }

                GenericConfigurationFile<List<TuningConfigData>> fileAccess = new GenericConfigurationFile<List<TuningConfigData>>(sourceOutputFilePath);
                // The file holds the TuningConfigData list exactly as GetData returned it. This is
                // the format ImportFile tries first.
                bChk = fileAccess.Write(pAControlDatas);
            }
            catch 
            {
                bChk = false;
            }
            return bChk;
        }

        static bool ImportFile(string sourceInputFilePath, out bool pbRebootSystem)
        {
            bool bChk = false;
            List<TuningConfigData> pAControlDatas = null;
            List<SaveTunningConfigData> pASaveControlDatas = null;
            TuningConfigDataConverter pAControlDataConverter = null;

            pbRebootSystem = false;

            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return bChk;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return bChk;
            }

            try
            {
                pAControlDataConverter = new TuningConfigDataConverter();
                pAControlDatas = new List<TuningConfigData>();
                pASaveControlDatas = new List<SaveTunningConfigData>();
                // The file is first read in the export format. If that yields entries, they are
                // converted to SaveTunningConfigData. Otherwise the same file is read again,
                // directly as a SaveTunningConfigData list, so both formats are accepted.
                RetrieveConfig(sourceInputFilePath, ref pAControlDatas);            
                if (pAControlDatas.Count > 0)
                {
                    pAControlDataConverter.ToSaveTunningConfigData(ref pAControlDatas, ref pASaveControlDatas);
                }
                else
                {
                    RetrieveConfig(sourceInputFilePath, ref pASaveControlDatas);
                }

                // Neither format produced any entries, so nothing is applied.
                if (pASaveControlDatas.Count == 0)
                {
                    return bChk;
                }

                bChk = SetupCoreRatio(pASaveControlDatas, out pbRebootSystem);
            }
            catch
            {
                bChk = false;
            }
            return bChk;
        }

        /// <summary>
        /// Sets every CpuCoreRatio entry of the Cores group to newCoreRatio, or to each entry's
        /// default when newCoreRatio is 0. For example, 45 passes the 12–83 check and every ratio
        /// entry gets 45. Values such as 5, 90 or -1 return false before the hardware is touched.
        /// </summary>
        static bool SetupAllCore(int newCoreRatio, out bool pbRebootSystem)
        {
            bool bChk = false;
            bool bCrCRResetDefault = false;
            uint nNewCoreRatio = 0;
            OverclockAdvancedControl pAOverclockAdvancedControl = null;
            List<TuningConfigData> pAControlDatas = null;
            List<SaveTunningConfigData> pASaveControlDatas = null;
            TuningConfigDataConverter pAControlDataConverter = null;

            pbRebootSystem = false;

            if (newCoreRatio < 0)
            {
                return bChk;
            }

            if (newCoreRatio > 0)
            {
                if ((newCoreRatio < VAL_MIN_CPU_CORE_RATIO) || (newCoreRatio > VAL_MAX_CPU_CORE_RATIO))
                {
                    return bChk;
                }
            }
            else
            {
                bCrCRResetDefault = true;
            }

            try
            {
                pAOverclockAdvancedControl = new OverclockAdvancedControl();
                if (!pAOverclockAdvancedControl.IsSupported)
                {
                    return bChk;
                }

                pAControlDatas = new List<TuningConfigData>();
                pAOverclockAdvancedControl.GetData(OverClockControlTypes.Cores, ref pAControlDatas);
                if (pAControlDatas.Count == 0)
                {
                    return bChk;
                }

                pASaveControlDatas = new List<SaveTunningConfigData>();
                pAControlDataConverter = new TuningConfigDataConverter();
                // Only entries whose Type is CpuCoreRatio are changed below. The rest of the
                // converted list goes to SetData as the converter produced it.
                pAControlDataConverter.ToSaveTunningConfigData(ref pAControlDatas, ref pASaveControlDatas);
                if (pASaveControlDatas.Count == 0)
                {
                    return bChk;
                }

                nNewCoreRatio = Convert.ToUInt32(newCoreRatio);
                for (int index01 = 0; index01 < pASaveControlDatas.Count; index01++)
                {
                    if (TuningConfigDataType.CpuCoreRatio == pASaveControlDatas[index01].Type)
                    {
                        // Reset mode takes DefaultValue from the GetData entry at the same index,
                        // so it depends on the conversion keeping the list order. Past the end of
                        // that list, the value last assigned is reused, or 0 if none has been
                        // assigned yet.
                        if ((true == bCrCRResetDefault) && (index01 < pAControlDatas.Count))
                        {
                            nNewCoreRatio = pAControlDatas[index01].DefaultValue;
                        }
                        pASaveControlDatas[index01].CurrentValue = Convert.ToUInt32(nNewCoreRatio);
                    }
                }
                // SetData receives the whole list, not just the changed entries, and sets
                // pbRebootSystem. Any exception from it makes the result false.
                pAOverclockAdvancedControl.SetData(OverClockControlTypes.Cores, ref pASaveControlDatas, out pbRebootSystem);
                bChk = true;
            }
            catch
            {
                bChk = false;
            }
            return bChk;
        }

        /// <summary>
        /// Reads an export-format list from the file into destinationDatas. A blank path or a
        /// missing file leaves the list untouched, so ImportFile sees it as empty and falls back to
        /// the other format.
        /// </summary>
        static void RetrieveConfig(string sourceInputFilePath, ref List<TuningConfigData> destinationDatas)
        {
            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return;
            }

            GenericConfigurationFile<List<TuningConfigData>> fileAccess = new GenericConfigurationFile<List<TuningConfigData>>(sourceInputFilePath);
            fileAccess.Read(ref destinationDatas);
        }

        /// <summary>
        /// Works like the overload above, but reads the SaveTunningConfigData format. ImportFile
        /// uses it as its fallback.
        /// </summary>
        static void RetrieveConfig(string sourceInputFilePath, ref List<SaveTunningConfigData> destinationDatas)
        {
            if (String.IsNullOrEmpty(sourceInputFilePath) || String.IsNullOrWhiteSpace(sourceInputFilePath))
            {
                return;
            }

            if (!File.Exists(sourceInputFilePath))
            {
                return;
            }

            GenericConfigurationFile<List<SaveTunningConfigData>> fileAccess = new GenericConfigurationFile<List<SaveTunningConfigData>>(sourceInputFilePath);
            fileAccess.Read(ref destinationDatas);
        }

        static bool SetupCoreRatio(List<SaveTunningConfigData> newSaveTunningConfigDatas, out bool pbRebootSystem)
        {
            bool bChk = false;
            OverclockAdvancedControl pAOverclockAdvancedControl = null;
            List<SaveTunningConfigData> pASaveTunningConfigDatas = null;

            pbRebootSystem = false;

            // The control object is created and IsSupported is checked outside this method's try.
            // An exception here therefore reaches the caller, and ImportFile's catch turns it into
            // false.
            pAOverclockAdvancedControl = new OverclockAdvancedControl();
            if (!pAOverclockAdvancedControl.IsSupported)
            {
                return bChk;
            }

            try
            {
                // Copying to a local lets the list go through SetData's ref parameter without
                // reassigning the caller's variable.
                pASaveTunningConfigDatas = newSaveTunningConfigDatas;
                pAOverclockAdvancedControl.SetData(OverClockControlTypes.Cores, ref pASaveTunningConfigDatas, out pbRebootSystem);
                bChk = true;
            }
            catch 
            {
                bChk = false;
            }
            return bChk;
        }

        /// <summary>
        /// Handles a single MSR read or write. Offset and Value are parsed as plain hex digits with
        /// no 0x prefix; for example, "1A0" gives offset 0x1a0 (416). Read wins over Write. With
        /// neither set, or with a missing or bad offset, the result is false.
        /// </summary>
        static bool RunCpuMsrOptions(CpuMsrOptions sourceCpuMsrOptions)
        {
            bool bChk = false;
            uint nOffsetVal = 0;
            ulong nReadVal = 0;
            ulong nWriteVal = 0;

            try
            {
                // Pinning happens first, so the access below runs with the process restricted to
                // that logical processor. A failed pin aborts the run.
                if (sourceCpuMsrOptions.ThreadIndex >= 0)
                {
                    bChk = ChnageProcessorAffinity(sourceCpuMsrOptions.ThreadIndex);
                    if (!bChk)
                    {
                        return bChk;
                    }
                }

                // bChk is true after a successful pin, so it is reset here so that each early
                // return below reports failure.
                bChk = false;
                if ((String.IsNullOrEmpty(sourceCpuMsrOptions.Offset)) || (String.IsNullOrWhiteSpace(sourceCpuMsrOptions.Offset)))
                {
                    return bChk;
                }

                if (!uint.TryParse(sourceCpuMsrOptions.Offset, NumberStyles.HexNumber, null, out nOffsetVal))
                {
                    return bChk;
                }

                if (sourceCpuMsrOptions.Read)
                {
                    // For offset 0x150, a read also needs a valid hex Value. That value is written
                    // first, and after a 10 ms pause the register is read back and printed.
                    // Without a valid Value, nothing is accessed and the result is false.
                    if (0x150 == nOffsetVal)
                    {
                        if ((!String.IsNullOrEmpty(sourceCpuMsrOptions.Value)) && (!String.IsNullOrWhiteSpace(sourceCpuMsrOptions.Value)))
                        {
                            if (ulong.TryParse(sourceCpuMsrOptions.Value, NumberStyles.HexNumber, null, out nWriteVal))
                            {
                                NativeYccV2Methods.WriteMSR(nOffsetVal, ref nWriteVal);
                                Thread.Sleep(10);
                                NativeYccV2Methods.ReadMSR(nOffsetVal, out nReadVal);
                                Console.WriteLine("offset: 0x{0:x}", nOffsetVal);
                                Console.WriteLine("value: 0x{0:x}", nReadVal);
                                bChk = true;
                            }
                        }
                    }
                    else
                    {
                        NativeYccV2Methods.ReadMSR(nOffsetVal, out nReadVal);
                        Console.WriteLine("offset: 0x{0:x}", nOffsetVal);
                        Console.WriteLine("value: 0x{0:x}", nReadVal);
                        bChk = true;
                    }
                }
                else if (sourceCpuMsrOptions.Write)
                {
                    if ((String.IsNullOrEmpty(sourceCpuMsrOptions.Value)) || (String.IsNullOrWhiteSpace(sourceCpuMsrOptions.Value)))
                    {
                        return bChk;
                    }
                    if (!ulong.TryParse(sourceCpuMsrOptions.Value, NumberStyles.HexNumber, null, out nWriteVal))
                    {
                        return bChk;
                    }

                    // The printed value is the one written, not one read back.
                    NativeYccV2Methods.WriteMSR(nOffsetVal, ref nWriteVal);
                    Console.WriteLine("offset: 0x{0:x}", nOffsetVal);
                    Console.WriteLine("value: 0x{0:x}", nWriteVal);
                    bChk = true;
                }
                else
                {
                    bChk = false;
                }
            }
            catch 
            {
                bChk = false;
            }

            return bChk;
        }
        
        /// <summary>
        /// Restricts the whole process to one logical processor by setting a single bit in its
        /// affinity mask; for example, index 3 gives mask 0b1000 (8). In a 32-bit process IntPtr is
        /// 32 bits wide, so indexes of 32 and above are refused there.
        /// </summary>
        static bool ChnageProcessorAffinity(int sourceThreadIndex)
        {
            bool bChk = false;

            if (sourceThreadIndex < 0)
            {
                return bChk;
            }
            if ((IntPtr.Size < 8) && (sourceThreadIndex >= 32))
            {
                return bChk;
            }

            // Index 0 gives mask 1, the same value 1L << 0 would produce.
            if (0 == sourceThreadIndex)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)1;
            }
            else
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << sourceThreadIndex);
            }
            bChk = true;
            return bChk;
        }
    }
}
