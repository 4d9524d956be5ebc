using System.Collections.Generic;
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;
using Xunit;

namespace Norrano.Tests.SIVUnifiedManagement
{
    /// <summary>
    /// 053's system alerts over the registry profile store (052) on the stand-in board, whose CPU
    /// (stubs/board.ini, CPUID leaf 1) is a Coffee Lake with signature 0x000906ED.
    /// </summary>
    public class SystemAlertManagementTests
    {
        private const uint BOARD_PROCESSOR_SIGNATURE = 0x000906ED;

        private static HardwareMonitoredDataCollection Readings(float fanRpm, float temperature)
        {
            return new HardwareMonitoredDataCollection
            {
                new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "CPU Fan", DeviceUUID = 0x0300, Unit = "RPM", Value = fanRpm },
                new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "CPU", DeviceUUID = 0x0200, Unit = "C", Value = temperature },
                // Device 0 is the Coffee Lake board's CPU Vcore rail.
                new HardwareMonitoredData { Type = SensorTypes.Voltage, Title = "CPU Vcore", DeviceUUID = 0, Unit = "V", Value = 1.2f },
            };
        }

        private static List<SystemAlertDataConfig> New() { return new List<SystemAlertDataConfig>(); }

        /// <summary>
        /// Records the processor as ProcessorInterpretor does, and makes the alert profile from
        /// the readings the way the SIV does on first start (Initialize makes the store,
        /// CreateProfiles writes it; forced, so that nothing left in the registry is kept).
        /// </summary>
        private static void CreateAlertProfile(uint recordedSignature)
        {
            new HardwareAid().WriteProcessor("Intel", recordedSignature);
            using (ControlSystemAlertManagement first = new ControlSystemAlertManagement())
            {
                first.Initialize();
                Assert.True(first.CreateProfiles(0, Readings(1500, 40), true));
            }
        }

        private static void CleanUp()
        {
            using (SystemAlertDataConfigSimpleStream store = new SystemAlertDataConfigSimpleStream())
            {
                store.Delete();
            }
            // Reset rather than deleted (Mono keeps handles of opened keys): a blank record is "none".
            new HardwareAid().WriteProcessor(string.Empty, 0);
        }

        [Fact]
        public void Alerts_CreatedFromReadings_WarnOnlyForSensorsWithAudioOnAndOutOfRange()
        {
            try
            {
                CreateAlertProfile(BOARD_PROCESSOR_SIGNATURE);

                // The user turns the audio alert on for the fan and the temperature (the SIV's
                // settings page writes the store) and sets a 5 s scan.
                using (SystemAlertDataConfigSimpleStream store = new SystemAlertDataConfigSimpleStream())
                {
                    int cycle = 0;
                    List<SystemAlertDataConfig> frequency = New(), voltage = New(), fan = New(), temperature = New(), power = New(), sound = New();
                    store.Read(ref cycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);
                    Assert.Single(voltage);
                    Assert.Single(fan).EnableAudio = true;
                    Assert.Single(temperature).EnableAudio = true;
                    store.Write(5, frequency, voltage, fan, temperature, power, sound);
                }

                using (ControlSystemAlertManagement alerts = new ControlSystemAlertManagement())
                {
                    NotifyObjectCollection warnings = new NotifyObjectCollection();

                    Assert.True(alerts.Initialize());
                    Assert.Equal(5, alerts.ScanTime.TotalSeconds);
                    Assert.True(alerts.IsEnableSystemAlert());

                    alerts.GetWarning(Readings(1500, 40), ref warnings);
                    Assert.Empty(warnings);

                    // Fans alarm below 1000 RPM, temperatures at 80 and above.
                    alerts.GetWarning(Readings(500, 80), ref warnings);
                    Assert.Equal(2, warnings.Count);
                    Assert.Contains(warnings, w => w.Title == "CPU Fan" && w.Message == "under 1000 RPM");
                    Assert.Contains(warnings, w => w.Title == "CPU" && w.Message.StartsWith("over 80"));
                }
            }
            finally
            {
                CleanUp();
            }
        }

        [Fact]
        public void Alerts_AreNotLoadedOnceTheProcessorDiffersFromTheRecordedOne()
        {
            try
            {
                CreateAlertProfile(BOARD_PROCESSOR_SIGNATURE);
                using (ControlSystemAlertManagement alerts = new ControlSystemAlertManagement())
                {
                    Assert.True(alerts.Initialize());
                    Assert.True(alerts.IsSupported);
                }

                // The record now names another processor (Comet Lake) than the board's.
                new HardwareAid().WriteProcessor("Intel", 0x000A0655);
                using (ControlSystemAlertManagement alerts = new ControlSystemAlertManagement())
                {
                    Assert.False(alerts.Initialize());
                    Assert.False(alerts.IsSupported);
                }
            }
            finally
            {
                CleanUp();
            }
        }
    }
}
