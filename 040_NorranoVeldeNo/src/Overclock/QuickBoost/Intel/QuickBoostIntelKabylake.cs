/*
 * Adds no members of its own, so all behaviour comes from the inherited Skylake class, and both
 * constructors end in the base constructor.
 */
using Norrano.Win32.Processor;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    internal class QuickBoostIntelKabylake : QuickBoostIntelSkylake
    {
        /// <summary>
        /// Forwards null for both controls, leaving their handling to the base constructor.
        /// </summary>
        public QuickBoostIntelKabylake() : this(null, null)
        {
        }

        public QuickBoostIntelKabylake(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager) : base(oOverclockBasicManager, oOverclockAdvancedManager)
        {
        }
    }
}
