/*
 * Holds a smart-fan profile modulator and a profile manager, which InitObjects creates on demand.
 * Each field is filled only while it is null, so repeated calls keep the existing instances.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    using System.Xml.Serialization;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;


    public class SmartFanControl
    {
        /// <summary>
        /// Both managers stay null until InitObjects runs, so code that reads them must not assume
        /// they exist.
        /// </summary>
        private SmartFanConfigProfileModulator m_smartFanConfigProfileMgr = null;
        private SmartFanConfigProfileManager m_fanProfileMgr = null;

        //
        //  Class constructor.
        //
        public SmartFanControl()
        {
        }

        //
        //  Sets the fan profile level.
        //
        public void SetLevel(SmartFanLevels newFanLevel)
        {
        }

        private void InitObjects()
        {
            // Validates
            if (this.m_smartFanConfigProfileMgr == null)
            {
                // Creates
                this.m_smartFanConfigProfileMgr = new SmartFanConfigProfileModulator();
            }

            // Validates
            if (this.m_fanProfileMgr == null)
            {
                // Creates
                this.m_fanProfileMgr = new SmartFanConfigProfileManager();
            }
        }
    }
}
