/*
 * Reports temperatures from a second hardware-monitor controller. It looks for that controller
 * only when the board identity is InH570_DDR4_OLED_GACA and the skin information reports a SubZero
 * product type. Construction runs that check, and when it passes it asks an IT87XX finder to fill
 * the inherited reader, then copies the reader's Count and Supported into this object. The
 * display-name and data methods return early while Count is 0 or Supported is false, and they
 * swallow exceptions from their retrieval helpers. Construction, by contrast, lets exceptions
 * propagate to the caller.
 */
using System;
using System.Collections.Generic;

using Norrano.SkinColor;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Temperature;
using Norrano.EnvironmentControl.HardwareMonitor;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Temperature
{
    internal class SubzeroTemperatureDetect : SubzeroTemperatureMeter
    {
        #region Member(s)
        /// <summary>
        /// This is created only once the support check passes.
        /// </summary>
        private IT87XXFinder m_superioFinder = null;
        #endregion

        #region Constructors
        public SubzeroTemperatureDetect()
        {
            this.Supported = false;
            this.Count = 0;
            this.HealthId = MotherboardHealthIdentification.DEFAULT;
            this.InitObjects(this.HealthId);
        }

        public SubzeroTemperatureDetect(MotherboardHealthIdentification healthid)
        {
            this.Supported = false;
            this.Count = 0;
            // HealthId stays DEFAULT unless InitObjects confirms support for the given identity,
            // so an unsupported identity is never recorded.
            this.HealthId = MotherboardHealthIdentification.DEFAULT;
            this.InitObjects(healthid);
        }
        #endregion

        #region Method(s)
        public override void GetDisplayName(int targetIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (this.Count == 0) return;
            if (!this.Supported) return;

            try
            {
                this.RetrieveDisplayName(targetIndex, out pDisplayName);
            }
            catch
            {
                // Any exception from the helper yields an empty name instead of propagating.
                pDisplayName = string.Empty;
            }
        }

        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            // When the detector is unsupported or empty, the caller's list is left untouched,
            // including any values it already held.
            if (this.Count == 0) return;
            if (!this.Supported) return;

            try
            {
                // Exceptions are discarded here, so after a failed read the list may already have
                // been cleared and left empty.
                this.RetrieveHardwareMonitorDatas(ref pTemperatureDatas);
            }
            catch
            {

            }
        }

        public override bool IsSensorConnected(int targetIndex)
        {
            bool hr = false;

            // Unlike the other public methods, this one needs only a reader and an index below the
            // reader's Count; Supported is not checked.
            if (null == this.m_subzeroReader) return hr;
            if (targetIndex >= this.m_subzeroReader.Count) return hr;

            hr = this.m_subzeroReader.IsSensorConnected(targetIndex);
            return hr;
        }
        #endregion

        #region Accessory Method(s)
        private void InitObjects(MotherboardHealthIdentification healthid)
        {
            // If a reader already exists the call does nothing, so detection runs at most once per
            // object.
            if (null != this.m_subzeroReader) return;

            try
            {
                if (false == CheckSupportStatus4SecondController(healthid)) return;

                this.HealthId = healthid;

                if (null == this.m_superioFinder)
                {
                    this.m_superioFinder = new IT87XXFinder();
                }

                this.m_superioFinder.Find(out this.m_subzeroReader);

                // If the finder produces no reader, Count and Supported keep their constructor
                // values of 0 and false.
                if (null == this.m_subzeroReader) return;
               
                this.Count = this.m_subzeroReader.Count;
                this.Supported = this.m_subzeroReader.Supported;
            }
            catch
            {
                throw;
            }
        }

        private bool CheckSupportStatus4SecondController(MotherboardHealthIdentification healthid)
        {
            bool hr = false;

            // Any other identity returns false without reading the skin information.
            if ((MotherboardHealthIdentification.InH570_DDR4_OLED_GACA == healthid))
            {
                GuiSkinInfo skinInfo = new GuiSkinInfo();
                MotherboardProductTypes mbType = MotherboardProductTypes.None;

                skinInfo.GetMotherboardType(out mbType);
                if (MotherboardProductTypes.SubZero == mbType)
                {
                    hr = true;
                }
                else
                {
                    hr = false;
                }
            }
            else
            {
                hr = false;
            }

            return hr;
        }

        private void RetrieveDisplayName(int targetIndex, out string pDisplayText)
        {
            pDisplayText = string.Empty;

            if (null == this.m_subzeroReader) return;
            if (targetIndex >= this.m_subzeroReader.Count) return;

            //Convert Zero Base
            targetIndex = targetIndex + 1;

            // Index 0 becomes "Sensor 1" and index 2 becomes "Sensor 3". An index at or beyond the
            // reader's Count returns an empty string.
            pDisplayText = string.Format("Sensor {0}", targetIndex);
        }

        private void RetrieveHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            int CPUTemperature = 0;
            int SystemTemperature = 0;

            if (null == pTemperatureDatas) return;

            if (pTemperatureDatas.Count > 0)
            {
                // Clearing first means the list holds only this read's values: CPU temperature at
                // index 0 and system temperature at index 1, each widened from int to float.
                pTemperatureDatas.Clear();
            }

            if (null == this.m_subzeroReader) return;

            try
            {
                m_subzeroReader.Read(out CPUTemperature, out SystemTemperature);

                pTemperatureDatas.Add(CPUTemperature);
                pTemperatureDatas.Add(SystemTemperature);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
