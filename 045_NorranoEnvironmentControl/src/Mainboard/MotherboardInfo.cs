using System;
using System.Xml.Linq;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Mainboard
{
    /// <summary>
    /// Mainboard model and BIOS version as converted to and from XML by MotherboardInfoConverter.
    /// </summary>
    public class MotherboardInfo
    {
        /// <summary>
        /// Mainboard's model name.
        /// </summary>
        public string Model
        {
            get;
            set;
        }
        /// <summary>
        /// Mainboard's BIOS version.
        /// </summary>
        /// <value>The Bios version of mainboard.</value>
        public string BiosVersion
        {
            get;
            set;
        }
    }
}
