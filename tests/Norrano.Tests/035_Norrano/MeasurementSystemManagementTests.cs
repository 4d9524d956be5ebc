using System.Globalization;
using System.Threading;
using Norrano.Globalization;
using Norrano.Globalization.Flow;
using Norrano.Globalization.Temperature;
using Xunit;

namespace Norrano.Tests.Norrano
{
    public class MeasurementSystemManagementTests
    {
        [Fact]
        public void TheChosenUnitsAreStoredAndReadBackFromTheRegistry()
        {
            using (MeasurementSystemManagement management = new MeasurementSystemManagement())
            {
                Assert.Equal(@"SOFTWARE\Norrano\Common\Globalization\MeasurementSystem", management.Subkey);

                Assert.True(management.WriteTemperatureUnitSelection(TemperatureUnits.FahrenheitUnit));
                Assert.True(management.WriteFlowUnitSelection(FlowUnits.GPM));
                Assert.False(management.IsCelsiusTemperatureUnit());
                Assert.False(management.IsFlowRateUnit4LiterPerMinute());

                Assert.True(management.WriteTemperatureUnitSelection(TemperatureUnits.CelsiusUnit));
                Assert.True(management.WriteFlowUnitSelection(FlowUnits.LPM));
                TemperatureUnits unit;
                management.ReadTemperatureUnitSelection(out unit);
                Assert.Equal(TemperatureUnits.CelsiusUnit, unit);
                Assert.True(management.IsFlowRateUnit4LiterPerMinute());
            }
        }

        [Fact]
        public void ChineseSingaporeUsesSimplifiedChinese()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(0x1004);
                Assert.Equal("chs", CultureInfoLanguage.GetTwoLetterISOLanguageName());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
