/*
 * Persists three hardware counts as DWORD values in the registry through a RegistryKeyHandle. The
 * constructor makes sure the key exists and seeds each missing count with 0. It sets DataExist
 * only after every step succeeds; if a registry call throws, the exception leaves the constructor.
 * Each Write method stores its count and each Read method returns it, and both do nothing when
 * DataExist is false or no handle exists. Read methods set their output to 0 before checking, so a
 * skipped read yields 0.
 */
using System;
using Norrano.WinRegistry;
using Microsoft.Win32;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// Keeps the fan, temperature and voltage counts as DWORDs under
    /// HKLM\SOFTWARE\NORRANO\ThermalConsole\SIO.
    /// </summary>
    internal class FanRelatedWinRegistry
    {
        #region private fields
        const string REG_SUBKEY_ROOT_COMPANY = @"SOFTWARE\NORRANO";
        const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        const string REG_SUBKEY_FOLDER = "SIO";

        const string REG_FAN_COUNT_NAME = "FanCount";
        const string REG_TEMPERATURE_INPUT_COUNT_NAME = "TemperatureInputCount";
        const string REG_VOLTAGE_INPUT_COUNT_NAME = "VoltageInputCount";

        /// <summary>
        /// Created in InitObjects and reused by every read and write that follows.
        /// </summary>
        RegistryKeyHandle m_regKeyMgr = null;
        #endregion

        #region ctor
        public FanRelatedWinRegistry()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }
        #endregion

        #region properties
        /// <summary>
        /// Becomes true only at the end of InitObjects, after the key and all three values are
        /// known to exist.
        /// </summary>
        public Boolean DataExist
        {
            get;
            protected set;
        }

        public String ProductName
        {
            get;
            protected set;
        }

        public RegistryHive HiveMemberName
        {
            get;
            protected set;
        }

        public String Subkey
        {
            get;
            protected set;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Convert.ToUInt32 throws OverflowException for a negative count such as -1; 0 and
        /// positive values are stored unchanged.
        /// </summary>
        public void WriteTemperatureInputCount(Int32 temperatureInputCount)
        {
            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }

            m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME, Convert.ToUInt32(temperatureInputCount));
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException when the stored DWORD exceeds Int32.MaxValue,
        /// for example 0x80000000; values from 0 up to that limit come back unchanged.
        /// </summary>
        public void ReadTemperatureInputCount(ref Int32 pTemperatureInputCount)
        {
            UInt32 temperatureInputCount = 0;

            pTemperatureInputCount = 0;

            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }


            m_regKeyMgr.ReadDwordValue(HiveMemberName, Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME, out temperatureInputCount);

            pTemperatureInputCount = Convert.ToInt32(temperatureInputCount);
        }

        /// <summary>
        /// Follows the same conversion rule as WriteTemperatureInputCount: a negative fanCount
        /// throws OverflowException.
        /// </summary>
        public void WriteFanCount(Int32 fanCount)
        {
            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }

            m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_FAN_COUNT_NAME, Convert.ToUInt32(fanCount));
        }

        /// <summary>
        /// Uses the same pattern as the temperature reader: the output is zeroed, the guards are
        /// checked, then the DWORD is converted back to Int32.
        /// </summary>
        public void ReadFanCount(ref Int32 pFanCount)
        {
            UInt32 fanCount = 0;
            pFanCount = 0;

            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }

            m_regKeyMgr.ReadDwordValue(HiveMemberName, Subkey, REG_FAN_COUNT_NAME, out fanCount);

            pFanCount = Convert.ToInt32(fanCount);
        }

        /// <summary>
        /// A negative voltageInputCount throws OverflowException during conversion, as in the other
        /// writers.
        /// </summary>
        public void WriteVoltageInputCount(Int32 voltageInputCount)
        {
            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }

            m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_VOLTAGE_INPUT_COUNT_NAME, Convert.ToUInt32(voltageInputCount));
        }

        /// <summary>
        /// A stored value above Int32.MaxValue throws OverflowException here, as in the other
        /// readers.
        /// </summary>
        public void ReadVoltageInputCount(ref Int32 pVoltageInputCount)
        {
            UInt32 voltageInputCount = 0;
            pVoltageInputCount = 0;

            if (DataExist == false)
            {
                return;
            }

            if (m_regKeyMgr == null)
            {
                return;
            }

            m_regKeyMgr.ReadDwordValue(HiveMemberName, Subkey, REG_VOLTAGE_INPUT_COUNT_NAME, out voltageInputCount);

            pVoltageInputCount = Convert.ToInt32(voltageInputCount);
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Builds the key path from productName and creates the subkey if it is absent. It writes 0
        /// only for value names that do not exist yet, so counts stored by an earlier run survive a
        /// new instance.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                DataExist = false;

                // set current
                ProductName = productName;
                HiveMemberName = RegistryHive.LocalMachine;
                // Example: ThermalConsole gives SOFTWARE\NORRANO\ThermalConsole\SIO.
                Subkey = String.Format(@"{0}\{1}\{2}", REG_SUBKEY_ROOT_COMPANY, productName, REG_SUBKEY_FOLDER);

                if (m_regKeyMgr == null)
                {
                    m_regKeyMgr = new RegistryKeyHandle();
                }

                if (m_regKeyMgr.IsSubkeyExist(HiveMemberName, Subkey) == false)
                {
                    m_regKeyMgr.CreateSubKey(HiveMemberName, Subkey);
                }

                // initially write data into registry
                if (m_regKeyMgr.IsValueNameExist(HiveMemberName, Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME) == false)
                {
                    m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME, 0);
                }

                if (m_regKeyMgr.IsValueNameExist(HiveMemberName, Subkey, REG_FAN_COUNT_NAME) == false)
                {
                    m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_FAN_COUNT_NAME, 0);
                }

                if (m_regKeyMgr.IsValueNameExist(HiveMemberName, Subkey, REG_VOLTAGE_INPUT_COUNT_NAME) == false)
                {
                    m_regKeyMgr.WriteDwordValue(HiveMemberName, Subkey, REG_VOLTAGE_INPUT_COUNT_NAME, 0);
                }

                // Set last: when any registry call above throws, the rethrow leaves the
                // constructor with DataExist still false.
                DataExist = true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
