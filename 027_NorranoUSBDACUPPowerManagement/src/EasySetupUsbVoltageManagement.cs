/*
 * Exposes the firmware setup's USB voltage settings through the VoltageManagementBase contract,
 * using an EasySetupComWrapper created in the constructor. GetData reads every current device
 * description from the wrapper and keeps only those whose application ids match the three
 * constants. ToTuningConfigData turns each kept description into a TuningConfigData, shifting
 * index values for the auto and normal options, rescaling one application id against its first
 * range, and looking up a title. SetData reads the descriptions again to learn each setting's
 * position, undoes the option shift and sends all index/value pairs back in one SetCurrentValue
 * call. GetData and SetData check IsSupported first and turn any exception into a false result.
 */
using Norrano.ComputerSystemHardware;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;

namespace Norrano.USBDACUP.PowerManagement
{
  public class EasySetupUsbVoltageManagement : VoltageManagementBase
  {
    /// <summary>
    /// Application ids looked up in the wrapper's descriptions; GetData emits entries in the order
    /// of these three constants and leaves out any id the wrapper does not report.
    /// </summary>
    private const byte APPID_USB_DAC = 53;
    private const byte APPID_HEADSET1 = 54;
    private const byte APPID_HEADSET2 = 55;
    /// <summary>
    /// Assigned once in the constructor; the null checks elsewhere make a missing wrapper read as
    /// unsupported instead of failing.
    /// </summary>
    private EasySetupComWrapper m_easySetupManager;


    public EasySetupUsbVoltageManagement()
    {
      m_easySetupManager = new EasySetupComWrapper();
    }

    #region Properties

    /// <summary>
    /// Passes through the wrapper's Supported flag, or false when there is no wrapper.
    /// </summary>
    public override bool IsSupported
    {
      get
      {
        bool bResult = false;

        if (m_easySetupManager == null) {
          return bResult;
        }

        bResult = m_easySetupManager.Supported;
        return bResult;
      }
    }

    #endregion

    #region Public Function

    /// <summary>
    /// The caller's list is cleared before the support check, so an unsupported platform leaves it
    /// empty and returns false. Returns true only when at least one of the three ids was found; an
    /// exception from the wrapper or from the UInt32 conversions returns false and may leave a
    /// partly filled list.
    /// </summary>
    public override bool GetData(ref List<TuningConfigData> pTunningConfigDatas)
    {
      bool bResult = false;
      List<EasySetupDeviceDescription> currentDeviceDescriptions = null;
      int iIndex = 0;

      TuningConfigData eaUSBDac = null;
      TuningConfigData eaHeadset1 = null;
      TuningConfigData eaHeadset2 = null;

      if (pTunningConfigDatas == null) {
        return bResult;
      }

      if (pTunningConfigDatas.Count > 0) {
        pTunningConfigDatas.Clear();
      }

      if (!IsSupported) {
        return bResult;
      }

      try {
        currentDeviceDescriptions = new List<EasySetupDeviceDescription>();
        m_easySetupManager.GetCurrentValue(ref currentDeviceDescriptions);
        if (currentDeviceDescriptions.Count == 0) {
          return bResult;
        }

        // A negative index means the wrapper did not report this id, and the entry is left out.
        iIndex = FindBiosData.IndexOf(APPID_USB_DAC, currentDeviceDescriptions);
        if (iIndex >= 0) {
          eaUSBDac = new TuningConfigData();
          ToTuningConfigData(currentDeviceDescriptions[iIndex], ref eaUSBDac);
          eaUSBDac.Type = TuningConfigDataType.None;
          pTunningConfigDatas.Add(eaUSBDac);
        }

        iIndex = FindBiosData.IndexOf(APPID_HEADSET1, currentDeviceDescriptions);
        if (iIndex >= 0) {
          eaHeadset1 = new TuningConfigData();
          ToTuningConfigData(currentDeviceDescriptions[iIndex], ref eaHeadset1);
          eaHeadset1.Type = TuningConfigDataType.None;
          pTunningConfigDatas.Add(eaHeadset1);
        }

        iIndex = FindBiosData.IndexOf(APPID_HEADSET2, currentDeviceDescriptions);
        if (iIndex >= 0) {
          eaHeadset2 = new TuningConfigData();
          ToTuningConfigData(currentDeviceDescriptions[iIndex], ref eaHeadset2);
          eaHeadset2.Type = TuningConfigDataType.None;
          pTunningConfigDatas.Add(eaHeadset2);
        }

        bResult = (pTunningConfigDatas.Count > 0);
      } catch {
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// Requires a fresh read of the descriptions because each setting is addressed by its position
    /// in that list, not by its application id. Every save entry whose application id matches a
    /// description adds one pair, so duplicate ids in the request produce duplicate pairs for the
    /// same position. Returns false when nothing matched; otherwise true once SetCurrentValue
    /// returns without throwing.
    /// </summary>
    public override bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
      bool bResult = false;

      List<EasySetupDeviceDescription> oldDeviceDescription = null;
      List<EasyCurrentValue> newDeviceDescription = null;
      UInt64 value = 0;

      if (pSaveTunningConfigDatas == null) {
        return bResult;
      }

      if (pSaveTunningConfigDatas.Count == 0) {
        return bResult;
      }

      if (!IsSupported) {
        return bResult;
      }

      try {
        oldDeviceDescription = new List<EasySetupDeviceDescription>();
        newDeviceDescription = new List<EasyCurrentValue>();

        m_easySetupManager.GetCurrentValue(ref oldDeviceDescription);
        if (oldDeviceDescription.Count == 0) {
          return bResult;
        }

        for (int i = 0; i < oldDeviceDescription.Count; i++) {
          EasySetupDeviceDescription description = null;

          description = oldDeviceDescription[i];
          value = 0;

          foreach (SaveTunningConfigData SaveTunningConfigData in pSaveTunningConfigDatas) {
            if (SaveTunningConfigData.ApplicationId == description.Attribute.cApplicationId) {
              // Index-based settings reverse the option offset added in ToTuningConfigData: values
              // 0 and 1 pass through, and from 2 up each of the auto and normal options removes one.
              // For example, tuning value 4 with both options becomes raw 2.
              if (description.Attribute.bIndexBaseValue) {
                value = SaveTunningConfigData.CurrentValue;
                if (value >= 2) {
                  if (description.Attribute.bAutoOption) {
                    value--;
                  }

                  if (description.Attribute.bNormalOptionExistence) {
                    value--;
                  }
                }

                // For application id 1, an adjusted value above 8000 is made relative to the first
                // range's base; for example, 8200 with base 8000 is stored as 200.
                if ((SaveTunningConfigData.ApplicationId == 1) && (value > 8000) && (description.ValueRanges.Count > 0)) {
                  value -= description.ValueRanges[0].BaseValue;
                }
              } else {
                // Settings that are not index based are written exactly as the caller gave them.
                value = SaveTunningConfigData.CurrentValue;
              }

              // DeviceIndex is the position i in the list read above.
              newDeviceDescription.Add(new EasyCurrentValue() { DeviceIndex = Convert.ToUInt64(i), CurrentValue = value });
            }
          }
        }

        if (newDeviceDescription.Count == 0) {
          return bResult;
        }

        // All changes go to the wrapper in a single call, after every description has been
        // matched.
        m_easySetupManager.SetCurrentValue(newDeviceDescription);
        bResult = true;
      } catch {
        bResult = false;
      }

      return bResult;
    }

    #endregion

    #region Helper Function

    /// <summary>
    /// Returns an empty title when the wrapper reports no support; otherwise returns whatever the
    /// wrapper gives for the token.
    /// </summary>
    public void GetTitle(UInt16 stringTokenId, out String pTitle)
    {
      pTitle = String.Empty;
      if (!IsSupported) {
        return;
      }

      m_easySetupManager.GetTitle(stringTokenId, out pTitle);
    }

    /// <summary>
    /// The raw current value is used when it is nonzero, or when the first range's base is zero;
    /// otherwise the default value is used. Index-based values are then shifted up by one for each
    /// option that is present. The ranges are copied one for one, and each is narrowed to UInt32
    /// with Convert, which throws OverflowException on values that do not fit. A null destination
    /// is left untouched.
    /// </summary>
    private void ToTuningConfigData(EasySetupDeviceDescription sourceData, ref TuningConfigData destinationData)
    {
      UInt64 baseValue = 0;
      UInt64 increment = 0;
      UInt64 maximumValue = 0;
      UInt64 precision = 0;
      UInt64 value = 0;
      String title = String.Empty;

      if (destinationData == null) {
        return;
      }

      destinationData.ApplicationId = sourceData.Attribute.cApplicationId;
      RetrieveDeviceDescriptionTitle(sourceData.Attribute.cApplicationId, out title);
      destinationData.Title = title;
      destinationData.IsSpecialIndexBase33MHZ = sourceData.Attribute.bSpecialIndexBase33MHZ;

      //Initial value
      if ((sourceData.CurrentValue > 0) || ((sourceData.ValueRanges.Count > 0) && (sourceData.ValueRanges[0].BaseValue == 0))) {
        if (sourceData.Attribute.bIndexBaseValue) {
          // The default is never read, because range is used only under the next check, which
          // requires at least one range.
          EasyValueRange range = (sourceData.ValueRanges.Count > 0) ? sourceData.ValueRanges[0] : default(EasyValueRange);
          if ((destinationData.ApplicationId == 1) && (sourceData.CurrentValue < 8000) && (sourceData.ValueRanges.Count > 0)) {
            // A nonzero raw value below the increment is treated as a step count after the option
            // slots. For example, raw 3 with both options, increment 25 and base 800 gives (3 - 2)
            // * 25 + 800 = 825. Other values for this id just add the base.
            if ((sourceData.CurrentValue < range.Increment) && (sourceData.CurrentValue != 0)) {
              UInt64 optionOffset = 0;

              if (sourceData.Attribute.bAutoOption) {
                optionOffset++;
              }

              if (sourceData.Attribute.bNormalOptionExistence) {
                optionOffset++;
              }

              value = (sourceData.CurrentValue - optionOffset) * range.Increment + range.BaseValue;
            } else {
              value = sourceData.CurrentValue + range.BaseValue;
            }
          } else {
            value = sourceData.CurrentValue;
          }

          // Keeps the lowest tuning values for the auto and normal choices, so raw 2 with both
          // options becomes 4; SetData reverses this.
          if (sourceData.Attribute.bAutoOption) {
            value++;
          }

          if (sourceData.Attribute.bNormalOptionExistence) {
            value++;
          }
        } else {
          value = sourceData.CurrentValue;
        }
      } else {
        // Reached when the current value is zero and there are no ranges or the first range's base
        // is nonzero.
        value = sourceData.DefaultValue;
      }

      // ActiveValue starts out equal to the converted current value.
      destinationData.CurrentValue = Convert.ToUInt32(value);
      destinationData.DefaultValue = Convert.ToUInt32(sourceData.DefaultValue);
      destinationData.ActiveValue = destinationData.CurrentValue;

      //Value Range
      for (int i = 0; i < sourceData.ValueRanges.Count; i++) {
        EasyValueRange ValueRange = sourceData.ValueRanges[i];

        baseValue = ValueRange.BaseValue;
        increment = ValueRange.Increment;
        // A precision of 0 is stored as 1, so consumers never receive a zero precision.
        precision = (ValueRange.Precision == 0 ? 1 : ValueRange.Precision);
        maximumValue = ValueRange.MaximumValue;

        TuningValueRange tuningValueRange = new TuningValueRange();
        tuningValueRange.BaseValue = Convert.ToUInt32(baseValue);
        tuningValueRange.Increment = Convert.ToUInt32(increment);
        tuningValueRange.MaximumValue = Convert.ToUInt32(maximumValue);
        tuningValueRange.Precision = Convert.ToUInt32(precision);
        destinationData.ValueRanges.Add(tuningValueRange);
      }
    }

    /// <summary>
    /// Uses the application id as the title token. Unlike GetTitle, it checks only that the wrapper
    /// exists, not IsSupported.
    /// </summary>
    private void RetrieveDeviceDescriptionTitle(UInt16 applicationId, out String pTitle)
    {
      pTitle = String.Empty;
      if (m_easySetupManager == null)
        return;

      m_easySetupManager.GetTitle(applicationId, out pTitle);
    }
    #endregion
  }
}
