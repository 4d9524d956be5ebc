/*
 * Supplies the fixed TRX40 list of nineteen power-management entries. Each entry is a new
 * VoltageDeviceDescription that holds only an application ID and one of three Types. The IDs are
 * written as literals but equal protected constants of AmdBaseFaultProtectionPlacement, for
 * example 27 for the CPU load line. Compared with the TRX50, X570 and X670 lists, this one also
 * carries 53, 37, 120 and 119.
 */
using System;

using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Amd.AM4
{
	/// <summary>
	/// TRX40 の Power Manager を管理する
	/// </summary>
	internal class TRX40VoltagePlacement : AmdBaseFaultProtectionPlacement
	{
		/// <summary>
		/// Fills the caller's list in place and never replaces the reference. It returns false only
		/// when the list is null; otherwise it returns true after all nineteen entries are added.
		/// </summary>
		public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
		{
			bool isSuccess = false;

			if (pVoltageDeviceDescriptions == null) { return (isSuccess); }
			// Clearing first means a second call yields the same nineteen entries rather than
			// thirty-eight.
			if (pVoltageDeviceDescriptions.Count > 0) { pVoltageDeviceDescriptions.Clear(); }

			// Voltage
			// ... CPU LL(27)、GFX LL(77)、CPU VOVP(29)、GFX VOVP(78)、DDR AB LL(52)、DDR CD LL(53)の設定
			VoltageDeviceDescription description = null;
			// Insertion order is six PP_Voltage entries, then six PP_Phase, then seven
			// PP_Frequency, and this method does not sort them. Each entry is a fresh object, so
			// no two list slots share one description.
			description = new VoltageDeviceDescription() { ApplicationID = 27, Type = VoltageConfigurationTypes.PP_Voltage };
			// No DependentItems are set here. GAS1PowerConverter.Parse4SwitchSupportApplicationID
			// keeps a row only when that property holds a non-empty list, so what it does with
			// these rows depends on that property's default.
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 77, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 29, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 78, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 52, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 53, Type = VoltageConfigurationTypes.PP_Voltage };
			pVoltageDeviceDescriptions.Add(description);

			// Phase Control
			// ... CPU OCP(34)、GPU OCP(79)、DDR AB OCP(36)、VDDQQ AB OCP(107)、DDR CD OCP(37)、VDDQQ CD OCP(120)の設定
			description = new VoltageDeviceDescription() { ApplicationID = 34, Type = VoltageConfigurationTypes.PP_Phase };
			// The phase group here includes both channel pairs: 36 and 107 for A/B, and 37 and 120
			// for C/D.
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 79, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 36, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 107, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 37, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);
			// 120 equals the base class constant for VDDQQ C/D overcurrent protection.
			description = new VoltageDeviceDescription() { ApplicationID = 120, Type = VoltageConfigurationTypes.PP_Phase };
			pVoltageDeviceDescriptions.Add(description);

			// Frequency
			// ... CPUクロック(38)、GFXクロック(80)、DDR ABクロック(60)、VDDQQ ABクロック(108)、VDDQQ CDクロック(119)、CPU CLK(45)、VAXG(118) の設定
			description = new VoltageDeviceDescription() { ApplicationID = 38, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 80, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 60, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 108, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			// 119 equals the base class constant for the VDDQQ C/D clock; no other AMD list here
			// adds it.
			description = new VoltageDeviceDescription() { ApplicationID = 119, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 45, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);
			description = new VoltageDeviceDescription() { ApplicationID = 118, Type = VoltageConfigurationTypes.PP_Frequency };
			pVoltageDeviceDescriptions.Add(description);

			// Every call with a non-null list reaches this point, because none of the filling
			// steps can report failure.
			isSuccess = true;
			return (isSuccess);
		}
	}
}
