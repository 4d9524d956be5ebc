namespace Norrano.WmiAcpi.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// The one shared Auto Fan Stop manager (045's AutoFanStopWmixxRegulator reads
    /// GAS1AutoFanStopManagement.Instance): the firmware instance name and capability are read
    /// once, on first use.
    /// </summary>
    public partial class GAS1AutoFanStopManagement
    {
        private static volatile GAS1AutoFanStopManagement m_instance = null;

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the shared instance
        /// </summary>
        public static GAS1AutoFanStopManagement Instance
        {
            get
            {
                // Double-Checked Locking pattern
                if (m_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new GAS1AutoFanStopManagement();
                        }
                    }
                }

                return m_instance;
            }
        }
    }
}
