/*
 * Reads and writes the motherboard voltage settings exposed by the easy-voltage COM wrapper,
 * identifying each device by its application ID. The constructor records the chipset series, which
 * later decides which devices may be written. GetData builds the tuning entries in three passes:
 * it collects the supported IDs, marks VCore or Dynamic VCore read-only according to
 * VCoreDVIDMode, then links each DRAM voltage to its termination entry. SetData maps the caller's
 * entries back onto the wrapper's device indexes, applies the chipset rules, and writes them all
 * in one call.
 */
using System;

using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;

using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;


namespace Norrano.VeldeNo.Overclock
{
    [Serializable]
    internal class VoltageControl : EasyVoltageBase, IVoltageControl
    {
        #region private const fields
        /// <summary>
        /// Application IDs as each device's attribute reports them. The retrieve methods switch on
        /// them, and the write path uses them to match saved entries to devices.
        /// </summary>
        private const byte APPID_CPU_VCORE = 0x05;
        private const byte APPID_DYNAMIC_VCORE = 0x06;
        private const byte APPID_CPU_VTT = 0x07;
        private const byte APPID_CPU_PLL = 0x08;
        private const byte APPID_SYSTEM_AGENT = 0x09;
        private const byte APPID_GFX_CORE = 0x0A;
        private const byte APPID_GFX_DVID = 0x0B;
        private const byte APPID_PCH_CORE = 0x0C;
        private const byte APPID_PCH_15V = 0x0D;
        private const byte APPID_DATA_TX_REF_AB = 0x0E;
        private const byte APPID_DRAM_VOLTAGE_AB = 0x0F;
        private const byte APPID_DRAM_TERM_AB = 0x10;
        private const byte APPID_DATA_REF_AB = 0x11;
        private const byte APPID_ADDR_REF_AB = 0x12;
        private const byte APPID_DATA_TX_REF_CD = 0x13;
        private const byte APPID_DRAM_VOLTAGE_CD = 0x14;
        private const byte APPID_DRAM_TERM_CD = 0x15;
        private const byte APPID_DATA_REF_CD = 0x16;
        private const byte APPID_ADDR_REF_CD = 0x17;
        private const byte APPID_DDRVPP_VOLTAGE_AB = 0x18;
        private const byte APPID_DDRVPP_VOLTAGE_CD = 0x19;
        private const byte APPID_DATA_TX_REF_AB_SBE = 0x53;
        private const byte APPID_DRAM_VOLTAGE_AB_SBE = 0x54;
        private const byte APPID_DRAM_TERM_AB_SBE = 0x55;
        private const byte APPID_DATA_REF_AB_SBE = 0x56;
        private const byte APPID_ADDR_REF_AB_SBE = 0x57;
        private const byte APPID_DATA_TX_REF_CD_SBE = 0x58;
        private const byte APPID_DRAM_VOLTAGE_CD_SBE = 0x59;
        private const byte APPID_DRAM_TERM_CD_SBE = 0x5A;
        private const byte APPID_DATA_REF_CD_SBE = 0x5B;
        private const byte APPID_ADDR_REF_CD_SBE = 0x5C;
        private const byte APPID_VCCIN = 0x5D;

        private const byte APPID_CPU_VCCIO = 0x62;      // [SKL New Spec].
        private const byte APPID_CPU_VL1 = 0x65;        // [SKL New Spec].
        private const byte APPID_CPU_VL2 = 0x66;        // [SKL New Spec].
        private const byte APPID_CPU_VL3 = 0x67;        // [SKL New Spec].
        private const byte APPID_CPU_VL4 = 0x68;        // [SKL New Spec].
        private const byte APPID_CPU_VL5 = 0x69;        // [SKL New Spec].
        private const byte APPID_CPU_VL6 = 0x6A;        // [SKL New Spec].

        private const byte APPID_VCCVTT = 0x6D;         // [SKL New Spec].
        private const byte APPID_VCCDMI_PEG = 0x6E;     // [SKL New Spec].

        /// <summary>
        /// The USB audio IDs are listed here so the motherboard retrieve can drop them explicitly;
        /// they are the IDs USBVoltageControl keeps.
        /// </summary>
        private const byte APPID_USB_DAC = 0x70;
        private const byte APPID_GAMING_HEADSET1 = 0x71;
        private const byte APPID_GAMING_HEADSET2 = 0x72;

        private const byte APPID_VCC_SUBSTAINED = 0x73;     // [SKL New Spec].
        private const byte APPID_VCC_PLL = 0x74;            // [SKL New Spec].
        private const byte APPID_VCC_PLL_OC = 0x75;         // [SKL New Spec].
        #endregion

        #region ctor
        public VoltageControl()
        {
            try
            {
                // Starts in mode 2, which SetupEditable4VoltageData treats like any value other
                // than 1: VCore stays editable and Dynamic VCore is locked.
                VCoreDVIDMode = 2;
                SeriesChipset = SeriesChipsets.Unknow;

                SeriesChipsets oSeriesChipsets = SeriesChipsets.Unknow;
                // If the lookup leaves the value untouched, the chipset stays Unknow, which
                // matches none of the chipset rules in UpdateSettingData.
                Motherboard.GetSeriesChipsets(ref oSeriesChipsets);

                SeriesChipset = oSeriesChipsets;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region IVoltageControl 成員
        /*
            Summary:
                Determines whether the IVoltageControl support the specified object.
            return:
                true:  the specified object support
                false: the specified object does not support
        */
        public bool IsSupport()
        {
            bool bSupport = false;

            try
            {
                // The wrapper is created lazily here, and GetData and SetData call IsSupport
                // first, so the first call also prepares the wrapper for them. A failure to create
                // or query the wrapper yields false rather than an exception.
                if (m_easyVoltageMgr == null)
                {
                    m_easyVoltageMgr = new EasyVoltageComWrapper();
                }

                bSupport = m_easyVoltageMgr.Supported;
            }
            catch
            {
                bSupport = false;
            }

            return bSupport;
        }

        public void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Unlike USBVoltageControl, an unsupported wrapper or a null list makes this return
            // quietly instead of throwing. Once past those checks, the caller's list is emptied
            // before it is filled, so earlier entries never survive.
            if (this.IsSupport() == false)
            {
                return;
            }

            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                // The order matters: the editable and relative passes only adjust entries the
                // first pass has added. Run earlier, they would find an empty list and do nothing.
                RetrieveVoltageData(ref pTunningConfigDatas);
                SetupEditable4VoltageData(this.SeriesChipset, ref pTunningConfigDatas);
                SetupRelative4VoltageData(this.SeriesChipset, ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        /*
            Summary:
                Update EasyVoltage device attribute into the smi file (EasyTable.smi).
                所有的 tool 讀到和寫入 smi 值.
        */
        public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // An unsupported wrapper makes this a silent no-op; otherwise the caller's entries go
            // through the override below.
            if (this.IsSupport() == false)
            {
                return;
            }

            try
            {
                UpdateSettingData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region others property
        /// <summary>
        /// Chipset series read once in the constructor. It is handed to the setup passes and
        /// checked in UpdateSettingData for the GFX skip and the VCCIN floor.
        /// </summary>
        protected SeriesChipsets SeriesChipset
        {
            get;
            set;
        }

        /// <summary>
        /// Only the comparison with 1 matters: 1 locks VCore, and any other value locks Dynamic
        /// VCore.
        /// </summary>
        protected int VCoreDVIDMode
        {
            get;
            set;
        }
        #endregion

        #region other method
        /// <summary>
        /// Walks the wrapper's devices in their own order, because a device's position in that list
        /// becomes DeviceIndex in the write. A device is written only if a saved entry with the
        /// same application ID exists and is editable; devices without one are left out of the
        /// write. Example: the wrapper lists VCore at 0 and VCCIN at 3, and an editable saved VCCIN
        /// entry produces one value with DeviceIndex 3.
        /// </summary>
        protected override void UpdateSettingData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (m_easyVoltageMgr == null)
            {
                return;
            }

            List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions = new List<EasyVoltageDeviceDescription>();
            List<EasyCurrentValue> pEasyCurrentValues = new List<EasyCurrentValue>();
            // iSameIndex holds each device's match in the caller's list. The bypass flag lasts for
            // the whole walk, not just one device.
            int iSameIndex = 0;
            bool bByPassState = false;

            try
            {
                m_easyVoltageMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);

                for (int iIndex = 0; iIndex < pEasyVoltageDeviceDescriptions.Count; iIndex++)
                {
                    EasyVoltageDeviceDescription oTmpDeviceDescription = pEasyVoltageDeviceDescriptions[iIndex];
                    if (oTmpDeviceDescription != null)
                    {
                        // ---
                        var oTmpAppID = oTmpDeviceDescription.Attribute.ApplicationId;

                        // ---
                        if (oTmpAppID == APPID_CPU_VCORE && oTmpDeviceDescription.Attribute.bByPassState == false)
                        {
                            // Once a VCore device with bByPassState false has been seen, every
                            // later Dynamic VCore device is skipped.
                            bByPassState = true;
                        }

                        // The flag is only set inside this loop, so a Dynamic VCore listed before
                        // VCore in the wrapper's list is still written.
                        if (oTmpAppID == APPID_DYNAMIC_VCORE && bByPassState == true)
                        {
                            continue;
                        }

                        // ---
                        if (((this.SeriesChipset == SeriesChipsets.GeminiLakePCH) ||
                             (this.SeriesChipset == SeriesChipsets.GeminiLakePCH_C) ||
                             (this.SeriesChipset == SeriesChipsets.GeminiLakePCH_AV) ||
                             (this.SeriesChipset == SeriesChipsets.MannerValley_3A)) &&
                            (oTmpAppID == APPID_GFX_CORE || oTmpAppID == APPID_GFX_DVID))
                        {
                            // On GeminiLakePCH, GeminiLakePCH_C, GeminiLakePCH_AV and
                            // MannerValley_3A, GFX Core and GFX DVID devices are never written,
                            // whatever the caller sends.
                            continue;
                        }

                        //---
                        iSameIndex = VeldeNo.Common.FindData.IndexOf(oTmpAppID, ref pSaveTunningConfigDatas);
                        // A result of -1 means no saved entry carries this application ID. The ID
                        // is checked again on the found entry before it is used.
                        if (iSameIndex != -1)
                        {
                            SaveTunningConfigData pTmpSaveTunningConfigData = pSaveTunningConfigDatas[iSameIndex];

                            //---
                            if (pTmpSaveTunningConfigData != null && pTmpSaveTunningConfigData.ApplicationId == oTmpAppID && pTmpSaveTunningConfigData.IsEditable)
                            {
                                // The saved value is taken as is, except for the VCCIN floor
                                // applied next.
                                var objTmpEasyCurrentValue = new EasyCurrentValue();

                                // This is the loop position in the wrapper's list, not the index
                                // in the caller's list.
                                objTmpEasyCurrentValue.DeviceIndex = (ulong)iIndex;
                                objTmpEasyCurrentValue.CurrentValue = pTmpSaveTunningConfigData.CurrentValue;

                                // VCCIN 如果 <= 預設值 + Offset 時, 寫回去時, 修改為預設值 + Offset
                                if (pEasyVoltageDeviceDescriptions[iIndex].Attribute.ApplicationId == APPID_VCCIN &&
                                    this.SeriesChipset == SeriesChipsets.Intel_X299Series)
                                {
                                    // On X299, VCCIN has a floor of the device default plus 1000.
                                    // With a default of 120000 the floor is 121000, so a saved
                                    // 120500 or 121000 is written as 121000, while 121500 goes
                                    // through unchanged.
                                    ulong Offset = 1000;
                                    ulong ulMinimumValue = oTmpDeviceDescription.DefaultValue + Offset;
                                    if (pTmpSaveTunningConfigData.CurrentValue <= ulMinimumValue)
                                    {
                                        objTmpEasyCurrentValue.CurrentValue = ulMinimumValue;
                                    }
                                }

                                // ---
                                pEasyCurrentValues.Add(objTmpEasyCurrentValue);
                            }
                        }
                    }
                }

                // With nothing to write, the wrapper's SetCurrentValue is not called at all.
                if (pEasyCurrentValues.Count == 0)
                {
                    return;
                }

                m_easyVoltageMgr.SetCurrentValue(pEasyCurrentValues);
            }
            catch
            {
                throw;
            }
        }

        // 記憶體設定上限, 大於1.6V 自動調回 1.6V 限制
        private void AdjustMemoryVoltageTo16V(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Creates the wrapper on demand like IsSupport, but outside any try, so a failing
            // creation throws here. The list counts as memory data only when its first entry is
            // typed OC_Memory; the types of later entries are not checked.
            if (m_easyVoltageMgr == null)
            {
                m_easyVoltageMgr = new EasyVoltageComWrapper();
            }

            if (m_easyVoltageMgr.Supported == false)
            {
                return;
            }

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.OC_Memory)
            {
                return;
            }

            foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
            {
                // Only the first DRAM Voltage AB entry is looked at, and the CD channel is not
                // capped. Example: 165000 is changed in place on that entry to 160000, 158000 is
                // left alone, and either way the loop stops.
                if (data.ApplicationId == APPID_DRAM_VOLTAGE_AB)
                {
                    if (data.CurrentValue <= 160000)
                    {
                        break;
                    }

                    // ---
                    data.CurrentValue = 160000;
                    break;
                }
            }
        }
        #endregion

        #region private method
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // The list is emptied before it is filled, so calling this again replaces the entries
            // instead of appending a second copy.
            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions = new List<EasyVoltageDeviceDescription>();
                m_easyVoltageMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);

                foreach (EasyVoltageDeviceDescription voltage in pEasyVoltageDeviceDescriptions)
                {
                    EasyVoltageDeviceDescription oTmpVoltageDesc = voltage;
                    var objTmpTunningConfigData = new TuningConfigData();

                    // Listed motherboard IDs are filled from the device description and added in
                    // the wrapper's order. The VL1 to VL6 and USB IDs are named only to be
                    // dropped, and any ID not listed at all is dropped the same way.
                    switch (voltage.Attribute.ApplicationId)
                    {
                        case APPID_CPU_VCORE:
                        case APPID_DYNAMIC_VCORE:
                        case APPID_CPU_VTT:
                        case APPID_CPU_PLL:
                        case APPID_SYSTEM_AGENT:
                        case APPID_GFX_CORE:
                        case APPID_GFX_DVID:
                        case APPID_PCH_CORE:
                        case APPID_PCH_15V:
                        case APPID_DATA_TX_REF_AB:
                        case APPID_DRAM_VOLTAGE_AB:
                        case APPID_DRAM_TERM_AB:
                        case APPID_DATA_REF_AB:
                        case APPID_ADDR_REF_AB:
                        case APPID_DATA_TX_REF_CD:
                        case APPID_DRAM_VOLTAGE_CD:
                        case APPID_DRAM_TERM_CD:
                        case APPID_DATA_REF_CD:
                        case APPID_ADDR_REF_CD:
                        case APPID_DDRVPP_VOLTAGE_AB:
                        case APPID_DDRVPP_VOLTAGE_CD:
                        case APPID_DATA_TX_REF_AB_SBE:
                        case APPID_DRAM_VOLTAGE_AB_SBE:
                        case APPID_DRAM_TERM_AB_SBE:
                        case APPID_DATA_REF_AB_SBE:
                        case APPID_ADDR_REF_AB_SBE:
                        case APPID_DATA_TX_REF_CD_SBE:
                        case APPID_DRAM_VOLTAGE_CD_SBE:
                        case APPID_DRAM_TERM_CD_SBE:
                        case APPID_DATA_REF_CD_SBE:
                        case APPID_ADDR_REF_CD_SBE:
                        case APPID_VCCIN:
                        case APPID_CPU_VCCIO:
                        case APPID_VCCVTT:
                        case APPID_VCCDMI_PEG:
                        case APPID_VCC_SUBSTAINED:
                        case APPID_VCC_PLL:
                        case APPID_VCC_PLL_OC:

                            RetrieveConfiguration(ref oTmpVoltageDesc, ref objTmpTunningConfigData);
                            pTunningConfigDatas.Add(objTmpTunningConfigData);
                            break;

                        case APPID_CPU_VL1:
                        case APPID_CPU_VL2:
                        case APPID_CPU_VL3:
                        case APPID_CPU_VL4:
                        case APPID_CPU_VL5:
                        case APPID_CPU_VL6:
                        case APPID_USB_DAC:
                        case APPID_GAMING_HEADSET1:
                        case APPID_GAMING_HEADSET2:
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The inverse of RetrieveVoltageData: every motherboard ID, including VL1 to VL6, is
        /// dropped and only the three USB IDs are kept. Unlike USBVoltageControl, it clears the
        /// list first and leaves the entry type as RetrieveConfiguration set it.
        /// </summary>
        private void RetrieveUSBVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions = new List<EasyVoltageDeviceDescription>();
                m_easyVoltageMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);

                foreach (EasyVoltageDeviceDescription voltage in pEasyVoltageDeviceDescriptions)
                {
                    EasyVoltageDeviceDescription oTmpVoltageDesc = voltage;
                    var objTmpTunningConfigData = new TuningConfigData();

                    switch (voltage.Attribute.ApplicationId)
                    {
                        case APPID_CPU_VCORE:
                        case APPID_DYNAMIC_VCORE:
                        case APPID_CPU_VTT:
                        case APPID_CPU_PLL:
                        case APPID_SYSTEM_AGENT:
                        case APPID_GFX_CORE:
                        case APPID_GFX_DVID:
                        case APPID_PCH_CORE:
                        case APPID_PCH_15V:
                        case APPID_DATA_TX_REF_AB:
                        case APPID_DRAM_VOLTAGE_AB:
                        case APPID_DRAM_TERM_AB:
                        case APPID_DATA_REF_AB:
                        case APPID_ADDR_REF_AB:
                        case APPID_DATA_TX_REF_CD:
                        case APPID_DRAM_VOLTAGE_CD:
                        case APPID_DRAM_TERM_CD:
                        case APPID_DATA_REF_CD:
                        case APPID_ADDR_REF_CD:
                        case APPID_DDRVPP_VOLTAGE_AB:
                        case APPID_DDRVPP_VOLTAGE_CD:
                        case APPID_DATA_TX_REF_AB_SBE:
                        case APPID_DRAM_VOLTAGE_AB_SBE:
                        case APPID_DRAM_TERM_AB_SBE:
                        case APPID_DATA_REF_AB_SBE:
                        case APPID_ADDR_REF_AB_SBE:
                        case APPID_DATA_TX_REF_CD_SBE:
                        case APPID_DRAM_VOLTAGE_CD_SBE:
                        case APPID_DRAM_TERM_CD_SBE:
                        case APPID_DATA_REF_CD_SBE:
                        case APPID_ADDR_REF_CD_SBE:
                        case APPID_VCCIN:
                        case APPID_CPU_VCCIO:
                        case APPID_CPU_VL1:

                        case APPID_CPU_VL2:
                        case APPID_CPU_VL3:
                        case APPID_CPU_VL4:
                        case APPID_CPU_VL5:
                        case APPID_CPU_VL6:
                        case APPID_VCCVTT:
                        case APPID_VCCDMI_PEG:
                        case APPID_VCC_SUBSTAINED:
                        case APPID_VCC_PLL:
                        case APPID_VCC_PLL_OC:
                            break;

                        case APPID_USB_DAC:
                        case APPID_GAMING_HEADSET1:
                        case APPID_GAMING_HEADSET2:
                            RetrieveConfiguration(ref oTmpVoltageDesc, ref objTmpTunningConfigData);
                            pTunningConfigDatas.Add(objTmpTunningConfigData);
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only ever sets IsEditable to false, so every other entry keeps the value
        /// RetrieveConfiguration gave it. Example: in mode 1, VCore is locked and Dynamic VCore is
        /// untouched; in mode 2, the reverse.
        /// </summary>
        private void SetupEditable4VoltageData(SeriesChipsets seriesChipset, ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count == 0)
            {
                return;
            }

            // 主要判斷是否為 CFO
            foreach (TuningConfigData tmpTunningConfigData in pTunningConfigDatas)
            {
                switch (tmpTunningConfigData.ApplicationId)
                {
                    case APPID_CPU_VCORE:
                        if (VCoreDVIDMode == 1)
                        {
                            // CFO 模式下 VCore 不可調整。
                            tmpTunningConfigData.IsEditable = false;
                        }
                        break;
                    case APPID_DYNAMIC_VCORE:
                        if (VCoreDVIDMode != 1)
                        {
                            // DVID 模式下 Dynamic VCore 不可調整。
                            tmpTunningConfigData.IsEditable = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Links each DRAM voltage entry to its termination entry by storing the termination's
        /// application ID in ApplicationId4Relative, once for the AB pair and once for CD. A pair
        /// is linked only if both IDs are present; a missing side leaves the voltage entry
        /// untouched. Example: with DRAM Voltage AB and DRAM Term AB both present, the voltage
        /// entry's ApplicationId4Relative becomes 0x10.
        /// </summary>
        private void SetupRelative4VoltageData(SeriesChipsets seriesChipset, ref List<TuningConfigData> pTunningConfigDatas)
        {
            int iFromIndex = 0;
            int iToIndex = 0;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count == 0)
            {
                return;
            }

            // DRAM_VOLTAGE_AB
            iFromIndex = VeldeNo.Common.FindData.IndexOf(APPID_DRAM_VOLTAGE_AB, ref pTunningConfigDatas);
            if (iFromIndex != -1)
            {
                iToIndex = VeldeNo.Common.FindData.IndexOf(APPID_DRAM_TERM_AB, ref pTunningConfigDatas);
                if (iToIndex != -1)
                {
                    TuningConfigData fromData = pTunningConfigDatas[iFromIndex];
                    TuningConfigData toData = pTunningConfigDatas[iToIndex];
                    if (fromData != null && toData != null)
                    {
                        fromData.ApplicationId4Relative = toData.ApplicationId;
                    }
                }
            }

            // DRAM_VOLTAGE_CD
            iFromIndex = VeldeNo.Common.FindData.IndexOf(APPID_DRAM_VOLTAGE_CD, ref pTunningConfigDatas);
            if (iFromIndex != -1)
            {
                iToIndex = VeldeNo.Common.FindData.IndexOf(APPID_DRAM_TERM_CD, ref pTunningConfigDatas);
                if (iToIndex != -1)
                {
                    TuningConfigData fromData = pTunningConfigDatas[iFromIndex];
                    TuningConfigData toData = pTunningConfigDatas[iToIndex];
                    if (fromData != null && toData != null)
                    {
                        fromData.ApplicationId4Relative = toData.ApplicationId;
                    }
                }
            }
        }
        #endregion
    }
}
