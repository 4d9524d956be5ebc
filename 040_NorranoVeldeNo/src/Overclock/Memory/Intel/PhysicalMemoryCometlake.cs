/*
 * Adds no members or overrides, so it behaves exactly like the PhysicalMemoryCoffeelake class it
 * inherits from.
 */
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    class PhysicalMemoryCometlake : PhysicalMemoryCoffeelake
    {
        public PhysicalMemoryCometlake() {
        }
    }
}
