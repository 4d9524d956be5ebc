/*
 * Holds a board's model and BIOS version and converts them to and from XML text through
 * XmlGenerater.
 */
using Norrano.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace Norrano.VeldeNo.Mainboard
{
    public class MotherboardInfo
    {
        public string Model { get; set; }
        public string BiosVersion { get; set; }

    }

    public static class MotherboardInfoConverter
    {
        /// <summary>
        /// A null object yields an empty string rather than an exception.
        /// </summary>
        public static void ToXml(MotherboardInfo information, ref string pXmlText) {
            pXmlText = string.Empty;
            if (information == null) {
                return;
            }
            try {
                pXmlText = XmlGenerater.ToXmlString<MotherboardInfo>(information);
            }
            catch {
                throw;
            }
        }
        /// <summary>
        /// Empty text returns early and leaves pInformation as the caller passed it. Malformed XML
        /// makes XElement.Parse throw, and the catch rethrows that exception unchanged.
        /// </summary>
        public static void ToObject(string xmlText, ref MotherboardInfo pInformation) {
            if (xmlText.Length == 0) {
                return;
            }

            try {
                XElement xElem = XElement.Parse(xmlText);
                pInformation = XmlGenerater.FromXElement<MotherboardInfo>(xElem);
            }
            catch {
                throw;
            }
        }
    }
}
