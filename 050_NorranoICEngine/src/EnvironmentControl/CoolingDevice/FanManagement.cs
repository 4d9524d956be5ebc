/*
 * Exposes a lazily created shared instance whose fan-management support flag is fixed at false.
 */
namespace Norrano.IC.Engine.EnvironmentControl.CoolingDevice
{
    public class FanManagement
    {
        private static FanManagement m_instance;

        public FanManagement() { }

        public static FanManagement Instance =>
            m_instance ?? (m_instance = new FanManagement());

        public bool IsSupported => false;
    }
}
