using System;

namespace Norrano.WmiAcpi.PowerManagement
{
	/// <summary>
	/// パワーマネージメント で使用するデバイス バスタイプ
	/// </summary>
	[Flags]
	internal enum VoltageBusTypes
	{
		/// <summary>
		/// These are flag bits, so SMBus | I2C (0b11) is a valid combination, and None is 0.
		/// </summary>
		None	 = 0b_00,
		SMBus	 = 0b_01,
		I2C		 = 0b_10,
	}


	/// <summary>
	/// Reports a board-wide bus type through Flags and a per-application-ID bus type through
	/// ToBusType.
	/// </summary>
	internal interface IVoltageDeviceBusHelper
	{
		/// <summary>
		/// すべてのパワーマネージメント設定デバイスについて、全体のバスタイプを取得する
		/// </summary>
		/// <returns></returns>
		VoltageBusTypes Flags
		{
			get;
		}

		/// <summary>
		/// アプリケーションコードと機種別情報から、デバイスのバスタイプを返す
		/// </summary>
		/// <param name="targetApplicationID"></param>
		/// <returns></returns>
		VoltageBusTypes ToBusType(uint targetApplicationID);
	}
}
