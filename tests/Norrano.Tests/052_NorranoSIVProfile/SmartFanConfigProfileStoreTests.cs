using System;
using System.Collections.Generic;
using System.IO;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Xunit;

namespace Norrano.Tests.SIVProfile
{
    public class SmartFanConfigProfileStoreTests
    {
        // Save a fan's smart configuration (a curve of temperature/duty points), read it back,
        // change it and read the change back, through the registry store and the file store.
        [Theory]
        [InlineData(ProfileSaveTypes.WindowsRegistry)]
        [InlineData(ProfileSaveTypes.File)]
        public void SmartFanConfigIsSavedReadBackAndChanged(ProfileSaveTypes store)
        {
            const int fanIndex = 1;
            using (var profiles = new SmartFanDataPointConfigProfileManagement(2))
            {
                profiles.Initial(store);
                try
                {
                    var curve = new SmartFanDataPointSet { DeltaTemperature = 3 };
                    curve.DataPoints.Add(new SmartFanDataPoint(40, 90));
                    curve.DataPoints.Add(new SmartFanDataPoint(75, 255));
                    profiles.Create(fanIndex, false, "CPU_FAN", FanSpeedControlModes.PWM, 2, new List<SmartFanDataPointSet> { curve });
                    Assert.True(profiles.IsExist(fanIndex));

                    var read = new SmartFanDataPointConfig();
                    profiles.Read(fanIndex, ref read);
                    Assert.Equal("CPU_FAN", read.Title);
                    Assert.Equal(FanSpeedControlModes.PWM, read.ControlMode);
                    Assert.Equal(FanConfigMode.SmartFanMode, read.Mode);
                    Assert.True(curve.Equals(read.ModeSettings[0]));

                    read.Mode = FanConfigMode.CustomMode;
                    read.ModeSettings[0].DataPoints[1].X = 65;
                    profiles.Write(fanIndex, read);

                    var changed = new SmartFanDataPointConfig();
                    profiles.Read(fanIndex, ref changed);
                    Assert.True(read.Equals(changed));
                    Assert.Equal(65, changed.ModeSettings[0].DataPoints[1].X);
                }
                finally
                {
                    profiles.Delete(fanIndex);
                }
                Assert.False(profiles.IsExist(fanIndex));
            }
        }

        // Importing a saved profile that equals the live settings changes nothing and says so.
        [Fact]
        public void ImportingAnUnchangedDataPointProfileReportsNoChange()
        {
            Func<SmartFanDataPointConfig> live = () =>
            {
                var curve = new SmartFanDataPointSet();
                curve.DataPoints.Add(new SmartFanDataPoint(40, 90));
                curve.DataPoints.Add(new SmartFanDataPoint(75, 255));
                var config = new SmartFanDataPointConfig { Title = "CPU_FAN" };
                config.ModeSettings.Add(curve);
                return config;
            };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var io = new SmartFanDataPointConfigProfileImportExportManagement();
            try
            {
                io.WriteFile(path, new List<SmartFanDataPointConfig> { live() });
                var current = new List<SmartFanDataPointConfig> { live() };

                Assert.False(io.ReadFile(path, false, ref current, out bool sameBoard));
                Assert.True(sameBoard);

                current[0].ModeSettings[0].DataPoints[1].Y = 200;
                Assert.True(io.ReadFile(path, false, ref current, out sameBoard));
                Assert.Equal(255, current[0].ModeSettings[0].DataPoints[1].Y);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
