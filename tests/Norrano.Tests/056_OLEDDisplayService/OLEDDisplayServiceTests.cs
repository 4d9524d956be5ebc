using System.Reflection;
using System.Timers;
using Norrano.EnvironmentControl.HardwareMonitor.Screen;
using Xunit;
using Service = OLEDDisplayService.OLEDDisplayService;

namespace Norrano.Tests.OLEDService
{
    /// <summary>
    /// The OLED display service on the stand-in board: its group (0x40050607) is none of the boards
    /// 045's OLEDDisplay drives a display on, so the display is unsupported and the service stops
    /// itself instead of refreshing it.
    /// </summary>
    [Collection("Stand-in board")]
    public class OLEDDisplayServiceTests
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public void OnStart_WithoutADisplay_StartsNoTimer_AndATickStopsItsTimerForGood()
        {
            Service service = new Service();
            Timer timer = new Timer(60000);

            typeof(Service).GetMethod("OnStart", Instance).Invoke(service, new object[] { new string[0] });
            timer.Start();
            typeof(Service).GetMethod("ReFreshTimer_Elapsed", Instance).Invoke(service, new object[] { timer, null });

            Assert.False(OLEDDisplay.Instance.IsSupported);
            Assert.Null(typeof(Service).GetField("m_reFreshTimer", Instance).GetValue(service));
            Assert.False(timer.Enabled);      // a disabled display stops the service, not just one tick
            timer.Dispose();
        }
    }
}
