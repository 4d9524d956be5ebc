using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLowPinCount
{
    /// <summary>
    /// The ITE Super I/O layer over the stand-in board (stubs/board.ini: an IT8688E at 0x2E/0x2F whose
    /// environment controller sits at 0x0A40), through the finder as 045/049 call it.
    /// </summary>
    public class IT8XXXFinderTests
    {
        private static IT8XXXBase FindMainController()
        {
            IT8XXXBase controller;

            Assert.True(IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.First).Find(true, out controller));
            return controller;
        }

        [Fact]
        public void Find_MainController_IsTheBoardsIT8688E()
        {
            IT8XXXBase controller = FindMainController();

            Assert.IsType<IT8688>(controller);
            Assert.Equal(ChipModels.IT8688E, controller.ChipModel);
            Assert.Equal(0x0A40, controller.ECAddressMap.BaseAddress);
            Assert.Equal(5, controller.FanControlRegisterCount);    // set only once the vendor byte reads 0x90
        }

        [Fact]
        public void Update_ReadsFanSpeedsTemperaturesAndVoltagesFromTheRegisters()
        {
            IT8XXXBase controller = FindMainController();
            var fanSpeeds = new List<float>();
            var voltages = new List<float>();
            var temperatures = new List<float>();

            Assert.True(controller.Update());
            controller.GetHardwareMonitorDatas(ref fanSpeeds, ref voltages, ref temperatures);

            Assert.Equal(new[] { 1000f, 625f, 0f, 0f, 0f }, fanSpeeds);        // 1350000 / (2 x count); 0xFFFF: stopped
            Assert.Equal(new[] { 40f, 35f, 127f, 45f, 30f, 127f }, temperatures);  // 0x80 (no sensor) reads 127
            Assert.Equal(1.2f, voltages[0], 3);                                    // 100 x 12 mV
        }

        [Fact]
        public void SetFanSmartGuardianConfig_ThenGet_GivesTheNewCurve()
        {
            IT8XXXBase controller = FindMainController();
            var original = new SmartGuardianFanConfig();
            var written = new SmartGuardianFanConfig
            {
                TemperatureLimitValueOfFanOff = 25,
                TemperatureLimitValueOfFanStart = 35,
                TemperatureLimitValueOfFanFullSpeed = 80,
                StartPWM = 0x50,
                Slope = 4.5f,
                DeltaTemperature = 3,
                TargetZoneBoundary = 0,
            };
            var read = new SmartGuardianFanConfig();

            controller.GetFanSmartGuardianConfig(1, ref original);
            try
            {
                Assert.True(controller.SetFanSmartGuardianConfig(1, written));
                controller.GetFanSmartGuardianConfig(1, ref read);

                Assert.Equal(3f, original.Slope);        // the board's slope register 0x18: 3 + 0/8
                Assert.Equal(written.TemperatureLimitValueOfFanStart, read.TemperatureLimitValueOfFanStart);
                Assert.Equal(written.TemperatureLimitValueOfFanFullSpeed, read.TemperatureLimitValueOfFanFullSpeed);
                Assert.Equal(written.StartPWM, read.StartPWM);
                Assert.Equal(written.Slope, read.Slope);
            }
            finally
            {
                controller.SetFanSmartGuardianConfig(1, original);   // the board state is shared by every test
            }
        }
    }
}
