using System.Collections.Generic;
using Norrano.IC.Engine.EnvironmentControl.Mainboard;
using Norrano.IC.Engine.Overclock;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Xunit;
using MemorySummary = Norrano.EnvironmentControl.Common.Mainboard.MemorySummary;
using HardwareMonitoredData = Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredData;

namespace Norrano.Tests.ICEngine
{
    /// <summary>
    /// 050's adapters as the EZTune panel (034) uses them, with no engine service running (the
    /// VeldeNo and environment-control server objects are not published yet): each reports
    /// unsupported, hands back emptied lists and defaults, and never throws.
    /// </summary>
    public class ICEngineAdapterTests
    {
        [Fact]
        public void OverclockAdvanced_WithoutEngine_IsUnsupportedAndEmptiesTheCallersList()
        {
            using (OverclockAdvancedTweak tweak = new OverclockAdvancedTweak())
            {
                IOverclockingAdvanced advanced = tweak;
                List<TuningConfigData> items = new List<TuningConfigData> { new TuningConfigData() };
                bool reboot = true;

                advanced.Get(ref items);
                advanced.Set(new List<SaveTunningConfigData> { new SaveTunningConfigData() }, out reboot);
                advanced.Refresh();

                Assert.False(advanced.IsSupported);
                Assert.Empty(items);
                Assert.False(reboot);
            }
        }

        [Fact]
        public void QuickBoost_WithoutEngine_ReportsNoLevelAndIgnoresSetLevel()
        {
            using (OverclockBoostTweak boost = new OverclockBoostTweak())
            {
                boost.SetLevel(QuickBoostLevels.Default);

                // The module answers Unknow when it can't reach the engine.
                Assert.False(boost.IsSupported);
                Assert.Equal(QuickBoostLevels.Unknow, boost.CurrentLevel);
            }
        }

        [Fact]
        public void SystemInfo_WithoutEngineOrWmi_GivesEmptyReadingsAndTheDefaultMemorySummary()
        {
            using (SystemInfoManagement systemInfo = new SystemInfoManagement())
            {
                MemorySummary memory;
                List<HardwareMonitoredData> temperatures = new List<HardwareMonitoredData> { new HardwareMonitoredData() };

                systemInfo.GetMemoryInfo(out memory);
                systemInfo.GetHardwareMonitor(ref temperatures);

                // The summary comes from WMI (Win32_PhysicalMemory), which Mono lacks: the type
                // falls back to DDR4 and the capacity to 0.
                Assert.True(systemInfo.IsSupported);
                Assert.Equal("DDR4", memory.MemoryType);
                Assert.Equal(0UL, memory.Capacity);
                Assert.Empty(temperatures);
            }
        }
    }
}
