/*
 * Supplies the fixed X670 list of fifteen power-management entries. Each is a new
 * VoltageDeviceDescription with only an application ID and a Type. The literal IDs equal protected
 * constants of AmdBaseFaultProtectionPlacement. The same IDs, Types and order appear in the TRX50,
 * X570, X299G and Z370 lists, while TRX40 adds 53, 37, 120 and 119.
 */
using System;

using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Amd.AM4
{
	/// <summary>
	/// X670 の Power Manager を管理する
	/// </summary>
	internal class X670VoltagePlacement : AmdBaseFaultProtectionPlacement
	{
		/// <summary>
		/// A null list gives false. Any other list is cleared, refilled in place without replacing
		/// the reference, and true is returned.
		/// </summary>
		public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
		{
			bool isSuccess = false;

			if (pVoltageDeviceDescriptions == null) { return (isSuccess); }
			// The clear keeps repeated calls from piling up duplicate entries.
			if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

			// Voltage
			// ... CPU LL(27)、GFX LL(77)、CPU VOVP(29)、GFX VOVP(78)、DDR AB LL(52)の設定
			VoltageDeviceDescription description = null;
			// The order is five PP_Voltage entries, four PP_Phase, then six PP_Frequency.
			description = new VoltageDeviceDescription() { ApplicationID = 27, Type = VoltageConfigurationTypes.PP_Voltage };
			// DependentItems is left at its default, which decides whether
			// GAS1PowerConverter.Parse4SwitchSupportApplicationID keeps these rows.
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 77, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 29, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 78, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 52, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);

			// Phase Control
			// ... CPU OCP(34)、GPU OCP(79)、DDR AB OCP(36)、VDDQQ AB OCP(107)の設定
			description = new VoltageDeviceDescription() { ApplicationID = 34, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 79, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 36, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 107, Type = VoltageConfigurationTypes.PP_Phase };
			// The phase group ends at 107; the C/D channel entries 37 and 120 are not part of this
			// board's list.
			pVoltageDeviceDescriptions.Add(description);

			// Frequency
			// ... CPUクロック(38)、GFXクロック(80)、DDR ABクロック(60)、VDDQQ ABクロック(108)、CPU CLK(45)、VAXG(118) の設定
			description = new VoltageDeviceDescription() { ApplicationID = 38, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 80, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 60, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 108, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 45, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 118, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);

			// Every call with a non-null list ends here with true.
			isSuccess = true;
			return (isSuccess);
		}
	}
}
