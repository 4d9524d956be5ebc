/*
 * Reads and writes over-voltage protection settings on an IR voltage regulator reached over SMBus.
 * The constructor resolves the SMBus base address, builds the SMBus command object and loads the
 * board's PowerRegister descriptions. It sets IsSupported only when all of that succeeds. Read and
 * Write both require that state and hold an optional named system mutex around their SMBus
 * traffic. They unlock the registers with a password when the board needs it and relock them
 * afterwards. Read turns raw register bytes into TuningConfigData entries, while Write converts
 * requested values through a lookup table into bytes and writes them back.
 */
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.Protections.Amd.AM4Type2;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.Processor;
using Norrano.Processor.Amd;
using System;
using System.Collections.Generic;
using System.Threading;
namespace Norrano.VeldeNo.PowerManagement.Protections.Amd
{
    public class AmdPlatformIRFaultProtection : AmdBaseFaultProtection
    {
        public AmdPlatformIRFaultProtection()
            : this(0)
        {

        }

		/// <summary>
		/// AM4 Type2 InternationalRectifier
		/// </summary>
        public AmdPlatformIRFaultProtection(uint targetSMBusBaseAddress)
            : this(targetSMBusBaseAddress, 0)
        {

        }

		/// <summary>
		/// AM4 Type2 InternationalRectifier
		/// </summary>
		public AmdPlatformIRFaultProtection(uint targetSMBusBaseAddress, uint targetGroupNumber)
        {
            uint smbusBaseAddress = 0x00;

			// Stored before any check, so the group number is kept even when construction later
			// stops early.
			EasyVoltageGroupNumber = targetGroupNumber;

			// 0x00 means no address was appointed, so the system SMBus base is read instead. If
			// that read fails, the constructor returns with m_smbusCommandManager unset and
			// IsSupported never set true.
			if (targetSMBusBaseAddress == 0x00)
            {
                // Step 1:取得系統 SMBus 的 Base Address
                if (SMBusBaseAddress.Instance.Read(true, out smbusBaseAddress) == false)
                {
                    return;
                }
            }
            else
            {
                smbusBaseAddress = targetSMBusBaseAddress;
            }

            m_smbusCommandManager = new SMBusCommand(smbusBaseAddress);

            // Step 2:取得當前主機板設定的 PowerRegister 設定
            m_powerRegisters = new List<PowerRegister>();
            // A load failure or an empty register list also returns before IsSupported is set, so
            // Read and Write refuse to run.
            if (InitPowerRegisterObject(targetGroupNumber, ref m_powerRegisters) == false)
            {
                return;
            }

            if (m_powerRegisters.Count == 0)
            {
                return;
            }

            IsSupported = true;
        }



		/// <summary>
		/// 讀取 Power Control
		/// </summary>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
		{
			bool isOK = false; // Step 0: 需先建立一個臨時的變數儲存讀取的狀態

			byte byteValue = 0x00;
			List<byte> pCurrentPowerRegisterValues = null;

			bool isRegisterLocked = false;

			bool createdNew = false;
			Mutex mutex = null;
			bool initialOwner = false;

			// A null list is rejected outright. Any other list is cleared before the support
			// checks, so each early false return leaves the caller an empty list.
			if (pCurrentTuningConfigDatas == null)
			{
				return isOK;
			}

			if (pCurrentTuningConfigDatas.Count > 0)
			{
				pCurrentTuningConfigDatas.Clear();
			}

			if (IsSupported == false)
			{
				return isOK;
			}

			if (m_powerRegisters == null)
			{
				return isOK;
			}

			if (m_powerRegisters.Count == 0)
			{
				return isOK;
			}

			if (m_smbusCommandManager == null)
			{
				return isOK;
			}

			try
			{
				// The mutex is used only when MutexName has text. Because initialOwner is always
				// false, the inner condition is always true, so the thread always waits to own the
				// mutex and SMBus access is serialised with other holders of that name.
				if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
				{
					// Step 0: 建立一把鑰匙, ID
					mutex = new Mutex(initialOwner, MutexName, out createdNew);
					if (!(initialOwner && createdNew))
					{// 若假如沒有取得建立的話 ==> 就需要試著來找鑰匙
						mutex.WaitOne();// 把 Mutex 關起來
					}
				}

				// Step 1: 先確認目前主板的架構中有沒有實做 Password Method 
				// 若有則需要先使用 Password 來進行解鎖 
				isRegisterLocked = false;
				// UnlockPassword reports through isRegisterLocked whether the registers were
				// locked, and LockPassword runs at the end only in that case.
				UnlockPassword(m_powerRegisters, out isRegisterLocked);

				// Step 2: get data
				pCurrentPowerRegisterValues = new List<byte>();
				foreach (PowerRegister ctmpWrapperPhaseSetting in m_powerRegisters)
				{
					// The byte list is reused across registers and emptied here, so each register
					// is built only from its own bytes.
					pCurrentPowerRegisterValues.Clear();

					foreach (var ctmpWrapperPhaseRegister in ctmpWrapperPhaseSetting.SettingAddress)
					{
						byteValue = 0x00;
						// Only a default branch exists, so every slave address is read the same
						// way: one byte per setting address, in list order.
						switch (ctmpWrapperPhaseSetting.SlaveAddress)
						{

							default:
								// A failed read adds no byte, and the register is then
								// skipped, so no value is built from an incomplete list.
								isOK = m_smbusCommandManager.ReadByte(ctmpWrapperPhaseSetting.SlaveAddress, ctmpWrapperPhaseRegister.Address, out byteValue);
								if (isOK == true)
								{
									pCurrentPowerRegisterValues.Add(byteValue);
								}
								break;
						}
					}

					if (pCurrentPowerRegisterValues.Count != ctmpWrapperPhaseSetting.SettingAddress.Count)
					{
						continue;
					}

					TuningConfigData tmpTuningConfigData = null;
					// The bytes, in setting-address order, are handed to the conversion together
					// with the register description. A false result or a null entry is dropped
					// without failing the whole read.
					isOK = GenerateVoltageProtectionTuningConfigData(ctmpWrapperPhaseSetting, pCurrentPowerRegisterValues, out tmpTuningConfigData);

					if (isOK == true && tmpTuningConfigData != null)
					{
						pCurrentTuningConfigDatas.Add(tmpTuningConfigData);
					}
				}



				// Step 3: 若有解鎖，則需要再使用 Password 來進行鎖定 
				if (isRegisterLocked == true)
				{
					LockPassword(m_powerRegisters);
				}

				// True once the loop finishes, even if some registers were skipped; only an
				// exception makes Read return false.
				isOK = true;
			}
			catch { isOK = false; }
			finally
			{
				// Released and closed on both the normal and the exception path, so a later Read
				// or Write can take the same named mutex.
				if (mutex != null)
				{
					mutex.ReleaseMutex();
					mutex.Close();
					mutex = null;
				}
			}
			return isOK;
		}




        /// <summary>
        /// Entries are matched to registers by ApplicationId, and only types accepted by
        /// CheckTypeSupport are considered. Unmatched or unsupported entries are skipped without
        /// counting as a failure.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {

			bool isOK = false; // Step 0: 需先建立一個臨時的變數儲存讀取的狀態

			// Step 1: 檢查傳入參數
			int targetIndex = -1;
			uint tmpFeedBack4PowerRegisterValue = 0x00; // set 0 for init

			List<byte> pNewDataAryBytes = null;

			bool isRegisterLocked = false;


			bool createdNew = false;
			Mutex mutex = null;
			bool initialOwner = false;
			bool writeFailed = false;

			// Null or empty input returns false before the mutex or SMBus is touched.
			if (newSaveTuningConfigDatas == null || newSaveTuningConfigDatas.Count == 0)
			{
				return isOK;
			}


			if (IsSupported == false)
			{
				return isOK;
			}

			if (m_powerRegisters == null)
			{
				return isOK;
			}

			if (m_powerRegisters.Count == 0)
			{
				return isOK;
			}

			if (m_smbusCommandManager == null)
			{
				return isOK;
			}

			try
			{
				if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
				{
					// Step 0: 建立一把鑰匙, ID
					mutex = new Mutex(initialOwner, MutexName, out createdNew);
					if (!(initialOwner && createdNew))
					{// 若假如沒有取得建立的話 ==> 就需要試著來找鑰匙
						mutex.WaitOne();// 把 Mutex 關起來
					}
				}


				// Step 2: 若判斷為可以寫入的話，則需要將要儲存的資料先進行轉換，也就是依據公式計算
				isRegisterLocked = false;
				UnlockPassword(m_powerRegisters, out isRegisterLocked);

				pNewDataAryBytes = new List<byte>();
				foreach (SaveTunningConfigData tmpNewTuningConfig in newSaveTuningConfigDatas)
				{
					if (CheckTypeSupport(tmpNewTuningConfig.Type) == false)
					{
						continue;
					}

					targetIndex = PowerRegisterFinder.IndexOf(m_powerRegisters, tmpNewTuningConfig.ApplicationId);
					if (targetIndex == -1)
					{
						continue;
					}

					pNewDataAryBytes.Clear();

					// Only LookupTable registers produce bytes. Any other formula type leaves
					// pNewDataAryBytes empty, so the entry is skipped below without being marked
					// failed.
					if (m_powerRegisters[targetIndex].FormulaType == PowerRegisterFormulaTypes.LookupTable)
					{
						// PowerRegister Formula Calculator Start
						isOK = PowerRegisterFormulaCalculator.CalculateRegisterValue4LookupTable(m_powerRegisters[targetIndex],
																								 Convert.ToInt32(tmpNewTuningConfig.CurrentValue),
																								 out tmpFeedBack4PowerRegisterValue);
						if (isOK == true)
						{
							uint tmpByteValue = 0x00;
							for (int i = 0; i < m_powerRegisters[targetIndex].SettingAddress.Count; i++)
							{
								// Splits the value most significant byte first across the setting
								// addresses. With two addresses and value 0x1234, i = 0 shifts by
								// 8 to give 0x12, and i = 1 shifts by 0 to give 0x34. Bits above
								// Count * 8 are dropped.
								tmpByteValue = tmpFeedBack4PowerRegisterValue >> (((m_powerRegisters[targetIndex].SettingAddress.Count - 1) - i) * 8) & 0xFF;
								pNewDataAryBytes.Add(Convert.ToByte(tmpByteValue));
							}
						}
						else
						{
							writeFailed = true;
						}
					}

					if ((isOK == false) || (pNewDataAryBytes.Count == 0))
					{
						continue;
					}

					// 寫入實體設定值到目標晶片中
					// Write Tirgger
					isOK = Write2PowerRegister(m_powerRegisters[targetIndex], pNewDataAryBytes);
					// A failed write marks the whole call as failed, but the loop still writes the
					// remaining entries.
					if (isOK == false)
					{
						writeFailed = true;
					}
				}

				// Relocks only when UnlockPassword reported a locked state, matching the unlock
				// done before the loop.
				if(isRegisterLocked == true)
                {
					LockPassword(m_powerRegisters);
                }


				// False when a lookup or a register write of an entry failed.
				isOK = !writeFailed;
			}
			catch { isOK = false; }
			finally
			{
				if (mutex != null)
				{
					mutex.ReleaseMutex();
					mutex.Close();
					mutex = null;
				}
			}
			return isOK;
		}

		/// <summary>
		/// Tries the group-specific layout first. When the group id is Unknown or that load fails,
		/// it falls back to choosing a layout by CPU code name.
		/// </summary>
		private bool InitPowerRegisterObject(uint targetGroupNumber, ref List<PowerRegister> pCurrentPowerRegisters)
		{
			bool isSuccessful = false;

			AmdEasyVoltageGroupIdentification useAmdEasyVoltageGroupIdentification = AmdEasyVoltageGroupIdentification.Unknown;

			useAmdEasyVoltageGroupIdentification = AmdEasyVoltageGroupIdentificationConverter.To(targetGroupNumber);
			if (useAmdEasyVoltageGroupIdentification != AmdEasyVoltageGroupIdentification.Unknown)
			{
				isSuccessful = InitPowerRegisterObject(useAmdEasyVoltageGroupIdentification, ref pCurrentPowerRegisters);
			}
			if (isSuccessful)
			{
				return isSuccessful;
			}

			isSuccessful = InitPowerRegisterObject(ref pCurrentPowerRegisters);

			return isSuccessful;
		}

		/// <summary>
		/// Each supported group id reads its own placement-management layout into the list; any
		/// other id returns false.
		/// </summary>
		bool InitPowerRegisterObject(AmdEasyVoltageGroupIdentification targetGroupId, ref List<PowerRegister> pCurrentPowerRegisters)
		{
			bool isSuccessful = false;
			switch (targetGroupId)
			{
				case AmdEasyVoltageGroupIdentification.AM4Type2_IR3565_x3_Su:

					isSuccessful = new AmdAm4Type2SeriesPowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);

					break;
				case AmdEasyVoltageGroupIdentification.AM4Type2_IR35204_x3_Su:

					isSuccessful = new AmdAm4Type2IR35204SeriesPowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);

					break;
				default:
					isSuccessful = false;
					break;
			}
			return isSuccessful;
		}


		bool InitPowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
		{
			bool isSuccessful = false;
			// Is dependent on which AMD CPU specification
			ProcessorVendors useManufacturer = ProcessorVendors.Notknown;
			uint useCpuFamilyValue = 0x00;
			AmdCodeNames useCodeName = AmdCodeNames.Unknown;


			// Step 2 : Get AMD CPU Identification
			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out useManufacturer, out useCpuFamilyValue);

			// Step 3 : Check Family & Model Inforamtion
			AmdCPUParser.ToCodeName(useCpuFamilyValue, out useCodeName);

			// Only the Bristol Ridge and Summit Ridge code names get the default AM4 Type2 layout.
			// Other CPUs leave the list untouched and return false.
			if (useCodeName == AmdCodeNames.AMD_Bristol_Ridge || useCodeName == AmdCodeNames.AMD_Summit_Ridge)
			{
				isSuccessful = new AmdAm4Type2SeriesPowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
			}
			else
			{
				isSuccessful = false;
			}

			return isSuccessful;
		}




		/// <summary>
		/// Accepts only the CPU Vcore, SOC Vcore and VDDIO over-voltage protection types, so Write
		/// ignores every other tuning type.
		/// </summary>
		private bool CheckTypeSupport(TuningConfigDataType sourceTuningConfigDataType)
		{
			bool isSuccessful = false;

			switch (sourceTuningConfigDataType)
			{
				case TuningConfigDataType.CPUOverVcoreProtection:
				case TuningConfigDataType.SOCOverVcoreProtection:
				case TuningConfigDataType.VDDIOOvervoltageProtection:
					isSuccessful = true;
					break;
				default:
					isSuccessful = false;
					break;
			}

			return isSuccessful;
		}
	}
}
