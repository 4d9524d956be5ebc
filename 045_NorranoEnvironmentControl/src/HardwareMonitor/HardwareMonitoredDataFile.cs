/*
 * Turns a HardwareMonitoredDataCollection into XML and back, either as a hidden file on disk or as
 * a string. Writing builds an XElement tree by hand, with one child per item holding Type, Title,
 * Value, Unit, DetectionTime, DeviceUUID and DisplayItem elements. Reading passes each child of
 * the root to XmlSerializer for HardwareMonitoredData. The path is set once in the constructor and
 * stored in the base class's FilePath, and the two string conversions do not use it.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Xml;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
	internal class HardwareMonitoredDataFile : XmlBaseFile
	{
		public HardwareMonitoredDataFile()
			: this(string.Empty)
		{
		}

		public HardwareMonitoredDataFile(string filePath)
		{
			base.FilePath = filePath;
		}

		public void Read(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
		{
			// An empty path and a missing file both raise the same FileNotFoundException.
			if (base.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}
			if (!File.Exists(base.FilePath))
			{
				throw new FileNotFoundException();
			}
			// The collection is emptied before parsing, so if loading or deserializing fails
			// partway through, the caller is left with an empty or partly filled collection rather
			// than its old contents.
			if (pHwMonitoredDatas.Count > 0)
			{
				pHwMonitoredDatas.Clear();
			}
			try
			{
				// Only direct children of the root are read, and the root's name is not checked.
				XElement[] elements = XElement.Load(base.FilePath).Elements().ToArray();
				foreach (XElement pElement in elements)
				{
					HardwareMonitoredData item = DeSerializer(pElement);
					pHwMonitoredDatas.Add(item);
				}
			}
			catch
			{
				throw;
			}
		}

		public void Write(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
		{
			if (base.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}
			// An empty collection is refused rather than written as an empty root, so an existing
			// file stays as it was.
			if (pHwMonitoredDatas.Count == 0)
			{
				throw new ArgumentException();
			}
			try
			{
				XElement xElement = new XElement("HardwareMonitoredDatas");
				foreach (HardwareMonitoredData pHwMonitoredData in pHwMonitoredDatas)
				{
					// Read deserializes these item elements with XmlSerializer, so the item and
					// child names must stay in step with how HardwareMonitoredData is serialized.
					XElement xElement2 = new XElement("HardwareMonitoredData", new XElement("Type", pHwMonitoredData.Type), new XElement("Title", pHwMonitoredData.Title), new XElement("Value", pHwMonitoredData.Value), new XElement("Unit", pHwMonitoredData.Unit), new XElement("DetectionTime", pHwMonitoredData.DetectionTime), new XElement("DeviceUUID", pHwMonitoredData.DeviceUUID), new XElement("DisplayItem", pHwMonitoredData.DisplayItem));
					xElement.Add(xElement2);
				}
				// The old file is deleted only after the new one was saved to a temporary file.
				string tempPath = base.FilePath + ".tmp";
				xElement.Save(tempPath);
				// The old file is deleted first because File.Move(string, string) throws if the
				// target already exists.
				if (File.Exists(base.FilePath))
				{
					File.Delete(base.FilePath);
				}
				File.Move(tempPath, base.FilePath);
				// The file is marked hidden after every write, and the check skips setting the
				// attribute when it is already there.
				if ((File.GetAttributes(base.FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
				{
					File.SetAttributes(base.FilePath, File.GetAttributes(base.FilePath) | FileAttributes.Hidden);
				}
			}
			catch
			{
				throw;
			}
		}

		public void ConvertToXmlFormat(ref HardwareMonitoredDataCollection sourceCollection, out string xmlDataBuffer)
		{
			xmlDataBuffer = string.Empty;
			// No path is checked here; an empty collection still raises ArgumentException and
			// leaves the buffer empty.
			if (sourceCollection.Count == 0)
			{
				throw new ArgumentException();
			}
			try
			{
				XElement xElement = new XElement("HardwareMonitoredDatas");
				xmlDataBuffer = string.Empty;
				foreach (HardwareMonitoredData item in sourceCollection)
				{
					// Here each item element takes the root's name, unlike in Write;
					// ConvertXmlToCollection renames the items before deserializing them.
					XElement xElement2 = new XElement("HardwareMonitoredDatas", new XElement("Type", item.Type), new XElement("Title", item.Title), new XElement("Value", item.Value), new XElement("Unit", item.Unit), new XElement("DetectionTime", item.DetectionTime), new XElement("DeviceUUID", item.DeviceUUID), new XElement("DisplayItem", item.DisplayItem));
					xElement.Add(xElement2);
				}
				xmlDataBuffer = xElement.ToString();
			}
			catch
			{
				throw;
			}
		}

		public void ConvertXmlToCollection(string xmlDataBuffer, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
		{
			// Items are appended, because unlike Read this method does not clear the collection
			// first, and a malformed string makes Parse throw before anything is added.
			XElement xElement = XElement.Parse(xmlDataBuffer);
			XElement[] elements = xElement.Elements().ToArray();
			foreach (XElement pElement in elements)
			{
				// Items may carry the root name (see ConvertToXmlFormat), so they are given the
				// item name that the serializer expects.
				pElement.Name = "HardwareMonitoredData";
				HardwareMonitoredData item = DeSerializer(pElement);
				pHwMonitoredDatas.Add(item);
			}
		}

		private HardwareMonitoredData DeSerializer(XElement element)
		{
			// A new serializer is built for each element.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(HardwareMonitoredData));
			return (HardwareMonitoredData)xmlSerializer.Deserialize(element.CreateReader());
		}
	}
}
