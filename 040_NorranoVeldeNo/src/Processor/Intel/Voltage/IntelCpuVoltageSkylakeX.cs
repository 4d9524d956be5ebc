/*
 * Reads and writes the package power limit and the per-domain voltage settings as lists of tuning
 * entries. Power uses direct MSR access: RetrievePowerData builds one PL1 entry from MSRs 0x606
 * and 0x610, and UpdatePowerData writes edited values back into 0x610. Voltage goes through the
 * inherited m_overclockingMailboxManager, which is locked around each sequence of mailbox writes
 * and reads and unlocked in finally blocks. Reading a voltage entry runs RetrieveValueRange before
 * RetrieveBasicConfig, which decodes the mailbox reply through the entry's first range; updating
 * encodes an edited value into a write command after merging in bits read back from the current
 * definition.
 */
using System;
using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
	// Retrieves and updates the CPU Internal Vcore and MESH voltage entries
	// of the Intel Skylake-X line of CPUs.
	//
	class IntelCpuVoltageSkylakeX : IntelCpuVoltageHaswellE
	{
		#region Constant section

		private const uint MSR_POWER_SKU_UNIT				=	0x606;
		private const uint MSR_POWER_LIMIT					=	0x610;

		private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
		private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

		#endregion

		#region Constructor / destructor

		public IntelCpuVoltageSkylakeX()
		{
		}

		#endregion

		#region IIntelCpuVoltage implementation

		public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			UpdateVoltageData(ref pSaveTunningConfigDatas);
		}

		/// <summary>
		/// Replaces the list contents: the caller's list is cleared even when no mailbox manager
		/// exists or its lock is not taken.
		/// </summary>
		public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
		{
			RetrieveVoltageData(ref pTunningConfigDatas);
		}

		public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			UpdatePowerData(ref pSaveTunningConfigDatas);
		}

		public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
		{
			RetrievePowerData(ref pTunningConfigDatas);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Clears the list and fills it with a single PL1 entry; its precision comes from MSR 0x606
		/// and its current value from MSR 0x610.
		/// </summary>
		private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			UInt64 value = 0;
			UInt32 TDP = 1;
			UInt32 power_limit_1_power = 0;

			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			TuningConfigData powerPL1 = new TuningConfigData();
			TuningValueRange pl1Range = new TuningValueRange();

			//set P1 data field 
			powerPL1.Type = TuningConfigDataType.PowerLimit;
			powerPL1.IsUsingFormula = true;
			powerPL1.IsEditable = true;
			powerPL1.Unit = "W";

			//set P1 value range
			NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out value);
			// Only the low four bits of MSR 0x606 are used, as the exponent for Precision below;
			// for example a nibble of 3 gives a precision of 2^3 = 8.
			TDP = (UInt32)(value & 0x0f);

			pl1Range.BaseValue = 296;
			// 0x7FFF is the largest value the 15-bit field masked out of MSR 0x610 below can hold.
			pl1Range.MaximumValue = 0x7FFF;
			pl1Range.Precision = (UInt32)Math.Pow(2, TDP);
			pl1Range.Increment = 1;
			powerPL1.ValueRanges.Add(pl1Range);

			//set P1 title
			powerPL1.ApplicationId = (int)TuningItemId.PackagePowerLimit_PL1;
			powerPL1.Title = string.Format("Power Limit");
			powerPL1.Hint = string.Format("{0} displayed for this element in the user interface", powerPL1.Title);

			//set P1 value
			powerPL1.IsAutoOption = false;
			powerPL1.DefaultValue = 27266;

			value = 0;
			NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out value);
			// Bits 0 to 14 of MSR 0x610 are the same field UpdatePowerData rewrites; CurrentValue
			// and ActiveValue both start from it.
			power_limit_1_power = (UInt32)(value & 0x7FFF);
			powerPL1.CurrentValue = power_limit_1_power;
			powerPL1.ActiveValue = power_limit_1_power;

			//Store P1 Data
			pTunningConfigDatas.Add(powerPL1);
		}

		/// <summary>
		/// Applies each editable PL1 entry with its own read-modify-write of MSR 0x610, so when
		/// several are present the last one wins; entries with other ids are ignored.
		/// </summary>
		private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			UInt64 value = 0;
			UInt64 power_limit_1 = 0;

			try
			{
				foreach (SaveTunningConfigData config in pSaveTunningConfigDatas)
				{
					if (config.IsEditable && (config.ApplicationId == (int)TuningItemId.PackagePowerLimit_PL1))
					{
						NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out value);
						// The mask clears bits 0 to 14 and 32 to 46 and keeps everything else, so
						// only the two 15-bit limit fields change.
						value &= 0xFFFF8000FFFF8000;
						power_limit_1 = config.CurrentValue;
						value |= power_limit_1;
						// The same value goes into the low field and the field starting at bit 32.
						// CurrentValue is ORed in without masking, so it must not exceed 0x7FFF or
						// it would set bits outside those fields.
						value |= (power_limit_1 << 32);

						NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref value);

					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Clears the list, then under the mailbox lock adds a mode entry for the core and MESH
		/// domains followed by their decoded voltage entries; with no mailbox manager, or when the
		/// lock is not taken, the list stays empty.
		/// </summary>
		private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			UInt64 value = 0;

			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			if (m_overclockingMailboxManager == null)
			{
				return;
			}

			bool isLocked = false;
			try
			{
				// If the mailbox lock cannot be taken, the method returns. The finally block only
				// calls Unlock when the lock was taken.
				if (!(isLocked = m_overclockingMailboxManager.Lock(false)))
				{
					return;
				}

				// Walks the domains by enum value from IA_CORE to SYSTEM_AGENT; for IA_CORE and
				// LLC_RING the mode entry is added before their voltage entries.
				for (var command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE; command <= IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT; command++)
				{
					if (command == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
					{
						TuningConfigData radioTuningConfig = new TuningConfigData();

						// Set radio option as legacy mode
						radioTuningConfig.ApplicationId = 0x8110;
						// The three mode choices are encoded as 0x80000000 to 0x80000002, one per
						// item in SpecialString, and all values start at the first choice.
						radioTuningConfig.ActiveValue = 0x80000000;
						radioTuningConfig.CurrentValue = 0x80000000;
						radioTuningConfig.DefaultValue = 0x80000000;
						radioTuningConfig.IsAutoOption = false;
						radioTuningConfig.IsDVIDBaseValueExists = false;
						radioTuningConfig.IsEditable = true;
						radioTuningConfig.IsSignSymbol = false;
						radioTuningConfig.IsUsingFormula = false;
						radioTuningConfig.IsSpecialIndexBase33MHZ = false;
						radioTuningConfig.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
						radioTuningConfig.Title = "CPU Internal VCore Mode";
						radioTuningConfig.Type = TuningConfigDataType.Voltage;
						TuningValueRange radioSkylakeXLegacyMode = new TuningValueRange();

						radioSkylakeXLegacyMode.BaseValue = Convert.ToUInt32(0x80000000);
						radioSkylakeXLegacyMode.Increment = Convert.ToUInt32(0x1);
						radioSkylakeXLegacyMode.MaximumValue = Convert.ToUInt32(0x80000002);
						radioSkylakeXLegacyMode.Precision = Convert.ToUInt32(0x0);

						radioTuningConfig.ValueRanges.Add(radioSkylakeXLegacyMode);
						pTunningConfigDatas.Add(radioTuningConfig);
					}

					if (command == IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING)
					{
						TuningConfigData radioTuningConfig = new TuningConfigData();

						// Set radio option as legacy mode
						radioTuningConfig.ApplicationId = 0x8114;
						radioTuningConfig.ActiveValue = 0x80000000;
						radioTuningConfig.CurrentValue = 0x80000000;
						radioTuningConfig.DefaultValue = 0x80000000;
						radioTuningConfig.IsAutoOption = false;
						radioTuningConfig.IsDVIDBaseValueExists = false;
						radioTuningConfig.IsEditable = true;
						radioTuningConfig.IsSignSymbol = false;
						radioTuningConfig.IsUsingFormula = false;
						radioTuningConfig.IsSpecialIndexBase33MHZ = false;
						radioTuningConfig.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
						radioTuningConfig.Title = "CPU MESH Mode";
						radioTuningConfig.Type = TuningConfigDataType.Voltage;
						TuningValueRange radioSkylakeXLegacyMode = new TuningValueRange();

						radioSkylakeXLegacyMode.BaseValue = Convert.ToUInt32(0x80000000);
						radioSkylakeXLegacyMode.Increment = Convert.ToUInt32(0x1);
						radioSkylakeXLegacyMode.MaximumValue = Convert.ToUInt32(0x80000002);
						radioSkylakeXLegacyMode.Precision = Convert.ToUInt32(0x0);

						radioTuningConfig.ValueRanges.Add(radioSkylakeXLegacyMode);
						pTunningConfigDatas.Add(radioTuningConfig);
					}

					// Counts down from PcuAdaptive to Override, so a domain's PcuAdaptive entry
					// precedes its Override entry; GT_SLICE and SYSTEM_AGENT are skipped and add
					// no voltage entries.
					for (var mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; mode >= IntelOverclockMainboxVoltageTargetModes.Override; mode--)
					{
						if ((command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE) ||
							(command == IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT))
						{
							continue;
						}
						TuningConfigData tuningConfig = new TuningConfigData();
						TuningValueRange range = new TuningValueRange();

						// Set voltage data field 
						tuningConfig.Type = TuningConfigDataType.Voltage;
						tuningConfig.IsUsingFormula = true;
						tuningConfig.IsEditable = false;
						tuningConfig.Unit = "V";

						// Get current calibrate mailbox
						value = (UInt64)mode << 20;
						value |= (UInt64)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ << 32;
						value |= (UInt64)command << 40;
						value |= (UInt64)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;
						// The request carries the mode at bit 20, the read command at bit 32, the
						// domain at bit 40 and the busy flag; the Write must come before the Read
						// so the reply in value answers this request.
						m_overclockingMailboxManager.Write(value);
						m_overclockingMailboxManager.Read(out value);

						// RetrieveValueRange must run first, because RetrieveBasicConfig reads
						// ValueRanges[0] to turn the raw reply into a value.
						RetrieveValueRange(command, mode, ref range);
						tuningConfig.ValueRanges.Add(range);

						RetrieveBasicConfig(command, mode, value, ref tuningConfig);

						pTunningConfigDatas.Add(tuningConfig);
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (isLocked)
					m_overclockingMailboxManager.Unlock();
			}
		}

		/// <summary>
		/// The command argument is not consulted: every domain gets 0 to 2048 in steps of 1 with
		/// precision 1024, and Override shifts this to -1024 to 1024; later code casts BaseValue to
		/// int, so the shifted base is read as -1024.
		/// </summary>
		private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
		{
			pTuningValueRange.BaseValue = 0;
			pTuningValueRange.MaximumValue = 2048;
			pTuningValueRange.Increment = 1;
			pTuningValueRange.Precision = 1024;

			if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
			{
				pTuningValueRange.BaseValue -= 1024;
				pTuningValueRange.MaximumValue -= 1024;
			}
		}

		/// <summary>
		/// Sets ids, titles and flags for the entry, then decodes its value from the mailbox reply:
		/// PcuAdaptive takes the 11 bits starting at bit 8, Override the 11 bits starting at bit
		/// 21. The decoded number is used as an index into ValueRanges[0], and the resulting value
		/// is clamped to that range.
		/// </summary>
		private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
		{
			UInt64 value = 0;
			switch (command)
			{
			case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
				if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
				{
					pTunningConfigData.ApplicationId = (int)TuningItemId.Cpu_Internal_Vcore;
					pTunningConfigData.Title = string.Format("Internal CPU Vcore");

					pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

					pTunningConfigData.IsAutoOption = true;
					value = (mailboxValue >> 8) & 0x7FF;
					if (value == 0x00)
					{
						value = 0;
					}

					pTunningConfigData.ApplicationId4Relative = (int)TuningItemId.IntelSkylakeX_Internal_Vcore_Mode;
					pTunningConfigData.IsEditable = false;
				}
				else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
				{
					pTunningConfigData.ApplicationId = (int)TuningItemId.Cpu_Internal_Vcore_Offset;
					pTunningConfigData.Title = string.Format("CPU Internal Vcore Offset");

					pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

					pTunningConfigData.IsSignSymbol = true;

					pTunningConfigData.ApplicationId4Relative = (int)TuningItemId.IntelSkylakeX_Internal_Vcore_Mode;
					pTunningConfigData.IsEditable = false;
				}
				break;
			case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING:
				if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
				{
					pTunningConfigData.ApplicationId = (int)TuningItemId.CPU_MESH_Voltage;
					pTunningConfigData.Title = string.Format("CPU MESH Voltage");

					pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

					pTunningConfigData.IsAutoOption = true;
					value = (mailboxValue >> 8) & 0x7FF;
					if (value == 0x00)
					{
						value = 0;
					}

					pTunningConfigData.ApplicationId4Relative = (int)TuningItemId.IntelSkylakeX_CPU_MESH_Mode;
					pTunningConfigData.IsEditable = false;
				}
				else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
				{
					pTunningConfigData.ApplicationId = (int)TuningItemId.CPU_MESH_Voltage_Offset;
					pTunningConfigData.Title = string.Format("CPU MESH Voltage Offset");

					pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

					pTunningConfigData.IsSignSymbol = true;

					pTunningConfigData.ApplicationId4Relative = (int)TuningItemId.IntelSkylakeX_CPU_MESH_Mode;
					pTunningConfigData.IsEditable = false;
				}
				break;
			case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
				if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
				{
					// No Adaptive mode for PCU VDD.
					pTunningConfigData.ApplicationId = (int)TuningItemId.CPU_SYSTEM_AGENT_Offset;
					pTunningConfigData.Title = string.Format("CPU SYSTEM AGENT");

					pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);

					pTunningConfigData.IsSignSymbol = true;
					pTunningConfigData.IsEditable = true;
				}
				break;
			}

			if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
			{
				// Override holds a signed 11-bit offset, remapped here to an index counted from
				// the -1024 base: 0x010 becomes 0x410 (1040), giving -1024 + 1040 = 16; 0x7F0
				// becomes 0x3F0 (1008), giving -16; zero becomes 0x400, giving 0.
				value = (mailboxValue >> 21) & 0x7FF;
				if (value == 0x00)
					value = 0x400;
				else if (value < 0x400)
					value += 0x400;
				else
					value = value & 0x3FF;
			}

			TuningValueRange valueRange = pTunningConfigData.ValueRanges[0];
			UInt32 targetValue = 0;
			// With increment 1 the result is BaseValue plus the index; a negative result such as
			// -16 comes back as the unsigned 0xFFFFFFF0.
			RetrieveCurrentValueFromValueRange((int)value, ref valueRange, ref targetValue);

			//If current value is over then maximum value, then correct target value to maximum value
			if ((targetValue > valueRange.MaximumValue) && (targetValue < 0x80000000))
			{
				// Values with the top bit set are kept out of this clamp because they are negative
				// offsets stored as unsigned, such as 0xFFFFFFF0 for -16.
				targetValue = valueRange.MaximumValue;
			}

			//If current value is below then base value, then correct target value to base value
			if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
			{
				// The int casts make this a signed comparison, so a base of -1024 lies below a
				// target of -16 and nothing is clamped; unsigned, the base would compare as
				// larger.
				if ((int)valueRange.BaseValue > (int)targetValue)
				{
					targetValue = valueRange.BaseValue;
				}
			}
			else if (targetValue < valueRange.BaseValue)
			{
				targetValue = valueRange.BaseValue;
			}

			pTunningConfigData.DefaultValue = 0;
			pTunningConfigData.CurrentValue = targetValue;
			pTunningConfigData.ActiveValue = targetValue;
		}

		/// <summary>
		/// Steps from BaseValue toward MaximumValue by Increment and returns the value at position
		/// targetIndex; with base 0 and increment 1, index 1229 yields 1229. If the index lies past
		/// the last step, 2048 or more for these ranges, pTargetValue stays 0.
		/// </summary>
		private void RetrieveCurrentValueFromValueRange(int targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
		{
			int index = 0;

			pTargetValue = 0;
			for (int i = (int)pTuningValueRange.BaseValue; i < pTuningValueRange.MaximumValue; i += (int)pTuningValueRange.Increment)
			{
				if (index!=targetIndex)
				{
					index++;
					continue;
				}

				pTargetValue = (uint)i;
				return;
			}
		}

		/// <summary>
		/// Creates the mailbox manager if absent and takes the lock, then for each editable entry
		/// maps its ApplicationId to a domain and mode and writes one voltage definition. command
		/// and mode are not reset per entry, so an id the switch does not list keeps the previous
		/// entry's pair, or IA_CORE and Override for the first entry.
		/// </summary>
		private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.Override;
			IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
			UInt64 mailboxValue = 0;
			UInt64 value = 0;
			UInt64 rawVoltageValue = 0;
			UInt64 powerDeliveryAdaptiveOffset = 0;
			bool isLocked = false;

			try
			{
				if (m_overclockingMailboxManager == null)
				{
					m_overclockingMailboxManager = new Processor.Intel.Mailbox.OverclockingMailbox();
				}

				if (!(isLocked = m_overclockingMailboxManager.Lock(false)))
				{
					return;
				}

				foreach (SaveTunningConfigData config in pSaveTunningConfigDatas)
				{
					if (config.IsEditable)
					{
						switch (config.ApplicationId)
						{
						case (int)TuningItemId.Cpu_Internal_Vcore:
							command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
							mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
							break;
						case (int)TuningItemId.Cpu_Internal_Vcore_Offset:
							command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
							mode = IntelOverclockMainboxVoltageTargetModes.Override;
							break;
						case (int)TuningItemId.Cpu_Gt_Int_Vcore:
							command = IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE;
							mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
							break;
						case (int)TuningItemId.Cpu_Gt_Int_Vcore_Offset:
							command = IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE;
							mode = IntelOverclockMainboxVoltageTargetModes.Override;
							break;
						case (int)TuningItemId.CPU_MESH_Voltage:
							command = IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING;
							mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
							break;
						case (int)TuningItemId.CPU_MESH_Voltage_Offset:
							command = IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING;
							mode = IntelOverclockMainboxVoltageTargetModes.Override;
							break;
						case (int)TuningItemId.CPU_SYSTEM_AGENT:
							command = IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT;
							mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
							break;
						}

						value = 0;
						mailboxValue = 0;
						// Only ids with both the 0x1000 and 0x0100 bits set are written; any other
						// editable entry is passed over with no mailbox traffic.
						if ((config.ApplicationId & 0x1100) == 0x1100)
						{
							if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
							{
								// Masking to 11 bits turns a signed offset from
								// RetrieveBasicConfig back into the field's two's complement form:
								// -16 stored as 0xFFFFFFF0 gives 0x7F0 and 16 gives 0x010, both
								// placed at bit 21.
								rawVoltageValue = (config.CurrentValue & 0x7FF);
								mailboxValue |= ((UInt64)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE) << 32;
								mailboxValue |= ((UInt64)command << 40);
								mailboxValue |= (UInt64)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;
								mailboxValue |= rawVoltageValue << 21;

								powerDeliveryAdaptiveOffset = 0;
								// This read request carries no mode bits; its reply supplies the
								// lower bits merged into the write.
								value |= ((UInt64)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ << 32);
								value |= ((UInt64)command << 40);
								value |= (UInt64)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;
								m_overclockingMailboxManager.Write(value);
								m_overclockingMailboxManager.Read(out value);

								// A zero offset keeps only bits 0 to 19 of the current definition,
								// dropping bit 20; a non-zero offset also keeps bit 20.
								if (rawVoltageValue == 0x00)
								{
									value &= 0xFFFFF;
								}
								else
								{
									value &= 0x1FFFFF;
								}
								mailboxValue |= value;
							}
							else
							{
								if (command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
								{
									continue;
								}

								powerDeliveryAdaptiveOffset = config.CurrentValue;
								// Bit 20 (0x100000) is set in the write, and the target goes at
								// bit 8, the field RetrieveBasicConfig reads back for PcuAdaptive;
								// CurrentValue is shifted unmasked, so it must fit in 11 bits.
								mailboxValue = 0x100000;
								mailboxValue |= ((UInt64)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE) << 32;
								mailboxValue |= ((UInt64)command << 40);
								mailboxValue |= (UInt64)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;
								mailboxValue |= powerDeliveryAdaptiveOffset << 8;

								value = 0;
								value |= ((UInt64)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ << 32);
								value |= ((UInt64)command << 40);
								value |= (UInt64)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;
								m_overclockingMailboxManager.Write(value);
								m_overclockingMailboxManager.Read(out value);
								// A target of 0 keeps only the reply's low byte and clears bit 20;
								// otherwise the reply's low byte and bit 20 are merged in, and bit
								// 20 stays set.
								if (powerDeliveryAdaptiveOffset == 0x00)
								{
									value &= 0xFF;
									mailboxValue |= value;
									mailboxValue &= 0xFFFFFFFFFFEFFFFF;
								}
								else
								{
									value &= 0x1000FF;
									mailboxValue |= value;
								}
							}

							// One write per entry applies the merged definition; the lock taken
							// above covers every read and write in the loop and is released in
							// finally.
							m_overclockingMailboxManager.Write(mailboxValue);
						}
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (isLocked)
					m_overclockingMailboxManager.Unlock();
			}
		}

		#endregion
	}
}
