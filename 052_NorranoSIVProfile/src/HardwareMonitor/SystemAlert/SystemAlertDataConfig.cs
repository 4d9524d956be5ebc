/*
 * Stored form of one alert setting. Its limits live in a SelectionRange as scaled values with a
 * Precision, SelectingRangeType says which bound or bounds apply, and a ValueRange describes the
 * allowed span and step. It supports copying by Clone, lookup in a list by title or device UUID,
 * and full field-by-field comparison through Equals.
 */
using Norrano.EnvironmentControl.Common;
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.Generic;
	using System.Globalization;

    [Serializable()]
    public class SystemAlertDataConfig: SystemAlertDataConfigBase, IEquatable<SystemAlertDataConfig>
    {
		#region _Private_ Member Variables
		/// <summary>
		/// Returned by both IndexOf overloads when the list is empty or has no match.
		/// </summary>
		private const int VAL_DATANOTFOUND = -1;
        #endregion Private Member Variables

        #region Constructors
        /// <summary>
        /// A new config defaults to UpperLimit and gets fresh range objects, so Clone and Equals
        /// can dereference them unless a caller later sets them to null.
        /// </summary>
        public SystemAlertDataConfig()
		{
            SelectingRangeType    = TuningSelectingRangeTypes.UpperLimit;
            SelectionRange        = new TuningSelectingRange();
            ValueRange            = new TuningValueRange();
        }
        #endregion Constructors
        #region Public properties
        public TuningSelectingRangeTypes  SelectingRangeType     { get; set; }
        public TuningSelectingRange       SelectionRange         { get; set; }
        public TuningValueRange           ValueRange { get; set; }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Both range objects are copied through their own Clone, so editing the copy's ranges
        /// leaves this instance's ranges unchanged.
        /// </summary>
        public object Clone()
        {
            SystemAlertDataConfig clone = new SystemAlertDataConfig()
            {
                Title              = this.Title,
                DeviceUUID         = this.DeviceUUID,
                Type               = this.Type,
                EnableAudio        = this.EnableAudio,
                ReadOnly           = this.ReadOnly,
                DisplayItem        = this.DisplayItem,
                SequenceNumber     = this.SequenceNumber,
                Unit               = this.Unit,
                SelectingRangeType = this.SelectingRangeType,
                SelectionRange     = (TuningSelectingRange) this.SelectionRange.Clone(),
                ValueRange         = (TuningValueRange) this.ValueRange.Clone(),
            };

            return clone;
		}
		/// <summary>
		/// Case-insensitive, invariant-culture title search that returns the first match or -1. A
		/// null list throws on Count.
		/// </summary>
		public static int IndexOf(string targetTitle, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
		{
			int   nReturn          = 0;
			bool  boolIndexFound = false;
            
			if (pSystemAlertDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach(SystemAlertDataConfig dataConfig in pSystemAlertDataConfigs)
			{
				if(String.Compare(targetTitle, dataConfig.Title, true, CultureInfo.InvariantCulture) != 0)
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

			if(boolIndexFound == false)
			{
				nReturn = VAL_DATANOTFOUND;
			}

			return nReturn;
		}
		/// <summary>
		/// Returns the first index with a matching DeviceUUID, or -1. ToDataConfig relies on this
		/// to pick which stored entry to update.
		/// </summary>
		public static int IndexOf(UInt16 deviceUUID, ref List<SystemAlertDataConfig> pSystemAlertDataConfigs)
		{
			int nReturn          = 0;
			bool boolIndexFound = false;

			if (pSystemAlertDataConfigs.Count == 0)
			{
				nReturn = VAL_DATANOTFOUND;
				return nReturn;
			}

			foreach (SystemAlertDataConfig dataConfig in pSystemAlertDataConfigs)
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
        #endregion Public methods
        #region Implicit interface implementation
        // The following methods are compare all members
        public bool Equals(SystemAlertDataConfig other)
        {
            // Every field must match. A null other throws at the first access.
            bool bReturn = false;

            // Title and Unit ignore case, so "C" and "c" count as the same unit.
            if (String.Compare(this.Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
            {
                return bReturn; 
            }
            if (this.DeviceUUID != other.DeviceUUID)
            {
                return bReturn;
            }
            if (this.Type != other.Type)
            {
                return bReturn;
            }
            if (this.EnableAudio != other.EnableAudio)
            {
                return bReturn;
            }
            if (this.ReadOnly != other.ReadOnly)
            {
                return bReturn;
            }
            if (this.DisplayItem != other.DisplayItem)
            {
                return bReturn;
            }
            if (this.SequenceNumber != other.SequenceNumber)
            {
                return bReturn;
            }
            if (String.Compare(this.Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0)
            {
                return bReturn;
            }
            // For addtional data 
            if (this.SelectingRangeType != other.SelectingRangeType)
            {
                return bReturn;
            }
            // Range equality is delegated to the range types' own Equals.
            if (this.SelectionRange.Equals(other.SelectionRange) == false)
            {
                return bReturn;
            }
            
            if (this.ValueRange.Equals(other.ValueRange) == false)
            {
                return bReturn;
            }
            bReturn = true;

            return bReturn;
            
        }


        #endregion Implicit interface implementation
    }
}
