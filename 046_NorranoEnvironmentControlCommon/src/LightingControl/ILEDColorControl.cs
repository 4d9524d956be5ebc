/*
 * Declares the contract for an LED lighting controller: the LightingControlModes enum and an
 * interface that exposes the current state, sets up color tables, and sets or reads the color and
 * mode. Each setter reports success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Norrano.EnvironmentControl.Common.LightingControl
{
    public enum LightingControlModes
    {
        /// <summary>
        /// None is 0, so a LightingControlModes field that is never assigned reads as None.
        /// </summary>
        None = 0,
        Static,
        ColorCycle,
        Temperature
    }

    public interface ILEDColorControl
    {
        bool IsSupported { get; }
        uint HealthNumber { get; }
        LightingControlModes Mode { get; }
        Color StaticColor { get; }
        TimeSpan ColorChangeInterval { get; }
        List<Color> Colors { get; }

        /// <summary>
        /// The four InitializeTable overloads differ in whether a static color is passed, and
        /// whether the cycling colors come as a list or as the bWhiteBlackTable choice. Each one
        /// hands back the resulting mode through pNewMode.
        /// </summary>
        bool InitializeTable(Color newStaticColor, bool bWhiteBlackTable, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode);
        bool InitializeTable(Color newStaticColor, List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode);
        bool InitializeTable(bool bWhiteBlackTable, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode);
        bool InitializeTable(List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode);
        bool SetColor(Color newColor);
        bool GetColor(out Color pCurrentColor);
        bool SetMode(LightingControlModes newMode);
        bool SetMode(LightingControlModes newMode, TimeSpan newColorChangeInterval);
        void GetMode(out LightingControlModes pCurrentMode);
    }
}
