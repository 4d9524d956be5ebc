using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Norrano.Engine.GraphicsCard;
using Norrano.Engine.GraphicsCard.Amd;
using Norrano.Engine.GraphicsCard.Nvidia;
using Norrano.GraphicsCard.Common;
using Xunit;

namespace Norrano.Tests.GraphicsCard
{
    /// <summary>
    /// Runs GraphicsCardEngine.exe over the GPU stand-ins and the board data (one NVIDIA, one AMD
    /// card) for the tests that reach it through 012's client modules.
    /// </summary>
    public sealed class GraphicsCardEngineFixture : IDisposable
    {
        private readonly Process m_engine;

        public GraphicsCardEngineFixture()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo start = new ProcessStartInfo("mono", "GraphicsCardEngine.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            m_engine = Process.Start(start);
            // The engine writes its line once every object is published.
            m_engine.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            if (!m_engine.HasExited) m_engine.Kill();
            m_engine.WaitForExit();
            m_engine.Dispose();
        }
    }

    public class GraphicsCardEngineTests : IClassFixture<GraphicsCardEngineFixture>
    {
        [Fact]
        public void Management_ListsEachCardOnce()
        {
            using (GraphicsCardControlModule management = new GraphicsCardControlModule())
            {
                List<NvidiaGeforceGraphicsModule> nvidia = new List<NvidiaGeforceGraphicsModule>();
                List<AmdRadeonGraphicsModule> amd = new List<AmdRadeonGraphicsModule>();
                management.GetObjects(ref nvidia);
                management.GetObjects(ref amd);

                Assert.True(management.Supported);
                Assert.Equal("NVIDIA GeForce RTX 3070", Assert.Single(nvidia).ProductName);
                // ADL lists the AMD card once per display path; the finder keeps one per bus/device.
                Assert.Equal("Radeon RX 580 Series", Assert.Single(amd).ProductName);
                Assert.Equal(GraphicsHardwareVendor.ATI, amd[0].Vendor);
                nvidia[0].Dispose();
                amd[0].Dispose();
            }
        }

        [Fact]
        public void Overclock_ReadsClockRangesFanSpeedAndTemperature()
        {
            NvidiaGeforceGraphicsModule nvidia = new NvidiaGeforceGraphicsModule(0);
            AmdRadeonGraphicsModule amd = new AmdRadeonGraphicsModule(0);
            try
            {
                GraphicsAdapterClockInfo nvidiaClocks = new GraphicsAdapterClockInfo();
                float nvidiaFan = 0;
                nvidia.GetClockInfo(ref nvidiaClocks);
                nvidia.GetFanSpeed(ref nvidiaFan);

                // NVIDIA clocks are offsets, kHz scaled by the library's precision to MHz.
                Assert.Equal(-500f, nvidiaClocks.EngineClock.Minimum);
                Assert.Equal(1000f, nvidiaClocks.EngineClock.Maximum);
                Assert.Equal(1200f, nvidiaFan); // tachometer at 40 % of 3000 rpm

                GraphicsAdapterClockInfo amdClocks = new GraphicsAdapterClockInfo();
                float amdFan = 0, amdTemperature = 0;
                FanSpeedType amdFanType = FanSpeedType.RPM;
                amd.GetClockInfo(ref amdClocks);
                amd.GetFanSpeed(ref amdFan, ref amdFanType);
                amd.GetTemperature(ref amdTemperature);

                Assert.Equal(7, amd.OverdriveVersion);
                Assert.Equal(300f, amdClocks.EngineClock.Minimum);
                Assert.Equal(2000f, amdClocks.EngineClock.Maximum);
                Assert.Equal(35f, amdFan);
                Assert.Equal(FanSpeedType.Percent, amdFanType);
                Assert.Equal(52f, amdTemperature);
            }
            finally
            {
                nvidia.Dispose();
                amd.Dispose();
            }
        }

        [Fact]
        public void Overclock_SetsClocksAndReadsThemBack()
        {
            NvidiaGeforceGraphicsModule nvidia = new NvidiaGeforceGraphicsModule(0);
            AmdRadeonGraphicsModule amd = new AmdRadeonGraphicsModule(0);
            try
            {
                nvidia.SetClock(100, 200);
                GraphicsAdapterClockInfo nvidiaClocks = new GraphicsAdapterClockInfo();
                GraphicsPowerManagementActivityEx nvidiaActivity = new GraphicsPowerManagementActivityEx();
                nvidia.GetClockInfo(ref nvidiaClocks);
                nvidia.GetCurrentActivity(ref nvidiaActivity);

                Assert.Equal(100f, nvidiaClocks.EngineClock.Current);
                Assert.Equal(200f, nvidiaClocks.MemoryClock.Current);
                Assert.Equal(1600, nvidiaActivity.EngineClock); // base 1500 MHz + offset

                // OverdriveN: the highest enabled engine and memory levels take the new clocks.
                amd.SetClock(1400, 2100);
                GraphicsAdapterClockInfo amdClocks = new GraphicsAdapterClockInfo();
                amd.GetClockInfo(ref amdClocks);

                Assert.Equal(1400f, amdClocks.EngineClock.Current);
                Assert.Equal(2100f, amdClocks.MemoryClock.Current);
            }
            finally
            {
                nvidia.Dispose();
                amd.Dispose();
            }
        }
    }
}
