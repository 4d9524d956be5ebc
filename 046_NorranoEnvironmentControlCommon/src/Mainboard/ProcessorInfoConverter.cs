using System;
using System.Xml.Linq;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// ProcessorInfo to and from its XML text (045's SystemInfoWinRegistry caches it so); as 040's
    /// converter for its own ProcessorInfo.
    /// </summary>
    public static class ProcessorInfoConverter
    {
        public static void ToXml(ProcessorInfo information, ref string pXmlText)
        {
            pXmlText = String.Empty;

            // A null object yields an empty string rather than an exception.
            if (information == null)
            { return; }

            pXmlText = XmlGenerater.ToXmlString<ProcessorInfo>(information);
        }

        public static void ToObject(string xmlText, ref ProcessorInfo pinformation)
        {
            // An empty string leaves pinformation untouched.
            if (xmlText.Length == 0)
            { return; }

            XElement newValueElement = XElement.Parse(xmlText);
            pinformation = XmlGenerater.FromXElement<ProcessorInfo>(newValueElement);
        }
    }
}
