/*
 * Performs the same graphics clock and voltage tuning as the base class, but through an external
 * command-line executable that exchanges XML files. The constructor decides support from the
 * processor vendor, a 64-bit OS and a list of allowed code names, and may overwrite the result of
 * the base constructor. A read runs the executable with an output-file option, requires "ok" in
 * its standard output, deserializes a list of TuningConfigData, and picks the entry with the
 * wanted application id. A write serializes SaveTunningConfigData entries to an input file and
 * runs the same executable with the input-file option. Clock and voltage both come from the same
 * output list, so each getter launches one full process run.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RyzenMasterMethods = Norrano.Win32.Processor.Amd.NativeAmdRyzenMasterMethods;
using DataStructs = Norrano.Win32.Processor.Amd;

using Norrano.VeldeNo.Common;

using Norrano.Processor;
using Norrano.Processor.Amd;

using Norrano.SystemManagement;

using Norrano.Xml;

using Norrano.Win32;

namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    internal class AmdRyzenGPUByCmd : AmdRyzenGPU
    {
        #region Constants
        /// <summary>
        /// Launched from the directory returned by WorkingDirectory.GetCurrentDirectory(false).
        /// </summary>
        private const String TXT_COMMAND_LINE = "AMDRyzenMasterCmd.exe";

        private const String TXT_OPT_CMD_OUTPUT = "--OutputFile";
        private const String TXT_OPT_CMD_INPUT = "--InputFile";
        private const String TXT_OPT_CMD_TYPE = "--Type";

        /// <summary>
        /// Both XML names are bare file names, passed to the executable as given and used the same
        /// way for local reading and writing.
        /// </summary>
        private const String TXT_OPT_OUTPUT_FILENAME = "amd_ryzen_master_cmd_output.xml";
        private const String TXT_OPT_INPUT_FILENAME = "amd_ryzen_master_cmd_input.xml";

        /// <summary>
        /// Searched for as a case-insensitive substring of standard output; finding it is the only
        /// success test.
        /// </summary>
        private const String TXT_STATUS_OK = "ok";

        //Only for Ryzen
        private const Int32 APPID_GFX_VOLTAGE = 4354;
        /// <summary>
        /// Same values as the base class's private constants, which this class cannot see. They
        /// select entries in the XML list and tag the entries written to it.
        /// </summary>
        private const Int32 APPID_GFX_RATIO = 11;
        #endregion

        #region Constructor/Destructor Methods
        /// <summary>
        /// The base constructor runs first and sets IsSupported through the native query. The early
        /// returns for a non-AMD vendor or a 32-bit OS leave that value in place; only the
        /// code-name switch overwrites it.
        /// </summary>
        public AmdRyzenGPUByCmd()
            : base()
        {
            UInt32 nManufacture = 0;
            ProcessorVendors currentManufacture = ProcessorVendors.Unknown;
            AmdCodeNames currentArchitecture = AmdCodeNames.Unknown;

            // Besides the vendor, this yields a raw number that is the only input to ToCodeName.
            ProcessorInterpretor.GetManuature(out currentManufacture, out nManufacture);

            if (currentManufacture != ProcessorVendors.AMD)
            {
                return;
            }

            if (System.Environment.Is64BitOperatingSystem == false)
            {
                return;
            }

            AmdCPUParser.ToCodeName(nManufacture, out currentArchitecture);

            // Only the listed code names turn support on; any other, including Unknown, turns it
            // off.
            switch (currentArchitecture)
            {
                // Family 17h: Zen, Zen+, Raven Ridge, Zen 2, Picasso (Zen+ Raven) and Renoir.
                case AmdCodeNames.SummitRidge:
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.Matisse:
                case AmdCodeNames.Picasso:
                case AmdCodeNames.Renoir:
                    this.IsSupported = true;
                    break;
                default:
                    this.IsSupported = false;
                    break;
            }

        }
        #endregion

        #region public methods
        /// <summary>
        /// The caller's list is cleared first, so when unsupported or when the tool fails, the list
        /// comes back empty rather than null. A null list is returned untouched.
        /// </summary>
        public void GetClock(ref List<TuningConfigData> pGfxClockTuningConfigDatas)
        {
            String sCMDPath = String.Empty;
            String sXmlFilePath = String.Empty;
            String sCMDArgument = String.Empty;

            String sCmdOutput = String.Empty;
            String sCmdError = String.Empty;

            if (pGfxClockTuningConfigDatas == null)
            {
                return;
            }

            if (pGfxClockTuningConfigDatas.Count > 0)
            {
                pGfxClockTuningConfigDatas.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            sCMDPath = WorkingDirectory.GetCurrentDirectory(false);
            sXmlFilePath = AmdRyzenGPUByCmd.TXT_OPT_OUTPUT_FILENAME;
            // Example argument string: "--Type N --OutputFile amd_ryzen_master_cmd_output.xml",
            // where N is the integer value of AMDDriverIOType.GFXClockGen.
            sCMDArgument = String.Format("{0} {1} {2} {3}",
                AmdRyzenGPUByCmd.TXT_OPT_CMD_TYPE, (Int32)AMDDriverIOType.GFXClockGen,
                AmdRyzenGPUByCmd.TXT_OPT_CMD_OUTPUT, sXmlFilePath);

            AppProcessRedirection sCMDRun = new AppProcessRedirection
            {
                FilePath = Path.Combine(sCMDPath, AmdRyzenGPUByCmd.TXT_COMMAND_LINE),
            };

            // Standard output is captured for the success check; the captured error output is not
            // read.
            sCMDRun.Start(true, sCMDArgument, out sCmdOutput, out sCmdError);

            if (this.CheckSuccess4StandardOutputString(sCmdOutput) == false)
            {
                return;
            }

            GenericConfigurationAccessBase<List<TuningConfigData>> gcaGenericConfiguration =
                new GenericConfigurationFile<List<TuningConfigData>>(sXmlFilePath);

            // Deserialization fills the same list instance the caller passed by ref.
            gcaGenericConfiguration.Read(ref pGfxClockTuningConfigDatas);
        }

        /// <summary>
        /// The list overload already returns an empty list when unsupported, which leaves the
        /// result null. The cap below is applied to the first range of the first list entry, before
        /// the clock entry is searched for by application id.
        /// </summary>
        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            List<TuningConfigData> TuningConfigDatasList = null;

            pGfxClockTuningConfigData = null;

            TuningConfigDatasList = new List<TuningConfigData>();

            this.GetClock(ref TuningConfigDatasList);

            if (TuningConfigDatasList.Count == 0)
            {
                return;
            }

            //Hard code for NCU 2.00.0.92
            if (TuningConfigDatasList[0].ValueRanges[0].MaximumValue > 2500)
            {
                TuningConfigDatasList[0].ValueRanges[0].MaximumValue = 2500;
            }

            // The result is a new object filled from the matching entry, or null when no entry has
            // the clock id.
            this.RetrieveTuningConfigData(AmdRyzenGPUByCmd.APPID_GFX_RATIO, TuningConfigDatasList, out pGfxClockTuningConfigData);
        }

        /// <summary>
        /// Yields 0 when unsupported or when no clock entry was found; otherwise the CurrentValue
        /// of that entry.
        /// </summary>
        public override void GetClock(out UInt32 pGfxClockValue)
        {
            TuningConfigData gfxClockTuningConfigData = null;

            pGfxClockValue = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            this.GetClock(out gfxClockTuningConfigData);

            if (gfxClockTuningConfigData == null)
            {
                return;
            }

            pGfxClockValue = gfxClockTuningConfigData.CurrentValue;
        }

        /// <summary>
        /// Writes a one-entry list holding only the clock. Unlike the base class, no current
        /// voltage is read first.
        /// </summary>
        public override void SetClock(UInt32 newGfxClockValue)
        {
            SaveTunningConfigData GfxClockTuningConfigData = null;
            List<SaveTunningConfigData> TuningConfigDatasList = null;

            if (this.IsSupported == false)
            {
                return;
            }

            GfxClockTuningConfigData = new SaveTunningConfigData();
            TuningConfigDatasList = new List<SaveTunningConfigData>();

            this.GenerateConfig(AmdRyzenGPUByCmd.APPID_GFX_RATIO, newGfxClockValue, out GfxClockTuningConfigData);
            TuningConfigDatasList.Add(GfxClockTuningConfigData);

            this.SetupClockByCommand(TuningConfigDatasList);
        }

        /// <summary>
        /// Overrides the base's virtual two-argument overload. Clock and voltage entries are
        /// written in that order and applied in a single run of the tool.
        /// </summary>
        public override void SetClock(UInt32 newGfxClockValue, UInt32 newGfxVoltageValue)
        {
            SaveTunningConfigData GfxClockTuningConfigData = null;
            SaveTunningConfigData GfxVoltageTuningConfigData = null;
            List<SaveTunningConfigData> TuningConfigDatasList = null;

            if (this.IsSupported == false)
            {
                return;
            }

            GfxClockTuningConfigData = new SaveTunningConfigData();
            GfxVoltageTuningConfigData = new SaveTunningConfigData();
            TuningConfigDatasList = new List<SaveTunningConfigData>();

            this.GenerateConfig(AmdRyzenGPUByCmd.APPID_GFX_RATIO, newGfxClockValue, out GfxClockTuningConfigData);
            this.GenerateConfig(AmdRyzenGPUByCmd.APPID_GFX_VOLTAGE, newGfxVoltageValue, out GfxVoltageTuningConfigData);

            TuningConfigDatasList.Add(GfxClockTuningConfigData);
            TuningConfigDatasList.Add(GfxVoltageTuningConfigData);

            this.SetupClockByCommand(TuningConfigDatasList);
        }

        /// <summary>
        /// Runs the same GFXClockGen query as GetClock and picks the voltage entry by its
        /// application id. No 2500 cap is applied on this path.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            List<TuningConfigData> TuningConfigDatasList = null;

            pGfxVoltageTuningConfigData = null;
            TuningConfigDatasList = new List<TuningConfigData>();

            this.GetClock(ref TuningConfigDatasList);

            if (TuningConfigDatasList.Count == 0)
            {
                return;
            }

            this.RetrieveTuningConfigData(AmdRyzenGPUByCmd.APPID_GFX_VOLTAGE, TuningConfigDatasList, out pGfxVoltageTuningConfigData);
        }

        /// <summary>
        /// Writes a one-entry list holding only the voltage; the current clock is not read first.
        /// </summary>
        public override void SetVoltage(UInt32 newGfxVoltageValue)
        {
            SaveTunningConfigData GfxVoltageTuningConfigData = null;
            List<SaveTunningConfigData> TuningConfigDatasList = null;

            if (this.IsSupported == false)
            {
                return;
            }

            GfxVoltageTuningConfigData = new SaveTunningConfigData();
            TuningConfigDatasList = new List<SaveTunningConfigData>();

            this.GenerateConfig(AmdRyzenGPUByCmd.APPID_GFX_VOLTAGE, newGfxVoltageValue, out GfxVoltageTuningConfigData);

            TuningConfigDatasList.Add(GfxVoltageTuningConfigData);

            this.SetupClockByCommand(TuningConfigDatasList);
        }
        #endregion

        #region Protected/Private methods
        /// <summary>
        /// Picks the first entry whose Type is Gfx and whose ApplicationId matches. The result is a
        /// new TuningConfigData filled by TuningConfigDataConverter.Copy rather than the list
        /// element itself, and it stays null when nothing matches.
        /// </summary>
        private void RetrieveTuningConfigData(Int32 sourceApplicationID, List<TuningConfigData> sourceTuningConfigDatas, out TuningConfigData pGfxClockTuningConfigData)
        {
            TuningConfigDataConverter TuningConfigDataConvertor = null;

            pGfxClockTuningConfigData = null;

            if (sourceTuningConfigDatas.Count == 0)
            {
                return;
            }

            TuningConfigDataConvertor = new TuningConfigDataConverter();

            foreach (TuningConfigData Item in sourceTuningConfigDatas)
            {
                if (Item.Type == TuningConfigDataType.Gfx && Item.ApplicationId == sourceApplicationID)
                {
                    pGfxClockTuningConfigData = new TuningConfigData();

                    TuningConfigDataConvertor.Copy(Item, ref pGfxClockTuningConfigData);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets only the id, the requested value as CurrentValue, the editable flag and the Gfx
        /// type.
        /// </summary>
        private void GenerateConfig(Int32 sourceApplicationID, UInt32 sourceValue, out SaveTunningConfigData pNewSaveTunningConfigData)
        {
            pNewSaveTunningConfigData = new SaveTunningConfigData
            {
                ApplicationId = sourceApplicationID,
                CurrentValue = sourceValue,
                IsEditable = true,
                Type = TuningConfigDataType.Gfx
            };
        }

        /// <summary>
        /// Returns false for an empty list, a failed XML write, or output without the success
        /// marker, and true otherwise. The input file is written before the process starts, so it
        /// exists when the tool reads it.
        /// </summary>
        private Boolean SetupClockByCommand(List<SaveTunningConfigData> newSaveTunningConfigDatas)
        {
            Boolean bResult = false;
            String sCMDPath = String.Empty;
            String sXmlInFilePath = String.Empty;
            String sCMDArgument = String.Empty;

            String sCmdOutput = String.Empty;
            String sCmdError = String.Empty;

            if (newSaveTunningConfigDatas.Count == 0)
            {
                return bResult;
            }

            sCMDPath = WorkingDirectory.GetCurrentDirectory(false);
            sXmlInFilePath = AmdRyzenGPUByCmd.TXT_OPT_INPUT_FILENAME;

            Boolean bWriteStatus = (new GenericConfigurationFile<List<SaveTunningConfigData>>(sXmlInFilePath)).Write(newSaveTunningConfigDatas);

            if (bWriteStatus == false)
            {
                return bResult;
            }

            sCMDArgument = String.Format("{0} {1} {2} {3}",
                AmdRyzenGPUByCmd.TXT_OPT_CMD_TYPE, (Int32)AMDDriverIOType.GFXClockGen,
                AmdRyzenGPUByCmd.TXT_OPT_CMD_INPUT, sXmlInFilePath);

            AppProcessRedirection sCMDRun = new AppProcessRedirection
            {
                FilePath = Path.Combine(sCMDPath, AmdRyzenGPUByCmd.TXT_COMMAND_LINE),
            };

            sCMDRun.Start(true, sCMDArgument, out sCmdOutput, out sCmdError);

            if (this.CheckSuccess4StandardOutputString(sCmdOutput) == false)
            {
                return bResult;
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Null, empty and whitespace-only output all count as failure. For example, "Status: OK"
        /// passes because case is ignored.
        /// </summary>
        private Boolean CheckSuccess4StandardOutputString(String sourceStandardOutputString)
        {
            Boolean bResult = false;

            if (String.IsNullOrEmpty(sourceStandardOutputString) || String.IsNullOrWhiteSpace(sourceStandardOutputString))
            {
                return bResult;
            }

            bResult = (sourceStandardOutputString.IndexOf(AmdRyzenGPUByCmd.TXT_STATUS_OK, StringComparison.InvariantCultureIgnoreCase) >= 0);

            return bResult;
        }
        #endregion
    }
}
