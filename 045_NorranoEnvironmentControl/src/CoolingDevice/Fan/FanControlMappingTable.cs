/*
 * Keeps an in-memory list of temperature inputs that only grows through Add, in call order and
 * with duplicates kept. The constructor also creates two empty integer lists next to it, and the
 * code shown never fills them.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
	using Common.CoolingDevice.Fan;
	using System.Collections.Generic;

	internal class FanControlMappingTable
	{
		private List<FanTemperatureInput> m_temperatureInputTable;
		private List<int> m_fanTachometerVirtual2physicalTable;
		private List<int> m_fanControlVirtual2physicalTable;

		public FanControlMappingTable()
		{
			m_temperatureInputTable = new List<FanTemperatureInput>();
			m_fanTachometerVirtual2physicalTable = new List<int>();
			m_fanControlVirtual2physicalTable = new List<int>();
		}

		public void Add(FanTemperatureInput newTemperatureInput)
		{
			m_temperatureInputTable.Add(newTemperatureInput);
		}

		public void GetTemperature(int index, out FanTemperatureInput pTemperatureInput)
		{
			pTemperatureInput = 0;
		}
	}

}
