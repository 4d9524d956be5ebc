using System;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Processor;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The base clock (BCLK) managers on the stand-in Z390 / Coffee Lake board: the chipset series from
    /// the LPC bridge, the HECI manager OverclockAdvancedControl builds for Coffee Lake (the IDT clock
    /// generator on SMBus 0xD2), and the ICC proxy manager over the ICC library ([icc]).
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class BaseClockTests
    {
        const string Heci = "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.HECI.IntelIccHeci";
        const string IccProxy = "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy.IntelIcc";
        const ulong BclkItem = 5;   // the $EZSETUP table's sixth item, application 1 ([memory.easy_quickboost])

        // The managers are internal to 040; OverclockAdvancedControl builds them by name as here.
        internal static IccBase Create(string typeName)
        {
            return (IccBase)Activator.CreateInstance(typeof(IccBase).Assembly.GetType(typeName, true), true);
        }

        [Fact]
        public void TheChipsetSeriesComesFromTheIntelLpcBridge_AndAnAmdBoardHasNone()
        {
            SeriesChipsets series = SeriesChipsets.Unknow;
            try
            {
                new HardwareAid().WriteProcessor("Intel", 0x000906EA);   // Coffee Lake
                Motherboard.GetSeriesChipsets(ref series);
                Assert.Equal(SeriesChipsets.Intel_Z300Series, series);   // 0xA305: Z390

                new HardwareAid().WriteProcessor("AuthenticAMD", 0x00A20F10);
                Motherboard.GetSeriesChipsets(ref series);
                Assert.Equal(SeriesChipsets.Unknow, series);
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void TheCoffeeLakeManagerReadsTheBaseClockFromTheClockGenerator_AndAChangeGoesToTheFirmwareBclkItemForARestart()
        {
            try
            {
                new HardwareAid().WriteProcessor("Intel", 0x000906EA);
                IccBase icc = Create(Heci);
                Assert.True(icc.IsClockBufferSupported);
                Assert.False(icc.IsClockDisabled);

                icc.GetBaseClock(out float clock, out IccBaseClockRanges range);
                Assert.Equal(100.00f, clock);
                Assert.Equal(99.00f, range.FrequencyMin);
                Assert.Equal(170.00f, range.FrequencyMax);
                Assert.Equal(0.01f, range.StepSize);

                // 3 MHz is more than a live step: the firmware setup table's BCLK item takes it, for a restart.
                icc.SetBaseClock(103.00f, out bool reboot);
                Assert.True(reboot);
                EasySetupDeviceDescription item = new EasySetupDeviceDescription();
                new EasySetupComWrapper().GetCurrentValue(BclkItem, ref item);
                Assert.Equal(10301ul, item.CurrentValue);   // hundredths of MHz, plus the code's 1
                icc.GetBaseClock(out clock, out range);
                Assert.Equal(100.00f, clock);
            }
            finally
            {
                new EasySetupComWrapper().SetCurrentValue(BclkItem, 0);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void TheIccProxyManagerSetsTheBaseClock_AndAClockOutsideTheRangeLeavesItAsItWas()
        {
            IccBase icc = Create(IccProxy);
            try
            {
                Assert.True(icc.Support);
                icc.GetBaseClock(out float clock, out IccBaseClockRanges range);
                Assert.Equal(100.00f, clock);
                Assert.Equal(90.00f, range.FrequencyMin);
                Assert.Equal(150.00f, range.FrequencyMax);
                Assert.Equal(100.00f, range.FrequencyDefault);

                icc.SetBaseClock(103.5f, out bool reboot);
                Assert.False(reboot);
                icc.GetBaseClock(out clock, out range);
                Assert.Equal(103.5f, clock);

                icc.SetBaseClock(160f, out reboot);
                icc.GetBaseClock(out clock, out range);
                Assert.Equal(103.5f, clock);
            }
            finally
            {
                icc.SetBaseClock(100f, out bool reboot);
            }
        }
    }
}
