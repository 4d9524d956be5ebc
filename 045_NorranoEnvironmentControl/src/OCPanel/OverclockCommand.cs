/*
 * Provides the overclock-panel commands for one supported board group, forwarding reads, writes
 * and refresh or active bit changes to a panel helper built over the detected ITE chip. The
 * constructor identifies the board group, retries finding the chip, rejects firmware reported as
 * version 0.0, and only then sets Supported. Every public command quietly does nothing while
 * Supported is false or the helper is absent, so callers can call them without first checking
 * support.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.OCPanel
{
    public class OverclockCommand
    {
        /// <summary>
        /// Together with the one-second wait, this makes detection block for up to about six
        /// seconds when no chip is found.
        /// </summary>
        private const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        private const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        private const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;
        private MotherboardHealthIdentifier m_mbHealthIdentifier;
        private ITH2RamOCPanel m_ocHelper;
        private IT87XXFinder m_iteFinder;

        public OverclockCommand()
        {
            InitObjects();
        }

        public bool Supported
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set even when the group is unsupported, so callers can see which group was detected.
        /// </summary>
        public MotherboardHealthIdentification GroupID
        {
            get;
            protected set;
        }

        public void Clear()
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.Clear();
        }

        public void WriteData(bool bClearMemory, ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.WriteData(bClearMemory, ref deviceControlConfigDatas);
        }

        public void ReadData(ref List<OCPanelConfigData> pDeviceControlConfigDatas)
        {
            // Reads without asking for the refresh bit, passing false to the overload below.
            ReadData(false, ref pDeviceControlConfigDatas);
        }

        public void ReadData(bool bRefreshBit, ref List<OCPanelConfigData> pDeviceControlConfigDatas)
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.ReadData(bRefreshBit, ref pDeviceControlConfigDatas);
        }

        public void ClearRefreshBit(OCPanelApplicationID targetApplicationID)
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.ClearRefreshBit(targetApplicationID);
        }

        public void ClearRefreshBit(ref List<OCPanelConfigData> deviceControlConfigDatas)
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.ClearRefreshBit(ref deviceControlConfigDatas);
        }

        public void ClearRefreshBit(ref List<OCPanelApplicationID> targetApplicationIDs)
        {
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.ClearRefreshBit(ref targetApplicationIDs);
        }

        /// <summary>
        /// A null or empty list returns early before the support checks, so nothing is sent to the
        /// chip.
        /// </summary>
        public void RaiseSoftwareRefreshBit(ref List<OCPanelApplicationID> targetApplicationIDs)
        {
            if (targetApplicationIDs == null)
            {
                return;
            }
            if (targetApplicationIDs.Count == 0x00)
            {
                return;
            }
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.RaiseSoftwareRefreshBit(ref targetApplicationIDs);
        }

        /// <summary>
        /// The flag is passed through unchanged, so the same call both sets and clears the active
        /// bit for the listed applications.
        /// </summary>
        public void EnableSoftwareActiveBit(ref List<OCPanelApplicationID> targetApplicationIDs, 
            bool bEnableSoftwareActiveBit)
        {
            if (targetApplicationIDs == null)
            {
                return;
            }
            if (targetApplicationIDs.Count == 0x00)
            {
                return;
            }
            if (!Supported)
            {
                return;
            }
            if (m_ocHelper == null)
            {
                return;
            }
            m_ocHelper.EnableSoftwareActiveBit(ref targetApplicationIDs, bEnableSoftwareActiveBit);
        }

        private void InitObjects()
        {
            ITH2RamSmartFan smartFanRegs = null;
            MotherboardHealthIdentification groupID = MotherboardHealthIdentification.MHID_Unknown;
            try
            {
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = new MotherboardHealthIdentifier();
                }
                // The group is stored before the support check so GroupID is filled in even when
                // the constructor leaves Supported false.
                m_mbHealthIdentifier.GetGroupNumber(out groupID);
                GroupID = groupID;
                if (!CheckSupport(groupID))
                {
                    return;
                }
                if (m_iteFinder == null)
                {
                    m_iteFinder = new IT87XXFinder();
                }
                // Stops at the first attempt that returns chip registers, and sleeps after each
                // attempt that returns none.
                for (int index = 0x00; index < VAL_MAX_IT87XXFINDER_RETRY_TIMES; index++)
                {
                    m_iteFinder.Find(out smartFanRegs);
                    if (smartFanRegs != null)
                    {
                        break;
                    }
                    Thread.Sleep(VAL_MAX_IT87XXFINDER_RETRY_WAITTIME);
                }
                if (smartFanRegs == null)
                {
                    return;
                }
                // A firmware version of 0.0 is treated as no usable firmware, leaving the panel
                // unsupported.
                if ((smartFanRegs.FirmwareMainVersion == 0x00) && (smartFanRegs.FirmwareSubVersion == 0x00))
                {
                    return;
                }
                if (m_ocHelper == null)
                {
                    m_ocHelper = new ITH2RamOCPanel(smartFanRegs.chip, smartFanRegs.BaseAddress, 
                        smartFanRegs.GpioAddress, smartFanRegs.H2RamAddressBits, smartFanRegs.Version);
                }
                // Set only after every check passed and the helper exists, so Supported true means
                // commands reach the chip.
                Supported = true;
            }
            catch
            {
                // Supported is reset before the exception is rethrown, so construction fails and
                // the caller sees the original error.
                Supported = false;
                throw;
            }
        }

        private bool CheckSupport(MotherboardHealthIdentification groupID)
        {
            bool bSupported = false;
            // Only group MHID_A003 is supported; every other group, including MHID_Unknown, gives
            // false.
            switch (groupID)
            {
                case MotherboardHealthIdentification.MHID_A003:
                    bSupported = true;
                    break;
                default:
                    break;
            }
            return bSupported;
        }
    }
}
