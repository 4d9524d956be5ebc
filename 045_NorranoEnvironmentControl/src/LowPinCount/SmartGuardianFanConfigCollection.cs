/*
 * Slope configs that SmartGuardianFanConfigFile reads from and writes to XML.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount
{
    public class SmartGuardianFanConfigCollection : List<SmartGuardianFanConfig>
    {
        public SmartGuardianFanConfigCollection()
        {
        }
    }
}
