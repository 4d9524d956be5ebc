/*
 * Reports and programs the high-amperage fan header: the constructor detects the processor vendor
 * and motherboard group once and fixes IsSupported and GroupNumber. Every hardware accessor then
 * passes the same three gates: support, a lazily created header manager from the IT879X finder,
 * and a non-null manager. Only then is the call forwarded, and it returns 0, -1 or false when a
 * gate fails. GetInfo works apart from the hardware path: it builds the board's fan placement list
 * and takes the title and minimum duty cycle of the entry marked as the high-amperage header.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
  using System;
  using System.Collections.Generic;
  using Common.CoolingDevice.Fan;
  using LowPinCount.ITE;
  using LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

  using LowPinCount.ITE.Data.Fan;
  using Mainboard.GroupNumber.Intel;
  using Processor;
  using Intel;
  using Intel.IT86XX.FanArrangement;
  using Common.Mainboard.GroupNumber.Intel;

  #region Class Dependency
  using Common.Mainboard.GroupNumber.Amd;
  using Amd;
  #endregion // Class Dependency

  [Serializable]
  public class HighAmperageFanHeaderManagement : IHighAmperageFanHeaderManagement
  {
    /// <summary>
    /// Created on the first accessor call that needs the header manager and kept afterwards, so
    /// later lookups reuse one finder.
    /// </summary>
    private IT8XXXFinder m_superioFinder = null;
    /// <summary>
    /// Stays null until a finder lookup succeeds; once set it is cached for the object's lifetime
    /// and every later call skips the lookup.
    /// </summary>
    private ITH2RamHighAmperageFanHeader m_highAmperageFanHeaderManager = null;

    public bool IsSupported { get; protected set; }
    public ulong GroupNumber { get; protected set; }


    /// <summary>
    /// Detection runs only here; IsSupported and GroupNumber have protected setters, so later board
    /// state is not re-read. GroupNumber can be nonzero even when IsSupported is false, because
    /// InitIntelObjects reports the read group number on its early-return paths too.
    /// </summary>
    public HighAmperageFanHeaderManagement()
    {
      bool bIsSupported = false;
      ulong currentGroupNumber = 0;


      IsSupported = false;
      GroupNumber = 0;


      InitObjects(out bIsSupported, out currentGroupNumber);
      IsSupported = bIsSupported;
      GroupNumber = currentGroupNumber;
    }

    /// <summary>
    /// A result of 0 means the version could not be read (unsupported board or header manager not
    /// found), not that the firmware reports version 0.
    /// </summary>
    public int MainVersion
    {
      get
      {
        int nMainVersion = 0;


        if (IsSupported == false)
        {
          return nMainVersion;
        }

        if (InitITH2RamHighAmperageFanHeaderObject() == false)
        {
          return nMainVersion;
        }

        if (m_highAmperageFanHeaderManager == null)
        {
          return nMainVersion;
        }

        nMainVersion = m_highAmperageFanHeaderManager.MainVersion;
        return nMainVersion;
      }
    }

    /// <summary>
    /// Same gating and 0 fallback as MainVersion; the two values are read on separate calls, each
    /// going through the lazy lookup.
    /// </summary>
    public int SubVersion
    {
      get
      {
        int nSubVersion = 0;


        if (IsSupported == false)
        {
          return nSubVersion;
        }

        if (InitITH2RamHighAmperageFanHeaderObject() == false)
        {
          return nSubVersion;
        }

        if (m_highAmperageFanHeaderManager == null)
        {
          return nSubVersion;
        }

        nSubVersion = m_highAmperageFanHeaderManager.SubVersion;
        return nSubVersion;
      }
    }

    /// <summary>
    /// Defaults to -1 instead of 0 so a caller can tell "no address available" from a real address
    /// value of 0.
    /// </summary>
    public int SMBusSlaveaddress
    {
      get
      {
        int nSMBusSlaveaddress = -1;


        if (IsSupported == false)
        {
          return nSMBusSlaveaddress;
        }

        if (InitITH2RamHighAmperageFanHeaderObject() == false)
        {
          return nSMBusSlaveaddress;
        }

        if (m_highAmperageFanHeaderManager == null)
        {
          return nSMBusSlaveaddress;
        }

        nSMBusSlaveaddress = m_highAmperageFanHeaderManager.SMBusSlaveaddress;
        return nSMBusSlaveaddress;
      }
    }

    /// <summary>
    /// Uses the same -1 sentinel as SMBusSlaveaddress when any gate fails.
    /// </summary>
    public int SMBusVoltageControlIndex
    {
      get
      {
        int nSMBusVCIndex = -1;


        if (IsSupported == false)
        {
          return nSMBusVCIndex;
        }

        if (InitITH2RamHighAmperageFanHeaderObject() == false)
        {
          return nSMBusVCIndex;
        }

        if (m_highAmperageFanHeaderManager == null)
        {
          return nSMBusVCIndex;
        }

        nSMBusVCIndex = m_highAmperageFanHeaderManager.SMBusVoltageControlIndex;
        return nSMBusVCIndex;
      }
    }

    /// <summary>
    /// Returns false both when the header is disabled and when it cannot be reached, so the two
    /// cases are indistinguishable here.
    /// </summary>
    public bool IsEnable()
    {
      bool bResult = false;


      if (IsSupported == false)
      {
        return bResult;
      }

      if (InitITH2RamHighAmperageFanHeaderObject() == false)
      {
        return bResult;
      }

      if (m_highAmperageFanHeaderManager == null)
      {
        return bResult;
      }

      bResult = m_highAmperageFanHeaderManager.IsEnable();
      return bResult;
    }

    /// <summary>
    /// Both outputs are set to 0 and false before any gate, so they hold those values on every
    /// failure path; a failed lazy lookup's false is returned as is.
    /// </summary>
    public bool ReadPwm2VoltageControlRegister(
                                               out int pCurrentChannelSelection,
                                               out bool pbEnableFanPwm2VoltageControl
                                              )
    {
      bool bResult = false;


      pCurrentChannelSelection = 0;
      pbEnableFanPwm2VoltageControl = false;

      if (IsSupported == false)
      {
        return bResult;
      }

      bResult = InitITH2RamHighAmperageFanHeaderObject();
      if (bResult == false)
      {
        return bResult;
      }

      if (m_highAmperageFanHeaderManager == null)
      {
        return bResult;
      }

      bResult = m_highAmperageFanHeaderManager.ReadPwm2VoltageControlRegister(
                                                                              out pCurrentChannelSelection,
                                                                              out pbEnableFanPwm2VoltageControl
                                                                             );
      return bResult;
    }

    /// <summary>
    /// The channel selection and enable flag are passed on unchanged; this wrapper adds only the
    /// support and lookup gates.
    /// </summary>
    public bool WritePwm2VoltageControlRegister(
                                                int newChannelSelection,
                                                bool bEnableFanPwm2VoltageControl
                                               )
    {
      bool bResult = false;


      if (IsSupported == false)
      {
        return bResult;
      }

      bResult = InitITH2RamHighAmperageFanHeaderObject();
      if (bResult == false)
      {
        return bResult;
      }

      if (m_highAmperageFanHeaderManager == null)
      {
        return bResult;
      }

      bResult = m_highAmperageFanHeaderManager.WritePwm2VoltageControlRegister(
                                                                               newChannelSelection,
                                                                               bEnableFanPwm2VoltageControl
                                                                              );
      return bResult;
    }

    /// <summary>
    /// A null list returns false without anything else happening. A non-null list is cleared before
    /// the support check, so a three-item list passed on an unsupported board comes back empty with
    /// false.
    /// </summary>
    public bool Read(ref List<int> pCurrentPwm2VoltageSettings)
    {
      bool bResult = false;


      if (pCurrentPwm2VoltageSettings == null)
      {
        return bResult;
      }
      if (pCurrentPwm2VoltageSettings.Count > 0)
      {
        pCurrentPwm2VoltageSettings.Clear();
      }

      if (IsSupported == false)
      {
        return bResult;
      }

      bResult = InitITH2RamHighAmperageFanHeaderObject();
      if (bResult == false)
      {
        return bResult;
      }

      if (m_highAmperageFanHeaderManager == null)
      {
        return bResult;
      }

      bResult = m_highAmperageFanHeaderManager.Read(ref pCurrentPwm2VoltageSettings);
      return bResult;
    }

    /// <summary>
    /// The settings list is forwarded as given once the support and lookup gates pass.
    /// </summary>
    public bool Write(List<int> newPwm2VoltageSettings)
    {
      bool bResult = false;


      if (IsSupported == false)
      {
        return bResult;
      }

      bResult = InitITH2RamHighAmperageFanHeaderObject();
      if (bResult == false)
      {
        return bResult;
      }

      if (m_highAmperageFanHeaderManager == null)
      {
        return bResult;
      }

      bResult = m_highAmperageFanHeaderManager.Write(newPwm2VoltageSettings);
      return bResult;
    }

    /// <summary>
    /// Detects the processor vendor again on each call and casts the stored GroupNumber to that
    /// vendor's group enum before looking up the title. Vendors other than ProcessorVendors.Intel
    /// and ProcessorVendors.AMD match no case, so the outputs stay empty and 0 and the result is
    /// false.
    /// </summary>
    public bool GetInfo(out string pCurrentTitle, out int pMinimumDutyCyclePercentage)
    {
      bool bResult = false;
      ProcessorVendors currentProcessorVendors = ProcessorVendors.Intel;
      uint numberOfPreparationCores = 0;

      #region Class Dependency
      MotherboardGroupIdentification intelGN = MotherboardGroupIdentification.DEFAULT;
      AmdMotherboardGroupIdentification amdGN = AmdMotherboardGroupIdentification.DEFAULT;
      #endregion // Class Dependency


      pCurrentTitle = String.Empty;
      pMinimumDutyCyclePercentage = 0;

      if (IsSupported == false)
      {
        return bResult;
      }


      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendors, out numberOfPreparationCores);
      switch (currentProcessorVendors)
      {
        case (ProcessorVendors.Intel):
          intelGN = (MotherboardGroupIdentification)GroupNumber;
          bResult = RetrieveTitle4HighAmperageFanHeader(intelGN, out pCurrentTitle, out pMinimumDutyCyclePercentage);
          break;
          #region Class Dependency
        case (ProcessorVendors.AMD):
          amdGN = (AmdMotherboardGroupIdentification)GroupNumber;
          bResult = RetrieveTitle4HighAmperageFanHeader(amdGN, out pCurrentTitle, out pMinimumDutyCyclePercentage);
          break;
          #endregion // Class Dependency
      }

      return bResult;
    }

    #region Access Methods
    /// <summary>
    /// Dispatches detection by processor vendor; an unrecognized vendor leaves both outputs at
    /// false and 0.
    /// </summary>
    private void InitObjects(out bool pbSupported, out ulong pGroupNumber)
    {
      ProcessorVendors currentProcessorVendors = ProcessorVendors.Intel;
      uint numberOfPreparationCores = 0;


      pbSupported = false;
      pGroupNumber = 0;


      ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendors, out numberOfPreparationCores);
      switch (currentProcessorVendors)
      {
        case (ProcessorVendors.Intel):
          InitIntelObjects(out pbSupported, out pGroupNumber);
          break;
        case (ProcessorVendors.AMD):
          InitAmdObjects(out pbSupported, out pGroupNumber);
          break;
      }
    }

    /// <summary>
    /// Reads the group number and accepts it only if it is at least 65535 and recognized by the
    /// identifier. The return value reports that the read succeeded, while pbSupported separately
    /// reports whether the board is on the high-amperage list, so true can come with pbSupported
    /// false.
    /// </summary>
    private bool InitIntelObjects(out bool pbSupported, out ulong pCurrentGroupNumber)
    {
      bool bResult = false;
      MotherboardGroupIdentifier mbgn = null;
      ulong currentGroupNumber = 0;
      MotherboardGroupIdentification intelGN = MotherboardGroupIdentification.DEFAULT;


      pbSupported = false;
      pCurrentGroupNumber = 0;

      try
      {
        mbgn = MotherboardGroupIdentifier.Instance;
        mbgn.GetGroupNumber(true, out currentGroupNumber);
        if (currentGroupNumber < 65535)
        {
          return bResult;
        }

        if (mbgn.IsSupport(currentGroupNumber) == false)
        {
          return bResult;
        }
        intelGN = (MotherboardGroupIdentification)currentGroupNumber;
        pbSupported = CheckSupport4IntelPlatform(intelGN);
        pCurrentGroupNumber = currentGroupNumber;
        bResult = true;
      }
      catch
      {
        // Any exception from the group lookup is absorbed and reported as false with pbSupported
        // left false.
        bResult = false;
      }
      finally
      {
        // Runs on every exit, including the early returns, so a read group number of 100 yields
        // false while pCurrentGroupNumber still comes back as 100.
        if (pCurrentGroupNumber == 0)
        {
          pCurrentGroupNumber = currentGroupNumber;
        }
      }

      return bResult;
    }

    /// <summary>
    /// Only the group IDs listed here make the class supported; for any other board every accessor
    /// returns its fallback value.
    /// </summary>
    private bool CheckSupport4IntelPlatform(MotherboardGroupIdentification targetGroupNumber)
    {
      bool bResult = false;

      if (
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Designare_Ex) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_5) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Xtreme) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_K7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Master) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Ultra_Gaming) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Gaming_7_Pro) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Gaming_7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z370_Aorus_Gaming_7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z370_Aorus_Ultra_Gaming)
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

    /// <summary>
    /// Picks the fan placement manager for the board family, fills a fresh list from it, and reads
    /// the high-amperage entry. A group that matches no family returns false with an empty title
    /// and 0.
    /// </summary>
    private bool RetrieveTitle4HighAmperageFanHeader(
                                                     MotherboardGroupIdentification targetGroupNumber,
                                                     out string pFanControlTitle,
                                                     out int pMinimumDutyCyclePercentage
                                                    )
    {
      bool bResult = false;
      IntelBaseFanControlPlacementManagement fanControlArrangementManager = null;
      List<FanControlPlacement> currentFanControlPlacements = null;
      int nIndex = 0;


      pFanControlTitle = String.Empty;
      pMinimumDutyCyclePercentage = 0;


      if (IsSupported == false)
      {
        return bResult;
      }


      if (
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Designare_Ex) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_5) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Xtreme) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Gaming_K7) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Master) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Aorus_Ultra_Gaming) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Gaming_7_Pro) ||
          (targetGroupNumber == MotherboardGroupIdentification.GroupID_X299_Gaming_7)
         )
      {
        fanControlArrangementManager = new IntelX299SeriesFanControlPlacementManagement(targetGroupNumber);
      }
      else if (
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_A1X_Z299_Aorus_Gaming_7) ||
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_A1X_Z299X_Gaming_7)
              )
      {
        fanControlArrangementManager = new IntelA1XSeriesFanControlPlacementManagement(targetGroupNumber);
      }
      else if (
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z370_Aorus_Gaming_7) ||
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z370_Aorus_Ultra_Gaming)
              )
      {
        fanControlArrangementManager = new Intel300SeriesFanControlPlacementManagement(targetGroupNumber);
      }
      else if (
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z390_Aorus_Master) ||
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_GA_Z390_Aorus_Waterforce) ||
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z390_Aorus_Xtreme) ||
               (targetGroupNumber == MotherboardGroupIdentification.GroupID_Z390_Designare)
              )
      {
        fanControlArrangementManager = new Intel390SeriesFanControlPlacementManagement(targetGroupNumber);
      }
      else
      {
        fanControlArrangementManager = null;
      }
      if (fanControlArrangementManager == null)
      {
        return bResult;
      }


      currentFanControlPlacements = new List<FanControlPlacement>();
      fanControlArrangementManager.Get(ref currentFanControlPlacements);
      if (currentFanControlPlacements.Count == 0)
      {
        return bResult;
      }
      // True from here on even if no entry is marked as the high-amperage header, in which case
      // the caller gets true with an empty title and 0.
      bResult = true;


      // IndexOfHighAmperageFanHeader returns -1 when no entry in the list is marked as the
      // high-amperage header.
      nIndex = FanControlPlacementFinder.IndexOfHighAmperageFanHeader(currentFanControlPlacements);
      if (nIndex == -1)
      {
        return bResult;
      }

      pFanControlTitle = currentFanControlPlacements[nIndex].Title;
      pMinimumDutyCyclePercentage = currentFanControlPlacements[nIndex].HighAmpFanHeaderInfo.MinimumDutyCyclePercentage;
      return bResult;
    }

    #region Class Dependency
    private bool InitAmdObjects(out bool pbSupported, out ulong pCurrentGroupNumber)
    {
      bool bResult = false;
      pbSupported = false;
      pCurrentGroupNumber = 0;

      return bResult;
    }

    private bool CheckSupport4AmdPlatform(AmdMotherboardGroupIdentification targetGroupNumber)
    {
      return false;
    }

    private bool RetrieveTitle4HighAmperageFanHeader(
                                                     AmdMotherboardGroupIdentification targetGroupNumber,
                                                     out string pFanControlTitle,
                                                     out int pMinimumDutyCyclePercentage
                                                    )
    {
      bool bResult = false;
      AmdBaseFanControlPlacementManagement fanControlArrangementManager = null;
      List<FanControlPlacement> currentFanControlPlacements = null;
      int nIndex = 0;


      pFanControlTitle = String.Empty;
      pMinimumDutyCyclePercentage = 0;


      if (IsSupported == false)
      {
        return bResult;
      }


      fanControlArrangementManager = null;
      if (fanControlArrangementManager == null)
      {
        return bResult;
      }

      currentFanControlPlacements = new List<FanControlPlacement>();
      fanControlArrangementManager.Get(ref currentFanControlPlacements);
      if (currentFanControlPlacements.Count == 0)
      {
        return bResult;
      }
      bResult = true;


      nIndex = FanControlPlacementFinder.IndexOfHighAmperageFanHeader(currentFanControlPlacements);
      if (nIndex == -1)
      {
        return bResult;
      }

      pFanControlTitle = currentFanControlPlacements[nIndex].Title;
      pMinimumDutyCyclePercentage = currentFanControlPlacements[nIndex].HighAmpFanHeaderInfo.MinimumDutyCyclePercentage;
      return bResult;
    }
    #endregion // Class Dependency

    /// <summary>
    /// Returns true at once when the manager is cached; otherwise the finder is made once and its
    /// Find result is returned. A failed Find leaves the field null, so the next accessor call
    /// tries again.
    /// </summary>
    private bool InitITH2RamHighAmperageFanHeaderObject()
    {
      bool bResult = false;


      if (m_highAmperageFanHeaderManager != null)
      {
        bResult = true;
        return bResult;
      }

      if (m_superioFinder == null)
      {
        m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT879X);
      }

      bResult = m_superioFinder.Find(out m_highAmperageFanHeaderManager);
      return bResult;
    }
    #endregion // Access Methods
  }
}
