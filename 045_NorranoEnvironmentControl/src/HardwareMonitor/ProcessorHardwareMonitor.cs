using System;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.HardwareMonitor.Intel;
using System.Diagnostics.CodeAnalysis;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Per-process CPU clock reader; only Intel processors are supported, which is decided once in
    /// the constructor.
    /// </summary>
    public class ProcessorHardwareMonitor
    {
        protected static ProcessorHardwareMonitor m_instance = null;
        private IntelCPUMSR m_intelCpuMsrManager = null;

        public ProcessorHardwareMonitor()
        {
            Norrano.Processor.ProcessorVendors nVendor = Norrano.Processor.ProcessorVendors.None;
            UInt32 nProductType = 0;
            this.IsSupported = false;

            // The product type is read but not used.
            Norrano.Processor.ProcessorInterpretor.GetManuature(out nVendor, out nProductType);
            if (nVendor == Norrano.Processor.ProcessorVendors.Intel)
            {
                m_intelCpuMsrManager = new IntelCPUMSR();
                this.IsSupported = true;
            }
        }

        public static ProcessorHardwareMonitor Instance
        {
            get
            {
                // Lazy singleton without locking; the vendor check runs when the instance is first
                // built.
                return m_instance ?? (m_instance = new ProcessorHardwareMonitor());
            }
        }

        public bool IsSupported { get; private set; }
        /// <summary>
        /// 獲取CPU當前的基礎時脈, 和效能頻率
        /// </summary>
        /// <param name="pCurrentBaseClock">獲取當前CPU的基礎時脈(MHz單位)</param>
        /// <param name="pCurrentCorePStateRatio">獲取當前效能頻率(MHz 單位)</param>
        public void ReadClock(out float pCurrentBaseClock, out UInt32 pCurrentCorePStateRatio)
        {
            float currentCorePStateRatio = 0;
            pCurrentBaseClock = 0;
            pCurrentCorePStateRatio = 0;
            if (!this.IsSupported)
            {
                return;
            }
            if (m_intelCpuMsrManager != null)
            {
                m_intelCpuMsrManager.ReadBaseClock(out pCurrentBaseClock);
                m_intelCpuMsrManager.ReadPState(out currentCorePStateRatio, out pCurrentCorePStateRatio);
            }
        }
    }
}
