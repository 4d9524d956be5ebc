/*
 * Base for per-vendor processor monitors. Until a subclass sets IsSupported, every reading comes
 * back empty or zero. Both counts start at the logical processor count from
 * Environment.ProcessorCount, which a subclass may replace with hardware values.
 */
using System;
using System.Collections.Generic;

namespace Norrano.StressTest.Processor
{
    internal class ProcessorThermalMonitor
    {
        public ProcessorThermalMonitor()
        {
            IsSupported = false;
            // Environment.ProcessorCount counts logical processors, so CoreCount starts equal to
            // ThreadCount until a subclass overrides it.
            ThreadCount = Environment.ProcessorCount;
            CoreCount = Environment.ProcessorCount;
        }

        #region 唯讀 Property

        #region bool IsSupported
        /// <summary>
        /// 是否協助此CPU架構. 
        /// </summary>
        public bool IsSupported
        {
            get;
            protected set;
        }
        #endregion

        #region Int32 CoreCount
        /// <summary>
        /// 此CPU的核心數量
        /// </summary>
        public Int32 CoreCount
        {
            get;
            set;
        }
        #endregion

        #region Int32 ThreadCount
        /// <summary>
        /// 此CPU的執行緒數量
        /// </summary>
        public Int32 ThreadCount
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The caller must pass a non-null list, because Count is read directly. The list is
        /// cleared so that no stale readings remain when a subclass has nothing to add.
        /// </summary>
        public virtual void GetCoreTemperature(ref List<double> pCoreTemperatures)
        {
            if (pCoreTemperatures.Count > 0)
            {
                pCoreTemperatures.Clear();
            }
        }

        /// <summary>
        /// Like the other getters, this default gives zero so callers need no separate check for
        /// unsupported hardware.
        /// </summary>
        public virtual void GetPackageTemperature(out double pPackageTemperature)
        {
            pPackageTemperature = 0.0D;
        }

        public virtual void GetVCoreVoltage(out double pCurrentVoltage)
        {
            pCurrentVoltage = 0.0D;
        }

        public virtual void GetPackageEnergyConsumtion(out double pCurrentPackagePower)
        {
            pCurrentPackagePower = 0.0D;
        }
        #endregion
    }
}
