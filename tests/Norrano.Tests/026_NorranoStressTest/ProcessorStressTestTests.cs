using System;
using System.ComponentModel;
using System.Threading;
using Norrano.StressTest.Processor;
using Xunit;

namespace Norrano.Tests.StressTest
{
    [Collection("VeldeNo machine state")]
    public class ProcessorStressTestTests
    {
        // Runs a test on the stand-in board (package at 45 °C: TjMax 100, 55 below) and says which
        // event ended it. A lowered maximum is set once the workers run, as a user lowers it during a
        // test: Mono can crash when it aborts a worker thread that is still starting.
        static string Run(double maximumTemperature, TimeSpan duration, out double packageTemperature, double? loweredMaximum = null)
        {
            string ended = null;
            SynchronizationContext.SetSynchronizationContext(null);
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                ProcessorStressTest test = new ProcessorStressTest
                {
                    Duration = duration,
                    MaximumTemperature = maximumTemperature,
                    TemperatureMeasurementInterval = TimeSpan.FromMilliseconds(100)
                };
                test.TestCompleted += (s, e) => { ended = "completed"; done.Set(); };
                test.Overheat += (s, e) => { ended = "overheat"; done.Set(); };

                test.RunWorkerAsync();
                if (loweredMaximum.HasValue)
                {
                    Thread.Sleep(500);
                    test.MaximumTemperature = loweredMaximum.Value;
                }
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
                test.GetPackageTemperature(out packageTemperature);
            }
            return ended;
        }

        [Fact]
        public void ATestBelowTheMaximumTemperatureRunsItsDurationAndCompletes()
        {
            DateTime start = DateTime.Now;
            Assert.Equal("completed", Run(80.0, TimeSpan.FromSeconds(2), out double temperature));
            Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(2));
            Assert.Equal(45.0, temperature);
        }

        [Fact]
        public void APackageAboveTheMaximumTemperatureEndsTheTestAsOverheat()
        {
            DateTime start = DateTime.Now;
            Assert.Equal("overheat", Run(80.0, TimeSpan.FromSeconds(30), out double temperature, 40.0));
            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(10));
        }
    }
}
