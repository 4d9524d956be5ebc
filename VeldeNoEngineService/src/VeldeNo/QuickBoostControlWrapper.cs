using System;

using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Overclock.QuickBoost;

namespace VeldeNoEngineService
{
    /// <summary>
    /// VeldeNo/QuickBoost: 040's QuickBoostControl behind the QuickBoost contract; LevelChanged
    /// tells the subscribed client modules each level set.
    /// </summary>
    public class QuickBoostControlWrapper : MarshalByRefObject, IQuickBoostControlWrapper
    {
        private readonly QuickBoostControl m_control = new QuickBoostControl();

        public event QuickBoostLevelChangedEventHandler LevelChanged;

        public string ProfileDirectory
        {
            get { return m_control.ProfileDirectory; }
            set { m_control.ProfileDirectory = value; }
        }

        public bool IsSupported { get { return m_control.IsSupported; } }

        public bool IsTurboModeSupported { get { return m_control.IsTurboModeSupported; } }

        public QuickBoostLevels CurrentLevel { get { return m_control.CurrentLevel; } }

        public uint FlexRatio { get { return m_control.FlexRatio; } }

        public bool RealTimeOverclock { get { return m_control.RealTimeOverclock; } }

        public void SetLevel(QuickBoostLevels newLevel)
        {
            m_control.SetLevel(newLevel);
            OnLevelChanged(newLevel);
        }

        public void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            m_control.SetLevel_RealTime(newLevel);
            OnLevelChanged(newLevel);
        }

        public void GetOriginalCpuFrequency(out float pFrequency)
        {
            m_control.GetOriginalCpuFrequency(out pFrequency);
        }

        public void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            m_control.GetCpuFrequencyEstermation(level, out pFrequency);
        }

        // Each subscriber is called on its own, so a client that is gone can't hold up the others;
        // it is dropped.
        private void OnLevelChanged(QuickBoostLevels newLevel)
        {
            QuickBoostLevelChangedEventHandler handlers = LevelChanged;
            if (handlers == null) return;

            QuickBoostLevelChangedEventArgs e = new QuickBoostLevelChangedEventArgs { NewLevel = newLevel };
            foreach (QuickBoostLevelChangedEventHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.BeginInvoke(this, e, EndLevelChanged, handler);
                }
                catch
                {
                    LevelChanged -= handler;
                }
            }
        }

        private void EndLevelChanged(IAsyncResult result)
        {
            QuickBoostLevelChangedEventHandler handler = (QuickBoostLevelChangedEventHandler)result.AsyncState;
            try
            {
                handler.EndInvoke(result);
            }
            catch
            {
                LevelChanged -= handler;
            }
        }

        // Published for the life of the service.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
