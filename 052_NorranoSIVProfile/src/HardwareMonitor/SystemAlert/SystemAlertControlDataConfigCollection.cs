/*
 * Observable list of control-form alert configs, with static lookups that return the first index
 * matching a device UUID or a title.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.ObjectModel;

    [Serializable()]
    public class SystemAlertControlDataConfigCollection : ObservableCollection<SystemAlertControlDataConfig>
	{
		#region _Private_ Member Variables
		/// <summary>
		/// Returned by both IndexOf overloads for an empty collection or a failed search.
		/// </summary>
		private const int VAL_DATANOTFOUND = -1;
		#endregion Private Member Variables
		#region Constructors
		#endregion Constructors

		#region Public Properties
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// Walks the collection in order and returns the position of the first entry with this
		/// DeviceUUID. It returns -1 when the collection is empty or nothing matches.
		/// </summary>
		public static int IndexOf(UInt16 deviceUUID, ref SystemAlertControlDataConfigCollection pSystemAlertControlDataConfigs)
		{
			int    nReturn       = 0;
			bool   boolIndexFound = false;

			if (pSystemAlertControlDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach (SystemAlertControlDataConfig dataConfig in pSystemAlertControlDataConfigs)
			{
				if (dataConfig.DeviceUUID != deviceUUID)
				{
					nReturn++;
					continue;
				}
				else
				{
					boolIndexFound = true;
					break;
				}
			}

			if (boolIndexFound == false)
			{
				nReturn = VAL_DATANOTFOUND;
			}

			return nReturn;
		}
		/// <summary>
		/// Unlike the list lookups in the config classes, this compares titles with !=, so the
		/// match is ordinal and case-sensitive. "cpu" does not find "CPU".
		/// </summary>
		public static int IndexOf(string deviceTitle, ref SystemAlertControlDataConfigCollection pSystemAlertControlDataConfigs)
		{
			int nReturn = 0;
			bool boolIndexFound = false;

			if (pSystemAlertControlDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach (SystemAlertControlDataConfig dataConfig in pSystemAlertControlDataConfigs)
			{
				if (dataConfig.Title != deviceTitle)
				{
					nReturn++;
					continue;
				}
				else
				{
					boolIndexFound = true;
					break;
				}
			}

			if (boolIndexFound == false)
			{
				nReturn = VAL_DATANOTFOUND;
			}

			return nReturn;
		}
		#endregion Public Methods

		#region _Private_ Methods
		#endregion Private Methods
	}
}
