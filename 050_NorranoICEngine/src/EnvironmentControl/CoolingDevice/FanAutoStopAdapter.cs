/*
 * Stub fan auto-stop adapter that reports no support, and its enable request always returns false.
 */
namespace Norrano.IC.Engine.EnvironmentControl.CoolingDevice
{
    public class FanAutoStopAdapter
    {
        private static FanAutoStopAdapter m_instance;

        public FanAutoStopAdapter() { }

        /// <summary>
        /// Created on first access; the public constructor still allows separate instances.
        /// </summary>
        public static FanAutoStopAdapter Instance =>
            m_instance ?? (m_instance = new FanAutoStopAdapter());

        public bool IsSupported => false;

        public bool Enable() => false;
    }
}
