/*
 * Describes a two-model member of the IT87XX family: the constructor accepts only IT8620E and
 * IT8628E, derives the address and data ports from the base address, probes two chip registers,
 * and on success sets counts and fills register tables through InitiObjects. Entries at the same
 * index in each table belong to the same fan, output, voltage or temperature input.
 * EnableFanControl4ToAutomaticOperation and EnableFanControl5ToAutomaticOperation first flip mode
 * bits through their Setup helpers, which look up PWM table entries 3 and 4, and then write a
 * Smart Guardian configuration into slot 3 or 4. The helpers do nothing while the PWM table is
 * empty.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount
{
	class IT8620 : IT87XX
	{
		/// <summary>
		/// SetupFanControl5ToAutomaticOperation reads and rewrites this register. It is also offset
		/// 7 of the first Smart Guardian block, which InitiObjects leaves out of that block.
		/// </summary>
		protected const byte PROCHOT_CONTROL_REGISTER = 0x67;

		public IT8620(ChipModels chip, UInt16 baseAddress, UInt16 gpioAddress, byte version)
		{
			bool chipsetExist = false;
			// Only IT8620E and IT8628E pass; any other model throws NotSupportedException before a
			// field is set.
			switch(chip)
			{
				case ChipModels.IT8620E:
				case ChipModels.IT8628E:
					chipsetExist = true;
					break;
				default:
					chipsetExist = false;
					break;
			}
			if(!chipsetExist)
			{
				throw new NotSupportedException();
			}
			MutexName = "IT87XXECMutex";
			BaseAddress = baseAddress;
			ChipModel = chip;
			Version = version;
			// The ports sit at fixed offsets from the base: a base of 0x0290 gives 0x0295 for the
			// address register and 0x0296 for data.
			AddressRegister = (ushort)(baseAddress + 0x05);
			DataRegister = (ushort)(baseAddress + 0x06);
			GpioAddress = gpioAddress;
			bool isSuccess = false;
			// Register 0x58 must read 0x90, and register 0x00 must have bit 0x10 set. If either
			// check fails, the constructor returns early and none of the counts or register tables
			// below are set.
			byte val = ReadByte(0x58, out isSuccess);
			if(!isSuccess||(val != 0x90))
			{
				return;
			}
			val = ReadByte(0x00, out isSuccess);
			if((val & 0x10) == 0x00)
			{
				return;
			}
			if(!isSuccess)
			{
				return;
			}
			VoltageGain = 0.012f;

			Has16bitFanCounter = true;
			GpioCount = 0;
			FanControlRegisterCount = 5;
			// This starts as the tachometer count and is replaced after InitiObjects by
			// RetrieveFanControlAmount.
			ActualFanControlRegisterCount = RetrieveFanTachometerAmount();
			FanTachometerCount = RetrieveFanTachometerAmount();
			TemperatureCount = 3;
			VoltageCount = 7;
			MaxPwmValue = 255;
			InitiObjects();
			// This runs after the register tables are filled and overwrites the value assigned
			// above.
			ActualFanControlRegisterCount = RetrieveFanControlAmount();
			InitExtraVectorObjects();
			// The extra vector registers are reset only when CheckEnableVectorRegisters reports
			// true.
			if(CheckEnableVectorRegisters())
			{
				ResetExtraVectorRegisters();
			}
		}

		/// <summary>
		/// Counts the control outputs in use. Outputs 2 to 4 count when their output mode is Smart Guardian,
		/// and outputs 4 and 5 count when their Smart Guardian slot is activated.
		/// </summary>
		protected override int RetrieveFanControlAmount()
		{
			// The result ranges from 0 to 5. For example, outputs 2 and 4 in Smart Guardian mode
			// with only CheckActivated(3) true give 3.
			int count = 0;
			/*
			 * 1. check FAN Control Output Mode Selection.
			 * 2. check Smart Guardian
			 */
			FanControlOutputModeSelection modeSelection2 = 0;
			FanControlOutputModeSelection modeSelection3 = 0;
			FanControlOutputModeSelection modeSelection4 = 0;
			GetFanControlOutputModeSelection(out modeSelection2, out modeSelection3, out modeSelection4);
			if(modeSelection2 == FanControlOutputModeSelection.SmartGuardianMode)
			{
				count++;
			}
			if(modeSelection3 == FanControlOutputModeSelection.SmartGuardianMode)
			{
				count++;
			}
			if(modeSelection4 == FanControlOutputModeSelection.SmartGuardianMode)
			{
				count++;
			}
			if(CheckActivated(3))
			{
				count++;
			}
			if(CheckActivated(4))
			{
				count++;
			}
			return count;
		}
		public void EnableFanControl4ToAutomaticOperation(bool bEnable)
		{
			try
			{
				// Mode bits are changed first; only then does slot 3 get its Smart Guardian
				// configuration.
				SetupFanControl4ToAutomaticOperation(bEnable);
				SmartGuardianFanConfig config = new SmartGuardianFanConfig();
				if(bEnable)
				{
					// Enabling copies the configuration read from slot 0 into slot 3.
					GetFanSmartGuardianConfig(0, ref config);
				}
				else
				{
					// Disabling writes zero limits, PWM, slope and speed, with a full-speed limit
					// of 130.
					config.TemperatureLimitValueOfFanOff = 0;
					config.TemperatureLimitValueOfFanStart = 0;
					config.TemperatureLimitValueOfFanFullSpeed = 130;
					config.StartPWM = 0;
					config.Slope = 0;
					config.DeltaTemperature = 0;
					config.TargetZoneBoundary = 0;
					config.FanSpeed = 0;
				}
				SetFanSmartGuardianConfig(3, ref config);
			}
			catch
			{
				throw;
			}
		}
		public void EnableFanControl5ToAutomaticOperation(bool bEnable)
		{
			try
			{
				// The order is the same as for fan 4: mode bits first, then slot 4's
				// configuration.
				SetupFanControl5ToAutomaticOperation(bEnable);
				SmartGuardianFanConfig config = new SmartGuardianFanConfig();
				if(bEnable)
				{
					// Enabling copies the configuration read from slot 0 into slot 4.
					GetFanSmartGuardianConfig(0, ref config);
				}
				else
				{
					config.TemperatureLimitValueOfFanOff = 0;
					config.TemperatureLimitValueOfFanStart = 0;
					config.TemperatureLimitValueOfFanFullSpeed = 130;
					config.StartPWM = 0;
					config.Slope = 0;
					config.DeltaTemperature = 0;
					config.TargetZoneBoundary = 0;
					config.FanSpeed = 0;
				}
				SetFanSmartGuardianConfig(4, ref config);
			}
			catch
			{
				throw;
			}
		}
		protected void SetupFanControl4ToAutomaticOperation(bool bEnable)
		{
			bool isSuccess = false;
			byte val = 0x00;
			byte register = 0x00;
			// This returns quietly on an empty table. Once InitiObjects has filled the six
			// entries, index 3 is register 0x7F.
			if(m_pwmControlRegisters.Count == 0)
			{
				return;
			}
			try
			{
				register = Convert.ToByte(m_pwmControlRegisters[3]);
				val = ReadByte(register, out isSuccess);
				if(!isSuccess)
				{
					return;
				}
				if(bEnable)
				{
					// Enabling clears bits 7 and 2 and sets bit 6: 0x84 becomes 0x00 and then
					// 0x40.
					val &= 0x7B;
					val |= 0x40;
					isSuccess = WriteByte(register, val);
				}
				else
				{
					// Disabling reverses this by setting bits 7 and 2 and clearing bit 6: 0x40
					// becomes 0xC4 and then 0x84.
					val |= 0x84;
					val &= 0xBF;
					isSuccess = WriteByte(register, val);
				}
			}
			catch
			{
				throw;
			}
		}
		protected void SetupFanControl5ToAutomaticOperation(bool bEnable)
		{
			bool isSuccess = false;
			byte register = 0x00;
			byte val = 0x00;
			byte oldPWMMode = 0x00;
			int newPWMMode = 0;
			if(m_pwmControlRegisters.Count == 0)
			{
				return;
			}
			try
			{
				// Register 0x67 is read before the control register so that its old value can be
				// edited bit by bit. A failed read of either register returns before anything is
				// written.
				oldPWMMode = ReadByte(IT8620.PROCHOT_CONTROL_REGISTER, out isSuccess);
				if(!isSuccess)
				{
					return;
				}
				// Index 4 is register 0xA7 in this chip's PWM table.
				register = Convert.ToByte(m_pwmControlRegisters[4]);
				val = ReadByte(register, out isSuccess);
				if(!isSuccess)
				{
					return;
				}
				if(bEnable)
				{
					newPWMMode = oldPWMMode;
					// Enabling clears the top two bits of 0x67: 0xC5 becomes 0x05.
					newPWMMode &= 0x3F;
					// 0x67 is written before the control register. If the later control write
					// fails, 0x67 keeps its new value.
					isSuccess = WriteByte(IT8620.PROCHOT_CONTROL_REGISTER, Convert.ToByte(newPWMMode));
					if(!isSuccess)
					{
						return;
					}

					val &= 0x7B;
					val |= 0x40;
					isSuccess = WriteByte(register, val);
					if(!isSuccess)
					{
						return;
					}
				}
				else
				{
					newPWMMode = oldPWMMode;
					// Disabling sets the top two bits of 0x67: 0x05 becomes 0xC5.
					newPWMMode |= 0xC0;
					isSuccess = WriteByte(IT8620.PROCHOT_CONTROL_REGISTER, Convert.ToByte(newPWMMode));
					if(!isSuccess)
					{
						return;
					}

					// Unlike fan 4, disabling here clears bit 2 along with bit 6 and sets bit 7:
					// 0x44 becomes 0x00 and then 0x80.
					val &= 0xBB;
					val |= 0x80;
					isSuccess = WriteByte(register, val);
					if(!isSuccess)
					{
						return;
					}
				}
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Each list is created if null and cleared if not empty, so repeated calls rebuild the
		/// tables without duplicate entries.
		/// </summary>
		private void InitiObjects()
		{
			if(m_fanSpeeds == null)
			{
				m_fanSpeeds = new List<float>();
			}
			if(m_fanSpeeds.Count > 0)
			{
				m_fanSpeeds.Clear();
			}
			if(m_voltages == null)
			{
				m_voltages = new List<float>();
			}
			if(m_voltages.Count > 0)
			{
				m_voltages.Clear();
			}
			if(m_temperatures == null)
			{
				m_temperatures = new List<float>();
			}
			if(m_temperatures.Count > 0)
			{
				m_temperatures.Clear();
			}
			if(m_controlValues == null)
			{
				m_controlValues = new List<float>();
			}
			if(m_controlValues.Count > 0)
			{
				m_controlValues.Clear();
			}

			if(m_fanTachometerReadingLsbRegisters == null)
			{
				m_fanTachometerReadingLsbRegisters = new List<int>();
			}
			if(m_fanTachometerReadingLsbRegisters.Count>0)
			{
				m_fanTachometerReadingLsbRegisters.Clear();
			}
			// Fans 1 to 3 pair LSB 0x0D–0x0F with MSB 0x18–0x1A. Fans 4 and 5 use the pairs
			// 0x80/0x81 and 0x82/0x83.
			m_fanTachometerReadingLsbRegisters.Add(0x0D);
			m_fanTachometerReadingLsbRegisters.Add(0x0E);
			m_fanTachometerReadingLsbRegisters.Add(0x0F);
			m_fanTachometerReadingLsbRegisters.Add(0x80);
			m_fanTachometerReadingLsbRegisters.Add(0x82);

			if(m_fanTachometerReadingMsbRegisters == null)
			{
				m_fanTachometerReadingMsbRegisters = new List<int>();
			}
			if(m_fanTachometerReadingMsbRegisters.Count > 0)
			{
				m_fanTachometerReadingMsbRegisters.Clear();
			}
			m_fanTachometerReadingMsbRegisters.Add(0x18);
			m_fanTachometerReadingMsbRegisters.Add(0x19);
			m_fanTachometerReadingMsbRegisters.Add(0x1A);
			m_fanTachometerReadingMsbRegisters.Add(0x81);
			m_fanTachometerReadingMsbRegisters.Add(0x83);

			if(m_pwmControlRegisters == null)
			{
				m_pwmControlRegisters = new List<int>();
			}
			if(m_pwmControlRegisters.Count>0)
			{
				m_pwmControlRegisters.Clear();
			}
			// There are six PWM registers while FanControlRegisterCount is 5. Entries 3 to 5
			// (0x7F, 0xA7, 0xAF) are offset 7 of Smart Guardian blocks 4 to 6.
			m_pwmControlRegisters.Add(0x15);
			m_pwmControlRegisters.Add(0x16);
			m_pwmControlRegisters.Add(0x17);
			m_pwmControlRegisters.Add(0x7F);
			m_pwmControlRegisters.Add(0xA7);
			m_pwmControlRegisters.Add(0xAF);

			if(m_voltageReadingRegisters == null)
			{
				m_voltageReadingRegisters = new List<int>();
			}
			if(m_voltageReadingRegisters.Count>0)
			{
				m_voltageReadingRegisters.Clear();
			}
			// These seven registers, 0x20–0x26, match VoltageCount 7.
			m_voltageReadingRegisters.Add(0x20);
			m_voltageReadingRegisters.Add(0x21);
			m_voltageReadingRegisters.Add(0x22);
			m_voltageReadingRegisters.Add(0x23);
			m_voltageReadingRegisters.Add(0x24);
			m_voltageReadingRegisters.Add(0x25);
			m_voltageReadingRegisters.Add(0x26);

			if(m_temperatureReadingRegisters == null)
			{
				m_temperatureReadingRegisters = new List<int>();
			}
			if(m_temperatureReadingRegisters.Count >0)
			{
				m_temperatureReadingRegisters.Clear();
			}
			// These three registers, 0x29–0x2B, match TemperatureCount 3.
			m_temperatureReadingRegisters.Add(0x29);
			m_temperatureReadingRegisters.Add(0x2A);
			m_temperatureReadingRegisters.Add(0x2B);

			if(m_smartGuardianAutomaticModeRegisters==null)
			{
				m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
			}
			if(m_smartGuardianAutomaticModeRegisters.Count >0)
			{
				m_smartGuardianAutomaticModeRegisters.Clear();
			}
			// Each Smart Guardian block takes seven consecutive registers from a base of 0x60,
			// 0x68, 0x70, 0x78, 0xA0 or 0xA8; the register at base+7 is not part of the block.
			SmartGuardianAutomaticModeRegister data1 = new SmartGuardianAutomaticModeRegister();
			data1.TemperatureLimitValueOfOff = 0x60;
			data1.TemperatureLimitValueOfFanStart = 0x61;
			data1.TemperatureLimitValueOfFullSpeed = 0x62;
			data1.StartPwm = 0x63;
			data1.Control = 0x64;
			data1.DeltaTemperature = 0x65;
			data1.TargetZone = 0x66;
			m_smartGuardianAutomaticModeRegisters.Add(data1);
			SmartGuardianAutomaticModeRegister data2 = new SmartGuardianAutomaticModeRegister();
			data2.TemperatureLimitValueOfOff = 0x68;
			data2.TemperatureLimitValueOfFanStart = 0x69;
			data2.TemperatureLimitValueOfFullSpeed = 0x6A;
			data2.StartPwm = 0x6B;
			data2.Control = 0x6C;
			data2.DeltaTemperature = 0x6D;
			data2.TargetZone = 0x6E;
			m_smartGuardianAutomaticModeRegisters.Add(data2);
			SmartGuardianAutomaticModeRegister data3 = new SmartGuardianAutomaticModeRegister();
			data3.TemperatureLimitValueOfOff = 0x70;
			data3.TemperatureLimitValueOfFanStart = 0x71;
			data3.TemperatureLimitValueOfFullSpeed = 0x72;
			data3.StartPwm = 0x73;
			data3.Control = 0x74;
			data3.DeltaTemperature = 0x75;
			data3.TargetZone = 0x76;
			m_smartGuardianAutomaticModeRegisters.Add(data3);
			SmartGuardianAutomaticModeRegister data4 = new SmartGuardianAutomaticModeRegister();
			data4.TemperatureLimitValueOfOff = 0x78;
			data4.TemperatureLimitValueOfFanStart = 0x79;
			data4.TemperatureLimitValueOfFullSpeed = 0x7A;
			data4.StartPwm = 0x7B;
			data4.Control = 0x7C;
			data4.DeltaTemperature = 0x7D;
			data4.TargetZone = 0x7E;
			m_smartGuardianAutomaticModeRegisters.Add(data4);
			SmartGuardianAutomaticModeRegister data5 = new SmartGuardianAutomaticModeRegister();
			data5.TemperatureLimitValueOfOff = 0xA0;
			data5.TemperatureLimitValueOfFanStart = 0xA1;
			data5.TemperatureLimitValueOfFullSpeed = 0xA2;
			data5.StartPwm = 0xA3;
			data5.Control = 0xA4;
			data5.DeltaTemperature = 0xA5;
			data5.TargetZone = 0xA6;
			m_smartGuardianAutomaticModeRegisters.Add(data5);
			SmartGuardianAutomaticModeRegister data6 = new SmartGuardianAutomaticModeRegister();
			data6.TemperatureLimitValueOfOff = 0xA8;
			data6.TemperatureLimitValueOfFanStart = 0xA9;
			data6.TemperatureLimitValueOfFullSpeed = 0xAA;
			data6.StartPwm = 0xAB;
			data6.Control = 0xAC;
			data6.DeltaTemperature = 0xAD;
			data6.TargetZone = 0xAE;
			m_smartGuardianAutomaticModeRegisters.Add(data6);
		}
	}
}
