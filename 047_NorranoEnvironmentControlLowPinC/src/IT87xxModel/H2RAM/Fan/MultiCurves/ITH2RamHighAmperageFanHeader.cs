/*
 * Reads and writes the PWM-to-voltage control state of a high-amperage fan header through the
 * IT8791E H2RAM shared-memory window. The constructor accepts only an IT8791E reporting version
 * 0.3, then builds the ten table offsets and caches the SMBus slave address and device index.
 * Read, the two register methods and the SMBus lookup all run the same session. It waits on the
 * named mutex if one is set, enables and mounts shared memory, and accesses EC-space bytes. A
 * finally block then unmounts, disables and releases. The flag byte at offset 35 carries the
 * channel in bits 0-2 and the enable bit in bit 3.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

using System.Diagnostics.Eventing.Reader;
using System.Threading;

using static Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.ITH2RamSmartFanMultiCurveV0004;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    public class ITH2RamHighAmperageFanHeader : ITH2RamSmartFanMultiCurveBase
    {
        /// <summary>
        /// These are EC-space offsets, read and written with ReadByteEx/WriteByteEx only while the
        /// shared memory is mounted.
        /// </summary>
        private const Int32 EC_SPACE_OFFSET_FLAG = 35;

        private const Int32 EC_SPACE_OFFSET_SMBUS_SLAVE_ADDRESS = 24;

        private const Int32 EC_SPACE_OFFSET_SMBUS_DEVICE_INDEX = 25;

        private const Int32 EC_SPACE_OFFSET_PWM_TO_VOLTAGE_SETTING_CONTROL_TABLE_BASE = 38;

        //0~9
        List<Int32> m_pwm2voltageSettingControlSpaceOffsets = null;

        /// <summary>
        /// Any chip other than IT8791E returns at once, leaving base address, model and IsSupported
        /// untouched.
        /// </summary>
        public ITH2RamHighAmperageFanHeader(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
        {
            Boolean bResult = false;
            Int32 nMainVersion = 0;
            Int32 nSubVersion = 0;

            Int32 nCurrentSMBusSlaveaddress = 0;
            Int32 nCurrentSMBusVoltageControlIndex = 0;

            if (chip == ChipModels.IT8791E)
            { bResult = true; }
            else
            { bResult = false; }

            if(bResult == false)
                return;

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;
            IsSupported = false;

            SMBusSlaveaddress = -1;
            SMBusVoltageControlIndex = -1;

            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            // Only main version 0 with sub version 3 is accepted. Any other version returns with
            // IsSupported still false and both SMBus values at -1.
            RetrieveVersion(out nMainVersion, out nSubVersion);

            if (nMainVersion != 0)
                return;

            if (nSubVersion != 3)
                return;

            MainVersion = nMainVersion;
            SubVersion = nSubVersion;

            // IsSupported must be true before RetrieveSMBusInfo runs, because that method returns
            // -1 values at once while the flag is false.
            IsSupported = (true);

            InitSymbolSpaceOffsets();

            RetrieveSMBusInfo(out nCurrentSMBusSlaveaddress, out nCurrentSMBusVoltageControlIndex);

            SMBusSlaveaddress = nCurrentSMBusSlaveaddress;
            SMBusVoltageControlIndex = nCurrentSMBusVoltageControlIndex;
        }

        /// <summary>
        /// 获取SMBus Slaveaddress
        /// </summary>
        public Int32 SMBusSlaveaddress { get; protected set; }

        /// <summary>
        /// 获取SMBus PWM-To-Voltage Control 的指数
        /// </summary>
        public Int32 SMBusVoltageControlIndex { get; protected set; }
        /// <summary>
        /// Returns true only when ReadPwm2VoltageControlRegister reports the enable bit set with a
        /// channel above 0; a failed read also gives false.
        /// </summary>
        public Boolean IsEnable()
        {
            bool bResult = false;
            Int32 nChannel = 0;

            if (IsSupported == false)
                return bResult;
            ReadPwm2VoltageControlRegister(out nChannel, out bResult);
            return bResult;
        }

        /// <summary>
        /// 读取Pwm 2 Voltage Control Register
        /// </summary>
        public Boolean ReadPwm2VoltageControlRegister(out Int32 pCurrentChannelSelection, out Boolean pbEnableFanPwm2VoltageControl)
        {
            bool bResult = false;
            bool bMounted = false; //防止作用域问题，导致实际的INMemory还在Mount状态
            bool bShareMemoryActive = false;
            bool bMutexCcalled = false;

            Boolean bEnableFanPwm2VoltageControl = false;

            Mutex m = null;
            Boolean hasHandle = false;

            pCurrentChannelSelection = 0;
            pbEnableFanPwm2VoltageControl = false;

            if (IsSupported == false)
                return bResult;

            try
            {
                // initiallyOwned is false, so the negated test is always true and every call
                // blocks on WaitOne until no other holder of the same named mutex has it. A null
                // or empty name skips locking entirely.
                if ((String.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)
                 || (String.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName) == false))
                {
                    m = new Mutex(bMutexCcalled, H2RAMBaseAddressSet.MutexName, out hasHandle);
                    if (!(bMutexCcalled && hasHandle))
                    {
                        m.WaitOne();
                    }
                }

                // Early returns here still pass through finally, so the shared memory is disabled
                // and the mutex released even when enabling or mounting fails.
                bResult = EnableShareMemory(true, out bShareMemoryActive);
                if (bResult == false)
                    return bResult;

                bMounted = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bMounted == false)
                    return false;

                bResult = RetrieveStatus(out pCurrentChannelSelection, out bEnableFanPwm2VoltageControl);

                // A set enable bit with channel 0 is reported as disabled, while
                // pCurrentChannelSelection still returns the raw channel.
                if ((bEnableFanPwm2VoltageControl == true) && (pCurrentChannelSelection > 0))
                    pbEnableFanPwm2VoltageControl = true;
                else
                    pbEnableFanPwm2VoltageControl = false;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                //确保有被Mount，就要Unmount
                if (bMounted == true)
                    UnmountShareMemory();

                // Disabling runs even after a failed enable, so each session ends with the window
                // switched off.
                EnableShareMemory(false);

                if (m != null)
                {
                    m.ReleaseMutex();   //释放
                    m.Close();
                    m = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// 写入Pwm 2 Voltage Control Register
        /// </summary>
        public Boolean WritePwm2VoltageControlRegister(Int32 newChannelSelection, Boolean bEnableFanPwm2VoltageControl)
        {
            bool bResult = false;
            bool bMounted = false; //防止作用域问题，导致实际的INMemory还在Mount状态
            bool bShareMemoryActive = false;

            Int32 channelSelection = 0;
            Boolean enableFanPwm2VoltageControl = false;

            bool bMutexCcalled = false;
            Mutex m = null;
            Boolean hasHandle = false;

            if (IsSupported == false)
                return bResult;

            // An invalid channel returns false before the mutex or shared memory is touched.
            if (CheckCorrectChannelValue(newChannelSelection) == false)
                return bResult;

            try
            {
                if ((String.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)
                 || (String.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName) == false))
                {
                    m = new Mutex(bMutexCcalled, H2RAMBaseAddressSet.MutexName, out hasHandle);
                    if (!(bMutexCcalled && hasHandle))
                    {
                        m.WaitOne();
                    }
                }

                bResult = EnableShareMemory(true, out bShareMemoryActive);
                if (bResult == false)
                    return bResult;

                bMounted = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bMounted == false)
                    return false;

                RetrieveStatus(out channelSelection, out enableFanPwm2VoltageControl);

                // When the stored channel and enable bit already match the request, nothing is
                // written and the call reports success.
                if ((channelSelection == newChannelSelection) && (enableFanPwm2VoltageControl == bEnableFanPwm2VoltageControl))
                {
                    bResult = true;
                    return bResult;
                }

                // For example, channel 2 with enable true writes 0x0A to offset 35, replacing the
                // whole byte.
                bResult = UpdateStatus(newChannelSelection, bEnableFanPwm2VoltageControl);
                if (bResult == false)
                    return bResult;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                //确保有被Mount，就要Unmount
                if (bMounted == true)
                    UnmountShareMemory();

                EnableShareMemory(false);

                if (m != null)
                {
                    m.ReleaseMutex();   //释放
                    m.Close();
                    m = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 读取当前的PWM-To-Voltage Control的Settings
        /// </summary>
        public Boolean Read(ref List<Int32> pCurrentPwm2VoltageSettings)
        {
            bool bResult = false;
            bool bMounted = false; //防止作用域问题，导致实际的INMemory还在Mount状态
            bool bShareMemoryActive = false;

            bool bMutexCcalled = false;
            Mutex m = null;
            Boolean hasHandle = false;

            if (IsSupported == false)
                return bResult;

            try
            {
                if ((String.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)
                 || (String.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName) == false))
                {
                    m = new Mutex(bMutexCcalled, H2RAMBaseAddressSet.MutexName, out hasHandle);
                    if (!(bMutexCcalled && hasHandle))
                    {
                        m.WaitOne();
                    }
                }

                bResult = EnableShareMemory(true, out bShareMemoryActive);
                if (bResult == false)
                    return bResult;

                bMounted = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE); //公用部分
                if (bMounted == false)
                    return false;

                // Read returns true once mounting succeeds, even when a null list leaves nothing
                // to fill.
                RetrievePwm2VoltageSettingControlTable(ref pCurrentPwm2VoltageSettings);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                //确保有被Mount，就要Unmount
                if (bMounted == true)
                    UnmountShareMemory();

                EnableShareMemory(false);

                if (m != null)
                {
                    m.ReleaseMutex();   //释放
                    m.Close();
                    m = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 限制
        /// </summary>
        public Boolean Write(List<Int32> newPwm2VoltageSettings)
        {
            bool bResult = false;

            return bResult;
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        private void InitSymbolSpaceOffsets()
        {
            Int32 nAddressOffset = 0;

            // The list is created on first use and cleared on later calls, so calling this again
            // rebuilds exactly ten entries instead of appending.
            if (m_pwm2voltageSettingControlSpaceOffsets == null)
                m_pwm2voltageSettingControlSpaceOffsets = new List<Int32>();

            if (m_pwm2voltageSettingControlSpaceOffsets.Count > 0)
                m_pwm2voltageSettingControlSpaceOffsets.Clear();

            for (int nIndex = 0; nIndex < 10; nIndex++)
            {
                nAddressOffset = (EC_SPACE_OFFSET_PWM_TO_VOLTAGE_SETTING_CONTROL_TABLE_BASE + nIndex);
                //Offset 38~47 的10个变量，分别代表了0~9的PWM-To-Voltage Control Table
                m_pwm2voltageSettingControlSpaceOffsets.Add(nAddressOffset);
            }
        }

        /// <summary>
        /// 验证是否是合法的索引值
        /// </summary>
        public bool CheckCorrectChannelValue(Int32 targetChannelValue)
        {
            Boolean bResult = false;
            // Valid channel values are 0, 1, 2 and 4; 3, negatives and anything above 4 are
            // rejected.
            if (((targetChannelValue >= 0) && (targetChannelValue <= 2)) || (targetChannelValue == 4))
                bResult = true;
            else
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// 设置
        /// </summary>
        private bool UpdateStatus(int newChannelSelection, Boolean newbEnableFanPwm2VoltageControl)
        {
            bool bResult;

            Int32 nSpaceOffsetAddress = 0;

            Byte bRegValue = 0;

            // Only the low 3 bits of the channel are kept, so channel 4 stays 0b100. The enable
            // flag then sets bit 3, and bits 4-7 are always written as 0.
            bRegValue = Convert.ToByte(newChannelSelection & 0x07);

            if (newbEnableFanPwm2VoltageControl == true)
            {
                bRegValue |= 0x08;
            }

            nSpaceOffsetAddress = EC_SPACE_OFFSET_FLAG;

            bResult = WriteByteEx(nSpaceOffsetAddress, bRegValue);

            return bResult;
        }

        /// <summary>
        /// 获取
        /// </summary>
        bool RetrieveStatus(out Int32 pCurrentChannelSelection, out Boolean pbEnableFanPwm2VoltageControl)
        {
            bool bReadOK;

            Int32 nSpaceOffsetAddress = 0;

            Byte bCurrentRegValue = 0;

            pCurrentChannelSelection = 0;
            pbEnableFanPwm2VoltageControl = false;

            nSpaceOffsetAddress = EC_SPACE_OFFSET_FLAG;

            bCurrentRegValue = ReadByteEx(nSpaceOffsetAddress, out bReadOK);

            // A zero byte returns early with channel 0 and enable false, the same values the
            // masking below would produce.
            if (bCurrentRegValue == 0)
                return true;

            pCurrentChannelSelection = bCurrentRegValue & 0x07;
            pbEnableFanPwm2VoltageControl = ((bCurrentRegValue & 0x08) == 0x08);

            return true;
        }

        /// <summary>
        /// 获取
        /// </summary>
        void RetrievePwm2VoltageSettingControlTable(ref List<Int32> pCurrentPwm2VoltageSettings)
        {
            Int32 nSpaceOffsetAddress = 0;

            Byte bCurrentRegValue = 0;
            Boolean bIsReadByteOK = false;

            if (pCurrentPwm2VoltageSettings == null)
                return;

            if (pCurrentPwm2VoltageSettings.Count > 0)
                pCurrentPwm2VoltageSettings.Clear();

            if (m_pwm2voltageSettingControlSpaceOffsets == null) //尚未初始化
                return;
            if (m_pwm2voltageSettingControlSpaceOffsets.Count == 0) //尚未初始化
                return;

            // Each offset yields one byte widened to Int32, so a filled list has ten entries in
            // table order 0-9, each in 0-255.
            for (Int32 nIndex = 0; nIndex < m_pwm2voltageSettingControlSpaceOffsets.Count; nIndex++)
            {
                nSpaceOffsetAddress = m_pwm2voltageSettingControlSpaceOffsets[nIndex];

                bCurrentRegValue = ReadByteEx(nSpaceOffsetAddress, out bIsReadByteOK);
                pCurrentPwm2VoltageSettings.Add(Convert.ToInt32(bCurrentRegValue));
            }
        }

        /// <summary>
        /// 获取SMBus相关信息
        /// </summary>
        Boolean RetrieveSMBusInfo(out Int32 pCurrentSMBusSlaveaddress, out Int32 pCurrentSMBusVoltageControlIndex)
        {
            // Runs the same locked, mounted session as the public methods and is called once by
            // the constructor. On an early failure, both outputs stay -1.
            bool bResult = false;
            bool bMounted = false; //防止作用域问题，导致实际的INMemory还在Mount状态
            bool bShareMemoryActive = false;

            bool bMutexCcalled = false;
            Mutex m = null;
            Boolean hasHandle = false;

            pCurrentSMBusSlaveaddress = -1;
            pCurrentSMBusVoltageControlIndex = -1;

            if (IsSupported == false)
                return bResult;

            try
            {
                if ((String.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)
                 || (String.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName) == false))
                {
                    m = new Mutex(bMutexCcalled, H2RAMBaseAddressSet.MutexName, out hasHandle);
                    if (!(bMutexCcalled && hasHandle))
                    {
                        m.WaitOne();
                    }
                }

                bResult = EnableShareMemory(true, out bShareMemoryActive);
                if (bResult == false)
                    return bResult;

                bMounted = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE); //公用部分
                if (bMounted == false)
                    return false;

                bResult = RetrieveSMBusInfoInner(out pCurrentSMBusSlaveaddress, out pCurrentSMBusVoltageControlIndex);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                //确保有被Mount，就要Unmount
                if (bMounted == true)
                    UnmountShareMemory();

                EnableShareMemory(false);

                if (m != null)
                {
                    m.ReleaseMutex();   //释放
                    m.Close();
                    m = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 获取SMBus相关信息
        /// </summary>
        bool RetrieveSMBusInfoInner(out Int32 pCurrentSMBusSlaveaddress, out Int32 pCurrentSMBusVoltageControlIndex)
        {
            Int32 nSpaceOffsetAddress = 0;

            Byte bCurrentRegValue = 0;
            Boolean bIsReadOK = false;

            pCurrentSMBusSlaveaddress = -1;
            pCurrentSMBusVoltageControlIndex = -1;

            // addr=0x18
            nSpaceOffsetAddress = EC_SPACE_OFFSET_SMBUS_SLAVE_ADDRESS;
            bCurrentRegValue = ReadByteEx(nSpaceOffsetAddress, out bIsReadOK);
            // The raw byte is stored as read, with no shift or range check applied to the slave
            // address.
            pCurrentSMBusSlaveaddress = Convert.ToInt32(bCurrentRegValue);

            nSpaceOffsetAddress = EC_SPACE_OFFSET_SMBUS_DEVICE_INDEX;
            bCurrentRegValue = ReadByteEx(nSpaceOffsetAddress, out bIsReadOK);
            pCurrentSMBusVoltageControlIndex = Convert.ToInt32(bCurrentRegValue);

            return true;
        }
    }
}
