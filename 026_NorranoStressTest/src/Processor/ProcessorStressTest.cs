#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using Norrano.Processor;
using Norrano.StressTest.HardwareMonitorRecords;
using Norrano.Utilities;
using Timer = System.Timers.Timer;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.Processor
{
    using CoreIndexTable = List<int>;

    public class ProcessorStressTest : BackgroundWorker
    {
        /// Event
        /// Occurs when a stress test is completed.
        public event RunWorkerCompletedEventHandler TestCompleted;

        /// Event
        /// Occurs when a overheat is completed.
        public event RunWorkerCompletedEventHandler Overheat;

        #region field
        private List<Thread> m_threads;

        // Hardware Monitor
        private ProcessorThermalMonitor m_cpuThermalMonitor;
        private ProcessorHardwareMonitorRecord m_cpuHardwareMonitorRecorder;
        #endregion // field

        #region method
        public ProcessorStressTest()
        {
            this.m_threads = null;

            this.m_cpuThermalMonitor = null;
            this.m_cpuHardwareMonitorRecorder = null;

            this.ThreadAffinityMask = 0;

            this.MaximumTemperature = 80.0;
            this.IgnoreMaximumTemperatureRestriction = false;
            this.TemperatureMeasurementInterval = TimeSpan.FromSeconds(5.0);
            this.Duration = TimeSpan.FromMinutes(2.0);

            if (this.DesignMode)
            {
                return;
            }

            this.InitObjects();
        }

        #region property
        public ulong ThreadAffinityMask
        {
            get;
            set;
        }

        public double MaximumTemperature
        {
            get;
            set;
        }

        public bool IgnoreMaximumTemperatureRestriction
        {
            get;
            set;
        }

        // The rate at which hardware monitor sensor data is updated and a temperature check is done.
        public TimeSpan TemperatureMeasurementInterval
        {
            get;
            set; 
        }

        // The default duration of a stress test is 2 minutes.
        public TimeSpan Duration
        {
            get;
            set;
        }
        #endregion // property

        public virtual void GetCoreTemperature(ref List<double> pCoreTemperatures)
        {
            if (this.m_cpuThermalMonitor == null)
            {
                return;
            }

            if (pCoreTemperatures == null)
            {
                return;
            }

            if (pCoreTemperatures.Count > 0)
            {
                pCoreTemperatures.Clear();
            }

            this.m_cpuThermalMonitor.GetCoreTemperature(ref pCoreTemperatures);
        }

        public void GetPackageTemperature(out double pPackageTemperature)
        {
            pPackageTemperature = 0.0;

            if (this.m_cpuThermalMonitor == null)
            {
                return;
            }

            this.m_cpuThermalMonitor.GetPackageTemperature(out pPackageTemperature);
        }

        public void FindMaximumValue(out double pMaximumpackageTemperature, out double pMaximumPackageEnergy, out double pMaximumVcoreVoltage)
        {
            pMaximumpackageTemperature = 0.0;
            pMaximumPackageEnergy = 0.0;
            pMaximumVcoreVoltage = 0.0;

            if (this.m_cpuHardwareMonitorRecorder == null)
            {
                return;
            }

            this.m_cpuHardwareMonitorRecorder.FindMaximumValue(out pMaximumpackageTemperature, out pMaximumPackageEnergy, out pMaximumVcoreVoltage);
        }

        protected void ThreadAffinityMaskToList(ulong threadAffinityMask, ref List<int> pCoreIndexTable)
        {
            int processorCount = 0;
            ulong value = 0;
            ulong bitSet = 0x1;

            if (pCoreIndexTable == null)
            {
                return;
            }

            if (pCoreIndexTable.Count > 0)
            {
                pCoreIndexTable.Clear();
            }

            if (threadAffinityMask == 0)
            {
                pCoreIndexTable.Add(0);
                return;
            }

            processorCount = 0;
            processorCount = System.Environment.ProcessorCount;

            // ... current core/Processor ...
            for (int i = 0; i < processorCount; i++)
            {
                Convert.ToUInt64(i);

                value = bitSet << i;

                if ((threadAffinityMask & value) != 0)
                {
                    pCoreIndexTable.Add(i);
                }
            }
        }

        protected ulong AllCoreToThreadAffinityMask()
        {
            ulong threadAffinityMask = 0;
            int processorCount = 0;

            processorCount = System.Environment.ProcessorCount;

            for (int i = 0; i < processorCount; i++)
            {
                threadAffinityMask |= 1UL << i;
            }

            return threadAffinityMask;
        }

        #region method: private
        private void InitObjects()
        {
            ProcessorVendors vendorId = ProcessorVendors.Unknow;
            uint familyId = 0;

            if (this.m_threads != null) 
            {
                return;
            }

            ProcessorInterpretor.GetManuature(out vendorId, out familyId);

            if (this.m_cpuThermalMonitor == null)
            {
                if (vendorId == ProcessorVendors.Unknow)
                {
                    this.m_cpuThermalMonitor = new Intel.IntelThermalMonitor();
                }
                else if (vendorId == ProcessorVendors.Amd)
                {
                    this.m_cpuThermalMonitor = new Amd.AmdThermalMonitor();
                }
                else
                {
                    this.m_cpuThermalMonitor = new Intel.IntelThermalMonitor();
                }
            }

            if (this.m_cpuHardwareMonitorRecorder == null)
            {
                this.m_cpuHardwareMonitorRecorder = new ProcessorHardwareMonitorRecord();
            }

            this.ThreadAffinityMask = this.AllCoreToThreadAffinityMask();

            // Create ProcessorStressTest's threads per processor
            this.m_threads = new List<Thread>();

            this.WorkerSupportsCancellation = true;
            this.WorkerReportsProgress = false;

            this.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ProcessorStressTest_DoWork);
            this.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ProcessorStressTest_RunWorkerCompleted);
        }

        private void RunWorkerThreadByMask()
        {
            CoreIndexTable coreIndexTable = new CoreIndexTable();

            this.ThreadAffinityMaskToList(this.ThreadAffinityMask, ref coreIndexTable);

            // ... current core/Processor ...
            foreach (int processorIndex in coreIndexTable)
            {
                this.RunWorkerThread(processorIndex);
            }
        }

        private void RunWorkerThread()
        {
            int processorCount = System.Environment.ProcessorCount;

            this.ThreadAffinityMask = this.AllCoreToThreadAffinityMask();

            for (int processorIndex = 0; processorIndex < processorCount; processorIndex++)
            {
                this.RunWorkerThread(processorIndex);
            }
        }

        // Create and Run thread
        private void RunWorkerThread(int processorIndex = 0)
        {
            int processorCount = System.Environment.ProcessorCount;

            if (this.m_threads == null)
            {
                return;
            }

            if (processorIndex < 0 || processorIndex >= processorCount)
            {
                return;
            }

            // Create New worker
            ReciprocalPowerWorker worker = new ReciprocalPowerWorker();

            // Create a new "ThreadStart" pointing to the worker's "DoWork" method!

            // Per processor / Per thread
            // ... Start thread base on thread index ...
            Thread thread = new Thread(new ParameterizedThreadStart(worker.DoWork));
            thread.Start(processorIndex);
            this.m_threads.Add(thread);
        }

        private void AbortWorkerThread()
        {
            if (this.m_threads == null)
            {
                return;
            }

            if (this.m_threads.Count == 0)
            {
                return;
            }

            foreach (var thread in this.m_threads)
            {
                thread.Abort();
            }

            // Waits for all threads to exit
            foreach (var thread in this.m_threads)
            {
                thread.Join();
            }

            this.m_threads.Clear();
        } 

        private void ProcessorStressTest_DoWork(object sender, DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker backgroundWorker = null;
            bool workResult = false;
            bool isDone = false;

            double maximumTemperature = 0.0;
            double temperature = 0.0;
            double pConsumtion = 0.0;
            double vCoreVoltage = 0.0;

            Timer overheatTimer = null;
            backgroundWorker = sender as System.ComponentModel.BackgroundWorker;

            if (backgroundWorker == null)
            {
                return;
            }

            if (this.Duration.TotalMilliseconds > 0) // Enabled duration test
            {
                overheatTimer = new Timer(this.Duration.TotalMilliseconds); // Duration time
                overheatTimer.Elapsed += new ElapsedEventHandler(this.ProcessorStressTestDurationTimer_Elapsed);
                overheatTimer.Start();
            }

            if (this.ThreadAffinityMask > 0)
            {
                // Per thread <<Mask
                this.RunWorkerThreadByMask();
            }
            else
            {
                // The number of threads is equal to the number of logical processors.
                this.RunWorkerThread();
            }

            // Set the Maximum temperature.
            maximumTemperature = this.MaximumTemperature;

            try
            {
            while (!isDone)
            {
                // Check To see if we have an cancellation pending.
                if (backgroundWorker.CancellationPending)
                {
                    // Set the cancel flag in the event handler.
                    e.Cancel = true;
                    e.Result = false;
                    
                    isDone = true;
                    workResult = false;
                    break;
                }

                // The duration of a stress test is over.
                if (overheatTimer != null && !overheatTimer.Enabled)
                {
                    e.Cancel = false;
                    e.Result = true;

                    isDone = true;
                    workResult = false;

                    break;
                }

                if (!this.IgnoreMaximumTemperatureRestriction)
                {
                    if (maximumTemperature != this.MaximumTemperature)
                    {
                        maximumTemperature = this.MaximumTemperature;
                    }

                    this.m_cpuThermalMonitor.GetVCoreVoltage(out vCoreVoltage);
                    this.m_cpuThermalMonitor.GetPackageEnergyConsumtion(out pConsumtion);
                    this.m_cpuThermalMonitor.GetPackageTemperature(out temperature);

                    this.m_cpuHardwareMonitorRecorder.Add(temperature, pConsumtion, vCoreVoltage);

                    // Does over heat occur?
                    if (temperature > maximumTemperature)
                    {
                        // Completed
                        isDone = true;
                        workResult = true;

                        break;
                    }
                }

                Thread.Sleep(this.TemperatureMeasurementInterval);
#if DEBUG
                Console.WriteLine("measure time: {0}", DateTime.Now);
#endif // DEBUG
            }
            }
            finally
            {
                this.AbortWorkerThread();

                if (overheatTimer != null)
                {
                    overheatTimer.Stop();
                }
            }

            e.Result = workResult;
        }

        private void ProcessorStressTestDurationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer timer = sender as Timer;

            if (timer == null)
            {
                return;
            }

            timer.Stop();
        }

        #region method: protected
        // 在背景執行緒終止，或是因為完成、取消或錯誤而得到例外狀況之後執行。

        // RunWorkerCompleted 事件包含的資訊
        private void ProcessorStressTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool workResult = false;

            // e->Cancelled true but result is false.
            if (e.Cancelled || e.Error != null)
            {
                // Pressed "Button_Stop", or the work failed.
                workResult = false;
            }
            else
            {
                // Request to know whether task complete(or terminated by overheating)
                workResult = (bool)e.Result;
            }

            // stress test terminated normally.
            // e.result != "Overheat" or "user press stop-button"
            if (!workResult)
            {
                this.OnStressTestCompleted(e);
                return;
            }

            // Stress Test terminated by over-temperature.
            // e.result == "Overheat"
            this.OnOverheat(e);
        }
        #endregion // method: protected

        private void OnStressTestCompleted(RunWorkerCompletedEventArgs e)
        {
            if (this.TestCompleted == null)
            {
                return;
            }

            this.TestCompleted(this, e);
        }

        private void OnOverheat(RunWorkerCompletedEventArgs e)
        {
            // ... Overheat ...
            if (this.Overheat == null)
            {
                // Equal to that Stress Test is done. 
                this.OnStressTestCompleted(e);
                return;
            }

            this.Overheat(this, e);
        }
        #endregion // method: private
        #endregion // method
    }
}
