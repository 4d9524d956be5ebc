/*
 * Reads and writes core-ratio limits and the CLR (uncore) ratio. It does this through
 * model-specific registers (NativeYccMethodWrapper.ReadMSR/WriteMSR), the overclocking mailbox
 * (Write a command, then Read the reply) and process-affinity pinning, which makes each register
 * access land on a chosen logical processor. GetRatio builds "N Active Core" entries from
 * TURBO_RATIO_LIMIT and takes range maxima and defaults from the setup table; when per-core mode
 * is on it also appends one "Active Core i" entry per core with ApplicationId 0x40 + i. The
 * SetRatio overloads switch the power plan and tune the frequency power manager, then call either
 * the per-core writers or the turbo-limit writers, depending on IsPerCoreSupported, which the
 * constructor fixes once. Each of the four core-ratio writers takes the mailbox Lock first, then
 * restores the saved affinity and unlocks in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// CoreCount, ThreadCount, m_overclockingMailboxManager, m_easySetupMgr and the MSR_* addresses
    /// are not declared here; they are inherited through the base class and used as given.
    /// </summary>
    internal class IntelCpuRatioCometlake : IntelCpuRatioSkylakeX
    {
        private const ulong PERCORE_RATIO_LIMIT_CAPABILITY = 0x0000000000000002;
        /// <summary>
        /// Mailbox command codes. Each writer shifts the code left by 32, sets bit 63 and puts its
        /// data in the low bits. For example, code 0x1D with ratio 45 gives 0x8000001D0000002D.
        /// </summary>
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x0000000000000010;
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x0000000000000011;
        /// <summary>
        /// The value 2 is what RetrievePerCoreRatioLimitMsr and UpdateTurboRatio send as the
        /// literal 1 &lt;&lt; 33, since 2 &lt;&lt; 32 equals 1 &lt;&lt; 33.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_D4_COMMAND_READ = 0x0000000000000002;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x000000000000001C;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x000000000000001D;

        /// <summary>
        /// Bit 6 (0x40) of MISC_PWR_MGMT chooses how the write paths finish: with the HWP register
        /// when the bit is set. When it is clear, three of the four writers rewrite
        /// MSR_IA32_PERF_CTL instead.
        /// </summary>
        private const uint MISC_PWR_MGMT = 0x000001AA;
        private const uint HWP = 0x774;

        /// <summary>
        /// These ApplicationId values match what RetrieveTurboRatioLimitMsr produces for entry i (i
        /// + 3, then i + 22, then i + 31). UpdateRangeValue uses APPID_CPU_7C and APPID_CPU_9C when
        /// it pads the table. Every listed value is below 64, so SetRatio routes such entries to
        /// the turbo-limit group.
        /// </summary>
        private const byte APPID_CPU_1C = 3;
        private const byte APPID_CPU_2C = 4;
        private const byte APPID_CPU_3C = 5;
        private const byte APPID_CPU_4C = 6;
        private const byte APPID_CPU_5C = 7;
        private const byte APPID_CPU_6C = 8;
        private const byte APPID_CPU_7C = 28;
        private const byte APPID_CPU_8C = 29;
        private const byte APPID_CPU_9C = 39;
        private const byte APPID_CPU_10C = 40;
        private const byte APPID_CPU_11C = 41;
        private const byte APPID_CPU_12C = 42;
        private const byte APPID_CPU_13C = 43;
        private const byte APPID_CPU_14C = 44;
        private const byte APPID_CPU_15C = 45;
        private const byte APPID_CPU_16C = 46;
        private const byte APPID_CPU_17C = 47;
        private const byte APPID_CPU_18C = 48;
        private const byte APPID_CPU_19C = 49;
        private const byte APPID_CPU_20C = 50;
        private const byte APPID_CPU_21C = 51;
        private const byte APPID_CPU_22C = 52;

        /// <summary>
        /// Chains with a null setup-table manager; GetRatio later substitutes
        /// EasySetupTableManagement.Instance whenever m_easySetupMgr is null.
        /// </summary>
        public IntelCpuRatioCometlake()
            : this(null)
        {
        }

        /// <summary>
        /// Construction already touches hardware: Check_IsPerCoreSupport sends a mailbox command,
        /// so the mailbox object has to exist before that call. The value stored in
        /// IsPerCoreSupported decides, for every later GetRatio and SetRatio call, which of the two
        /// paths is taken.
        /// </summary>
        public IntelCpuRatioCometlake(VeldeNo.EasyFunctions.EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            IsPerCoreSupported = false;

            if (this.m_overclockingMailboxManager == null)
            {
                this.m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
            }
            this.IsPerCoreSupported = Check_IsPerCoreSupport();
        }

        /// <summary>
        /// A null list is left as it is; otherwise its old contents are discarded and rebuilt. The
        /// order of steps matters. The turbo entries have to exist before UpdateRangeValue runs,
        /// because it returns on an empty destination. They must also precede
        /// RetrievePerCoreRatioLimit, which on the matched platform reads entry 0's DefaultValue
        /// that UpdateRangeValue has just filled.
        /// </summary>
        public override void GetRatio(ref List<Common.TuningConfigData> pTunningConfigDatas)
        {
            List<Common.TuningConfigData> datas = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            //getr mode ratio from MSR
            this.RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);


            if (this.m_easySetupMgr == null)
            {
                this.m_easySetupMgr = EasyFunctions.EasySetupTableManagement.Instance;
            }

            //read range value from *.xml
            datas = new List<Common.TuningConfigData>();
            // The table supplies, position by position, the range maximum and DefaultValue that
            // UpdateRangeValue copies onto the MSR entries.
            this.m_easySetupMgr.GetData(EasyFunctions.EasySetupControlTypes.TurboRatio, ref datas);

            //apply range value
            this.UpdateRangeValue(ref datas, ref pTunningConfigDatas);


            //if per core is supported then get per cores ratio from MSR
            if (IsPerCoreSupported == true)
            {
                // The per-core entries are appended after the turbo entries, so the list ends up
                // holding both groups.
                this.RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
        }

        /// <summary>
        /// Splits the request by application id. Ids below 64 are active-core turbo limits and ids
        /// of 64 (0x40) and above are per-core entries. Only one group is applied, depending on
        /// IsPerCoreSupported and on whether any per-core entries were sent. bRebootSystem is
        /// always false.
        /// </summary>
        public override void SetRatio(ref List<Common.SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<Common.SaveTunningConfigData> turboRatioDatas = null;
            List<Common.SaveTunningConfigData> perCoreRatioDatas = null;
            uint perCore_MaxRatio = 0;
            bRebootSystem = false;

            if (pSaveTunningConfigDatas == null)
            {
                return;
            }
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
            try
            {
                //power setting
                ChangePowerPolicy2HighPerformance(1/**high mode**/);

                turboRatioDatas = new List<Common.SaveTunningConfigData>();
                perCoreRatioDatas = new List<Common.SaveTunningConfigData>();

                foreach (Common.SaveTunningConfigData r in pSaveTunningConfigDatas)
                {
                    // For example, ids 3..8 and 28 land in turboRatioDatas, while ids 0x40..0x49
                    // land in perCoreRatioDatas.
                    if (r.ApplicationId < 64)
                    {
                        turboRatioDatas.Add(r);
                    }
                    else
                    {
                        perCoreRatioDatas.Add(r);
                    }
                }

                // If per-core mode is off, or no id ≥ 64 was sent, only the turbo group is
                // written, even when it is empty; in that case UpdateTurboRatioLimitMsr returns at
                // once.
                if (this.IsPerCoreSupported && perCoreRatioDatas.Count > 0)
                {
                    // The largest per-core request sizes the frequency power setup before any
                    // register is written; for {50, 48, 46} that value is 50.
                    perCore_MaxRatio = perCoreRatioDatas.Max(r => r.CurrentValue);
                    this.OptimizePowerSetting(perCore_MaxRatio);
                    this.UpdatePerCoreRatioLimitMsr(ref perCoreRatioDatas);
                }
                else
                {
                    this.UpdateTurboRatioLimitMsr(ref turboRatioDatas);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A ratioValue of 0 selects the PowerSaver plan (mode 0) and makes the writers use their
        /// own default: 0x30 in UpdatePercoreRatio and 0x7F in UpdateTurboRatio. Exceptions from
        /// the writers are caught here and not rethrown, and bRebootSystem stays false in every
        /// case.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                if (ratioValue == 0)
                {
                    ChangePowerPolicy2HighPerformance(0/**balance mode**/);
                }
                else
                {
                    ChangePowerPolicy2HighPerformance(1/**high mode**/);
                }

                // Receives the raw value, 0 included, before any substitution.
                OptimizePowerSetting(ratioValue);

                if (this.IsPerCoreSupported)
                {
                    this.UpdatePercoreRatio(ratioValue, threadcount);
                }
                else
                {
                    this.UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                }
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// CLR Ratio
        /// </summary>
        /// <param name="pTunningConfigDatas"></param>
        public override void GetUncoreRatio(ref List<Common.TuningConfigData> pTunningConfigDatas)
        {
            // RetrieveUncorRatio appends its single entry without clearing the list first.
            this.RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Only the first entry that is both CLR_Ratio and of Uncore type is used, and later
        /// matches are ignored. If no entry matches, nothing is written.
        /// </summary>
        public override void SetUncoreRatio(ref List<Common.SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint newUncoreRatio = 0;
            bool isDataExist = false;

            foreach (Common.SaveTunningConfigData item in pSaveTunningConfigDatas)
            {
                if (item.ApplicationId == (int)Common.CPUTuningApplicationId.CLR_Ratio && item.Type == Common.TuningConfigDataType.Uncore)
                {
                    isDataExist = true;
                    newUncoreRatio = item.CurrentValue;
                    break;
                }
            }
            if (isDataExist == false) { return; }
            this.UpdateUncorRatioOCMailBox(newUncoreRatio);
        }
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            // The value is passed on unchanged; this overload applies no range check.
            this.UpdateUncorRatioOCMailBox(newUncoreRatio);
        }


        /// <summary>
        /// Appends one "Active Core i" entry per physical core, with ApplicationId 0x40 + i, which
        /// is the range SetRatio treats as per-core. On the matched platform the range maximum is
        /// entry 0's DefaultValue, so the list must already hold the turbo entries; on other
        /// platforms the maximum is 0x50. RetrievePerCoreRatioLimitMsr pins the process to each
        /// core in turn, and the affinity saved here is put back after the loop.
        /// </summary>
        protected override void RetrievePerCoreRatioLimit(ref List<Common.TuningConfigData> pTunningConfigDatas)
        {
            int msrRatio = 0;
            int defaultRatio = 0;
            uint TR_DefaultValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if ((int)ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentificationConverter.To(
                        ComputerSystemHardware.BIOS.EasyMethods.EasyVoltageGroupNumberComWrapper.Instance.GroupNumber)
                                == (int)Common.IntelPlatform.X299_Comet_Lake_S_H_0)
            {
                TR_DefaultValue = pTunningConfigDatas[0].DefaultValue;
            }
            else
            {
                TR_DefaultValue = 0x50;//80
            }

            for (int i = 0; i < CoreCount; i++)
            {
                RetrievePerCoreRatioLimitMsr(i, out msrRatio, out defaultRatio);

                Common.TuningConfigData r = new Common.TuningConfigData();

                r.ValueRanges.Add(new Common.TuningValueRange()
                {
                    BaseValue = 0xC,
                    Increment = 1,
                    MaximumValue = TR_DefaultValue,
                    Precision = 1
                });

                // A reading at or above the range maximum is replaced by the mailbox value. For
                // example, maximum 0x50, register byte 0x52 and mailbox byte 0x30 give
                // CurrentValue 0x30. DefaultValue is the mailbox byte in every case.
                if (msrRatio >= r.ValueRanges[0].MaximumValue)
                {
                    msrRatio = defaultRatio;
                }

                r.ApplicationId = 0x40 + i;
                r.Type = Common.TuningConfigDataType.CpuCoreRatio;
                r.Title = string.Format("Active Core {0}", i);

                r.DefaultValue = Convert.ToUInt32(defaultRatio);
                r.CurrentValue = Convert.ToUInt32(msrRatio);
                r.ActiveValue = Convert.ToUInt32(msrRatio);
                r.IsEditable = true;

                pTunningConfigDatas.Add(r);
            }
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
        }

        /// <summary>
        /// For one physical core, returns iPerCoreRatio from the turbo-ratio tables and
        /// iPerCoreD4Ratio from the mailbox. If the lock is not taken, or CoreCount is 8 or less,
        /// the outputs keep 0 and 0x23. Any exception sets both to 0. The process stays pinned to
        /// that core, and the caller restores affinity.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr(int CoreNumber, out int iPerCoreRatio, out int iPerCoreD4Ratio)
        {
            ulong u64InputParameter = 0;
            iPerCoreRatio = 0;
            iPerCoreD4Ratio = 0x23;

            ulong result = 0;
            int count = 1;
            uint msrIndex = 0;
            int arrayIndex = 0;

            uint[] activecore = new uint[8];
            ulong affinity = 0;


            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }
                // With more threads than cores, the first thread of core n is logical processor
                // 2n. Core 5 then gives affinity 1 << 10 = 0x400; with one thread per core it
                // gives 1 << 5.
                if (ThreadCount > CoreCount)
                {
                    count = 2;
                }
                Process currentProcess = Process.GetCurrentProcess();
                if (CoreNumber > 0)
                {
                    affinity = ((ulong)1 << (CoreNumber * count));
                }
                else
                {
                    affinity = 1;
                }

                currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                if (CoreCount > 0x8)
                {
                    //retrieve p-core count
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out result);
                    // Byte i of TURBO_RATIO_LIMIT1 serves as an upper core-count bound for byte i
                    // of TURBO_RATIO_LIMIT.
                    for (int i = 0; i < 8; i++)
                    {
                        activecore[i] = Convert.ToUInt32((result >> (8 * i)) & 0xFF);
                    }

                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out result);
                    for (int i = 0; i < 8; i++)
                    {
                        // The first bound above the core number selects the ratio. With bounds 2,
                        // 5, 10 and ratios 50, 48, 46, core 3 reads 48 and core 0 reads 50. If no
                        // bound exceeds the core number, the ratio stays 0.
                        if (activecore[i] > CoreNumber)
                        {
                            iPerCoreRatio = Convert.ToUInt16((result >> (8 * i)) & 0xFF);
                            break;
                        }
                    }

                    // Four cores share one mailbox reply. Core 6, for example, sends index 1 and
                    // takes byte 2 of the reply (bits 16–23).
                    msrIndex = (uint)CoreNumber / 4;
                    arrayIndex = (CoreNumber % 4);

                    // The command is bit 63, plus code 2 at bits 32+ (written as 1 << 33), plus
                    // the index at bits 40+. For core 6 this is 0x8000010200000000.
                    u64InputParameter = ((ulong)1 << 63);
                    u64InputParameter |= (ulong)1 << 33;
                    u64InputParameter |= ((ulong)msrIndex << 40);

                    this.m_overclockingMailboxManager.Write(u64InputParameter);
                    this.m_overclockingMailboxManager.Read(out result);
                    iPerCoreD4Ratio = Convert.ToInt32((result >> (8 * arrayIndex)) & 0xFF);
                }
                return;
            }
            catch
            {
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
                return;
            }
            finally
            {
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Applies per-core requests under the mailbox lock, in four steps. First it compresses the
        /// requested values into ratio/bound byte pairs for TURBO_RATIO_LIMIT and
        /// TURBO_RATIO_LIMIT1. Next it sends command 0x1D with the largest request to each listed
        /// core's threads. Then it writes both turbo MSRs and forces PERF_CTL's ratio byte to 0xFF.
        /// Finally it sets the voltage entry's low byte and the HWP or PERF_CTL ratio to that
        /// largest request. Entry positions are treated as core positions, matching
        /// RetrievePerCoreRatioLimit's order.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<Common.SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong result = 0;
            ulong command = 0;
            int count = 1;
            ulong maxCpuRatio = 0;
            bool isEnableHwp = false;

            int logicalProcessor = 0;
            int msrIndexByLogicalProcessor = 0;
            ulong affinity = 0;
            Process currentProcess = null;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // getRatioData holds up to 8 distinct ratios, and getBlocRatioData holds the
            // core-count bound of each. GetRatioBlockCount is the 1-based position of the entry
            // being read, and GetRatioCoreCount is the number of groups found so far.
            int GetRatioBlockCount = 0;
            int	GetRatioCoreCount = 0;
            ulong[] getBlocRatioData = new ulong[8];
            ulong[] getRatioData = new ulong[8];

            GetRatioBlockCount = 1;
            GetRatioCoreCount = 0;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
          
            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                // Worked example with ten cores requesting 50,50,48,48,48,46,46,46,46,46. Entry 0
                // opens group 50. Entry 2 opens group 48 and sets group 50's bound to 2. Entry 5
                // opens group 46 and sets group 48's bound to 5. After the loop the last bound
                // becomes CoreCount = 10. The result is ratios 50,48,46 with bounds 2,5,10, which
                // RetrievePerCoreRatioLimitMsr reads back as 48 for core 3.
                for (int i = 0; i < pSaveTunningConfigDatas.Count; i++ ) {
                    if (maxCpuRatio < pSaveTunningConfigDatas[i].CurrentValue) {
                        maxCpuRatio = pSaveTunningConfigDatas[i].CurrentValue;
                    }

					// One register holds at most 8 groups. Once 8 exist the loop stops, and later
					// entries no longer raise maxCpuRatio.
					if ( GetRatioCoreCount >= 8 ) { break; }
					// The slot at the current group index is still 0, so this test only skips zero
					// requests. A group opens whenever a value differs from the previous group's
					// ratio, so 50,48,50 yields three groups.
					if ( pSaveTunningConfigDatas[i].CurrentValue  > getBlocRatioData[ GetRatioCoreCount ] ) {
                        if ( GetRatioCoreCount == 0) {
							getRatioData [ GetRatioCoreCount ] = pSaveTunningConfigDatas[ i ].CurrentValue;
							GetRatioCoreCount++;
						} else {
							if ( getRatioData[ GetRatioCoreCount - 1 ] != pSaveTunningConfigDatas[ i ].CurrentValue ) {
								getRatioData[ GetRatioCoreCount ] = pSaveTunningConfigDatas[i].CurrentValue;
								getBlocRatioData[ GetRatioCoreCount - 1 ] = Convert.ToUInt32( GetRatioBlockCount - 1 );
								GetRatioCoreCount++;
							}
						}
					}
					GetRatioBlockCount++;
				}

				// At least one request must be non-zero. Otherwise GetRatioCoreCount is 0 and this
				// index is −1; the resulting IndexOutOfRangeException propagates after the finally
				// block restores affinity and unlocks.
				getBlocRatioData[ GetRatioCoreCount - 1 ] = this.CoreCount;

                if (ThreadCount > CoreCount)
                {
                    count = 2;
                }
                currentProcess = Process.GetCurrentProcess();
                logicalProcessor = 0;
                msrIndexByLogicalProcessor = 0;
                affinity = 0x01;

                foreach (Common.SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    // Only ids from 0x40 up are written. The core number is id − 0x40, doubled
                    // when each core has two threads; id 0x43 gives core 3 and affinity 1 << 6 =
                    // 0x40.
                    if (item.ApplicationId >= 0x40)
                    {
                        logicalProcessor = item.ApplicationId - 0x40;
                        if (logicalProcessor > 0)
                        {
                            msrIndexByLogicalProcessor = logicalProcessor * count;
                        }
                        if (msrIndexByLogicalProcessor > 0)
                        {
                            affinity = ((ulong)1 << msrIndexByLogicalProcessor);
                        }
                        else
                        {
                            affinity = 1;
                        }

                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                        //first thread
                        command = 0;
                        // Each core receives maxCpuRatio rather than its own CurrentValue, so
                        // different per-core values are carried only by the two turbo-ratio MSRs
                        // written below.
                        command = maxCpuRatio;
                        command |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                        command |= ((ulong)1 << 63);

                        this.m_overclockingMailboxManager.Write(command);

                        // The second thread is the next logical processor; for core 3 that is
                        // processor 7, affinity 0x80.
                        if (count == 2)
                        {
                            if (logicalProcessor > 0)
                            {
                                msrIndexByLogicalProcessor = logicalProcessor * count + 1;
                            }
                            else
                            {
                                msrIndexByLogicalProcessor = 1;
                            }
                            if (msrIndexByLogicalProcessor > 0)
                            {
                                affinity = ((ulong)1 << msrIndexByLogicalProcessor);
                            }
                            else
                            {
                                affinity = 1;
                            }

                            currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                            //second thread
                            command = 0;
                            command = maxCpuRatio;
                            command |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                            command |= ((ulong)1 << 63);

                            this.m_overclockingMailboxManager.Write(command);
                        }
                    }
                }

                result = 0; 
				for ( int i = 0; i < 8; i++ ) {
					// Byte i comes from slot i, and the whole register is replaced. Ratios
					// 50,48,46 give 0x2E3032, with all higher bytes 0.
					result |= getRatioData[ i ] << ( i * 8 );
				}
				Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref result);

				result = 0; 
				for ( int i = 0; i < 8; i++ ) {
					result |= getBlocRatioData[ i ] << ( i * 8 );
				}
				Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref result);

                /********************************************************/
                //read original value
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                // Read once on the current processor. The same value, with bits 8–15 set to 0xFF
                // and the other bits kept, is then written to logical processors 0..ThreadCount−1.
                result = result & 0xFFFFFFFFFFFF00FF; //reset ratio
                result = result | 0xFF00;
                //set value to each logical core
                for (int i = 0; i < ThreadCount; i++)
                {
                    affinity = (ulong)1 << i;
                    currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                    Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);
                }

                /********************************************************/

                //restore voltage
                command = 0;
                // 1 << 36 equals code 0x10 at bits 32+, so this reads the voltage entry. Bits 8–31
                // of the reply are kept, the low byte becomes maxCpuRatio, and code 17 (0x11)
                // writes the entry back. Reply 0x00123456 with ratio 50 becomes
                // 0x8000001100123432.
                command |= ((ulong)1 << 36);
                command |= 0x0;
                command |= ((ulong)1 << 63);
                this.m_overclockingMailboxManager.Write(command);
                this.m_overclockingMailboxManager.Read(out command);

                command = command & 0x00000000FFFFFF00;
                command = command | maxCpuRatio;
                command |= ((ulong)17 << 32);
                command |= 0;
                command |= ((ulong)1 << 63);

                this.m_overclockingMailboxManager.Write(command);

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out result);
                // Bit 6 selects the finish: when set, the HWP register is updated on every logical
                // processor; when clear, the PERF_CTL ratio byte is.
                if ((result & 0x40) == 0x40)
                {
                    isEnableHwp = true;
                }

                result = 0;
                if (isEnableHwp)
                {
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(HWP, out result);
                    for (int i = 0; i < ThreadCount; i++)
                    {
                        affinity = (ulong)1 << i;
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                        // HWP is read once, and each logical processor then gets two writes: first
                        // 0x2323 in the low 16 bits, then the ratio in both low bytes. For ratio
                        // 50 the second write is 0x3232.
                        result = result & 0xFFFFFFFFFFFF0000;
                        result = result | 0x2323;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        result = result & 0xFFFFFFFFFFFF0000;
                        result = result | (maxCpuRatio << 8) | maxCpuRatio;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);
                    }
                }
                else
                {
                    // Only bits 8–15 change, taking maxCpuRatio; 50 gives 0x32 there, and the low
                    // byte read here is kept.
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                    result = result & 0xFFFFFFFFFFFF00FF;
                    result = result | maxCpuRatio << 8;
                    for (int i = 0; i < ThreadCount; i++)
                    {
                        affinity = (ulong)1 << i;
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);
                    }
                }

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on return and on exceptions alike, so affinity is restored and the lock
                // released after any partial write.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Sets one ratio on every core, with 0 replaced by 0x30 (defaultratio). It sends command
        /// 0x1D to each core's thread or threads, fills all eight TURBO_RATIO_LIMIT bytes, forces
        /// PERF_CTL bits 8–15 to 0xFF, and updates the voltage entry's low byte. It then finishes
        /// through HWP or PERF_CTL, following MISC_PWR_MGMT bit 6.
        /// </summary>
        private void UpdatePercoreRatio(uint ratioValue, int threadcount)
        {
            ulong command = 0;
            ulong defaultratio = 0x30;
            ulong result = 0;
            bool isEnableHwp = false;

            Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            int index = 0;

            try
            {
                if (this.m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                currentProcess = Process.GetCurrentProcess();
                if (currentProcess == null)
                {
                    return;
                }

                for (int i = 0; i < CoreCount; i++)
                {
                    if (i > 0)
                    {
                        // With Hyper-Threading the first thread of core i is logical processor 2i.
                        affinity = (ulong)1 << ((ThreadCount > CoreCount) ? (i * 2) : i);
                    }
                    else
                    {
                        affinity = 1;
                    }
                    currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                    // Ratio 45 gives the command 0x8000001D0000002D; ratio 0 gives
                    // 0x8000001D00000030.
                    command = 0;
                    //first thread & second thread
                    if (ratioValue == 0)
                    {
                        command = 0x30;
                    }
                    else
                    {
                        command = ratioValue;
                    }
                    command |= ((ulong)1 << 63);
                    command |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                    this.m_overclockingMailboxManager.Write(command);

                    if (ThreadCount > CoreCount)
                    {
                        index = (i * 2) + 1;
                        affinity = (ulong)1 << index;
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                        command = 0;
                        if (ratioValue == 0)
                        {
                            command = 0x30;
                        }
                        else
                        {
                            command = ratioValue;
                        }
                        command |= ((ulong)1 << 63);
                        command |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                        this.m_overclockingMailboxManager.Write(command);
                    }
                }

                //MSR_TURBO_RATIO_LIMIT
                result = 0;
                // Eight copies of the ratio: 45 (0x2D) gives 0x2D2D2D2D2D2D2D2D, and 0 gives
                // 0x3030303030303030.
                for (int i = 0; i < 8; i++)
                {
                    if (ratioValue == 0)
                    {
                        result |= Convert.ToUInt64(defaultratio) << (i * 8);
                    }
                    else
                    {
                        result |= Convert.ToUInt64(ratioValue) << (i * 8);
                    }
                }
                Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref result);

                //MSR_IA32_PERF_CTL
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                result = result & 0xFFFFFFFFFFFF00FF; //reset ratio
                result = result | 0xFF00;
                for (int i = 0; i < ThreadCount; i++)
                {
                    affinity = (ulong)1 << i;
                    currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                    Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);
                }
                /********************************************************/

                //restore voltage
                command = 0;
                command |= ((ulong)1 << 36);
                command |= 0x0;
                command |= ((ulong)1 << 63);
                this.m_overclockingMailboxManager.Write(command);
                this.m_overclockingMailboxManager.Read(out command);

                // Same voltage read-modify-write as in UpdatePerCoreRatioLimitMsr, with bits 8–31
                // of the reply kept and the effective ratio in the low byte.
                command = command & 0x00000000FFFFFF00;

                if (ratioValue == 0)
                {
                    command = command | defaultratio;
                }
                else
                {
                    command = command | ratioValue;
                }

                command |= ((ulong)17 << 32);
                command |= 0;
                command |= ((ulong)1 << 63);

                this.m_overclockingMailboxManager.Write(command);

                //restore value by HWP
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out result);
                if ((result & 0x40) == 0x40)
                {
                    isEnableHwp = true;
                }

                result = 0;
                if (isEnableHwp)
                {
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(HWP, out result);
                    // Walks physical cores rather than logical processors; it visits processor 2i
                    // and then 2i + 1 when there are two threads per core, and processor i
                    // otherwise.
                    for (int i = 0; i < CoreCount; i++)
                    {
                        affinity = (ulong)1 << ((ThreadCount > CoreCount) ? (i * 2) : i);
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                        result = result & 0xFFFFFFFFFFFF0000;
                        result = result | 0x2323;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        result = result & 0xFFFFFFFFFFFF0000;
                        if (ratioValue == 0)
                        {
                            result = result | (defaultratio << 8) | defaultratio;
                        }
                        else
                        {
                            result = result | (ratioValue << 8) | ratioValue;
                        }
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        if (ThreadCount > CoreCount)
                        {
                            index = (i * 2) + 1;
                            affinity = (ulong)1 << index;
                            currentProcess.ProcessorAffinity = new IntPtr((long)affinity);

                            result = result & 0xFFFFFFFFFFFF0000;
                            result = result | 0x2323;
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                            result = result & 0xFFFFFFFFFFFF0000;
                            // The sibling thread gets the same ratio as the first thread, including
                            // the 0x30 default.
                            if (ratioValue == 0)
                            {
                                result = result | (defaultratio << 8) | defaultratio;
                            }
                            else
                            {
                                result = result | (ratioValue << 8) | ratioValue;
                            }
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);
                        }
                    }
                }
                else
                {
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                    result = result & 0xFFFFFFFFFFFF00FF;
                    // With ratio 0, 0x30 is ORed into both the low byte and bits 8–15. Otherwise
                    // only bits 8–15 change, so 45 puts 0x2D there over the kept low byte.
                    if (ratioValue == 0)
                    {
                        result = result | (defaultratio << 8) | defaultratio;
                    }
                    else
                    {
                        result = result | ratioValue << 8;
                    }
                    for (int i = 0; i < ThreadCount; i++)
                    {
                        affinity = (ulong)1 << i;
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);
                    }
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            // Delegates the single-ratio request to UpdateTurboRatio.
            this.UpdateTurboRatio(ratioValue, threadcount);
        }

        /// <summary>
        /// Builds one "N Active Core" entry per core. The ratio comes from byte i of
        /// TURBO_RATIO_LIMIT. Cores beyond 8 have no byte in the register, so they, like a zero
        /// byte, repeat the last non-zero ratio. DefaultValue is 0
        /// until UpdateRangeValue fills it.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<Common.TuningConfigData> pTunningConfigDatas)
        {
            uint r = 0;
            uint defaultRatio = 0;
            uint tmp = 8;
            ulong r2 = 0;
            uint currentratio = 0;

            try
            {
                tmp = CoreCount;

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out r2);
                for (int i = 0; i < tmp; i++)
                {
                    // Example: register bytes 0x32, 0x32, 0x30, 0x00 give entries 50, 50, 48, 48
                    // for i = 0..3. If byte 0 is 0, the entries keep 0 until a non-zero byte
                    // appears.
                    currentratio = (i < 8) ? (uint)((r2 >> 8 * (i)) & 0xFF) : 0;
                    if (currentratio > 0)
                    {
                        r = currentratio;
                    }

                    Common.TuningConfigData t = new Common.TuningConfigData();

                    t.ValueRanges.Add(new Common.TuningValueRange()
                    {
                        BaseValue = 0xC,
                        Increment = 1,
                        MaximumValue = 0x50,
                        Precision = 1
                    });

                    // The id is i + 3 for i = 0–5 (3–8), i + 22 for i = 6–7 (28–29), and i + 31
                    // from i = 8 (39 onwards), matching the APPID_CPU_* constants.
                    if (i < 6)
                    {
                        t.ApplicationId = i + 3;
                    }
                    else if (i >= 6 && i < 8)
                    {
                        t.ApplicationId = i + 22;
                    }
                    else
                    {
                        t.ApplicationId = i + 31;
                    }

                    t.Type = Common.TuningConfigDataType.CpuCoreRatio;
                    t.Title = string.Format("{0} Active Core", i + 1);
                    t.DefaultValue = Convert.ToUInt32(defaultRatio);
                    t.CurrentValue = Convert.ToUInt32(r);
                    t.ActiveValue = Convert.ToUInt32(r);

                    t.IsEditable = true;

                    pTunningConfigDatas.Add(t);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Entry 0's value (RatioBase) drives PERF_CTL, the per-thread 0x1D command, the voltage
        /// entry and HWP. Entries 0..min(CoreCount, 8)−1 fill the matching bytes of
        /// TURBO_RATIO_LIMIT. The list must therefore hold at least min(CoreCount, 8) entries. A
        /// shorter list throws ArgumentOutOfRangeException from the indexer, after PERF_CTL and the
        /// mailbox have already been written.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<Common.SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong result = 0;
            int TheLast = 0;
            ulong maxRatio = 0;
            ulong RatioBase = 0;

            ulong commandValue = 0;
            ulong finalRatioLimit = 0;
            bool isEnableHwp = false;

            System.Diagnostics.Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
            if (this.m_overclockingMailboxManager == null)
            {
                return;
            }
            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }
                TheLast = pSaveTunningConfigDatas.Count - 1;
                ulong getLastRatio = pSaveTunningConfigDatas[TheLast].CurrentValue;
                RatioBase = pSaveTunningConfigDatas[0].CurrentValue;

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);

                result &= 0xFFFFFFFFFFFF00FF;

                // If the last entry is below 8, PERF_CTL bits 8–15 become 0xFF; otherwise they
                // take RatioBase, so entry 0 = 50 gives 0x3200 there.
                if (getLastRatio < 0x8)
                {
                    result |= 0xFF00;
                }
                else
                {
                    result |= RatioBase << 8;
                }

                // Each logical processor gets PERF_CTL first and then command 0x1D carrying
                // RatioBase, while pinned to that processor.
                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr((long)((ulong)1 << i));
                    Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);


                    maxRatio = 0;
                    maxRatio = (ulong)1 << 63;
                    maxRatio |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    maxRatio |= RatioBase;

                    this.m_overclockingMailboxManager.Write(maxRatio);
                }

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out maxRatio);

                // Only bytes 0..min(CoreCount, 8)−1 are replaced. Higher bytes read from the
                // register survive, so CoreCount 6 keeps bytes 6 and 7.
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i == 8)
                    {
                        break;
                    }

                    maxRatio = maxRatio &  ~((ulong)255 << (i * 8));

                    finalRatioLimit |= (ulong)(pSaveTunningConfigDatas[i].CurrentValue & 0xFF) << (8 * i);
                }

                maxRatio |= finalRatioLimit;

                Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref maxRatio);


                maxRatio = 0;
                maxRatio |= 0x8000001000000000;
                this.m_overclockingMailboxManager.Write(maxRatio);

                maxRatio = 0;
                this.m_overclockingMailboxManager.Read(out maxRatio);

                maxRatio = maxRatio &  ~(ulong)0xFF;
                maxRatio |= RatioBase;
                maxRatio |= 0x8000001100000000;

                this.m_overclockingMailboxManager.Write(maxRatio);

                /********************************************************/

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out result);
                if ((result & 0x40) == 0x40)
                {
                    isEnableHwp = true;
                }

                currentProcess = Process.GetCurrentProcess();

                result = 0;
                // When bit 6 is clear nothing more is written here; PERF_CTL was already set in
                // the first loop.
                if (isEnableHwp)
                {
                    ulong affinity2 = 0;
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(HWP, out result);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        // A difference between CoreCount and ThreadCount is taken to mean two
                        // threads per core, with core i's threads at 2i and 2i + 1.
                        affinity2 = (ulong)1 << ((CoreCount != ThreadCount) ? (i * 2) : i);
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity2);
                        result = result &  ~(ulong)0xFFFF;
                        result |= 0x2323;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        result = result &  ~(ulong)0xFFFF;
                        result |= (RatioBase << 8) | RatioBase;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        if (CoreCount != ThreadCount)
                        {
                            affinity = (ulong)1 << ((i * 2) + 1);
                            currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                            result &= ~(ulong)0xFFFF;
                            result |= 0x2323;
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                            result &= ~(ulong)0xFFFF;
                            result |= (RatioBase << 8) | RatioBase;
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);
                        }
                    }
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Single-ratio path used when per-core mode is off, with 0 replaced by 0x7F. Each logical
        /// processor gets PERF_CTL bits 8–15 set to the ratio, plus command 0x1D. Then the reply to
        /// command 2 (1 &lt;&lt; 33, index 0) is written unchanged into TURBO_RATIO_LIMIT. That
        /// register therefore takes whatever the mailbox returns, not ratioValue.
        /// </summary>
        private void UpdateTurboRatio(uint ratioValue, int threadcount)
        {
            ulong command = 0;
            ulong result = 0;
            int count = 1;
            bool isEnableHwp = false;

            System.Diagnostics.Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    count = 2;
                }

                if (ratioValue == 0)
                {
                    ratioValue = 0x7F;
                }

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                result = result & 0xFFFFFFFFFFFF00FF;
                result = result | ratioValue << 8;
                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr((long)((ulong)1 << i));

                    Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);

                    command = 0;
                    command |= ((ulong)1 << 63);
                    command |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    command |= ratioValue;

                    this.m_overclockingMailboxManager.Write(command);
                }

                command = 0;
                command |= ((ulong)1 << 63);
                command |= ((ulong)1 << 33);

                this.m_overclockingMailboxManager.Write(command);

                this.m_overclockingMailboxManager.Read(out command);

                result = command;
                Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref result);

                //voltage restore value
                command = 0;
                // Voltage read then write, as in the other writers, with bits 8–31 of the reply
                // kept and the ratio in the low byte.
                command |= ((ulong)1 << 36);
                command |= 0x0;
                command |= ((ulong)1 << 63);
                this.m_overclockingMailboxManager.Write(command);
                this.m_overclockingMailboxManager.Read(out command);

                command = command & 0x00000000FFFFFF00;
                command = command | ratioValue;
                command |= ((ulong)17 << 32);
                command |= 0;
                command |= ((ulong)1 << 63);

                this.m_overclockingMailboxManager.Write(command);

                //restore value by HWP
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out result);
                if ((result & 0x40) == 0x40)
                {
                    isEnableHwp = true;
                }

                currentProcess = Process.GetCurrentProcess();
                result = 0;
                if (isEnableHwp)
                {
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(HWP, out result);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        // count is 2 with two threads per core, so core i's threads are i·2 and
                        // i·2 + 1; with count 1 only processor i is visited.
                        affinity = (ulong)1 << (i * count);
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                        result = result & 0xFFFFFFFFFFFF0000;
                        result = result | 0x2323;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        result = result & 0xFFFFFFFFFFFF0000;
                        result = result | (ratioValue << 8) | ratioValue;
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                        if (count == 2)
                        {
                            affinity = (ulong)1 << ((i * count) + 1);
                            currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                            result = result & 0xFFFFFFFFFFFF0000;
                            result = result | 0x2323;
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);

                            result = result & 0xFFFFFFFFFFFF0000;
                            result = result | (ratioValue << 8) | ratioValue;
                            Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref result);
                        }
                    }
                }
                else
                {
                    // In this path PERF_CTL bits 8–15 are set to 0xFF on every logical processor,
                    // replacing the ratio written in the first loop.
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out result);
                    result = result & 0xFFFFFFFFFFFF00FF;
                    result = result | 0xFF00;
                    for (int i = 0; i < ThreadCount; i++)
                    {
                        affinity = (ulong)1 << i;
                        currentProcess.ProcessorAffinity = new IntPtr((long)affinity);
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref result);
                    }
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// 將<paramref name="pSourceData"/>的範圍最大值與預設值設定到<paramref name="pDestinationData"/>中.
        /// </summary>
        /// <param name="pSourceData"></param>
        /// <param name="pDestinationData"></param>
        protected override void UpdateRangeValue(ref List<Common.TuningConfigData> pSourceData, ref List<Common.TuningConfigData> pDestinationData)
        {
            // A null or empty list on either side leaves the destination unchanged.
            if (pSourceData == null || pDestinationData == null)
            {
                return;
            }
            if (pSourceData.Count == 0)
            {
                return;
            }
            if (pDestinationData.Count == 0)
            {
                return;
            }

            bool assignPlatFormId = false;
            uint TR_DefaultValue = 0;

            // On the matched platform, every destination maximum becomes source entry 0's
            // DefaultValue; elsewhere each entry takes the maximum of the source entry at the same
            // index.
            if ((int)ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentificationConverter.To(
                        ComputerSystemHardware.BIOS.EasyMethods.EasyVoltageGroupNumberComWrapper.Instance.GroupNumber)
                                == (int)Common.IntelPlatform.X299_Comet_Lake_S_H_0)
            {
                assignPlatFormId = true;
                TR_DefaultValue = pSourceData[0].DefaultValue;
            }



            if (pSourceData.Count < pDestinationData.Count)
            {
                //資料不足從上一筆copy過來
                Common.TuningConfigData t = new Common.TuningConfigData();
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    // Each added entry is based on the entry before it. pSourceData.Count equals i
                    // at this point, because one entry is added per pass. Below 6 the
                    // ApplicationId goes up by 1. At 7 or 8 it becomes APPID_CPU_7C + (i − 7), so
                    // i = 8 gives 29. Otherwise it becomes APPID_CPU_9C + (i − 9), so i = 10 gives
                    // 40.
                    t = pSourceData[i - 1];

                    if (pSourceData.Count < 0x6)
                    {
                        t.ApplicationId++;
                    }
                    else if (pSourceData.Count >= 0x7 && pSourceData.Count <= 0x8)
                    {
                        t.ApplicationId = (APPID_CPU_7C + (i - 0x7));
                    }
                    else
                    {
                        t.ApplicationId = (APPID_CPU_9C + (i - 0x9));
                    }

                    pSourceData.Add(t);
                }
            }

            // After padding, the source is at least as long as the destination, so index i exists
            // on both sides. Only DefaultValue and the first range's MaximumValue are copied.
            for (int i = 0; i < pDestinationData.Count; i++)
            {
                Common.TuningConfigData src = pSourceData[i];
                Common.TuningConfigData dst = pDestinationData[i];

                if (assignPlatFormId)
                {
                    dst.ValueRanges[0].MaximumValue = TR_DefaultValue;
                }
                else
                {
                    dst.ValueRanges[0].MaximumValue = src.ValueRanges[0].MaximumValue;
                }

                dst.DefaultValue = src.DefaultValue;
            }
        }

        /// <summary>
        /// Builds one CLR entry from the low 7 bits of MSR_RING_RATIO_LIMIT; a low byte of 0xA8
        /// gives 0x28 = 40. Default, current and active values all take that reading, the range is
        /// 0x0C..0x50 in steps of 1, and exceptions propagate to the caller.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<Common.TuningConfigData> pTunningConfigDatas)
        {
            ulong ulBuffer = 0;
            uint tmp = 0;

            try
            {
                Common.TuningConfigData tunningConfigData = new Common.TuningConfigData();
                Common.TuningValueRange tuningValueRange = new Common.TuningValueRange();

                tunningConfigData.Type = Common.TuningConfigDataType.Uncore;
                tunningConfigData.IsUsingFormula = true;
                tunningConfigData.IsEditable = true;
                tunningConfigData.Unit = "";

                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out ulBuffer);

                tmp = (uint)(ulBuffer & 0x7F);

                tuningValueRange.BaseValue = 0x0C;
                tuningValueRange.MaximumValue = 0x50;
                tuningValueRange.Precision = 1;
                tuningValueRange.Increment = 1;
                tunningConfigData.ValueRanges.Add(tuningValueRange);
                tunningConfigData.ApplicationId = (int)Common.CPUTuningApplicationId.CLR_Ratio;  //16384
                tunningConfigData.Title = string.Format("CLR (MESH) Ratio");
                tunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tunningConfigData.Title);
                tunningConfigData.IsAutoOption = false;
                tunningConfigData.DefaultValue = tmp;
                tunningConfigData.CurrentValue = tmp;
                tunningConfigData.ActiveValue = tmp;

                pTunningConfigDatas.Add(tunningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads MSR_IA32_MISC_ENABLES once on whichever processor the thread is running on, then
        /// sets or clears bit 16 (0x10000). It writes that same value to each logical processor in
        /// turn and leaves process affinity pinned to the last one.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong ulBuffer = 0;
            Process CurPID = null;
            ulong ulbit = 0;

            Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out ulBuffer);

            if (bEnable)
            {
                ulBuffer |= (1 << 16);
            }
            else
            {
                ulBuffer &= ~(ulong)(1 << 16);
            }

            CurPID = Process.GetCurrentProcess();

            for (int idx = 0; idx < this.ThreadCount; idx++)
            {
                ulbit = (ulong)1 << idx;
                CurPID.ProcessorAffinity = new IntPtr((long)ulbit);
                Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref ulBuffer);
            }
        }

        /// <summary>
        /// Returns true exactly when CoreCount exceeds 8 (10 gives true, 8 gives false). It does so
        /// after the read command 0x8000001C00000000 has been sent and its reply read.
        /// </summary>
        private bool Check_IsPerCoreSupport()
        {
            bool foundPerCoreLevel = false;
            ulong result = 0;

            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
            }

            foundPerCoreLevel = false;

            result |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
            result |= 0;
            result |= ((ulong)1 << 63);

            this.m_overclockingMailboxManager.Write(result);
            this.m_overclockingMailboxManager.Read(out result);

            Convert.ToUInt16(result & 0xFF);

            if (CoreCount > 0x8)
            {
                foundPerCoreLevel = true;
            }


            return foundPerCoreLevel;
        }

        /// <summary>
        /// Mode 0 selects the PowerSaver plan, and any other value selects HighPerformance. The
        /// method returns true without calling SetActive when the plan is already active; otherwise
        /// it returns SetActive's result. An exception yields false.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance(int mode)
        {
            /*mode 0:to Balance,mode 1:to High Performance*/
            bool ret = false;
            PowerManagement.Policy.PowerPolicyManagement power = null;
            PowerManagement.Policy.PowerPlans plans;

            if (mode == 0)
            {
                plans = PowerManagement.Policy.PowerPlans.PowerSaver;
            }
            else
            {
                plans = PowerManagement.Policy.PowerPlans.HighPerformance;
            }

            try
            {
                power = new PowerManagement.Policy.PowerPolicyManagement();
                if (power.IsActive(plans))
                {
                    ret = true;
                    return ret;
                }

                ret = power.SetActive(plans);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Passes the core count and the requested maximum ratio to the processor frequency power
        /// manager. When CoreCount is 0, the core count is read from the MSRs instead. Any
        /// exception turns the result into false, and callers here ignore it.
        /// </summary>
        private bool OptimizePowerSetting(uint sourceMaxCoreRatio)
        {
            bool ret = false;
            uint totalCore = 0;
            uint totalThread = 0;

            try
            {
                if (CoreCount > 0)
                {
                    totalCore = CoreCount;
                }
                else
                {
                    Norrano.Processor.ProcessorInterpretor.GetCoreThreadCountFromMsr(out totalCore, out totalThread);
                }
                ret = PowerManagement.ComprehensiveManagement.ProcessorFrequencyPowerManagement.Instance.Setup(Convert.ToUInt32(totalCore), sourceMaxCoreRatio);
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
    }
}
