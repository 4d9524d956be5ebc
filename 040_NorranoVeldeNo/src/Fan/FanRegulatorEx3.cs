/*
 * Builds a fan control regulator over an IT87-family chip manager, using inherited fields for the
 * manager, the per-register mode flags and the control table. InitObjects must run first. It finds
 * the chip with retries and flags each fan control register whose tachometer is enabled and whose
 * output is in SmartGuardian mode. It then sizes the table to the flagged count and hands both
 * arrays to CreateIT87FanControlTable. GetFanControlDisplayName names controls by index once
 * Support is true.
 */
using System;
using System.Collections.Generic;
using Norrano.EasyFunctions.NativeAPI;
using Norrano.VeldeNo.Sensor;

namespace Norrano.VeldeNo.Fan
{
    internal class FanRegulatorEx3 : FanRegulator
    {
        #region public methods
        /// <summary>
        /// Throws NotSupportedException before the try block, so that exception reaches the caller.
        /// Index 0 gives "CPU FAN" and any other index gives "SYSTEM FAN n" built from the index as
        /// passed, for example 2 gives "SYSTEM FAN 2". If TranslateIT87FanControlIndex throws, the
        /// plain "SYSTEM FAN" is returned instead.
        /// </summary>
        public override void  GetFanControlDisplayName(int fanControlIndex, out string displayName)
        {
            displayName = string.Empty;

            if (Support == false)
            {
                throw new NotSupportedException();
            }

            try
	        {
                TranslateIT87FanControlIndex(fanControlIndex);

                if (fanControlIndex == 0)
                {
                    displayName = "CPU FAN";
                }
                else
                {
                    displayName = string.Format("SYSTEM FAN {0}", fanControlIndex);
                }

	        }
	        catch (Exception)
	        {
                displayName = "SYSTEM FAN";
	        }               
        }
        #endregion

        #region protected methods
        protected override void InitObjects()
        {
            int realFanControlCount = 0;

            // These are cleared first, so any exception below, which the catch rethrows, leaves
            // the object marked unsupported with zero fan controls.
            Support = false;
            FanControlCount = 0;
            UsingExtendedTemperature = false;

            try
            {
                IT87XXFinder g_ITE = new IT87XXFinder();
                // Makes up to six attempts with a sleep after each miss; if all of them miss,
                // m_iteMgr stays null and NotSupportedException is thrown.
                for (int retryTimes = 0; retryTimes < 6; retryTimes++)
                {
                    g_ITE.Find(true, out m_iteMgr);
                    if (m_iteMgr != null)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(VAL_MAX_IT87XXFINDER_RETRY_WAITTIME);
                }

                if (m_iteMgr == null)
                {
                    throw new NotSupportedException();
                }

                #region
                // Registers whose tachometer is disabled are never visited inside the loop's if,
                // so their flag keeps the array default of false.
                m_fanControlMode = new bool[m_iteMgr.FanControlRegisterCount];
                for (byte i = 0; i < m_iteMgr.FanControlRegisterCount; i++)
                {
                    IT87XX_MODE_SELECTION selection = IT87XX_MODE_SELECTION.OnOffMode;
                    bool fanTachometerEnableStatus = false;

                    // Tachometer is enable
                    m_iteMgr.GetFanTachometerEnableStatus(i, out fanTachometerEnableStatus);
                    if (fanTachometerEnableStatus)
                    {
                        m_iteMgr.GetFanCtrlOutputSelection(i, out selection);

                        //
                        // Sensor-based Mode
                        // Manual and Thermal-Cruise Mode exist in List as well, but in FF2 and FF3, we should treat them as Disable Mode.
                        //
                        if (selection == IT87XX_MODE_SELECTION.SmartGuardianMode)
                        {
                            m_fanControlMode[i] = true;
                            realFanControlCount++;
                        }
                        else
                        {
                            m_fanControlMode[i] = false;
                        }
                    }
                }
                #endregion

                // Example: three registers flagged true, false, true give a two-entry table and
                // FanControlCount 2.
                Support = true;
                MaxPwmValue = m_iteMgr.MaxPwmValue;
                m_fanControlTable = new Int32[realFanControlCount];
                FanControlCount = realFanControlCount;

                CreateIT87FanControlTable(ref m_fanControlMode, ref m_fanControlTable);

            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion
    }
}
