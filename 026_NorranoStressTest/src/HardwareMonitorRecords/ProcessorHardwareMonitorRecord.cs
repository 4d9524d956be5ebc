/*
 * Collects processor sensor samples in memory and reports the largest value seen for each
 * measurement. Add wraps the three readings in a ProcessorHardwareMonitorData, which stamps the
 * current time, and appends it to the list. FindMaximumValue scans the whole list, and Clear
 * empties it.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using System.Collections.Generic;

using System.Linq;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion  // StyleCop

namespace Norrano.StressTest.HardwareMonitorRecords
{
    using ProcessorHardwareMonitorDataCollection = List<ProcessorHardwareMonitorData>;

    internal class ProcessorHardwareMonitorRecord
    {
        /// <summary>
        /// Samples are kept in insertion order; the list is created in the constructor and never
        /// replaced, so it is not null.
        /// </summary>
        private ProcessorHardwareMonitorDataCollection m_hardwareMonitorDatas;

        // Public
        //
        // Constructors
        //
        public ProcessorHardwareMonitorRecord()
        {
            this.m_hardwareMonitorDatas = new ProcessorHardwareMonitorDataCollection();
        }

        // Methods
        public int Count()
        {
            return this.m_hardwareMonitorDatas.Count;
        }

        public void Clear()
        {
            if (this.m_hardwareMonitorDatas.Count > 0)
            {
                this.m_hardwareMonitorDatas.Clear();
            }
        }

        public void Add(
            double packageTemperature,
            double packageEnergy,
            double vcoreVoltage)
        {
            ProcessorHardwareMonitorData objData = null;

            objData = new ProcessorHardwareMonitorData();
            objData.PackageTemperature = packageTemperature;
            objData.PackageEnergy = packageEnergy;
            objData.VCoreVoltage = vcoreVoltage;

            this.m_hardwareMonitorDatas.Add(objData);
        }

        public void FindMaximumValue(
            out double pMaximumpackageTemperature,
            out double pMaximumPackageEnergy,
            out double pMaximumVcoreVoltage)
        {
            pMaximumpackageTemperature = 0.0;
            pMaximumPackageEnergy = 0.0;
            pMaximumVcoreVoltage = 0.0;

            // An empty record leaves all three outputs at 0.0, which also keeps Enumerable.Max
            // from throwing on an empty sequence.
            if (this.m_hardwareMonitorDatas.Count == 0)
            {
                return;
            }

            // Each maximum is taken separately, so the three results can come from different
            // samples: (70, 20, 1.2) and (65, 35, 1.3) yield 70, 35 and 1.3.
            pMaximumpackageTemperature = this.m_hardwareMonitorDatas.Max(r => r.PackageTemperature);
            pMaximumPackageEnergy = this.m_hardwareMonitorDatas.Max(r => r.PackageEnergy);
            pMaximumVcoreVoltage = this.m_hardwareMonitorDatas.Max(r => r.VCoreVoltage);
        }
    }
}
