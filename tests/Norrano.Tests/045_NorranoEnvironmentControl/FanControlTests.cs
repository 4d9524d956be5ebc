using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's fan control over the stand-in board (stubs/board.ini): the firmware's group number
    /// 0x40050607 (Z390 series, 5 fans, 6 temperatures) picks the IT86xx regulator with the
    /// 390-series placements on the IT8688E at 0x0A40.
    /// </summary>
    [Collection("Stand-in board")]
    public class FanControlTests
    {
        private static SmartFanControlConfig Read(int fan)
        {
            SmartFanControlConfig config = new SmartFanControlConfig();
            SmartGuardianFanControl.Instance.Get(fan, ref config);
            return config;
        }

        [Fact]
        public void Instance_IdentifiesTheBoardAndReadsItsFansAndTemperatures()
        {
            SmartGuardianFanControl control = SmartGuardianFanControl.Instance;
            var temperatures = new List<float>();
            var fanSpeeds = new List<float>();

            Assert.True(control.IsSupported);
            Assert.Equal(0x40050607UL, control.GroupNumber);
            Assert.Equal(new[] { "CPU", "System 1", "System 2", "System 3 Pump", "CPU OPT" },
                Enumerable.Range(0, control.FanControlCount).Select(i => { control.GetFanControlTitle(i, out string title); return title; }));
            Assert.Equal(6, control.TemperatureInputCount);

            control.GetHardwareMonitorDatas(ref temperatures, ref fanSpeeds);

            Assert.Equal(new[] { 40f, 35f, 127f, 45f, 30f, 127f }, temperatures);   // 0x80: no sensor
            Assert.Equal(new[] { 1000f, 625f, 0f, 0f, 0f }, fanSpeeds);
        }

        public class SixteenBitGroupSteps : MarshalByRefObject
        {
            public int[] Build()
            {
                SmartGuardianFanControl control = new SmartGuardianFanControl();
                return new[] { control.IsSupported ? 1 : 0, control.FanControlCount, control.TemperatureInputCount };
            }
        }

        /// <summary>
        /// The stand-in board with a 16-bit group number (0x0607, no board table): the health-number path
        /// builds the generic regulator, whose counts come from the firmware's $HEALTH$ readings.
        /// </summary>
        [Fact]
        public void Constructor_OnABoardWithA16BitGroupNumber_BuildsTheHealthNumberRegulator()
        {
            string board = Path.Combine(Path.GetTempPath(), "board16_" + Guid.NewGuid().ToString("N") + ".ini");
            string stubs = Path.Combine(Path.GetDirectoryName(typeof(FanControlTests).Assembly.Location), "..", "stubs");
            File.WriteAllText(board, File.ReadAllText(Path.Combine(stubs, "board.ini")).Replace("group = 0x40050607", "group = 0x00000607"));
            int[] built = null;
            try
            {
                using (BoardDomain domain = new BoardDomain(board))
                {
                    SixteenBitGroupSteps steps = domain.Create<SixteenBitGroupSteps>();
                    domain.OnBoard(() => built = steps.Build());
                }
            }
            finally
            {
                File.Delete(board);
            }

            Assert.Equal(1, built[0]);
            Assert.True(built[1] > 0);
            Assert.True(built[2] > 0);
        }

        [Fact]
        public void Set_WritesTheCurveToTheChipAndGetReadsItBack()
        {
            SmartFanControlConfig original = Read(2);
            SmartFanControlConfig curve = new SmartFanControlConfig();
            curve.FanConfig.TemperatureLimitValueOfFanOff = 25;
            curve.FanConfig.TemperatureLimitValueOfFanStart = 35;
            curve.FanConfig.TemperatureLimitValueOfFanFullSpeed = 80;
            curve.FanConfig.StartPWM = 0x50;
            curve.FanConfig.Slope = 4.5f;
            curve.FanConfig.DeltaTemperature = 3;

            try
            {
                SmartGuardianFanControl.Instance.Set(2, curve);
                SmartGuardianFanConfig read = Read(2).FanConfig;

                Assert.Equal(3f, original.FanConfig.Slope);      // the board's slope register 0x18
                Assert.Equal(new[] { 25, 35, 80, 0x50, 3 },
                    new int[] { read.TemperatureLimitValueOfFanOff, read.TemperatureLimitValueOfFanStart,
                        read.TemperatureLimitValueOfFanFullSpeed, read.StartPWM, read.DeltaTemperature });
                Assert.Equal(4.5f, read.Slope);
            }
            finally
            {
                SmartGuardianFanControl.Instance.Set(2, original);   // the board state is shared by every test
            }
        }

        [Fact]
        public void SetCalibrationPwm_HoldsTheFanAtAFixedDuty()
        {
            SmartFanControlConfig original = Read(3);

            try
            {
                SmartGuardianFanControl.Instance.SetCalibrationPwm(3, 60);
                SmartFanControlConfig read = Read(3);

                Assert.Equal(153, (int)read.FanConfig.StartPWM);     // 60 % of 255
                Assert.Equal(0f, read.FanConfig.Slope);              // flat from the start limit on
                Assert.Equal(new[] { 30, 40, 50 }, read.ExtraVectorConfigs.Select(v => v.StartLimit));
            }
            finally
            {
                SmartGuardianFanControl.Instance.Set(3, original);
            }
        }
    }
}
