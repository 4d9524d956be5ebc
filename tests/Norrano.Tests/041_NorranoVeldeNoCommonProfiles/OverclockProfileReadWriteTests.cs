using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Norrano.Diagnostics;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Profiles;
using Xunit;
using static Norrano.Tests.VeldeNo.Common.Profiles.OverclockProfileTests;

namespace Norrano.Tests.VeldeNo.Common.Profiles
{
    [Collection("VeldeNo machine state")]
    public class OverclockProfileReadWriteTests
    {
        // The power profile always lives in the registry, also when the overclock profiles are files.
        [Fact]
        public void InFileModeThePowerProfileIsWrittenAndReadBack()
        {
            OverclockProfileManagement manager = Manager(ProfileSaveTypes.File, Path.Combine(Path.GetTempPath(), "oc-profiles-power"));
            List<SaveTunningConfigData> frequency = new List<SaveTunningConfigData> { new SaveTunningConfigData { Type = TuningConfigDataType.OverboostFrequency, ApplicationId = 7, CurrentValue = 300, IsEditable = true } };
            List<SaveTunningConfigData> phase = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> voltage = new List<SaveTunningConfigData>();
            manager.WritePowerConfig(ref frequency, ref phase, ref voltage);

            List<SaveTunningConfigData> readFrequency = new List<SaveTunningConfigData>();
            manager.ReadPowerConfig(ref readFrequency, ref phase, ref voltage);

            Assert.Equal(300u, Assert.Single(readFrequency).CurrentValue);
        }

        // A profile file whose root names the processor by code name and socket is read as compatible.
        [Fact]
        public void AProfileFileWithCodeNameAndSocketOfThisProcessorIsCompatible()
        {
            string folder = Path.Combine(Path.GetTempPath(), "oc-profiles-codename");
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);
            OverclockProfileManagement manager = Manager(ProfileSaveTypes.File, folder);
            try
            {
                List<OverclockProfileData> cores = One(TuningConfigDataType.OC_Cores, 3, 45);
                List<OverclockProfileData> frequency = One(TuningConfigDataType.OC_Frequency, 1, 10000);
                List<OverclockProfileData> none = new List<OverclockProfileData>();
                List<OverclockProfileData> voltage = One(TuningConfigDataType.OC_Voltage, 20, 1250);
                manager.WriteConfig(1, ref cores, ref frequency, ref none, ref voltage);

                string file = Directory.GetFiles(folder, "*1.*")[0];
                XDocument document = XDocument.Load(file);
                IntelCPUParser.ToCodeName(0x000906EA, out IntelCodeNames codeName, out IntelSocketTypes socket);
                document.Root.Attribute("CpuSignature").Remove();
                document.Root.Add(new XAttribute("CpuCodeName", codeName.ToString()), new XAttribute("CpuSocket", socket.ToString()));
                document.Save(file);

                List<OverclockProfileData>[] read = Empty();
                Read(manager, 1, read, out bool compatible);

                Assert.True(compatible);
                Assert.Equal(45u, Assert.Single(read[0]).CurrentValue);
            }
            finally
            {
                manager.Delete();
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        // Reading a registry profile again into the same lists replaces the uncore entries, as it does the others.
        [Fact]
        public void ReadingARegistryProfileTwiceDoesNotRepeatItsUncoreEntries()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);
            OverclockProfileManagement manager = Manager(ProfileSaveTypes.WindowsRegistry, Path.Combine(Path.GetTempPath(), "oc-profiles-uncore"));
            try
            {
                List<OverclockProfileData> cores = One(TuningConfigDataType.OC_Cores, 3, 45);
                List<OverclockProfileData> frequency = One(TuningConfigDataType.OC_Frequency, 1, 10000);
                List<OverclockProfileData> none = new List<OverclockProfileData>();
                List<OverclockProfileData> voltage = One(TuningConfigDataType.OC_Voltage, 20, 1250);
                List<OverclockProfileData> uncore = One(TuningConfigDataType.OC_Uncore, 40, 38);
                manager.WriteConfig(1, ref cores, ref frequency, ref none, ref voltage, ref none, ref uncore);

                List<OverclockProfileData>[] read = { new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>(), new List<OverclockProfileData>() };
                manager.ReadConfig(1, ref read[0], ref read[1], ref read[2], ref read[3], ref read[4], ref read[5], false, out bool compatible);
                manager.ReadConfig(1, ref read[0], ref read[1], ref read[2], ref read[3], ref read[4], ref read[5], false, out compatible);

                Assert.Equal(38u, Assert.Single(read[5]).CurrentValue);
            }
            finally
            {
                manager.Delete();
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        // A profile file read into setting lists brings its power-limit values along.
        [Fact]
        public void AProfileFileReadIntoSettingsFillsThePowerLimitSettings()
        {
            string folder = Path.Combine(Path.GetTempPath(), "oc-profiles-powerlimit");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "profile.xml");
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);
            try
            {
                OverclockProfileFileManagement files = new OverclockProfileFileManagement();
                List<OverclockProfileData> cores = One(TuningConfigDataType.OC_Cores, 3, 45);
                List<OverclockProfileData> frequency = One(TuningConfigDataType.OC_Frequency, 1, 10000);
                List<OverclockProfileData> none = new List<OverclockProfileData>();
                List<OverclockProfileData> voltage = One(TuningConfigDataType.OC_Voltage, 20, 1250);
                List<OverclockProfileData> power = One(TuningConfigDataType.OC_Power, 30, 95);
                files.WriteConfig(1, file, ref cores, ref frequency, ref none, ref voltage, ref power);

                List<TuningConfigData> c = new List<TuningConfigData>(), f = new List<TuningConfigData>(), g = new List<TuningConfigData>(), v = new List<TuningConfigData>();
                List<TuningConfigData> powerLimit = new List<TuningConfigData> { new TuningConfigData { Type = TuningConfigDataType.OC_Power, ApplicationId = 30, CurrentValue = 0 } };
                files.ReadConfig(file, ref c, ref f, ref g, ref v, ref powerLimit, true, false, out bool compatible);

                Assert.True(compatible);
                Assert.Equal(95u, Assert.Single(powerLimit).CurrentValue);
            }
            finally
            {
                File.Delete(file);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        // A profile file written from one list of all entries reads back with those entries.
        [Fact]
        public void AProfileFileWrittenFromOneListReadsBackItsEntries()
        {
            string file = Path.Combine(Path.GetTempPath(), "oc-profile-all.xml");
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);
            try
            {
                System.Type type = typeof(OverclockProfileManagement).Assembly.GetType("Norrano.VeldeNo.Common.Profiles.OverclockProfileDataFile");
                object profile = System.Activator.CreateInstance(type, file);
                List<OverclockProfileData> all = One(TuningConfigDataType.OC_Cores, 3, 45);
                all.AddRange(One(TuningConfigDataType.OC_Voltage, 20, 1250));
                System.Type byRef = typeof(List<OverclockProfileData>).MakeByRefType();
                // Written on a thread of its own, so a runaway write fails this case rather than the whole run.
                System.Exception error = null;
                System.Threading.Thread writer = new System.Threading.Thread(() => { try { type.GetMethod("Write", new[] { typeof(int), byRef }).Invoke(profile, new object[] { 1, all }); } catch (System.Exception e) { error = e; } }, 1 << 20);
                writer.Start();
                writer.Join();
                Assert.Null(error);

                object[] read = { new List<OverclockProfileData>(), false };
                type.GetMethod("Read", new[] { byRef, typeof(bool).MakeByRefType() }).Invoke(profile, read);

                Assert.True((bool)read[1]);
                Assert.Equal(new uint[] { 45, 1250 }, ((List<OverclockProfileData>)read[0]).ConvertAll(d => d.CurrentValue));
            }
            finally
            {
                File.Delete(file);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }
    }
}
