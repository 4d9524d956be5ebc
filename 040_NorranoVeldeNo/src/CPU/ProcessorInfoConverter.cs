/*
 * Converts a ProcessorInfo to XML text and back through XmlGenerater. A null object yields an
 * empty string, and an empty string leaves the target object unchanged.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

using Norrano.Xml;

namespace Norrano.VeldeNo.CPU
{
    public static class ProcessorInfoConverter
    {
        public static void ToXml(ProcessorInfo information, ref string pXmlText)
        {
            pXmlText = System.String.Empty;

            if(information == null)
            {return;}        

            try
            {
                pXmlText = XmlGenerater.ToXmlString<ProcessorInfo>(information);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void ToObject(string xmlText, ref ProcessorInfo pinformation)
        {
            if(xmlText.Length == 0)
            {return;}

            try
            {
                // The text is parsed into an XElement first, so malformed XML throws before
                // deserialization starts.
                XElement newValueElement = XElement.Parse(xmlText);
                pinformation = XmlGenerater.FromXElement<ProcessorInfo>(newValueElement);
            }
            catch(Exception)
            {
                throw;
            }
        }

    }
}
