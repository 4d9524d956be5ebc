using System;
using System.Xml.Linq;
using Norrano.Xml;
using Norrano.EnvironmentControl.Common.Mainboard;

namespace Norrano.EnvironmentControl.Mainboard
{
    public static class MotherboardInfoConverter
    {
        /// <summary>
        /// Always resets pXmlText to an empty string first, so a null information yields an empty
        /// string instead of leaving the caller's old text.
        /// </summary>
        public static void ToXml(MotherboardInfo information, ref string pXmlText)
        {
            pXmlText = string.Empty;
            if (information == null)
            {
                return;
            }
            try
            {
                pXmlText = XmlGenerater.ToXmlString<MotherboardInfo>(information);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// An empty xmlText leaves pInformation unchanged; a null xmlText throws on the Length
        /// check, and malformed XML throws from XElement.Parse.
        /// </summary>
        public static void ToObject(string xmlText, ref MotherboardInfo pInformation)
        {
            if (xmlText.Length == 0)
            {
                return;
            }
            try
            {
                XElement data = XElement.Parse(xmlText);
                pInformation = XmlGenerater.FromXElement<MotherboardInfo>(data);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
