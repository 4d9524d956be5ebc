/*
 * Converts a collection of memory SPD records to an XML string and back. ToXml writes one SPDInfo
 * element per record under an SPDInfos root. ToSPDInfos parses such text and refills the caller's
 * collection, one item per converted child element.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Norrano.Xml;
namespace Norrano.ComputerSystemHardware.Memory
{
	public class MemorySPDInfoCollection:ObservableCollection<MemorySPDInfo>
	{
		public MemorySPDInfoCollection():base()
		{
		}
	}

	public static class SPDInfoConverter
	{
		static public void ToXml(ref MemorySPDInfoCollection sourceData,ref string destinationData)
		{
			if(sourceData==null)
				return;
			if(sourceData.Count==0)
				return;
			// The string is reset only after the null and empty checks, so an empty collection
			// leaves the caller's string unchanged.
			destinationData=string.Empty;
			try
			{
				XElement root=new XElement("SPDInfos");
				XElement x;
				foreach(MemorySPDInfo o in sourceData)
				{
					x=new XElement("SPDInfo",
							new XElement("Title",o.Title),
							new XElement("Capacity",o.Capacity),
							new XElement("Date",o.Date),
							new XElement("Manufacture",o.Manufacture),
							new XElement("MaxFrequency",o.MaxFrequency),
							new XElement("Type",o.Type),
							new XElement("SerialNumber",o.SerialNumber)
						);
					root.Add(x);
				}
				destinationData=root.ToString();
			}
			catch
			{
				throw;
			}
		}

		static public void ToSPDInfos(string xmlText,ref MemorySPDInfoCollection pSPDInfos)
		{
			if(xmlText.Length==0)
				return;
			if(pSPDInfos==null)
				return;
			// The collection is cleared before parsing, so if parsing throws, it stays empty.
			if(pSPDInfos.Count>0)
				pSPDInfos.Clear();
			try
			{
				XElement root=XElement.Parse(xmlText);
				MemorySPDInfo info;
				foreach(XElement xe in root.Elements())
				{
					info=XmlGenerater.FromXElement<MemorySPDInfo>(xe);
					// Child elements that convert to null are skipped.
					if(info!=null)
						pSPDInfos.Add(info);
				}
			}
			catch
			{
				throw;
			}
		}
	}
}
