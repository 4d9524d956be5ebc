using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel
{
	/// <summary>
	/// Overrides the base class's register tables and bank-aware accessors. The Init methods must
	/// run after ActualFanControlRegisterCount is known, because InitTable4FanExtraVectorRegisters
	/// loops up to it. If the tables are left null, the lookups return null and the extra-vector
	/// and slope paths silently do nothing.
	/// </summary>
	public class IT8689XXBase : IT8XXXBase
	{
		/// <summary>
		/// Equals the nine zones, A to I, that RetrieveFanExtraVectorRegister4Bank2 and
		/// RetrieveFanExtraVectorRegister4Bank3 build for each fan.
		/// </summary>
		protected const int VAL_COUNT_FAN_EXTRA_VECTOR_REGISTER = 9;

		/// <summary>
		/// SelectBank keeps the current bank number in bits 5-6 of this register and changes only
		/// those bits when it writes.
		/// </summary>
		protected const byte SMI_MASK_REGISTER3 = 0x06;

		/// <summary>
		/// Holds the bank most recently recorded by SelectBank, including the restoring calls made
		/// in finally blocks. It is set even when no write was needed.
		/// </summary>
		public int BankIndex { get; protected set; }

		/// <summary>
		/// A named mutex serialises bank switching. It is used only when this name is not null or
		/// empty; otherwise the public methods run without any lock.
		/// </summary>
		public string MutexName4BankSelection { get; protected set; }

		/// <summary>
		/// Filled by InitFanControlSmoothingControlRegisters with one entry per fan index, each
		/// locating that fan's slope decimal-part field in bank 2.
		/// </summary>
		protected List<FanControlSmoothingControlRegister> m_fanControlSmoothingControlRegisters;

		/// <summary>
		/// Holds one group of extra vector zones per fan index, built once by
		/// InitTable4FanExtraVectorRegisters. Callers get copies through
		/// RetrieveTable4FanExtraVectorRegister.
		/// </summary>
		protected List<FanExtraVectorGroupRegisterV3> m_fanControlExtraVectorRegisters;

		public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
		{
			// An empty list sends SetFanSmartGuardianConfig down its disable-only branch, so this
			// overload also turns off every extra vector zone of the fan.
			var fanExtraVectorConfigs = new List<FanExtraVectorConfigEx>();

			return SetFanSmartGuardianConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
		}

		/// <summary>
		/// Fills pFanConfig from the bank 0 and bank 2 registers, then refills
		/// pFanExtraVectorConfigs from the zone registers, all under one mutex hold. Each helper
		/// switches banks and restores them itself. Any exception is swallowed, so an out-of-range
		/// index leaves pFanConfig unchanged and skips the extra-vector read.
		/// </summary>
		public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
		{
			int pCurrentSlopeRegisterValue = 0;
			bool bIsExsitedMutex           = false;
			Mutex bankMutex                = null;
			bool bBlockCaller              = false;

			try
			{
				// Whitespace-only names also pass, because IsNullOrEmpty is false for them.
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					// bBlockCaller is false, so the constructor never takes initial ownership,
					// this test is always true, and WaitOne always acquires the mutex.
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				// When pFanConfig is null the helper returns at once. The extra-vector read below
				// still runs.
				this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig, out pCurrentSlopeRegisterValue);
				// This call clears the caller's list first, so a list that is not null comes back
				// holding only the zones that could be read.
				this.Read4FanExtraVector(fanControlIndex, ref pFanExtraVectorConfigs);

				return;
			}
			catch (Exception)
			{
				// no-handle
				return;
			}
			finally
			{
				// This runs on both the normal and the exception path. ReleaseMutex must be called
				// by the thread that ran WaitOne above.
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}
		}

		/// <summary>
		/// Writes the bank 0 and bank 2 automatic-mode settings first. It touches the extra vector
		/// zones only if that write succeeds, so a failed base write leaves the zones as they were.
		/// It returns false on any exception or base-write failure, and true otherwise, even if
		/// some zone writes were skipped.
		/// </summary>
		public virtual bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
		{
			bool bReturn         = false;
			bool bIsExsitedMutex = false;
			Mutex bankMutex      = null;
			bool bBlockCaller    = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				// The mutex is held across this call and the zone updates, so no other holder can
				// switch banks between them.
				bReturn = this.UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);
				if (!bReturn)
				{
					return bReturn;
				}

				if (fanExtraVectorConfigs != null &&
					fanExtraVectorConfigs.Count > 0)
				{
					// step 1: disable fan extra vector status
					this.EnableFanExtraVector(fanControlIndex, false, 0);

					// step 2: write configuration of each fan extra vector item
					this.Write2FanExtraVector(fanControlIndex, fanExtraVectorConfigs);

					// step 3: enable fan extra vector status
					this.EnableFanExtraVector(fanControlIndex, true, fanExtraVectorConfigs.Count);
				}
				else
				{
					// step 1: disable fan extra vector status
					this.EnableFanExtraVector(fanControlIndex, false, 0);
				}

				bReturn = true;
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Reads bits 3-5 of the fan's PWM control register with bank 0 selected. The result is 0
		/// if the mutex or bank step throws, and -1 if the index or table check fails in
		/// RetrieveTemperatureInputSelection.
		/// </summary>
		public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
		{
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;
			pTemperatureInputSelection = 0;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				// Bank 0 is forced because m_pwmControlRegisters holds bank 0 addresses.
				// previousBankIndex captures what to restore.
				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				this.RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);

				return;
			}
			catch (Exception)
			{
				// no-handle
				return;
			}
			finally
			{
				// The bank is restored while the mutex is still held, so the next holder sees the
				// bank that was current before this call.
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}
		}

		/// <summary>
		/// Same lock and bank-0 pattern as the getter. After a successful write, and after the bank
		/// is restored, it calls VibrateFanConfig while still holding the mutex.
		/// </summary>
		public override bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
		{
			bool bReturn               = false;
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				bReturn = this.UpdateTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				// The bank is restored before VibrateFanConfig runs, so an override starts in the
				// caller's original bank.
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				// VibrateFanConfig's result is ignored. bReturn reflects only
				// UpdateTemperatureInputSelection.
				if (bReturn)
				{
					this.VibrateFanConfig(fanControlIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// The buffer refresh runs before the register read so that m_controlValues is current when
		/// the mode is derived. The default Automatic is returned if anything throws.
		/// </summary>
		public override void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
		{
			byte newBankIndex              = 0;
			byte previousBankIndex         = 0;
			bool bIsExsitedMutex           = false;
			Mutex bankMutex                = null;
			bool bBlockCaller              = false;
			pPWMModeOperationSelection     = FanControlPWMModeOperationSelection.Automatic;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				// Passed by ref, so the refreshed buffer lands in the shared field that other
				// readers of m_controlValues use.
				this.UpdateBufferData4PWMControl(ref this.m_controlValues);
				this.ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);

				return;
			}
			catch (Exception)
			{
				// no-handle
				return;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}
		}

		/// <summary>
		/// Writes the mode in bank 0, then refreshes m_controlValues so the cached PWM state
		/// matches the new mode. The refresh runs even if the write reported false.
		/// </summary>
		public override bool SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
		{
			bool bReturn               = false;
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				// If the refresh on the next line throws, the catch overwrites this result with
				// false even though the register may already be written.
				bReturn = this.WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex, newPWMModeOperationSelection);
				this.UpdateBufferData4PWMControl(ref this.m_controlValues);
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Reads the closed-loop flag in bank 0 under the mutex. The result is false if the read
		/// helper leaves it false or if anything throws.
		/// </summary>
		public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
		{
			bool bReturn               = false;
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				this.ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex, out bReturn);
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Writes the closed-loop flag in bank 0, then refreshes m_controlValues so cached PWM data
		/// reflects it. Locking and bank restore follow the same pattern as the other public
		/// setters.
		/// </summary>
		public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
		{
			bool bReturn               = false;
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				bReturn = this.WriteRegister4EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
				this.UpdateBufferData4PWMControl(ref this.m_controlValues);
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Refreshes the selected cached buffers (voltages, temperatures, fan speeds, PWM control)
		/// in bank 0 under one lock. It returns true when no exception occurs, including when all
		/// four flags are false and nothing is read.
		/// </summary>
		public override bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
		{
			bool bReturn               = false;
			byte newBankIndex          = 0;
			byte previousBankIndex     = 0;
			bool bIsExsitedMutex       = false;
			Mutex bankMutex            = null;
			bool bBlockCaller          = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				// The buffers are refreshed in a fixed order: voltage, temperature, fan, PWM. An
				// exception part-way leaves the earlier buffers updated and the later ones stale.
				if (bUpdateVoltage)
				{
					this.UpdateBufferData4Voltage(ref this.m_voltages);
				}
				if (bUpdateTemperature)
				{
					this.UpdateBufferData4Temperature(ref this.m_temperatures);
				}
				if (bUpdateFanSpeed)
				{
					this.UpdateBufferData4Fan(ref this.m_fanSpeeds);
				}
				if (bUpdatePWMControl)
				{
					this.UpdateBufferData4PWMControl(ref this.m_controlValues);
				}
				bReturn = true;
			}
			catch (Exception)
			{
				bReturn = false;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// The caller must have bank 0 selected. The selection is bits 3-5 of the fan's PWM control
		/// register, so it ranges from 0 to 7. -1 means the index was out of range, the table is
		/// missing, or the read failed.
		/// </summary>
		protected override void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
		{
			bool bIsOperationSuccess     = false;
			byte registerAddress         = 0;
			byte registerValue           = 0;
			int fieldValue               = 0;
			pTemperatureInputSelection   = -1;

			// The index must be below both ActualFanControlRegisterCount and the table size.
			// bIgnoreActualFanControlRegisterCount is not consulted here.
			if (fanControlIndex >= this.ActualFanControlRegisterCount)
			{
				return;
			}
			if (this.m_pwmControlRegisters == null)
			{
				return;
			}
			if (fanControlIndex >= this.m_pwmControlRegisters.Count)
			{
				return;
			}

			// The address list is parallel to fan indexes: index 3 reads 0x7F, the fourth entry
			// added in InitPWMControlRegisters.
			registerAddress = Convert.ToByte(this.m_pwmControlRegisters[fanControlIndex]);
			registerValue = this.ReadByte(registerAddress, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			// Example: a register value of 0x9A masks to 0x18, which shifts down to a selection of
			// 3.
			fieldValue = (registerValue & 0x38) >> 3;
			pTemperatureInputSelection = fieldValue;
		}

		/// <summary>
		/// Read-modify-write of bits 3-5 of the fan's PWM control register. The caller must have
		/// bank 0 selected. It returns false for a bad index, an unreadable register or a selection
		/// not below TemperatureCount, and true when the field already matches.
		/// </summary>
		protected override bool UpdateTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
		{
			bool bReturn                 = false;
			bool bIsOperationSuccess     = false;
			byte addr1                   = 0;
			byte val1                    = 0;
			byte val2                    = 0;
			byte val2MaskOff4Field       = 0;
			int val3                     = 0;

			if (fanControlIndex >= this.ActualFanControlRegisterCount)
			{
				return bReturn;
			}
			if (this.m_pwmControlRegisters == null)
			{
				return bReturn;
			}
			if (fanControlIndex >= this.m_pwmControlRegisters.Count)
			{
				return bReturn;
			}
			// Only the upper bound is checked. A negative selection falls through and val3 stays
			// 0, which clears the field.
			if (newTemperatureInputSelection >= this.TemperatureCount)
			{
				return bReturn;
			}

			try
			{
				addr1 = Convert.ToByte(this.m_pwmControlRegisters[fanControlIndex]);
				val1 = this.ReadByte(addr1, out bIsOperationSuccess);
				if (!bIsOperationSuccess)
				{
					return bReturn;
				}

				// Only the low three bits are kept, to match the three-bit field.
				if (newTemperatureInputSelection > 0)
				{
					val3 = (newTemperatureInputSelection & 0x07);
				}
				// Skipping the write when the field already holds the value avoids a needless bus
				// write and still reports success.
				if (((val1 & 0x38) >> 3) == val3)
				{
					bReturn = true;

					return bReturn;
				}
				// Example: reg 0x9A with new selection 5 keeps 0x82 here, then ORs 5<<3 = 0x28,
				// which writes 0xAA.
				val2MaskOff4Field = (byte)(val1 & (~0x38 & 0xff));
				if (val3 > 0)
				{
					val2 = Convert.ToByte(val2MaskOff4Field | (val3 << 3));
				}
				else
				{
					val2 = val2MaskOff4Field;
				}

				bIsOperationSuccess = this.WriteByte(addr1, val2);

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// Builds the cached zone table for fan indexes 0 up to ActualFanControlRegisterCount.
		/// Positions in the list equal fan indexes, because RetrieveFanExtraVectorRegister returns
		/// null only for indexes above 6. The helper selects no bank, because it only computes
		/// addresses.
		/// </summary>
		protected virtual void InitTable4FanExtraVectorRegisters()
		{
			if (this.m_fanControlExtraVectorRegisters == null)
			{
				this.m_fanControlExtraVectorRegisters = new List<FanExtraVectorGroupRegisterV3>();
			}
			if (this.m_fanControlExtraVectorRegisters.Count > 0)
			{
				this.m_fanControlExtraVectorRegisters.Clear();
			}
			// Calling this again rebuilds the table from scratch, since the list was cleared
			// above.
			for (int fanControlIndex = 0; fanControlIndex < this.ActualFanControlRegisterCount; fanControlIndex++)
			{
				FanExtraVectorGroupRegisterV3 pNewFanControlExtraVectorRegister = null;
				this.RetrieveFanExtraVectorRegister(fanControlIndex, out pNewFanControlExtraVectorRegister);
				if (pNewFanControlExtraVectorRegister != null)
				{
					this.m_fanControlExtraVectorRegisters.Add(pNewFanControlExtraVectorRegister);
				}
			}
		}

		/// <summary>
		/// Gives the extra-vector read, write and enable paths their zone layout for a fan. The out
		/// value is null when the table is unbuilt or the index is past its end, and every caller
		/// treats null as nothing to do.
		/// </summary>
		protected virtual void RetrieveTable4FanExtraVectorRegister(int fanControlIndex, out FanExtraVectorGroupRegisterV3 pNewFanControlExtraVectorRegister)
		{
			pNewFanControlExtraVectorRegister = null;
			if (this.m_fanControlExtraVectorRegisters == null)
			{
				return;
			}

			if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
			{
				return;
			}

			// Callers receive the result of Clone, not the cached entry itself.
			pNewFanControlExtraVectorRegister = (FanExtraVectorGroupRegisterV3)(this.m_fanControlExtraVectorRegisters[fanControlIndex].Clone());
		}

		/// <summary>
		/// For indexes 0 to 6, creates a group holding zones A, B and C (bank 2) followed by zones
		/// D to I (bank 3). That order is the one Write2FanExtraVector and the enable count rely
		/// on. Indexes outside that range yield null.
		/// </summary>
		protected virtual void RetrieveFanExtraVectorRegister(int fanControlIndex, out FanExtraVectorGroupRegisterV3 pNewFanControlExtraVectorRegister)
		{
			pNewFanControlExtraVectorRegister = null;

			if (fanControlIndex < 0 || fanControlIndex > 6)
			{
				return;
			}

			pNewFanControlExtraVectorRegister = new FanExtraVectorGroupRegisterV3();

			// Bank 2 zones are added first, so Registers[0] is zone A. Read4FanExtraVector stops
			// entirely if that first zone's enable bit cannot be read.
			this.RetrieveFanExtraVectorRegister4Bank2(fanControlIndex, ref pNewFanControlExtraVectorRegister);
			this.RetrieveFanExtraVectorRegister4Bank3(fanControlIndex, ref pNewFanControlExtraVectorRegister);
		}

		/// <summary>
		/// Appends zones A, B and C for a fan. A's four byte registers start at the fan's base
		/// offset, and B and C each sit 4 bytes further on. For fan 0: A uses 0x10 to 0x13, B 0x14
		/// to 0x17, and C 0x18 to 0x1B. In each zone the third byte also carries the enable bit
		/// (bit 7) and the sign bit (bit 3), with the decimal slope in its low three bits.
		/// </summary>
		protected virtual void RetrieveFanExtraVectorRegister4Bank2(int fanControlIndex, ref FanExtraVectorGroupRegisterV3 pNewFanControlExtraVectorRegister)
		{
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorARigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorBRigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorCRigster = null;

			if (fanControlIndex < 0 || fanControlIndex > 6)
			{
				return;
			}

			if (pNewFanControlExtraVectorRegister == null)
			{
				return;
			}

			fanExtraVectorARigster = new FanExtraVectorRegisterV3();
			fanExtraVectorARigster.Location.Bank = IT8XXXBankTypes.Bank2;
			fanExtraVectorARigster.Location.Zone = FanExtraVectorZoneTypes.A;

			// The base offset is 0x10 times (index + 1) for indexes 0 to 5. Index 6 passes the
			// range check above but maps to -1 here.
			fanExtraVectorARigster.StartLimit.ChangeValue(ToFanExtraVectorRegister4StartLimitOffset(fanControlIndex), 0xFF, 0);
			fanExtraVectorARigster.SlopeValue1.ChangeValue(fanExtraVectorARigster.StartLimit.Address + 1, 0xFF, 0);
			fanExtraVectorARigster.SlopeValue2.ChangeValue(fanExtraVectorARigster.StartLimit.Address + 2, 0x07, 0);
			fanExtraVectorARigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorARigster.StartLimit.Address + 3, 0xFF, 0);
			// The enable, sign and decimal slope share one byte. Writers must read-modify-write
			// it, as Write2FanExtraVector4Slope and the enable helpers do.
			fanExtraVectorARigster.ExtraVectorEnable.ChangeValue(fanExtraVectorARigster.SlopeValue2.Address, 0x80, 7);
			fanExtraVectorARigster.SlopeSign.ChangeValue(fanExtraVectorARigster.SlopeValue2.Address, 0x08, 3);
			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorARigster);

			fanExtraVectorBRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorBRigster.Location.Bank = IT8XXXBankTypes.Bank2;
			fanExtraVectorBRigster.Location.Zone = FanExtraVectorZoneTypes.B;
			// B copies A's masks and bit positions and moves only the address.
			fanExtraVectorBRigster.StartLimit.ChangeValue(fanExtraVectorARigster.StartLimit.Address + 4, fanExtraVectorARigster.StartLimit.FieldMask, fanExtraVectorARigster.StartLimit.BitPosition);
			fanExtraVectorBRigster.SlopeValue1.ChangeValue(fanExtraVectorARigster.SlopeValue1.Address + 4, fanExtraVectorARigster.SlopeValue1.FieldMask, fanExtraVectorARigster.SlopeValue1.BitPosition);
			fanExtraVectorBRigster.SlopeValue2.ChangeValue(fanExtraVectorARigster.SlopeValue2.Address + 4, fanExtraVectorARigster.SlopeValue2.FieldMask, fanExtraVectorARigster.SlopeValue2.BitPosition);
			fanExtraVectorBRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorARigster.StartPWMRPMSetting.Address + 4, fanExtraVectorARigster.StartPWMRPMSetting.FieldMask, fanExtraVectorARigster.StartLimit.BitPosition);
			fanExtraVectorBRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorBRigster.SlopeValue2.Address, fanExtraVectorARigster.ExtraVectorEnable.FieldMask, fanExtraVectorARigster.ExtraVectorEnable.BitPosition);
			fanExtraVectorBRigster.SlopeSign.ChangeValue(fanExtraVectorBRigster.SlopeValue2.Address, 0x08, 3);
			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorBRigster);

			fanExtraVectorCRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorCRigster.Location.Bank = IT8XXXBankTypes.Bank2;
			fanExtraVectorCRigster.Location.Zone = FanExtraVectorZoneTypes.C;
			// C is placed 4 bytes past B, which is 8 past A, so for fan 0 its start limit is 0x18.
			fanExtraVectorCRigster.StartLimit.ChangeValue(fanExtraVectorBRigster.StartLimit.Address + 4, fanExtraVectorARigster.StartLimit.FieldMask, fanExtraVectorARigster.StartLimit.BitPosition);
			fanExtraVectorCRigster.SlopeValue1.ChangeValue(fanExtraVectorBRigster.SlopeValue1.Address + 4, fanExtraVectorARigster.SlopeValue1.FieldMask, fanExtraVectorARigster.SlopeValue1.BitPosition);
			fanExtraVectorCRigster.SlopeValue2.ChangeValue(fanExtraVectorBRigster.SlopeValue2.Address + 4, fanExtraVectorARigster.SlopeValue2.FieldMask, fanExtraVectorARigster.SlopeValue2.BitPosition);
			fanExtraVectorCRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorBRigster.StartPWMRPMSetting.Address + 4, fanExtraVectorARigster.StartPWMRPMSetting.FieldMask, fanExtraVectorARigster.StartLimit.BitPosition);
			fanExtraVectorCRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorCRigster.SlopeValue2.Address, fanExtraVectorARigster.ExtraVectorEnable.FieldMask, fanExtraVectorARigster.ExtraVectorEnable.BitPosition);
			fanExtraVectorCRigster.SlopeSign.ChangeValue(fanExtraVectorCRigster.SlopeValue2.Address, 0x08, 3);
			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorCRigster);
		}

		protected virtual void RetrieveFanExtraVectorRegister4Bank3(int fanControlIndex, ref FanExtraVectorGroupRegisterV3 pNewFanControlExtraVectorRegister)
		{
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorDRigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorERigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorFRigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorGRigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorHRigster = null;
			Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 fanExtraVectorIRigster = null;

			if (fanControlIndex < 0 || fanControlIndex > 6)
			{
				return;
			}

			if (pNewFanControlExtraVectorRegister == null)
			{
				return;
			}

			// D anchors every bank 3 address below, so a null D would leave nothing to derive
			// from.
			this.RetrieveFanExtraVectorDRegister4Bank3(fanControlIndex, out fanExtraVectorDRigster);
			if (fanExtraVectorDRigster == null)
			{
				return;
			}

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorDRigster);

			fanExtraVectorERigster = new FanExtraVectorRegisterV3();
			fanExtraVectorERigster.Location.Bank = IT8XXXBankTypes.Bank3;
			fanExtraVectorERigster.Location.Zone = FanExtraVectorZoneTypes.E;
			// E is derived from D with ChangeValue overloads whose arguments are 2 for the start
			// limit and slope value 1, and 1 for the start PWM. The slope byte and the enable byte
			// are shared with D directly.
			fanExtraVectorERigster.StartLimit.ChangeValue(fanExtraVectorDRigster.StartLimit, 0x02);
			fanExtraVectorERigster.SlopeValue1.ChangeValue(fanExtraVectorDRigster.SlopeValue1, 0x02);
			// E reuses D's slope byte: D holds its decimal in bits 0-2 with sign bit 3, and E
			// holds bits 4-6 with sign bit 7. F and G, and H and I, repeat that pairing.
			fanExtraVectorERigster.SlopeValue2.ChangeValue(fanExtraVectorDRigster.SlopeValue2.Address, 0x70, 4);
			fanExtraVectorERigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorDRigster.StartPWMRPMSetting, 0x01);
			fanExtraVectorERigster.ExtraVectorEnable.ChangeValue(fanExtraVectorDRigster.ExtraVectorEnable.Address, 0x02, 1);
			fanExtraVectorERigster.SlopeSign.ChangeValue(fanExtraVectorERigster.SlopeValue2.Address, 0x80, 7);

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorERigster);

			fanExtraVectorFRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorFRigster.Location.Bank = IT8XXXBankTypes.Bank3;
			fanExtraVectorFRigster.Location.Zone = FanExtraVectorZoneTypes.F;
			fanExtraVectorFRigster.StartLimit.ChangeValue(fanExtraVectorERigster.StartLimit, 0x02);
			fanExtraVectorFRigster.SlopeValue1.ChangeValue(fanExtraVectorERigster.SlopeValue1, 0x02);
			// F takes its slope byte from D's slope value 2 through an overload with argument 1. G
			// then shares F's byte in the upper field, the way E shares D's.
			fanExtraVectorFRigster.SlopeValue2.ChangeValue(fanExtraVectorDRigster.SlopeValue2, 0x01);
			fanExtraVectorFRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorERigster.StartPWMRPMSetting, 0x01);
			fanExtraVectorFRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorERigster.ExtraVectorEnable.Address, 0x04, 2);
			fanExtraVectorFRigster.SlopeSign.ChangeValue(fanExtraVectorFRigster.SlopeValue2.Address, 0x08, 3);

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorFRigster);

			fanExtraVectorGRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorGRigster.Location.Bank = IT8XXXBankTypes.Bank3;
			fanExtraVectorGRigster.Location.Zone = FanExtraVectorZoneTypes.G;
			fanExtraVectorGRigster.StartLimit.ChangeValue(fanExtraVectorFRigster.StartLimit, 0x02);
			fanExtraVectorGRigster.SlopeValue1.ChangeValue(fanExtraVectorFRigster.SlopeValue1, 0x02);
			fanExtraVectorGRigster.SlopeValue2.ChangeValue(fanExtraVectorFRigster.SlopeValue2.Address, 0x70, 4);
			fanExtraVectorGRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorFRigster.StartPWMRPMSetting, 0x01);
			fanExtraVectorGRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorFRigster.ExtraVectorEnable.Address, 0x08, 3);
			fanExtraVectorGRigster.SlopeSign.ChangeValue(fanExtraVectorGRigster.SlopeValue2.Address, 0x80, 7);

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorGRigster);

			fanExtraVectorHRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorHRigster.Location.Bank = IT8XXXBankTypes.Bank3;
			fanExtraVectorHRigster.Location.Zone = FanExtraVectorZoneTypes.H;
			fanExtraVectorHRigster.StartLimit.ChangeValue(fanExtraVectorGRigster.StartLimit, 0x02);
			fanExtraVectorHRigster.SlopeValue1.ChangeValue(fanExtraVectorGRigster.SlopeValue1, 0x02);
			fanExtraVectorHRigster.SlopeValue2.ChangeValue(fanExtraVectorFRigster.SlopeValue2, 0x01);
			fanExtraVectorHRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorGRigster.StartPWMRPMSetting, 0x01);
			fanExtraVectorHRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorERigster.ExtraVectorEnable.Address, 0x10, 4);
			fanExtraVectorHRigster.SlopeSign.ChangeValue(fanExtraVectorHRigster.SlopeValue2.Address, 0x08, 3);

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorHRigster);

			fanExtraVectorIRigster = new FanExtraVectorRegisterV3();
			fanExtraVectorIRigster.Location.Bank = IT8XXXBankTypes.Bank3;
			fanExtraVectorIRigster.Location.Zone = FanExtraVectorZoneTypes.I;
			fanExtraVectorIRigster.StartLimit.ChangeValue(fanExtraVectorHRigster.StartLimit, 0x02);
			fanExtraVectorIRigster.SlopeValue1.ChangeValue(fanExtraVectorHRigster.SlopeValue1, 0x02);
			fanExtraVectorIRigster.SlopeValue2.ChangeValue(fanExtraVectorHRigster.SlopeValue2.Address, 0x70, 4);
			fanExtraVectorIRigster.StartPWMRPMSetting.ChangeValue(fanExtraVectorHRigster.StartPWMRPMSetting, 0x01);
			fanExtraVectorIRigster.ExtraVectorEnable.ChangeValue(fanExtraVectorHRigster.ExtraVectorEnable.Address, 0x20, 5);
			fanExtraVectorIRigster.SlopeSign.ChangeValue(fanExtraVectorIRigster.SlopeValue2.Address, 0x80, 7);

			pNewFanControlExtraVectorRegister.Registers.Add(fanExtraVectorIRigster);
		}

		/// <summary>
		/// Gives the zone A start-limit address per fan: index 0 maps to 0x10 and index 5 to 0x60,
		/// in steps of 0x10. Any other index gives -1.
		/// </summary>
		protected int ToFanExtraVectorRegister4StartLimitOffset(int sourceFanControlIndex)
		{
			int offset = -1;

			switch (sourceFanControlIndex)
			{
			case 0:
				offset = 0x10;
				break;
			case 1:
				offset = 0x20;
				break;
			case 2:
				offset = 0x30;
				break;
			case 3:
				offset = 0x40;
				break;
			case 4:
				offset = 0x50;
				break;
			case 5:
				offset = 0x60;
				break;
			default:
				break;
			}

			return offset;
		}

		/// <summary>
		/// Builds zone D in bank 3 from a fixed per-fan table covering indexes 0 to 5. For index 6
		/// the object is still returned but none of its fields is set by the switch. Fields of a
		/// zone that stay at address 0 are skipped by the read and write loops.
		/// </summary>
		protected virtual void RetrieveFanExtraVectorDRegister4Bank3(int fanControlIndex, out Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan.FanExtraVectorRegisterV3 pNewFanExtraVectorRegister)
		{
			pNewFanExtraVectorRegister = null;

			if (fanControlIndex < 0 || fanControlIndex > 6)
			{
				return;
			}

			pNewFanExtraVectorRegister = new FanExtraVectorRegisterV3();
			pNewFanExtraVectorRegister.Location.Bank = IT8XXXBankTypes.Bank3;
			pNewFanExtraVectorRegister.Location.Zone = FanExtraVectorZoneTypes.D;
			// Each fan's D block starts at 0x10 times (index + 1). The start limit and slope 1 are
			// the first two bytes, the enable byte is at +0x0C and the slope byte at +0x0D. Start
			// PWM comes from a separate table (0x70, 0x76, 0x80, ...).
			switch (fanControlIndex)
			{
			case 0:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x10, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x11, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x1D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x70, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x1C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x1D, 0x08, 3);
				break;
			case 1:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x20, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x21, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x2D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x76, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x2C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x2D, 0x08, 3);
				break;
			case 2:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x30, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x31, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x3D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x80, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x3C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x3D, 0x08, 3);
				break;
			case 3:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x40, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x41, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x4D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x86, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x4C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x4D, 0x08, 3);
				break;
			case 4:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x50, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x51, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x5D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x90, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x5C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x5D, 0x08, 3);
				break;
			case 5:
				pNewFanExtraVectorRegister.StartLimit.ChangeValue(0x60, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue1.ChangeValue(0x61, 0xFF, 0);
				pNewFanExtraVectorRegister.SlopeValue2.ChangeValue(0x6D, 0x7, 0);
				pNewFanExtraVectorRegister.StartPWMRPMSetting.ChangeValue(0x96, 0xFF, 0);
				pNewFanExtraVectorRegister.ExtraVectorEnable.ChangeValue(0x6C, 0x01, 0);
				pNewFanExtraVectorRegister.SlopeSign.ChangeValue(0x6D, 0x08, 3);
				break;
			default:
				break;
			}

		}

		/// <summary>
		/// Reads a fan's automatic-mode settings into the caller's object. Temperature limits,
		/// start PWM, delta and target zone come from bank 0, and the slope decimal part from bank
		/// 2. The bank that was current before the call is restored in finally. It throws
		/// ArgumentOutOfRangeException for a bad index or a missing table, and leaves
		/// pSmartGuardianFanConfig untouched if any bank 0 read fails.
		/// </summary>
		protected override void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out int pCurrentSlopeRegisterValue)
		{
			byte previousBankIndex = 0;
			byte newBankIndex = 0;
			byte val4NewBank = 0;
			byte pCurrentRegisterValue4SlopeIntegerPart = 0;
			byte pCurrentRegisterValue4SlopeDecimalPart = 0;
			SmartGuardianFanConfig pCurrentSmartGuardianFanConfig = null;

			pCurrentSlopeRegisterValue = 0;
			// A null target returns before any bank is switched, with the slope value left at 0.
			if (pSmartGuardianFanConfig == null)
			{
				return;
			}
			if (fanControlIndex >= this.FanControlRegisterCount)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (this.m_smartGuardianAutomaticModeRegisters == null)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (fanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
			{
				throw new ArgumentOutOfRangeException();
			}

			try
			{
				newBankIndex = 0;
				previousBankIndex = 0;
				// previousBankIndex holds the bank before this call, and the finally block
				// compares against it. The value from the second switch (val4NewBank) is
				// deliberately not kept.
				this.SelectBank(newBankIndex, out previousBankIndex);

				this.RetrieveFanSmartGuardianConfigInBank0(fanControlIndex, out pCurrentSmartGuardianFanConfig, out pCurrentRegisterValue4SlopeIntegerPart);
				if (pCurrentSmartGuardianFanConfig == null)
				{
					return;
				}

				// newBankIndex now becomes 2, so on any path past this point the finally block
				// restores whatever bank was current on entry.
				newBankIndex = 2;
				val4NewBank = 0;
				this.SelectBank(newBankIndex, out val4NewBank);

				this.RetrieveSlopeDecimalPartInBank2(fanControlIndex, out pCurrentRegisterValue4SlopeDecimalPart);

				// update registry value 4 slope
				if (pCurrentRegisterValue4SlopeIntegerPart > 0)
				{
					// The integer byte is widened to int before the shift, so 0xFF becomes 2040
					// without overflow. Example: integer part 5 and decimal part 3 give (5<<3)|3 =
					// 43.
					pCurrentSlopeRegisterValue = pCurrentRegisterValue4SlopeIntegerPart << 3;
				}
				if (pCurrentRegisterValue4SlopeDecimalPart > 0)
				{
					pCurrentSlopeRegisterValue = pCurrentSlopeRegisterValue | pCurrentRegisterValue4SlopeDecimalPart;
				}

				// update fancfg from Bank0
				pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
				pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
				pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
				pSmartGuardianFanConfig.StartPWM = pCurrentSmartGuardianFanConfig.StartPWM;
				pSmartGuardianFanConfig.DeltaTemperature = pCurrentSmartGuardianFanConfig.DeltaTemperature;
				pSmartGuardianFanConfig.TargetZoneBoundary = pCurrentSmartGuardianFanConfig.TargetZoneBoundary;

				// update remnant fancfg
				pSmartGuardianFanConfig.FanSpeed = 0;
				// The hardware slope for this block carries no sign bit, so the slope is always
				// converted as the positive case. FanSpeed is reset because no register backs it
				// here.
				pSmartGuardianFanConfig.Slope = ITEConverter.SlopePwm2Slope(true, pCurrentRegisterValue4SlopeIntegerPart, pCurrentRegisterValue4SlopeDecimalPart);

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				// Catch rethrows, so this restore still runs on exceptions before the exception
				// reaches the caller.
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
			}
		}

		/// <summary>
		/// Reads the current settings first, so only fields that differ get written in bank 0. It
		/// then writes the slope decimal part in bank 2. A bad index or an empty register table
		/// returns false before any bank switch. Exceptions, including those from the read, become
		/// false.
		/// </summary>
		protected override bool UpdateFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
		{
			bool bReturn                                          = false;
			SmartGuardianFanConfig originalSmartGuardianFanConfig = null;
			int pCurrentSlopeRegisterValue                        = 0;
			byte newBankIndex                                     = 0;
			byte previousBankIndex                                = 0;
			byte val4NewBank                                      = 0;

			if (fanControlIndex >= this.FanControlRegisterCount)
			{
				return bReturn;
			}
			if (this.m_smartGuardianAutomaticModeRegisters == null ||
				this.m_smartGuardianAutomaticModeRegisters.Count == 0)
			{
				return bReturn;
			}
			if (fanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
			{
				return bReturn;
			}

			try
			{
				originalSmartGuardianFanConfig = new SmartGuardianFanConfig();
				// This read switches to bank 0 and bank 2 and restores the entry bank on its own,
				// so the SelectBank below sees the caller's original bank again.
				this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref originalSmartGuardianFanConfig, out pCurrentSlopeRegisterValue);

				newBankIndex = 0;
				previousBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				// A false result stops before bank 2, so the decimal part is never written when
				// the bank 0 update fails.
				bReturn = this.UpdateFanSmartGuardianConfigInBank0(fanControlIndex, originalSmartGuardianFanConfig, newSmartGuardianFanConfig);
				if (!bReturn)
				{
					return bReturn;
				}

				newBankIndex = 2;
				val4NewBank = 0;
				this.SelectBank(newBankIndex, out val4NewBank);

				// The whole result of the method now depends on the decimal-part write. The
				// integer part was already written in bank 0.
				bReturn = this.UpdateSlopeDecimalPartInBank2(fanControlIndex, newSmartGuardianFanConfig.Slope);
			}
			catch
			{
				bReturn = false;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
			}

			return bReturn;
		}

		/// <summary>
		/// The caller must have bank 0 selected. It reads seven registers in a fixed order and
		/// stops at the first failed read, leaving the out config null. The raw Control byte is
		/// returned separately as the slope integer part.
		/// </summary>
		private void RetrieveFanSmartGuardianConfigInBank0(int fanControlIndex, out SmartGuardianFanConfig pCurrentSmartGuardianFanConfig, out byte pCurrentRegisterValue4SlopeIntegerPart)
		{
			bool bIsOperationSuccess                        = false;
			SmartGuardianFanAutomaticModeRegister register1 = null;
			SmartGuardianFanConfig smartGuardianFanConfig   = null;
			byte registerValue                              = 0;

			pCurrentSmartGuardianFanConfig = null;
			pCurrentRegisterValue4SlopeIntegerPart = 0;

			this.RetrieveSmartGuardianAutomaticModeRegister(fanControlIndex, out register1);
			if (register1 == null)
			{
				return;
			}

			bIsOperationSuccess = false;
			smartGuardianFanConfig = new SmartGuardianFanConfig();
			// get tmpin limit
			smartGuardianFanConfig.TemperatureLimitValueOfFanOff = this.ReadByte(register1.TemperatureLimitValueOfOff, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			smartGuardianFanConfig.TemperatureLimitValueOfFanStart = this.ReadByte(register1.TemperatureLimitValueOfFanStart, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = this.ReadByte(register1.TemperatureLimitValueOfFullSpeed, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			// get startPWM
			smartGuardianFanConfig.StartPWM = this.ReadByte(register1.StartPwm, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			// get slope
			registerValue = this.ReadByte(register1.Control, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			// The whole Control byte is taken as the integer part, with no masking.
			if (registerValue > 0)
			{
				pCurrentRegisterValue4SlopeIntegerPart = registerValue;
			}
			// get delta temperature
			smartGuardianFanConfig.DeltaTemperature = this.ReadByte(register1.DeltaTemperature, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}
			// get target boundary
			smartGuardianFanConfig.TargetZoneBoundary = this.ReadByte(register1.TargetZone, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return;
			}

			// copy to output target
			pCurrentSmartGuardianFanConfig = new SmartGuardianFanConfig();
			// Only fully read results are copied out. Slope is copied from a fresh config that was
			// never assigned a slope, and RetrieveFanSmartGuardianConfig sets the real slope
			// itself.
			pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = smartGuardianFanConfig.TemperatureLimitValueOfFanOff;
			pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;
			pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
			pCurrentSmartGuardianFanConfig.StartPWM = smartGuardianFanConfig.StartPWM;
			pCurrentSmartGuardianFanConfig.Slope = smartGuardianFanConfig.Slope;
			pCurrentSmartGuardianFanConfig.DeltaTemperature = smartGuardianFanConfig.DeltaTemperature;
			pCurrentSmartGuardianFanConfig.TargetZoneBoundary = smartGuardianFanConfig.TargetZoneBoundary;
		}

		/// <summary>
		/// The caller must have bank 2 selected. It extracts the fan's decimal-slope field, bits
		/// 4-6 of 0x1C plus 16 times the index, giving 0 to 7. It returns false only for a bad
		/// index, a missing table entry or an exception.
		/// </summary>
		private bool RetrieveSlopeDecimalPartInBank2(int fanControlIndex, out byte currentSlope4DecimalPart)
		{
			bool bReturn = false;
			bool bIsOperationSuccess = false;
			FanControlSmoothingControlRegister register1 = null;
			byte addrOf1stRegister = 0;
			byte valOf1stRegister = 0;

			currentSlope4DecimalPart = 0;

			if (fanControlIndex >= this.FanControlRegisterCount)
			{
				return bReturn;
			}

			this.RetrieveFanControlSmoothingControlRegister(fanControlIndex, out register1);
			if (register1 == null)
			{
				return bReturn;
			}
			try
			{
				bIsOperationSuccess = false;
				// Example: fan 2 reads address 0x1C + 32 = 0x3C.
				addrOf1stRegister = Convert.ToByte(register1.SlopeDecimalPart.Address);
				valOf1stRegister = this.ReadByte(addrOf1stRegister, out bIsOperationSuccess);
				if (valOf1stRegister > 0)
				{
					byte fieldOf1stRegister = Convert.ToByte(valOf1stRegister & register1.SlopeDecimalPart.FieldMask);
					if (fieldOf1stRegister > 0)
					{
						// Example: reg 0xD5 masked with 0x70 gives 0x50, which shifts down to 5.
						currentSlope4DecimalPart = Convert.ToByte(fieldOf1stRegister >> register1.SlopeDecimalPart.BitPosition);
					}
				}

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// The caller must have bank 0 selected. It writes only the fields whose new value differs
		/// from the original read, to the addresses listed for this fan. Individual WriteByte
		/// results are not checked, so it returns true unless a lookup fails or an exception
		/// occurs.
		/// </summary>
		private bool UpdateFanSmartGuardianConfigInBank0(int fanControlIndex, SmartGuardianFanConfig originalSmartGuardianFanConfig, SmartGuardianFanConfig newSmartGuardianFanConfig)
		{
			bool bReturn                                    = false;
			SmartGuardianFanAutomaticModeRegister register1 = null;
			SmartGuardianFanConfig tempSmartGuardianFanConfig = null;
			bool bIsSlopeNegative                           = false;
			byte val4SlopeIntPart                           = 0;
			byte val4SlopeDecPart                           = 0;

			if (fanControlIndex >= this.FanControlRegisterCount)
			{
				return bReturn;
			}

			this.RetrieveSmartGuardianAutomaticModeRegister(fanControlIndex, out register1);
			if (register1 == null)
			{
				return bReturn;
			}

			// The comparisons below use a clone of the original read.
			tempSmartGuardianFanConfig = (SmartGuardianFanConfig)originalSmartGuardianFanConfig.Clone();

			try
			{
				// update tmpin limit off
				if (tempSmartGuardianFanConfig.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
				{
					this.WriteByte(register1.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
				}
				// update tmpin limit on
				if (tempSmartGuardianFanConfig.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
				{
					this.WriteByte(register1.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
				}
				// update tmpin limit full
				if (tempSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
				{
					this.WriteByte(register1.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
				}
				// update startPWM
				if (tempSmartGuardianFanConfig.StartPWM != newSmartGuardianFanConfig.StartPWM)
				{
					this.WriteByte(register1.StartPwm, newSmartGuardianFanConfig.StartPWM);
				}
				// update Slope
				if (tempSmartGuardianFanConfig.Slope != newSmartGuardianFanConfig.Slope)
				{
					// Only the integer part is written here. The decimal part belongs to bank 2
					// and is written afterwards by UpdateSlopeDecimalPartInBank2, and the sign
					// output is not used.
					ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, out bIsSlopeNegative, out val4SlopeIntPart, out val4SlopeDecPart);
					this.WriteByte(register1.Control, val4SlopeIntPart);
				}
				// update delta temperature
				if (tempSmartGuardianFanConfig.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
				{
					this.WriteByte(register1.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
				}
				// update target boundary
				if (tempSmartGuardianFanConfig.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
				{
					this.WriteByte(register1.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
				}

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// The caller must have bank 2 selected. This is a read-modify-write of bits 4-6 of the
		/// fan's smoothing register, so the register's other bits keep their current values. A
		/// decimal part of 0 just clears the field.
		/// </summary>
		private bool UpdateSlopeDecimalPartInBank2(int fanControlIndex, float newSlope)
		{
			bool bReturn                                         = false;
			bool bIsOperationSuccess                             = false;
			FanControlSmoothingControlRegister register1         = null;
			byte val1                                            = 0;
			bool bIsSlopeNegative                                = false;
			byte slopeIntegerPart                                = 0;
			byte slopeDecimalPart                                = 0;
			byte val2                                            = 0;
			byte val3                                            = 0;

			if (fanControlIndex >= this.FanControlRegisterCount)
			{
				return bReturn;
			}

			this.RetrieveFanControlSmoothingControlRegister(fanControlIndex, out register1);
			if (register1 == null)
			{
				return bReturn;
			}

			try
			{
				bIsOperationSuccess = false;
				val1 = (byte)register1.SlopeDecimalPart.Address;
				val2 = this.ReadByte(val1, out bIsOperationSuccess);
				// The slope is converted the same way as in bank 0, and only the decimal output is
				// used here.
				ITEConverter.Slope2SlopePwm(newSlope, out bIsSlopeNegative, out slopeIntegerPart, out slopeDecimalPart);

				if (slopeDecimalPart > 0x00)
				{
					// Example: reg 0xD5 with decimal part 2 clears to 0x85, then ORs 2<<4 = 0x20,
					// which writes 0xA5.
					val3 = (byte)(val2 & ~register1.SlopeDecimalPart.FieldMask);
					byte val3_1 = (byte)((slopeDecimalPart << register1.SlopeDecimalPart.BitPosition) & register1.SlopeDecimalPart.FieldMask);
					val3 |= val3_1;
				}
				else
				{
					val3 = (byte)(val2 & ~register1.SlopeDecimalPart.FieldMask);
				}

				bIsOperationSuccess = this.WriteByte(val1, val3);

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		private void Write2FanExtraVector(int fanControlIndex, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
		{
			FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;
			FanExtraVectorConfigEx configItem                         = null;
			byte val1                                                 = 0;
			byte val2                                                 = 0;
			byte ioCtrl                                               = 0;
			int count                                                 = 0;
			byte addr                                                 = 0;
			byte val3                                                 = 0;
			bool bSelectBankFlag                                      = false;

			if (fanExtraVectorConfigs == null ||
				fanExtraVectorConfigs.Count == 0)
			{
				return;
			}

			// This needs InitTable4FanExtraVectorRegisters to have run. Without it the table is
			// null and nothing is written.
			this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);
			if (fanExtraVectorGroupRegister == null)
			{
				return;
			}

			count = fanExtraVectorConfigs.Count;
			try
			{
				for (int i = 0; i < count; i++)
				{
					configItem = fanExtraVectorConfigs[i];
					FanExtraVectorRegisterV3 fanExtraVectorRegister = fanExtraVectorGroupRegister.Registers[i];

					// val1 starts at 0. If the first zone is in another bank, the first SelectBank
					// saves the original bank in val2, and later switches discard their previous
					// bank in ioCtrl.
					val3 = (byte)fanExtraVectorRegister.Location.Bank;
					if (val1 != val3)
					{
						val1 = val3;
						if (!bSelectBankFlag)
						{
							this.SelectBank(val1, out val2);
							bSelectBankFlag = true;
						}
						else
						{
							this.SelectBank(val1, out ioCtrl);
						}
					}

					// A zone field with address 0 is treated as unset. The loop skips the rest of
					// that zone and goes on to the next.
					addr = (byte)fanExtraVectorRegister.StartLimit.Address;
					if (addr == 0)
					{
						continue;
					}
					if (!this.WriteByte(addr, (byte)configItem.StartLimit))
					{
						continue;
					}
					addr = (byte)fanExtraVectorRegister.StartPWMRPMSetting.Address;
					if (addr == 0)
					{
						continue;
					}
					if (!this.WriteByte(addr, (byte)configItem.StartPWM))
					{
						continue;
					}
					// The slope write result is not checked. A failure there leaves this zone's
					// start limit and start PWM written.
					this.Write2FanExtraVector4Slope(fanExtraVectorRegister, configItem.Slope);
				}

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				// If no switch happened, val1 and val2 are both 0 and nothing is restored.
				if (val1 != val2)
				{
					val1 = val2;
					val2 = 0;
					this.SelectBank(val1, out val2);
				}
			}
		}

		/// <summary>
		/// The caller must have selected the zone's bank. It writes the integer part to slope value
		/// 1, then read-modify-writes slope value 2 only when the sign bit or the decimal field
		/// differs from the register, so the shared enable and neighbour bits are kept. It returns
		/// false when a zone address or mask is zero or when any IO fails.
		/// </summary>
		private bool Write2FanExtraVector4Slope(FanExtraVectorRegisterV3 targetFanExtraVectorRegister, float newSlopeValue)
		{
			bool bReturn        = false;
			bool bIsSuccessed   = false;
			byte val1           = 0;
			byte val2           = 0;
			byte val3           = 0;
			byte val4           = 0;
			byte val5           = 0;
			byte val5_1         = 0;
			byte val6           = 0;
			bool bIsNegative    = false;
			bool bIsNegative1   = false;
			byte newSlopeInt    = 0;
			byte newSlopeDec    = 0;

			if (targetFanExtraVectorRegister.SlopeValue1.Address == 0 ||
				targetFanExtraVectorRegister.SlopeValue2.Address == 0)
			{
				return bReturn;
			}

			try
			{
				// This splits the float into a sign, an integer byte and a decimal field.
				ITEConverter.Slope2SlopePwm(newSlopeValue, out bIsNegative, out newSlopeInt, out newSlopeDec);

				// Slope Value 1
				val3 = (byte)targetFanExtraVectorRegister.SlopeValue1.Address;
				bIsSuccessed = this.WriteByte(val3, newSlopeInt);
				if (!bIsSuccessed)
				{
					return bReturn;
				}

				// Slope Value 2
				val3 = (byte)targetFanExtraVectorRegister.SlopeValue2.Address;
				val1 = this.ReadByte(val3, out bIsSuccessed);
				if (!bIsSuccessed)
				{
					return bReturn;
				}
				val5 = targetFanExtraVectorRegister.SlopeSign.FieldMask;
				if (val5 == 0)
				{
					return bReturn;
				}

				// A set sign bit means positive, because bIsNegative1 is true only when the bit is
				// clear.
				bIsNegative1 = (val1 & val5) == 0;
				val6 = targetFanExtraVectorRegister.SlopeValue2.FieldMask;
				if (val6 == 0)
				{
					return bReturn;
				}

				// Fields in the upper nibble (bit position 4) are shifted down before they are
				// compared with the new decimal part.
				if (targetFanExtraVectorRegister.SlopeValue2.BitPosition > 0)
				{
					val5_1 = (byte)(val1 & targetFanExtraVectorRegister.SlopeValue2.FieldMask);
					val4 = (byte)(val5_1 >> targetFanExtraVectorRegister.SlopeValue2.BitPosition);
				}
				else
				{
					val4 = (byte)(val1 & val6);
				}

				// Example, zone A: reg 0x85 (negative, decimal 5) with a positive slope of decimal
				// 2. The sign bit is set to give 0x8D, the low field is cleared to 0x88, and 0x8A
				// is written with bit 7 untouched.
				if (bIsNegative != bIsNegative1 ||
					newSlopeDec != val4)
				{
					val2 = val1;
					if (bIsNegative != bIsNegative1)
					{
						// This runs only when the signs differ. For a negative target the bit is
						// currently set, so XOR clears it; for a positive target it is clear, so
						// OR sets it.
						if (bIsNegative)
						{
							val2 = (byte)(val1 ^ val5);
						}
						else
						{
							val2 = (byte)(val1 | val5);
						}
					}
					if (newSlopeDec != val4)
					{
						// The new decimal part is not masked before it is ORed in, so it must fit
						// the three-bit field.
						val5_1 = (byte)(newSlopeDec << targetFanExtraVectorRegister.SlopeValue2.BitPosition);
						val2 = (byte)(val2 & ~val6);
						val2 |= val5_1;
					}
					bIsSuccessed = this.WriteByte(val3, val2);
					if (!bIsSuccessed)
					{
						return bReturn;
					}
				}

				bReturn = true;
			}
			catch (Exception)
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// Rebuilds the caller's list from every zone of the fan, switching banks per zone and
		/// restoring the first-found bank in finally. A zone whose enable bit is clear is still
		/// returned, with IsEnabled false. A zone is left out only when its enable byte, addresses
		/// or reads fail.
		/// </summary>
		private void Read4FanExtraVector(int fanControlIndex, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
		{
			FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;
			byte val1                                                 = 0;
			byte val2                                                 = 0;
			byte ioValue                                              = 0;
			byte ioCtrl                                               = 0;
			int count                                                 = 0;
			bool bSelectBankFlag                                      = false;
			bool bIsSuccessed                                         = false;
			byte addr                                                 = 0;
			bool bEnableFanExtraVector                                = false;
			byte val3                                                 = 0;
			byte val4                                                 = 0;
			float slope = 0f;

			// A null list is left null. The list is not allocated here.
			if (pFanExtraVectorConfigs == null)
			{
				return;
			}
			if (pFanExtraVectorConfigs.Count > 0)
			{
				pFanExtraVectorConfigs.Clear();
			}

			this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);
			if (fanExtraVectorGroupRegister == null)
			{
				return;
			}

			// Iteration covers the table's zones, not a caller-supplied count, so up to nine
			// entries come back.
			count = fanExtraVectorGroupRegister.Registers.Count();
			try
			{
				for (int i = 0; i < count; i++)
				{
					FanExtraVectorRegisterV3 currentRegister = fanExtraVectorGroupRegister.Registers[i];

					// ioCtrl keeps the bank from the first switch and is the bank the finally
					// block restores.
					val1 = (byte)currentRegister.Location.Bank;
					if (val1 != val2)
					{
						val2 = val1;
						if (!bSelectBankFlag)
						{
							this.SelectBank(val2, out ioCtrl);
							bSelectBankFlag = true;
						}
						else
						{
							this.SelectBank(val2, out ioValue);
						}
					}

					// This fails only on IO or layout errors, not when a zone is disabled. A
					// failure on zone A aborts the whole read and leaves the list empty, while
					// later failures skip just that zone.
					if (!this.CheckEnabledFromFanExtraVector(currentRegister, out bEnableFanExtraVector))
					{
						if (i == 0)
						{
							break;
						}
						continue;
					}
					addr = (byte)currentRegister.StartLimit.Address;
					if (addr == 0)
					{
						continue;
					}
					val3 = this.ReadByte(addr, out bIsSuccessed);
					if (!bIsSuccessed)
					{
						continue;
					}
					addr = (byte)currentRegister.StartPWMRPMSetting.Address;
					if (addr == 0)
					{
						continue;
					}
					val4 = this.ReadByte(addr, out bIsSuccessed);
					if (!bIsSuccessed)
					{
						continue;
					}
					if (!this.ReadFromFanExtraVector4Slope(currentRegister, out slope))
					{
						continue;
					}

					// The list position of each entry matches its zone only while no zone was
					// skipped.
					FanExtraVectorConfigEx fanExtraVectorConfig = new FanExtraVectorConfigEx();
					fanExtraVectorConfig.IsEnabled = bEnableFanExtraVector;
					fanExtraVectorConfig.StartLimit = val3;
					fanExtraVectorConfig.Slope = slope;
					fanExtraVectorConfig.StartPWM = val4;

					pFanExtraVectorConfigs.Add(fanExtraVectorConfig);
				}

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				// If no switch happened, both values are 0 and no restore is done.
				if (val2 != ioCtrl)
				{
					val2 = ioCtrl;
					ioCtrl = 0;
					this.SelectBank(val2, out ioCtrl);
				}
			}
		}

		/// <summary>
		/// The caller must have the zone's bank selected. It combines the integer byte from slope
		/// value 1 with the sign bit and decimal field of slope value 2 into a float. It returns
		/// false and a slope of 0 when an address or mask is zero or when a read fails.
		/// </summary>
		private bool ReadFromFanExtraVector4Slope(FanExtraVectorRegisterV3 targetFanExtraVectorRegister, out float pCurrentSlope)
		{
			bool bReturn      = false;
			bool bIsSuccessed = false;
			byte addr         = 0;
			byte val1         = 0;
			byte val2         = 0;
			byte fieldSign    = 0;
			byte fieldValue   = 0;
			bool bIsNegative1 = false;
			byte val3_1       = 0;

			pCurrentSlope     = 0;

			if (targetFanExtraVectorRegister.SlopeValue1.Address == 0 ||
				targetFanExtraVectorRegister.SlopeValue2.Address == 0)
			{
				return bReturn;
			}

			try
			{
				// Slope Value 1
				addr = (byte)targetFanExtraVectorRegister.SlopeValue1.Address;
				val3_1 = this.ReadByte(addr, out bIsSuccessed);
				if (!bIsSuccessed)
				{
					return bReturn;
				}

				// Slope Value 2
				addr = (byte)targetFanExtraVectorRegister.SlopeValue2.Address;
				val1 = this.ReadByte(addr, out bIsSuccessed);
				if (!bIsSuccessed)
				{
					return bReturn;
				}
				fieldSign = targetFanExtraVectorRegister.SlopeSign.FieldMask;
				if (fieldSign == 0)
				{
					return bReturn;
				}

				// A clear sign bit is read as negative, the same convention
				// Write2FanExtraVector4Slope uses when writing.
				bIsNegative1 = (val1 & fieldSign) == 0;
				val2 = targetFanExtraVectorRegister.SlopeValue2.FieldMask;
				if (val2 == 0)
				{
					return bReturn;
				}

				if (targetFanExtraVectorRegister.SlopeValue2.BitPosition > 0)
				{
					fieldValue = (byte)((byte)(val1 & val2) >> targetFanExtraVectorRegister.SlopeValue2.BitPosition);
				}
				else
				{
					fieldValue = (byte)(val1 & val2);
				}

				// Example, zone E: reg 0xA3 has bit 7 set (positive), bits 4-6 give 2, and the
				// slope comes from the slope-1 byte with decimal 2.
				pCurrentSlope = ITEConverter.SlopePwm2Slope(bIsNegative1, val3_1, fieldValue);

				bReturn = true;
			}
			catch (Exception)
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// Reports through the out flag whether any bit of the zone's enable mask is set. The
		/// return value only says whether the check could be made: false means a zero address, a
		/// zero mask or a failed read.
		/// </summary>
		private bool CheckEnabledFromFanExtraVector(FanExtraVectorRegisterV3 targetFanExtraVectorRegister, out bool pbEnableFanExtraVector)
		{
			bool bReturn      = false;
			bool bIsSuccessed = false;
			byte val          = 0;
			byte addr         = 0;

			pbEnableFanExtraVector = false;

			if (targetFanExtraVectorRegister.ExtraVectorEnable.Address == 0 ||
				targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask == 0)
			{
				return bReturn;
			}

			try
			{
				addr = (byte)targetFanExtraVectorRegister.ExtraVectorEnable.Address;
				val = this.ReadByte(addr, out bIsSuccessed);
				if (!bIsSuccessed)
				{
					return bReturn;
				}

				// With one-bit masks, as every zone table built here has, "any bit set" and "bit
				// set" agree.
				pbEnableFanExtraVector = (val & targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask) > 0;
				bReturn = true;
			}
			catch (Exception)
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// Dispatches to setting the enable bits of the first fanExtraVectorCount zones, or to
		/// clearing the enable bits of every zone. Bank selection and restore happen inside the
		/// helpers. A missing or empty table returns quietly.
		/// </summary>
		private void EnableFanExtraVector(int fanControlIndex, bool bEnable, int fanExtraVectorCount)
		{
			FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;

			this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);
			if (fanExtraVectorGroupRegister == null)
			{
				return;
			}
			if (fanExtraVectorGroupRegister.Registers.Count == 0)
			{
				return;
			}

			try
			{
				if (bEnable)
				{
					this.EnableFanExtraVectorInner(fanExtraVectorGroupRegister, fanExtraVectorCount);
				}
				else
				{
					this.DisableFanExtraVectorInner(fanExtraVectorGroupRegister);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void EnableFanExtraVectorInner(FanExtraVectorGroupRegisterV3 sourceFanExtraVectorGroupRegister, int sourceFanExtraVectorCount)
		{
			bool bIsSuccessed      = false;
			byte ioValue           = 0;
			byte newValue          = 0;
			byte addr              = 0;
			byte fieldVal          = 0;
			bool bSelectBankFlag   = false;
			bool bIsEnableStatus   = true;
			byte val1              = 0;
			byte val2              = 0;
			byte ioCtrl            = 0;
			byte previousBankIndex = 0;
			int actualCount        = 0;

			if (sourceFanExtraVectorGroupRegister.Registers.Count == 0)
			{
				return;
			}

			// Example: a count of 12 with a nine-zone table is clamped to 9. A count of 4 enables
			// A, B, C (bank 2) and D (bank 3).
			actualCount = sourceFanExtraVectorCount;
			if (actualCount > sourceFanExtraVectorGroupRegister.Registers.Count)
			{
				actualCount = sourceFanExtraVectorGroupRegister.Registers.Count;
			}

			try
			{
				// set the enable bit(s) to 1
				for (int i = 0; i < actualCount; i++)
				{
					FanExtraVectorRegisterV3 targetFanExtraVectorRegister = sourceFanExtraVectorGroupRegister.Registers[i];

					val2 = (byte)targetFanExtraVectorRegister.Location.Bank;
					if (val1 != val2)
					{
						val1 = val2;
						if (!bSelectBankFlag)
						{
							this.SelectBank(val1, out ioCtrl);
							bSelectBankFlag = true;
						}
						else
						{
							this.SelectBank(val1, out previousBankIndex);
						}
					}

					addr = (byte)targetFanExtraVectorRegister.ExtraVectorEnable.Address;
					ioValue = this.ReadByte(addr, out bIsSuccessed);
					if (!bIsSuccessed)
					{
						continue;
					}
					fieldVal = targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask;
					if (fieldVal == 0)
					{
						continue;
					}
					if (((ioValue & fieldVal) == fieldVal) != bIsEnableStatus)
					{
						if (bIsEnableStatus)
						{
							newValue = (byte)(ioValue | fieldVal);
						}
						else
						{
							newValue = (byte)(ioValue ^ fieldVal);
						}
						this.WriteByte(addr, newValue);
					}
				}

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				// This restores the bank captured by the first switch, which is the bank current
				// before the loop.
				if (val1 != ioCtrl)
				{
					val1 = ioCtrl;
					ioCtrl = 0;
					this.SelectBank(val1, out ioCtrl);
				}
			}
		}

		/// <summary>
		/// Clears the enable bit of every zone in the table, switching banks as the zones move from
		/// bank 2 to bank 3. The bank found first is restored afterwards. Zones with a failed read
		/// or a zero mask are skipped.
		/// </summary>
		private void DisableFanExtraVectorInner(FanExtraVectorGroupRegisterV3 sourceFanExtraVectorGroupRegister)
		{
			bool bIsSuccessed      = false;
			byte ioValue           = 0;
			byte newValue          = 0;
			byte addr              = 0;
			byte fieldVal          = 0;
			bool bSelectBankFlag   = false;
			bool bIsDisableStatus  = false;
			byte val1              = 0;
			byte val2              = 0;
			byte ioCtrl            = 0;
			byte previousBankIndex = 0;

			if (sourceFanExtraVectorGroupRegister.Registers.Count == 0)
			{
				return;
			}

			try
			{
				// clear the enable bit(s) to 0
				foreach (FanExtraVectorRegisterV3 targetFanExtraVectorRegister in sourceFanExtraVectorGroupRegister.Registers)
				{
					val2 = (byte)targetFanExtraVectorRegister.Location.Bank;
					if (val1 != val2)
					{
						val1 = val2;
						if (!bSelectBankFlag)
						{
							this.SelectBank(val1, out ioCtrl);
							bSelectBankFlag = true;
						}
						else
						{
							this.SelectBank(val1, out previousBankIndex);
						}
					}

					addr = (byte)targetFanExtraVectorRegister.ExtraVectorEnable.Address;
					ioValue = this.ReadByte(addr, out bIsSuccessed);
					if (!bIsSuccessed)
					{
						continue;
					}
					fieldVal = targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask;
					if (fieldVal == 0)
					{
						continue;
					}
					// bIsDisableStatus is fixed at false, so this fires only when the bit is set,
					// and XOR then clears it. Example: 0x3F with mask 0x04 gives 0x3B.
					if (((ioValue & fieldVal) == fieldVal) != bIsDisableStatus)
					{
						if (bIsDisableStatus)
						{
							newValue = (byte)(ioValue | fieldVal);
						}
						else
						{
							newValue = (byte)(ioValue ^ fieldVal);
						}
						this.WriteByte(addr, newValue);
					}
				}

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				if (val1 != ioCtrl)
				{
					val1 = ioCtrl;
					ioCtrl = 0;
					this.SelectBank(val1, out ioCtrl);
				}
			}
		}

		/// <summary>
		/// Builds six per-fan groups of seven consecutive bank 0 addresses. The list index is the
		/// fan control index, and the group bases are spaced 8 apart: 0x60, 0x68, 0x70, 0x78, then
		/// 0xA0 and 0xA8. Calling it again rebuilds the list.
		/// </summary>
		protected virtual void InitSmartGuardianAutomaticModeRegisters()
		{
			if (this.m_smartGuardianAutomaticModeRegisters == null)
			{
				this.m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianFanAutomaticModeRegister>();
			}
			if (this.m_smartGuardianAutomaticModeRegisters.Count > 0)
			{
				this.m_smartGuardianAutomaticModeRegisters.Clear();
			}
			// Each group's property order matches the order RetrieveFanSmartGuardianConfigInBank0
			// reads them in. Control at base+4 holds the slope integer byte.
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0x60,
					TemperatureLimitValueOfFanStart = 0x61,
					TemperatureLimitValueOfFullSpeed = 0x62,
					StartPwm                       = 0x63,
					Control                        = 0x64,
					DeltaTemperature               = 0x65,
					TargetZone                     = 0x66
			});
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0x68,
					TemperatureLimitValueOfFanStart = 0x69,
					TemperatureLimitValueOfFullSpeed = 0x6A,
					StartPwm                       = 0x6B,
					Control                        = 0x6C,
					DeltaTemperature               = 0x6D,
					TargetZone                     = 0x6E
			});
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0x70,
					TemperatureLimitValueOfFanStart = 0x71,
					TemperatureLimitValueOfFullSpeed = 0x72,
					StartPwm                       = 0x73,
					Control                        = 0x74,
					DeltaTemperature               = 0x75,
					TargetZone                     = 0x76
			});
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0x78,
					TemperatureLimitValueOfFanStart = 0x79,
					TemperatureLimitValueOfFullSpeed = 0x7A,
					StartPwm                       = 0x7B,
					Control                        = 0x7C,
					DeltaTemperature               = 0x7D,
					TargetZone                     = 0x7E
			});
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0xA0,
					TemperatureLimitValueOfFanStart = 0xA1,
					TemperatureLimitValueOfFullSpeed = 0xA2,
					StartPwm                       = 0xA3,
					Control                        = 0xA4,
					DeltaTemperature               = 0xA5,
					TargetZone                     = 0xA6
			});
			this.m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister() {
					TemperatureLimitValueOfOff     = 0xA8,
					TemperatureLimitValueOfFanStart = 0xA9,
					TemperatureLimitValueOfFullSpeed = 0xAA,
					StartPwm                       = 0xAB,
					Control                        = 0xAC,
					DeltaTemperature               = 0xAD,
					TargetZone                     = 0xAE
			});
		}

		/// <summary>
		/// Returns the cached entry itself, not a copy, so callers must not change it. It is null
		/// for an empty table or an index past the end. Negative indexes are not checked here.
		/// </summary>
		protected virtual void RetrieveSmartGuardianAutomaticModeRegister(int sourceFanControlIndex, out SmartGuardianFanAutomaticModeRegister destinationRegister)
		{
			destinationRegister = null;

			if (this.m_smartGuardianAutomaticModeRegisters == null ||
				this.m_smartGuardianAutomaticModeRegisters.Count == 0)
			{
				return;
			}

			if (sourceFanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
			{
				return;
			}

			destinationRegister = this.m_smartGuardianAutomaticModeRegisters[sourceFanControlIndex];
		}

		/// <summary>
		/// Builds six bank 2 entries, each locating the decimal-slope field in bits 4-6 (mask 112 =
		/// 0x70). Addresses run 0x1C, 0x2C, ... 0x6C, so fan 5 uses 0x1C + 80 = 0x6C.
		/// </summary>
		protected virtual void InitFanControlSmoothingControlRegisters()
		{
			int offset = 0;

			if (this.m_fanControlSmoothingControlRegisters == null)
			{
				this.m_fanControlSmoothingControlRegisters = new List<FanControlSmoothingControlRegister>();
			}
			if (this.m_fanControlSmoothingControlRegisters.Count > 0)
			{
				this.m_fanControlSmoothingControlRegisters.Clear();
			}

			for (int fanControlIndex = 0; fanControlIndex < 6; fanControlIndex++)
			{
				FanControlSmoothingControlRegister item = new FanControlSmoothingControlRegister();

				item.Bank = IT8XXXBankTypes.Bank2;
				item.SlopeDecimalPart.BitPosition = 4;
				item.SlopeDecimalPart.FieldMask = 112;
				if (fanControlIndex > 0)
				{
					offset = 16 * fanControlIndex;
				}
				else
				{
					offset = 0;
				}
				item.SlopeDecimalPart.Address = (byte)(0x1C + offset);

				this.m_fanControlSmoothingControlRegisters.Add(item);
			}
		}

		/// <summary>
		/// Returns the shared cached entry for the fan, or null for an empty table or an index past
		/// the end.
		/// </summary>
		protected virtual void RetrieveFanControlSmoothingControlRegister(int sourceFanControlIndex, out FanControlSmoothingControlRegister destinationRegister)
		{
			destinationRegister = null;

			if (this.m_fanControlSmoothingControlRegisters == null ||
				this.m_fanControlSmoothingControlRegisters.Count == 0)
			{
				return;
			}

			if (sourceFanControlIndex >= this.m_fanControlSmoothingControlRegisters.Count)
			{
				return;
			}

			destinationRegister = this.m_fanControlSmoothingControlRegisters[sourceFanControlIndex];
		}

		/// <summary>
		/// SetTemperatureInputSelection calls this after a successful write, while the mutex is
		/// still held. Subclasses can override it. The default does nothing and returns false.
		/// </summary>
		protected virtual bool VibrateFanConfig(int fanControlIndex)
		{
			return false;
		}

		/// <summary>
		/// Six consecutive addresses from 0x29 to 0x2E, one per temperature channel index.
		/// Rebuilding clears any earlier list.
		/// </summary>
		protected override void InitTemperatureReadingRegisters()
		{
			if (this.m_temperatureReadingRegisters == null)
			{
				this.m_temperatureReadingRegisters = new List<byte>();
			}
			if (this.m_temperatureReadingRegisters.Count > 0)
			{
				this.m_temperatureReadingRegisters.Clear();
			}

			this.m_temperatureReadingRegisters.Add(0x29);
			this.m_temperatureReadingRegisters.Add(0x2A);
			this.m_temperatureReadingRegisters.Add(0x2B);
			this.m_temperatureReadingRegisters.Add(0x2C);
			this.m_temperatureReadingRegisters.Add(0x2D);
			this.m_temperatureReadingRegisters.Add(0x2E);
		}

		/// <summary>
		/// Each entry pairs two register addresses that together form one fan's tachometer count.
		/// The list index is the fan index.
		/// </summary>
		protected override void InitFanTachometerReadingRegisters()
		{
			// the count of m_fanTachometerReadingRegisters is 6
			// (0x18, 0x0D), (0x19, 0x0E), (0x1A, 0x0F)
			// (0x81, 0x80), (0x83, 0x82)
			// (0x4D, 0x4C)
			if (this.m_fanTachometerReadingRegisters == null)
			{
				this.m_fanTachometerReadingRegisters = new List<BigEndianUInt16>();
			}
			if (this.m_fanTachometerReadingRegisters.Count > 0)
			{
				this.m_fanTachometerReadingRegisters.Clear();
			}

			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x18, 0x0D));
			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x19, 0x0E));
			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x1A, 0x0F));
			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x81, 0x80));
			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x83, 0x82));
			this.m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x4D, 0x4C));
		}

		/// <summary>
		/// The list index is the fan control index. The same addresses serve the
		/// temperature-input-selection field in bits 3-5.
		/// </summary>
		protected override void InitPWMControlRegisters()
		{
			if (this.m_pwmControlRegisters == null)
			{
				this.m_pwmControlRegisters = new List<byte>();
			}
			if (this.m_pwmControlRegisters.Count > 0)
			{
				this.m_pwmControlRegisters.Clear();
			}

			this.m_pwmControlRegisters.Add(0x15);
			this.m_pwmControlRegisters.Add(0x16);
			this.m_pwmControlRegisters.Add(0x17);
			this.m_pwmControlRegisters.Add(0x7F);
			this.m_pwmControlRegisters.Add(0xA7);
			this.m_pwmControlRegisters.Add(0xAF);
		}

		/// <summary>
		/// Reads the vendor ID byte and bit 4 of the configuration register in bank 0, under the
		/// mutex, and restores the bank afterwards. The read success flags are not checked, and an
		/// exception leaves 0 and false.
		/// </summary>
		protected virtual void RetrieveVendorNumber(out byte pVendorID, out bool pbAlwaysBeOne)
		{
			byte previousBankIndex   = 0;
			byte newBankIndex        = 0;
			bool bIsSuccessed        = false;
			byte ioValue             = 0;
			bool bIsExsitedMutex     = false;
			Mutex bankMutex          = null;
			bool bBlockCaller        = false;
			pVendorID                = 0;
			pbAlwaysBeOne            = false;

			try
			{
				if (!String.IsNullOrEmpty(this.MutexName4BankSelection) ||
					!String.IsNullOrWhiteSpace(this.MutexName4BankSelection))
				{
					bankMutex = new Mutex(bBlockCaller, this.MutexName4BankSelection, out bIsExsitedMutex);
					if (!(bBlockCaller && bIsExsitedMutex))
					{
						bankMutex.WaitOne();
					}
				}

				newBankIndex = 0;
				this.SelectBank(newBankIndex, out previousBankIndex);

				ioValue = this.ReadByte(VENDOR_ID_REGISTER, out bIsSuccessed);
				pVendorID = ioValue;
				ioValue = this.ReadByte(CONFIGURATION_REGISTER, out bIsSuccessed);
				// pbAlwaysBeOne is true when bit 4 is set. Example: 0x18 & 0x10 = 0x10 gives true.
				pbAlwaysBeOne = (ioValue & 0x10) == 0x10;

				return;
			}
			catch (Exception)
			{
				// no-handle
				return;
			}
			finally
			{
				if (newBankIndex != previousBankIndex)
				{
					newBankIndex = previousBankIndex;
					previousBankIndex = 0;
					this.SelectBank(newBankIndex, out previousBankIndex);
				}
				if (bankMutex != null)
				{
					bankMutex.ReleaseMutex();
					bankMutex.Close();
					bankMutex = null;
				}
			}
		}

		/// <summary>
		/// Switches banks by rewriting bits 5-6 of register 0x06, reporting the bank that was
		/// active so callers can restore it. It returns true only when a write happened and
		/// succeeded. An unchanged bank, or a failed read (which also reports 0 as the previous
		/// bank), returns false, and callers ignore the result.
		/// </summary>
		protected virtual bool SelectBank(byte newBankIndex, out byte pPreviousBankIndex)
		{
			bool bReturn                 = false;
			bool bIsOperationSuccess     = false;
			byte ioValue                 = 0;
			int valueOf1                 = 0;
			int value4BankIndex          = 0;
			pPreviousBankIndex           = 0;

			// A read failure returns before BankIndex is updated, so BankIndex keeps its last
			// value.
			ioValue = this.ReadByte(SMI_MASK_REGISTER3, out bIsOperationSuccess);
			if (!bIsOperationSuccess)
			{
				return bReturn;
			}
			// Example: reg 0x47 gives (0x47 & 0x60) >> 5 = 2, so bank 2 is current.
			value4BankIndex = (ioValue & 0x60) >> 5;
			pPreviousBankIndex = Convert.ToByte(value4BankIndex);
			// if original and new bank are the same
			if (value4BankIndex == newBankIndex)
			{
				// BankIndex is recorded even though no write is needed, keeping it in step with
				// the hardware.
				this.BankIndex = value4BankIndex;
				return bReturn;
			}
			// 0x9F keeps every bit except the bank field. Bank numbers must fit the two-bit field,
			// 0 to 3.
			valueOf1 = ioValue & 0x9F;
			// Bank 0 needs no OR, since clearing the field already selects it.
			if (newBankIndex > 0)
			{
				valueOf1 = Convert.ToByte(valueOf1 | newBankIndex << 5);
			}

			// Example: from 0x47, selecting bank 3 writes (0x47 & 0x9F) | (3 << 5) = 0x07 | 0x60 =
			// 0x67.
			bReturn = this.WriteByte(SMI_MASK_REGISTER3, Convert.ToByte(valueOf1));
			if (!bReturn)
			{
				return bReturn;
			}
			this.BankIndex = newBankIndex;

			return bReturn;
		}

	}
}
