/*
 * Feeds externally measured temperatures into the H2RAM smart-fan area. The constructor locates
 * the coordinate-system manager through the third-version finder and, if the manager supports the
 * area, exposes two inputs. Write forwards values to that manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	public class ITH2RamExternalDeviceTemperature : ExternalDeviceTemperatureBase
	{
		private ITH2RamSmartFanCoordinateSystemV0100 m_iteH2RamManager;

		public ITH2RamExternalDeviceTemperature()
		: base()
		{
			IT8XXXFinderEx2 finder = null;
			
			this.IsSupported = false;
			this.TemperatureInputCount = 0;
			
			finder = (IT8XXXFinderEx2)IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Third);
			if (finder==null)
				return;
			
			if (!finder.Find(out m_iteH2RamManager))
				return;
			
			this.IsSupported = m_iteH2RamManager.IsSupported;
			
			if (this.IsSupported)
			{
				// two GPU temperature inputs in the H2RAM.
				this.TemperatureInputCount = 2;
			}
		}

		/// <summary>
		/// Returns false for an empty list, an unsupported or unset manager, or zero inputs.
		/// Several entries are sorted by Index, and the first values up to the input count are sent
		/// as one list, e.g. indices 1, 0, 2 send the values of 0 and 1. A single entry is sent
		/// with its own index.
		/// </summary>
		public override Boolean Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas)
		{
			Boolean   isSucceeded=false;
			Int32     count=0;
			List<Int32>	  tempData=null;
			List<SmartFanTemperatureInputData> orderedList=null;
			
			if (newTemperatureInputDatas.Count==0)
				return isSucceeded;
			
			if (!this.IsSupported)
				return isSucceeded;
			
			if (this.TemperatureInputCount==0)
				return isSucceeded;
			
			if (m_iteH2RamManager==null)
				return isSucceeded;
			
			count = newTemperatureInputDatas.Count;
			if (count>this.TemperatureInputCount)
				count = this.TemperatureInputCount;
			
			if (newTemperatureInputDatas.Count>1)
			{
				orderedList = newTemperatureInputDatas.OrderBy(x => x.Index).ToList();
				
				tempData = new List<int>();
				for (Int32 i=0; i<count; i++)
					tempData.Add(orderedList[i].Value);
				
				isSucceeded = m_iteH2RamManager.SetGPUTemperature(tempData);
			}
			else
			{
				isSucceeded = m_iteH2RamManager.SetGPUTemperature(newTemperatureInputDatas[0].Index, newTemperatureInputDatas[0].Value);
			}
			
			return isSucceeded;
		}
	}
}
