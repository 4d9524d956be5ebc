/*
 * Sets up a Sandy Bridge quick-boost handler. The constructor first creates its managers and
 * base-clock helper, then sets Unlocked from the flex ratio. It then fills the easy-setup list and
 * copies the XMP results into XmpMode and MemorySpeed. The three overrides only pass their
 * arguments to base-class helpers and rethrow any exception.
 */
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Overclock.QuickBoost;
using System;
using System.CodeDom;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    class QuickBoostIntelSandyBridge : QuickBoostIntelBase
    {
        #region Constructors
        public QuickBoostIntelSandyBridge()
        {
            int xmp = 0;
            int mem = 0;

            try
            {
                m_overclockMgr = new OverclockControl();
                m_cpuRatioMgr = new IntelCpuRatio();
                m_ezSetupTableMgr = new EasySetupTable();

                m_ezSetupDatas = new List<TuningConfigData>();
                m_intelBclk = new QuickBoostIntelBclk(IntelCodeName.SandyBridge);

                // Unlocked is true only when FlexRatio reads exactly 7, and false for any other
                // value.
                Unlocked = (m_cpuRatioMgr.FlexRatio == 7) ? true : false;

                RetrieveEasySetupTable(ref m_ezSetupDatas);
                // xmp and mem start at 0, so if the helper leaves them unchanged, both properties
                // are set to 0.
                RetrieveXMPInfos(ref xmp, ref mem);

                XmpMode = xmp;
                MemorySpeed = mem;
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace, so a failure
                // at any setup step reaches the caller unchanged.
                throw;
            }
        } 
        #endregion


        public override void SetLevel(QUICK_BOOST_LEVEL newLevel)
        {
            try
            {
                UpdateNewLevel(newLevel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetLevel(out QUICK_BOOST_LEVEL pLevel)
        {
            try
            {
                RetrieveCurrentLevel(out pLevel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetCpuFrequencyEstermation(QUICK_BOOST_LEVEL level,out float pFrequency)
        {
            try
            {
                RetrieveCpuFrequencyEstermation(level, out pFrequency);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
