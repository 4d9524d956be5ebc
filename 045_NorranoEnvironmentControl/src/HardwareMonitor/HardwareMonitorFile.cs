/*
 * Hands saving, loading and string conversion of a HardwareMonitoredDataCollection to the internal
 * HardwareMonitoredDataFile, creating a fresh instance on each call; any exception it raises
 * reaches the caller unchanged.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Runtime.CompilerServices;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
	public class HardwareMonitorFile
	{
		public HardwareMonitorFile()
		{
		}

		/// <summary>
		/// The file is rewritten from the collection; an empty path or an empty collection makes
		/// Write throw.
		/// </summary>
		public void SaveXML(string xmlFilePath, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
		{
			HardwareMonitoredDataFile hardwareMonitoredDataFile = new HardwareMonitoredDataFile(xmlFilePath);
			try
			{
				hardwareMonitoredDataFile.Write(ref pHwMonitoredDatas);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Replaces the collection's contents with the items held in the file.
		/// </summary>
		public void LoadXML(string xmlFilePath, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
		{
			HardwareMonitoredDataFile hardwareMonitoredDataFile = new HardwareMonitoredDataFile(xmlFilePath);
			try
			{
				hardwareMonitoredDataFile.Read(ref pHwMonitoredDatas);
			}
			catch
			{
				throw;
			}
		}

		public void ConvertToXmlFormat(ref HardwareMonitoredDataCollection sourceDatas, out string xmlDataBuffer)
		{
			try
			{
				// The parameterless constructor sets an empty path, which is fine here because
				// only Read and Write check the path.
				HardwareMonitoredDataFile hardwareMonitoredDataFile = new HardwareMonitoredDataFile();
				hardwareMonitoredDataFile.ConvertToXmlFormat(ref sourceDatas, out xmlDataBuffer);
			}
			catch
			{
				throw;
			}
		}
	}
}
