/*
 * Common contract for fan-speed profile stores: read, write and delete a FanSpeedDataCollection,
 * with Exists reporting false unless overridden.
 */
using Norrano.WinRegistry;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
	internal abstract class FanSpeedDataAccessBase
	{
		public abstract void Read(ref FanSpeedDataCollection pFanSpeedDatas);
		public abstract void Write(ref FanSpeedDataCollection pFanSpeedDatas);

		public abstract void Delete();

		public virtual bool Exists
		{
			get { return false; }
		}
	}
}
