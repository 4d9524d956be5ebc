/*
 * Works out which Super I/O channel port serves a given fan control index. The answer comes from
 * the motherboard group number, the processor vendor and the fan control count in
 * EnvironmentControllerInfo. The constructor stores that info first and then uses GetLocation on
 * the last fan control index to set ExternapTemperatureInStatus. That status is true only when the
 * last fan control index maps to Port4E4F. A single shared instance comes from CreateInstance.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.Processor;

    public class ControlFanChipAssistant
    {
        #region member
        /// <summary>
        /// Shared instance handed out by CreateInstance; it is created once and never replaced.
        /// </summary>
        private static ControlFanChipAssistant m_instance = null;
        #endregion

        #region constructor
        public ControlFanChipAssistant(ulong newGroupNumber)
        {
            // HardwareInfo must be set before the next line, because
            // CheckSupportExternalTemperatureIn calls GetLocation, which reads it.
            this.HardwareInfo = new EnvironmentControllerInfo(newGroupNumber);
            this.ExternapTemperatureInStatus = this.CheckSupportExternalTemperatureIn(this.HardwareInfo);
        }
        #endregion

        public static ControlFanChipAssistant CreateInstance(ulong newGroupNumber)
        {
            // Only the first call's group number is used; later calls return the existing instance
            // and ignore their argument.
            return m_instance = m_instance ?? new ControlFanChipAssistant(newGroupNumber);
        }

        #region Properties
        public EnvironmentControllerInfo HardwareInfo
        {
            get;
            private set;
        }

        public bool ExternapTemperatureInStatus
        {
            get;
            private set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sends the lookup to the Intel or AMD rules according to the vendor that
        /// ProcessorInterpretor reports. Any other vendor leaves pChipLocation as Unknown.
        /// </summary>
        public void GetLocation(int fanControlIndex, out SuperIoChannelLocations pChipLocation)
        {
            ProcessorVendors platformVendedor = ProcessorVendors.AuthenticAmD;
            uint processorFamID = 0;
            UInt64 mbGID = 0;

            pChipLocation = SuperIoChannelLocations.Unknown;
            mbGID = this.HardwareInfo.GroupNumber;

            ProcessorInterpretor.GetManuature(out platformVendedor, out processorFamID);

            switch (platformVendedor)
            {
                case ProcessorVendors.GenuineIntel:
                    this.RetrieveLocation4IntelPlatform(mbGID, fanControlIndex, out pChipLocation);
                    break;
                case ProcessorVendors.AuthenticAmD:
                    this.RetrieveLocation4AmdPlatform(mbGID, fanControlIndex, out pChipLocation);
                    break;
            }
        }

        /// <summary>
        /// When the group number is above the fixed threshold, more than 6 fan controls use the
        /// index-based rule and all other counts give Port2E2F. When it is at or below the
        /// threshold, the index-based rule is always used.
        /// </summary>
        private void RetrieveLocation4IntelPlatform(UInt64 mbGroupNumber, int fanControlIndex, out SuperIoChannelLocations pChipLocation)
        {
            pChipLocation = SuperIoChannelLocations.Unknown;

            pChipLocation = SuperIoChannelLocations.Unknown;
            // Compared as an unsigned 64-bit value, so the comparison covers the full group
            // number.
            if (mbGroupNumber > 2415919104uL)
            {
                if (this.HardwareInfo.FanControlCount > 6)
                {
                    this.RetrieveGenericLocation(fanControlIndex, out pChipLocation);
                }
                else if (9 == this.HardwareInfo.PlatformNumber && 6 == this.HardwareInfo.FanControlCount)
                {
                    pChipLocation = SuperIoChannelLocations.Port2E2F;
                }
                else
                {
                    pChipLocation = SuperIoChannelLocations.Port2E2F;
                }
            }
            else
            {
                this.RetrieveGenericLocation(fanControlIndex, out pChipLocation);
            }
        }

        /// <summary>
        /// Applies the same threshold and fan-count rules as the Intel method, so both vendors get
        /// the same location for the same inputs.
        /// </summary>
        private void RetrieveLocation4AmdPlatform(UInt64 mbGroupNumber, int fanControlIndex, out SuperIoChannelLocations pChipLocation)
        {
            pChipLocation = SuperIoChannelLocations.Unknown;

            pChipLocation = SuperIoChannelLocations.Unknown;
            if (mbGroupNumber > 2415919104uL)
            {
                if (this.HardwareInfo.FanControlCount > 6)
                {
                    this.RetrieveGenericLocation(fanControlIndex, out pChipLocation);
                }
                else if (9 == this.HardwareInfo.PlatformNumber && 6 == this.HardwareInfo.FanControlCount)
                {
                    pChipLocation = SuperIoChannelLocations.Port2E2F;
                }
                else
                {
                    pChipLocation = SuperIoChannelLocations.Port2E2F;
                }
            }
            else
            {
                this.RetrieveGenericLocation(fanControlIndex, out pChipLocation);
            }
        }

        /// <summary>
        /// Index-based rule: indexes 0 to 4 map to Port2E2F, and 5 and above map to Port4E4F. For
        /// example, index 7 gives Port4E4F and index 4 gives Port2E2F.
        /// </summary>
        private void RetrieveGenericLocation(int fanControlIndex, out SuperIoChannelLocations pChipLocation)
        {
            pChipLocation = SuperIoChannelLocations.Unknown;

            if (fanControlIndex < 5)
            {
                pChipLocation = SuperIoChannelLocations.Port2E2F;
            }
            else
            {
                pChipLocation = SuperIoChannelLocations.Port4E4F;
            }
        }

        /// <summary>
        /// Returns true only for the AMD group identifiers listed; every other value returns false.
        /// </summary>
        private bool CheckOneChip(AmdMotherboardGroupIdentification targetGID)
        {
            bool bRet = false;

            switch ((long)targetGID)
            {
                case 0x90030406L:
                case 0x90030506L:
                case 0x90030606L:
                case 0x90040507L:
                case 0x90040606L:
                case 0x90050506L:
                case 0x90050606L:
                case 0x90060507L:
                case 0x90060606L:
                case 0x91030506L:
                case 0x91040606L:
                case 0x92040606L:
                    bRet = true;
                    break;

                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Returns true only for the Intel group identifiers listed; every other value returns
        /// false.
        /// </summary>
        private bool CheckOneChip(MotherboardGroupIdentification targetGID)
        {
            bool bRet = false;

            switch ((long)targetGID)
            {
                case 0x90030406L:
                case 0x90030407L:
                case 0x90040606L:
                case 0x90040607L:
                case 0x90050606L:
                case 0x90050607L:
                case 0x90060606L:
                case 0x90060607L:
                case 0x91030406L:
                case 0x91030407L:
                case 0x91040606L:
                case 0x91050606L:
                case 0x91060606L:
                case 0x91060607L:
                    bRet = true;
                    break;

                default:
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Checks the port of the last fan control. For example, with 8 fan controls the last
        /// index, 7, maps to Port4E4F under the index-based rule, so the result is true. With 5 fan
        /// controls the last index, 4, gives Port2E2F and false. Null info or zero fan controls
        /// return false.
        /// </summary>
        private bool CheckSupportExternalTemperatureIn(EnvironmentControllerInfo newHardwareInfo)
        {
            bool bRet = false;
            int nLastFanControlIndex = 0;
            SuperIoChannelLocations nChipLocation = SuperIoChannelLocations.Unknown;

            if ((null == newHardwareInfo) || (0 == newHardwareInfo.FanControlCount))
            {
                return bRet;
            }

            nLastFanControlIndex = newHardwareInfo.FanControlCount - 1;
            this.GetLocation(nLastFanControlIndex, out nChipLocation);
            bRet = (SuperIoChannelLocations.Port4E4F == nChipLocation);

            return bRet;
        }

        #endregion
    }
}
