/*
 * Turns capability bits into switch-support application IDs, and builds two lists that stay
 * aligned: the IDs and their descriptions. Both GetSwitchSupportApplicationID overloads test bit
 * 0x01 of Capability. When the bit is set they add 0x80000000 to ApplicationID, so the high bit
 * marks a switch entry apart from the plain ID. Parse4SwitchSupportApplicationID calls the
 * description overload for each row and treats a zero result as the signal to skip that row.
 */
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Data
{
	public static class GAS1PowerConverter
	{
		/// <summary>
		/// USBスイッチに対応している
		/// </summary>
		private const uint VAL_CAPABILITY_USB_SWITCH_SUPPORTED = 0x01;
		/// <summary>
		/// テキスト OFF
		/// </summary>
		private const string TXT_PARAMETER_OFF = "Off";
		/// <summary>
		/// テキスト ON
		/// </summary>
		private const string TXT_PARAMETER_ON = "On";
		/// <summary>
		/// アプリケーションIDの加算値
		/// </summary>
		/// <remarks>
		/// 通常のアプリケーションIDを加算して保存(En/Dis より、加算値で判別する)
		/// </remarks>
		private const uint VAL_APPLICATION_ID_ADDITION = 0x80000000;

		/// <summary>
		/// USBスイッチ対応
		/// </summary>
		public static uint UsbSwitchCapability { get { return (VAL_CAPABILITY_USB_SWITCH_SUPPORTED); } }
		/// <summary>
		/// テキスト OFF
		/// </summary>
		public static string OffText { get { return (TXT_PARAMETER_OFF); } }
		/// <summary>
		/// テキスト ON
		/// </summary>
		public static string OnText { get { return (TXT_PARAMETER_ON); } }



		/// <summary>
		/// スイッチサポート機能のアプリケーションIDを返す
		/// </summary>
		/// <param name="sourceData"></param>
		/// <param name="targetApplicationID"></param>
		/// <remarks>
		/// 適用バッファの解析
		/// サーバー向けのホストが必要なデータ機構
		/// 通常のアプリケーションIDを加算して保存(En/Dis より、加算値で判別する)
		/// </remarks>
		public static bool GetSwitchSupportApplicationID(VoltageConfiguration sourceData, out uint targetApplicationID)
		{
			bool isSuccess = false;

			// The out value is zeroed before the capability test, so a caller that ignores the
			// bool still sees 0 when the bit is missing.
			targetApplicationID = 0;

			// USB-Switch サポート機能があるかどうか
			if ((sourceData.Capability & VAL_CAPABILITY_USB_SWITCH_SUPPORTED) != VAL_CAPABILITY_USB_SWITCH_SUPPORTED)
			{
				return (isSuccess);
			}

			// For example, ApplicationID 27 (0x1B) becomes 0x8000001B.
			targetApplicationID = sourceData.ApplicationID + VAL_APPLICATION_ID_ADDITION;

			isSuccess = true;

			return (isSuccess);
		}

		public static bool GetSwitchSupportApplicationID(VoltageDeviceDescription sourceData, out uint targetApplicationID)
		{
			bool isSuccess = false;

			targetApplicationID = 0;

			// USB-Switch サポート機能があるかどうか
			if ((sourceData.Capability & VAL_CAPABILITY_USB_SWITCH_SUPPORTED) != VAL_CAPABILITY_USB_SWITCH_SUPPORTED)
			{
				return (isSuccess);
			}

			// Same offset as the VoltageConfiguration overload; Parse4SwitchSupportApplicationID
			// relies on this overload.
			targetApplicationID = sourceData.ApplicationID + VAL_APPLICATION_ID_ADDITION;

			isSuccess = true;

			return (isSuccess);
		}



		/// <summary>
		/// Application ID の対応表から、サポートしているスイッチ機能格納デバイスと
		/// 対応表を生成する
		/// </summary>
		/// <param name="baseTable"></param>
		/// <param name="switchApplicationIDtAble"></param>
		public static void Parse4SwitchSupportApplicationID(List<VoltageDeviceDescription> baseTable, ref List<uint> switchApplicationIDtAble,
															ref List<VoltageDeviceDescription> confirmmVoltageConfigurations)
		{
			// A null ID list returns before anything is touched, so the description list is left
			// as it was. A null description list returns only after the ID list has been cleared.
			if (switchApplicationIDtAble == null) { return; }
			if (switchApplicationIDtAble.Count > 0) { switchApplicationIDtAble.Clear(); }

			if (confirmmVoltageConfigurations == null) { return; }
			if (confirmmVoltageConfigurations.Count > 0) { confirmmVoltageConfigurations.Clear(); }


			// With no source rows, both output lists end up empty.
			if (baseTable == null || baseTable.Count == 0) { return; }

			foreach(VoltageDeviceDescription description in baseTable)
			{
				uint applicationID = 0;

				// Rows without dependent items are never offered for the switch, even when their
				// capability bit is set.
				if (description.DependentItems == null) { continue; }
				if (description.DependentItems.Count == 0) { continue; }

				GetSwitchSupportApplicationID(description, out applicationID);

				// The bool result is not read; the zeroed out value stands for failure instead.
				if (applicationID == 0) { continue; }

				// confirmmVoltageConfigurations receives each description that supports the switch.
				switchApplicationIDtAble.Add(applicationID);
				// Adding to both lists in the same step keeps them aligned, so index i of the ID
				// list belongs to description i.
				confirmmVoltageConfigurations.Add(description);
			}
		}
	}
}
