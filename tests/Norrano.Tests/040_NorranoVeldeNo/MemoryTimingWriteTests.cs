using System.Collections.Generic;
using System.Linq;

using Norrano.Diagnostics;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory;
using Xunit;
using static Norrano.Tests.VeldeNo.MemoryTimingControlTests;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's DRAM timing writes on the stand-in board (stubs/board.ini): a value the table offers
    /// but its register field cannot hold stays inside that field, and a per-channel entry is
    /// written to its own channel.
    /// </summary>
    [Collection("Stand-in board")]
    public class MemoryTimingWriteTests
    {
        [Fact]
        public void ATRFCAboveTheNineBitField_LeavesTheRefreshFieldsBesideItAsTheyWere()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // Coffee Lake, as [cpuid.0x1]
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>();
            control.GetConfig(ref restore);
            uint before = ReadPhysical(0xFED1423C);                      // RFTP: tREFI, tRFC, tREFIx9
            try
            {
                // The table offers tRFC up to 1023; the field holds 9 bits.
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRFC, CurrentValue = 600, IsEditable = true },
                };
                control.SetConfig(ref set);

                uint after = ReadPhysical(0xFED1423C);
                Assert.Equal(before & 0xFE00FFFFu, after & 0xFE00FFFFu);    // tREFI and tREFIx9 kept
            }
            finally
            {
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnSkylake_ATRASEditedForChannelA_IsNotUndoneByChannelBsUnchangedEntry()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000506E3);   // Skylake
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
            control.GetConfig(ref read);
            int tRasA = read.First(d => d.Register == MemoryTimingParameters.tRAS && d.Channel == MemoryChannel.ChannelA).CurrentValue;
            int tRasB = read.First(d => d.Register == MemoryTimingParameters.tRAS && d.Channel == MemoryChannel.ChannelB).CurrentValue;
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRAS, Channel = MemoryChannel.ChannelA, CurrentValue = tRasA + 2, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRAS, Channel = MemoryChannel.ChannelB, CurrentValue = tRasB, IsEditable = true },
                };
                control.SetConfig(ref set);

                read.Clear();
                control.GetConfig(ref read);
                Assert.Equal(tRasA + 2, read.First(d => d.Register == MemoryTimingParameters.tRAS && d.Channel == MemoryChannel.ChannelA).CurrentValue);
                Assert.Equal(tRasB, read.First(d => d.Register == MemoryTimingParameters.tRAS && d.Channel == MemoryChannel.ChannelB).CurrentValue);
            }
            finally
            {
                List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRAS, Channel = MemoryChannel.ChannelA, CurrentValue = tRasA, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRAS, Channel = MemoryChannel.ChannelB, CurrentValue = tRasB, IsEditable = true },
                };
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnHaswellE_AWREdit_IsWrittenToTheTimingWordItIsReadFrom_NotTheRefreshWord()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000306F2);   // Haswell-E
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
            control.GetConfig(ref read);
            int wr = read.First(d => d.Register == MemoryTimingParameters.WR && d.Channel == MemoryChannel.ChannelA).CurrentValue;
            int rfc = read.First(d => d.Register == MemoryTimingParameters.RFC && d.Channel == MemoryChannel.ChannelA).CurrentValue;
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.WR, CurrentValue = 10, IsEditable = true },
                };
                control.SetConfig(ref set);

                read.Clear();
                control.GetConfig(ref read);
                Assert.Equal(10, read.First(d => d.Register == MemoryTimingParameters.WR && d.Channel == MemoryChannel.ChannelA).CurrentValue);
                Assert.Equal(rfc, read.First(d => d.Register == MemoryTimingParameters.RFC && d.Channel == MemoryChannel.ChannelA).CurrentValue);
            }
            finally
            {
                List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.WR, CurrentValue = wr, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.RFC, CurrentValue = rfc, IsEditable = true },
                };
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnHaswellE_TheTWRFieldIsReadFromTheHardware_SoSavingTheTableBackKeepsIt()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000306F2);   // Haswell-E
            MemoryTimingControl control = new MemoryTimingControl();
            uint rank = ReadPhysical(0xEFFA0204);                        // channel A's TC_RANK_A word
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.WR_WR_Delay, CurrentValue = 16, IsEditable = true },
                };
                control.SetConfig(ref set);

                List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
                control.GetConfig(ref read);
                Assert.Equal(16, read.First(d => d.Register == MemoryTimingParameters.WR_WR_Delay && d.Channel == MemoryChannel.ChannelA).CurrentValue);
                control.SetConfig(ref read);
                Assert.Equal(16u, (ReadPhysical(0xEFFA0204) >> 24) & 0x1F);
            }
            finally
            {
                List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.WR_WR_Delay, CurrentValue = (int)((rank >> 24) & 0x1F), IsEditable = true },
                };
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnSandyBridgeE_TheTWRIsReadFromTheHardware_NotShownAsTen()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000206D7);   // Sandy Bridge-E
            MemoryTimingControl control = new MemoryTimingControl();
            uint rank = ReadPhysical(0xDFF81204);                        // the first controller's RANK_A word
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.MemoryTimingParameters_tWR, Channel = MemoryChannel.ChannelMutual, CurrentValue = 16 },
                };
                control.SetConfig(ref set);

                List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
                control.GetConfig(ref read);
                Assert.All(read.Where(d => d.Register == MemoryTimingParameters.MemoryTimingParameters_tWR), d => Assert.Equal(16, d.CurrentValue));
            }
            finally
            {
                List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.MemoryTimingParameters_tWR, Channel = MemoryChannel.ChannelMutual, CurrentValue = (int)((rank >> 24) & 0x1F) },
                };
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnSandyBridge_AnEditToTheFirstChannelsEntry_IsNotUndoneByTheSecondChannelsUnchangedEntry()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000206A7);   // Sandy Bridge
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
            control.GetConfig(ref read);
            List<MemoryTimingConfigData> cl = read.Where(d => d.Register == MemoryTimingParameters.CASLatency).ToList();
            int cl0 = cl[0].CurrentValue, cl1 = cl[1].CurrentValue;
            try
            {
                cl[0].CurrentValue = cl0 + 1;                            // the user's edit, applied with the whole table
                control.SetConfig(ref read);

                read.Clear();
                control.GetConfig(ref read);
                cl = read.Where(d => d.Register == MemoryTimingParameters.CASLatency).ToList();
                Assert.Equal(cl0 + 1, cl[0].CurrentValue);
                Assert.Equal(cl1, cl[1].CurrentValue);
            }
            finally
            {
                cl[0].CurrentValue = cl0;
                cl[1].CurrentValue = cl1;
                control.SetConfig(ref cl);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnSandyBridgeE_AnEditToTheFirstControllersEntry_IsNotUndoneByTheSecondControllersUnchangedEntry()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000206D7);   // Sandy Bridge-E
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
            control.GetConfig(ref read);
            List<MemoryTimingConfigData> cl = read.Where(d => d.Register == MemoryTimingParameters.MemoryTimingParameters_tCL).ToList();
            int cl0 = cl[0].CurrentValue, cl1 = cl[1].CurrentValue;
            try
            {
                cl[0].CurrentValue = cl0 + 1;
                control.SetConfig(ref read);

                read.Clear();
                control.GetConfig(ref read);
                cl = read.Where(d => d.Register == MemoryTimingParameters.MemoryTimingParameters_tCL).ToList();
                Assert.Equal(cl0 + 1, cl[0].CurrentValue);
                Assert.Equal(cl1, cl[1].CurrentValue);
            }
            finally
            {
                cl[0].CurrentValue = cl0;
                cl[1].CurrentValue = cl1;
                control.SetConfig(ref cl);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void OnHaswellE_ATRCDEditedForChannelA_IsNotUndoneByChannelBsUnchangedEntry()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000306F2);   // Haswell-E
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> read = new List<MemoryTimingConfigData>();
            control.GetConfig(ref read);
            int rcdA = read.First(d => d.Register == MemoryTimingParameters.RAS_CAS_Delay_Time && d.Channel == MemoryChannel.ChannelA).CurrentValue;
            int rcdB = read.First(d => d.Register == MemoryTimingParameters.RAS_CAS_Delay_Time && d.Channel == MemoryChannel.ChannelB).CurrentValue;
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.RAS_CAS_Delay_Time, Channel = MemoryChannel.ChannelA, CurrentValue = rcdA + 1, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.RAS_CAS_Delay_Time, Channel = MemoryChannel.ChannelB, CurrentValue = rcdB, IsEditable = true },
                };
                control.SetConfig(ref set);

                read.Clear();
                control.GetConfig(ref read);
                Assert.Equal(rcdA + 1, read.First(d => d.Register == MemoryTimingParameters.RAS_CAS_Delay_Time && d.Channel == MemoryChannel.ChannelA).CurrentValue);
                Assert.Equal(rcdB, read.First(d => d.Register == MemoryTimingParameters.RAS_CAS_Delay_Time && d.Channel == MemoryChannel.ChannelB).CurrentValue);
            }
            finally
            {
                List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.RAS_CAS_Delay_Time, Channel = MemoryChannel.ChannelA, CurrentValue = rcdA, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.RAS_CAS_Delay_Time, Channel = MemoryChannel.ChannelB, CurrentValue = rcdB, IsEditable = true },
                };
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }
    }
}
