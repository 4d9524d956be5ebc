using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Profiles;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.VeldeNo.Common.Profiles
{
    /// <summary>Tests that set machine-wide state (processor identity, VeldeNo keys, the AutoTune records beside the program) run alone.</summary>
    [CollectionDefinition("VeldeNo machine state", DisableParallelization = true)]
    public class VeldeNoMachineStateCollection { }

    [Collection("VeldeNo machine state")]
    public class OverclockProfileTests
    {
        internal static List<OverclockProfileData> One(TuningConfigDataType type, int id, uint value)
        {
            return new List<OverclockProfileData> { new OverclockProfileData { Type = type, ApplicationId = id, CurrentValue = value } };
        }

        internal static OverclockProfileManagement Manager(ProfileSaveTypes saveType, string folder)
        {
            OverclockProfileManagement manager = new OverclockProfileManagement();
            manager.Initial(saveType);
            manager.ProfileDirectory = folder;
            return manager;
        }

        internal static void Read(OverclockProfileManagement manager, int index, List<OverclockProfileData>[] lists, out bool compatible)
        {
            manager.ReadConfig(index, ref lists[0], ref lists[1], ref lists[2], ref lists[3], ref lists[4], false, out compatible);
        }

        internal static List<OverclockProfileData>[] Empty()
        {
            return new[] { new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>() };
        }

        [Theory]
        [InlineData(ProfileSaveTypes.File)]
        [InlineData(ProfileSaveTypes.WindowsRegistry)]
        public void AProfileSavedInASlotReadsBackIntoItsGroupsAndBecomesTheCurrentOne(ProfileSaveTypes saveType)
        {
            string folder = Path.Combine(Path.GetTempPath(), "oc-profiles-" + saveType);
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);
            OverclockProfileManagement manager = Manager(saveType, folder);
            try
            {
                List<OverclockProfileData> cores = One(TuningConfigDataType.OC_Cores, 3, 45);
                List<OverclockProfileData> frequency = One(TuningConfigDataType.OC_Frequency, 1, 10000);
                List<OverclockProfileData> graphic = One(TuningConfigDataType.OC_Graphic, 11, 1200);
                List<OverclockProfileData> voltage = One(TuningConfigDataType.OC_Voltage, 20, 1250);
                manager.WriteConfig(2, ref cores, ref frequency, ref graphic, ref voltage);

                List<OverclockProfileData>[] read = Empty();
                Read(manager, 2, read, out bool compatible);
                manager.GetCurrentProfileIndex(out int current);

                Assert.True(compatible);
                Assert.True(manager.IsExist(2));
                Assert.Equal(2, current);
                Assert.Equal(45u, Assert.Single(read[0]).CurrentValue);
                Assert.Equal(10000u, Assert.Single(read[1]).CurrentValue);
                Assert.Equal(11, Assert.Single(read[2]).ApplicationId);
                Assert.Equal(TuningConfigDataType.OC_Voltage, Assert.Single(read[3]).Type);
                Assert.Empty(read[4]);
            }
            finally
            {
                manager.Delete();
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void AProfileFileNeedsCoresFrequencyAndVoltageAndFromAnotherProcessorIsReadOnlyWhenTheCheckIsSkipped()
        {
            string folder = Path.Combine(Path.GetTempPath(), "oc-profiles-other-cpu");
            HardwareAid identity = new HardwareAid();
            identity.WriteProcessor("Intel", 0x000906EA); // Coffee Lake
            OverclockProfileManagement manager = Manager(ProfileSaveTypes.File, folder);
            try
            {
                List<OverclockProfileData> cores = One(TuningConfigDataType.OC_Cores, 3, 50);
                List<OverclockProfileData> frequency = One(TuningConfigDataType.OC_Frequency, 1, 10000);
                List<OverclockProfileData> none = new List<OverclockProfileData>();
                List<OverclockProfileData> voltage = One(TuningConfigDataType.OC_Voltage, 20, 1250);
                // A file profile needs cores, frequency and voltage entries.
                Assert.Throws<System.ArgumentException>(() => manager.WriteConfig(1, ref cores, ref frequency, ref none, ref none));
                manager.WriteConfig(1, ref cores, ref frequency, ref none, ref voltage);
                identity.WriteProcessor("Intel", 0x000306C3); // Haswell

                List<OverclockProfileData>[] read = Empty();
                Read(manager, 1, read, out bool compatible);
                Assert.False(compatible);

                read = Empty();
                manager.ReadConfig(1, ref read[0], ref read[1], ref read[2], ref read[3], ref read[4], true, out compatible);
                Assert.Equal(50u, Assert.Single(read[0]).CurrentValue);
            }
            finally
            {
                manager.Delete();
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }
    }
}
