using System;
using System.Collections.Generic;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT;
using Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.HECI
{
    /// <summary>
    /// The manager class of Intel ICC with HECI
    /// </summary>
    /// <seealso cref="IccBase" />
    internal class IntelIccHeci : IccBase
    {
        /// <summary>
        /// Only bits 17 to 19 of this register are read, in CheckProcessorKSKU.
        /// </summary>
        private const uint MSR_FLEX_RATIO = 0x00000194;

        private EasySetupTableManagement m_easySetupManager;
        private IProgrammableClock m_programmableClockManager;
        private ClockCommanderTool m_clockCommanderToolManager;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHeci"/> class.
        /// </summary>
        public IntelIccHeci()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHeci" /> class.
        /// </summary>
        /// <param name="oEasySetupTableManager">The o easy setup table manager.</param>
        public IntelIccHeci(EasySetupTableManagement oEasySetupTableManager)
        {
            SeriesChipsets pCurrentChipsetType = SeriesChipsets.Unknow;
            double newDeltaBaseClockInterval = 0;
            // Starts at 3 until detection finishes; the finally block always replaces it, with 0
            // whenever the clock is disabled.
            this.DeltaBaseClockInterval = 3;
            this.IsClockBufferSupported = false;
            this.IsClockDisabled = false;

            try
            {
                if (oEasySetupTableManager != null)
                {
                    this.m_easySetupManager = oEasySetupTableManager;
                }
                else
                {
                    this.m_easySetupManager = null;
                }
                //step.1 : initialize new clock buffer object
                this.InitClockBufferObject(out this.m_programmableClockManager, out newDeltaBaseClockInterval);
                if (this.m_programmableClockManager != null)
                {
                    this.IsClockBufferSupported = this.m_programmableClockManager.IsSupported;
                }

                //step.2 : validate clock buffer support or not
                if (this.IsClockBufferSupported)
                {
                    this.IsClockDisabled = false;
                    return;
                }

                //step.3 : check motherboard chipset type
                pCurrentChipsetType = SeriesChipsets.Unknow;
                Motherboard.GetSeriesChipsets(ref pCurrentChipsetType);
                // Only the listed chipset families may use the command-line tool; any other value,
                // including Unknown, disables clock control.
                this.IsClockDisabled = (pCurrentChipsetType != SeriesChipsets.Z97Z170H170Q170) &&
                                       (pCurrentChipsetType != SeriesChipsets.B150H110) &&
                                       (pCurrentChipsetType != SeriesChipsets.Q150) &&
                                       (pCurrentChipsetType != SeriesChipsets.Intel_X99Series) &&
                                       (pCurrentChipsetType != SeriesChipsets.Intel_X299Series);
                if (IsClockDisabled)
                {
                    return;
                }

                //step.4 : check clock commander tool (i.e. SKL-Y support) or not
                this.m_clockCommanderToolManager = new ClockCommanderTool();
                this.IsClockDisabled = (!this.m_clockCommanderToolManager.IsSupported);
            }
            catch
            {
                // Any failure during detection leaves clock control disabled rather than half set
                // up.
                this.IsClockDisabled = true;
            }
            finally
            {
                if (!IsClockDisabled)
                {
                    // Rounded to one decimal to match the rounding used in the reboot check. On
                    // the tool path newDeltaBaseClockInterval was never set, so the step stays 0
                    // and any change to the clock goes through the setup table.
                    this.DeltaBaseClockInterval = Math.Round(newDeltaBaseClockInterval, 1);
                }
                else
                {
                    this.DeltaBaseClockInterval = 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets the delta base clock interval.
        /// </summary>
        /// <value>The delta base clock interval.</value>
        public double DeltaBaseClockInterval { get; set; }

        /// <summary>
        /// Gets the base clock.
        /// </summary>
        /// <param name="pClockValue">The p clock value.</param>
        /// <param name="pClockRange">The p clock range.</param>
        public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            pClockValue = 0;
            pClockRange = null;

            // The clock device is initialised lazily on first use. Failing that, the command-line
            // tool is asked; with neither available the value stays 0 and the range stays null.
            if (this.IsClockBufferSupported &&
                this.m_programmableClockManager != null &&
                this.m_programmableClockManager.IsSupported)
            {
                if (!this.m_programmableClockManager.IsInitialize)
                {
                    this.m_programmableClockManager.Initialize();
                }
                this.m_programmableClockManager.GetClock(out pClockValue);
                pClockRange = new IccBaseClockRanges();
                // These fixed limits describe the programmable clock path only; the tool path
                // reports the range from the tool's own output.
                pClockRange.FrequencyDefault = 100.00f;
                pClockRange.FrequencyMax = 170.00f;
                pClockRange.FrequencyMin = 99.00f;
                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;
            }
            else if (this.m_clockCommanderToolManager != null &&
                     this.m_clockCommanderToolManager.IsSupported)
            {
                this.m_clockCommanderToolManager.Get(out pClockValue, out pClockRange);
            }
        }

        /// <summary>
        /// Sets the base clock.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bRebootSystem">if set to <c>true</c> [b reboot system].</param>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bool bShowRestlyAlert = false;
            bRebootSystem = false;
            // A value of 0 means no request, so nothing is written.
            if (clockValue == 0) return;

            try
            {
                // Changes larger than the safe step are only stored in the firmware setup table
                // and need a reboot; smaller ones are applied at once.
                if (CheckReboot4BclkFrequencyWithEasySetupTabele(clockValue))
                {
                    this.UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    return; 
                }
                // The result of the live update is ignored, so bRebootSystem stays false on this
                // path.
                this.UpdateBaseClock(clockValue, out bShowRestlyAlert);
            }
            catch
            {
                // Exceptions are swallowed, so callers only learn whether a reboot was requested.
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Determines whether [is cause system instability] [the specified clock value].
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns><c>true</c> if [is cause system instability] [the specified clock value]; otherwise, <c>false</c>.</returns>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            bool bStability = false;
            //N/A

            return bStability;
        }

        /// <summary>
        /// Determines whether [is require increase DDR voltage] [the specified clock value].
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns><c>true</c> if [is require increase DDR voltage] [the specified clock value]; otherwise, <c>false</c>.</returns>
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            bool bRequirement = false;
            //N/A

            return bRequirement;
        }

        #region + Conventional Private Methods +

        /// <summary>
        /// Updates the base clock.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bShowRestlyAlert">if set to <c>true</c> [b show restly alert].</param>
        private void UpdateBaseClock(float clockValue, out bool bShowRestlyAlert)
        {
            bShowRestlyAlert = false;
            if (this.IsClockBufferSupported &&
                this.m_programmableClockManager != null &&
                this.m_programmableClockManager.IsSupported)
            {
                if (!this.m_programmableClockManager.IsInitialize)
                {
                    this.m_programmableClockManager.Initialize();
                }
                //updaet clock to programmble clock(or clock buffer)
                this.m_programmableClockManager.SetClock(clockValue);
            }
            else if (this.m_clockCommanderToolManager != null &&
                     this.m_clockCommanderToolManager.IsSupported)
            {
                this.m_clockCommanderToolManager.Set(clockValue);
            }
        }

        /// <summary>
        /// Initializes the clock buffer object.
        /// </summary>
        /// <param name="pNewProgrammableClock">The p new programmable clock.</param>
        /// <param name="pNewDeltaBaseClockInterval">The p new delta base clock interval.</param>
        private void InitClockBufferObject(out IProgrammableClock pNewProgrammableClock, out double pNewDeltaBaseClockInterval)
        {
            FindProgrammableClockDeviceWrapper fpcdManager = null;

            pNewProgrammableClock = null;
            pNewDeltaBaseClockInterval = 0;

            // Without a supported device finder, both outputs stay at their null/0 defaults.
            fpcdManager = FindProgrammableClockDeviceWrapper.Instance;
            if ((fpcdManager == null) || (!fpcdManager.IsSupported)) return;

            fpcdManager.Get(out pNewProgrammableClock, out pNewDeltaBaseClockInterval);
        }

        /// <summary>
        /// Retrieves the delta base clock interval.
        /// </summary>
        /// <param name="currentClockGeneratorModel">The current clock generator model.</param>
        /// <param name="pNewDeltaBaseClockInterval">The p new delta base clock interval.</param>
        [Obsolete("use FindProgrammableClockDeviceWrapper class")]
        private void RetrieveDeltaBaseClockInterval(IDTClockGeneratorModels currentClockGeneratorModel, out double pNewDeltaBaseClockInterval)
        {
            bool bIsKSKU = false;
            pNewDeltaBaseClockInterval = 0;

            // The MSR read happens even when the result is not needed, which is harmless because
            // failures become false.
            bIsKSKU = this.CheckProcessorKSKU();
            if (this.IsClockBufferSupported &&
                this.m_programmableClockManager != null &&
                this.m_programmableClockManager.IsSupported)
            {
                switch (currentClockGeneratorModel)
                {
                    case IDTClockGeneratorModels.IDT9FGP530:
                        {
                            pNewDeltaBaseClockInterval = 3.0;
                            break;
                        }
                    case IDTClockGeneratorModels.IDT9FGP630:
                        {
                            pNewDeltaBaseClockInterval = (bIsKSKU) ? 4.5 : 2.5;
                            break;
                        }
                    case IDTClockGeneratorModels.IDT9FGP310:
                        {
                            pNewDeltaBaseClockInterval = 2.7;
                            break;
                        }
                    case IDTClockGeneratorModels.IDT9FGP41742:
                        {
                            pNewDeltaBaseClockInterval = 5.0;
                            break;
                        }
                    case IDTClockGeneratorModels.IDT6V41821:
                        {
                            pNewDeltaBaseClockInterval = 3.0;
                            break;
                        }
                }
            }
            else if (this.m_clockCommanderToolManager != null &&
                     this.m_clockCommanderToolManager.IsSupported)
            {
                pNewDeltaBaseClockInterval = (bIsKSKU) ? 4.5 : 2.5;
            }
        }

        /// <summary>
        /// Checks the processor k sku.
        /// </summary>
        /// <returns><c>true</c> if [is k sku platform] [the specified mb platform]; otherwise, <c>false</c>.</returns>
        private bool CheckProcessorKSKU()
        {
            bool bIsKSKU = false;
            ulong newCurrentValue = 0;
            ulong flexRatio = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out newCurrentValue);
                flexRatio = 0x0E0000;
                // Mask 0x0E0000 keeps bits 17 to 19; after shifting right by 17, a value of 7 (all
                // three bits set) counts as a K part.
                bIsKSKU = (((newCurrentValue & flexRatio) >> 17) == 0x7);
            }
            catch
            {
                bIsKSKU = false;
            }
            return bIsKSKU;
        }

        /// <summary>
        /// Check whether compare EasySetup Table if need to Reboot .
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        private bool CheckReboot4BclkFrequencyWithEasySetupTabele(float clockValue)
        {
            bool bIsCheckEasySetupTabele = false;
            float oldclockValue = 0f;
            float offset = 0f;

            try
            {
                this.RetrieveBaseClockInEasySetupTable(out oldclockValue);
                // The table value is compared with the request. For example, table 100.00 and
                // request 104.00 with a step of 3.0 give an offset of 4.0 > 3.0, so a reboot is
                // needed.
                offset = Math.Abs(oldclockValue - clockValue);
                // An identical value never forces a reboot, even when the step is 0.
                if (offset == 0)
                {
                    bIsCheckEasySetupTabele = false;
                }
                else
                {
                    // Only a strictly larger offset triggers a reboot, so an offset equal to the
                    // step is applied live.
                    bIsCheckEasySetupTabele = (Math.Round(offset, 3) > Math.Round(this.DeltaBaseClockInterval, 1));
                }
            }
            catch
            {
                // If the table cannot be read, the safer path is taken: store the value and
                // reboot.
                bIsCheckEasySetupTabele = true;
            }

            return bIsCheckEasySetupTabele;
        }

        /// <summary>
        /// Updates the base clock in easy setup table.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bRebootSystem">if set to <c>true</c> [b reboot system].</param>
        private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            List<TuningConfigData> easySetupTableDataList = null;
            List<SaveTunningConfigData> newSetupSettingsList = null;
            uint currentUpdatedValues = 0;
            bRebootSystem = false;
            try
            {
                if (this.m_easySetupManager == null)
                {
                    // The shared instance is used when the constructor received null.
                    this.m_easySetupManager = EasySetupTableManagement.Instance;
                }

                easySetupTableDataList = new List<TuningConfigData>();
                newSetupSettingsList = new List<SaveTunningConfigData>();

                this.m_easySetupManager.GetData(EasySetupControlTypes.BCLK, ref easySetupTableDataList);

                // The table stores hundredths of a MHz, e.g. 104.25 gives 10425; the added 1 makes
                // the stored value 10426.
                currentUpdatedValues = Convert.ToUInt32(clockValue * 100);
                currentUpdatedValues = currentUpdatedValues + 1; //workaround : in order to ensure update EasySetup table can execute

                // Only the first BaseClock entry is rewritten; an empty list throws, and the catch
                // then reports that no reboot is needed.
                TuningConfigData originalTuningData = easySetupTableDataList[0];
                SaveTunningConfigData newTuningData = new SaveTunningConfigData();
                newTuningData.ApplicationId = originalTuningData.ApplicationId;
                newTuningData.CurrentValue = currentUpdatedValues;
                newTuningData.IsEditable = originalTuningData.IsEditable;
                newTuningData.Type = originalTuningData.Type;
                newSetupSettingsList.Add(newTuningData);

                this.m_easySetupManager.SetData(EasySetupControlTypes.BCLK, ref newSetupSettingsList);
                // Set only after SetData returns without throwing.
                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Reads the current base clock in MHz from the setup table, or returns 0 on any failure.
        /// </summary>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            TuningConfigData originalTuningData = null;
            float bclkValue = 0f;
            float bclkVerification = 0f;
            clockValue = 0.0f;

            try
            {
                if (this.m_easySetupManager == null)
                {
                    this.m_easySetupManager = EasySetupTableManagement.Instance;
                }

                this.m_easySetupManager.GetBaseClock(out originalTuningData);
                // A CurrentValue of 0 means nothing has been set yet, so the default value is used
                // instead.
                float dataValues = (originalTuningData.CurrentValue > 0) ? originalTuningData.CurrentValue : originalTuningData.DefaultValue;
                bclkVerification = originalTuningData.ValueRanges[0].Precision;
                // The stored integer is divided by the first range's Precision, e.g. 10425 / 100 =
                // 104.25 MHz when Precision is 100.
                bclkValue = dataValues / bclkVerification;
                clockValue  = bclkValue;
            }
            catch 
            {
                clockValue = 0.0f;
            }
        }
        #endregion
    }
}
