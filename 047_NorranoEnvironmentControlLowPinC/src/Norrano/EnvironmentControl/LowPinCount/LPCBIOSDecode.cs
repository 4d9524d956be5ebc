/*
 * Decides, for one of two Super I/O slots, how BIOS address decoding is controlled, and exposes
 * its current mode and mode switching. The constructor asks IT8XXXLPCBIOSDecodeFinder which usage
 * applies to the slot and, depending on it, obtains either an ISABridgeManagement or an
 * ISABridgeSwitchManagement. State, Active and GetCurrentState prefer the switch manager and fall
 * back to the bridge manager. CreateInstance caches one object per slot in static fields, so later
 * calls reuse the first result, while the static Find overloads query usage without building an
 * object.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using System;

namespace Norrano.EnvironmentControl.LowPinCount
{
    public class LPCBIOSDecode
    {
        #region Field

        /// <summary>
        /// The constructor assigns at most one of these two, chosen by the usage the finder
        /// reports.
        /// </summary>
        protected ISABridgeManagement m_isaBridgeManager;
        protected ISABridgeSwitchManagement m_isaBridgeSwitchManager;

        /// <summary>
        /// Per-slot caches for CreateInstance, one for the first slot and one for the second; once
        /// set they are never cleared.
        /// </summary>
        private static LPCBIOSDecode m_instance2E2F = null;
        private static LPCBIOSDecode m_instance4E4F = null;

        #endregion

        public LPCBIOSDecode(LPCBIOSDecodeDeviceTypes sourceLPCDeviceType)
        {
            var isSucceed = false;
            SuperIOVendors vendor = SuperIOVendors.Unknown;
            LPCBIOSDecodeUsages BIOSDecodeUsage = LPCBIOSDecodeUsages.None;

            this.IsSupported = false;

            SIOVendor = SuperIOVendors.Unknown;

            // The vendor lookup always reports ITE, so the ITE branch below always runs.
            this.RetrieveLPCIOVendor(out vendor);

            if (vendor == SuperIOVendors.ITE)
            {
                this.SIOVendor = SuperIOVendors.ITE;

                isSucceed = IT8XXXLPCBIOSDecodeFinder.Find(sourceLPCDeviceType, out BIOSDecodeUsage);
                // On finder failure the object stays unsupported and has no manager.
                if (!isSucceed)
                {
                    return;
                }

                // Usages other than these two, including None, leave IsSupported false.
                switch (BIOSDecodeUsage)
                {
                    // A Switch usage yields a manager only for the second slot; on the first slot
                    // IsSupported stays false.
                    case LPCBIOSDecodeUsages.Switch:
                        if (sourceLPCDeviceType != LPCBIOSDecodeDeviceTypes.SuperIO2nd)
                        {
                            break;
                        }
                        isSucceed = IT8XXXLPCBIOSDecodeFinder.Find(out this.m_isaBridgeManager);
                        this.IsSupported = isSucceed;
                        break;

                    case LPCBIOSDecodeUsages.SwitchECMMIO:
                        isSucceed = IT8XXXLPCBIOSDecodeFinder.Find(sourceLPCDeviceType, out this.m_isaBridgeSwitchManager);
                        this.IsSupported = isSucceed;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the cached object for the slot, building it on first use; the result of that
        /// construction, supported or not, is kept. Any other device type gives null.
        /// </summary>
        public static LPCBIOSDecode CreateInstance(LPCBIOSDecodeDeviceTypes sourceLPCDeviceType)
        {
            LPCBIOSDecode instance = null;

            switch (sourceLPCDeviceType)
            {
                case LPCBIOSDecodeDeviceTypes.SuperIO1st:
                    instance = m_instance2E2F ?? (m_instance2E2F = new LPCBIOSDecode(sourceLPCDeviceType));
                    break;
                case LPCBIOSDecodeDeviceTypes.SuperIO2nd:
                    instance = m_instance4E4F ?? (m_instance4E4F = new LPCBIOSDecode(sourceLPCDeviceType));
                    break;
                default:
                    instance = null;
                    break;
            }

            return instance;
        }

        /// <summary>
        /// Checks the first slot before the second. If the first finder call fails, the result is
        /// false with None; if it reports a usage other than None, that usage is returned.
        /// Otherwise the second slot's status and usage are returned, so first slot None and second
        /// slot SwitchECMMIO gives SwitchECMMIO with the second call's status.
        /// </summary>
        public static Boolean Find(out LPCBIOSDecodeUsages pBIOSDecodeUsage)
        {
            Boolean isSucceed;
            LPCBIOSDecodeUsages BIOSDecodeUsageValue2E2F;
            LPCBIOSDecodeUsages BIOSDecodeUsageValue4E4F;

            pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

            isSucceed = IT8XXXLPCBIOSDecodeFinder.Find(LPCBIOSDecodeDeviceTypes.SuperIO1st, out BIOSDecodeUsageValue2E2F);
            if (isSucceed == false)
            {
                return isSucceed;
            }

            if (BIOSDecodeUsageValue2E2F != LPCBIOSDecodeUsages.None)
            {
                pBIOSDecodeUsage = BIOSDecodeUsageValue2E2F;
                return isSucceed;
            }

            isSucceed = IT8XXXLPCBIOSDecodeFinder.Find(LPCBIOSDecodeDeviceTypes.SuperIO2nd, out BIOSDecodeUsageValue4E4F);
            pBIOSDecodeUsage = BIOSDecodeUsageValue4E4F;

            return isSucceed;
        }

        public static Boolean Find(LPCBIOSDecodeDeviceTypes sourceLPCDeviceType, out LPCBIOSDecodeUsages pBIOSDecodeUsage)
        {
            pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

            return IT8XXXLPCBIOSDecodeFinder.Find(sourceLPCDeviceType, out pBIOSDecodeUsage);
        }

        public bool IsSupported { get; protected set; }

        public SuperIOVendors SIOVendor { get; protected set; }

        /// <summary>
        /// Unsupported objects report None. Otherwise the switch manager's state is cast by
        /// underlying value, so its enum members must line up with LPCBIOSDecodeAddressActionTypes.
        /// With only the bridge manager, shared memory on means MMIO and off means Normal.
        /// </summary>
        public LPCBIOSDecodeAddressActionTypes State
        {
            get
            {
                LPCBIOSDecodeAddressActionTypes currentState = LPCBIOSDecodeAddressActionTypes.None;
               
                if (!this.IsSupported)
                {
                    return currentState;
                }

                if (this.m_isaBridgeSwitchManager != null)
                {
                    currentState = (LPCBIOSDecodeAddressActionTypes)this.m_isaBridgeSwitchManager.State;
                }
                else
                {
                    if (this.m_isaBridgeManager != null)
                    {
                        if (this.m_isaBridgeManager.IsEnableShareMemory() == true)
                        {
                            currentState = LPCBIOSDecodeAddressActionTypes.MMIO;
                        }
                        else
                        {
                            currentState = LPCBIOSDecodeAddressActionTypes.Normal;
                        }
                    }
                }

                return currentState;
            }
        }


        /// <summary>
        /// The base version always reports false; derived classes can override it.
        /// </summary>
        public virtual bool IsDecodeEnable()
        {
            return false;
        }

        /// <summary>
        /// Unlike GetCurrentState, this does not check IsSupported and relies on each manager's own
        /// IsSupported. For the bridge manager, Normal and AHB both turn shared memory off and MMIO
        /// turns it on; any other selection, or having no manager, returns false.
        /// </summary>
        public virtual Boolean Active(LPCBIOSDecodeAddressActionTypes setupSelection)
        {
            Boolean isSucceed = false;
            Boolean isEnable = false;

            if (this.m_isaBridgeSwitchManager != null)
            {
                if (m_isaBridgeSwitchManager.IsSupported)
                {
                    isSucceed = this.m_isaBridgeSwitchManager.Activate((DecodeAddressActionTypes)setupSelection);
                }
                else
                {
                    isSucceed = false;
                }
            }
            else
            {
                if (this.m_isaBridgeManager != null)
                {
                    if (m_isaBridgeManager.IsSupported)
                    {
                        switch (setupSelection)
                        {
                            case LPCBIOSDecodeAddressActionTypes.Normal:
                            case LPCBIOSDecodeAddressActionTypes.AHB:
                                isSucceed = this.m_isaBridgeManager.EnableShareMemory(false, out isEnable);
                                break;
                            case LPCBIOSDecodeAddressActionTypes.MMIO:
                                isSucceed = this.m_isaBridgeManager.EnableShareMemory(true, out isEnable);
                                break;
                        }
                    }
                    else
                    {
                        isSucceed = false;
                    }
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// Mirrors State but also reports success: false with None when this object is unsupported,
        /// when the chosen manager is unsupported, or when there is no manager. Reading the bridge
        /// manager's shared-memory flag counts as success.
        /// </summary>
        public virtual Boolean GetCurrentState(out LPCBIOSDecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            Boolean isSucceed = false;
            DecodeAddressActionTypes currentDecodeAddressSelection = default(DecodeAddressActionTypes);

            pCurrentDecodeAddressSelection = LPCBIOSDecodeAddressActionTypes.None;

            if (!IsSupported)
            {
                return isSucceed;
            }

            if (this.m_isaBridgeSwitchManager != null)
            {
                if (m_isaBridgeSwitchManager.IsSupported)
                {
                    isSucceed = this.m_isaBridgeSwitchManager.GetCurrentState(out currentDecodeAddressSelection);
                    pCurrentDecodeAddressSelection = (LPCBIOSDecodeAddressActionTypes)currentDecodeAddressSelection;
                }
                else
                {
                    isSucceed = false;
                }
            }
            else
            {
                if (this.m_isaBridgeManager != null)
                {
                    if (m_isaBridgeManager.IsSupported)
                    {
                        if (this.m_isaBridgeManager.IsEnableShareMemory() == true)
                        {
                            pCurrentDecodeAddressSelection = LPCBIOSDecodeAddressActionTypes.MMIO;
                        }
                        else
                        {
                            pCurrentDecodeAddressSelection = LPCBIOSDecodeAddressActionTypes.Normal;
                        }
                        isSucceed = true;
                    }
                    else
                    {
                        isSucceed = false;
                    }
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// Sets ITE unconditionally.
        /// </summary>
        protected void RetrieveLPCIOVendor(out SuperIOVendors pLPCIOVendor)
        {
            pLPCIOVendor = SuperIOVendors.ITE;
        }
    }
}
