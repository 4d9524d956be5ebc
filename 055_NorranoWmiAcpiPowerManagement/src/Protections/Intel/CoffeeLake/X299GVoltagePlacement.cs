/*
 * Supplies the fixed X299G list of fifteen power-management entries. Each is a new
 * VoltageDeviceDescription holding only an application ID and a Type. The literal IDs equal
 * protected constants of IntelBaseFaultProtectionPlacement. The IDs, Types and order match the
 * Z370 list and the TRX50, X570 and X670 lists.
 */
using System;

using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Intel.CoffeeLake
{
	/// <summary>
	/// Coffee Lake の X299GPower Manager を管理する
	/// </summary>
	internal class X299GVoltagePlacement : IntelBaseFaultProtectionPlacement
	{
		/// <summary>
		/// Returns false only for a null list. Otherwise the caller's list is cleared, refilled in
		/// place and true is returned; the reference is never swapped.
		/// </summary>
		public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
		{
			bool isSuccess = false;

			if (pVoltageDeviceDescriptions == null) { return (isSuccess); }
			// Clearing first keeps the result at fifteen entries across repeated calls.
			if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

			// Voltage
			// ... CPU LL(27)、GFX LL(77)、CPU VOVP(29)、GFX VOVP(78)、DDR AB LL(52)の設定
			VoltageDeviceDescription description = null;
			// Insertion order is five PP_Voltage entries, four PP_Phase, then six PP_Frequency;
			// nothing here sorts them.
			description = new VoltageDeviceDescription() { ApplicationID = 27, Type = VoltageConfigurationTypes.PP_Voltage };
			// DependentItems is not set, so GAS1PowerConverter.Parse4SwitchSupportApplicationID
			// keeps these rows only if that property's default is a non-empty list.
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
			// The phase group ends at 107, without C/D channel entries such as 37 or 120.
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

			// Every call with a non-null list reaches this point.
			isSuccess = true;
			return (isSuccess);
		}
	}
}
