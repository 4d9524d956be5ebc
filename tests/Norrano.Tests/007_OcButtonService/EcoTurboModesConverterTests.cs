using System;
using System.Reflection;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.WmiAcpi.Overclock.Buttons;
using Xunit;

namespace Norrano.Tests.OcButtonService
{
    public class EcoTurboModesConverterTests
    {
        // The service's own mapping of the board's buttons (internal to OcButtonService.exe).
        private static readonly Type Converter = typeof(global::OcButtonService.OcButtonService).Assembly.GetType("OcButtonService.Utilities.EcoTurboModesConverter");

        private static QuickBoostLevels ToLevel(EcoTurboModes mode)
        {
            return (QuickBoostLevels)Converter.GetMethod("To", new[] { typeof(EcoTurboModes) }).Invoke(null, new object[] { mode });
        }

        private static EcoTurboModes ToMode(QuickBoostLevels level)
        {
            return (EcoTurboModes)Converter.GetMethod("To", new[] { typeof(QuickBoostLevels) }).Invoke(null, new object[] { level });
        }

        [Fact]
        public void Buttons_MapToQuickBoostLevels_AndBack()
        {
            Assert.Equal(QuickBoostLevels.PerformanceMode, ToLevel(EcoTurboModes.Turbo));
            Assert.Equal(QuickBoostLevels.PowerSaving, ToLevel(EcoTurboModes.ECO));
            Assert.Equal(QuickBoostLevels.Default, ToLevel(EcoTurboModes.Normal));
            // A mode the board doesn't define applies nothing.
            Assert.Equal(QuickBoostLevels.Undefined, ToLevel((EcoTurboModes)7));

            Assert.Equal(EcoTurboModes.Turbo, ToMode(QuickBoostLevels.PerformanceMode));
            Assert.Equal(EcoTurboModes.ECO, ToMode(QuickBoostLevels.PowerSaving));
            // The second boost level has no button: it reads as Normal.
            Assert.Equal(EcoTurboModes.Normal, ToMode(QuickBoostLevels.TurboMode));
        }
    }
}
