/*
 * Adds nothing to PhysicalMemorySkylake; its constructor only forwards to the base constructor.
 */
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    class PhysicalMemoryKabylake : PhysicalMemorySkylake
    {
        public PhysicalMemoryKabylake()
            : base()
        {
        }
    }
}
