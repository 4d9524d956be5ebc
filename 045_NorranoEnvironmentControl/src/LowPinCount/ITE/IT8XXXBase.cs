/*
 * Reads hardware-monitor values from an ITE Super I/O chip and changes its fan-control registers
 * through an index/data port pair. Every register access goes through ReadByte or WriteByte. Each
 * writes the register number to AddressRegister, moves one byte through DataRegister, and counts
 * the access as good only if the index port reads back the same number, holding a named
 * cross-process mutex whenever MutexName is set. Update fills four cached lists (voltages,
 * temperatures, fan speeds and raw PWM control bytes) from register tables built by the Init
 * methods, and the Get...Datas methods only copy those caches out. Mode and closed-loop setters
 * read the live register, flip one bit and then refresh the PWM cache that the matching getters
 * decode, while SmartGuardian and temperature-input calls go straight to hardware. The counts,
 * ports, gain and mutex name have protected setters and are left for derived classes to fill in,
 * and the virtual steps may be overridden.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.NativeFunctions;
using Norrano.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// ITE Super I/O 控制器的共同基底 class。
    /// </summary>
    internal abstract class IT8XXXBase
    {
        // configuration register; or index port
        protected const byte ADDRESS_REGISTER_OFFSET = 0x5;

        // data register; or data port
        protected const byte DATA_REGISTER_OFFSET = 0x6;

        // vendor own configuration registers
        protected const byte CONFIGURATION_REGISTER = 0x0;

        // SmartGuardian 的 PWM frequency select
        protected const byte FAN_PWM_SMOOTHING_STEP_FREQUENCY_SELECTION_REGISTER = 0xB;

        // 用以監控與控制 tachometer 測量方式的 register
        protected const byte FAN_TACHOMETER_CONTROL_REGISTER = 0xC;

        // 用以監控與控制 FAN Controller 工作模式（auto / manual）與相關訊息的 register
        protected const byte FAN_CONTROLLER_MAIN_CONTROL_REGISTER = 0x13;

        // vendor id
        protected const byte ITE_VENDOR_ID = 0x90;

        // vendor id register
        protected const byte VENDOR_ID_REGISTER = 0x58;

        // PWM + SmartGuardian Automatic Mode
        protected List<Byte> m_pwmControlRegisters;		//0x15, 0x16, 0x17

        // SmartGuardian Fan Config
        protected List<SmartGuardianAutomaticModeRegister> m_smartGuardianAutomaticModeRegisters;

        // Voltage
        protected List<Byte> m_voltageReadingRegisters;

        // Temperature Sensor
        protected List<Byte> m_temperatureReadingRegisters;

        // Fan Tachometer Input
        protected List<BigEndianUInt16> m_fanTachometerReadingRegisters;

        // Version
        public ChipModels ChipModel { get; protected set; }
        public Byte Version { get; protected set; }

        // PWM Control Range
        public Int32 MaxPwmValue { get; protected set; }

        // Fan Count
        public Int32 FanControlRegisterCount { get; protected set; }
        /// <summary>
        /// Upper bound that the temperature-input-selection methods apply to fanControlIndex unless
        /// the caller passes bIgnoreActualFanControlRegisterCount as true; the SmartGuardian
        /// methods are bounded by FanControlRegisterCount instead.
        /// </summary>
        public Int32 ActualFanControlRegisterCount { get; protected set; }
        public Int32 FanTachometerCount { get; protected set; }

        //
        // Voltage read count
        //
        public Int32 VoltageCount { get; protected set; }

        // 
        // Temperature read count
        //
        public Int32 TemperatureCount { get; protected set; }

        public UInt16 BaseAddress { get; protected set; }
        /// <summary>
        /// Port that receives the register number before every access; ReadByte and WriteByte also
        /// read it back afterwards to judge whether the access held.
        /// </summary>
        public UInt16 AddressRegister { get; protected set; }
        /// <summary>
        /// Port through which the byte of the selected register is read or written; its contents
        /// only mean something right after AddressRegister has been loaded under the same lock.
        /// </summary>
        public UInt16 DataRegister { get; protected set; }

        //
        // Monitoring and Controlling Buffers
        //
        protected List<Single> m_fanSpeeds;
        /// <summary>
        /// Like the fan-speed list above it, this cache is filled by Update through its
        /// UpdateBufferData4 helper; each cache is null until InitBuffer4HardwareMonitor creates
        /// it, and the Get...Datas copiers return early while it is null.
        /// </summary>
        protected List<Single> m_voltages;
        protected List<Single> m_temperatures;
        /// <summary>
        /// Raw bytes of the PWM control registers, kept in the same order as m_pwmControlRegisters;
        /// the mode and closed-loop readers decode bits 7 and 2 from this cache rather than from
        /// hardware.
        /// </summary>
        protected List<Byte> m_controlValues;

        //
        // Gain factor
        //
        public Single VoltageGain { get; protected set; }

        /// <summary>
        /// 多個 instance 共享 MutexName
        /// </summary>
        public String MutexName { get; protected set; }

        /// <summary>
        /// 取得指定 Fan 控制的 SmartGuardian config 設定
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="pFanConfig"></param>
        public virtual void GetFanSmartGuardianConfig(Int32 fanControlIndex, ref SmartGuardianFanConfig pFanConfig)
        {
            // The slope register value produced by the retrieve step is discarded here; only the
            // config object is filled, and it is left untouched if any register read fails.
            // Exceptions for an index out of range or a missing register table propagate to the
            // caller.
            Int32 currentSlopeRegisterValue = 0;
            this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig, out currentSlopeRegisterValue);
        }

        /// <summary>
        /// 設定指定 Fan 控制的 SmartGuardian config 設定
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="fanConfig"></param>
        /// <returns></returns>
        public virtual Boolean SetFanSmartGuardianConfig(Int32 fanControlIndex, SmartGuardianFanConfig fanConfig)
        {
            // Writes only the fields that differ from the chip's current values; returns false for
            // an index past FanControlRegisterCount or when no SmartGuardian register set exists,
            // instead of throwing.
            return this.UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);
        }

        // 
        // 取得指定 Fan 控制的 Temperature Input Selection 設定
        //
        public virtual void GetTemperatureInputSelection(Int32 fanControlIndex, Boolean bIgnoreActualFanControlRegisterCount, out Int32 pTemperatureInputSelection)
        {
            // The output is -1 when the index is rejected or the register read fails; otherwise it
            // is 0 to 3, taken from the low two bits of the fan's PWM control register read live
            // from the chip.
            RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
        }

        // 
        // 設定指定 Fan 控制的 Temperature Input Selection 設定
        //
        public virtual Boolean SetTemperatureInputSelection(Int32 fanControlIndex, Boolean bIgnoreActualFanControlRegisterCount, Int32 newTemperatureInputSelection)
        {
            // The new selection must be below TemperatureCount; the result is false on any
            // rejected index, a failed read or a failed write, and true when the bits already
            // match.
            return UpdateTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
        }

        /// <summary>
        /// 取得指定 Fan 控制的 PWM control 的模式
        /// 自動 or 手動
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="pPWMModeOperationSelection"></param>
        public virtual void GetFanControlPWMModeOperationSelection(Int32 fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            // 刷新 PWM 控制值緩衝
            this.UpdateBufferData4PWMControl(ref m_controlValues);
            // The cache is refreshed before decoding so the answer reflects the chip now rather
            // than the last Update call.
            this.ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
        }

        /// <summary>
        /// 設定指定 Fan 控制的 PWM control 的模式
        /// 自動 or 手動
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="newPWMModeOperationSelection"></param>
        public virtual Boolean SetFanControlPWMModeOperationSelection(Int32 fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            Boolean bResult = false;

            // The write step works from a fresh hardware read; the refresh afterwards makes the
            // next cached read see the new bit 7. The refresh happens even when the write was
            // rejected.
            bResult = WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex, newPWMModeOperationSelection);

            // 刷新 PWM 控制值緩衝
            this.UpdateBufferData4PWMControl(ref m_controlValues);

            return bResult;
        }

        /// <summary>
        /// 取得指定 Fan 控制的 Tachometer Closed Loop Mode 狀態
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        public virtual Boolean IsEnableTachometerClosedLoopMode(Int32 fanControlIndex)
        {
            Boolean bCurrentEnableStatus = false;
            // Unlike the mode getter, this decodes the cached byte without refreshing it first, so
            // the answer is only as current as the last Update or setter call.
            this.ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex, out bCurrentEnableStatus);
            return bCurrentEnableStatus;
        }

        /// <summary>
        /// 設定指定 Fan 控制的 Tachometer Closed Loop Mode 狀態
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public virtual Boolean EnableTachometerClosedLoopMode(Int32 fanControlIndex, Boolean bEnable)
        {
            Boolean bResult = false;

            // As with the mode setter, the cache is refreshed after the write whether it succeeded
            // or not, so IsEnableTachometerClosedLoopMode then reports the chip's actual bit 2.
            bResult = this.WriteRegister4EnableTachometerClosedLoopMode(fanControlIndex, bEnable);

            // 刷新 PWM 控制值緩衝
            this.UpdateBufferData4PWMControl(ref m_controlValues);

            return bResult;
        }

        /// <summary>
        /// 刷新全部 ITE 控制器硬體資訊
        /// </summary>
        /// <returns></returns>
        public virtual Boolean Update()
        {
            // Refreshes all four caches in the order voltage, temperature, fan speed, PWM control.
            return this.Update(true, true, true, true);
        }

        /// <summary>
        /// 針對指定的類型刷新 ITE 控制器硬體資訊
        /// </summary>
        /// <param name="bUpdateVoltage"></param>
        /// <param name="bUpdateTemperature"></param>
        /// <param name="bUpdateFanSpeed"></param>
        /// <param name="bUpdatePWMControl"></param>
        /// <returns></returns>
        public virtual Boolean Update(Boolean bUpdateVoltage, Boolean bUpdateTemperature, Boolean bUpdateFanSpeed, Boolean bUpdatePWMControl)
        {
            Boolean bResult = false;

            // The voltage and temperature helpers catch their own exceptions, and ReadByte turns
            // port failures into invalid reads that store 0, so false here mostly reflects an
            // exception escaping the fan or PWM refresh. A refresh that stopped midway leaves
            // earlier caches already updated.
            try
            {
                if (bUpdateVoltage == true)
                {
                    this.UpdateBufferData4Voltage(ref m_voltages);
                }

                if (bUpdateTemperature == true)
                {
                    this.UpdateBufferData4Temperature(ref m_temperatures);
                }

                if (bUpdateFanSpeed == true)
                {
                    this.UpdateBufferData4Fan(ref m_fanSpeeds);
                }

                if (bUpdatePWMControl == true)
                {
                    this.UpdateBufferData4PWMControl(ref m_controlValues);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 取得指定的所有硬體監控資訊 (為了刷新效能考量，實際只會刷新自己緩衝區中的資訊)
        /// </summary>
        /// <param name="pFanSpeedDatas"></param>
        /// <param name="pVoltageDatas"></param>
        /// <param name="pTemperatureDatas"></param>
        public void GetHardwareMonitorDatas(ref List<Single> pFanSpeedDatas, ref List<Single> pVoltageDatas, ref List<Single> pTemperatureDatas)
        {
            // Copies the three caches out without touching hardware; call Update first to get
            // current readings.
            this.GetFanHardwareMonitorDatas(ref pFanSpeedDatas);
            this.GetVoltageHardwareMonitorDatas(ref pVoltageDatas);
            this.GetTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
        }

        /// <summary>
        /// 取得風扇的監控資訊 (為了刷新效能考量，實際只會刷新自己緩衝區中的資訊)
        /// </summary>
        /// <param name="pHardwareMonitorDatas"></param>
        public void GetFanHardwareMonitorDatas(ref List<Single> pHardwareMonitorDatas)
        {
            // A null or empty cache leaves the caller's list as it was rather than clearing it,
            // and a null caller list is ignored; otherwise the caller's list is cleared and gets
            // one entry per cached value.
            if (m_fanSpeeds == null) { return; }

            if (pHardwareMonitorDatas != null && m_fanSpeeds.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                Single dataTemp = 0.0f;

                foreach (Single iWork in m_fanSpeeds)
                {
                    // Convert.ToSingle on a Single returns the same value, so entries are copied
                    // unchanged, in cache order.
                    dataTemp = Convert.ToSingle(iWork);
                    pHardwareMonitorDatas.Add(dataTemp);
                }
            }
        }

        /// <summary>
        /// 取得溫度感測器的監控資訊 (為了刷新效能考量，實際只會刷新自己緩衝區中的資訊)
        /// </summary>
        /// <param name="pHardwareMonitorDatas"></param>
        public void GetTemperatureHardwareMonitorDatas(ref List<Single> pHardwareMonitorDatas)
        {
            // Same copying rules as the fan copier: nothing changes unless both lists exist and
            // the cache has at least one value.
            if (m_temperatures == null) { return; }

            if (pHardwareMonitorDatas != null && m_temperatures.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                Single dataTemp = 0.0f;

                foreach (Single iWork in m_temperatures)
                {
                    dataTemp = Convert.ToSingle(iWork);
                    pHardwareMonitorDatas.Add(dataTemp);
                }
            }
        }

        /// <summary>
        /// 取得電壓讀值的監控資訊 (為了刷新效能考量，實際只會刷新自己緩衝區中的資訊)
        /// </summary>
        /// <param name="pHardwareMonitorDatas"></param>
        public void GetVoltageHardwareMonitorDatas(ref List<Single> pHardwareMonitorDatas)
        {
            // Entries are already scaled by VoltageGain when cached, so the caller receives scaled
            // values.
            if (m_voltages == null) { return; }

            if (pHardwareMonitorDatas != null && m_voltages.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                Single dataTemp = 0.0f;

                foreach (Single iWork in m_voltages)
                {
                    dataTemp = Convert.ToSingle(iWork);
                    pHardwareMonitorDatas.Add(dataTemp);
                }
            }
        }

        //
        // 取得 PWM 控制值 (為了刷新效能考量，實際只會刷新自己緩衝區中的資訊)
        //
        public void GetPWMControlDatas(ref List<Byte> pHardwareMonitorDatas)
        {
            // Copies the raw control bytes unchanged; the caller must decode them itself, bit 7
            // for automatic mode and bit 2 for tachometer closed loop, as the register helpers
            // below do.
            if (m_controlValues == null) { return; }

            if (pHardwareMonitorDatas != null && m_controlValues.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }

                foreach (Byte iWork in m_controlValues)
                {
                    pHardwareMonitorDatas.Add(iWork);
                }
            }
        }

        #region Get and Set Related Register

        /// <summary>
        /// 讀取指定 Fan 控制的 PWM control 的模式 register
        /// 自動 or 手動
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="pPWMModeOperationSelection"></param>
        protected void ReadRegister4FanControlPWMModeOperationSelection(Int32 fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            Byte readValue = 0;
            // Automatic is also what callers get when the cache is missing, empty or shorter than
            // the index, the same value as a real automatic reading.
            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;

            if (m_controlValues == null) { return; }
            if (m_controlValues.Count == 0) { return; }
            if (fanControlIndex >= m_controlValues.Count) { return; }

            // 讀取硬體緩衝資料區
            readValue = m_controlValues[fanControlIndex];

            // Bit7 = 1 則表示由本身控制器控制
            if ((readValue & 0x80) == 0x80)
            {
                pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
            }
            else
            {
                // Bit 7 clear means the duty is under software control; e.g. a cached 0x05 decodes
                // as Software and 0x85 as Automatic.
                pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Software;
            }
        }

        /// <summary>
        /// 寫入指定 Fan 控制的 PWM control 的模式 register
        /// 自動 or 手動
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="newPWMModeOperationSelection"></param>
        protected Boolean WriteRegister4FanControlPWMModeOperationSelection(Int32 fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            Boolean bResult = false;
            Byte readValue = 0;
            Boolean bIsActive = false;
            Byte writeValue = 0;

            // Validation uses the register list, not the cache, because the current state is read
            // live below.
            if (m_pwmControlRegisters == null) { return bResult; }
            if (m_pwmControlRegisters.Count == 0) { return bResult; }
            if (fanControlIndex >= m_pwmControlRegisters.Count) { return bResult; }

            // 直接讀取硬體值，避免因緩衝值沒有更新造成錯誤結果
            readValue = this.ReadByte(m_pwmControlRegisters[fanControlIndex], out bIsActive);

            // A failed read leaves the register untouched and returns false.
            if (bIsActive == false)
            {
                return bResult;
            }

            // Bit7 = 1 則表示由本身控制器控制
            FanControlPWMModeOperationSelection currentPWMModeOperationSelection = ((readValue & 0x80) == 0x80) ? FanControlPWMModeOperationSelection.Automatic : FanControlPWMModeOperationSelection.Software;

            // Already in the requested mode: nothing is written and the call counts as success.
            if (currentPWMModeOperationSelection == newPWMModeOperationSelection)
            {
                bResult = true;
                return bResult;
            }

            // 寫入新的狀態值
            if (newPWMModeOperationSelection == FanControlPWMModeOperationSelection.Automatic)
            {
                // Reaching this branch means the mode differs, so bit 7 is clear; XOR sets it and
                // keeps every other bit, e.g. 0x05 becomes 0x85.
                if ((readValue & 0x80) != 0x80)
                {
                    writeValue = Convert.ToByte(readValue ^ 0x80);
                }
            }
            else
            {
                writeValue = BitHelper.ChangeBit(readValue, 8);
                if ((readValue & 0x80) == 0x80)
                {
                    // Reaching this branch means the current mode is Automatic, so bit 7 is set
                    // and this always runs, replacing the value computed just above; XOR clears
                    // bit 7, e.g. 0x85 becomes 0x05.
                    writeValue = Convert.ToByte(readValue ^ 0x80);
                }
            }

            // The WriteByte result is not checked; success is reported once the byte has been
            // sent.
            this.WriteByte(m_pwmControlRegisters[fanControlIndex], writeValue);

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// 讀取指定 Fan 控制的 Tachometer Closed Loop Mode 狀態的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="pCurrentEnableStatus"></param>
        protected void ReadRegister4EnableTachometerClosedLoopMode(Int32 fanControlIndex, out Boolean pCurrentEnableStatus)
        {
            Byte readValue = 0;
            pCurrentEnableStatus = false;

            // Needs both the register list and a cached byte for the index; any gap yields false,
            // the same value as a clear bit.
            if (m_pwmControlRegisters == null || m_pwmControlRegisters.Count == 0) { return; }
            if (fanControlIndex >= m_pwmControlRegisters.Count) { return; }
            if (m_controlValues == null || fanControlIndex >= m_controlValues.Count) { return; }

            // 讀取硬體緩衝資料區
            readValue = m_controlValues[fanControlIndex];

            // Bit2 = 1 則表示開啟 Tachometer Closed Loop 模式
            pCurrentEnableStatus = ((readValue & 0x04) == 0x04);
        }

        /// <summary>
        /// 寫入指定 Fan 控制的 Tachometer Closed Loop Mode 狀態的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        protected Boolean WriteRegister4EnableTachometerClosedLoopMode(Int32 fanControlIndex, Boolean bEnable)
        {
            Boolean bResult = false;
            Byte readValue = 0;
            Boolean bIsActive = false;
            Byte writeValue = 0;
            Boolean pCurrentEnableStatus = false;

            if (m_pwmControlRegisters == null || m_pwmControlRegisters.Count == 0) { return bResult; }
            if (fanControlIndex >= m_pwmControlRegisters.Count) { return bResult; }

            // 直接讀取硬體值，避免因緩衝值沒有更新造成錯誤結果
            readValue = this.ReadByte(m_pwmControlRegisters[fanControlIndex], out bIsActive);

            if (bIsActive == false)
            {
                return bResult;
            }

            // Bit2 = 1 則表示開啟 Tachometer Closed Loop 模式
            pCurrentEnableStatus = ((readValue & 0x04) == 0x04);

            // No write when bit 2 already matches the request; this counts as success.
            if (pCurrentEnableStatus == bEnable)
            {
                bResult = true;
                return bResult;
            }

            // 寫入新的狀態值
            if (bEnable == true)
            {
                if ((readValue & 0x04) != 0x04)
                {
                    // Bit 2 is clear in this branch, so XOR sets it and keeps the rest: 0x80
                    // becomes 0x84.
                    writeValue = Convert.ToByte(readValue ^ 0x04);
                }
            }
            else
            {
                if ((readValue & 0x04) == 0x04)
                {
                    // Bit 2 is set in this branch, so XOR clears it: 0x84 becomes 0x80.
                    writeValue = Convert.ToByte(readValue ^ 0x04);
                }
            }

            // As in the mode setter, the WriteByte result is not checked and true is returned once
            // the byte has been sent.
            this.WriteByte(m_pwmControlRegisters[fanControlIndex], writeValue);

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// 讀取指定 Fan 控制的 Temperature Input Selection 的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bIgnoreActualFanControlRegisterCount"></param>
        /// <param name="pTemperatureInputSelection"></param>
        protected virtual void RetrieveTemperatureInputSelection(Int32 fanControlIndex, Boolean bIgnoreActualFanControlRegisterCount, out Int32 pTemperatureInputSelection)
        {
            Byte returnRegister = 0;
            Byte readValue = 0;
            Boolean bIsActive = false;
            Int32 value = 0;
            pTemperatureInputSelection = -1;

            // With the flag false, indexes at or past ActualFanControlRegisterCount are rejected;
            // with it true, only the length of m_pwmControlRegisters bounds the index.
            if (bIgnoreActualFanControlRegisterCount == false && fanControlIndex >= ActualFanControlRegisterCount)
            {
                return;
            }
            if (fanControlIndex >= m_pwmControlRegisters.Count) { return; }

            // The entry is already a byte register number, so the conversion leaves it unchanged.
            returnRegister = Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);

            // 取出設定值
            readValue = this.ReadByte(returnRegister, out bIsActive);

            if (bIsActive == false)
            {
                return;
            }

            // Only the low two bits carry the selection, so the result ranges 0 to 3; e.g. a
            // register value of 0x86 gives 2.
            value = readValue & 0x03;
            pTemperatureInputSelection = value;
        }

        /// <summary>
        /// 刷新指定 Fan 控制的 Temperature Input Selection 的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bIgnoreActualFanControlRegisterCount"></param>
        /// <param name="newTemperatureInputSelection"></param>
        protected virtual Boolean UpdateTemperatureInputSelection(Int32 fanControlIndex, Boolean bIgnoreActualFanControlRegisterCount, Int32 newTemperatureInputSelection)
        {
            Boolean bResult = false;
            Byte returnRegister = 0;
            Byte readValue = 0;
            Boolean bIsActive = false;
            Byte writeValue = 0;
            Int32 i32OriginalValue = 0;
            Int32 i32NewValue = 0;

            if (bIgnoreActualFanControlRegisterCount == false && fanControlIndex >= ActualFanControlRegisterCount)
            {
                return bResult;
            }
            if (fanControlIndex >= m_pwmControlRegisters.Count) { return bResult; }
            // A negative selection passes this check and is reduced by the mask below, e.g. -1
            // becomes 3.
            if (newTemperatureInputSelection >= TemperatureCount) { return bResult; }

            returnRegister = Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);

            // 取出設定值
            readValue = this.ReadByte(returnRegister, out bIsActive);

            if (bIsActive == false)
            {
                return bResult;
            }

            i32OriginalValue = readValue & 0x03;
            i32NewValue = newTemperatureInputSelection & 0x03;
            // Matching low bits: nothing is written and the call reports success.
            if (i32OriginalValue == i32NewValue)
            {
                bResult = true;
                return bResult;
            }

            // Keeps bits 7 to 2 and puts the new selection into bits 1 and 0; e.g. a read of 0x85
            // with selection 2 gives 0x84 + 2 = 0x86. Unlike the bit setters above, the result
            // here is WriteByte's own success flag.
            writeValue = Convert.ToByte((readValue & 0xFC) + i32NewValue);
            bResult = this.WriteByte(returnRegister, writeValue);
            return bResult;
        }

        /// <summary>
        /// 讀取指定 Fan 控制的 SmartGuardian config 的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="pSmartGuardianFanConfig"></param>
        /// <param name="pCurrentSlopeRegisterValue"></param>
        /// <returns></returns>
        protected virtual void RetrieveFanSmartGuardianConfig(Int32 fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out Int32 pCurrentSlopeRegisterValue)
        {
            SmartGuardianAutomaticModeRegister targetRegister = null;
            SmartGuardianFanConfig targetFanConfig = null;
            Byte readValue = 0;
            pCurrentSlopeRegisterValue = 0;
            Boolean bIsActive = false;

            // A null target is ignored silently, while an index out of range and a missing
            // register table throw below.
            if (pSmartGuardianFanConfig == null)
            {
                return;
            }

            // Both FanControlRegisterCount and the length of the register table bound the index;
            // failing either throws ArgumentOutOfRangeException.
            if (fanControlIndex >= this.FanControlRegisterCount)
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

            try
            {
                bIsActive = false;

                // 取得真正該讀往的 Register 組合
                targetRegister = m_smartGuardianAutomaticModeRegisters[fanControlIndex];

                // 這邊會將讀取到寫到後面操作參數的設定；為了保護原始設定參數設定，經改為將原始設定參數設定移到 parameter 中
                targetFanConfig = new SmartGuardianFanConfig();
                targetFanConfig.TemperatureLimitValueOfFanOff = (Byte)0;
                targetFanConfig.TemperatureLimitValueOfFanStart = (Byte)0;
                targetFanConfig.TemperatureLimitValueOfFanFullSpeed = (Byte)0;
                targetFanConfig.StartPWM = (Byte)0;
                targetFanConfig.Slope = 0;
                targetFanConfig.DeltaTemperature = (Byte)0;
                targetFanConfig.TargetZoneBoundary = (Byte)0;

                // 讀取各項設定
                targetFanConfig.TemperatureLimitValueOfFanOff = this.ReadByte(targetRegister.TemperatureLimitValueOfOff, out bIsActive);
                // Any failed read returns at once, before the copy-back at the end, so the
                // caller's config is either fully updated or left as it was.
                if (bIsActive == false) { return; }

                targetFanConfig.TemperatureLimitValueOfFanStart = this.ReadByte(targetRegister.TemperatureLimitValueOfFanStart, out bIsActive);
                if (bIsActive == false) { return; }

                targetFanConfig.TemperatureLimitValueOfFanFullSpeed = this.ReadByte(targetRegister.TemperatureLimitValueOfFullSpeed, out bIsActive);
                if (bIsActive == false) { return; }

                targetFanConfig.StartPWM = this.ReadByte(targetRegister.StartPwm, out bIsActive);
                if (bIsActive == false) { return; }

                readValue = this.ReadByte(targetRegister.Control, out bIsActive);
                if (bIsActive == false) { return; }

                // Slope and the slope register value are both derived by ITEConverter from the
                // same Control byte. The out value is assigned here, so it may hold a value even
                // when a later read fails and the caller's config stays untouched.
                targetFanConfig.Slope = ITEConverter.SlopePwm2Slope(readValue);

                pCurrentSlopeRegisterValue = ITEConverter.ToSlopeRegisterValue(readValue);

                targetFanConfig.DeltaTemperature = this.ReadByte(targetRegister.DeltaTemperature, out bIsActive);
                if (bIsActive == false) { return; }

                targetFanConfig.TargetZoneBoundary = this.ReadByte(targetRegister.TargetZone, out bIsActive);
                if (bIsActive == false) { return; }

                // All seven fields are copied only after every read has succeeded.
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = targetFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = targetFanConfig.TemperatureLimitValueOfFanStart;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = targetFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.StartPWM = targetFanConfig.StartPWM;
                pSmartGuardianFanConfig.Slope = targetFanConfig.Slope;
                pSmartGuardianFanConfig.DeltaTemperature = targetFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.TargetZoneBoundary = targetFanConfig.TargetZoneBoundary;
            }
            catch
            {
                // The catch rethrows unchanged, so exceptions reach the caller as if they were not
                // caught.
                throw;
            }
        }

        /// <summary>
        /// 刷新指定 Fan 控制的 SmartGuardian config 的 register
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="newSmartGuardianFanConfig"></param>
        /// <returns></returns>
        protected virtual Boolean UpdateFanSmartGuardianConfig(Int32 fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            Boolean bResult = false;
            SmartGuardianAutomaticModeRegister targetRegister = null;
            SmartGuardianFanConfig currentSmartGuardianFanConfig = null;
            Byte writeValue = 0;
            Int32 currentSlopeRegisterValue = 0;

            // Out-of-range indexes and a missing or empty table give false here, before
            // RetrieveFanSmartGuardianConfig could throw for the same cases.
            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                return bResult;
            }

            if (m_smartGuardianAutomaticModeRegisters == null || m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return bResult;
            }

            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                return bResult;
            }

            try
            {
                // 取得真正該讀往的 Register 組合
                targetRegister = m_smartGuardianAutomaticModeRegisters[fanControlIndex];

                currentSmartGuardianFanConfig = new SmartGuardianFanConfig();

                // If a register read fails inside this call, currentSmartGuardianFanConfig keeps
                // the values its constructor gave it, and every field that differs from those
                // values is written below.
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref currentSmartGuardianFanConfig, out currentSlopeRegisterValue);

                // 外面傳入的設定視為參考值，先判斷狀態產生變化的項目；如果值比較相等的，那就不要寫入硬體設定
                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
                {
                    this.WriteByte(targetRegister.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
                }

                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
                {
                    this.WriteByte(targetRegister.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
                }

                if (currentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
                {
                    this.WriteByte(targetRegister.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
                }

                if (currentSmartGuardianFanConfig.StartPWM != newSmartGuardianFanConfig.StartPWM)
                {
                    this.WriteByte(targetRegister.StartPwm, newSmartGuardianFanConfig.StartPWM);
                }

                if (currentSmartGuardianFanConfig.Slope != newSmartGuardianFanConfig.Slope)
                {
                    // The current slope was derived from the Control byte on read, so the
                    // comparison is in slope units, and the byte written here comes from the
                    // reverse conversion, filling the whole Control register.
                    writeValue = ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, false);
                    this.WriteByte(targetRegister.Control, writeValue);
                }

                if (currentSmartGuardianFanConfig.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
                {
                    this.WriteByte(targetRegister.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
                }

                if (currentSmartGuardianFanConfig.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
                {
                    this.WriteByte(targetRegister.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
                }

                // True means the comparisons and writes ran without an exception; the individual
                // WriteByte results are not checked, and unchanged fields are never written.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 初始化硬體監控緩衝
        /// </summary>
        protected virtual void InitBuffer4HardwareMonitor()
        {
            // Creates each of the four caches if null and empties it otherwise, so a second call
            // resets the same list objects rather than replacing them.
            if (m_fanSpeeds == null)
            {
                m_fanSpeeds = new List<Single>();
            }
            if (m_fanSpeeds.Count > 0)
            {
                m_fanSpeeds.Clear();
            }

            if (m_voltages == null)
            {
                m_voltages = new List<Single>();
            }
            if (m_voltages.Count > 0)
            {
                m_voltages.Clear();
            }

            if (m_temperatures == null)
            {
                m_temperatures = new List<Single>();
            }
            if (m_temperatures.Count > 0)
            {
                m_temperatures.Clear();
            }

            if (m_controlValues == null)
            {
                m_controlValues = new List<Byte>();
            }
            if (m_controlValues.Count > 0)
            {
                m_controlValues.Clear();
            }
        }

        /// <summary>
        /// 初始化電壓讀值
        /// </summary>
        protected virtual void InitVoltageReadingRegisters()
        {
            // Seven consecutive voltage registers, 0x20 to 0x26; UpdateBufferData4Voltage produces
            // one value per entry, in this order.
            if (m_voltageReadingRegisters == null)
            {
                m_voltageReadingRegisters = new List<Byte>();
            }
            if (m_voltageReadingRegisters.Count > 0)
            {
                m_voltageReadingRegisters.Clear();
            }

            m_voltageReadingRegisters.Add(0x20);
            m_voltageReadingRegisters.Add(0x21);
            m_voltageReadingRegisters.Add(0x22);
            m_voltageReadingRegisters.Add(0x23);
            m_voltageReadingRegisters.Add(0x24);
            m_voltageReadingRegisters.Add(0x25);
            m_voltageReadingRegisters.Add(0x26);
        }

        /// <summary>
        /// 刷新電壓讀值緩衝
        /// </summary>
        /// <param name="pVoltageDatas"></param>
        protected virtual void UpdateBufferData4Voltage(ref List<Single> pVoltageDatas)
        {
            Boolean bIsActive = false;
            Single value = 0;
            Single TempVoltage = 0;

            // No register table or a null target leaves the target untouched; otherwise the target
            // is cleared and refilled.
            if (m_voltageReadingRegisters == null) { return; }
            if (m_voltageReadingRegisters.Count == 0) { return; }
            if (pVoltageDatas == null) { return; }
            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            // An exception ends the loop silently, leaving the list with only the entries read so
            // far.
            try
            {
                for (Int32 i = 0; i < m_voltageReadingRegisters.Count; i++)
                {
                    // The raw byte is scaled by VoltageGain, so with a gain g a raw 200 gives
                    // 200·g; a failed read stores 0 so list positions stay aligned with the
                    // register list.
                    TempVoltage = ReadByte(m_voltageReadingRegisters[i], out bIsActive);
                    if (bIsActive == true)
                    {
                        value = this.VoltageGain * TempVoltage;
                        pVoltageDatas.Add(value);
                    }
                    else
                    {
                        value = 0F;
                        pVoltageDatas.Add(value);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 初始化溫度讀值
        /// </summary>
        protected virtual void InitTemperatureReadingRegisters()
        {
            // Three temperature registers, 0x29 to 0x2B, giving one reading each.
            if (m_temperatureReadingRegisters == null)
            {
                m_temperatureReadingRegisters = new List<Byte>();
            }
            if (m_temperatureReadingRegisters.Count > 0)
            {
                m_temperatureReadingRegisters.Clear();
            }

            m_temperatureReadingRegisters.Add(0x29);
            m_temperatureReadingRegisters.Add(0x2A);
            m_temperatureReadingRegisters.Add(0x2B);
        }
        /// <summary>
        /// 刷新溫度讀值緩衝
        /// </summary>
        /// <param name="pTemperatureDatas"></param>
        protected virtual void UpdateBufferData4Temperature(ref List<Single> pTemperatureDatas)
        {
            Boolean bIsActive = false;
            SByte numRead = 0;
            Single value = 0F;

            if (m_temperatureReadingRegisters == null) { return; }
            if (m_temperatureReadingRegisters.Count == 0) { return; }
            if (pTemperatureDatas == null) { return; }
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            try
            {
                for (Int32 i = 0; i < m_temperatureReadingRegisters.Count; i++)
                {
                    // The cast to SByte reads the byte as two's complement, so 0x28 becomes 40 and
                    // 0xF6 becomes -10.
                    numRead = (SByte)this.ReadByte(m_temperatureReadingRegisters[i], out bIsActive);

                    if (bIsActive == true)
                    {
                        value = Convert.ToSingle(numRead);
                        pTemperatureDatas.Add(value);
                    }
                    else
                    {
                        // Failed reads store 0 to keep list positions aligned with the registers.
                        numRead = 0;
                        pTemperatureDatas.Add(numRead);
                    }
                }
            }
            catch(Exception Ex)
            {
                // Exceptions are written to the console and end the loop, leaving a partial list.
                Console.WriteLine(Ex);
            }
        }

        /// <summary>
        /// 初始化風扇轉速讀值
        /// </summary>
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

            // Five tachometer inputs, each given as a pair of register addresses;
            // UpdateBufferData4Fan reads the LSB member of the pair first, then the MSB member.
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x18, 0x0D));      //FANIN1
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x19, 0x0E));      //FANIN2
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x1A, 0x0F));      //FANIN3
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x81, 0x80));      //FANIN4
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x83, 0x82));      //FANIN5
        }

        /// <summary>
        /// 刷新風扇轉速讀值緩衝
        /// </summary>
        /// <param name="pFanSpeedDatas"></param>
        protected virtual void UpdateBufferData4Fan(ref List<Single> pFanSpeedDatas)
        {
            Boolean bIsActive = false;
            Int32 lowerByte = 0;
            Single value = 0;

            if (m_fanTachometerReadingRegisters == null) { return; }
            if (m_fanTachometerReadingRegisters.Count == 0) { return; }
            if (pFanSpeedDatas == null) { return; }
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            // Each tachometer yields one entry, 0 on a failed read, so positions always match the
            // register list.
            for (Int32 i = 0; i < m_fanTachometerReadingRegisters.Count; i++)
            {
                value = 0F;

                // 先讀取 LSB
                lowerByte = this.ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[i].LSB), out bIsActive);

                if (bIsActive == false)
                {
                    pFanSpeedDatas.Add(value);
                    continue;
                }

                // The MSB read is shifted into bits 15 to 8 of the count; e.g. an LSB of 0xA3 and
                // an MSB of 0x02 give 0x02A3 = 675.
                lowerByte |= (this.ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[i].MSB), out bIsActive) << 8);

                if (bIsActive == false)
                {
                    pFanSpeedDatas.Add(value);
                    continue;
                }

                // Counts of 63 or less and the all-ones 65535 give 0; otherwise the speed is
                // 1,350,000 / (2 × count), so 675 gives 1000 and 6750 gives 100.
                if (lowerByte > 63)
                {
                    value = lowerByte < 65535 ? 1.35E+6F / (lowerByte * 2) : 0F;
                }
                else
                {
                    value = 0F;
                }

                pFanSpeedDatas.Add(value);
            }
        }

        /// <summary>
        /// 初始化 PWM 控制值
        /// </summary>
        protected virtual void InitPWMControlRegisters()
        {
            if (m_pwmControlRegisters == null)
            {
                m_pwmControlRegisters = new List<Byte>();
            }
            if (m_pwmControlRegisters.Count > 0)
            {
                m_pwmControlRegisters.Clear();
            }

            // Three PWM control registers; their order defines fanControlIndex for the mode,
            // closed-loop and temperature-input methods, and the order of the cached bytes in
            // m_controlValues.
            m_pwmControlRegisters.Add(0x15); //PWM OUT 1
            m_pwmControlRegisters.Add(0x16); //PWM OUT 2
            m_pwmControlRegisters.Add(0x17); //PWM OUT 3
        }

        /// <summary>
        /// 刷新 PWM 控制值緩衝
        /// </summary>
        /// <param name="pPWMControlDatas"></param>
        protected virtual void UpdateBufferData4PWMControl(ref List<Byte> pPWMControlDatas)
        {
            Boolean bIsActive = false;
            Byte numRead = 0;

            if (m_pwmControlRegisters == null) { return; }
            if (m_pwmControlRegisters.Count == 0) { return; }
            if (pPWMControlDatas == null) { return; }
            if (pPWMControlDatas.Count > 0)
            {
                pPWMControlDatas.Clear();
            }

            // One byte per register, 0 for a failed read, so cache index i always corresponds to
            // m_pwmControlRegisters[i].
            for (Int32 i = 0; i < m_pwmControlRegisters.Count; i++)
            {
                numRead = this.ReadByte(m_pwmControlRegisters[i], out bIsActive);

                if (bIsActive == false)
                {
                    numRead = 0;
                    pPWMControlDatas.Add(numRead);
                }
                else
                {
                    pPWMControlDatas.Add(numRead);
                }
            }
        }
        
        #endregion

        #region Primitive（原生 Chip 溝通實作部份）

        /// <summary>
        /// 從 ITE 控制器讀取數值
        /// </summary>
        /// <param name="register">控制器 register 位置</param>
        /// <param name="valid">讀取是否有效</param>
        /// <returns>讀取到的數值</returns>
        protected Byte ReadByte(byte register, out Boolean valid)
        {
            Boolean bCreatedNew = false;
            Mutex mtx = null;
            Byte value = 0;
            valid = false;

            try
            {
                // 如果 MutexName 有設定過就表示需要跨越 Process 同步；避免 AP 和 Service 搶
                if (string.IsNullOrEmpty(this.MutexName) == false || string.IsNullOrWhiteSpace(this.MutexName) == false)
                {
                    // A lock is used whenever MutexName is non-null and non-empty, including a
                    // whitespace-only name, since the two checks are joined with OR. Creating the
                    // mutex with initiallyOwned true grants ownership at once only when it is new;
                    // when it already exists, WaitOne blocks until the holder releases it.
                    mtx = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (bCreatedNew == false)
                    {
                        // 開始偵測是否有第 2 個 Process 正要存取相同的硬體，若有則本 Process 會被拖延直到原本正在 Sync 的 Process 結束
                        mtx.WaitOne();
                    }
                }

                // Selects the register on the index port, then reads its byte from the data port;
                // the two steps must stay in this order and under the same lock, or another access
                // could change the selected register in between.
                NativeYccMethods.gb_outp(AddressRegister, register);
                value = NativeYccMethods.gb_inp(DataRegister);

                // The read counts as valid only if the index port still holds the register number
                // afterwards; e.g. reading 0x29 and getting 0x29 back passes.
                valid = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                // Any exception, from mutex creation or from the port calls, gives 0 and an
                // invalid result.
                value = 0;
                valid = false;
            }
            finally
            {
                if (mtx != null)
                {
                    // Release happens in finally whenever a mutex object was created, so the lock
                    // is not kept after a failed port access.
                    mtx.ReleaseMutex();
                }
            }

            return value;
        }

        /// <summary>
        /// 從 ITE 控制器寫入數值
        /// </summary>
        /// <param name="register">控制器 register 位置</param>
        /// <param name="value">要寫入的值</param>
        protected Boolean WriteByte(byte register, byte value)
        {
            Boolean bResult = false;
            Boolean bCreatedNew = false;
            Mutex mtx = null;

            try
            {
                // 如果 MutexName 有設定過就表示需要跨越 Process 同步；避免 AP 和 Service 搶
                if (string.IsNullOrEmpty(this.MutexName) == false || string.IsNullOrWhiteSpace(this.MutexName) == false)
                {
                    mtx = new Mutex(true, this.MutexName, out bCreatedNew);

                    if (bCreatedNew == false)
                    {
                        mtx.WaitOne();
                    }
                }

                // Same index-then-data order as ReadByte; the data port receives the value to
                // store in the selected register.
                NativeYccMethods.gb_outp(AddressRegister, register);
                NativeYccMethods.gb_outp(DataRegister, value);

                // Success only means that the index port reads back the register number; the
                // written value itself is not read back.
                bResult = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// 檢查指定 Fan 索引的控制 IC 是否為被啟動狀態
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        protected Boolean CheckActivated(Int32 fanControlIndex)
        {
            // Starts as true and ends as false when the SmartGuardian read throws, e.g. for an
            // index past FanControlRegisterCount or with no register table.
            Boolean bResult = true;
            SmartGuardianFanConfig targetFanConfig = new SmartGuardianFanConfig();
            Int32 currentSlopeRegisterValue = 0;

            try
            {
                // A failed register read inside this call returns silently, leaving
                // targetFanConfig as its constructor made it.
                this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref targetFanConfig, out currentSlopeRegisterValue);
            }
            catch
            {
                bResult = false;
            }

            if (bResult == false)
            {
                return bResult;
            }

            // 若任一項目有設定值的，即表示存在
            if (targetFanConfig.TemperatureLimitValueOfFanOff > 0)
            {
                return bResult;
            }
            if (targetFanConfig.TemperatureLimitValueOfFanStart > 0)
            {
                return bResult;
            }
            if (targetFanConfig.StartPWM > 0)
            {
                return bResult;
            }
            if (targetFanConfig.Slope > 0)
            {
                return bResult;
            }

            // Only the fan-off limit, fan-start limit, start PWM and slope are checked; the
            // full-speed limit, delta temperature and target zone do not count, so all four
            // checked values being zero means the fan control is treated as not activated.
            bResult = false;
            return bResult;
        }

        #endregion
    }
}
