using System.Collections.Generic;

using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.PowerManagement;

namespace Norrano.VeldeNo.EasyFunctions.Voltage
{
    /// <summary>
    /// The VRM protection settings the BIOS EasyVoltage table lists (load line and over-voltage,
    /// phase and current protection, PWM switching frequency), as PP_Voltage, PP_Phase or
    /// PP_Frequency tuning items: the same application IDs and kinds the direct register path
    /// (013's placements) gives. Used by 040 (EasyPowerProtectionManagement).
    /// </summary>
    public class EasyVoltagePowerProtectionRegulator : EasyVoltageBase
    {
        private readonly GenericBasePowerRegisterPlacementManagement m_dataTypeFinder = new GenericBasePowerRegisterPlacementManagement();

        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<EasyVoltageDeviceDescription> descriptions = new List<EasyVoltageDeviceDescription>();
            TuningConfigDataType dataType;

            if (!IsSupported)
            {
                throw new System.NotSupportedException();
            }

            m_easyVoltageMgr.GetCurrentValue(ref descriptions);
            foreach (EasyVoltageDeviceDescription description in descriptions)
            {
                EasyVoltageDeviceDescription item = description;
                if (!m_dataTypeFinder.ReadDataType(item.Attribute.ApplicationId, out dataType))
                {
                    continue;
                }

                TuningConfigData tuningConfigData = new TuningConfigData();
                RetrieveConfiguration(ref item, ref tuningConfigData);
                tuningConfigData.Type = dataType;
                pTunningConfigDatas.Add(tuningConfigData);
            }
        }

        /// <summary>
        /// The protection settings of one kind.
        /// </summary>
        public void GetData(PowerProtectionTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> allDatas = new List<TuningConfigData>();
            TuningConfigDataType dataType = PowerProtectionTypesConvertor.To(controlType);

            GetData(ref allDatas);
            foreach (TuningConfigData item in allDatas)
            {
                if (item.Type == dataType)
                {
                    pTunningConfigDatas.Add(item);
                }
            }
        }

        public override void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (!IsSupported)
            {
                throw new System.NotSupportedException();
            }

            UpdateSettingData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Writes the saved settings; each is matched by its application ID, so the kind is not
        /// needed to place it.
        /// </summary>
        public void SetData(PowerProtectionTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            SetData(ref pSaveTunningConfigDatas);
        }
    }
}
