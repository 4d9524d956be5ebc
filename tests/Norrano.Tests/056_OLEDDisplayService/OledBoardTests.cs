using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen;
using Norrano.Win32.YCC;
using Xunit;
using Service = OLEDDisplayService.OLEDDisplayService;

namespace Norrano.Tests.OLEDService
{
    /// <summary>
    /// The OLED display service on the OLED stand-in board (stubs/board-oled.ini: group GroupH02, the display's
    /// EC at 0x4E/0x4F with its V1.0 block at 0xFC130C90), in a domain of its own (BoardDomain) on that board.
    /// </summary>
    public class OledBoardTests
    {
        public class ServiceSteps : MarshalByRefObject
        {
            const BindingFlags Instance = BindingFlags.Instance | BindingFlags.NonPublic;
            readonly Service service = new Service();

            Timer RefreshTimer { get { return (Timer)typeof(Service).GetField("m_reFreshTimer", Instance).GetValue(service); } }

            /// <summary>Starts the service; whether its refresh timer runs.</summary>
            public bool Start()
            {
                typeof(Service).GetMethod("OnStart", Instance).Invoke(service, new object[] { new string[0] });
                return RefreshTimer != null && RefreshTimer.Enabled;
            }

            /// <summary>One tick of the refresh timer; whether the timer runs again after it (then stops it).</summary>
            public bool Tick()
            {
                Timer timer = RefreshTimer;
                typeof(Service).GetMethod("ReFreshTimer_Elapsed", Instance).Invoke(service, new object[] { timer, null });
                bool running = timer.Enabled;
                timer.Stop();
                return running;
            }

            public byte[] ReadMemory(uint address, int length)
            {
                byte[] bytes = new byte[length];
                IntPtr mapped = NativeYccMethodWrapper.MapMem(address, (uint)length);
                Marshal.Copy(mapped, bytes, 0, length);
                NativeYccMethodWrapper.UnMapMem(mapped, (uint)length);
                return bytes;
            }
        }

        /// <summary>The board's V1.0 display driven directly (047's ITH2RamOLedIT57xxV0100, H2RAM register 0x3000).</summary>
        public class DisplaySteps : ServiceSteps
        {
            ITH2RamOLedIT57xxV0100 Display { get { return new ITH2RamOLedIT57xxV0100(ChipModels.IT8795E, 0x0A20, 0x3000, 1); } }

            public bool Enable(bool enable) { return Display.Enable(enable); }

            public bool WriteRatioThenBaseClock(float ratio, float baseClock)
            {
                return Display.Write(new List<ITH2RamOLedSensorData> {
                    new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPURatio, ratio),
                    new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPUBaseClock, baseClock) });
            }
        }

        [Fact]
        public void TheDisplay_DisabledWhileOff_StaysOff_AndAZeroBaseClockAfterARatioIsWrittenAsZero()
        {
            byte[] block = null;
            using (BoardDomain board = new BoardDomain("board-oled.ini"))
            {
                DisplaySteps steps = board.Create<DisplaySteps>();
                board.OnBoard(() =>
                {
                    Assert.True(steps.Enable(false));       // the enable byte is 0 on the fresh board
                    Assert.True(steps.WriteRatioThenBaseClock(45, 0));
                    block = steps.ReadMemory(0xFC130C90, 8);
                });
            }

            // +0 base clock 0 (not the ratio written before it), +2 ratio 45, +6 display still off
            Assert.Equal(new byte[] { 0, 0, 45, 0, 0, 0, 0, 0 }, block);
        }

        [Fact]
        public void OnTheOledBoard_TheServiceKeepsRunning_AndATickWritesTheBaseClockAndRatioIntoTheDisplaysBlock()
        {
            byte[] block = null;
            using (BoardDomain board = new BoardDomain("board-oled.ini"))
            {
                ServiceSteps steps = board.Create<ServiceSteps>();
                board.OnBoard(() =>
                {
                    Assert.True(steps.Start());      // the display is supported: enabled, and the timer runs
                    Assert.True(steps.Tick());       // the tick wrote the display and restarted the timer
                    block = steps.ReadMemory(0xFC130C90, 8);
                });
            }

            // +0 base clock 10000 (100000 kHz from the mailbox, in 1/100 MHz), +2 ratio 45 (MSR 0x198),
            // +4 DDR ratio not written, +6 display enabled by the start
            Assert.Equal(new byte[] { 0x10, 0x27, 45, 0, 0, 0, 0x01, 0 }, block);
        }
    }
}
