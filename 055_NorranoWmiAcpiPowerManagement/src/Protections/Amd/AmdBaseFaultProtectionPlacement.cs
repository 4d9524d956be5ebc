#define USE_APPLICATON_ID
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Amd
{
	/// <summary>
	/// 基本的な電圧配置を記述しているデータ
	/// </summary>
	internal class AmdBaseFaultProtectionPlacement : EasyVoltagePlacementManagementBase
	{
		#region ... Fine Application ID ...
		#region >>> Oscillating Frequency <<<
		/// <summary>
		/// CPU の CLK (100MHZ)
		/// </summary>
		protected const uint APPID_CPU_PWM_FREQUENCY = 38;
		/// <summary>
		/// VTT の Clock (150kHz)
		/// </summary>
		protected const uint APPID_VTT_PWM_FREQUENCY = 59;
		/// <summary>
		/// iMC の Clock (150kHz)
		/// </summary>
		protected const uint APPID_IMC_PWM_FREQUENCY = 58;
		/// <summary>
		/// ドAMB(ABチャンネル)のクロック周波数 (150kHz)
		/// </summary>
		protected const uint APPID_DDR1_PWM_FREQUENCY = 60;
		/// <summary>
		/// DRAM(CDチャンネル)のクロック周波数 (150kHz)
		/// </summary>
		protected const uint APPID_DDR2_PWM_FREQUENCY = 61;
		/// <summary>
		/// VDDQ GFX VR PWM Clock Frequency (800kHz)
		/// </summary>
		protected const uint APPID_GFX_PWM_FREQUENCY = 80;
		/// <summary>
		/// VDDQQ(ABチャンネル)のクロック周波数 (150kHz)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_DDRVPP_AB_PWM_FREQUENCY = 108;
		/// <summary>
		/// VDDQQ(AB CDチャンネル)のクロック周波数 (150kHz)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_DDRVPP_CD_PWM_FREQUENCY = 119;
		#endregion

		#region >>> Overcurrent Protection <<<
		/// <summary>
		/// CPU の CLK (100/125/150/200/250/300/350/400MHZ)
		/// </summary>
		protected const uint APPID_CPU_PHASE_CONTROL = 45;
		/// <summary>
		/// CPU OCP (0~255)
		/// </summary>
		protected const uint APPID_CPU_OVERCURRENT_PROTECTION = 34;
		/// <summary>
		/// CPU IMC OCP (0~255)
		/// </summary>
		protected const uint APPID_IMC_OVERCURRENT_PROTECTION = 35;
		/// <summary>
		/// VTT OCP (0~255)
		/// </summary>
		protected const uint APPID_VTT_OVERCURRENT_PROTECTION = 57;
		/// <summary>
		/// DRAM OCP (A, B)
		/// </summary>
		protected const uint APPID_DDR_AB_OVERCURRENT_PROTECTION = 36;
		/// <summary>
		/// DRAM OCP (C, D)
		/// </summary>
		protected const uint APPID_DDR_CD_OVERCURRENT_PROTECTION = 37;
		/// <summary>
		/// VDDQ GFX VR OCP(0~255)
		/// </summary>
		protected const uint APPID_GFX_OVERCURRENT_PROTECTION = 79;
		/// <summary>
		/// VDDQQ OCP (A, B)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_DDRVPP_AB_OVERCURRENT_PROTECTION = 107;
		/// <summary>
		/// VAXG GFX VR Phase (0~255)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_VAXG_PHASE_CONTROL = 118;
		/// <summary>
		/// VDDQQ OCP (C, D)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_DDRVPP_CD_OVERCURRENT_PROTECTION = 120;
		#endregion

		#region >>> PWM Thermal Protection <<<
		/// <summary>
		/// CPU PWM Thermal Protection
		/// </summary>
		protected const uint APPID_CPU_PWM_THERMAL_PROTECTION = 62;
		/// <summary>
		/// CPU IMC PWM Thermal Protection
		/// </summary>
		protected const uint APPID_IMC_PWM_THERMAL_PROTECTION = 187;
		/// <summary>
		/// VTT slave  PWM Thermal Protection
		/// </summary>
		protected const uint APPID_VTT_PWM_THERMAL_PROTECTION = 63;
		/// <summary>
		/// DDR slave  PWM Thermal Protection
		/// </summary>
		protected const uint APPID_DDR2_PWM_THERMAL_PROTECTION = 64;

		/// <summary>
		/// VDDQ GFX VR PWM Thermal
		/// </summary>
		protected const uint APPID_GFX_PWM_THERMAL_PROTECTION = 82;
		#endregion

		#region >>> Load Line <<<
		/// <summary>
		/// CPU VID Vcore Reference (SoC LL)
		/// </summary>
		protected const uint APPID_VOLTAGE_VCORE_TURBO_VOLTAGE_RESPONSE = 65;
		/// <summary>
		/// iMC+VCCIO Reference (uncore)
		/// </summary>
		protected const uint APPID_VOLTAGE_VSA_TURBO_VOLTAGE_RESPONSE = 66;
		/// <summary>
		/// Vtt_CPU refer
		/// </summary>
		protected const uint APPID_VOLTAGE_VTT_TURBO_VOLTAGE_RESPONSE = 67;
		/// <summary>
		/// Channel A and B refer
		/// </summary>
		protected const uint APPID_VOLTAGE_VDD1_TURBO_VOLTAGE_RESPONSE = 68;
		/// <summary>
		/// Channel C and D refer
		/// </summary>
		protected const uint APPID_VOLTAGE_VDD2_TURBO_VOLTAGE_RESPONSE = 69;

		/// <summary>
		/// VCC GT Reference (GPU IA LL)
		/// </summary>
		protected const uint APPID_VOLTAGE_GFX_TURBO_VOLTAGE_RESPONSE = 81;
		/// <summary>
		/// CPU Load Line Setting mΩ (0~15mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_CPU = 27;
		/// <summary>
		/// iMC Load Line Setting mΩ (0~15mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_IMC = 28;
		/// <summary>
		/// Channels A and B Load Line Setting mΩ (0~15mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_DDR_AB = 52;
		/// <summary>
		/// Channels C and D Load Line Setting mΩ (0~15mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_DDR_CD = 53;
		/// <summary>
		/// Vldo Load Line Setting mΩ (0~15mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_VTT = 54;
		/// <summary>
		/// VDDQ GFX VR Load Line (mΩ)
		/// </summary>
		protected const uint APPID_VOLTAGE_LOADLINE_GFX = 77;
		#endregion

		#region >>> Over Voltage Protection <<<
		/// <summary>
		/// CPU VOVP (0~0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_CPU = 29;
		/// <summary>
		/// iMC VOVP (0-0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_IMC = 30;
		/// <summary>
		/// Channel A and B VOVP (0-0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_DDR_AB = 31;
		/// <summary>
		/// Channel C and D VOVP (0-0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_DDR_CD = 32;
		/// <summary>
		/// Channel A and B VOVP (0-0.48V)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_DDRVPP_AB = 107;
		/// <summary>
		/// Channel C and D VOVP (0-0.48V)
		/// </summary>
		/// <remarks>付録</remarks>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_DDRVPP_CD = 32;
		/// <summary>
		/// Vtt VOVP  (0-0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_VTT = 33;
		/// <summary>
		/// VDDQ GFX VR VOVP (0-0.48V)
		/// </summary>
		protected const uint APPID_VOLTAGE_OVERPROTECTION_GFX = 78;
		#endregion

		/// <summary>
		/// Voltage regulator input load line calibration setting. None of the AMD Read overrides
		/// in this assembly add this ID.
		/// </summary>
		protected const uint APPID_CPU_VRIN_LOADLINE_CALIBRATION = 94;
		#endregion

		/// <summary>
		/// The base class exposes nothing and returns false. Each chipset class must override this
		/// to list its settings.
		/// </summary>
		public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
		{
			// False signals that there is no board table, so a missing override shows up as a
			// failure.
			return (false);
		}
	}
}
