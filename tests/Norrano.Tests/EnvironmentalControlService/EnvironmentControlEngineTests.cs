using System;
using System.Threading;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Xunit;

namespace Norrano.Tests.Engine
{
    /// <summary>
    /// The engine service with the environment-control objects published (048's wrappers over 045).
    /// Under Mono the client modules find no installed EnvironmentalControlService (the service
    /// control manager isn't there), so they take the VeldeNo engine's port, which publishes the same
    /// list. The service publishes them after the engine's own object: wait until the fan control
    /// module reaches its object (its constructor subscribes to the object's events).
    /// </summary>
    public sealed class EnvironmentControlEngineFixture : IDisposable
    {
        private readonly VeldeNoEngineServiceFixture m_service = new VeldeNoEngineServiceFixture();

        public EnvironmentControlEngineFixture()
        {
            for (int i = 0; i < 100; i++)
            {
                FanControl = new FanControlModule();
                if (FanControl.IsEngineSupported) return;
                Thread.Sleep(100);
            }
        }

        public FanControlModule FanControl { get; private set; }

        public void Dispose()
        {
            FanControl.Dispose();
            m_service.Dispose();
        }
    }

    public class EnvironmentControlEngineTests : IClassFixture<EnvironmentControlEngineFixture>
    {
        private readonly FanControlModule m_fanControl;

        public EnvironmentControlEngineTests(EnvironmentControlEngineFixture fixture)
        {
            m_fanControl = fixture.FanControl;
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
    }
}
