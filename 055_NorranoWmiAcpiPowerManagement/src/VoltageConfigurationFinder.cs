using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// Looks up configurations by item id (used by 055 and 013).
    /// </summary>
    public static class VoltageConfigurationFinder
    {
        /// <summary>
        /// Index of the first configuration with this application id, or -1 when there is none
        /// (or no list).
        /// </summary>
        public static int IndexOf(List<VoltageConfiguration> sourceConfigurations, uint targetApplicationID)
        {
            if (sourceConfigurations == null)
            {
                return -1;
            }

            return sourceConfigurations.FindIndex(configuration => configuration != null && configuration.ApplicationID == targetApplicationID);
        }
    }
}
