/*
 * Matches PhysicalMemoryKabylake: it inherits PhysicalMemorySkylake unchanged and only calls the
 * base constructor.
 */
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    class PhysicalMemoryKabylakeX : PhysicalMemorySkylake
    {
        public PhysicalMemoryKabylakeX()
            : base()
        {
        }
    }
}
