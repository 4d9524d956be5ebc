using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// 045's voltage meters switch the second chip's SMBus Slave0 off and on around a reading,
    /// under the chip's cross-process mutex. Another thread holds that mutex here.
    /// </summary>
    [Collection("Stand-in board")]
    public class VoltageMeterTests
    {
        [Fact]
        public void SetupSmbusSlave0_WhileAnotherHoldsTheMutex_ProgramsNothingAndReleasesNothing()
        {
            Type detector = typeof(HardwareMonitorControl).Assembly.GetType("Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageDetector", true);
            object meter = FormatterServices.GetUninitializedObject(detector);
            IT879XSynchronizationManagement synchronization = new IT879XSynchronizationManagement(new IT879XSmbusNotification(ChipModels.IT8790F, 0x0A60));
            synchronization.MutexTimeout = TimeSpan.FromMilliseconds(20);
            detector.BaseType.GetField("m_it879XSynchronizationManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(meter, synchronization);
            MethodInfo setup = detector.BaseType.GetMethod("SetupSmbusSlave0", new[] { typeof(bool), typeof(bool), typeof(Mutex).MakeByRefType() });
            ManualResetEventSlim held = new ManualResetEventSlim(), done = new ManualResetEventSlim();
            Thread holder = new Thread(() => { using (Mutex mutex = new Mutex(true, synchronization.MutexName)) { held.Set(); done.Wait(); mutex.ReleaseMutex(); } });
            holder.Start();
            held.Wait();

            try
            {
                object[] disable = { false, true, null };
                Assert.False((bool)setup.Invoke(meter, disable));
                Assert.Null(disable[2]);
                object[] enable = { true, true, disable[2] };
                Assert.False((bool)setup.Invoke(meter, enable));   // no Slave0 write and no release without the lock
            }
            finally
            {
                done.Set();
                holder.Join();
            }
        }
    }
}
