using System;
using System.Runtime.InteropServices;

namespace Norrano.WmiAcpi
{
    public enum EcoTurboModes
    {
        Normal = 0
        , ECO = 1
        , Turbo = 2
    }

    /// <summary>
    /// The values are implicit: Test is 0, OCPanel is 1, up to NormalMode at 10. Inserting or
    /// reordering a member shifts every later value.
    /// </summary>
    public enum OverclockButtonTypes
    {
        /// <summary>
        /// Testing
        /// </summary>
        Test = 0
        , OCPanel
        , RatioDown
        , RatioUp
        , BclkDownWithGear
        , BclkUpWithGear
        , BclkDown
        , BclkUp
        , EcoMode
        , TurboMode
        , NormalMode
    }

    [Serializable]
    [ComVisible(true)]
    public delegate void OverclockButtonClickEventHandler(object sender, OverclockButtonClickEventArgs e);

    /// <summary>
    /// Args
    /// </summary>
    public class OverclockButtonClickEventArgs : EventArgs
    {
        /// <summary>
        /// Increase the specified value
        /// </summary>
        public bool IncreaseValue { get; set; }
        /// <summary>
        /// Gear key is pressed (Increase the value by 100 times)
        /// </summary>
        public bool GearPressed { get; set; }
    }
}
