/*
 * Reads and writes the board's voltage items through the GAS1 power-management calls, guarding bus
 * access with the shared SMBus mutex. Construction checks the capability mask and builds the item
 * descriptions from a placement chosen by processor vendor and code name. While holding the mutex,
 * it also decides whether DDR voltages stay editable. Read gathers configurations under the mutex
 * via ReadConfig, which calls RetrieveVoltageConfiguration and the converters per description. It
 * then adjusts read-only flags from switch modes and, when DDR editing is off, for IDs with bit
 * 0x10000 set. Writes choose the SMBus or I2C path from the bus helper's flags, waiting on the
 * mutex only for SMBus.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using Norrano.MultitaskingManagement.GlobalNamedLowLevelLocking;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.SystemInformation.Mainboard;
using Norrano.WmiAcpi.PowerManagement.Data;
using Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AM4;
using Norrano.WmiAcpi.PowerManagement.Voltage.Intel.CoffeeLake;

namespace Norrano.WmiAcpi.PowerManagement.Voltage
{
    public class VoltageRegulator : GAS1PowerManagementBase
    {
        #region Definition
        /// <summary>
        /// Shared instance, built once under syncRoot by Instance.
        /// </summary>
        private static VoltageRegulator m_instance = null;
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Name given to the first DRAM voltage entry ReadConfig keeps, which then stands for the
        /// whole DRAM group.
        /// </summary>
        private const string TXT_TITLE_DRAM_VDD = "DRAM Vdd/VddQ";
        #endregion

        #region Fields
        /// <summary>
        /// Descriptions chosen in the constructor; null if the capability check fails, and Read
        /// returns false when it is null or empty.
        /// </summary>
        private List<VoltageDeviceDescription> m_voltageConfigurations;
        #endregion

        #region Constructor
        public VoltageRegulator()
        {
            uint dwCapability = 0;
            bool bReservedFlag = false;
            string strInstanceName = string.Empty;
            uint dwHardwareID = 0;
            GAS1SMBusMutex mutexSmBusMutex = null;
            bool bNewSystemMutex;

            RetrieveInstanceName(out bReservedFlag, out strInstanceName);
            InstanceName = strInstanceName;

            RetrieveCapability(out dwCapability);
            Capability = dwCapability;

            // First support check: every bit of VAL_CAPABILITY_MASK must be set in Capability, or
            // the constructor stops before any hardware ID, description or mutex work.
            IsSupported = (Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK;
            if (!IsSupported)
            {
                return;
            }

            RetrieveHardwareID(out dwHardwareID);
            HardwareID = dwHardwareID;

            m_voltageConfigurations = new List<VoltageDeviceDescription>();
            InitVoltageDeviceDescriptions(ref m_voltageConfigurations);

            // Support is then replaced by CheckAnyVoltageTitleExist over the built descriptions,
            // so the earlier mask result no longer decides support once this line runs;
            // IsVCoreMask is read here once and later makes ReadConfig drop the VCore switch
            // entries.
            IsSupported = CheckAnyVoltageTitleExist(m_voltageConfigurations);
            IsVCoreMask = CheckVCoreMask();

            mutexSmBusMutex = GAS1SMBusMutex.Instance;
            if (mutexSmBusMutex == null)
            {
                return;
            }

            try
            {
                // The mutex is opened and waited on for up to 800 ms; IsDDRVoltEditable is
                // computed only when the wait succeeds and the mutex reports it is held, otherwise
                // it keeps the value it had before this point.
                mutexSmBusMutex.Open(out bNewSystemMutex);

                if (mutexSmBusMutex.Wait(800))
                {
                    if (mutexSmBusMutex.IsAcquired)
                    {
                        IsDDRVoltEditable = CheckDDRVoltEditable();
                    }
                }
                mutexSmBusMutex.Release();
            }
            catch (Exception ex)
            {
                //pass
            }
        }
        #endregion

        #region Properties
        public static VoltageRegulator Instance
        {
            get
            {
                // Double-Checked Locking pattern
                if (m_instance == null)
                {
                    // The outer check avoids taking the lock once the instance exists; the inner
                    // one lets a thread that waited on syncRoot reuse the instance built by the
                    // thread ahead of it instead of constructing a second one.
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new VoltageRegulator();
                        }
                    }
                }
                return m_instance;
            }
        }
        #endregion

        #region Methods
        public override bool Read(ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
        {
            bool bResult = false;
            bool bLimitToMinAndMaxVoltages = false;
            GAS1SMBusMutex mutexSmBusMutex = null;

            if (pCurrentVoltageConfigurations == null)
            {
                return bResult;
            }

            // Emptied up front so every early false return hands back an empty list.
            if (pCurrentVoltageConfigurations.Count > 0)
            {
                pCurrentVoltageConfigurations.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            if (m_voltageConfigurations == null ||
                m_voltageConfigurations.Count == 0)
            {
                return bResult;
            }

            try
            {
                // ReadConfig runs only when the mutex instance exists, reports itself held, and
                // the 800 ms wait succeeds; otherwise bResult stays false and Read returns an
                // empty list.
                mutexSmBusMutex = GAS1SMBusMutex.Instance;
                if (mutexSmBusMutex != null &&
                    mutexSmBusMutex.IsAcquired)
                {
                    if (mutexSmBusMutex.Wait(800))
                    {
                        bResult = ReadConfig(m_voltageConfigurations, ref pCurrentVoltageConfigurations);
                    }
                }
            }
            catch (Exception ex)
            {
                // pass
            }
            finally
            {
                // The finally releases whenever the mutex object exists, including when the wait
                // was not attempted or an exception was swallowed.
                if (mutexSmBusMutex != null)
                {
                    mutexSmBusMutex.Release();
                }
            }

            if (!bResult)
            {
                return bResult;
            }

            // Post-processing runs outside the mutex and only after a successful read. Switch
            // modes set read-only flags first. Then, when DDR editing is off, every ID with bit
            // 0x10000 set is forced read-only, which overrides any editable flag the previous step
            // gave those items.
            ChangeReadOnlyAttributeByRelationship(m_voltageConfigurations, ref pCurrentVoltageConfigurations, out bLimitToMinAndMaxVoltages);

            if (!IsDDRVoltEditable)
            {
                ChangeDDR5VoltageAttributetoReadOnly(ref pCurrentVoltageConfigurations);
            }

            return bResult;
        }

        /// <summary>
        /// Integer write routed by bus type: SMBus items wait indefinitely on the mutex, I2C items
        /// are written without it, and None or any other bus type returns false without writing.
        /// </summary>
        public override bool Write(uint applicationID, int newValue)
        {
            bool bResult = false;
            GAS1SMBusMutex mutexSmBusMutex = null;
            VoltageBusTypes enumLockBusTypeEx = VoltageBusTypes.None;

            if (!IsSupported)
            {
                return bResult;
            }

            try
            {
                enumLockBusTypeEx = ToLockBusType(applicationID);
                switch (enumLockBusTypeEx)
                {
                    case VoltageBusTypes.SMBus:
                        mutexSmBusMutex = GAS1SMBusMutex.Instance;

                        if (mutexSmBusMutex != null &&
                            mutexSmBusMutex.IsAcquired)
                        {
                            // Timeout.Infinite blocks until the mutex is free, unlike the 800 ms
                            // wait in Read; the write only happens when the mutex already reports
                            // itself held.
                            if (mutexSmBusMutex.Wait(Timeout.Infinite))
                            {
                                UpdateVoltage(applicationID, newValue);
                                bResult = true;
                            }
                        }
                        break;
                    case VoltageBusTypes.I2C:
                        UpdateVoltage(applicationID, newValue);
                        bResult = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            finally
            {
                // On the I2C and None paths mutexSmBusMutex stays null, so nothing is released.
                if (mutexSmBusMutex != null &&
                    mutexSmBusMutex.IsAcquired)
                {
                    mutexSmBusMutex.Release();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Text write: when SMBus is the only bus flag, UpdateItem runs under the mutex; when flags
        /// are set in any other way it runs without the mutex; a missing helper or None flags
        /// returns false.
        /// </summary>
        public override bool Write(uint applicationID, string newText)
        {
            bool bResult = false;
            GAS1SMBusMutex mutexSmBusMutex = null;
            bool bNeedToRelease = false;
            bool bValidFlags = false;

            if (!IsSupported)
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(newText) || string.IsNullOrWhiteSpace(newText))
            {
                return bResult;
            }

            try
            {
                if (CheckOnlyOneSet4SmBus(out bValidFlags))
                {
                    mutexSmBusMutex = GAS1SMBusMutex.Instance;
                    if (mutexSmBusMutex != null &&
                        mutexSmBusMutex.IsAcquired)
                    {
                        // Set before waiting, so the finally still releases a mutex that reports
                        // itself held even if the wait throws or returns false.
                        bNeedToRelease = true;
                        if (mutexSmBusMutex.Wait(Timeout.Infinite))
                        {
                            UpdateItem(applicationID, newText);
                            bResult = true;
                        }
                    }
                }
                else
                {
                    // Reached for a single non-SMBus flag, for several flags, or for no usable
                    // flags; only the first two cases write.
                    if (bValidFlags)
                    {
                        UpdateItem(applicationID, newText);
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            finally
            {
                if (bNeedToRelease)
                {
                    if (mutexSmBusMutex != null &&
                        mutexSmBusMutex.IsAcquired)
                    {
                        mutexSmBusMutex.Release();
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Appends the configurations for one description to the caller's list and keeps existing
        /// entries. Non-blank UI text goes through ToVoltageConfig; blank text falls back to the
        /// first dependent item via ToVoltageConfigByDependentItems.
        /// </summary>
        protected virtual bool RetrieveVoltageConfiguration(VoltageDeviceDescription sourceVoltageDeviceDescription, ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
        {
            bool bResult = false;
            string strBufferData = null;
            int iOriginalCount = 0;
            List<VoltageConfiguration> voltageConfigurations = null;

            if (pCurrentVoltageConfigurations == null)
            {
                return bResult;
            }

            // Count is taken before anything is added; the result is true only when the list grew,
            // e.g. 3 entries before and 5 after gives true, 3 and 3 gives false.
            iOriginalCount = pCurrentVoltageConfigurations.Count;

            if (sourceVoltageDeviceDescription == null)
            {
                return bResult;
            }

            try
            {
                RetrieveUIInfoEx(sourceVoltageDeviceDescription.ApplicationID, out strBufferData);

                // The temporary list is created inside the try, so an exception from
                // RetrieveUIInfoEx leaves it null and nothing is appended.
                voltageConfigurations = new List<VoltageConfiguration>();

                if (!string.IsNullOrEmpty(strBufferData) && !string.IsNullOrWhiteSpace(strBufferData))
                {
                    ToVoltageConfig(sourceVoltageDeviceDescription, strBufferData, ref voltageConfigurations);
                }
                else
                {
                    ToVoltageConfigByDependentItems(sourceVoltageDeviceDescription, ref voltageConfigurations);
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            finally
            {
                // Entries collected before a later exception are still appended, since the
                // temporary list is copied in the finally; the return value is computed there too,
                // so the catch's false is overwritten.
                if (voltageConfigurations != null)
                {
                    foreach (VoltageConfiguration voltageConfiguration in voltageConfigurations)
                    {
                        pCurrentVoltageConfigurations.Add(voltageConfiguration);
                    }
                }

                bResult = pCurrentVoltageConfigurations.Count > iOriginalCount;
            }

            return bResult;
        }

        /// <summary>
        /// Sets IsReadOnly on each described item and its dependents from the current mode of its
        /// switch item. Returns false only for null or empty inputs, and true after the loop even
        /// if nothing changed; the out flag is always false.
        /// </summary>
        protected virtual bool ChangeReadOnlyAttributeByRelationship(List<VoltageDeviceDescription> sourceVoltageDeviceDescriptions, ref List<VoltageConfiguration> destinationVoltageConfigurations,
            out bool pbModifyVoltageConfigurationTable)
        {
            bool bResult = false;
            uint dwSwitchApplicationID = 0;
            int iSourceIndex = 0;
            int iThisIndex = 0;
            int iIndex = 0;
            VoltageOperationModes enumVoltageOperationMode = VoltageOperationModes.Unknown;

            pbModifyVoltageConfigurationTable = false; //先留著, 方便未來更動時呼叫的時候不需修改參數

            if (sourceVoltageDeviceDescriptions == null ||
                sourceVoltageDeviceDescriptions.Count == 0)
            {
                return bResult;
            }

            if (destinationVoltageConfigurations == null)
            {
                return bResult;
            }
            if (destinationVoltageConfigurations.Count == 0)
            {
                return bResult;
            }

            foreach (VoltageDeviceDescription voltageDeviceDescription in sourceVoltageDeviceDescriptions)
            {
                iSourceIndex = 0;
                enumVoltageOperationMode = VoltageOperationModes.Unknown;

                // Only descriptions with nonzero capability and a switch application ID take part.
                // The switch item must be present in the list, string-typed and non-blank, and the
                // item itself must be present too; otherwise its flags are left as read.
                if (voltageDeviceDescription.Capability != 0 &&
                    GAS1PowerConverter.GetSwitchSupportApplicationID(voltageDeviceDescription, out dwSwitchApplicationID))
                {
                    //取得vPVCCSA_Control目前數值【Auto , Static, Dynamic Offset】
                    iSourceIndex = VoltageConfigurationFinder.IndexOf(destinationVoltageConfigurations, dwSwitchApplicationID);
                    if (iSourceIndex != -1 &&
                        iSourceIndex < destinationVoltageConfigurations.Count)
                    {
                        //依照Item是否存在, 取得自己的Appplication ID
                        if (destinationVoltageConfigurations[iSourceIndex].ParameterType == VoltageParameterTypes.String)
                        {
                            if (!string.IsNullOrEmpty(destinationVoltageConfigurations[iSourceIndex].StringParameter.Current) &&
                                !string.IsNullOrWhiteSpace(destinationVoltageConfigurations[iSourceIndex].StringParameter.Current))
                            {
                                iThisIndex = VoltageConfigurationFinder.IndexOf(destinationVoltageConfigurations, voltageDeviceDescription.ApplicationID);
                                if (iThisIndex != -1 &&
                                    iThisIndex < destinationVoltageConfigurations.Count)
                                {
                                    // The switch text is mapped to a mode. Example: with the
                                    // switch reading Static, MainItem.Status true and
                                    // MainItem.ModeText Static, the item becomes editable and each
                                    // listed dependent found in the list becomes read-only.
                                    VoltageOperationModeConverter.GetOperationMode(destinationVoltageConfigurations[iSourceIndex].StringParameter.Current, out enumVoltageOperationMode);
                                    switch (enumVoltageOperationMode)
                                    {
                                        // Auto locks the item and all dependents, but only when
                                        // AutoOptionItem.Status is true and its ModeText is Auto,
                                        // ignoring case; otherwise flags are left alone.
                                        case VoltageOperationModes.Auto:
                                            if (voltageDeviceDescription.Attribute.AutoOptionItem.Status)
                                            {
                                                if (string.Compare(voltageDeviceDescription.Attribute.AutoOptionItem.ModeText, "Auto", true, CultureInfo.InvariantCulture) == 0)
                                                {
                                                    destinationVoltageConfigurations[iThisIndex].IsReadOnly = true;
                                                    foreach (VoltageDeviceDependentDescription voltageDeviceDependentDescription in voltageDeviceDescription.DependentItems)
                                                    {
                                                        iIndex = VoltageConfigurationFinder.IndexOf(destinationVoltageConfigurations, voltageDeviceDependentDescription.ApplicationID);
                                                        if (iIndex != -1 &&
                                                            iIndex < destinationVoltageConfigurations.Count)
                                                        {
                                                            destinationVoltageConfigurations[iIndex].IsReadOnly = true;
                                                        }

                                                    }
                                                }
                                            }
                                            break;
                                        case VoltageOperationModes.Static:
                                            if (voltageDeviceDescription.Attribute.MainItem.Status)
                                            {
                                                if (string.Compare(voltageDeviceDescription.Attribute.MainItem.ModeText, "Static", true, CultureInfo.InvariantCulture) == 0)
                                                {
                                                    destinationVoltageConfigurations[iThisIndex].IsReadOnly = false;
                                                    foreach (VoltageDeviceDependentDescription voltageDeviceDependentDescription in voltageDeviceDescription.DependentItems)
                                                    {
                                                        iIndex = VoltageConfigurationFinder.IndexOf(destinationVoltageConfigurations, voltageDeviceDependentDescription.ApplicationID);
                                                        if (iIndex != -1 &&
                                                            iIndex < destinationVoltageConfigurations.Count)
                                                        {
                                                            destinationVoltageConfigurations[iIndex].IsReadOnly = true;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        // Dynamic Offset locks the item unconditionally; a
                                        // dependent stays editable only when its own ModeText is
                                        // Dynamic Offset, ignoring case, and every other dependent
                                        // is locked.
                                        case VoltageOperationModes.DynamicOffset:
                                            destinationVoltageConfigurations[iThisIndex].IsReadOnly = true;
                                            foreach (VoltageDeviceDependentDescription voltageDeviceDependentDescription in voltageDeviceDescription.DependentItems)
                                            {
                                                iIndex = VoltageConfigurationFinder.IndexOf(destinationVoltageConfigurations, voltageDeviceDependentDescription.ApplicationID);
                                                if (iIndex != -1 &&
                                                    iIndex < destinationVoltageConfigurations.Count)
                                                {
                                                    // 針對一般Dynamic type 就不設為ReadOnly
                                                    if (string.Compare(voltageDeviceDependentDescription.ModeText, "Dynamic Offset", true, CultureInfo.InvariantCulture) == 0)
                                                    {
                                                        destinationVoltageConfigurations[iIndex].IsReadOnly = false;
                                                    }
                                                    else
                                                    {
                                                        destinationVoltageConfigurations[iIndex].IsReadOnly = true;
                                                    }
                                                }
                                            }
                                            break;
                                        // Unknown or other modes leave the flags untouched.
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Marks read-only every configuration whose application ID has bit 0x10000 set; e.g.
        /// 0x00010021 &amp; 0x10000 = 0x10000 locks it, while 0x00000006 gives 0 and stays as it
        /// was. An empty or null list does nothing.
        /// </summary>
        protected virtual void ChangeDDR5VoltageAttributetoReadOnly(ref List<VoltageConfiguration> destinationVoltageConfigurations)
        {
            if (destinationVoltageConfigurations == null || destinationVoltageConfigurations.Count == 0)
            {
                return;
            }
            foreach (VoltageConfiguration voltageConfiguration in destinationVoltageConfigurations)
            {
                if ((voltageConfiguration.ApplicationID & 0x10000) == 0x10000)
                {
                    voltageConfiguration.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// True for IDs 5, 6 and VAL_APPLICATION_ID_VCORE_SWITCH; when IsVCoreMask is set,
        /// ReadConfig uses it to skip switch-type entries with these IDs.
        /// </summary>
        protected bool CheckCpuVcoreApplicationID(uint targetApplicationID)
        {
            bool bResult = false;

            switch (targetApplicationID)
            {
                case 0x00000005:
                case 0x00000006:
                case VAL_APPLICATION_ID_VCORE_SWITCH:
                    bResult = true;
                    break;
                default:
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// True only for the four listed IDs; ReadConfig uses it to spot the first DRAM entry it
        /// keeps. Zero returns false before the switch.
        /// </summary>
        protected bool CheckDramVoltageApplicationID(uint targetApplicationID)
        {
            bool bResult = false;

            if (targetApplicationID == 0x00000000)
            {
                return bResult;
            }

            switch (targetApplicationID)
            {
                case 0x00010001: //VDD20
                case 0x00010011: //VPP
                case 0x00010021: //VDDQ
                case 0x00010031: //VREF_Ca
                    bResult = true;
                    break;
                default:
                    break;
            }

            return bResult;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Clears the list and dispatches on the vendor from GetProcessorManufacturerByPreparation:
        /// Intel and AMD each get their own code-name mapping, and any other vendor leaves the list
        /// empty.
        /// </summary>
        private void InitVoltageDeviceDescriptions(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            ProcessorVendors enumProcessorVendor = ProcessorVendors.GenuineIntel;
            uint dwProcessorSignature = 0;

            if (pVoltageDeviceDescriptions == null)
            {
                return;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enumProcessorVendor, out dwProcessorSignature);
            switch (enumProcessorVendor)
            {
                case ProcessorVendors.GenuineIntel:
                    InitIntelVoltageDeviceDescriptions(dwProcessorSignature, ref pVoltageDeviceDescriptions);
                    break;
                case ProcessorVendors.AuthenticAMD:
                    InitAmdVoltageDeviceDescriptions(dwProcessorSignature, ref pVoltageDeviceDescriptions);
                    break;
                case ProcessorVendors.Unknown:
                default:
                    break;
            }
        }

        /// <summary>
        /// Nine Intel code names share Z370VoltagePlacement, the one imported from the
        /// Intel.CoffeeLake namespace. SkyLake_X uses X299GVoltagePlacement. A zero signature or
        /// any other code name leaves the list empty.
        /// </summary>
        private void InitIntelVoltageDeviceDescriptions(uint processorSignature, ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            IntelCodeNames enumIntelCodeName = IntelCodeNames.Unknown;
            EasyVoltagePlacementManagementBase instanceVoltagePlacement = null;

            if (pVoltageDeviceDescriptions == null)
            {
                return;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            if (processorSignature == 0)
            {
                return;
            }

            IntelCPUParser.ToCodeName(processorSignature, out enumIntelCodeName);
            switch (enumIntelCodeName)
            {
                case IntelCodeNames.CoffeeLake_S:
                case IntelCodeNames.CoffeeLake_R:
                case IntelCodeNames.CometLake_S:
                case IntelCodeNames.RocketLake_S:
                case IntelCodeNames.Alder_Lake_S:
                case IntelCodeNames.Tiger_Lake:
                case IntelCodeNames.Tiger_Lake_H45_H35:
                case IntelCodeNames.Raptor_Lake_S:
                case IntelCodeNames.Raptor_Lake_S_Refresh:
                    instanceVoltagePlacement = new Z370VoltagePlacement();
                    break;
                case IntelCodeNames.SkyLake_X:
                    instanceVoltagePlacement = new X299GVoltagePlacement();
                    break;
                default:
                    instanceVoltagePlacement = null;
                    break;
            }

            if (instanceVoltagePlacement == null)
            {
                return;
            }

            instanceVoltagePlacement.Read(ref pVoltageDeviceDescriptions);
        }

        /// <summary>
        /// AMD code names map onto the X570, TRX40, X670 or TRX50 placement as listed; a zero
        /// signature or an unlisted code name leaves the list empty.
        /// </summary>
        private void InitAmdVoltageDeviceDescriptions(uint processorSignature, ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            AmdCodeNames enumAmdCodeName = AmdCodeNames.Unknown;
            EasyVoltagePlacementManagementBase instanceVoltagePlacement = null;

            if (pVoltageDeviceDescriptions == null)
            {
                return;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            if (processorSignature == 0)
            {
                return;
            }

            AmdCPUParser.ToCodeName(processorSignature, out enumAmdCodeName);
            switch (enumAmdCodeName)
            {
                case AmdCodeNames.Summit_Ridge:
                case AmdCodeNames.Pinnacle_Ridge:
                case AmdCodeNames.Raven_Ridge_2:
                case AmdCodeNames.Picasso_2:
                case AmdCodeNames.Matisse:
                case AmdCodeNames.Vermeer:
                case AmdCodeNames.Cezanne_2:
                case AmdCodeNames.Rembrandt:
                    instanceVoltagePlacement = new X570VoltagePlacement();
                    break;
                case AmdCodeNames.Threadripper:
                case AmdCodeNames.Threadripper_2:
                    instanceVoltagePlacement = new TRX40VoltagePlacement();
                    break;
                case AmdCodeNames.Raphael:
                case AmdCodeNames.Raphael_2:
                case AmdCodeNames.Raphael_3:
                    instanceVoltagePlacement = new X670VoltagePlacement();
                    break;
                case AmdCodeNames.Threadripper_3:
                    instanceVoltagePlacement = new TRX50VoltagePlacement();
                    break;
                default:
                    instanceVoltagePlacement = null;
                    break;
            }

            if (instanceVoltagePlacement == null)
            {
                return;
            }

            instanceVoltagePlacement.Read(ref pVoltageDeviceDescriptions);
        }

        /// <summary>
        /// Builds the ordered configuration list from the descriptions. For each description it may
        /// add a switch entry and then the voltage entries from RetrieveVoltageConfiguration. It
        /// collapses the DRAM range to its first kept entry and handles a duplicate ID 6. Returns
        /// true when at least one entry results.
        /// </summary>
        private bool ReadConfig(List<VoltageDeviceDescription> sourceDeviceDescriptions, ref List<VoltageConfiguration> pCurrentVoltageConfigurations)
        {
            bool bResult = false;
            bool bFindDram = false;
            bool bFoundVCore5 = false;
            int iConfigurationsCount = 0;
            bool bIsDramVoltageChanged = false;


            if (pCurrentVoltageConfigurations == null)
            {
                return bResult;
            }

            if (pCurrentVoltageConfigurations.Count > 0)
            {
                pCurrentVoltageConfigurations.Clear();
            }

            if (sourceDeviceDescriptions == null ||
                sourceDeviceDescriptions.Count == 0)
            {
                return bResult;
            }

            // bFoundVCore5 comes from CheckVoltageDuplicate for ID 6 and turns on the special
            // handling of that ID below.
            bFoundVCore5 = CheckVoltageDuplicate(0x00000006, sourceDeviceDescriptions);

            foreach (VoltageDeviceDescription voltageDeviceDescription in sourceDeviceDescriptions)
            {
                VoltageConfiguration voltageConfiguration = null;

                // After the first DRAM entry is found, every later description with an ID from
                // 0x00010000 to 0x0001FFFF is skipped. Example: once 0x00010001 is kept and
                // renamed, descriptions 0x00010011 and 0x00010021 add nothing.
                if (bFindDram == true &&
                    voltageDeviceDescription.ApplicationID >= 0x00010000 &&
                    voltageDeviceDescription.ApplicationID < 0x00020000)
                {
                    continue;
                }

                // With bFoundVCore5 set, ID 6 is processed only when exactly one entry exists so
                // far; if that entry is the VCore switch it is removed first. With zero or several
                // entries the description is skipped.
                if (bFoundVCore5 &&
                    voltageDeviceDescription.ApplicationID == 0x00000006)
                {
                    if (pCurrentVoltageConfigurations.Count == 1)
                    {
                        if (pCurrentVoltageConfigurations[0].ApplicationID == VAL_APPLICATION_ID_VCORE_SWITCH)
                        {
                            pCurrentVoltageConfigurations.Clear();
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                // A switch-type entry, if RetrieveSwitchTypeVoltageConfiguration yields one, is
                // added before this description's voltage entries, keeping switch and values
                // adjacent in the list.
                if (RetrieveSwitchTypeVoltageConfiguration(voltageDeviceDescription, out voltageConfiguration))
                {
                    if (voltageConfiguration != null)
                    {
                        //Vcore Item 5,6
                        if (IsVCoreMask)
                        {
                            // With IsVCoreMask set, a switch-type entry whose ID passes
                            // CheckCpuVcoreApplicationID ends this description's iteration, so
                            // neither it nor the voltage entries from RetrieveVoltageConfiguration
                            // are added.
                            if (CheckCpuVcoreApplicationID(voltageConfiguration.ApplicationID))
                            {
                                continue;
                            }
                        }
                        pCurrentVoltageConfigurations.Add(voltageConfiguration);
                    }
                }

                // Runs for every description not skipped above, whether or not a switch entry was
                // added.
                RetrieveVoltageConfiguration(voltageDeviceDescription, ref pCurrentVoltageConfigurations);

                // Only the newest entry is checked; the first one with a DRAM ID sets bFindDram
                // and is renamed to TXT_TITLE_DRAM_VDD.
                if (pCurrentVoltageConfigurations.Count > 0)
                {
                    iConfigurationsCount = pCurrentVoltageConfigurations.Count - 1;
                    bIsDramVoltageChanged = CheckDramVoltageApplicationID(pCurrentVoltageConfigurations[iConfigurationsCount].ApplicationID);

                    if (bFindDram == false)
                    {
                        if (bIsDramVoltageChanged)
                        {
                            bFindDram = true;
                            pCurrentVoltageConfigurations[iConfigurationsCount].Name = TXT_TITLE_DRAM_VDD;
                        }
                    }
                }
            }

            // True when any entry remains; with every description skipped or empty the list is
            // empty and the result false.
            bResult = pCurrentVoltageConfigurations.Count > 0;
            return bResult;
        }

        /// <summary>
        /// Chooses the bus used to lock a write. A zero ID, no helper or None flags give None. When
        /// IsOnlyOneSet accepts Flags, that value answers for every ID; otherwise the helper's
        /// ToBusType decides per ID.
        /// </summary>
        private VoltageBusTypes ToLockBusType(uint applicationID)
        {
            VoltageBusTypes enumLockBusType = VoltageBusTypes.None;
            VoltageDeviceBusHelper voltageDeviceBusHelper = null;

            if (applicationID == 0)
            {
                return enumLockBusType;
            }

            voltageDeviceBusHelper = VoltageDeviceBusHelper.Instance;
            if (voltageDeviceBusHelper == null)
            {
                return enumLockBusType;
            }

            if (voltageDeviceBusHelper.Flags == VoltageBusTypes.None)
            {
                return enumLockBusType;
            }

            if (VoltageDeviceBusHelperBase.IsOnlyOneSet(voltageDeviceBusHelper.Flags))
            {
                enumLockBusType = voltageDeviceBusHelper.Flags;
            }
            else //Match boards case by case like Z370 and X299.
            {
                enumLockBusType = voltageDeviceBusHelper.ToBusType(applicationID);
            }

            return enumLockBusType;
        }

        /// <summary>
        /// True only when the helper's flags hold a single bus and it is SMBus. bValidFlags
        /// separately reports whether a helper exists with flags other than None, which lets the
        /// text write take the path without the mutex.
        /// </summary>
        private bool CheckOnlyOneSet4SmBus(out bool bValidFlags)
        {
            bool bResult = false;
            VoltageDeviceBusHelper voltageDeviceBusHelper = null;

            bValidFlags = false;

            voltageDeviceBusHelper = VoltageDeviceBusHelper.Instance;
            if (voltageDeviceBusHelper == null)
            {
                return bResult;
            }

            if (voltageDeviceBusHelper.Flags == VoltageBusTypes.None)
            {
                return bResult;
            }

            bValidFlags = true;

            if (VoltageDeviceBusHelperBase.IsOnlyOneSet(voltageDeviceBusHelper.Flags))
            {
                bResult = voltageDeviceBusHelper.Flags.HasFlag(VoltageBusTypes.SMBus);
            }

            return bResult;
        }

        /// <summary>
        /// Clears the destination and builds it from one description's UI text. String text yields
        /// at most one entry, Numerical text lets the numerical helper fill the list, and any other
        /// type returns false. The result is the helper's return, not whether anything was added.
        /// </summary>
        private bool ToVoltageConfig(VoltageDeviceDescription sourceData, string sourceTextWithColon, ref List<VoltageConfiguration> destincationData)
        {
            bool bResult = false;
            VoltageParameterTypes enumVoltageParameterType = VoltageParameterTypes.Unknown;

            if (destincationData == null)
            {
                return bResult;
            }

            if (destincationData.Count > 0)
            {
                destincationData.Clear();
            }

            if (sourceData == null)
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(sourceTextWithColon) || string.IsNullOrWhiteSpace(sourceTextWithColon))
            {
                return bResult;
            }

            VoltageConfiguration voltageConfiguration = null;

            // The parameter type is taken from the text itself, not from the description.
            VoltageConfigurationConverter.GetVoltageParameterType(sourceTextWithColon, out enumVoltageParameterType);
            switch (enumVoltageParameterType)
            {
                case VoltageParameterTypes.String:
                    bResult = RetrieveStringTypeVoltageConfiguration(sourceData, sourceTextWithColon, out voltageConfiguration);
                    if (voltageConfiguration != null)
                        destincationData.Add(voltageConfiguration);
                    break;
                case VoltageParameterTypes.Numerical:
                    bResult = RetrieveNumericalTypeVoltageConfiguration(sourceData, sourceTextWithColon, ref destincationData);
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Fallback for a description with blank UI text: the parameter type is read from the first
        /// dependent item's UI text, and only Numerical types add entries here. No dependents or
        /// blank dependent text return false with an empty list.
        /// </summary>
        private bool ToVoltageConfigByDependentItems(VoltageDeviceDescription sourceData, ref List<VoltageConfiguration> destincationData)
        {
            bool bResult = false;
            VoltageParameterTypes enumVoltageParameterType = VoltageParameterTypes.Unknown;
            string strBufferData = null;

            if (destincationData == null)
            {
                return bResult;
            }

            if (destincationData.Count > 0)
            {
                destincationData.Clear();
            }

            if (sourceData == null)
            {
                return bResult;
            }

            if (sourceData.DependentItems.Count == 0)
            {
                return bResult;
            }

            // Only the first dependent's UI text is read; the other dependents do not affect the
            // type chosen here.
            RetrieveUIInfoEx(sourceData.DependentItems[0].ApplicationID, out strBufferData);

            if (string.IsNullOrEmpty(strBufferData) || string.IsNullOrWhiteSpace(strBufferData))
            {
                return bResult;
            }

            VoltageConfigurationConverter.GetVoltageParameterType(strBufferData, out enumVoltageParameterType);
            switch (enumVoltageParameterType)
            {
                case VoltageParameterTypes.String:
                    //Switchable type (Item 5&6)
                    bResult = true;
                    //We don't have to add these items since it has been added
                    //in GAS1SwitchableVoltageClaim::GetSwitchVoltageConfiguration()
                    break;
                case VoltageParameterTypes.Numerical:
                    // Numerical dependents are built into configurations by
                    // RetrieveNumericalTypeVoltageConfiguration4DependentItems.
                    bResult = RetrieveNumericalTypeVoltageConfiguration4DependentItems(sourceData, ref destincationData);
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }
        #endregion

    }
}
