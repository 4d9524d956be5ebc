/*
 * Mutable minimum, maximum and step of one type, used for decibel and voltage ranges.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    public class SoundGenericRange<T>
    {

        public T Maximum { get; set; }
        public T Minimum { get; set; }
        public T Step { get; set; }


    }//end class

}//end namespace
