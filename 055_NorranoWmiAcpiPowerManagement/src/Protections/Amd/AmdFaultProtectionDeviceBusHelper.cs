/*
 * Picks one bus type for the whole board from its group number and generation, then returns that
 * same type for any nonzero application ID.
 */
using System;
using Norrano.SystemInformation.Mainboard;


namespace Norrano.WmiAcpi.PowerManagement.Protections.Amd
{
	internal class AmdFaultProtectionDeviceBusHelper : VoltageDeviceBusHelperBase
	{
		public AmdFaultProtectionDeviceBusHelper()
		{
			ulong groupNunber = 0;
			int gen = 0;
			VoltageBusTypes busType = VoltageBusTypes.None;

			MotherboardGroupNumber.Instance.GetGroupNumber(out groupNunber);

			// A zero group number returns before Flags is set here. Otherwise generation 9 or
			// higher picks I2C, and anything lower, such as 8, picks SMBus.
			if (groupNunber == 0) { return; }

			// テーブル上に、互換用のPB番号を対処とする
			MotherboardGroupConverter.To(groupNunber, out gen);

			// 世代から振り分け
			if (9 <= gen) { busType = VoltageBusTypes.I2C; }
			else { busType = VoltageBusTypes.SMBus; }

			this.Flags = busType;
		}

		/// <summary>
		/// アプリケーションコードと機種別情報から、デバイスのバスタイプを返す
		/// </summary>
		/// <param name="targetApplicationID"></param>
		/// <returns></returns>
		public override VoltageBusTypes ToBusType(uint targetApplicationID)
		{
			VoltageBusTypes busType = VoltageBusTypes.None;

			if (targetApplicationID == 0) { return (busType); }
			if (Flags == VoltageBusTypes.None) { return (busType); }

			busType = Flags;

			return (busType);
		}

	}
}
