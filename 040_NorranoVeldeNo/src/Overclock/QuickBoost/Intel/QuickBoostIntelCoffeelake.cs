/*
 * Chooses and applies quick-boost overclock levels by changing the processor ratio, graphics
 * frequency, load-line, over-current and core-voltage settings together, but only on systems that
 * pass both a chipset check and a processor code-name check. The constructor detects the
 * processor, builds the helper managers in InitObjects and sets IsSupport, IsECOSupport and
 * IsOC5G. RetrievePrimaryFrequency turns a level into ratio, clock, memory, XMP and graphics
 * values. It reads them from four presets that PrepareQuickBoostDataConfigs builds from the flex
 * ratio and from m_ezSetupDatas, a cached copy of the easy-setup table. UpdateNewLevel writes only
 * the per-core ratios, while UpdateNewLevel_RealTime also retunes load line and voltage in an
 * order that depends on whether the level rises or falls. RetrieveCurrentLevel works out the level
 * from the live settings and records it in the registry.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
   /// <summary>
   /// Overrides the level logic on top of the inherited shared state (m_ezSetupTableMgr,
   /// m_overclockAdvancedMgr, m_cpuRatioMgr, m_ezSetupDatas, m_quickBoostConfigs,
   /// m_registryKeyManager). It also sets the inherited IsSupport, IsECOSupport and Unlocked flags
   /// during construction.
   /// </summary>
   internal class QuickBoostIntelCoffeelake : QuickBoostIntelHaswellE
   {
      #region 

      private const int IDT310_BCLK = 10260;

      #endregion

      #region Objects

      /// <summary>
      /// Converts tuning data into index-based control data and into the save format. Every writer
      /// in this class returns early while it is null, which happens when InitObjects throws before
      /// creating it.
      /// </summary>
      private TuningConfigDataConverter m_tcdConverter = null;
      /// <summary>
      /// Created on first use by whichever of AutoAdjustQuickBoost_OCP,
      /// AutoAdjustQuickBoost_LoadLine or Check_CPULoadLine_Level runs first. After that all three
      /// share it to read and write the voltage power-protection list.
      /// </summary>
      private PowerProtectionControl m_powerControl = null;
      /// <summary>
      /// Supplied by the caller or built in InitObjects. It carries the direct processor-ratio
      /// change and the read and write of the core-voltage config.
      /// </summary>
      private OverclockBasicControl m_overclockBasicMgr = null;

      #endregion

      #region Constructors

      /// <summary>
      /// Passes null managers on, so InitObjects builds its own advanced and basic managers from
      /// the easy-setup table manager.
      /// </summary>
      public QuickBoostIntelCoffeelake() : this(null, null)
      {
      }

      /// <summary>
      /// Support needs both tests to pass: InitObjects sets IsSupport from the chipset, and the
      /// code-name check after it can only clear that flag. The catch clears only IsSupport, so
      /// IsECOSupport stays true after an exception.
      /// </summary>
      public QuickBoostIntelCoffeelake(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
      {
         ProcessorVendors processorManuature = ProcessorVendors.Unknown;
         uint processorDisplayModel = 0;
         IntelCodeNames processorCodeName = IntelCodeNames.UNKNOWN;

         IsECOSupport = true;

         try
         {
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorManuature, out processorDisplayModel);

            // A display model of 0 means the first lookup found nothing, so the second lookup
            // supplies the manufacturer and model instead.
            if (processorDisplayModel == 0)
            {
               ProcessorInterpretor.GetManuature(out processorManuature, out processorDisplayModel);
            }

            IntelCPUParser.ToCodeName(processorDisplayModel, out processorCodeName);

            // Must run before the code-name check below, which reads m_ezSetupTableMgr and
            // m_cpuRatioMgr, and both are created in InitObjects.
            InitObjects(oOverclockBasicManager, oOverclockAdvancedManager, processorCodeName);

            if (!CheckSupportStatus(processorCodeName))
            {
               IsSupport = false;
               IsECOSupport = false;
            }
         }
         catch
         {
            // An empty ratio list in either support check throws at index 0 and ends up here,
            // which marks the system unsupported.
            IsSupport = false;
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Set once in InitObjects from Check5GStatus (six or more cores). When it is true,
      /// AutoAdjustQuickBoost_LoadLine moves levels at or below Normal to the load-line entry
      /// labelled Low instead of the default entry.
      /// </summary>
      public bool IsOC5G { get; protected set; }

      #endregion

      #region Methods

      /// <summary>
      /// The three public entry points forward to the protected overrides. SetLevel writes core
      /// ratios only, SetLevel_RealTime also retunes load line and voltage, and GetLevel reads the
      /// current level and records it.
      /// </summary>
      public override void SetLevel(QuickBoostLevels newLevel)
      {
         UpdateNewLevel(newLevel);
      }

      public override void GetLevel(out QuickBoostLevels pLevel)
      {
         RetrieveCurrentLevel(out pLevel);
      }

      public override void SetLevel_RealTime(QuickBoostLevels newLevel)
      {
         UpdateNewLevel_RealTime(newLevel);
      }

      /// <summary>
      /// Works out the level from the first core-ratio entry, the first frequency entry, the
      /// load-line index and the core voltage. If a manager is missing or either list is empty, it
      /// returns Unknow and leaves the registry untouched. In every other case, including an
      /// exception, the result is written to REG_QB_CURRENT_LEVEL.
      /// </summary>
      protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
      {
         uint iLevel                                   = 0;
         uint cpuRatio                                 = 0;
         List<TuningConfigData> ratioTCDataCollections = null;
         List<TuningConfigData> vidTCDataCollections   = null;
         QuickBoostLevels levelLoadLine                = QuickBoostLevels.Unknow;
         QuickBoostLevels levelDVID                    = QuickBoostLevels.Unknow;

         pLevel = QuickBoostLevels.Unknow;

         if (m_overclockAdvancedMgr == null)
         {
            return;
         }

         if (m_registryKeyManager == null)
         {
            return;
         }

         try
         {
            ratioTCDataCollections = new List<TuningConfigData>();
            m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref ratioTCDataCollections);

            if (ratioTCDataCollections.Count == 0)
            {
               return;
            }

            vidTCDataCollections = new List<TuningConfigData>();
            m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref vidTCDataCollections);

            if (vidTCDataCollections.Count == 0)
            {
               return;
            }

            // Both helpers read live settings. The load-line result only affects the PowerSaving
            // test, while the voltage result also gates the Normal and Two tests.
            Check_CPULoadLine_Level(out levelLoadLine);

            Check_DVID_Level(out levelDVID);

            // The step unit follows PrepareQuickBoostDataConfigs. With a flex ratio of 7, a fixed
            // 3 gives steps of 1, 2 and 3, which match the presets built with divisor 2. With any
            // other flex ratio, the flex ratio itself is split into thirds.
            if (m_cpuRatioMgr.FlexRatio == 7)
            {
               cpuRatio = 3;
            }
            else
            {
               cpuRatio = m_cpuRatioMgr.FlexRatio;
            }

            // The tests run in order and the first match wins. Example with default 36 and flex
            // ratio 6: Normal needs 36 plus default voltage and default frequency; One is 38; Two
            // is 40 with no under-volt and default frequency; Three is 42. When the flex ratio is
            // below 3, cpuRatio / 3 is 0. One then also equals the default ratio, so a default
            // ratio that fails the Normal test is reported as One.
            if (ratioTCDataCollections[0].CurrentValue == ratioTCDataCollections[0].DefaultValue && levelDVID == QuickBoostLevels.Normal && vidTCDataCollections[0].CurrentValue == vidTCDataCollections[0].DefaultValue)
            {
               pLevel = QuickBoostLevels.Normal;
            }
            else if (ratioTCDataCollections[0].CurrentValue == ratioTCDataCollections[0].DefaultValue + cpuRatio / 3)
            {
               pLevel = QuickBoostLevels.One;
            }
            else if (ratioTCDataCollections[0].CurrentValue == ratioTCDataCollections[0].DefaultValue + ((cpuRatio * 2) / 3) &&
                     levelDVID != QuickBoostLevels.PowerSaving &&
                     vidTCDataCollections[0].CurrentValue == vidTCDataCollections[0].DefaultValue)
            {
               pLevel = QuickBoostLevels.Two;
            }
            else if (ratioTCDataCollections[0].CurrentValue == (ratioTCDataCollections[0].DefaultValue + cpuRatio))
            {
               pLevel = QuickBoostLevels.Three;
            }
            else if (levelLoadLine == QuickBoostLevels.PowerSaving && levelDVID == QuickBoostLevels.PowerSaving)
            {
               pLevel = QuickBoostLevels.PowerSaving;
            }
            else
            {
               pLevel = QuickBoostLevels.Unknow;
            }
         }
         catch
         {
            pLevel = QuickBoostLevels.Unknow;
         }

         // The level is stored as its numeric enum value, the same form UpdateNewLevel_RealTime
         // writes.
         iLevel = (uint)pLevel;
         m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, iLevel);
      }

      /// <summary>
      /// Appends four presets to m_quickBoostConfigs in the order Normal, Moderate, Aggressive,
      /// Extreme. RetrievePrimaryFrequency reads them by position 0 to 3 for the levels Normal,
      /// One, Two and Three. Each call appends, so those positions hold this set only when the list
      /// starts empty, which RetrievePrimaryFrequency checks before calling.
      /// </summary>
      protected override void PrepareQuickBoostDataConfigs()
      {
         uint esDefaultRatio                        = 0;
         uint CurrentMemRatio                       = 0;
         uint esDefaultGFX                          = 0;
         uint divisor                               = 1;
         bool bXMP                                  = false;
         IntelQuickBoostDataConfig qbDataNormal     = new IntelQuickBoostDataConfig();
         IntelQuickBoostDataConfig qbDataModerate   = new IntelQuickBoostDataConfig();
         IntelQuickBoostDataConfig qbDataAggressive = new IntelQuickBoostDataConfig();
         IntelQuickBoostDataConfig qbDataExtreme    = new IntelQuickBoostDataConfig();

         if (m_ezSetupDatas.Count == 0)
         {
            RetrieveEasySetupTable(ref m_ezSetupDatas);
         }

         // Collects the default CPU ratio and the default graphics frequency. XMP is marked
         // available whenever an XMP_PROFILE item exists, whatever its value. If an item is
         // missing, its value stays 0.
         foreach (TuningConfigData loopData in m_ezSetupDatas)
         {
            if (loopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CPU_RATIO)
            {
               esDefaultRatio = loopData.DefaultValue;
            }
            if (loopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.XMP_PROFILE)
            {
               bXMP = true;
            }
            if (loopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.IGPU_FREQUENCY)
            {
               esDefaultGFX = loopData.DefaultValue;
            }
         }

         // CurrentMemRatio holds the flex ratio, which sets the size of each step above the
         // default ratio.
         CurrentMemRatio = m_cpuRatioMgr.FlexRatio;

         // The Normal preset has ratio 0. RetrievePrimaryFrequency passes that on, and the ratio
         // writers treat 0 as a request to restore each entry's default.
         qbDataNormal.Ratio    = 0;
         qbDataNormal.XMPStatus = false;

         m_quickBoostConfigs.Add(qbDataNormal);

         // The divisor depends only on the core count, not on the ratio passed in: 7 for six or
         // more cores, otherwise 2.
         RetrieveDivisor4CpuRatio(esDefaultRatio, out divisor);

         qbDataModerate.DDR = 0;
         qbDataModerate.XMPStatus = bXMP;
         // Division is integer and binds before addition. With a flex ratio of 7 and divisor 2,
         // the three presets add 1, 2 and 3. With divisor 7 they add 0, because 2/7, 4/7 and 6/7
         // are all 0. With any other flex ratio they add flex/3, flex*2/3 and flex, so flex 6 on
         // default 36 gives 38, 40 and 42.
         if (CurrentMemRatio == 7)
         {
            qbDataModerate.Ratio = esDefaultRatio + 2 / divisor;
         } else
         {
            qbDataModerate.Ratio = esDefaultRatio + CurrentMemRatio / 3;
         }

         // Graphics targets come in three tiers chosen by the default graphics frequency. Up to
         // 900 gives 1100, 1200 and 1350 for Moderate, Aggressive and Extreme. 1350 or more gives
         // 1500, 1650 and 1650. Anything in between gives 1350, 1500 and 1600.
         if (esDefaultGFX <= 900)
         {
            qbDataModerate.GFX = 1100;
         }
         else if (esDefaultGFX >= 1350)
         {
            qbDataModerate.GFX = 1500;
         }
         else
         {
            qbDataModerate.GFX = 1350;
         }

         m_quickBoostConfigs.Add(qbDataModerate);

         if (CurrentMemRatio == 7)
         {
            qbDataAggressive.Ratio = esDefaultRatio + 4 / divisor;
         }
         else
         {
            // Multiplication runs before division: a flex ratio of 5 gives 10 / 3 = 3, whereas 5 /
            // 3 * 2 would give 2.
            qbDataAggressive.Ratio = esDefaultRatio + CurrentMemRatio * 2 / 3;
         }

         qbDataAggressive.DDR = 0;
         qbDataAggressive.XMPStatus = bXMP;

         if (esDefaultGFX <= 900)
         {
            qbDataAggressive.GFX = 1200;
         }
         else if (esDefaultGFX >= 1350)
         {
            qbDataAggressive.GFX = 1650;
         }
         else
         {
            qbDataAggressive.GFX = 1500;
         }

         m_quickBoostConfigs.Add(qbDataAggressive);

         if (CurrentMemRatio == 7)
         {
            qbDataExtreme.Ratio = esDefaultRatio + 6 / divisor;
         }
         else
         {
            qbDataExtreme.Ratio = esDefaultRatio + CurrentMemRatio;
         }

         qbDataExtreme.DDR = 0;
         qbDataExtreme.XMPStatus = bXMP;
         if (esDefaultGFX <= 900)
         {
            qbDataExtreme.GFX = 1350;
         }
         else if (esDefaultGFX >= 1350)
         {
            qbDataExtreme.GFX = 1650;
         }
         else
         {
            qbDataExtreme.GFX = 1600;
         }

         m_quickBoostConfigs.Add(qbDataExtreme);
      }

      /// <summary>
      /// Applies a level by rewriting the easy-setup table and then the per-core ratios through the
      /// advanced manager. This path leaves load line, voltage and the registry alone. It returns
      /// quietly when the cache, the advanced manager or the converter is missing, and exceptions
      /// reach the caller.
      /// </summary>
      protected override void UpdateNewLevel(QuickBoostLevels newlevel)
      {
         uint newBclk    = 0;
         uint newRatio   = 0;
         uint newXMP     = 0;
         uint newMemory  = 0;
         uint newGFX     = 0;
         bool bRebootReq = false;

         if (m_ezSetupDatas == null)
         {
            return;
         }

         if (m_overclockAdvancedMgr == null)
         {
            return;
         }

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {

            if (m_ezSetupDatas.Count == 0)
            {
               RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // Update data
            UpdateEasySetupDatas(newBclk, newRatio, newXMP, newMemory, newGFX, ref m_ezSetupDatas);

            // Rewrite data
            UpdateEasySetupTable(ref m_ezSetupDatas);

            // The preset values are fetched only after the table rewrite above, so that rewrite
            // received 0 for every value, including XMP.
            RetrievePrimaryFrequency(newlevel, out newBclk, out newRatio, out newXMP, out newMemory, out newGFX);

            List<TuningConfigData> pRatios = new List<TuningConfigData>();

            m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref pRatios);

            // Every core entry gets the same ratio. A preset ratio of 0 (Normal and PowerSaving)
            // restores each entry's own default instead. For example, One with a preset of 38 sets
            // all cores to 38.
            foreach (TuningConfigData loopRatio in pRatios)
            {
               if (newRatio == 0)
               {
                  loopRatio.CurrentValue = loopRatio.DefaultValue;
               }
               else
               {
                  loopRatio.CurrentValue = newRatio;
               }
            }

            List<SaveTunningConfigData> pSaveRatios = new List<SaveTunningConfigData>();

            m_tcdConverter.ToSaveTunningConfigData(ref pRatios, ref pSaveRatios);

            m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref pSaveRatios, out bRebootReq);
         }
         catch
         {
            throw;
         }

      }

      /// <summary>
      /// Refills the shared easy-setup cache. The list is cleared first so repeated calls do not
      /// duplicate items, and it is left empty when no table manager exists. Seven categories are
      /// appended in a fixed order. The readers search by ApplicationId, and where they keep the
      /// last match, this order decides which match that is.
      /// </summary>
      protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
      {
         if (pEasySetupDatas.Count > 0)
         {
            pEasySetupDatas.Clear();
         }

         if (m_ezSetupTableMgr == null)
         {
            return;
         }

         try
         {
            m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Voltage, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupDatas);

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.XMP, ref pEasySetupDatas);

         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Writes new values into the matching items in place, found by ApplicationId; items with
      /// other ids keep their values. An empty list throws ArgumentException. For BCLK, memory and
      /// graphics, a value of 0, or one equal to the item's default, is stored as 0.
      /// </summary>
      protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, ref List<TuningConfigData> pDestDatas)
      {
         if (pDestDatas.Count == 0)
         {
            throw new ArgumentException();
         }

         foreach (TuningConfigData pLoopData in pDestDatas)
         {
            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.BCLK_ADJUST)
            {
               if (iBclk == 0 || iBclk == pLoopData.DefaultValue)
               {
                  pLoopData.CurrentValue = 0;
               }
               else
               {
                  // Stores the BCLK as a count of steps from the range base. For example, base
                  // 10000 and precision 100 with iBclk 10300 give 3. The subtraction is unsigned,
                  // so iBclk is expected to be at or above BaseValue.
                  pLoopData.CurrentValue = (iBclk - pLoopData.ValueRanges[0].BaseValue) / pLoopData.ValueRanges[0].Precision;
               }
            }

            // Turbo mode and the four channel and ERP items further down are set to 0 on every
            // call, whatever level is being applied.
            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.TURBO_MODE)
            {
               pLoopData.CurrentValue = 0;
            }

            // The CPU ratio, DRAM ratio, FCLK, core voltage and the listed per-core ratio items
            // all receive the same iRatio, so a 0 clears them all together.
            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CPU_RATIO ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.DRAM_RATIO  ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.FCLK_FREQUENCY ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_VOLT_VALUE ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE1_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE2_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE3_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE4_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE5_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE7_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE7_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE8_RATIOS   ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE9_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE10_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE11_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE12_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE13_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE14_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE15_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE16_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE17_RATIOS ||
                pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CORE18_RATIOS)
            {
               pLoopData.CurrentValue = ((iRatio == 0) ? 0 : iRatio);
            }

            // XMP is copied as given, with no comparison against the default, so a 0 is written as
            // 0.
            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.XMP_PROFILE)
            {
               pLoopData.CurrentValue = iXMP;
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.MEMORY_FREQ)
            {
               if (iMemory == 0 || iMemory == pLoopData.DefaultValue)
               {
                  pLoopData.CurrentValue = 0;
               }
               else
               {
                  pLoopData.CurrentValue = iMemory;
               }
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.IGPU_FREQUENCY)
            {
               if (iGFX == 0 || iGFX == pLoopData.DefaultValue)
               {
                  pLoopData.CurrentValue = 0;
               }
               else
               {
                  pLoopData.CurrentValue = iGFX;
               }
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.CLOCK_CHANNEL_BALANCE)
            {
               pLoopData.CurrentValue = 0;
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.DUAL_CHANNEL_BALANCE)
            {

               pLoopData.CurrentValue = 0;
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.DUAL_CHANNEL)
            {
               pLoopData.CurrentValue = 0;
            }

            if (pLoopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.ON_BOARD_ERP_READY)
            {
               pLoopData.CurrentValue = 0;
            }
         }
      }

      /// <summary>
      /// Ignores cpuRatio and decides only by the core count from m_cpuRatioMgr. The result shrinks
      /// or zeroes the fixed steps of 2, 4 and 6 that are used when the flex ratio is 7.
      /// </summary>
      protected override void RetrieveDivisor4CpuRatio(uint cpuRatio, out uint pDivisor)
      {
         if (m_cpuRatioMgr.CoreCount >= 6)
         {
            pDivisor = 7;
         } else
         {
            pDivisor = 2;
         }
      }

      /// <summary>
      /// Sets the over-current protection item to its highest index for level Two and to its
      /// default index for any other level. PowerSaving returns before anything is read or written.
      /// Otherwise the whole voltage power-protection list is saved back, even when no such item is
      /// found.
      /// </summary>
      protected override void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
      {
         int selectedIndex = 0;

         if (newLevel == QuickBoostLevels.PowerSaving)
         {
            return;
         }

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {
            if (m_powerControl == null)
            {
               m_powerControl = new PowerProtectionControl();
            }

            List<TuningConfigData> pVoltTuningDatas = new List<TuningConfigData>();
            ControlConfigDataCollection pVoltControlDatas = new ControlConfigDataCollection();
            List<SaveTunningConfigData> pVoltSaveTuningDatas = new List<SaveTunningConfigData>();

            m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pVoltTuningDatas);

            m_tcdConverter.ToControlConfigData(ref pVoltTuningDatas, ref pVoltControlDatas);

            // selectedIndex counts positions in the tuning list and is then used in the control
            // collection, so the code relies on both lists sharing positions.
            foreach (TuningConfigData pTargetData in pVoltTuningDatas)
            {
               if (pTargetData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.HYDRA_OCP_VALUE && pTargetData.ValueRanges.Count > 0)
               {
                  if (newLevel == QuickBoostLevels.Two)
                  {
                     // The highest index is the last ValueRanges position: with 5 ranges it is 4.
                     pVoltControlDatas[selectedIndex].CurrentIndex = pVoltTuningDatas[selectedIndex].ValueRanges.Count - 1;
                  }
                  else
                  {
                     pVoltControlDatas[selectedIndex].CurrentIndex = pVoltControlDatas[selectedIndex].DefaultIndex;
                  }
                  break;
               }

               selectedIndex++;
            }

            m_tcdConverter.ToSaveTunningConfigData(ref pVoltTuningDatas, ref pVoltControlDatas, ref pVoltSaveTuningDatas);

            m_powerControl.SetData(PowerProtectionTypes.Voltage, ref pVoltSaveTuningDatas);

         }
         catch
         {
            throw;
         }
      }

      #endregion

      #region Internal Functions

      /// <summary>
      /// Builds the helpers in dependency order. The table manager comes first, because the
      /// advanced, basic and ratio managers are built from it. The ratio manager comes before the
      /// Unlocked flag and the support and core-count checks, which all read it. Each call makes a
      /// fresh ratio manager and an empty easy-setup cache, but keeps an existing table manager.
      /// </summary>
      private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager, IntelCodeNames processorCodeName)
      {
         if (m_ezSetupTableMgr == null)
         {
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;
         }

         if (oOverclockAdvancedManager != null)
         {
            m_overclockAdvancedMgr = oOverclockAdvancedManager;
         }
         else
         {
            m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
         }

         m_cpuRatioMgr = new IntelCpuRatioSkylake(m_ezSetupTableMgr);

         m_ezSetupDatas = new List<TuningConfigData>();

         m_tcdConverter = new TuningConfigDataConverter();

         if (oOverclockBasicManager != null)
         {
            m_overclockBasicMgr = oOverclockBasicManager;
         }
         else
         {
            m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
         }

         // Unlocked is true exactly when the flex ratio reads 7, the same value that switches the
         // presets to the fixed 2, 4, 6 step scheme.
         Unlocked = (m_cpuRatioMgr.FlexRatio == 7);

         SeriesChipsets chipsetInfo = SeriesChipsets.Unknow;

         Motherboard.GetSeriesChipsets(ref chipsetInfo);

         // Sets IsSupport from the chipset alone; the constructor then applies the processor
         // code-name check on top of it.
         IsSupport = CheckSupportStatus(chipsetInfo);

         IsOC5G = Check5GStatus();
      }

      /// <summary>
      /// Accepts a single chipset series, and only when the processor's default ratio is at most
      /// the easy-setup ratio default and at most 50. For example, 40 against 45 passes and 52
      /// fails. If either ratio list is empty, the [0] index throws.
      /// </summary>
      private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
      {
         bool bSupport = false;

         bSupport = false;
         List<TuningConfigData> pCpuRatios = new List<TuningConfigData>();
         List<TuningConfigData> pEzSetupRatios = new List<TuningConfigData>();

         if (chipsetInfo == SeriesChipsets.Intel_Z300Series)
         {
            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEzSetupRatios);
            m_cpuRatioMgr.GetRatio(ref pCpuRatios);
            if (pCpuRatios[0].DefaultValue > pEzSetupRatios[0].DefaultValue || pCpuRatios[0].DefaultValue > 50)
            {
               bSupport = false;
            }
            else
            {
               bSupport = true;
            }
         }
         else
         {
            bSupport = false;
         }

         return bSupport;
      }

      /// <summary>
      /// Applies the same ratio test as the chipset overload, gated on the processor code name
      /// instead. When this returns false, the constructor sets both IsSupport and IsECOSupport to
      /// false.
      /// </summary>
      private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
      {
         bool bSupport = false;
         List<TuningConfigData> pCpuRatios = new List<TuningConfigData>();
         List<TuningConfigData> pEzSetupRatios = new List<TuningConfigData>();

         if (sourceCpuCodeName == IntelCodeNames.COFFEELAKE)
         {
            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEzSetupRatios);
            m_cpuRatioMgr.GetRatio(ref pCpuRatios);
            if (pCpuRatios[0].DefaultValue > pEzSetupRatios[0].DefaultValue || pCpuRatios[0].DefaultValue > 50)
            {
               bSupport = false;
            }
            else
            {
               bSupport = true;
            }
         }
         else
         {
            bSupport = false;
         }

         return bSupport;
      }

      /// <summary>
      /// True for six or more cores, the same threshold that makes RetrieveDivisor4CpuRatio return
      /// 7.
      /// </summary>
      private bool Check5GStatus()
      {
         bool isSupport
            = false;

         if (m_cpuRatioMgr.CoreCount >= 6) {
            isSupport = true;
         }

         return
            isSupport;
      }

      /// <summary>
      /// Parses a comma-separated list of number=label pairs. It returns the number of the first
      /// pair whose text contains keyword, ignoring case. For example, "0=Auto,3=Low,5=High" with
      /// "Low" gives 3. It returns -1 for blank input, no match, a matched pair without '=', or a
      /// number that does not parse.
      /// </summary>
      private int FindIndexOfKeyword(string specialText, string keyword)
      {
         int index                     = -1;
         int iActivePoint              = 0;
         string strNormalKeyword       = string.Empty;
         string strLoopStr             = string.Empty;
         string strMatchedStr          = string.Empty;
         string strActivePointString   = string.Empty;
         List<string> strParameterList = null;
         List<string> strNewTokenList  = null;

         if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
         {
            return index;
         }

         if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
         {
            return index;
         }

         // Converting to lower case
         strNormalKeyword = keyword.ToLower();

         strParameterList = new List<string>();
         StringToken.Split(specialText, ",", ref strParameterList);
         if (strParameterList.Count == 0)
         {
            return index;
         }

         foreach (string loopToken in strParameterList)
         {
            strLoopStr = loopToken.ToLower();
            // The keyword is matched as a substring of the whole lowercased token, so it can hit
            // inside a longer label or the number part, and the first hit ends the search.
            if (strLoopStr.IndexOf(strNormalKeyword) != -1)
            {
               strMatchedStr = strLoopStr;
               break;
            }
         }

         if (string.IsNullOrEmpty(strMatchedStr) || string.IsNullOrWhiteSpace(strMatchedStr))
         {
            return index;
         }

         strNewTokenList = new List<string>();
         StringToken.Split(strMatchedStr, "=", ref strNewTokenList);
         if (strNewTokenList.Count < 2)
         {
            return index;
         }

         // The number sits before the first '='; any further parts after another '=' are ignored.
         strActivePointString = strNewTokenList[0];
         if (string.IsNullOrEmpty(strActivePointString) || string.IsNullOrWhiteSpace(strActivePointString))
         {
            return index;
         }

         if (Int32.TryParse(strActivePointString, out iActivePoint))
         {
            index = iActivePoint;
         }

         return index;
      }

      /// <summary>
      /// Maps a level to a preset position: One is 1, Two is 2, Three is 3, and every other level,
      /// including Normal, PowerSaving and Unknow, is 0. It builds the presets and loads the
      /// easy-setup cache on demand, so it can run first in either write path.
      /// </summary>
      protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
      {
         int selectedIndex = 0;
         uint esXMP        = 0;

         if (m_quickBoostConfigs.Count == 0)
         {
            PrepareQuickBoostDataConfigs();
         }

         switch (level)
         {
            case QuickBoostLevels.One:
               selectedIndex = 1;
               break;
            case QuickBoostLevels.Two:
               selectedIndex = 2;
               break;
            case QuickBoostLevels.Three:
               selectedIndex = 3;
               break;
            default:
               break;
         }

         if (m_ezSetupDatas.Count == 0)
         {
            RetrieveEasySetupTable(ref m_ezSetupDatas);
         }

         // pXMP reports the current XMP setting, not the preset's XMPStatus; without an XMP item
         // it stays 0, and when several items match, the last one wins.
         foreach (TuningConfigData loopData in m_ezSetupDatas)
         {
            if (loopData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.XMP_PROFILE)
            {
               esXMP = loopData.CurrentValue;
            }
         }

         if (selectedIndex == 0)
         {
            pBclk = m_quickBoostConfigs[0].BCLK;
         } else
         {
            pBclk = m_quickBoostConfigs[selectedIndex].BCLK;
         }

         // Memory is taken from the Normal preset whatever the level.
         pMemory = m_quickBoostConfigs[0].DDR;

         pXMP    = esXMP;

         // Every boosted level takes its graphics frequency from its own preset.
         pGFX = m_quickBoostConfigs[selectedIndex].GFX;

         // PowerSaving shares position 0 with Normal but returns ratio 0 explicitly. The BCLK,
         // memory, XMP and graphics outputs have already been set for it above.
         if (level == QuickBoostLevels.PowerSaving)
         {
            pRatio = 0;
            return;
         }

         pRatio = m_quickBoostConfigs[selectedIndex].Ratio;
      }

      /// <summary>
      /// Applies a level live. It reads the current level, drops the processor ratio to 0 when
      /// entering or leaving PowerSaving, and retunes the load line. It then applies ratio and
      /// voltage in an order that depends on direction. Finally it records the new level in the
      /// registry as both current and requested. Unknow is rejected before any setting changes.
      /// </summary>
      protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
      {
         uint newBclk    = 0;
         uint newRatio   = 0;
         uint newXMP     = 0;
         uint newMemory  = 0;
         uint newGFX     = 0;
         bool bRebootReq = false;
         QuickBoostLevels currentLevel = QuickBoostLevels.Unknow;

         if (m_overclockBasicMgr == null)
         {
            return;
         }

         if (m_registryKeyManager == null)
         {
            return;
         }

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {
            if (newlevel == QuickBoostLevels.Unknow)
            {
               return;
            }

            // RetrieveCurrentLevel also rewrites REG_QB_CURRENT_LEVEL with the old level here; the
            // write at the end replaces it.
            RetrieveCurrentLevel(out currentLevel);

            if (currentLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
            {
               m_overclockBasicMgr.SetProcessorRatio(0, out bRebootReq);
            }

            // Pauses for a fixed 300 ms after the possible ratio reset and before the first
            // load-line change.
            Thread.Sleep(300);

            AutoAdjustQuickBoost_LoadLine(newlevel);

            RetrievePrimaryFrequency(newlevel, out newBclk, out newRatio, out newXMP, out newMemory, out newGFX);

            List<TuningConfigData> pRatios = new List<TuningConfigData>();
            List<SaveTunningConfigData> pSaveRatios = new List<SaveTunningConfigData>();

            // Only the first frequency entry is changed, to the preset BCLK, or to its own default
            // when the preset gives 0.
            m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref pRatios);
            if (newBclk == 0)
            {
               pRatios[0].CurrentValue = pRatios[0].DefaultValue;
            }
            else
            {
               pRatios[0].CurrentValue = newBclk;
            }

            m_tcdConverter.ToSaveTunningConfigData(ref pRatios, ref pSaveRatios);

            // A nonzero ratio comes from a boosted preset. Direction is judged by the numeric
            // order of the level enum. Moving up applies load line and voltage before the higher
            // ratio. Moving down or staying level sets the ratio first and then resets the
            // voltage.
            if (newRatio > 0)
            {
               if (currentLevel < newlevel)
               {
                  AutoAdjustQuickBoost_LoadLine(newlevel);
                  AutoAdjustQuickBoost_Voltage(newlevel);
                  m_overclockBasicMgr.SetProcessorRatio(newRatio, out bRebootReq);
               }
               else {
                  m_overclockBasicMgr.SetProcessorRatio(newRatio, out bRebootReq);
                  AutoAdjustQuickBoost_Voltage(newlevel);
               }
            }
            else
            {

               newBclk = 0;
               // Do not change the fourth parameter (pXMP)
               newMemory = 0;

               List<TuningConfigData> pRatiosEx = new List<TuningConfigData>();
               List<SaveTunningConfigData> pSaveRatiosEx = new List<SaveTunningConfigData>();

               m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref pRatiosEx);

               // With no preset ratio, levels above Normal in enum order restore each core's
               // ActiveValue, and levels at or below Normal restore DefaultValue.
               foreach (TuningConfigData loopRatio in pRatiosEx)
               {
                  if (newlevel > QuickBoostLevels.Normal)
                  {
                     loopRatio.CurrentValue = loopRatio.ActiveValue;
                  }
                  else
                  {
                     loopRatio.CurrentValue = loopRatio.DefaultValue;
                  }
               }

               m_tcdConverter.ToSaveTunningConfigData(ref pRatiosEx, ref pSaveRatiosEx);

               // Moving up writes the core ratios first and then voltage and load line. Moving
               // down or staying level reverses that, settling load line and voltage before the
               // ratios.
               if (currentLevel < newlevel)
               {
                  m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref pSaveRatiosEx, out bRebootReq);
                  AutoAdjustQuickBoost_Voltage(newlevel);
                  AutoAdjustQuickBoost_LoadLine(newlevel);
               }
               else {
                  AutoAdjustQuickBoost_LoadLine(newlevel);
                  AutoAdjustQuickBoost_Voltage(newlevel);
                  m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref pSaveRatiosEx, out bRebootReq);
               }

            }

            // Both keys receive the applied level, so later reads of either see the same value.
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);

         }
         catch
         {
            throw;
         }

      }

      /// <summary>
      /// Picks the load-line index on the HYDRA_CPU_LLC_VALUE item and saves the whole voltage
      /// power-protection list back. Levels at or below Normal use the Low entry when IsOC5G is
      /// set, otherwise the default index; higher levels use the High entry. Without a labelled
      /// entry, an item with more than 3 ranges gets Parameters.Count - 3 (8 parameters give 5);
      /// otherwise it gets index 0.
      /// </summary>
      private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
      {
         int         selectedIndex       = 0;
         int         currentIndex        = 0;

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {
            if (m_powerControl == null)
            {
               m_powerControl = new PowerProtectionControl();
            }

            List<TuningConfigData> pTuningData        = new List<TuningConfigData>();
            m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTuningData);
            if (pTuningData.Count == 0) {
               return;
            }

            ControlConfigDataCollection pControlData  = new ControlConfigDataCollection();
            m_tcdConverter.ToControlConfigData(ref pTuningData, ref pControlData);
            if (pControlData.Count == 0) {
               return;
            }

            foreach (TuningConfigData pTargetData in pTuningData)
            {
               if (pTargetData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE && pTargetData.ValueRanges.Count > 0)
               {
                  if (newLevel <= QuickBoostLevels.Normal)
                  {
                     if (IsOC5G)
                     {
                        // The number parsed from SpecialString is used directly as the control
                        // index.
                        currentIndex = FindIndexOfKeyword(pTargetData.SpecialString, "Low");
                        if (currentIndex >= 0)
                        {
                           pControlData[selectedIndex].CurrentIndex = currentIndex;
                        }
                        else
                        {
                           // This Count - 3 position is the one Check_CPULoadLine_Level reports as
                           // PowerSaving for items with more than 3 ranges.
                           if (pTargetData.ValueRanges.Count > 3) {
                              pControlData[selectedIndex].CurrentIndex = pControlData[selectedIndex].Parameters.Count - 3;
                           }
                           else {
                              pControlData[selectedIndex].CurrentIndex = 0;
                           }
                        }
                     }
                     else
                     {
                        pControlData[selectedIndex].CurrentIndex = pControlData[selectedIndex].DefaultIndex;
                     }
                  }
                  else
                  {
                     currentIndex = FindIndexOfKeyword(pTargetData.SpecialString, "High");
                     if (currentIndex >= 0)
                     {
                        pControlData[selectedIndex].CurrentIndex = currentIndex;
                     }
                     else
                     {
                        if (pTargetData.ValueRanges.Count > 3) {
                           pControlData[selectedIndex].CurrentIndex = pControlData[selectedIndex].Parameters.Count - 3;
                        }
                        else
                        {
                           pControlData[selectedIndex].CurrentIndex = 0;
                        }
                     }
                  }
                  break;
               }

               // selectedIndex carries the tuning-list position into pControlData, so this relies
               // on both collections sharing the same order.
               selectedIndex++;
            }

            List<SaveTunningConfigData> pSaveTuningData = new List<SaveTunningConfigData>();
            m_tcdConverter.ToSaveTunningConfigData(ref pTuningData, ref pControlData, ref pSaveTuningData);
            m_powerControl.SetData(PowerProtectionTypes.Voltage, ref pSaveTuningData);
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// For PowerSaving, lowers only the first absolute core-voltage item by the step
      /// RetrieveCPUDVID computes, and marks it editable. For any other level, resets every
      /// core-voltage offset item and absolute core-voltage item to its default index. Changes are
      /// saved through the basic manager, and the save is skipped when the converter yields
      /// nothing.
      /// </summary>
      protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
      {
         List<TuningConfigData> pTuningData              = new List<TuningConfigData>();
         ControlConfigDataCollection pControlData        = new ControlConfigDataCollection();

         if (m_overclockBasicMgr == null)
         {
            return;
         }

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {
            m_overclockBasicMgr.GetVoltageConfig(ref pTuningData);
            if (pTuningData.Count == 0) {
               return;
            }

            m_tcdConverter.ToControlConfigData(ref pTuningData, ref pControlData);

            if (pControlData.Count == 0) {
               return;
            }

            // Loops over control positions and reads pTuningData at the same index, so the two
            // lists must line up one to one.
            for (int i = 0; i < pControlData.Count; i++)
            {
               if (pLevel == QuickBoostLevels.PowerSaving)
               {
                  if (pTuningData[i].ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_VOLT_VALUE)
                  {
                     int selectedIndex = 0;
                     TuningConfigData pConfig = pTuningData[i];
                     ControlConfigData pControlConfig = pControlData[i];
                     RetrieveCPUDVID(pLevel, ref pConfig, ref pControlConfig, out selectedIndex);
                     pControlData[i].CurrentIndex = selectedIndex;
                     pControlData[i].IsEditable   = true;
                     break;
                  }
               }
               else
               {
                  if (pTuningData[i].ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_OFFSET_VALUE || pTuningData[i].ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_VOLT_VALUE)
                  {
                     pControlData[i].CurrentIndex = pControlData[i].DefaultIndex;
                  }
               }

            }

            List<SaveTunningConfigData> pSaveTuningData = new List<SaveTunningConfigData>();
            m_tcdConverter.ToSaveTunningConfigData(ref pTuningData, ref pControlData, ref pSaveTuningData);
            if (pSaveTuningData.Count == 0) {
               return;
            }
            m_overclockBasicMgr.SetVoltageConfig(ref pSaveTuningData);


            pTuningData.Clear();
            pControlData.Clear();
            pSaveTuningData.Clear();
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Classifies the load-line setting. The default index gives Normal. Parameters.Count - 3
      /// when there are more than 3 ranges, or Parameters.Count - 2 otherwise, gives PowerSaving.
      /// Any other index, a missing item or an empty list leaves Unknow. For example, 8 parameters
      /// with 5 ranges at index 5 gives PowerSaving. This method looks up the item in each
      /// collection separately by ApplicationId.
      /// </summary>
      private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
      {
         List<TuningConfigData> pTuningData      = null;
         ControlConfigDataCollection pControlData = null;
         int loadLineTCDataIndex                 = 0;
         int loadLineControlDataIndex            = 0;

         pLevel = QuickBoostLevels.Unknow;

         if (m_tcdConverter == null)
         {
            return;
         }

         try
         {
            if (m_powerControl == null)
            {
               m_powerControl = new PowerProtectionControl();
            }

            pTuningData = new List<TuningConfigData>();
            m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTuningData);
            if (pTuningData.Count == 0)
            {
               return;
            }

            pControlData = new ControlConfigDataCollection();
            m_tcdConverter.ToControlConfigData(ref pTuningData, ref pControlData);
            if (pControlData.Count == 0)
            {
               return;
            }

            loadLineTCDataIndex = FindData.IndexOf((ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE, ref pTuningData);
            if (loadLineTCDataIndex < 0)
            {
               return;
            }

            if (pTuningData[loadLineTCDataIndex].ValueRanges.Count == 0)
            {
               return;
            }

            loadLineControlDataIndex = FindData.IndexOf((ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE, ref pControlData);
            if (loadLineControlDataIndex < 0)
            {
               return;
            }

            if (pControlData[loadLineControlDataIndex].Parameters.Count == 0)
            {
               return;
            }

            if (pControlData[loadLineControlDataIndex].CurrentIndex == pControlData[loadLineControlDataIndex].DefaultIndex)
            {
               pLevel = QuickBoostLevels.Normal;
               return;
            }
            else if ((pTuningData[loadLineTCDataIndex].ValueRanges.Count > 3 && pControlData[loadLineControlDataIndex].CurrentIndex == (pControlData[loadLineControlDataIndex].Parameters.Count - 3)) ||
                    (pTuningData[loadLineTCDataIndex].ValueRanges.Count <= 3 && pControlData[loadLineControlDataIndex].CurrentIndex == (pControlData[loadLineControlDataIndex].Parameters.Count - 2)))
            {
               pLevel = QuickBoostLevels.PowerSaving;
               return;
            }
         }
         catch
         {
            pLevel = QuickBoostLevels.Unknow;
         }
      }

      /// <summary>
      /// Reads the level from the absolute core voltage. Default gives Normal. Default minus
      /// round(0.07 × precision) gives ECO; for example, a precision of 1000 gives 70 below the
      /// default. Default plus round(0.10 × precision) gives Aggressive. Any other value counts as
      /// Normal. If there is no range or the precision is 0, the level stays Unknown.
      /// </summary>
      private void Check_DVID_Level(out QuickBoostLevels pLevel)
      {
         pLevel = QuickBoostLevels.Unknow;

         if (m_overclockBasicMgr == null)
         {
            return;
         }

         double percent1         = 0.07;
         double percent2         = 0.10;
         int iIncNumber1         = 0;
         int iIncNumber2         = 0;

         try
         {

            List<TuningConfigData>  pTuningData     = new List<TuningConfigData>();
            m_overclockBasicMgr.GetVoltageConfig(ref pTuningData);

            if (pTuningData.Count == 0) {
               return;
            }

            // Only the first absolute core-voltage item is judged, because every branch breaks;
            // without such an item the level stays Unknow.
            foreach (TuningConfigData pConfigData in pTuningData)
            {
               if (pConfigData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_VOLT_VALUE)
               {

                  if (pConfigData.ValueRanges.Count == 0 || pConfigData.ValueRanges[0].Precision == 0)
                  {
                     break;
                  }

                  // Math.Round rounds a midpoint to the even neighbour, and the offsets are
                  // compared with CurrentValue exactly, so the setting must sit precisely on the
                  // computed value.
                  iIncNumber1 = (int)Math.Round(percent1 * pConfigData.ValueRanges[0].Precision);
                  iIncNumber2 = (int)Math.Round(percent2 * pConfigData.ValueRanges[0].Precision);

                  if (pConfigData.CurrentValue == pConfigData.DefaultValue)
                  {
                     pLevel = QuickBoostLevels.Normal;
                     break;
                  }
                  else if (pConfigData.CurrentValue == (pConfigData.DefaultValue - iIncNumber1))
                  {
                     pLevel = QuickBoostLevels.PowerSaving;
                     break;
                  }
                  else if (pConfigData.CurrentValue == (pConfigData.DefaultValue + iIncNumber2))
                  {
                     pLevel = QuickBoostLevels.Two;
                     break;
                  }
                  else
                  {
                     pLevel = QuickBoostLevels.Normal;
                     break;
                  }
               }
            }
         }
         catch
         {
            pLevel = QuickBoostLevels.Unknow;
         }
      }

      /// <summary>
      /// Classifies the graphics-frequency item in the voltage config. Its default gives Normal,
      /// and default minus round(0.13 × precision) gives PowerSaving, which is 130 below for a
      /// precision of 1000. Any other value, a missing item, no range or a precision of 0 leaves
      /// Unknow.
      /// </summary>
      private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
      {
         pLevel = QuickBoostLevels.Unknow;

         if (m_overclockBasicMgr == null)
         {
            return;
         }

         double percent1 = 0.13;
         int iIncNumber1 = 0;

         try
         {
            List<TuningConfigData> pTuningData = new List<TuningConfigData>();
            m_overclockBasicMgr.GetVoltageConfig(ref pTuningData);

            if (pTuningData.Count == 0)
            {
               return;
            }

            foreach (TuningConfigData pConfigData in pTuningData)
            {
               if (pConfigData.ApplicationId == (ushort)EasyBinary.BIOS.SETUP_ITEM_KEY.IGPU_FREQUENCY)
               {
                  if (pConfigData.ValueRanges.Count == 0 || pConfigData.ValueRanges[0].Precision == 0)
                  {
                     break;
                  }

                  iIncNumber1 = (int)Math.Round(percent1 * pConfigData.ValueRanges[0].Precision);

                  if (pConfigData.CurrentValue == pConfigData.DefaultValue)
                  {
                     pLevel = QuickBoostLevels.Normal;
                     break;
                  }
                  else if (pConfigData.CurrentValue == (pConfigData.DefaultValue - iIncNumber1))
                  {
                     pLevel = QuickBoostLevels.PowerSaving;
                     break;
                  }
                  break;
               }
            }
         }
         catch
         {
            pLevel = QuickBoostLevels.Unknow;
         }
      }

      /// <summary>
      /// Computes a core-voltage index shifted by 10% of the precision, counted in whole
      /// increments. Normal keeps the default index, PowerSaving subtracts the shift and every
      /// other level adds it. For example, precision 1000 and increment 5 give 100 / 5 = 20 steps.
      /// The result is 0 when the advanced manager is missing, when there is no range, or when
      /// precision or increment is 0.
      /// </summary>
      private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
      {
         newIndex = 0;
         if (m_overclockAdvancedMgr == null)
         {
            return;
         }

         if (targetConfig.ValueRanges.Count == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Precision == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Increment == 0)
         {
            return;
         }

         double percent   = 0;

         try
         {
            percent  = 0.1;

            percent *= targetConfig.ValueRanges[0].Precision;

            if (targetLevel == QuickBoostLevels.Normal)
            {
               newIndex = targetControlConfig.DefaultIndex;
            }
            else if (targetLevel == QuickBoostLevels.PowerSaving)
            {
               // The (int) cast truncates: with precision 1000 and increment 30, 100 / 30 = 3.33
               // becomes 3 steps.
               newIndex = targetControlConfig.DefaultIndex - (int)(percent / targetConfig.ValueRanges[0].Increment);
            }
            else
            {
               newIndex = targetControlConfig.DefaultIndex + (int)(percent / targetConfig.ValueRanges[0].Increment);
            }
         }
         catch
         {
            newIndex = 0;
         }
      }

      /// <summary>
      /// Returns DefaultIndex for PowerSaving minus round(7% of precision) integer-divided by the
      /// increment, and DefaultIndex for every other level. With no range, or a precision or
      /// increment of 0, it returns 0. For example, precision 1000 and increment 10 give 70 / 10 =
      /// 7 steps down, and increment 3 gives 70 / 3 = 23.
      /// </summary>
      private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
      {
         newIndex = 0;

         if (targetConfig.ValueRanges.Count == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Precision == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Increment == 0)
         {
            return;
         }

         double percent   = 0.07;
         int number       = 0;

         try
         {

            if (targetLevel == QuickBoostLevels.Two)
            {
               percent = 0.1;
            }

            number   = (int)Math.Round(percent * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

            if (targetLevel == QuickBoostLevels.PowerSaving)
            {
               newIndex = targetControlConfig.DefaultIndex - number;
            }
            else
            {
               newIndex = targetControlConfig.DefaultIndex;
            }
         }
         catch
         {
            newIndex = 0;
         }
      }

      /// <summary>
      /// Follows the RetrieveCPUDVID rule with a 13% step: PowerSaving gives DefaultIndex minus
      /// round(0.13 × precision) / increment, so precision 1000 and increment 10 give 13 steps
      /// down. Other levels give DefaultIndex. With no range, or a precision or increment of 0, it
      /// returns 0.
      /// </summary>
      private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
      {
         newIndex = 0;

         if (targetConfig.ValueRanges.Count == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Precision == 0)
         {
            return;
         }

         if (targetConfig.ValueRanges[0].Increment == 0)
         {
            return;
         }

         double percent = 0.13;
         int number = 0;

         try
         {
            number = (int)Math.Round(percent * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

            if (targetLevel != QuickBoostLevels.PowerSaving)
            {
               newIndex = targetControlConfig.DefaultIndex;
            }
            else
            {
               newIndex = targetControlConfig.DefaultIndex - number;
            }
         }
         catch
         {
            newIndex = 0;
         }
      }
      #endregion
   }
}
