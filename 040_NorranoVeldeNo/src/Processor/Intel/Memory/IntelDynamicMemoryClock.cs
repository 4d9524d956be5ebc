/*
 * Exposes a DDR5 real-time frequency mode toggle as a tuning item. Support is decided once at
 * construction from the WMI memory type. Get builds a fixed TuningConfigData whose range allows
 * 0x8000_0000 to 0x8000_0001. Set turns the chosen value into a data token written to
 * MSR_BIOS_MAILBOX_DATA, followed by a fixed command token written to MSR_BIOS_MAILBOX_COMMAND.
 * Both methods do nothing when the memory is not DDR5.
 */
using System;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.ComputerSystemHardware.Memory;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.Processor.Intel;
using Norrano.Utilities;
using System.Management;
using Norrano.Win32.YCC;
using Norrano.Xml;

namespace Norrano.VeldeNo.Processor.Intel.Memory
{
    /// <summary>
    /// Intel Dynamic Memory Clock
    /// </summary>
    internal class IntelDynamicMemoryClock : IDynamicMemoryClock
    {
        protected const UInt32 MSR_BIOS_MAILBOX_COMMAND = 0x0_0000_0607;
        protected const UInt32 MSR_BIOS_MAILBOX_DATA = 0x0_0000_0608;

        #region constructor

        public IntelDynamicMemoryClock()
            : base()
        {
            IsSupported = false;
            // Computed once; later changes to installed memory are not picked up.
            IsSupported = CheckSupport();
        }

        #endregion

        #region public properties

        public bool IsSupported { private set; get; }

        #endregion

        #region public methods

        public void Get(out TuningConfigData pMemoryClockConfig)
        {
            pMemoryClockConfig = null;

            if (false == IsSupported)
                return;

            RetrieveFrequenyRealTimeData(IsSupported, out pMemoryClockConfig);
        }

        /// <summary>
        /// The null check comes after the support check, so an unsupported system silently ignores
        /// a null argument.
        /// </summary>
        public void Set(SaveTunningConfigData newMemoryClockConfig)
        {
            if (false == IsSupported)
                return;

            if (null == newMemoryClockConfig)
                throw new ArgumentNullException();

            UpdateFrequencyRealTimeData(newMemoryClockConfig);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds a new object on each call without reading hardware, so CurrentValue is always
        /// 0x8000_0000 whatever mode is active. Get only calls this when supported, so IsEditable
        /// stays true there.
        /// </summary>
        private void RetrieveFrequenyRealTimeData(bool bSupportRealtime, out TuningConfigData pMemoryClockConfig)
        {
            TuningValueRange valueRange = null;

            pMemoryClockConfig = new TuningConfigData();
            pMemoryClockConfig.ApplicationId = 160;
            pMemoryClockConfig.ActiveValue = 0x8000_0000U;
            pMemoryClockConfig.CurrentValue = 0x8000_0000U;
            pMemoryClockConfig.DefaultValue = 0x8000_0000U;
            pMemoryClockConfig.IsAutoOption = false;
            pMemoryClockConfig.IsDVIDBaseValueExists = false;
            pMemoryClockConfig.IsEditable = true;
            pMemoryClockConfig.IsSignSymbol = false;
            pMemoryClockConfig.IsUsingFormula = false;
            pMemoryClockConfig.IsSpecialIndexBase33MHZ = false;
            pMemoryClockConfig.SpecialString = "0=Low,1=High";
            pMemoryClockConfig.Title = "DDR5 Realtime Frequncey mode";
            pMemoryClockConfig.Type = TuningConfigDataType.OC_Memory;
            valueRange = new TuningValueRange();
            valueRange.BaseValue = 0x8000_0000U;
            valueRange.Increment = 1;
            valueRange.MaximumValue = 0x8000_0001U;
            valueRange.Precision = 0;
            pMemoryClockConfig.ValueRanges.Add(valueRange);

            if (!bSupportRealtime)
                pMemoryClockConfig.IsEditable = false;
        }
        private void UpdateFrequencyRealTimeData(SaveTunningConfigData newMemoryClockConfig)
        {
            bool EnableRealTimeFrequncey;
            // Only exactly 0x8000_0000 enables the mode; any other value, including 0x8000_0001,
            // selects the other data token.
            if (newMemoryClockConfig.CurrentValue == 0x8000_0000U)
            {
                EnableRealTimeFrequncey = true;
            }
            else
            {
                EnableRealTimeFrequncey = false;
            }

            ulong commandToken = 0;

            if (EnableRealTimeFrequncey)
            {
                commandToken = 0x1UL;
            }
            else
            {
                commandToken = 0x4UL;
            }

            // The data MSR is written before the command MSR, and nothing is read back afterwards,
            // so a rejected request is not reported.
            NativeYccMethodWrapper.WriteMSR(MSR_BIOS_MAILBOX_DATA, ref commandToken);

            commandToken = 0;
            commandToken = 0x8000_0122UL;
            NativeYccMethodWrapper.WriteMSR(MSR_BIOS_MAILBOX_COMMAND, ref commandToken);
        }

        /// <summary>
        /// Supported only when WmiPhysicalMemory reports SMBIOSMemoryTypes.DDR5; exceptions from
        /// the WMI query propagate to the constructor.
        /// </summary>
        private bool CheckSupport()
        {
            Norrano.ComputerSystemHardware.Memory.WmiPhysicalMemory memInfo = new Norrano.ComputerSystemHardware.Memory.WmiPhysicalMemory();
            if (SMBIOSMemoryTypes.DDR5 != memInfo.MemoryType)
                return false;
            else
                return true;

        }
        #endregion
    }
}
