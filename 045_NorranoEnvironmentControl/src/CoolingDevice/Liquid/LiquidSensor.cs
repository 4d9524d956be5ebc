/*
 * Exposes a liquid leak sensor: one constructor decides support from the detected processor vendor
 * and motherboard group, the other from a model-name string. The hardware reader is not looked up
 * at construction; the first call of IsLeaking, ClearLeakOutBit or ReadValue on a supported object
 * tries the IT879X finder and keeps the reader once found. Every read returns false, with a zero
 * output, when the board is unsupported or no reader is found.
 */
using System;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;
#region Class Dependency
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
#endregion // Class Dependency

namespace Norrano.EnvironmentControl.CoolingDevice.Liquid
{
  public class LiquidSensor
  {
    /// <summary>
    /// Created on the first Instance access through the parameterless constructor, so the shared
    /// object always uses vendor auto-detection.
    /// </summary>
    private static LiquidSensor m_instance = null;

    /// <summary>
    /// Null until the first successful finder lookup; each read method retries the lookup while it
    /// is still null.
    /// </summary>
    private IT879XLiquidNotification m_liquidSensorReader = null;

    /// <summary>
    /// Delegates with ProcessorVendors.Unknown, which makes the other constructor detect the
    /// vendor.
    /// </summary>
    public LiquidSensor()
                          : this(ProcessorVendors.Unknown)
    {
    }

    /// <summary>
    /// Passing ProcessorVendors.Unknown makes the constructor detect the vendor itself; any vendor
    /// other than Intel or AMD leaves the sensor unsupported.
    /// </summary>
    public LiquidSensor(Norrano.Processor.ProcessorVendors targetProcessorVendor)
    {
      ProcessorVendors currentProcessorVendors = ProcessorVendors.Unknown;
      uint numberOfPreparationCores = 0;
      MotherboardGroupIdentification currentMotherboardGroupNumber = MotherboardGroupIdentification.DEFAULT;
      #region Class Dependency
      AmdMotherboardGroupIdentification currentAmdMotherboardGroupNumber 
                                                       = AmdMotherboardGroupIdentification.DEFAULT;
      #endregion // Class Dependency


      m_liquidSensorReader = null;
      currentProcessorVendors = targetProcessorVendor;
      // A vendor passed by the caller skips detection, so a wrong vendor leads to checking the
      // wrong group enum.
      if (currentProcessorVendors == ProcessorVendors.Unknown)
      {
        ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendors, out numberOfPreparationCores);
      }

      // Each vendor branch reads its own group enum and checks it against that vendor's support
      // list.
      switch (currentProcessorVendors)
      {
        case ProcessorVendors.Intel:
          MotherboardGroupIdentifier.Instance.GetGroupNumber(out currentMotherboardGroupNumber);
          IsSupported = CheckSupported(currentMotherboardGroupNumber);
          break;
          #region Class Dependency
        case ProcessorVendors.AMD:
          AmdMotherboardGroupIdentifier.Instance.GetGroupNumber(out currentAmdMotherboardGroupNumber);
          IsSupported = CheckSupported(currentAmdMotherboardGroupNumber);
          break;
          #endregion // Class Dependency
        default:
          IsSupported = false;
          break;
      }
    }

    /// <summary>
    /// Decides support from the name alone, without querying the board; null, empty or whitespace
    /// names leave the sensor unsupported.
    /// </summary>
    public LiquidSensor(string motherboardModelName)
    {
      string currentMotherboardModelName = String.Empty;
      #region Map to LowPinCount
      m_liquidSensorReader = null;
      #endregion // Map to LowPinCount
      IsSupported = false;


      if ((String.IsNullOrEmpty(motherboardModelName) == true) ||
          (String.IsNullOrWhiteSpace(motherboardModelName) == true))
      {
        return;
      }
      currentMotherboardModelName = motherboardModelName;

      // Matching is a case-insensitive substring search from position 0, so a lower-case name or
      // one with extra text before or after a listed model string still matches.
      if ((currentMotherboardModelName.IndexOf("Z390 AORUS XTREME WATERFORCE",
                                               0, StringComparison.InvariantCultureIgnoreCase) >= 0) ||
          (currentMotherboardModelName.IndexOf("X299G AORUS XTREME WATERFORCE",
                                               0, StringComparison.InvariantCultureIgnoreCase) >= 0) ||
          (currentMotherboardModelName.IndexOf("Z490 AORUS XTREME WATERFORCE",
                                               0, StringComparison.InvariantCultureIgnoreCase) >= 0) ||
          (currentMotherboardModelName.IndexOf("Z590 AORUS XTREME WATERFORCE",
                                               0, StringComparison.InvariantCultureIgnoreCase) >= 0) ||
          (currentMotherboardModelName.IndexOf("Z690 AORUS XTREME WATERFORCE",
                                               0, StringComparison.InvariantCultureIgnoreCase) >= 0))
      {
        IsSupported = true;
        return;
      }
      if (currentMotherboardModelName.IndexOf("X599 AORUS XTREME WATERFORCE",
                                              0, StringComparison.InvariantCultureIgnoreCase) >= 0)
      {
        IsSupported = true;
        return;
      }

      // A name containing this shorter phrase is supported as well, so a model not listed above
      // also matches if it carries the phrase.
      if (currentMotherboardModelName.IndexOf("AORUS XTREME WATERFORCE",
                                              0, StringComparison.InvariantCultureIgnoreCase) >= 0)
      {
        IsSupported = true;
      }
    }

    /// <summary>
    /// Returns the same object on every access after the first.
    /// </summary>
    public static LiquidSensor Instance
    {
      get
      {
        return ((m_instance == null) ? m_instance = new LiquidSensor() : m_instance);
      }
    }

    public bool IsSupported { get; protected set; }

    /// <summary>
    /// False stands both for "no leak" and for "sensor unavailable"; IsSupported tells the cases
    /// apart only for unsupported boards, not for a failed reader lookup.
    /// </summary>
    public bool IsLeaking()
    {
      #region Map to LowPinCount
      bool bResult = false;
      #endregion // Map to LowPinCount


      if (IsSupported == false)
      {
        return bResult;
      }

      if (m_liquidSensorReader == null)
      {
        IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT879X).Find(out m_liquidSensorReader);
      }
      if (m_liquidSensorReader == null)
      {
        return bResult;
      }

      bResult = m_liquidSensorReader.IsLeaking();
      return bResult;
    }

    /// <summary>
    /// pCurrentLeakage is 0 on every failure path, set before any gate.
    /// </summary>
    public bool IsLeaking(out int pCurrentLeakage)
    {
      #region Map to LowPinCount
      bool bResult = false;
      #endregion // Map to LowPinCount


      pCurrentLeakage = 0;


      if (IsSupported == false)
      {
        return bResult;
      }

      if (m_liquidSensorReader == null)
      {
        IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT879X).Find(out m_liquidSensorReader);
      }
      if (m_liquidSensorReader == null)
      {
        return bResult;
      }

      bResult = m_liquidSensorReader.IsLeaking(out pCurrentLeakage);
      return bResult;
    }

    /// <summary>
    /// Same gating and lazy lookup as IsLeaking; false also covers the case where no reader was
    /// found.
    /// </summary>
    public bool ClearLeakOutBit()
    {
      #region Map to LowPinCount
      bool bResult = false;
      #endregion // Map to LowPinCount


      if (IsSupported == false)
      {
        return bResult;
      }

      if (m_liquidSensorReader == null)
      {
        IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT879X).Find(out m_liquidSensorReader);
      }
      if (m_liquidSensorReader == null)
      {
        return bResult;
      }

      bResult = m_liquidSensorReader.ClearLeakOutBit();
      return bResult;
    }

    /// <summary>
    /// pCurrentAdcValue stays 0 when the board is unsupported or the reader cannot be found.
    /// </summary>
    public bool ReadValue(out int pCurrentAdcValue)
    {
      #region Map to LowPinCount
      bool bResult = false;
      #endregion // Map to LowPinCount


      pCurrentAdcValue = 0;


      if (IsSupported == false)
      {
        return bResult;
      }

      if (m_liquidSensorReader == null)
      {
        IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT879X).Find(out m_liquidSensorReader);
      }
      if (m_liquidSensorReader == null)
      {
        return bResult;
      }

      bResult = m_liquidSensorReader.ReadValue(out pCurrentAdcValue);
      return bResult;
    }

    /// <summary>
    /// Only the group IDs listed here count as boards with a liquid sensor; any other group leaves
    /// IsSupported false.
    /// </summary>
    private bool CheckSupported(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification healthid)
    {
      bool bResult = false;

      if (
          (healthid == MotherboardGroupIdentification.GroupID_GA_Z390_Aorus_Waterforce) ||
          (healthid == MotherboardGroupIdentification.GroupID_GA_X299G_Aorus_Waterforce) ||
          (healthid == MotherboardGroupIdentification.GroupID_GA_Z490_Aorus_Waterforce_X) ||
          (healthid == MotherboardGroupIdentification.GroupID_GA_Z590_Aorus_Xtreme_Waterforce) ||
          (healthid == MotherboardGroupIdentification.GroupID_GA_Z690_Aorus_Xtreme_Waterforce) ||
          (healthid == MotherboardGroupIdentification.GroupID_X599_Aorus_Pro_WiFi)
         )
      {
        bResult = true;
      }
      else
      {
        bResult = false;
      }

      return bResult;
    }

    #region Class Dependency
    /// <summary>
    /// Only a single AMD group ID is accepted.
    /// </summary>
    private bool CheckSupported(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthid)
    {
      bool bResult = false;

      if (healthid == AmdMotherboardGroupIdentification.GroupID_X399_Aorus_Xtreme)
      {
        bResult = true;
      }
      else
      {
        bResult = false;
      }

      return bResult;
    }
    #endregion // Class Dependency
  }
}
