using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Norrano.GraphicsCard;
using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Synchronization;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.GraphicsCard
{
    public class GraphicsCardTests
    {
        [Fact]
        public void AmdSetClock_BeyondTheCardsRange_ThrowsAndKeepsTheClocks()
        {
            using (GraphicsCardControl control = new GraphicsCardControl())
            {
                List<AmdRadeonGpu> gpus = new List<AmdRadeonGpu>();
                control.GetObjects(ref gpus);
                AmdRadeonGpu gpu = Assert.Single(gpus);
                GraphicsAdapterClockInfo before = new GraphicsAdapterClockInfo();
                gpu.GetClockInfo(ref before);

                // OverdriveN refuses the level (ADL's invalid parameter), which SetClock reports.
                Assert.Throws<ArgumentException>(() => gpu.SetClock(before.EngineClock.Maximum + 100, before.MemoryClock.Current));
                // A clock too large for ADL's units fails in the library (ADL_ERR), which SetClock reports too.
                Assert.Throws<InvalidOperationException>(() => gpu.SetClock(30000000f, before.MemoryClock.Current));

                GraphicsAdapterClockInfo after = new GraphicsAdapterClockInfo();
                gpu.GetClockInfo(ref after);
                Assert.Equal(before.EngineClock.Current, after.EngineClock.Current);
            }
        }

        [Fact]
        public void GvVGAConfigSync_WritesOffsetsWithinInt16AndReadsThemBack()
        {
            string topPath, vgaPath;
            RegistryNorranoKeyPath.Get("VGA", true, out topPath, out vgaPath);
            Registry.LocalMachine.CreateSubKey(vgaPath).Dispose();
            const uint deviceVendorId = 0x248410DE, subSystemId = 0x404F1458;

            using (GvVGAConfigSync sync = new GvVGAConfigSync())
            {
                Assert.True(sync.Write(deviceVendorId, subSystemId, 7, 100, 200, 10, 5, 2, false));
                Assert.False(sync.Write(deviceVendorId, subSystemId, 7, 40000, 200, 10, 5, 2, false)); // beyond Int16

                int engine, memory, voltage, power, temperature;
                bool fanAuto;
                Assert.True(sync.Read(deviceVendorId, subSystemId, 7, out engine, out memory, out voltage, out power, out temperature, out fanAuto));
                Assert.Equal(new[] { 100, 200, 10, 5, 2 }, new[] { engine, memory, voltage, power, temperature });
                Assert.False(fanAuto);
            }
        }

        [Fact]
        public void GvVGAConfigSync_CardTheStoreRefuses_ReadAndWriteFail()
        {
            string topPath, vgaPath;
            RegistryNorranoKeyPath.Get("VGA", true, out topPath, out vgaPath);
            Registry.LocalMachine.CreateSubKey(vgaPath).Dispose();
            const uint deviceVendorId = 0x24840000, subSystemId = 0x404F1458;   // no vendor ID: the store answers an error

            using (GvVGAConfigSync sync = new GvVGAConfigSync())
            {
                int engine, memory, voltage, power, temperature;
                bool fanAuto;
                Assert.False(sync.Read(deviceVendorId, subSystemId, 7, out engine, out memory, out voltage, out power, out temperature, out fanAuto));
                Assert.False(sync.Write(deviceVendorId, subSystemId, 7, 100, 200, 10, 5, 2, false));
            }
        }
    }
}
