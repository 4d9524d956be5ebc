/*
 * Wraps the GPU libraries behind one shared object that reports live readings as SensorData lists.
 * Initialize asks WMI whether AMD or NVIDIA adapters exist and returns false if it finds neither.
 * On the first call that finds one, it builds a GraphicsCardControl with a detection mode per
 * vendor, copies out its GPU objects, and records whether the control is supported. Read checks
 * the caller's list and IsSupported, then hands off to a per-vendor reader. That reader appends
 * clock, usage, fan and temperature entries, all stamped with a single time. Initialize must
 * succeed before Read returns anything.
 */
using System;
using System.Collections.Generic;

using Norrano.GraphicsCard;
using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Nvidia;

namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    public class GraphicsCardHardwareMonitor : IDisposable
    {
        #region (private variables...)

        /// <summary>
        /// Backing field for Instance; the constructor is public, so further independent instances
        /// can still be made.
        /// </summary>
        private static GraphicsCardHardwareMonitor m_instance;

        /// <summary>
        /// Created on the first Initialize call and reused by every later call.
        /// </summary>
        private WmiVideoControllerInspection m_videoControllerInspector = null;

        /// <summary>
        /// Built only when it is still null, so repeated Initialize calls reuse the first control
        /// and ignore the detection modes they compute. Dispose sets it back to null.
        /// </summary>
        private GraphicsCardControl m_graphicsCardManager = null;

        /// <summary>
        /// Both lists stay null until the control is built; the count properties report 0 while
        /// they are null.
        /// </summary>
        private List<AmdRadeonGpu> m_amdGpuList = null;
        private List<NvidiaGpu> m_nvdGpuList = null;

        #endregion

        #region (protected/private...)

        /// <summary>
        /// Starts with IsSupported false, so Read returns without filling anything until Initialize
        /// has run.
        /// </summary>
        public GraphicsCardHardwareMonitor()
        {
            IsInitialized = false;
            IsSupported = false;

            m_videoControllerInspector = null;
            m_graphicsCardManager = null;

            m_amdGpuList = null;
            m_nvdGpuList = null;

            IsDisposed = false;
        }

        #endregion

        #region (public methods...)

        public static GraphicsCardHardwareMonitor Instance
        {
            get
            {
                // The first access creates the instance and every later access returns that same
                // object.
                return (m_instance == null) ? (m_instance = new GraphicsCardHardwareMonitor()) : (m_instance);
            }
        }

        public bool IsInitialized { get; protected set; }

        public bool IsSupported { get; protected set; }

        public int AmdGpuCount
        {
            get
            {
                if (m_amdGpuList == null)
                    return 0;

                return m_amdGpuList.Count;
            }
        }

        public int NvidiaGpuCount
        {
            get
            {
                if (m_nvdGpuList == null)
                    return 0;

                return m_nvdGpuList.Count;
            }
        }

        /// <summary>
        /// Returns false only when WMI reports no GPU of either vendor, leaving IsInitialized and
        /// IsSupported as they were. It returns true otherwise, even when the control ends up
        /// unsupported, so callers should also check IsSupported.
        /// </summary>
        public bool Initialize()
        {
            bool isSuccess = false;
            bool bIsExistAGpu = false;
            bool bIsExistNGpu = false;
            GraphicsCardDetectingTypes detectingTypeOfAmd = GraphicsCardDetectingTypes.NotExist;
            GraphicsCardDetectingTypes detectingTypeOfNvd = GraphicsCardDetectingTypes.NotExist;

            if (m_videoControllerInspector == null)
                m_videoControllerInspector = new WmiVideoControllerInspection();

            m_videoControllerInspector.GetExistStatus(out bIsExistAGpu, out bIsExistNGpu);

            if ((bIsExistAGpu == false) && (bIsExistNGpu == false))
                return isSuccess;

            IsInitialized = true;
            // A vendor that WMI reported gets Scan detection, and the other vendor gets
            // Exist rather than NotExist.
            detectingTypeOfAmd = (bIsExistAGpu) ? (GraphicsCardDetectingTypes.Scan) : (GraphicsCardDetectingTypes.Exist);
            detectingTypeOfNvd = (bIsExistNGpu) ? (GraphicsCardDetectingTypes.Scan) : (GraphicsCardDetectingTypes.Exist);

            if (m_graphicsCardManager == null)
            {
                m_graphicsCardManager = new GraphicsCardControl(detectingTypeOfAmd, detectingTypeOfNvd);

                // The lists are allocated empty before filling, so a vendor the control found no
                // GPUs for still gives a non-null list with a count of 0. GetObjects is only asked
                // for vendors whose count is above 0.
                m_nvdGpuList = new List<NvidiaGpu>();
                m_amdGpuList = new List<AmdRadeonGpu>();

                if (m_graphicsCardManager.NvidiaGpuCount > 0)
                    m_graphicsCardManager.GetObjects(ref m_nvdGpuList);
                if (m_graphicsCardManager.AmdGpuCount > 0)
                    m_graphicsCardManager.GetObjects(ref m_amdGpuList);
            }

            // Taken from the control on every successful call, including calls that reused an
            // existing control.
            IsSupported = m_graphicsCardManager.Supported;

            isSuccess = true;

            return isSuccess;
        }

        /// <summary>
        /// The list must be non-null and empty, or it is left untouched, so a caller polling
        /// repeatedly must clear it before each call. A vendor other than ATI or NVIDIA falls
        /// through the switch and leaves the list empty, as does an index past the end of that
        /// vendor's list.
        /// </summary>
        public void Read(GraphicsCardHardwareVendors deviceVendor, int deviceIndex, ref List<SensorData> pCurrentSensorData)
        {
            if (pCurrentSensorData == null)
                return;

            if (pCurrentSensorData.Count > 0)
                return;

            if (IsSupported == false)
                return;

            switch (deviceVendor)
            {
                case GraphicsCardHardwareVendors.ATI:
                    Read4ATI(deviceIndex, ref pCurrentSensorData);
                    break;

                case GraphicsCardHardwareVendors.NVIDIA:
                    Read4NVIDIA(deviceIndex, ref pCurrentSensorData);
                    break;
            }
        }

        #endregion

        #region IDisposable Support

        public bool IsDisposed { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the GPU control is released, and only when called with true. IsDisposed is set
        /// either way, so any later call returns at once. The GPU lists and the WMI inspector are
        /// kept.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (IsDisposed)
                return;

            if (bDisposing)
            {
                if (m_graphicsCardManager != null)
                {
                    m_graphicsCardManager.Dispose();
                    m_graphicsCardManager = null;
                }
            }

            IsDisposed = true;
        }

        #endregion

        #region private methods...

        /// <summary>
        /// Appends four entries in a fixed order: GPU Clock, GPU Usage, GPU Fan and GPU
        /// Temperature. Each value is whatever the matching GPU call leaves in its variable.
        /// </summary>
        private void Read4ATI(int deviceIndex, ref List<SensorData> pCurrentSensorData)
        {
            //Gpu loading
            GraphicsPowerManagementActivity pCurrentActivity = null;

            // Taken once so that all four entries carry the same DetectionTime.
            DateTime dtCreateTime = DateTime.Now;

            //Fan Speed Information
            float fFanSpeedRPM = 0f;
            FanSpeedType pFanSpeedType = FanSpeedType.RPM;


            //Temperature Information
            float fCurrentValue = 0;

            if (pCurrentSensorData == null)
                return;

            // Repeats the checks from Read so that the rules still hold if this method is called
            // by another path.
            if (pCurrentSensorData.Count > 0)
                return;

            // Rejects an index at or past the list size; for example, with one AMD GPU, index 1
            // returns with the list still empty.
            if ((m_amdGpuList == null) || (m_amdGpuList.Count == 0) || (deviceIndex >= m_amdGpuList.Count))
                return;

            pCurrentActivity = new GraphicsPowerManagementActivity();

            m_amdGpuList[deviceIndex].GetCurrentActivity(ref pCurrentActivity); //GPU Usage / Clock

            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Frequency, Title = "GPU Clock", Value = pCurrentActivity.EngineClock, Unit = "MHz", DetectionTime = dtCreateTime });
            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Frequency, Title = "GPU Usage", Value = pCurrentActivity.ActivityPercent, Unit = "%", DetectionTime = dtCreateTime });

            fFanSpeedRPM = 0;
            pFanSpeedType = FanSpeedType.RPM;

            // The fan variable is reset to 0 just before this call, and the entry records it under
            // the RPM unit.
            m_amdGpuList[deviceIndex].GetFanSpeed(ref fFanSpeedRPM, ref pFanSpeedType);

            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Fan, Title = "GPU Fan", Value = fFanSpeedRPM, Unit = "RPM", DetectionTime = dtCreateTime });

            fCurrentValue = 0;
            m_amdGpuList[deviceIndex].GetTemperature(ref fCurrentValue); //Temperature

            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Temperature, Title = "GPU Temperature", Value = fCurrentValue, Unit = "℃", DetectionTime = dtCreateTime });
        }

        /// <summary>
        /// Follows the AMD order, but takes usage from EngineActivity.Percentage. Only the fan step
        /// is wrapped, so a failing fan read leaves three entries. A failure in GetTemperature
        /// propagates to Read's caller, and the entries added before it stay in the list.
        /// </summary>
        private void Read4NVIDIA(int deviceIndex, ref List<SensorData> pCurrentSensorData)
        {
            //Gpu loading
            GraphicsPowerManagementActivityEx pCurrentActivity = null;

            DateTime dtCreateTime = DateTime.Now;

            //Fan Speed Information
            float fFanSpeedRPM = 0f;

            //Temperature Information
            float fCurrentValue = 0;

            if (pCurrentSensorData == null)
                return;

            if (pCurrentSensorData.Count > 0)
                return;

            if ((m_nvdGpuList == null) || (m_nvdGpuList.Count == 0) || (deviceIndex >= m_nvdGpuList.Count))
                return;

            pCurrentActivity = new GraphicsPowerManagementActivityEx();

            m_nvdGpuList[deviceIndex].GetCurrentActivity(ref pCurrentActivity); //GPU Usage / Clock

            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Frequency, Title = "GPU Clock", Value = pCurrentActivity.EngineClock, Unit = "MHz", DetectionTime = dtCreateTime });
            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Frequency, Title = "GPU Usage", Value = pCurrentActivity.EngineActivity.Percentage, Unit = "%", DetectionTime = dtCreateTime });

            // Any exception from the fan read or its Add is swallowed, and the method goes on to
            // the temperature.
            try
            {
                fFanSpeedRPM = 0;

                m_nvdGpuList[deviceIndex].GetFanSpeed(ref fFanSpeedRPM); //FAN
                pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Fan, Title = "GPU Fan", Value = fFanSpeedRPM, Unit = "RPM", DetectionTime = dtCreateTime });
            }
            catch { }
            fCurrentValue = 0;

            m_nvdGpuList[deviceIndex].GetTemperature(ref fCurrentValue); //Temperature

            pCurrentSensorData.Add(new SensorData { Type = SensorTypes.Temperature, Title = "GPU Temperature", Value = fCurrentValue, Unit = "℃", DetectionTime = dtCreateTime });
        }
        #endregion
    }
}
