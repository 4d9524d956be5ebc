using System.Collections.Generic;
using System.IO;
using Norrano.IC.Profile;
using Xunit;

namespace Norrano.Tests.IC.Profile
{
    public class FanCurvePoint
    {
        public int Temperature { get; set; }

        public int Duty { get; set; }
    }

    public class ICFunctionPreferenceTests
    {
        [Fact]
        public void AGroupIsListedInTheIndexAndItsProfilesReadBack_AndADamagedFileClearsTheFeature()
        {
            string folder = ICFilePath.ToDirectoryPath(ICAPPTypes.FanBox, false);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            ICFunctionPreference<FanCurvePoint> preference = new ICFunctionPreference<FanCurvePoint>(ICAPPTypes.FanBox);
            Assert.True(preference.Add(new ICFileInfoIndex { Name = "Quiet" },
                new List<FanCurvePoint> { new FanCurvePoint { Temperature = 40, Duty = 30 }, new FanCurvePoint { Temperature = 70, Duty = 80 } }));

            List<ICFileInfoIndex> groups = new List<ICFileInfoIndex>();
            preference.Read(ref groups);
            ICFileInfoIndex group = Assert.Single(groups);
            Assert.Equal("Quiet", group.Name);

            List<FanCurvePoint> points = new List<FanCurvePoint>();
            Assert.True(preference.ReadProfile(group, ref points));
            Assert.Equal(new[] { 30, 80 }, points.ConvertAll(point => point.Duty));

            File.WriteAllText(ICFilePath.ToFilePath(ICAPPTypes.FanBox, ICDataFormats.XML, group.FileName), "<broken");
            preference = new ICFunctionPreference<FanCurvePoint>(ICAPPTypes.FanBox);
            groups.Clear();
            preference.Read(ref groups);
            Assert.Empty(groups);
            Assert.Empty(Directory.GetFiles(folder, "*.xml"));
        }
    }
}
