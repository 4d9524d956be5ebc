using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// The Easy tests read and write the stand-in board's firmware tables and, through the Easy classes'
    /// processor check, the recorded processor identity in the registry: they run alone.
    /// </summary>
    [CollectionDefinition("BIOS Easy tables", DisableParallelization = true)]
    public class BiosEasyTablesCollection
    {
    }

    /// <summary>
    /// 037's EasySetup functions over the stand-in board's firmware (stubs/board.ini: SMI function 101 on
    /// port 0xB2, its $EZSETUP table of fourteen items in [memory.easy] and [memory.easy_quickboost]). The board's state lasts as long as the
    /// process, so each test puts back what it changed.
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class EasySetupTests
    {
        private const ulong CpuRatioItem = 3;    // the fourth item: application 2, default 49, 8..83

        [Fact]
        public void TheSetupTableHeaderAndAnItemAreReadThroughTheSmi()
        {
            EasySetupComWrapper setup = new EasySetupComWrapper();

            Assert.True(setup.Supported);
            Assert.Equal("$EZSETUP", setup.Signature);
            Assert.Equal(0x20, setup.Revision);
            Assert.Equal(816, setup.Length);
            Assert.Equal(14u, setup.DeviceCount);

            EasySetupDeviceDescription item = new EasySetupDeviceDescription();
            setup.GetCurrentValue(CpuRatioItem, ref item);
            Assert.Equal(2, item.Attribute.cApplicationId);
            Assert.Equal(49ul, item.DefaultValue);
            Assert.Equal(0ul, item.CurrentValue);
            EasyValueRange range = Assert.Single(item.ValueRanges);
            Assert.Equal(8ul, range.BaseValue);
            Assert.Equal(83ul, range.MaximumValue);

            List<EasySetupDeviceDescription> all = new List<EasySetupDeviceDescription>();
            setup.GetCurrentValue(ref all);
            Assert.Equal(new byte[] { 0x16, 0x17, 0x18, 0x02, 0x09, 0x01, 3, 4, 5, 6, 7, 8, 0x1C, 0x1D }, all.ConvertAll(d => d.Attribute.cApplicationId).ToArray());
        }

        [Fact]
        public void AnItemWrittenIsMarkedModified_AndReadsBack()
        {
            EasySetupComWrapper setup = new EasySetupComWrapper();
            EasySetupDeviceDescription item = new EasySetupDeviceDescription();
            try
            {
                setup.SetCurrentValue(CpuRatioItem, 45);

                setup.GetCurrentValue(CpuRatioItem, ref item);
                Assert.Equal(45ul, item.CurrentValue);
                Assert.True(item.Attribute.bModified);
                Assert.Equal(2, item.Attribute.cApplicationId);

                // a list write walks the items in order and changes only those named
                setup.SetCurrentValue(new List<EasyCurrentValue> { new EasyCurrentValue { DeviceIndex = CpuRatioItem, CurrentValue = 40 } });
                setup.GetCurrentValue(CpuRatioItem, ref item);
                Assert.Equal(40ul, item.CurrentValue);
                setup.GetCurrentValue(CpuRatioItem + 1, ref item);
                Assert.Equal(0ul, item.CurrentValue);
            }
            finally
            {
                setup.SetCurrentValue(CpuRatioItem, 0);
            }

            Assert.Throws<System.IndexOutOfRangeException>(() => setup.SetCurrentValue(14, 1));
        }
    }
}
