/*
 * Handles CPU ratio reads and writes by running the CpuMsrCmd.exe helper from the working
 * directory and exchanging XML files with it. GetRatio runs the helper with --OutputFile and, when
 * its standard output contains "ok", loads that file into the caller's list. The list-based
 * SetRatio writes the request to an XML file and passes it with --InputFile. The all-core SetRatio
 * passes the ratio on the command line. The constructor probes per-core support once through the
 * inherited m_overclockingMailboxManager.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Memory;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Intel Cpu Overclocking Skylake-X By Command
    /// </summary>
    internal class IntelCpuRatioSkylakeXByCmd : IntelCpuRatioBroadwellE
    {
        #region const variables

        /// <summary>
        /// Mailbox command number that Check_IsPerCoreSupport shifts into the upper 32 bits of the
        /// request.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x0_0000_001C;
        private const String TXT_COMMAND_LINE = @"CpuMsrCmd.exe";
        private const String TXT_OPT_CPUMSRCMD_OUTPUT = @"--OutputFile";
        private const String TXT_OPT_CPUMSRCMD_INPUT = @"--InputFile";
        private const String TXT_OPT_CPUMSRCMD_SETUP_ALLCORE = @"--SetupAllCore";
        private const String TXT_OPT_OUTPUT_FILENAME = @"cpu_msr_cmd_output.xml";
        private const String TXT_OPT_INPUT_FILENAME = @"cpu_msr_cmd_input.xml";
        private const String TXT_STATUS_OK = @"ok";

        #endregion

        #region constructor

        public IntelCpuRatioSkylakeXByCmd()
            : base()
        {
            IsPerCoreSupported = false;
            IsPerCoreSupported = Check_IsPerCoreSupport();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Supports Overclocking for Processor Per Core
        /// </summary>
        public bool IsPerCoreSupported { private set; get; }

        #endregion

        #region overridden methods

        /// <summary>
        /// Clears the caller's list first, so it comes back empty when the helper fails; a null
        /// list returns at once. The helper is called with "--OutputFile cpu_msr_cmd_output.xml".
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            String tmpString_Path = string.Empty;
            String tmpString_OutputFilename = string.Empty;
            String tmpString_Args = string.Empty;

            String stdOutput = string.Empty;
            String stdError = string.Empty;

            if (pTunningConfigDatas == null)
                return;
            else
            {
                if (pTunningConfigDatas.Count > 0)
                    pTunningConfigDatas.Clear();
            }

            tmpString_Path = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(false);
            tmpString_OutputFilename = TXT_OPT_OUTPUT_FILENAME;

            tmpString_Args = string.Format(@"{0} {1}", TXT_OPT_CPUMSRCMD_OUTPUT, tmpString_OutputFilename);

            Norrano.SystemManagement.AppProcessRedirection cmd = new Norrano.SystemManagement.AppProcessRedirection();
            cmd.FilePath = System.IO.Path.Combine(tmpString_Path, TXT_COMMAND_LINE);
            cmd.Start(true, tmpString_Args, out stdOutput, out stdError);

            // Success means a case-insensitive "ok" appears anywhere in standard output.
            if (false == CheckSuccess4StandardOutputString(stdOutput))
                return;

            Xml.GenericConfigurationFile<List<TuningConfigData>> xmlCfgFile = new Xml.GenericConfigurationFile<List<TuningConfigData>>(tmpString_OutputFilename);
            xmlCfgFile.Read(ref pTunningConfigDatas);
        }

        /// <summary>
        /// A null or empty list returns without running the helper. bRebootSystem is always false,
        /// and the helper's output is not checked.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            String tmpString_Path = string.Empty;
            String tmpString_OutputFilename = string.Empty;
            String tmpString_Args = string.Empty;

            String stdOutput = string.Empty;
            String stdError = string.Empty;

            bRebootSystem = false;

            if (pSaveTunningConfigDatas == null)
                return;

            if (pSaveTunningConfigDatas.Count == 0)
                return;

            tmpString_Path = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(false);
            tmpString_OutputFilename = TXT_OPT_INPUT_FILENAME;

            Xml.GenericConfigurationFile<List<SaveTunningConfigData>> xmlCfgFile = new Xml.GenericConfigurationFile<List<SaveTunningConfigData>>(tmpString_OutputFilename);
            if (false == xmlCfgFile.Write(pSaveTunningConfigDatas))
                return;

            tmpString_Args = string.Format(@"{0} {1}", TXT_OPT_CPUMSRCMD_INPUT, tmpString_OutputFilename);

            Norrano.SystemManagement.AppProcessRedirection cmd = new Norrano.SystemManagement.AppProcessRedirection();
            cmd.FilePath = System.IO.Path.Combine(tmpString_Path, TXT_COMMAND_LINE);
            cmd.Start(true, tmpString_Args, out stdOutput, out stdError);
        }

        /// <summary>
        /// Passes the ratio on the command line; for example, 45 gives "--SetupAllCore 45".
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            String tmpString_Path = string.Empty;
            String tmpString_Args = string.Empty;

            String stdOutput = string.Empty;
            String stdError = string.Empty;

            bRebootSystem = false;

            tmpString_Path = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(false);

            tmpString_Args = string.Format(@"{0} {1}", TXT_OPT_CPUMSRCMD_SETUP_ALLCORE, ratioValue);

            Norrano.SystemManagement.AppProcessRedirection cmd = new Norrano.SystemManagement.AppProcessRedirection();
            cmd.FilePath = System.IO.Path.Combine(tmpString_Path, TXT_COMMAND_LINE);
            cmd.Start(true, tmpString_Args, out stdOutput, out stdError);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds 0x8000_001C_0000_0000 from command 0x1C in the upper half, a zero parameter and
        /// the top bit set. It writes that value, waits 10 ms, reads back, and treats a non-zero
        /// low byte as per-core support.
        /// </summary>
        private bool Check_IsPerCoreSupport()
        {
            UInt64 commandParameter = 0UL;
            if (null == m_overclockingMailboxManager)
                m_overclockingMailboxManager = new OverclockingMailbox();

            commandParameter |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
            commandParameter |= 0UL;
            commandParameter |= 0x8000_0000_0000_0000UL;

            UInt64 commandResult = 0UL;
            m_overclockingMailboxManager.Write(commandParameter);

            System.Threading.Thread.Sleep(10);

            m_overclockingMailboxManager.Read(out commandResult);

            // Only the low 8 bits count: a result ending 0x02 gives true, while one ending 0x0100
            // gives false.
            bool isPerCoreSupport = Convert.ToUInt16(commandResult & 0x0_0000_00FFU) != 0;
            return isPerCoreSupport;
        }

        /// <summary>
        /// Null, empty or whitespace output counts as failure.
        /// </summary>
        private bool CheckSuccess4StandardOutputString(String sourceStandardOutputString)
        {
            bool isCheckSuccess = false;
            if (String.IsNullOrEmpty(sourceStandardOutputString) || String.IsNullOrWhiteSpace(sourceStandardOutputString))
                return isCheckSuccess;

            isCheckSuccess = sourceStandardOutputString.IndexOf(TXT_STATUS_OK, StringComparison.InvariantCultureIgnoreCase) >= 0;
            return isCheckSuccess;
        }
        #endregion
    }
}
