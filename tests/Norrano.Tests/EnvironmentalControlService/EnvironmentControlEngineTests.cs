using System;
using System.Collections;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.HardwareMonitor.Log;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Xunit;

namespace Norrano.Tests.Engine
{
    /// <summary>
    /// The engine service with the environment-control objects published (048's wrappers over 045).
    /// Under Mono the client modules find no installed EnvironmentalControlService (the service
    /// control manager isn't there), so they take the VeldeNo engine's port, which publishes the same
    /// list. The service publishes them after the engine's own object: wait until the fan control
    /// module reaches its object (its constructor subscribes to the object's events).
    /// The hardware monitor module authorizes its callback port for the Windows account of the
    /// process (WindowsIdentity.User, not implemented under Mono), unless a channel of its name is
    /// registered already, as the first module of a process leaves it for the next: the fixture
    /// registers that channel as the first module would, less the account, and keeps a module
    /// holding it (a module unregisters its channel when it is disposed).
    /// </summary>
    public sealed class EnvironmentControlEngineFixture : IDisposable
    {
        private readonly VeldeNoEngineServiceFixture m_service = new VeldeNoEngineServiceFixture();

        public EnvironmentControlEngineFixture()
        {
            Hashtable properties = new Hashtable();
            properties["name"] = "ipcHardwareMonitorChannel";
            properties["portName"] = "HardwareMonitorPort." + Guid.NewGuid();
            ChannelServices.RegisterChannel(new IpcChannel(properties, null, null), false);
            HardwareMonitor = new HardwareMonitorControlModule();

            for (int i = 0; i < 100; i++)
            {
                FanControl = new FanControlModule();
                if (FanControl.IsEngineSupported) return;
                Thread.Sleep(100);
            }
        }

        public FanControlModule FanControl { get; private set; }

        public HardwareMonitorControlModule HardwareMonitor { get; private set; }

        public void Dispose()
        {
            FanControl.Dispose();
            HardwareMonitor.Dispose();
            m_service.Dispose();
        }
    }

    public class EnvironmentControlEngineTests : IClassFixture<EnvironmentControlEngineFixture>
    {
        private readonly FanControlModule m_fanControl;
        private readonly HardwareMonitorControlModule m_hardwareMonitor;

        public EnvironmentControlEngineTests(EnvironmentControlEngineFixture fixture)
        {
            m_fanControl = fixture.FanControl;
            m_hardwareMonitor = fixture.HardwareMonitor;
        }

        [Fact]
        public void FanControlModule_ReadsTheBoardsFansOverIpc()
        {
            float fanSpeed;

            m_fanControl.GetFanSpeed(0, out fanSpeed);

            Assert.True(m_fanControl.IsSupported);
            Assert.Equal(5, m_fanControl.FanControlCount);   // the fan tachometers the firmware lists ([smi.99])
            Assert.Equal(1000f, fanSpeed);                   // IT8688E fan 1: 1350000 / (2 x 675)
        }

        [Fact]
        public void FanControlModule_SetsAFansFixedDutyOverIpc()
        {
            m_fanControl.SetFanSpeedFixedMode(1, 60);

            SmartGuardianFanConfig fan1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig fan0 = new SmartGuardianFanConfig();
            m_fanControl.GetProtectValue(1, ref fan1);
            m_fanControl.GetProtectValue(0, ref fan0);
            Assert.Equal(153, fan1.StartPWM);                           // 60 % of the IT8688E's 255
            Assert.Equal(70, fan1.TemperatureLimitValueOfFanStart);     // the fixed duty's 70-71 degree step
            Assert.Equal(0x40, fan0.StartPWM);                          // fan 0 keeps the board's curve
        }

        [Fact]
        public void HardwareMonitorControlModule_GivesTheBoardsReadingsOverIpc()
        {
            m_hardwareMonitor.Initialize(HardwareMonitorSourceTypes.SMI);
            HardwareMonitoredDataCollection data = new HardwareMonitoredDataCollection();
            m_hardwareMonitor.GetCurrentMonitoredData(ref data);

            // The firmware health table ([smi.99]): the IT8688E's first voltage, temperature and fan.
            Assert.Equal(1.2, data.First(d => d.Type == SensorTypes.Voltage).Value, 3);
            Assert.Equal(40f, data.First(d => d.Type == SensorTypes.Temperature).Value);
            Assert.Equal(1000f, data.First(d => d.Type == SensorTypes.Fan).Value);
        }

        [Fact]
        public void HardwareMonitorRecorder_LogsTheBoardsReadingsUntilStopped()
        {
            LogRecord today = new LogRecord();
            today.DeleteFile(DateTime.Now);
            HardwareMonitorRecorder recorder = new HardwareMonitorRecorder();

            Assert.True(recorder.Start(1, 1));   // a row a second, for an hour
            Thread.Sleep(2500);
            recorder.Stop();

            HardwareMonitoredDataCollection read = new HardwareMonitoredDataCollection();
            new LogRecordDecoder().GetHardwareMonitorDatas(DateTime.Now, ref read);
            Assert.Contains(read, d => d.Type == SensorTypes.Fan && d.Value == 1000f);
            Assert.Equal(0f, read.Last().Value);   // Stop's closing row of zeros
            Assert.False(recorder.IsRunning());
        }
    }
}
