/*
 * Reads and writes registers of an environment controller through an address register and a data
 * register, keeping cached voltage, temperature, fan speed and PWM control values for hardware
 * monitoring and exposing fan-control settings. Every register access in this class goes through
 * ReadByte or WriteByte. Each of them can lock a named mutex, and each confirms success by reading
 * back the address register. The Init* methods fill the register tables and create or empty the
 * caches; Update reads the hardware into those caches, and the Get*Datas methods copy them out.
 * Fan-control setters read the live register first and skip the write when it already holds the
 * requested value.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using Norrano.EnvironmentControl.Common;
	using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
	using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
	using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
	using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
	using Utilities;
	using Win32.YCC;

    /// <summary>
    /// Register tables and caches are lists indexed by fan control, tachometer, voltage or
    /// temperature number, so each index check compares against a list's Count.
    /// </summary>
    public abstract class IT8XXXBase
	{
		protected const byte ITE_VENDOR_ID							= 0x90;		// ITE Vendor ID.
		
		protected const byte CONFIGURATION_REGISTER							= 0x00;		// Configuration Register.
		protected const byte FAN_PWM_SMOOTHING_STEP_FREQUENCY_SELECTION_REGISTER	= 0x0B;		// Fan PWM Smoothing Step Frequency Selection Register.
		protected const byte FAN_TACHOMETER_CONTROL_REGISTER						= 0x0C;		// Fan Tachometer Control Register.
		protected const byte FAN_CONTROLLER_MAIN_CONTROL_REGISTER					= 0x13;		// Fan Controller Main Control Register.
		protected const byte VENDOR_ID_REGISTER										= 0x58;		// Vendor ID Register.
		
		/// <summary>
		/// Register index of the PWM control register for each fan control, indexed by
		/// fanControlIndex; the mode bit (0x80), the closed-loop bit (0x04) and the temperature
		/// input bits (0x03) all live in this one byte.
		/// </summary>
		protected List<byte>										m_pwmControlRegisters;
		/// <summary>
		/// One automatic-mode register set per fan control, giving the register indexes for the
		/// three temperature limits, start PWM, control (slope), delta temperature and target zone.
		/// </summary>
		protected List<SmartGuardianFanAutomaticModeRegister>		m_smartGuardianAutomaticModeRegisters;

		protected List<byte>										m_voltageReadingRegisters;
		protected List<byte>										m_temperatureReadingRegisters;
		/// <summary>
		/// Each entry pairs the LSB and MSB register indexes of one 16-bit tachometer count.
		/// </summary>
		protected List<BigEndianUInt16>								m_fanTachometerReadingRegisters;

		/// <summary>
		/// The UpdateBufferData4* methods fill these caches with one value per register table
		/// entry, in table order, and store 0 for a failed read.
		/// </summary>
		protected List<float>										m_fanSpeeds;
		protected List<float>										m_voltages;
		protected List<float>										m_temperatures;

		/// <summary>
		/// Cached raw bytes of the PWM control registers in m_pwmControlRegisters order; the mode
		/// and closed-loop readers consult this cache, not the hardware.
		/// </summary>
		protected List<byte>										m_controlValues;
		
		public IT8XXXBase()
		{
			// Only the port map is created here; the register tables and caches stay null until
			// the Init* methods run.
			ECAddressMap = new EnvironmentControlerPort();
		}

		public ChipModels ChipModel
		{
			get;
			protected set;
		}
		
		public byte Version
		{
			get;
			protected set;
		}

		public int MaxPwmValue
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Bounds fanControlIndex for the automatic-mode configuration methods.
		/// </summary>
		public int FanControlRegisterCount
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Bounds fanControlIndex for temperature input selection unless the caller passes
		/// bIgnoreActualFanControlRegisterCount.
		/// </summary>
		public int ActualFanControlRegisterCount
		{
			get;
			protected set;
		}
		
		public int FanTachometerCount
		{
			get;
			protected set;
		}
		
		public int VoltageCount
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Exclusive upper bound for a new temperature input selection in
		/// UpdateTemperatureInputSelection.
		/// </summary>
		public int TemperatureCount
		{
			get;
			protected set;
		}

		public EnvironmentControlerPort ECAddressMap
		{
			get;
			protected set;
		}

		/// <summary>
		/// Multiplier applied to each raw voltage byte in UpdateBufferData4Voltage.
		/// </summary>
		public float VoltageGain
		{
			get;
			protected set;
		}

		/// <summary>
		/// When non-empty, ReadByte and WriteByte hold a mutex of this name around each
		/// address/data access pair, so processes using the same name don't interleave their
		/// accesses.
		/// </summary>
		public string MutexName
		{
			get;
			protected set;
		}
		
		//----- Fan Control
		public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig)
		{
			int slopeRegisterValue	= 0;
			
			// The slope register value is fetched but discarded. A null pFanConfig returns with
			// nothing read, while an out-of-range index throws ArgumentOutOfRangeException from
			// RetrieveFanSmartGuardianConfig.
			RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig, out slopeRegisterValue);
		}
		
		public virtual bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
		{
			return UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);
		}

		public virtual void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
		{
			RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
		}
		
		public virtual bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
		{
			return UpdateTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
		}

		public virtual void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
		{
			// The cache is refreshed first because
			// ReadRegister4FanControlPWMModeOperationSelection reads only m_controlValues.
			UpdateBufferData4PWMControl(ref m_controlValues);
			ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
		}
		
		public virtual bool SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
		{
			bool retValue = WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex, newPWMModeOperationSelection);
			
			// Re-reads all PWM control registers after the write so the cache holds the current
			// mode bit, whether or not a write was made.
			UpdateBufferData4PWMControl(ref m_controlValues);
			
			return retValue;
		}

		public virtual bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
		{
			bool isEnable = false;
			
			// Answers from the cached m_controlValues without refreshing it, so the result
			// reflects the last UpdateBufferData4PWMControl call.
			ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex, out isEnable);
			
			return isEnable;
		}
		
		public virtual bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
		{
			bool retValue = WriteRegister4EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
			
			// Refreshes the cache so a later IsEnableTachometerClosedLoopMode sees the new bit.
			UpdateBufferData4PWMControl(ref m_controlValues);
			
			return retValue;
		}
		
		
		public virtual bool Update()
		{
			return Update(true, true, true, true);
		}
		
		public virtual bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
		{
			bool result = false;
			
			// Refreshes run in the order voltage, temperature, fan, PWM. An exception in any step
			// skips the later steps and returns false, while caches already refreshed keep their
			// new values.
			try
			{
				
				if (bUpdateVoltage)
				{
					
					UpdateBufferData4Voltage(ref m_voltages);
					
				}

				if (bUpdateTemperature)
				{
					
					UpdateBufferData4Temperature(ref m_temperatures);
					
				}

				if (bUpdateFanSpeed)
				{
					
					UpdateBufferData4Fan(ref m_fanSpeeds);
					
				}

				if (bUpdatePWMControl)
				{
					
					UpdateBufferData4PWMControl(ref m_controlValues);
					
				}
				
				result = true;
				
			}
			catch
			{
				
				result = false;
				
			}
			
			return result;
		}
		
		public void GetHardwareMonitorDatas(ref List<float> pFanSpeedDatas, ref List<float> pVoltageDatas, ref List<float> pTemperatureDatas)
		{
			// Each copy is independent: a missing or empty cache leaves only the matching output
			// list unchanged.
			GetFanHardwareMonitorDatas(ref pFanSpeedDatas);
			GetVoltageHardwareMonitorDatas(ref pVoltageDatas);
			GetTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
		}
		
		public void GetFanHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
		{
			
			// When the cache is null or empty, or the target is null, the caller's list is left as
			// it was rather than cleared, so values from an earlier call can remain in it.
			if (m_fanSpeeds == null)
			{
				return;
			}
			
			if (pHardwareMonitorDatas == null || m_fanSpeeds.Count <= 0)
			{
				return;
			}
			
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}
			
			// Values are added one by one, so later refreshes of m_fanSpeeds don't change the
			// caller's list.
			foreach (float fanSpeed in m_fanSpeeds)
			{
				pHardwareMonitorDatas.Add(fanSpeed);
			}
			
		}

		public void GetTemperatureHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
		{
			
			// Same early-return rule as the fan copy: the caller's list is untouched when there is
			// nothing to copy.
			if (m_temperatures == null)
			{
				return;
			}
			
			if (pHardwareMonitorDatas == null || m_temperatures.Count <= 0)
			{
				return;
			}
			
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}
			
			foreach (float temperature in m_temperatures)
			{
				pHardwareMonitorDatas.Add(temperature);
			}
			
		}
		
		public void GetVoltageHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
		{
			
			// Same early-return rule as the fan copy.
			if (m_voltages == null)
			{
				return;
			}
			
			if (pHardwareMonitorDatas == null || m_voltages.Count <= 0)
			{
				return;
			}
			
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}
			
			foreach (float voltage in m_voltages)
			{
				pHardwareMonitorDatas.Add(voltage);
			}
			
		}
		
		public void GetPWMControlDatas(ref List<byte> pHardwareMonitorDatas)
		{
			
			// Same early-return rule as the fan copy, applied to the raw PWM control bytes.
			if (m_controlValues == null)
			{
				return;
			}

			if (pHardwareMonitorDatas == null || m_controlValues.Count <= 0)
			{
				return;
			}
			
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}

			foreach (byte controlValue in m_controlValues)
			{
				pHardwareMonitorDatas.Add(controlValue);
			}
			
		}
		
        /// <summary>
        /// Reads the fan control PWM mode operation selection register.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pPWMModeOperationSelection">The current PWM mode operation selection.</param>
		protected void ReadRegister4FanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
		{
			
			// Automatic is the answer when the cache is missing, empty or shorter than
			// fanControlIndex + 1.
			pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
			
			if (m_controlValues == null)
			{
				return;
			}
			
			if (m_controlValues.Count == 0)
			{
				return;
			}
			
			if (fanControlIndex >= m_controlValues.Count)
			{
				return;
			}
			
			// Bit 7 (0x80) set means Automatic and clear means Software. For example, a cached
			// 0x85 gives Automatic and 0x05 gives Software.
			if ((m_controlValues[fanControlIndex] & 0x80) == 0x80)
			{
				pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
			}
			else
			{
				pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Software;
			}

		}
		
		protected virtual bool WriteRegister4FanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
		{
			bool retValue	= false;
			byte pwmValue	= 0x00;
			bool valid		= false;
			byte newPwmValue	= 0x00;
			
			if (m_pwmControlRegisters == null)
			{
				return retValue;
			}
			
			if (m_pwmControlRegisters.Count == 0)
			{
				return retValue;
			}

			// Reads the live register, not the cache. An index past the end of
			// m_pwmControlRegisters throws ArgumentOutOfRangeException from the list indexer, so
			// callers must pass a valid index.
			pwmValue = ReadByte(m_pwmControlRegisters[fanControlIndex], out valid);
			
			if (!valid)
			{
				return retValue;
			}

			// Compares bit 7, as 1 or 0, with the enum's integer value; when they match, nothing
			// is written and the call reports success.
			if (((pwmValue & 0x80) == 0x80 ? 1 : 0) == (int)newPWMModeOperationSelection)
			{
				retValue = true;
				
				return retValue;
			}

			// For Automatic, the XOR sets bit 7 when it is clear; for example, 0x05 becomes 0x85.
			if (newPWMModeOperationSelection == FanControlPWMModeOperationSelection.Automatic)
			{
				
				if ((pwmValue & 0x80) != 0x80)
				{
					
					newPwmValue = System.Convert.ToByte(pwmValue ^ 0x80);
					
				}
				
			}
			else
			{
				
				// When bit 7 is set, the XOR below replaces the ChangeBit result and clears bit 7;
				// for example, 0x85 becomes 0x05.
				newPwmValue = BitHelper.ChangeBit(pwmValue, 8);
		 
				if ((pwmValue & 0x80) == 0x80)
				{
					
					newPwmValue = System.Convert.ToByte(pwmValue ^ 0x80);
				}
				
			}
		 
			// The WriteByte result is ignored, so true means only that the write was issued.
			WriteByte(m_pwmControlRegisters[fanControlIndex], newPwmValue);
			
			retValue = true;
			
			return retValue;
		}
		
        /// <summary>
        /// Reads the register for determining enable tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pCurrentEnableStatus">if set to <c>true</c> [p current enable status].</param>
		protected virtual void ReadRegister4EnableTachometerClosedLoopMode(int fanControlIndex, out bool pCurrentEnableStatus)
		{
			byte pwmValue	= 0x00;
			
			pCurrentEnableStatus = false;
			
			if (m_pwmControlRegisters == null || m_pwmControlRegisters.Count == 0)
			{
				return;
			}

			if (fanControlIndex >= m_pwmControlRegisters.Count)
			{
				return;
			}
			
			// The cache must also cover the index, not just the register table; otherwise the
			// status stays false.
			if (m_controlValues == null || fanControlIndex >= m_controlValues.Count)
			{
				return;
			}
			
			pwmValue = m_controlValues[fanControlIndex];
			
			// Bit 2 (0x04) holds the closed-loop state. For example, a cached 0x84 gives true and
			// 0x80 gives false.
			pCurrentEnableStatus = (pwmValue & 0x04) == 0x04;
		}
		
        /// <summary>
        /// Writes the value to register for determining enable tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
		protected virtual bool WriteRegister4EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
		{
			bool retValue		= false;
			byte pwmValue		= 0x00;
			bool valid			= false;
			byte newPwmValue	= 0x00;
			
			if (m_pwmControlRegisters == null || m_pwmControlRegisters.Count == 0)
			{
				return retValue;
			}

			if (fanControlIndex >= m_pwmControlRegisters.Count)
			{
				return retValue;
			}
			
			pwmValue = ReadByte(m_pwmControlRegisters[fanControlIndex], out valid);
			
			if (!valid)
			{
				return retValue;
			}
			
			// The == operators are left-associative, so this tests whether bit 2 already equals
			// bEnable; if it does, nothing is written and true is returned.
			if ((pwmValue & 0x04) == 4 == bEnable)
			{
				retValue = true;
				
				return retValue;
			}
			
			// Past the check above, bit 2 differs from bEnable, so either branch flips only bit 2
			// with XOR. For example, enabling on 0x80 writes 0x84, and disabling on 0x84 writes
			// 0x80.
			if (bEnable)
			{
				
				if ((pwmValue & 0x04) != 0x04)
				{
					
					newPwmValue = System.Convert.ToByte(pwmValue ^ 0x04);
					
				}
				
			}
			else
			{
				
				if ((pwmValue & 0x04) == 0x04)
				{
					
					newPwmValue = System.Convert.ToByte(pwmValue ^ 0x04);
					
				}
				
			}
			
			// As in the mode setter, the WriteByte result is not checked.
			WriteByte(m_pwmControlRegisters[fanControlIndex], newPwmValue);
			
			retValue = true;
			
			return retValue;
		}

		protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
		{
			bool validFlag				= false;
			byte registerLoc			= 0x00;
			byte registerValue			= 0x00;
			int intTempSensorSelection	= 0;
			
			// -1 means no result: the index is out of range for either count, or the read failed.
			pTemperatureInputSelection = -1;
			
			// bIgnoreActualFanControlRegisterCount lets callers reach PWM control registers beyond
			// ActualFanControlRegisterCount; the table size below still bounds the index.
			if (!bIgnoreActualFanControlRegisterCount && fanControlIndex >= ActualFanControlRegisterCount)
			{
				return;
			}
			
			if (fanControlIndex >= m_pwmControlRegisters.Count)
			{
				return;
			}
			
			registerLoc = System.Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
			registerValue = ReadByte(registerLoc, out validFlag);
			
			if (!validFlag)
			{
				return;
			}
			
			// The low two bits select the temperature input. For example, register value 0x85
			// gives selection 1.
			intTempSensorSelection = registerValue & 0x03;
			pTemperatureInputSelection = intTempSensorSelection;
		}
		
		protected virtual bool UpdateTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
		{
			bool retValue				= false;
			bool validFlag				= false;
			byte registerLoc			= 0x00;
			byte registerValue			= 0x00;
			byte newRegisterValue		= 0x00;
			int intTempSensorSelection	= 0;

			if (!bIgnoreActualFanControlRegisterCount && fanControlIndex >= ActualFanControlRegisterCount)
			{
				return retValue;
			}
			
			if (fanControlIndex >= m_pwmControlRegisters.Count)
			{
				return retValue;
			}
			
			// A selection of TemperatureCount or more fails without touching the register.
			if (newTemperatureInputSelection >= TemperatureCount)
			{
				return retValue;
			}

			registerLoc = System.Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
			registerValue = ReadByte(registerLoc, out validFlag);
			
			if (!validFlag)
			{
				return retValue;
			}

			// Returns true with no write when the low two bits already match.
			if ((registerValue & 0x03) == (newTemperatureInputSelection & 0x03))
			{
				retValue = true;
				
				return retValue;
			}

			// Use this method to change TS#'s setting value.
			intTempSensorSelection = newTemperatureInputSelection & 0x03;
			
			// and write it back to EC.
			newRegisterValue = System.Convert.ToByte((registerValue & 0xFC) + intTempSensorSelection);
		 
			// Keeps the upper six bits and replaces the low two. For example, 0x86 with selection
			// 1 becomes 0x84 + 1 = 0x85. The result is true only if the address read-back in
			// WriteByte matched.
			validFlag = WriteByte(registerLoc, newRegisterValue);
			
			retValue = validFlag;
			
			return retValue;
		}

		protected virtual void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out int pCurrentSlopeRegisterValue)
		{
			bool validFlag									= false;
			SmartGuardianFanAutomaticModeRegister register	= null;
			SmartGuardianFanConfig configs					= null;
			byte controlValue								= 0x00;
			
			// The slope register value is set as soon as the control register is read, even if a
			// later read fails.
			pCurrentSlopeRegisterValue = 0;

			// A null config returns quietly. An index at or beyond FanControlRegisterCount, or a
			// missing or too short register table, throws ArgumentOutOfRangeException.
			if (pSmartGuardianFanConfig == null)
			{
				return;
			}
			
			if (fanControlIndex >= FanControlRegisterCount)
			{
				throw new ArgumentOutOfRangeException();
			}
			
			if (m_smartGuardianAutomaticModeRegisters == null)
			{
				throw new ArgumentOutOfRangeException();
			}

			
			if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			
			validFlag = false;
			register = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
			// Values are gathered in a temporary object, so the caller's config changes only when
			// every read succeeds; any failed read returns with it untouched.
			configs = new SmartGuardianFanConfig()
			{
				TemperatureLimitValueOfFanOff				= 0x00,
				TemperatureLimitValueOfFanStart				= 0x00,
				TemperatureLimitValueOfFanFullSpeed			= 0x00,
				StartPWM									= 0x00,
				Slope										= 0,
				DeltaTemperature							= 0x00,
				TargetZoneBoundary							= 0x00,
			};
			
			configs.TemperatureLimitValueOfFanOff = ReadByte(register.TemperatureLimitValueOfOff, out validFlag);
			
			if (!validFlag)
			{
				return;
			}

			configs.TemperatureLimitValueOfFanStart = ReadByte(register.TemperatureLimitValueOfFanStart, out validFlag);
			
			if (!validFlag)
			{
				return;
			}

			configs.TemperatureLimitValueOfFanFullSpeed = ReadByte(register.TemperatureLimitValueOfFullSpeed, out validFlag);
			
			if (!validFlag)
			{
				return;
			}

			configs.StartPWM = ReadByte(register.StartPwm, out validFlag);
			
			if (!validFlag)
			{
				return;
			}

			controlValue = ReadByte(register.Control, out validFlag);
			
			if (!validFlag)
			{
				return;
			}
			
			// ITEConverter turns the control register byte into both Slope and the slope register
			// value.
			configs.Slope = ITEConverter.SlopePwm2Slope(controlValue);
			
			pCurrentSlopeRegisterValue = ITEConverter.ToSlopeRegisterValue(controlValue);

			configs.DeltaTemperature = ReadByte(register.DeltaTemperature, out validFlag);
			
			if (!validFlag)
			{
				return;
			}

			configs.TargetZoneBoundary = ReadByte(register.TargetZone, out validFlag);
			
			if (!validFlag)
			{
				return;
			}
			
			// All seven fields are copied together, and only after every read has passed.
			pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = configs.TemperatureLimitValueOfFanOff;
			pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = configs.TemperatureLimitValueOfFanStart;
			pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = configs.TemperatureLimitValueOfFanFullSpeed;
			pSmartGuardianFanConfig.StartPWM = configs.StartPWM;
			pSmartGuardianFanConfig.Slope = configs.Slope;
			pSmartGuardianFanConfig.DeltaTemperature = configs.DeltaTemperature;
			pSmartGuardianFanConfig.TargetZoneBoundary = configs.TargetZoneBoundary;
		}

        /// <summary>
        /// Updates the fan smart guardian configuration.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newSmartGuardianFanConfig">The structure <see cref="SmartGuardianFanConfig"/> represents the parameters for fan smart guardian.</param>
		protected virtual bool UpdateFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
		{
			bool returnValue								= false;
			SmartGuardianFanAutomaticModeRegister register	= null;
			SmartGuardianFanConfig configs					= null;
			byte slopeRegisterValue							= 0x00;
			int currentSlopeRegisterValue					= 0;
			
			// Unlike RetrieveFanSmartGuardianConfig, a range failure here returns false instead of
			// throwing.
			if (fanControlIndex >= FanControlRegisterCount)
			{
				return returnValue;
			}
			
			if (m_smartGuardianAutomaticModeRegisters == null || m_smartGuardianAutomaticModeRegisters.Count == 0)
			{
				return returnValue;
			}
			
			if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
			{
				return returnValue;
			}

			try
			{
				
				register = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
				configs = new SmartGuardianFanConfig();
				
				// Current values are read first so that only changed fields are written. If a read
				// fails partway, configs keeps whatever the SmartGuardianFanConfig constructor
				// gave it, and the comparisons below use those values.
				RetrieveFanSmartGuardianConfig(fanControlIndex, ref configs, out currentSlopeRegisterValue);
				
				if (configs.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
				{
					WriteByte(register.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
				}
				
				if (configs.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
				{
					WriteByte(register.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
				}
				
				if (configs.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
				{
					WriteByte(register.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
				}
				
				if (configs.StartPWM != newSmartGuardianFanConfig.StartPWM)
				{
					WriteByte(register.StartPwm, newSmartGuardianFanConfig.StartPWM);
				}
				
				if (configs.Slope != newSmartGuardianFanConfig.Slope)
				{
					// A changed Slope is converted by ITEConverter and written as the whole
					// control register byte.
					slopeRegisterValue = ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, false);
					WriteByte(register.Control, slopeRegisterValue);
				}
				
				if (configs.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
				{
					WriteByte(register.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
				}
				
				if (configs.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
				{
					WriteByte(register.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
				}
				
				// WriteByte results are not checked; true means only that no exception was thrown.
				returnValue = true;
			}
			catch
			{
				returnValue = false;
			}
			
			return returnValue;
		}
		
		/// <summary>
		/// Creates or empties the four caches. Until this runs they may be null, and the
		/// UpdateBufferData4* calls made by Update then return without reading.
		/// </summary>
		protected virtual void InitBuffer4HardwareMonitor()
		{
			
			if (m_fanSpeeds == null)
			{
				m_fanSpeeds = new List<float>();
			}
			
			if (m_fanSpeeds.Count > 0)
			{
				m_fanSpeeds.Clear();
			}

			if (m_voltages == null)
			{
				m_voltages = new List<float>();
			}
			
			if (m_voltages.Count > 0)
			{
				m_voltages.Clear();
			}

			if (m_temperatures == null)
			{
				m_temperatures = new List<float>();
			}
			
			if (m_temperatures.Count > 0)
			{
				m_temperatures.Clear();
			}

			if (m_controlValues == null)
			{
				m_controlValues = new List<byte>();
			}
			
			if (m_controlValues.Count > 0)
			{
				m_controlValues.Clear();
			}
			
		}
		
		protected virtual void InitVoltageReadingRegisters()
		{
			
			if (m_voltageReadingRegisters == null)
			{
				m_voltageReadingRegisters = new List<byte>();
			}
			
			if (m_voltageReadingRegisters.Count > 0)
			{
				m_voltageReadingRegisters.Clear();
			}
			
			// Seven consecutive voltage registers, 0x20 through 0x26, give seven voltages in this
			// order.
			m_voltageReadingRegisters.Add(0x20);
			m_voltageReadingRegisters.Add(0x21);
			m_voltageReadingRegisters.Add(0x22);
			m_voltageReadingRegisters.Add(0x23);
			m_voltageReadingRegisters.Add(0x24);
			m_voltageReadingRegisters.Add(0x25);
			m_voltageReadingRegisters.Add(0x26);
			
		}
		
		protected virtual void UpdateBufferData4Voltage(ref List<float> pVoltageDatas)
		{
			
			bool validFlag			= false;
			float voltage			= 0;
			float pulseInterval		= 0;
			
			if (m_voltageReadingRegisters == null)
			{
				return;
			}
			
			if (m_voltageReadingRegisters.Count == 0)
			{
				return;
			}
			
			if (pVoltageDatas == null)
			{
				return;
			}
			
			// The output is cleared before reading. Afterwards it holds one entry per register,
			// or, if an exception stops the loop, only the entries added so far.
			if (pVoltageDatas.Count > 0)
			{
				pVoltageDatas.Clear();
			}
			
			try
			{
				
				for (int index = 0; index < m_voltageReadingRegisters.Count; index++)
				{
					pulseInterval = ReadByte(m_voltageReadingRegisters[index], out validFlag);
					
					if (validFlag)
					{
						
						// Scales the raw byte by VoltageGain. For example, raw 0xC0 (192) with a
						// gain of 0.016 gives 3.072.
						voltage = VoltageGain * pulseInterval;
						
						pVoltageDatas.Add(voltage);
					}
					else
					{
						
						// A failed read adds 0 so each voltage keeps its position in the list.
						voltage = 0;
						
						pVoltageDatas.Add(voltage);
					}
					
				}
				
			}
			catch
			{
			}
			
		}

		protected virtual void InitTemperatureReadingRegisters()
		{
    
			if (m_temperatureReadingRegisters == null)
			{
				m_temperatureReadingRegisters = new List<byte>();
			}
			
			if (m_temperatureReadingRegisters.Count > 0)
			{
				m_temperatureReadingRegisters.Clear();
			}
			
			m_temperatureReadingRegisters.Add(0x29);	// Temperature TMPIN1 (Register)
			m_temperatureReadingRegisters.Add(0x2A);	// Temperature TMPIN2 (Register)
			m_temperatureReadingRegisters.Add(0x2B);	// Temperature TMPIN3 (Register)
			
		}
		
		protected virtual void UpdateBufferData4Temperature(ref List<float> pTemperatureDatas)
		{
			
			bool validFlag				= false;
			sbyte temperatureValue		= 0;
			float temperature			= 0;
			
			if (m_temperatureReadingRegisters == null)
			{
				return;
			}
			
			if (m_temperatureReadingRegisters.Count == 0)
			{
				return;
			}
			
			if (pTemperatureDatas == null)
			{
				return;
			}
			
			if (pTemperatureDatas.Count > 0)
			{
				pTemperatureDatas.Clear();
			}
			
			try
			{
				
				for (int index = 0; index < m_temperatureReadingRegisters.Count; index++)
				{
					// The raw byte is read as signed two's complement. For example, 0xF6 gives -10
					// and 0x32 gives 50.
					temperatureValue = (sbyte)ReadByte(m_temperatureReadingRegisters[index], out validFlag);
					
					if (validFlag)
					{
						// A reading of 0x80 (-128) is replaced by 127 before conversion.
						if (temperatureValue == -128)
						{
							
							temperatureValue = 127;
						}
						
						temperature = System.Convert.ToSingle(temperatureValue);
						
						pTemperatureDatas.Add(temperature);
					}
					else
					{
						// A failed read adds 0, keeping positions aligned with the register table.
						temperatureValue = 0;
						
						pTemperatureDatas.Add(temperatureValue);
					}
					
				}
				
			}
			catch (Exception)
			{
			}
			
		}

		protected virtual void InitFanTachometerReadingRegisters()
		{
    
			if (m_fanTachometerReadingRegisters == null)
			{
				m_fanTachometerReadingRegisters = new List<BigEndianUInt16>();
			}
			
			if (m_fanTachometerReadingRegisters.Count > 0)
			{
				m_fanTachometerReadingRegisters.Clear();
			}
			
			// Five fans, each with LSB and MSB register indexes for a 16-bit count; fans 4 and 5
			// use registers 0x80 through 0x83.
			m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x18, 0x0D)); // Tachometer Reading of Fan 1 (Register)
			m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x19, 0x0E)); // Tachometer Reading of Fan 2 (Register)
			m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x1A, 0x0F)); // Tachometer Reading of Fan 3 (Register)
			m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x81, 0x80)); // Tachometer Reading of Fan 4 (Register)
			m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x83, 0x82)); // Tachometer Reading of Fan 5 (Register)
			
		}
		
		protected virtual void UpdateBufferData4Fan(ref List<float> pFanSpeedDatas)
		{
			
			bool validFlag		= false;
			int originalValue	= 0;
			float fixedValue	= 0;
			
			if (m_fanTachometerReadingRegisters == null)
			{
				return;
			}
			
			if (m_fanTachometerReadingRegisters.Count == 0)
			{
				return;
			}
			
			if (pFanSpeedDatas == null)
			{
				return;
			}
			
			if (pFanSpeedDatas.Count > 0)
			{
				pFanSpeedDatas.Clear();
			}
			
            // Unlike the voltage and temperature updates, this loop has no try/catch, so an
            // exception reaches the caller, and Update then returns false.
            for (int index = 0; index < m_fanTachometerReadingRegisters.Count; index++)
			{
				fixedValue = 0;
				// The LSB is read first and the MSB second; if either read fails, 0 is added and
				// the loop moves on.
				originalValue = ReadByte(System.Convert.ToByte(m_fanTachometerReadingRegisters[index].LSB), out validFlag);
				
				if (!validFlag)
				{
					pFanSpeedDatas.Add(fixedValue);
					continue;
				}
				
				// The MSB is shifted into bits 8 to 15. For example, LSB 0x00 and MSB 0x02 give
				// 0x0200, which is 512.
				originalValue |= ReadByte(System.Convert.ToByte(m_fanTachometerReadingRegisters[index].MSB), out validFlag) << 8;
				
				if (!validFlag)
				{
					pFanSpeedDatas.Add(fixedValue);
					continue;
				}

				// A count of 0x3F (63) or less, or the full 0xFFFF, gives a speed of 0; any count
				// between gives 1350000 / (2 × count). For example, 512 gives 1350000 / 1024 ≈
				// 1318.4.
				if (originalValue > 0x3F)
				{
					fixedValue = originalValue < 0xFFFF ? (float)1350000f / (originalValue * 2) : 0f;
				}
				else
				{
					fixedValue = 0f;
				}
				
				pFanSpeedDatas.Add(fixedValue);
			}
		}
		
		protected virtual void InitPWMControlRegisters()
		{
    
			if (m_pwmControlRegisters == null)
			{
				m_pwmControlRegisters = new List<byte>();
			}
			
			if (m_pwmControlRegisters.Count > 0)
			{
				m_pwmControlRegisters.Clear();
			}
			
			// Three fan controls use PWM control registers 0x15 through 0x17; fanControlIndex 0
			// maps to 0x15.
			m_pwmControlRegisters.Add(0x15); // PWM Control Register of Fan 1 (Writable Register)
			m_pwmControlRegisters.Add(0x16); // PWM Control Register of Fan 2 (Writable Register)
			m_pwmControlRegisters.Add(0x17); // PWM Control Register of Fan 3 (Writable Register)
			
		}
		
		protected virtual void UpdateBufferData4PWMControl(ref List<byte> pPWMControlDatas)
		{
			bool validFlag		= false;
			byte readByte		= 0x00;
			
			if (m_pwmControlRegisters == null)
			{
				return;
			}
			
			if (m_pwmControlRegisters.Count == 0)
			{
				return;
			}
			
			if (pPWMControlDatas == null)
			{
				return;
			}
			
			if (pPWMControlDatas.Count > 0)
			{
				pPWMControlDatas.Clear();
			}
			
            for (int index = 0; index < m_pwmControlRegisters.Count; index++)
			{
				readByte = ReadByte(m_pwmControlRegisters[index], out validFlag);
				
				// A failed read stores 0 so cache positions stay aligned with
				// m_pwmControlRegisters.
				if (!validFlag)
				{
					readByte = 0x00;
					
					pPWMControlDatas.Add(readByte);
					
					continue;
				}
				else
				{
					pPWMControlDatas.Add(readByte);
				}
				
			}
		}
		
		protected void RetrievePWMControlRegister(int fanControlIndex, out byte pPWMControlRegister)
		{
			// Returns 0 when the table is missing, empty or shorter than the index.
			pPWMControlRegister = 0;
			
			if (m_pwmControlRegisters == null)
			{
				return;
			}
			
			if (m_pwmControlRegisters.Count == 0)
			{
				return;
			}

			if (fanControlIndex >= m_pwmControlRegisters.Count)
			{
				return;
			}
			
			pPWMControlRegister = m_pwmControlRegisters[fanControlIndex];
		}

        /// <summary>
        /// Read value from the specified register.
        /// </summary>
		protected virtual byte ReadByte(byte register, out bool valid)
		{
			bool isCreatedNew	= false;
			Mutex ownMutex		= null;
			byte data			= 0;
			bool initiallyOwned	= false;
			
			valid = false;
			
			try
			{
				
				// The test passes for any non-empty name, including a whitespace-only one; a null
				// or empty name skips locking.
				if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
				{
					
					// Opens or creates the named mutex without owning it. Because initiallyOwned
					// is false, the empty branch never runs, and WaitOne always blocks until the
					// mutex is free.
					ownMutex = new Mutex(initiallyOwned, MutexName, out isCreatedNew);
					
					if (initiallyOwned & isCreatedNew)
					{
					}
					else
					{
						ownMutex.WaitOne();
					}
					
				}
				
				// Selects the register through the address register, then reads its value from the
				// data register.
				NativeYccMethodWrapper.gb_outp(ECAddressMap.AddressRegister, register);
				data = NativeYccMethodWrapper.gb_inp(ECAddressMap.DataRegister);
				
				// The read counts as valid only if reading the address register back returns the
				// same register index; for example, 0x29 written and 0x29 read back.
				valid = (register == NativeYccMethodWrapper.gb_inp(ECAddressMap.AddressRegister));
				
			}
			catch
			{
				// Any exception yields 0 with valid set to false.
				data = 0;
				valid = false;
			}
			finally
			{
				
				if (ownMutex != null)
				{
					
					// Released and closed in finally, so each access holds the mutex only for its
					// address/data pair.
					ownMutex.ReleaseMutex();
					ownMutex.Close();
					ownMutex = null;
					
				}
				
			}
			
			return data;
		}
		
		protected virtual bool WriteByte(byte register, byte value)
		{
			bool result			= false;
			bool isCreatedNew	= false;
			Mutex ownMutex		= null;
			bool initiallyOwned	= false;
			
			try
			{
				
				if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
				{
					
					ownMutex = new Mutex(initiallyOwned, MutexName, out isCreatedNew);
					
					if (initiallyOwned & isCreatedNew)
					{
					}
					else
					{
						ownMutex.WaitOne();
					}
					
				}
				
				// Same sequence as ReadByte, except that the value is written to the data
				// register; success is again judged only by the address read-back.
				NativeYccMethodWrapper.gb_outp(ECAddressMap.AddressRegister, register);
				NativeYccMethodWrapper.gb_outp(ECAddressMap.DataRegister, value);
				
				result = register == NativeYccMethodWrapper.gb_inp(ECAddressMap.AddressRegister);
				
			}
			catch
			{
				result = false;
			}
			finally
			{
				
				if (ownMutex != null)
				{
					
					ownMutex.ReleaseMutex();
					ownMutex.Close();
					ownMutex = null;
					
				}
				
			}
			
			return result;
		}


		protected virtual bool CheckActivated(int fanControlIndex)
        {
        	bool returnValue						= true;
        	SmartGuardianFanConfig fanConfig		= new SmartGuardianFanConfig();
        	int currentSlopeRegisterValue			= 0;
        	
        	try
        	{
        		
        		// An exception while reading, such as ArgumentOutOfRangeException from a bad
        		// index, makes the method return false.
        		RetrieveFanSmartGuardianConfig(fanControlIndex, ref fanConfig, out currentSlopeRegisterValue);
        		
        	}
        	catch
        	{
        		
        		returnValue = false;
        		
        	}
        	
        	if (!returnValue)
        	{
        		return returnValue;
        	}
        	
        	// The fan counts as activated when the off limit, the start limit, StartPWM or Slope
        	// is above zero; the full-speed limit, delta temperature and target zone are not
        	// considered.
        	if (0 < fanConfig.TemperatureLimitValueOfFanOff)
        	{
        		return returnValue;
        	}
        	
        	if (0 < fanConfig.TemperatureLimitValueOfFanStart)
        	{
        		return returnValue;
        	}
        	
        	if (0 < fanConfig.StartPWM)
        	{
        		return returnValue;
        	}
        	
        	if (0f < fanConfig.Slope)
        	{
        		return returnValue;
        	}
        	
        	returnValue = false;
        	
        	return returnValue;
        }
        
		protected bool WaitBusMutex(string ownMutexName, out Mutex ownMutex)
		{
			bool returnValue	= false;
			bool isCreatedNew	= false;
			bool initiallyOwned	= false;
			
			ownMutex = null;
			
			try
			{
				
				// Unlike ReadByte, this requires a name that is neither empty nor whitespace-only;
				// otherwise ownMutex stays null and false is returned.
				if (!string.IsNullOrEmpty(ownMutexName) && !string.IsNullOrWhiteSpace(ownMutexName))
				{
					
					ownMutex = new Mutex(initiallyOwned, ownMutexName, out isCreatedNew);
					
					if (initiallyOwned & isCreatedNew)
					{
					}
					else
					{
						// After a normal wait, or a wait that ends in AbandonedMutexException, the
						// caller holds ownMutex and must release and close it.
						ownMutex.WaitOne();
					}
					
				}
				
			}
			catch (AbandonedMutexException)
			{
				
				// True is returned only when the wait ends in AbandonedMutexException, which still
				// grants ownership. A normal acquisition returns false, so the return value does
				// not show whether the mutex is held.
				returnValue = true;
				
			}
			catch (InvalidOperationException)
			{
				
				// An InvalidOperationException also returns false; any other exception propagates
				// to the caller.
				returnValue = false;
				
			}
			
			return returnValue;
		}
	}
}
