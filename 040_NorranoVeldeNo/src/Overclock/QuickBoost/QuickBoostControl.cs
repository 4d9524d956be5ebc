/*
 * Picks one processor-specific quick boost implementation during construction, then forwards level
 * changes and frequency queries to it, keeping the last successfully set level in CurrentLevel.
 * Setup reads the vendor and signature and sets RealTimeOverclock from a code-name range check.
 * InitMemberObjects then picks an Intel class by code name, or an AMD class by socket and code
 * name. For Intel, a matching ratio class also fills IsTurboModeSupported and FlexRatio. Once a
 * manager exists, its current level and IsSupport flag are copied in; any exception during setup
 * is swallowed and the properties go back to their defaults.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    using Common;
    using Common.Overclock.QuickBoost;
    using Norrano.VeldeNo.Overclock.QuickBoost.Amd;
    using Norrano.VeldeNo.Overclock.QuickBoost.Intel;
    using Norrano.VeldeNo.Processor.Intel.Ratio;
    using Norrano.Processor;
    using Norrano.Processor.Amd;
    using Norrano.Processor.Intel;

    /// <summary>
    /// An interface class for all of quick boosts.
    /// </summary>
    [System.Serializable]
    public class QuickBoostControl : IQuickBoostControl
    {
        #region - Members -
        /// <summary>
        /// Base class for every quick boost object.
        /// </summary>
        private QuickBoostBase m_quickBoostMgr = null;
        #endregion

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public QuickBoostControl()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public QuickBoostControl(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            // Defaults are set before InitObjects so that an early return or a caught exception
            // there leaves every property at a known value.
            m_quickBoostMgr = null;
            
            ProfileDirectory = string.Empty;
            IsSupported = false;
            IsTurboModeSupported = false;
            CurrentLevel = QuickBoostLevels.Normal;
            FlexRatio = 0;
            RealTimeOverclock = false;

            // The two managers may be null, as the parameterless constructor passes; they are only
            // handed on to the chosen implementation.
            InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
        }

        #region - Properties -
        /// <summary>
        /// Gets or sets folder of EC flie.
        /// </summary>
        public string ProfileDirectory { get; set; }

        /// <summary>
        /// Gets the [IsSupported].
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Gets the turbo mode support status.
        /// </summary>
        public bool IsTurboModeSupported { get; protected set; }

        /// <summary>
        /// Gets the current level.
        /// </summary>
        public QuickBoostLevels CurrentLevel { get; protected set; }

        /// <summary>
        /// Gets the flex ratio.
        /// </summary>
        public uint FlexRatio { get; protected set; }

        /// <summary>
        /// Gets or sets the RealTimeOverclock, which indicates whether the processor supports real time overclock.
        /// </summary>
        public bool RealTimeOverclock { get; protected set; }
        #endregion

        #region - Methods -
        /// <summary>
        /// Sets the specified level.
        /// </summary>
        /// <param name="newLevel">The new level.</param>
        public void SetLevel(QuickBoostLevels newLevel)
        {
            try
            {
                // When InitObjects left no manager, this dereferences null and throws
                // NullReferenceException; IsSupported is false in that case.
                m_quickBoostMgr.SetLevel(newLevel);
                // Updated only after the manager call returns, so a thrown exception leaves
                // CurrentLevel at its previous value.
                CurrentLevel = newLevel;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the original CPU frequency.
        /// </summary>
        /// <param name="pFrequency">The p frequency.</param>
        public void GetOriginalCpuFrequency(out float pFrequency)
        {
            try
            {
                // Pure pass-through; the frequency comes entirely from the processor-specific
                // manager.
                m_quickBoostMgr.GetOriginalCpuFrequency(out pFrequency);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Estermation the CPU frequency.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="pFrequency">The p frequency.</param>
        public void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            try
            {
                // The estimate for a level is computed by the manager; nothing here checks that
                // the level is valid for this processor.
                m_quickBoostMgr.GetCpuFrequencyEstermation(level, out pFrequency);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the specified level without reboot.
        /// </summary>
        /// <param name="newLevel">The new level.</param>
        public void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            try
            {
                m_quickBoostMgr.SetLevel_RealTime(newLevel);
                // Same ordering as SetLevel: CurrentLevel changes only after the real-time call
                // succeeds.
                CurrentLevel = newLevel;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region - Internal -
        /// <summary>
        /// Public, so it can be called again; the manager field is not cleared first, so a second
        /// call that matches no case keeps the previous manager.
        /// </summary>
        public void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            QuickBoostLevels eLevel = QuickBoostLevels.Normal;
            // Intel is the starting value, but it is overwritten by the detection call that
            // follows.
            ProcessorVendors vendorType = ProcessorVendors.Intel;
            uint processorSignature = 0;
            IntelCodeNames IntelCode = IntelCodeNames.UNKNOWN;

            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendorType, out processorSignature);
                if(vendorType == ProcessorVendors.Intel)
                {
                    IntelCPUParser.ToCodeName(processorSignature, out IntelCode);
                    // Relies on the declaration order of IntelCodeNames: every code name from
                    // HASWELLE to RAPTORLAKE, or from ARROWLAKE to BARTELEMO, counts as real-time
                    // capable.
                    if(IntelCode >= IntelCodeNames.HASWELLE && IntelCode <= IntelCodeNames.RAPTORLAKE
                        ||IntelCode >= IntelCodeNames.ARROWLAKE && IntelCode <= IntelCodeNames.BARTELEMO)
                    {
                        RealTimeOverclock = true;
                    }
                    else
                    {
                        RealTimeOverclock = false;
                    }
                }
                else
                {
                    // Any vendor other than Intel goes through the AMD parser here, even though
                    // InitMemberObjects creates a manager only for Intel and Amd.
                    AmdCodeNames AmdCode;
                    AmdCPUParser.ToCodeName(processorSignature, out AmdCode);
                    // Likewise depends on AmdCodeNames order, taking the inclusive range
                    // RAVENRIDGE to VANGOGH.
                    if (AmdCode >= AmdCodeNames.RAVENRIDGE && AmdCode <= AmdCodeNames.VANGOGH)
                    {
                        RealTimeOverclock = true;
                    }
                    else
                    {
                        RealTimeOverclock = false;
                    }
                }

                // Initialize quick boost manager
                InitMemberObjects(vendorType, processorSignature, oOverclockBasicManager, oOverclockAdvancedManager);
                // Null when the vendor or code name matched no case, in which case IsSupported
                // stays false and CurrentLevel stays Normal.
                if(m_quickBoostMgr == null)
                {
                    // If have no quick boost manager quit now
                    return;
                }

                // Get current level
                m_quickBoostMgr.GetLevel(out eLevel);
                
                // The level comes from the manager's own GetLevel, so the starting value reflects
                // stored state rather than the Normal default.
                CurrentLevel = eLevel;
                // IsSupported mirrors the manager's flag, so a manager that exists but reports no
                // support still gives false.
                IsSupported = m_quickBoostMgr.IsSupport;                
            }
            catch 
            {
                // Catches anything from detection or creation, including rethrows from the Init
                // methods; m_quickBoostMgr is not reset, so a manager built before the failure
                // stays while IsSupported reads false.
                IsSupported = false;
                CurrentLevel = QuickBoostLevels.Normal;
                IsTurboModeSupported = false;
                FlexRatio = 0;
                RealTimeOverclock = false;
            }
        }

        /// <summary>
        /// Vendors other than Intel and Amd match no case and leave the manager unset.
        /// </summary>
        private void InitMemberObjects(ProcessorVendors processorVendor, uint processorSignature, OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    InitIntelObject(oOverclockBasicManager, oOverclockAdvancedManager, processorSignature);
                    break;
                case ProcessorVendors.Amd:
                    InitAmdObject(oOverclockBasicManager, oOverclockAdvancedManager, processorSignature);
                    break;
            }
        }

        private void InitIntelObject(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager, uint processorSignature)
        {
            IntelCpuRatio ratioMgr = null;
            IntelCodeNames codeName = IntelCodeNames.UNKNOWN;

            try
            {
                IntelCPUParser.ToCodeName(processorSignature, out codeName);
                // Several code names share a ratio class, for example KABYLAKE and COFFEELAKE use
                // IntelCpuRatioSkylake and ROCKETLAKE uses IntelCpuRatioCometlake; SANDYBRIDGE_E
                // is paired with the IvyBridge quick boost class.
                switch (codeName)
                {
                    case IntelCodeNames.SANDYBRIDGE:
                    case IntelCodeNames.IVYBRIDGE:
                        m_quickBoostMgr = new QuickBoostIntelSandyBridge();
                        ratioMgr = new IntelCpuRatio();
                        break;
                    case IntelCodeNames.IVYBRIDGE_E:
                    case IntelCodeNames.SANDYBRIDGE_E:
                        m_quickBoostMgr = new QuickBoostIntelIvyBridge();
                        ratioMgr = new IntelCpuRatioIvyBridge();
                        break;
                    case IntelCodeNames.HASWELL:
                        // Haswell through Broadwell implementations take only the advanced
                        // manager; Skylake and later take both.
                        m_quickBoostMgr = new QuickBoostIntelHaswell(oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioHaswell();
                        break;
                    case IntelCodeNames.HASWELLE:
                        m_quickBoostMgr = new QuickBoostIntelHaswellE(oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioHaswellE();
                        break;
                    case IntelCodeNames.BROADWELL:
                        m_quickBoostMgr = new QuickBoostIntelBroadwellE(oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioBroadwellE();
                        break;
                    case IntelCodeNames.SKYLAKE:
                        m_quickBoostMgr = new QuickBoostIntelSkylake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioSkylake();
                        break;
                    case IntelCodeNames.KABYLAKE:
                        m_quickBoostMgr = new QuickBoostIntelKabylake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioSkylake();
                        break;
                    case IntelCodeNames.KABYLAKE_X:
                        m_quickBoostMgr = new QuickBoostIntelKabylakeX(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioKabylakeX();
                        break;
                    case IntelCodeNames.SKYLAKE_X:
                        m_quickBoostMgr = new QuickBoostIntelSkylakeX(oOverclockBasicManager, oOverclockAdvancedManager);
                        // The ratio object comes from the shared IntelCpuRatioFind instance rather
                        // than a direct construction.
                        IntelCpuRatioFind.Instance.Initialize(codeName, out ratioMgr);
                        break;
                    case IntelCodeNames.COFFEELAKE:
                        m_quickBoostMgr = new QuickBoostIntelCoffeelake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioSkylake();
                        break;
                    case IntelCodeNames.COMETLAKE:
                        m_quickBoostMgr = new QuickBoostIntelCometlake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioCometlake();
                        break;
                    case IntelCodeNames.ROCKETLAKE:
                        m_quickBoostMgr = new QuickBoostIntelRocketlake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioCometlake();
                        break;
                    case IntelCodeNames.ALDERLAKE:
                        m_quickBoostMgr = new QuickBoostIntelAlderlake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioAlderlake();
                        break;
                    case IntelCodeNames.RAPTORLAKE:
                        m_quickBoostMgr = new QuickBoostIntelRaptorlake(oOverclockBasicManager, oOverclockAdvancedManager);
                        ratioMgr = new IntelCpuRatioRaptorlake();
                        break;
                    case IntelCodeNames.ARROWLAKE:
                        // For ARROWLAKE and BARTELEMO only the ratio object is created, so turbo
                        // support and flex ratio are filled in while the quick boost manager stays
                        // unset.
                        ratioMgr = new IntelCpuRatioArrowlake();
                        break;
                    case IntelCodeNames.BARTELEMO:
                        ratioMgr = new IntelCpuRatioNovalake();
                        break;
                    default:
                        // IsSupported is already false from the constructor; ratioMgr stays null,
                        // so the check below returns early.
                        IsSupported = false;
                        break;
                }

                // Without a ratio object IsTurboModeSupported and FlexRatio keep their defaults of
                // false and 0.
                if (ratioMgr == null)
                {
                    return;
                }
                               
                // Both values are read from the ratio object's properties right after it is
                // created.
                IsTurboModeSupported = ratioMgr.TurboModeSupport;
                FlexRatio = ratioMgr.FlexRatio;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only the manager is chosen here; AMD never sets IsTurboModeSupported or FlexRatio, so
        /// they stay false and 0.
        /// </summary>
        private void InitAmdObject(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager, uint processorSignature)
        {
            AmdCodeNames codeName = AmdCodeNames.UNKNOWN;
            AmdSocketTypes socketType = AmdSocketTypes.UNKNOWN;
            try
            {
                // Uses the overload that also returns the socket type, since the choice below is
                // keyed first on socket and then on code name.
                AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
                switch (socketType)
                {
                    case AmdSocketTypes.FM2:
                    case AmdSocketTypes.FM2Plus:
                        // The else-if is the exact complement of this test, so every FM2 or
                        // FM2Plus processor gets one of the two classes: KAVERI or KABINI gets
                        // Fm2Plus, anything else Fm2.
                        if ((codeName != AmdCodeNames.KAVERI) && (codeName != AmdCodeNames.KABINI))
                        {                          
                            m_quickBoostMgr = new QuickBoostAmdFm2(oOverclockAdvancedManager);
                        }
                        else if ((codeName == AmdCodeNames.KAVERI) || (codeName == AmdCodeNames.KABINI))
                        {
                            m_quickBoostMgr = new QuickBoostAmdFm2Plus(oOverclockAdvancedManager);
                        }
                        
                        break;
                    case AmdSocketTypes.AM3:
                    case AmdSocketTypes.AM3Plus:
                        m_quickBoostMgr = new QuickBoostAmdAm3Plus(oOverclockAdvancedManager);
                        break;
                    case AmdSocketTypes.AM4:
                        // RENOIR and CEZANNE share one class; AM4 code names other than these,
                        // MATISSE and VERMEER fall to the generic Am4 class.
                        if(codeName == AmdCodeNames.RENOIR || codeName == AmdCodeNames.CEZANNE)
                        {
                            m_quickBoostMgr = new QuickBoostAmdRenoir(oOverclockBasicManager, oOverclockAdvancedManager);

                        }
                        else if(codeName == AmdCodeNames.MATISSE)
                        {
                            m_quickBoostMgr = new QuickBoostAmdMatisse(oOverclockBasicManager, oOverclockAdvancedManager);
                        }
                        else if(codeName == AmdCodeNames.VERMEER)
                        {
                            m_quickBoostMgr = new QuickBoostAmdVermeer(oOverclockBasicManager, oOverclockAdvancedManager);
                        }
                        else
                        {
                            m_quickBoostMgr = new QuickBoostAmdAm4(oOverclockBasicManager, oOverclockAdvancedManager);
                        }
                        break;
                    case AmdSocketTypes.AM4_TYPE_2:
                        m_quickBoostMgr = new QuickBoostAmdAm4Type2(oOverclockBasicManager, oOverclockAdvancedManager);
                        break;
                    case AmdSocketTypes.AM5:
                        // Unlike the AM4 classes, the AM5 class receives only the advanced
                        // manager.
                        m_quickBoostMgr = new QuickBoostAmdAM5(oOverclockAdvancedManager);
                        break;
                    default:
                        // Unlisted sockets leave the manager unset, so InitObjects returns early
                        // with support off.
                        IsSupported = false;
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
