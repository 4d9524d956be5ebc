/*
 * Pairs an ITE chip model with an integer voltage input selection, both freely settable.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    class SoundInputSet
    {

        public ChipModels ChipModel { get; set; }
        public int VoltageInputSelection { get; set; }

    }//end class


}//end namespace
