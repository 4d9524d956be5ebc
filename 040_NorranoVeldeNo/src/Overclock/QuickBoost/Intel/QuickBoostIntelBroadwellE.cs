/*
 * Adds no members of its own, so all behavior comes from QuickBoostIntelHaswellE.
 */
using Norrano.ComputerSystemHardware.Processor;
using Norrano.VeldeNo.EasyFunctions;


namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    internal class QuickBoostIntelBroadwellE : QuickBoostIntelHaswellE
    {
        /// <summary>
        /// Chains to the other constructor, passing null as the control object.
        /// </summary>
        public QuickBoostIntelBroadwellE() : this(null) { }

        public QuickBoostIntelBroadwellE(OverclockAdvancedControl oOverclockAdvancedManager) : base(oOverclockAdvancedManager) { }
    }
}
