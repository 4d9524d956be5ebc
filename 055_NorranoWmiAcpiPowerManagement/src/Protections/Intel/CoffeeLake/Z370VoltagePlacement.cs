/*
 * Supplies the fixed Z370 list of fifteen power-management entries. The same IDs, Types and order
 * appear in the X299G, TRX50, X570 and X670 lists. Here each entry is built through separate
 * property assignments rather than an object initializer. The literal IDs equal protected
 * constants of IntelBaseFaultProtectionPlacement.
 */
using System;

using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Intel.CoffeeLake
{
	/// <summary>
	/// Z370 の Power Manager を管理する
	/// </summary>
	internal class Z370VoltagePlacement : IntelBaseFaultProtectionPlacement
	{
		/// <summary>
		/// A null list gives false. Any other list is emptied, refilled in place without replacing
		/// the reference, and true is returned.
		/// </summary>
		public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
		{
			bool isSuccess = false;

			if (pVoltageDeviceDescriptions == null) { return (isSuccess); }
			// Emptying first stops repeated calls from appending a second set of fifteen.
			if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

			// Voltage Protection
			// ... CPU LL(27)、GFX LL(77)、CPU VOVP(29)、GFX VOVP(78)、DDR AB LL(52)の設定
			VoltageDeviceDescription deviceDescription = new VoltageDeviceDescription();
			// Only ApplicationID and Type are assigned. DependentItems keeps its default, and
			// GAS1PowerConverter.Parse4SwitchSupportApplicationID drops a row whose DependentItems
			// is null or empty.
			deviceDescription.ApplicationID	= 27;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Voltage;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			// A new instance is required before each assignment. Reusing the previous object would
			// put the same reference in the list again, and the next assignments would overwrite
			// the entries already added.
			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 77;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Voltage;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 29;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Voltage;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 78;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Voltage;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 52;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Voltage;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			// No heading marks it, but from here the entries switch to PP_Phase: 34, 79, 36 and
			// 107.
			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 34;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Phase;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 79;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Phase;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 36;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Phase;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 107;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Phase;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			// Frequency
			// ... CPUクロック(38)、GFXクロック(80)、DDR ABクロック(60)、VDDQQ ABクロック(108)、CPU CLK(45)、VAXG(118) の設定
			deviceDescription				= new VoltageDeviceDescription();
			// The PP_Frequency group follows, six entries from 38 through 118.
			deviceDescription.ApplicationID = 38;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 80;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 60;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 108;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 45;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			deviceDescription				= new VoltageDeviceDescription();
			deviceDescription.ApplicationID = 118;
			deviceDescription.Type			= VoltageConfigurationTypes.PP_Frequency;
			pVoltageDeviceDescriptions.Add(deviceDescription);

			// Reached on every call with a non-null list.
			isSuccess = true;
			return (isSuccess);
		}
	}
}
