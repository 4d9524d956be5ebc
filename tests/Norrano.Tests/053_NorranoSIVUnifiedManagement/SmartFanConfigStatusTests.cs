using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.SIVUnifiedManagement
{
    /// <summary>
    /// The per-fan records the fan speed managers keep of what they last wrote to the controller
    /// (the curve section a software-operated fan is on, and the curve's fan start temperatures).
    /// </summary>
    public class SmartFanConfigStatusTests
    {
        private static SmartFanMultiCurveConfig MultiCurve(string title, FanConfigMode mode, bool softwareOperated, byte start, params int[] extraStarts)
        {
            SmartFanMultiCurveConfig config = new SmartFanMultiCurveConfig { Title = title, Mode = mode, SoftwareOperationMode = softwareOperated };
            config.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanStart = start;
            foreach (int extraStart in extraStarts)
            {
                config.SmartModeConfig.ExtraVectorConfigs.Add(new FanExtraVectorConfig { StartLimit = extraStart });
            }
            return config;
        }

        [Fact]
        public void SecondGeneration_KeepsTheSectionOnlyForSoftwareOperatedSmartCurves_AndResetClearsIt()
        {
            SmartFanMultiCurveConfig cpu = MultiCurve("CPU", FanConfigMode.SmartFanMode, true, 40, 55, 70);
            SmartFanMultiCurveConfig system = MultiCurve("SYS", FanConfigMode.SmartFanMode, false, 30);
            SmartFanMultiCurveConfig pump = MultiCurve("PUMP", FanConfigMode.RpmFixedMode, true, 20);
            SmartFanConfigStatus2ndGenerationManagement status = new SmartFanConfigStatus2ndGenerationManagement();
            SmartFanConfigStatus record;

            status.Initialize(new List<SmartFanMultiCurveConfig> { cpu, system, pump });
            status.Save(0, 2, cpu);
            status.Save(1, 2, system);
            status.Save(2, 2, pump);

            Assert.Equal(2, status.GetSlopeIndex(0));
            Assert.Equal(-1, status.GetSlopeIndex(1));
            Assert.Equal(-1, status.GetSlopeIndex(2));
            status.GetRecord(0, out record);
            Assert.Equal("40,55,70", record.FanStartTemperatureLimitValues);
            // An index past the end is ignored.
            status.Save(3, 1, cpu);

            // Reset forgets the section of every software-operated fan, so the next Setup writes it again.
            status.Reset();
            Assert.Equal(-1, status.GetSlopeIndex(0));
        }

        [Fact]
        public void ThirdGeneration_RecordsFansWithACurve_AndItsInnerStartTemperatures()
        {
            SmartFanDataPointSet curve = new SmartFanDataPointSet { Mode = FanConfigMode.SmartFanMode };
            foreach (double x in new double[] { 0, 40, 60, 100 })
            {
                curve.DataPoints.Add(new SmartFanDataPoint(x, x));
            }
            SmartFanDataPointConfig cpu = new SmartFanDataPointConfig { Title = "CPU", Mode = FanConfigMode.SmartFanMode };
            cpu.ModeSettings.Add(curve);
            SmartFanDataPointConfig fixedOnly = new SmartFanDataPointConfig { Title = "SYS", Mode = FanConfigMode.RpmFixedMode };
            fixedOnly.ModeSettings.Add(new SmartFanDataPointSet { Mode = FanConfigMode.RpmFixedMode });
            SmartFanConfigStatus3rdGenerationManagement status = new SmartFanConfigStatus3rdGenerationManagement();
            SmartFanConfigStatus record;

            status.Initialize(new List<SmartFanDataPointConfig> { cpu, fixedOnly });

            status.GetRecord(0, out record);
            Assert.Equal("CPU", record.Title);
            Assert.Equal("40,60", record.FanStartTemperatureLimitValues);
            status.GetRecord(1, out record);
            Assert.Null(record);
        }
    }
}
