/*
 * Decides whether quick boost is offered on a Cezanne processor board and prepares the objects
 * that apply it, reusing the level logic inherited from QuickBoostAmdRenoir. Construction builds
 * the setup-table, overclock and ratio managers and then runs two checks in order. First the
 * mainboard group must map to A520, B550 or X570. Only then is the setup table loaded and the BCLK
 * range checked for enough headroom above its default. Any failure leaves IsSupport false.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    internal class QuickBoostAmdCezanne : QuickBoostAmdRenoir
    {
        // Private data members
        private TuningConfigDataConverter m_tcdConverter;
        private OverclockBasicControl m_overclockBasicMgr;

        //AM4 Cezanne just support 500 series
        bool bIs500Series;

        #region Public methods
        /// <summary>
        /// Passing two nulls makes the main constructor create both managers itself from the shared
        /// setup table.
        /// </summary>
        public QuickBoostAmdCezanne()
            : this(null, null)
        {
        }

        public QuickBoostAmdCezanne(OverclockAdvancedControl oOverclockAdvancedManager)
            : this(null, oOverclockAdvancedManager)
        {
        }

        /// <summary>
        /// An exception from InitObjects is swallowed here, so a half-built object simply reports
        /// IsSupport false instead of failing construction.
        /// </summary>
        public QuickBoostAmdCezanne(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            try
            {
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                IsSupport = false;
            }
        }
        #endregion      
        
        
        #region Private methods
        /// <summary>
        /// The setup-table singleton is fetched first because both managers and the Cezanne ratio
        /// object are built from it. The board check must run before CheckSupportStatus, which is
        /// skipped on any non-500-series board.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            m_overclockMgr = ((oOverclockAdvancedManager != null) ? oOverclockAdvancedManager : new OverclockAdvancedControl(m_ezSetupTableMgr));
            m_ezSetupDatas = new List<TuningConfigData>();
            m_tcdConverter = new TuningConfigDataConverter();
            m_overclockBasicMgr = ((oOverclockBasicManager != null) ? oOverclockBasicManager : new OverclockBasicControl(m_ezSetupTableMgr));

            if (oOverclockBasicManager != null)
            {
                m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {               
                m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4Cezanne(m_ezSetupTableMgr);
            // XmpMode and MemorySpeed are set to zero here instead of being read from the memory
            // settings.
            Unlocked = true;
            XmpMode = 0;
            MemorySpeed = 0;

            bIs500Series = CheckIs500Series();

            if (bIs500Series)
            {
                IsSupport = CheckSupportStatus();
            }
            else
            {
                IsSupport = false;
            }
        }
        /// <summary>
        /// Maps the board's group number to a platform ID and accepts only A520, B550 and X570. A
        /// missing setup table, or any exception from the lookup, yields false.
        /// </summary>
        private bool CheckIs500Series()
        {
            
            bool bRet = false;
            ulong iGroupNum = 0;
            Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs groupId = 0;

            if(null == m_ezSetupTableMgr)
            {
                return bRet;
            }

            try
            {
                Norrano.SystemInformation.Mainboard.MotherboardGroupNumber.Instance.GetGroupNumber(out iGroupNum);
                Norrano.SystemInformation.Mainboard.MotherboardGroupConverter.To(iGroupNum, out groupId);

                if ((groupId == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.A520) ||
                      (groupId == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.B550) ||
                      (groupId == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.X570))
                {
                    bRet = true;
                }

                return bRet;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }
        /// <summary>
        /// Returns true only when the BCLKFrequencyRange1 setup item allows a maximum at least a
        /// fixed step above its default. A missing table, a B450 group, no such item, or an
        /// exception all give false.
        /// </summary>
        private bool CheckSupportStatus()
        {

            bool bRet = false;
            uint iMaximumValue = 0;
            ulong iGroupNum = 0;
            Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs groupId = 0;

            if (null == m_ezSetupTableMgr)
            {
                return bRet;
            }

            try
            {
                // The table is loaded only when the list is empty, so repeated checks reuse the
                // first load.
                if (m_ezSetupDatas.Count == 0)
                {
                    RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                Norrano.SystemInformation.Mainboard.MotherboardGroupNumber.Instance.GetGroupNumber(out iGroupNum);
                Norrano.SystemInformation.Mainboard.MotherboardGroupConverter.To(iGroupNum, out groupId);
                if (groupId == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.B450)
                {
                    return bRet;
                }

                foreach (TuningConfigData tcdData in m_ezSetupDatas)
                {
                    if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.BCLKFrequencyRange1)
                    {
                        // The required headroom scales with the range precision. For example, with
                        // precision 1000 and default 100000 the maximum must reach 105000, with
                        // precision 100 the default plus 500, and otherwise the default plus 5. An
                        // empty ValueRanges list throws and ends in the catch with false.
                        if (tcdData.ValueRanges[0].Precision >= 1000)
                        {
                            iMaximumValue = tcdData.DefaultValue + 5000;
                        }
                        else if ((tcdData.ValueRanges[0].Precision >= 100) && (tcdData.ValueRanges[0].Precision < 1000))
                        {
                            iMaximumValue = tcdData.DefaultValue + 500;
                        }
                        else
                        {
                            iMaximumValue = tcdData.DefaultValue + 5;
                        }

                        // A maximum below the required value stops the scan with bRet still false,
                        // so only the first matching item is ever judged.
                        if (tcdData.ValueRanges[0].MaximumValue < iMaximumValue)
                        {
                            break;
                        }

                        bRet = true;
                        break;
                    }
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }
        #endregion
    }
}
