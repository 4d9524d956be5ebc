/*
 * Declares the operations a settings store must offer: setting and reading the run and voltage
 * reset flags and the ratio, plus the Reset and Completed steps. The file and registry
 * repositories implement them.
 */
namespace Norrano.StressTest.SettingRecords
{
    internal abstract class ProcessorSettingRecordAccessBase
    {
        /// <summary>
        /// Get Exists
        /// </summary>
        /// <value></value>
        public virtual bool Exists
        {
            get { return false; }
        }

        public abstract void EnableVoltageResetFlag(bool bEnable);

        public abstract bool IsEnableVoltageResetFlag();

        public abstract void EnableRunFlag(bool bEnable);

        public abstract bool IsEnableRunFlag();

        public abstract void Reset();

        public abstract void Completed();

        public abstract void WriteRatio(uint cpuRatio);

        public abstract void ReadRatio(out uint pCpuRatio);
    }
}
