using Norrano.Engine.EnvironmentControl.HardwareMonitor.Log;
using Xunit;

namespace Norrano.Tests.Engine.EnvironmentControl
{
    public class HardwareMonitorRecorderTests
    {
        [Fact]
        public void HardwareMonitorRecorder_ContinuesAStoppedRunWithTimeLeft()
        {
            HardwareMonitorRecorder recorder = new HardwareMonitorRecorder();
            Assert.True(recorder.Start(1, 1));   // a row a second, for an hour
            recorder.Stop();                     // the hour is still saved, as after a suspend

            Assert.True(recorder.Continue());
            Assert.True(recorder.IsRunning());
            recorder.Stop();
        }
    }
}
