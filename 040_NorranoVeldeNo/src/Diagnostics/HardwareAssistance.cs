/*
 * Records a snapshot of the machine's hardware under a per-project registry key in HKLM and later
 * compares the live hardware against that snapshot to detect changes. The abstract base holds the
 * shared state (motherboard, processor, integrated GPU, registry handle), builds the key path and
 * compares BIOS version and board model; the AMD and Intel subclasses fill that state in their
 * constructors and add processor and onboard-VGA checks. Callers write the snapshot with
 * CreateHardwareRegInfo, then call IsHardwareDifferent, which tests processor, BIOS version, model
 * and VGA in that order, stops at the first difference and records its kind in ChangeStatus.
 * Exceptions inside the comparison methods are swallowed and reported as "no difference".
 */
using Norrano.VeldeNo.Common;
using Norrano.Processor;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.Processor;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Intel;
using Norrano.NativeFunctions;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norrano.VeldeNo.Diagnostics
{
    /// <summary>
    /// Project base hardware aid interface class.
    /// </summary>
    internal abstract class HardwareAssistance
    {
        /// <summary>
        /// These three parts are joined by RetrieveSubKey into the key path; only the middle
        /// project segment varies, through ChangeProjectName.
        /// </summary>
        protected const string REG_SUBKEY_ROOT = @"SOFTWARE\NORRANO";
        protected const string REG_SUBKEY_FOLDER = @"Verification";
        protected const string REG_DEFAULT_PROJECT_NAME = @"VeldeNo";

        /// <summary>
        /// Value names under that key; the nonzero signature DWORD also serves as the marker that a
        /// snapshot exists, as IsHardwareRegInfoExist shows.
        /// </summary>
        protected const string REG_CPU_SIGNATURE_NAME = @"ProcessorSignature";
        protected const string REG_ONBOARD_VGA_ID = @"OnBoardVGA_DeviceID";
        protected const string REG_VGA_DEVICEID = @"VGA_DeviceID";
        protected const string REG_MB_VERSION_NAME = @"MotherboardBiosVersion";
        protected const string REG_MB_MODEL_NAME = @"MotherboardModel";

        /// <summary>
        /// Shared hardware state, filled by each subclass's InitObjects; m_gpuMgr stays null unless
        /// a GPU object is passed to the constructor, which skips the VGA write and the Intel VGA
        /// comparison.
        /// </summary>
        protected Motherboard           m_mbInfo;
        protected GenericCPU            m_processorInfo;
        protected IntegratedGPU         m_gpuMgr;
        protected RegistryKeyHandle     m_regHandler;

        /// <summary>
        /// Constructor.
        /// </summary>
        public HardwareAssistance()
        {
            // The base constructor runs before any subclass constructor body, so SubkeyPath
            // already exists when InitObjects creates the hardware objects.
            InitBaseObjects(REG_DEFAULT_PROJECT_NAME);
        }

        /// <summary>
        /// Create hardware control info in registry.
        /// </summary>
        public abstract void CreateHardwareRegInfo();

        /// <summary>
        /// Check hardware different.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsHardwareDifferent();

        /// <summary>
        /// Check processor different.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsProcessorDifferent();

        /// <summary>
        /// Check onboard vga different.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsOnBoardVGADifferent();

        /// <summary>
        /// Get or set project name.
        /// </summary>
        public string ProjectName { get; protected set; }
        /// <summary>
        /// Get or set subkey path in registry.
        /// </summary>
        public string SubkeyPath { get; protected set; }
        /// <summary>
        /// Get or set hardware changed status.
        /// </summary>
        public HadwareChangeStatus ChangeStatus { get; protected set; }

        /// <summary>
        /// Change project name.
        /// </summary>
        /// <param name="projectName"></param>
        public virtual void ChangeProjectName(string projectName)
        {
            // An empty name is ignored and the current key path kept; a null name throws, because
            // Length is read without a null test.
            if (projectName.Length == 0) { return; }

            // Rebuilds SubkeyPath for the new name and resets ChangeStatus; the hardware objects
            // stay as they are, so later reads and writes simply target the other project's key.
            InitBaseObjects(projectName);
        }

        /// <summary>
        /// Check bios version and model different.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsBiosVersionAndModelDifferent()
        {
            // Delegates to the protected helper, which reports true when either the BIOS version
            // or the model differs.
            return CheckBiosVersionAndModelDifferent();
        }

        /// <summary>
        /// Check bios different.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsBiosDifferent()
        {
            return CheckBiosDifferent();
        }

        /// <summary>
        /// Check motherboard model different.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsModelDifferent()
        {
            return CheckModelDifferent();
        }

        /// <summary>
        /// Check if hardware registry info exist.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsHardwareRegInfoExist()
        {
            bool result = false;

            uint procSignature = 0;
            // A fresh handle is used here rather than m_regHandler, so this test does not rely on
            // a subclass having set that field.
            RegistryKeyHandle key = new RegistryKeyHandle();
            try
            {
                // Get processor information from registry.
                key.ReadDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_SIGNATURE_NAME, out procSignature);
                // A snapshot counts as present only when the stored signature is nonzero; a stored
                // 0 or a read that throws leaves result false.
                result = procSignature != 0 ? true : false;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Check motherboard bios version and model different.
        /// </summary>
        /// <returns></returns>
        protected bool CheckBiosVersionAndModelDifferent()
        {
            bool result         = false;
            bool biosDifferent  = false;
            bool modelDifferent = false;

            try
            {
                // Both checks always run, even when the first already found a difference.
                biosDifferent = CheckBiosDifferent();
                modelDifferent = CheckModelDifferent();

                // Logical OR of the two: BIOS unchanged and model changed gives false ? true :
                // true, which is true; if either check throws here, result stays false.
                result = (biosDifferent ? true : modelDifferent);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Check bios different.
        /// </summary>
        /// <returns></returns>
        protected bool CheckBiosDifferent()
        {
            bool result = false;

            // Without board information there is nothing to compare, so no change is reported.
            if (this.m_mbInfo == null)
            {
                return result;
            }

            string mbVersion = string.Empty;
            // The BIOS version comparison is exact and case-sensitive, unlike the model check
            // below; a read that throws leaves result false.
            try
            {
                // Get motherboard infomation from registry.
                this.m_regHandler.ReadStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_VERSION_NAME, out mbVersion);
                
                // Compare motherboard version.
                result = (this.m_mbInfo.BiosVersion != mbVersion ? true : false);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Check model different.
        /// </summary>
        /// <returns></returns>
        protected bool CheckModelDifferent()
        {
            bool result = false;

            if (this.m_mbInfo == null)
            {
                return result;
            }

            string model = string.Empty;
            try
            {
                this.m_regHandler.ReadStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_MODEL_NAME, out model);
                // Case-insensitive comparison: a stored model "abc" matches a live model "ABC", so
                // only a real model change is reported.
                result = (string.Compare(this.m_mbInfo.Model, model, true) != 0 ? true : false);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Init base objects.
        /// </summary>
        /// <param name="projectName"></param>
        protected void InitBaseObjects(string projectName)
        {
            // ProjectName must be set before RetrieveSubKey runs, since that method reads it to
            // build the path.
            this.ProjectName = projectName;

            // ChangeStatus is reset only here; IsHardwareDifferent sets it on a detected change
            // and otherwise leaves it unchanged.
            this.ChangeStatus = HadwareChangeStatus.HwChange_None;

            string subkey = string.Empty;
            this.RetrieveSubKey(ref subkey);
            this.SubkeyPath = subkey;
        }

        /// <summary>
        /// Retrieve subkey.
        /// </summary>
        /// <param name="pSubkey"></param>
        protected void RetrieveSubKey(ref string pSubkey)
        {
            // With the default project name this builds SOFTWARE\NORRANO\VeldeNo\Verification,
            // which is the key every read and write in this hierarchy targets.
            pSubkey = string.Format("{0}\\{1}\\{2}", REG_SUBKEY_ROOT, this.ProjectName, REG_SUBKEY_FOLDER);
        }
    }

    /// <summary>
    /// AMD Platform hardware aid class.
    /// </summary>
    internal class AmdHardwareAid : HardwareAssistance
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AmdHardwareAid()
            : this(null, null) { }
        /// <summary>
        /// Construtor.
        /// </summary>
        /// <param name="cpuInfo"></param>
        /// <param name="amdGpu"></param>
        public AmdHardwareAid(GenericCPU cpuInfo, IntegratedGPU amdGpu)
        {
            // The base constructor has already built SubkeyPath; the parameterless constructor
            // passes nulls, so a new GenericCPU is created and m_gpuMgr stays null.
            this.InitObjects(cpuInfo, amdGpu);
        }

        /// <summary>
        /// Create hardware control info in registry.
        /// </summary>
        public override void CreateHardwareRegInfo()
        {
            // CPU signature - family, model, stepping, etc.
            uint regCpuValue = 0;
            if (m_processorInfo != null)
            {
                // The raw signature is stored as a DWORD, which CheckProcessorDifferent later
                // compares for exact equality.
                regCpuValue = m_processorInfo.ProcessorSignature;
                this.m_regHandler.WriteDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_SIGNATURE_NAME, regCpuValue);
            }

            // Motherboard information, bios version and model name.
            if (this.m_mbInfo != null)
            {
                // Stored as strings for CheckBiosDifferent (exact match) and CheckModelDifferent
                // (case-insensitive match).
                this.m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_VERSION_NAME, this.m_mbInfo.BiosVersion);
                this.m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_MODEL_NAME, this.m_mbInfo.Model);
            }

            // Get amd processor feature in motherboard.
            string currBiosVersion = string.Empty;
            EasySetupTable esTable = new EasySetupTable();
            List<TuningConfigData> pTunningData = new List<TuningConfigData>();

            esTable.GetData(EasySetupControlTypes.TurboRatio, ref pTunningData);

            // Write onboard vga to registry.
            if (this.m_gpuMgr != null)
            {
                StringBuilder stringId = new StringBuilder("0x");
                // The device/vendor ID is written as "0x" plus eight lowercase hex digits, for
                // example 0x1A2B becomes "0x00001a2b"; the Intel VGA check rebuilds the string the
                // same way, so a plain string comparison works.
                stringId.Append(Convert.ToString(m_gpuMgr.DeviceVendorID, 16).PadLeft(8, '0'));
                this.m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_ONBOARD_VGA_ID, stringId.ToString());
            }
        }

        /// <summary>
        /// Check hardware different.
        /// </summary>
        /// <returns></returns>
        public override bool IsHardwareDifferent()
        {
            bool result = false;

            // Get processor signature.
            result = CheckProcessorDifferent();
            // Checks run in a fixed priority order and return at the first hit, so ChangeStatus
            // names only the highest-priority change: a new processor masks a BIOS change made at
            // the same time.
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_Processor;
                return result;
            }

            // Get motherboard infomation from registry.
            result = CheckBiosDifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_BiosVersion;
                return result;
            }

            // Get motherboard model infomation from registry.
            result = CheckModelDifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_MotherboardModel;
                return result;
            }

            result = CheckOnBoardVGADifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_OnBoardVGA;
                return result;
            }

            // Reaching this point means no check found a difference; ChangeStatus is not touched
            // and keeps its earlier value.
            return result;
        }

        /// <summary>
        /// Check processor different.
        /// </summary>
        /// <returns></returns>
        public override bool IsProcessorDifferent()
        {
            return CheckProcessorDifferent();
        }

        /// <summary>
        /// Check onboard vga different.
        /// </summary>
        /// <returns></returns>
        public override bool IsOnBoardVGADifferent()
        {
            return CheckOnBoardVGADifferent();
        }

        /// <summary>
        /// Init objects.
        /// </summary>
        /// <param name="genericCpu"></param>
        /// <param name="amdGpu"></param>
        private void InitObjects(GenericCPU genericCpu, IntegratedGPU amdGpu)
        {
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Retrieve Processor signature.
            this.m_processorInfo    = (genericCpu != null ? genericCpu : new GenericCPU());

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Retrieve APU Integrated GPU device info.
            if (amdGpu != null)
            {
                // Assigned only when supplied; otherwise m_gpuMgr remains null and
                // CreateHardwareRegInfo writes no onboard VGA value.
                this.m_gpuMgr       = amdGpu;
            }
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////

            // Get board information class.
            this.m_mbInfo           = new Motherboard();
            
            // Retrieve registry handler.
            this.m_regHandler       = new RegistryKeyHandle();
        }

        /// <summary>
        /// Check processor different.
        /// </summary>
        /// <returns></returns>
        private bool CheckProcessorDifferent()
        {
            bool result = false;
            uint dwordVal = 0;

            if (this.m_processorInfo == null)
            {
                return result;
            }

            try
            {
                // Query registry CPU signature.
                this.m_regHandler.ReadDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_SIGNATURE_NAME, out dwordVal);
                // If the stored signature reads back as 0, for example before
                // CreateHardwareRegInfo has run, any nonzero live signature counts as a change.
                result = m_processorInfo.ProcessorSignature != dwordVal ? true : false;

                if (result) { return result; }

            }
            catch (Exception)
            {
            }

            return result;
        }
        
        /// <summary>
        /// Check onboard vga different.
        /// </summary>
        /// <returns></returns>
        private bool CheckOnBoardVGADifferent()
        {
            bool result = false;
            return result;
        }
    }

    /// <summary>
    /// Intel platform hardware aid.
    /// </summary>
    internal class IntelHardwareAid : HardwareAssistance
    {
        /// <summary>
        /// Intel-only value names: the flex ratio and up to four default turbo ratios, named 1C to
        /// 4C by their position in the tuning table.
        /// </summary>
        private const string REG_CPU_FLEXRATIO_NAME     = @"ProcessorFlexRatio";
        private const string REG_CPU_RATIO1C_NAME       = @"ProcessorDefaultRatio1C";
        private const string REG_CPU_RATIO2C_NAME       = @"ProcessorDefaultRatio2C";
        private const string REG_CPU_RATIO3C_NAME       = @"ProcessorDefaultRatio3C";
        private const string REG_CPU_RATIO4C_NAME       = @"ProcessorDefaultRatio4C";

        /// <summary>
        /// Source of the live flex ratio, created in InitObjects and compared with the stored
        /// ProcessorFlexRatio value.
        /// </summary>
        private IntelCpuRatio m_cpuRatioMgr;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public IntelHardwareAid()
        {
            // Same effect as passing nulls to the other constructor: a new GenericCPU is created
            // and no GPU object is kept.
            this.InitObjects(null, null);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cpuInfo"></param>
        /// <param name="intelGpu"></param>
        public IntelHardwareAid(GenericCPU cpuInfo, IntegratedGPU intelGpu)
        {
            this.InitObjects(cpuInfo, intelGpu);
        }

        /// <summary>
        /// Create hardware control info in registry.
        /// </summary>
        public override void CreateHardwareRegInfo()
        {
            // Writes the signature, the flex ratio, the board values, the turbo ratios and the VGA
            // ID, all of which the checks below read back.
            CreateIntelKeyComponentInfo();
        }

        /// <summary>
        /// Check hardware different.
        /// </summary>
        /// <returns></returns>
        public override bool IsHardwareDifferent()
        {
            bool result     = false;

            // Same order and early return as the AMD class, but here the processor check also
            // covers the flex and turbo ratios, so a changed ratio alone is reported as
            // HwChange_Processor.
            result = CheckProcessorDifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_Processor;
                return result;
            }

            result = CheckBiosDifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_BiosVersion;
                return result;
            }

            result = CheckModelDifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_MotherboardModel;
                return result;
            }

            // Unlike the AMD class, this check compares the live integrated GPU ID with the stored
            // one.
            result = CheckOnBoardVGADifferent();
            if (result)
            {
                this.ChangeStatus = HadwareChangeStatus.HwChange_OnBoardVGA;
                return result;
            }

            // No check found a difference; ChangeStatus keeps its earlier value.
            return result;
        }

        /// <summary>
        /// Check processor different.
        /// </summary>
        /// <returns></returns>
        public override bool IsProcessorDifferent()
        {
            return CheckProcessorDifferent();
        }

        /// <summary>
        /// Check onboard vga different.
        /// </summary>
        /// <returns></returns>
        public override bool IsOnBoardVGADifferent()
        {
            return CheckOnBoardVGADifferent();
        }

        /// <summary>
        /// Init objects.
        /// </summary>
        /// <param name="genericCpu"></param>
        /// <param name="intelGpu"></param>
        private void InitObjects(GenericCPU genericCpu, IntegratedGPU intelGpu)
        {
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Retrieve Processor signature.
            this.m_processorInfo = (genericCpu != null ? genericCpu : new GenericCPU());

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Retrieve Integrated GPU device info.
            if (intelGpu != null)
            {
                this.m_gpuMgr   = intelGpu;
            }
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////

            // Retrieve CPU ratio.
            this.m_cpuRatioMgr  = new IntelCpuRatio();

            // Get board information class.
            this.m_mbInfo       = new Motherboard();

            // Retrieve registry handler.
            this.m_regHandler   = new RegistryKeyHandle();
        }

        /// <summary>
        /// Create intel key components info.
        /// </summary>
        private void CreateIntelKeyComponentInfo()
        {
            uint regCpuValue    = 0;
            uint regFlexValue   = 0;

            if (m_processorInfo != null)
            {
                regCpuValue     = m_processorInfo.ProcessorSignature;
                m_regHandler.WriteDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_SIGNATURE_NAME, regCpuValue);
            }

            if (m_cpuRatioMgr != null)
            {
                // Stored next to the signature so that a change in flex ratio alone is later seen
                // by CheckProcessorDifferent.
                regFlexValue    = m_cpuRatioMgr.FlexRatio;
                m_regHandler.WriteDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_FLEXRATIO_NAME, regFlexValue);
            }

            // Motherboard information, bios version and model name.
            if (this.m_mbInfo != null)
            {
                m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_VERSION_NAME, this.m_mbInfo.BiosVersion);
                m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_MB_MODEL_NAME, this.m_mbInfo.Model);
            }

            // Get intel processor feature in motherboard.
            uint defRatio                   = 0;
            string subKeyValue              = string.Empty;
            EasySetupTable esTable          = new EasySetupTable();
            List<TuningConfigData> pTunningData = new List<TuningConfigData>();

            // Exceptions here are swallowed after the signature and board values are already
            // written, so the snapshot can hold only some of the ratio values.
            try
            {
                // The tuning table is read fresh on each call; its entries map by index to the
                // 1C..4C value names.
                esTable.GetData(EasySetupControlTypes.TurboRatio, ref pTunningData);

                // For a table of six entries, indices 0 to 3 are written and index 4 hits the
                // default case, whose empty name ends the loop.
                for (int i = 0; i < pTunningData.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            subKeyValue     = REG_CPU_RATIO1C_NAME;
                            break;
                        case 1:
                            subKeyValue     = REG_CPU_RATIO2C_NAME;
                            break;
                        case 2:
                            subKeyValue     = REG_CPU_RATIO3C_NAME;
                            break;
                        case 3:
                            subKeyValue     = REG_CPU_RATIO4C_NAME;
                            break;
                        default:
                            subKeyValue     = string.Empty;
                            break;
                    }

                    // Error check.
                    if (subKeyValue.Length == 0) { break; }

                    // Get default ratio.
                    defRatio = pTunningData[i].DefaultValue;

                    // Write to registry.
                    this.m_regHandler.WriteDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, subKeyValue, defRatio);
                }
            }
            catch (Exception)
            {
            }

            // Write onboard vga to registry.
            if (this.m_gpuMgr != null)
            {
                // Same "0x" plus eight hex digits format that CheckOnBoardVGADifferent rebuilds
                // for its comparison.
                StringBuilder stringId = new StringBuilder("0x");
                stringId.Append(Convert.ToString(m_gpuMgr.DeviceVendorID, 16).PadLeft(8, '0'));

                m_regHandler.WriteStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_ONBOARD_VGA_ID, stringId.ToString());
            }
        }

        /// <summary>
        /// Check processor different.
        /// </summary>
        /// <returns></returns>
        private bool CheckProcessorDifferent()
        {
            bool result         = false;
            uint dwordVal       = 0;
            uint flexRatio      = 0;
            uint defRatioVal    = 0;
            uint readDefRatio   = 0;
            string subKeyValue  = string.Empty;

            // Without processor information there is nothing to compare, so no change is reported.
            if (this.m_processorInfo == null)
            {
                return result;
            }

            // The ratio stages need this object, so without it the whole check reports no change.
            if (this.m_cpuRatioMgr == null)
            {
                return result;
            }

            try
            {
                // Query registry CPU signature.
                m_regHandler.ReadDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_SIGNATURE_NAME, out dwordVal);
                // First of three stages, each returning on the first mismatch: signature, then
                // flex ratio, then default turbo ratios.
                result = m_processorInfo.ProcessorSignature != dwordVal ? true : false;
                
                // If true, return result.
                if (result) { return result; }

                IntelCpuRatio cpuRatio = this.m_cpuRatioMgr;
                m_regHandler.ReadDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_CPU_FLEXRATIO_NAME, out flexRatio);
                // A flex ratio differing from the stored one counts as a processor change even
                // when the signature matches.
                result = cpuRatio.FlexRatio != flexRatio ? true : false;

                // If true, return result.
                if (result) { return result; }

                EasySetupTable esTable = new EasySetupTable();
                List<TuningConfigData> pTunningData = new List<TuningConfigData>();

                // The live table is compared entry by entry with the values written by
                // CreateIntelKeyComponentInfo.
                esTable.GetData(EasySetupControlTypes.TurboRatio, ref pTunningData);

                // Only the first four entries are compared; a live table shorter than at snapshot
                // time compares only its own entries.
                for (int i = 0; i < pTunningData.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            subKeyValue     = REG_CPU_RATIO1C_NAME;
                            break;
                        case 1:
                            subKeyValue     = REG_CPU_RATIO2C_NAME;
                            break;
                        case 2:
                            subKeyValue     = REG_CPU_RATIO3C_NAME;
                            break;
                        case 3:
                            subKeyValue     = REG_CPU_RATIO4C_NAME;
                            break;
                        default:
                            subKeyValue     = string.Empty;
                            break;
                    }

                    // Error check.
                    if (subKeyValue.Length == 0) { break; }

                    // Get default ratio.
                    defRatioVal = pTunningData[i].DefaultValue;

                    // Read from registry.
                    this.m_regHandler.ReadDwordValue(RegistryHive.LocalMachine, this.SubkeyPath, subKeyValue, out readDefRatio);
                    // For example, a stored 1C value of 40 and a live default of 42 give true, and
                    // the loop stops.
                    result = defRatioVal != readDefRatio ? true : false;

                    if (result) { break; }
                }

            }
            catch (Exception)
            {
            }

            // A throw at any stage keeps the last assigned result, which is false, because each
            // earlier stage returns as soon as it finds true.
            return result;
        }
        
        /// <summary>
        /// Check onboard vga different.
        /// </summary>
        /// <returns></returns>
        private bool CheckOnBoardVGADifferent()
        {
            bool result = false;

            // With no GPU object there is no comparison, so a board without an integrated GPU
            // never reports a VGA change.
            if (m_gpuMgr == null)
            {
                return result;
            }

            try
            {
                string strMainboardDeviceID = string.Empty;
                // Reads the string that CreateIntelKeyComponentInfo stored in "0x" plus eight hex
                // digits form.
                this.m_regHandler.ReadStringValue(RegistryHive.LocalMachine, this.SubkeyPath, REG_ONBOARD_VGA_ID, out strMainboardDeviceID);

                string strReadOnboardVGAID = string.Empty;
                StringBuilder stringId = new StringBuilder("0x");
                // Rebuilt exactly as it was written, so the test below is an exact, case-sensitive
                // string match.
                stringId.Append(Convert.ToString(m_gpuMgr.DeviceVendorID, 16).PadLeft(8, '0'));
                strReadOnboardVGAID = stringId.ToString();

                if (strReadOnboardVGAID == String.Empty && strMainboardDeviceID == "0x00000000")
                {
                    result = false;
                }
                else
                {
                    // For example, a stored "0x00001a2b" and a live ID of 0x1A2C, which builds
                    // "0x00001a2c", differ, so result is true.
                    result = strReadOnboardVGAID == strMainboardDeviceID ? false : true;
                }

            } catch (Exception)
            {
            }

            // A read that throws leaves result false, so a failed comparison reports no VGA
            // change.
            return result;
        }

    }
}
