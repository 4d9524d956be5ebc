using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.PowerManagement.ComprehensiveManagement
{
    /// <summary>
    /// Sets the board's voltage regulator up for a new core count and maximum core ratio: the
    /// first regulator (a ProcessorFrequencyPowerRegulatorBase of this assembly) that supports the
    /// board does the setup. False when none supports it or the setup fails.
    /// </summary>
    public class ProcessorFrequencyPowerManagement
    {
        private static readonly Lazy<ProcessorFrequencyPowerManagement> m_instance = new Lazy<ProcessorFrequencyPowerManagement>(() => new ProcessorFrequencyPowerManagement());

        private readonly List<ProcessorFrequencyPowerRegulatorBase> m_regulators;

        public static ProcessorFrequencyPowerManagement Instance
        {
            get { return m_instance.Value; }
        }

        private ProcessorFrequencyPowerManagement()
        {
            m_regulators = typeof(ProcessorFrequencyPowerRegulatorBase).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(ProcessorFrequencyPowerRegulatorBase).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (ProcessorFrequencyPowerRegulatorBase)Activator.CreateInstance(t))
                .ToList();
        }

        public bool Setup(uint sourceNumberOfCores, uint sourceMaxCoreRatio)
        {
            ProcessorFrequencyPowerRegulatorBase regulator = m_regulators.FirstOrDefault(r => r.IsSupported);
            if (regulator == null) { return false; }
            return regulator.Setup(sourceNumberOfCores, sourceMaxCoreRatio);
        }
    }
}
