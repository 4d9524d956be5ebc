using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.Engine.ServiceProcess;
using Norrano.Engine.VeldeNo.Overclock;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Xunit;

namespace Norrano.Tests.Engine
{
    /// <summary>
    /// Runs VeldeNoEngineService.exe under mono-service (its start command) for the tests that
    /// reach it through the engine's client modules.
    /// </summary>
    public sealed class VeldeNoEngineServiceFixture : IDisposable
    {
        private readonly Process m_service;
        private readonly string m_lockFile;

        public VeldeNoEngineServiceFixture()
        {
            // The service reads the processor identity from the registry record (WMI is missing
            // here) once, when it starts: record the stand-in board's Coffee Lake ([cpuid.0x1]) first.
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Norrano\ThermalConsole\HardwareAid").Flush();
            m_lockFile = Path.Combine(Path.GetTempPath(), "VeldeNoEngineService." + Guid.NewGuid().ToString("N") + ".lock");
            ProcessStartInfo start = new ProcessStartInfo("mono-service", string.Format("-l:{0} --no-daemon VeldeNoEngineService.exe", m_lockFile))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            m_service = Process.Start(start);

            // The service publishes its objects in OnStart: wait until the engine answers.
            EngineServiceProcessModule module = new EngineServiceProcessModule();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    Version version;
                    module.GetVersion(out version);
                    return;
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // mono-service ends the service (OnStop) on SIGTERM.
            Process.Start("kill", m_service.Id.ToString()).WaitForExit();
            if (!m_service.WaitForExit(10000)) m_service.Kill();
            m_service.Dispose();
            File.Delete(m_lockFile);
            new HardwareAid().WriteProcessor(string.Empty, 0);
        }
    }

    public class VeldeNoEngineServiceTests : IClassFixture<VeldeNoEngineServiceFixture>
    {
        [Fact]
        public void EngineServiceProcess_GivesTheEngineVersionOverIpc()
        {
            EngineServiceProcessModule module = new EngineServiceProcessModule();
            Version version;
            module.GetVersion(out version);

            Assert.True(module.IsEngineSupported);
            Assert.Equal(new Version(8, 0), version);
        }
    
        [Fact]
        public void MemoryTiming_ReadsTheBoardsTimingsOverIpc()
        {
            MemoryTimingControlModule module = new MemoryTimingControlModule();
            Assert.True(module.IsSupported);

            List<MemoryTimingConfigData> list = new List<MemoryTimingConfigData>();
            module.GetConfig(ref list);
            Assert.Equal(15, list.Single(d => d.Register == MemoryTimingParameters.tCL).CurrentValue);
        }
    
        [Fact]
        public void OverclockAdvanced_ReadsAndSetsACoreRatioOverIpc()
        {
            OverclockAdvancedControlModule module = new OverclockAdvancedControlModule();
            List<TuningConfigData> cores = new List<TuningConfigData>();
            module.GetData(OverClockControlTypes.Cores, ref cores);
            Assert.Equal(49u, cores[0].CurrentValue);   // the board's turbo limit, one byte a core

            List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();
            new TuningConfigDataConverter().ToSaveTunningConfigData(ref cores, ref save);   // the whole list, as CpuMsrCmd -i
            save[0].CurrentValue = 45;
            bool reboot;
            module.SetData(OverClockControlTypes.Cores, ref save, out reboot);

            module.GetData(OverClockControlTypes.Cores, ref cores);
            Assert.Equal(45u, cores[0].CurrentValue);
        }
    
        [Fact]
        public void QuickBoost_SetsALevelOverIpc()
        {
            QuickBoostControlModule module = new QuickBoostControlModule();
            Assert.True(module.RealTimeOverclock);   // Coffee Lake's preset

            module.SetLevel(QuickBoostLevels.Three);
            Assert.Equal(QuickBoostLevels.Three, module.CurrentLevel);
        }
    }
}
