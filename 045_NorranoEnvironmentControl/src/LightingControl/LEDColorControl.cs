using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Norrano.EnvironmentControl.Common.LightingControl;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Lighting;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.LightingControl
{
    /// <summary>
    /// Represents Power and Work Light Control functions manager.
    /// </summary>
    public class LEDColorControl
        : ILEDColorControl
    {
        #region - Fields -
        private ITH2RamColorControl m_iteH2RamManager;
        #endregion

        #region - Constructors / Destructors -
        /// <summary>LEDColorControl's constructor overload.</summary>
        public LEDColorControl()
        {
            HealthNumber = 0U;
            Mode = LightingControlModes.None;
            // The default static colour is opaque red. SetMode(ON) uses it until SetColor or
            // GetColor replaces it.
            StaticColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0x00, 0x00);
            ColorChangeInterval = TimeSpan.Zero;
            // While this table is empty, SetMode first builds the rainbow table.
            Colors = new List<Color>();

            InitObjects();
        }
        #endregion

        #region - Properties -
        /// <summary>Get or set the CPU vendor type.</summary>
        public ProcessorVendors ProcessorVendor { get; protected set; }

        /// <summary>Get or set the CPU signature that identify the type of CPU.</summary>
        private uint ProcessorSignature { get; set; }

        /// <summary>Get or set the value to identify that this class is supported or not supported. If this property's value is "true" then that means it's supported, otherwise not supported.</summary>
        /// <remarks>True stands for this class is supported, False otherwise.</remarks>
        public bool IsSupported
        {
            get
            {
                if (m_iteH2RamManager == null)
                    return false;

                return m_iteH2RamManager.IsSupported;
            }
        }

        /// <summary>Get or set health number indicates which motherboard is using now.</summary>
        public uint HealthNumber { get; protected set; }
        #endregion

        #region - Interface implementations of ILEDColorControl -
        /// <summary>Get or set current shown mode.</summary>
        public LightingControlModes Mode { get; protected set; }

        /// <summary>Get or set the color display on Power button and Work Light.
        /// <para>Note: Please call "SetMode" routine to make sure the color will be changed is effective.</para>
        /// </summary>
        public Color StaticColor { get; protected set; }

        /// <summary>Get or set the time length to display color in table.
        /// <para>Note: Please call "SetMode" routine to make sure the color will be changed is effective.</para>
        /// </summary>
        public TimeSpan ColorChangeInterval { get; set; }

        /// <summary>Get or set the color table display on Power button and Work Light.</summary>
        public List<Color> Colors { get; protected set; }

        /// <summary>Initialize the color table that will be display in cycling mode.</summary>
        /// <param name="newStaticColor">Specifies the new color will display when use static mode.</param>
        /// <param name="bWhiteBlackTable">True stands for that the color table will be "White to Black" gradually, false is "Rainbow".</param>
        /// <param name="newColorChangeInterval">Specifies the period represents that displaying the color once before displaying the next color.</param>
        /// <param name="pNewMode">Returns the current mode if this routine is succeed.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool InitializeTable(Color newStaticColor, bool bWhiteBlackTable, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bResult = false;

            pNewMode = LightingControlModes.None;
            List<Color> pColors = new List<Color>();
            // Picks the built-in table, then delegates, so the same copy-and-send rules apply.
            if (bWhiteBlackTable)
            {
                RetrieveWhiteBlackColorTable(ref pColors);
            }
            else
            {
                RetrieveColorTable(ref pColors);
            }

            bResult = InitializeTable(newStaticColor, pColors, newColorChangeInterval, out pNewMode);
            return bResult;
        }

        /// <summary>Initialize the color table that will be display in cycling mode.</summary> 
        /// <param name="newStaticColor">Specifies the new color will display when use static mode.</param>
        /// <param name="newCyclingColors">Specifies the collection of colors to display.</param>
        /// <param name="newColorChangeInterval">Specifies the period represents that displaying the color once before displaying the next color.</param>
        /// <param name="pNewMode">Returns the current mode if this routine is succeed.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool InitializeTable(Color newStaticColor, List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bResult = false;

            pNewMode = LightingControlModes.None;
            // Without a manager, the local table is left untouched.
            if (m_iteH2RamManager == null)
                return bResult;

            // Colors is replaced with a copy before the hardware call, so it holds the new entries
            // even if that call fails. A null list throws in the foreach.
            if (Colors.Count > 0)
                Colors.Clear();

            foreach(var c in newCyclingColors)
            {
                Colors.Add(c);
            }

            // The hardware receives the caller's list, not the copy in Colors.
            bResult = m_iteH2RamManager.InitializeTable(newStaticColor, newCyclingColors, newColorChangeInterval, out pNewMode);
            if (bResult)
                StaticColor = newStaticColor;

            return bResult;
        }

        /// <summary>Initialize the color table that will be display in cycling mode.</summary>
        /// <param name="bWhiteBlackTable">True stands for that the color table will be "White to Black" gradually, false is "Rainbow".</param>
        /// <param name="newColorChangeInterval">Specifies the period represents that displaying the color once before displaying the next color.</param>
        /// <param name="pNewMode">Returns the current mode if this routine is succeed.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool InitializeTable(bool bWhiteBlackTable, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bResult = false;

            pNewMode = LightingControlModes.None;
            List<Color> pColors = new List<Color>();
            if (bWhiteBlackTable)
            {
                RetrieveWhiteBlackColorTable(ref pColors);
            }
            else
            {
                RetrieveColorTable(ref pColors);
            }
            // This overload leaves StaticColor unchanged.
            bResult = InitializeTable(pColors, newColorChangeInterval, out pNewMode);

            return bResult;
        }

        /// <summary>Initialize the color table that will be display in cycling mode.</summary> 
        /// <param name="newCyclingColors">Specifies the collection of colors to display.</param>
        /// <param name="newColorChangeInterval">Specifies the period represents that displaying the color once before displaying the next color.</param>
        /// <param name="pNewMode">Returns the current mode if this routine is succeed.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool InitializeTable(List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bResult = false;

            pNewMode = LightingControlModes.None;
            if (m_iteH2RamManager == null)
                return bResult;

            if (Colors.Count > 0)
                Colors.Clear();

            foreach (var c in newCyclingColors)
            {
                Colors.Add(c);
            }

            bResult = m_iteH2RamManager.InitializeTable(newCyclingColors, newColorChangeInterval, out pNewMode);
            return bResult;
        }

        /// <summary>Change the color display of the Power button and Work Light.</summary>
        /// <param name="newColor">Specifies the new color of the Power button and Work Light will be change to.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool SetColor(Color newColor)
        {
            bool bResult = false;

            if (m_iteH2RamManager == null)
                return bResult;

            // StaticColor is only updated after the hardware has accepted the colour.
            bResult = m_iteH2RamManager.SetColor(newColor);
            if (!bResult)
                return bResult;

            StaticColor = newColor;

            return bResult;
        }

        /// <summary>Retrieve the current color display on the Power button and Work Light.</summary>
        /// <param name="pCurrentColor">Returns the current color of the Power button and Work Light.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool GetColor(out Color pCurrentColor)
        {
            bool bResult = false;

            pCurrentColor = Color.Black;
            if (m_iteH2RamManager == null)
                return bResult;

            // The colour read back overwrites StaticColor, so a later ON mode reapplies it. On
            // failure the out value stays Black and StaticColor is unchanged.
            bResult = m_iteH2RamManager.GetColor(out pCurrentColor);
            if (!bResult)
                return bResult;

            StaticColor = pCurrentColor;

            return bResult;
        }

        /// <summary>Set the Power button and Work Light's mode.
        /// <para>Note: The current color change interval will be used.</para>
        /// </summary>
        /// <param name="newMode">Specifies the new mode of the Power button and Work Light will be set to.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        public bool SetMode(LightingControlModes newMode)
        {
            return SetMode(newMode, ColorChangeInterval);
        }

        /// <summary>Set the Power button and Work Light's mode with specified parameters.</summary>
        /// <param name="newMode">Specifies the new mode of the Power button and Work Light will be set to.</param>
        /// <param name="newColorChangeInterval">Specifies the interval will be set for cycling color.</param>
        /// <returns>True stands for it function succeed, false otherwise.</returns>
        /// <remarks>The specified interval will be used for cycling mode.</remarks>
        public bool SetMode(LightingControlModes newMode, TimeSpan newColorChangeInterval)
        {
            bool bResult = false;
            LightingControlModes pCurrentMode = LightingControlModes.None;

            if (m_iteH2RamManager == null)
                return bResult;
            if (!m_iteH2RamManager.IsSupported)
                return bResult;

            // When no table is loaded, the rainbow table is built with the current static colour
            // and interval before the mode is applied; the outcome of that call is ignored.
            if (Colors.Count == 0)
                InitializeTable(StaticColor, false, ColorChangeInterval, out pCurrentMode);

            switch (newMode)
            {
                case LightingControlModes.Static:
                    // ON mode is realised by writing the static colour to the hardware.
                    bResult = m_iteH2RamManager.SetColor(StaticColor);
                    break;
                case LightingControlModes.ColorCycle:
                    // The hardware receives the number of entries in Colors, so the table must
                    // already be loaded, which the step above ensures.
                    bResult = m_iteH2RamManager.SetMode(newMode, Colors.Count, newColorChangeInterval);
                    // The new interval is stored whether or not the hardware call succeeded.
                    if(ColorChangeInterval != newColorChangeInterval)
                    {
                        ColorChangeInterval = newColorChangeInterval;
                    }
                    break;
                // NONE and any other mode are rejected without touching the hardware.
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>Retrieve the Power button and Work Light's current mode.</summary>
        /// <param name="pCurrentMode">Returns the current mode of the Power button and Work Light.</param>
        public void GetMode(out LightingControlModes pCurrentMode)
        {
            int piCycleShowTime = 0;

            pCurrentMode = LightingControlModes.None;
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            // The cycle time reported by the hardware is discarded; only the mode is returned.
            m_iteH2RamManager.GetMode(out pCurrentMode, out piCycleShowTime);
        }
        #endregion

        #region - Functions -
        private bool InitObjects()
        {
            bool bResult = false;
            ProcessorVendors vendor = ProcessorVendors.INTEL;
            uint pSignature = 0U;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out pSignature);
            ProcessorVendor = vendor;
            ProcessorSignature = pSignature;

            if (vendor == ProcessorVendors.INTEL)
            {
                bResult = InitIntelObjects();
            }
            else
            {
                bResult = InitAmdObjects();
            }

            return bResult;
        }

        private bool InitIntelObjects()
        {
            bool bResult = false;

            // An existing manager is reused and counts as success.
            if (m_iteH2RamManager != null)
            {
                bResult = true;
                return bResult;
            }

            try
            {
                // The health number is not determined for this class and always stays 0.
                HealthNumber = 0U;
                (new IT87XXFinder()).Find(out m_iteH2RamManager);
                bResult = (m_iteH2RamManager != null);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// No controller is searched for on AMD systems, so every operation returns false or does
        /// nothing.
        /// </summary>
        private bool InitAmdObjects()
        {
            bool bResult = false;

            HealthNumber = 0U;
            m_iteH2RamManager = null;

            return bResult;
        }

        /// <summary>
        /// Builds a rainbow table of 12 opaque colours going round the hue wheel from red through
        /// yellow, green, cyan, blue and magenta back towards red. The last entry leads smoothly
        /// into the first when cycling. A null list is ignored, and existing contents are replaced.
        /// </summary>
        private void RetrieveColorTable(ref List<Color> pColors)
        {
            if (pColors == null)
                return;

            if (pColors.Count > 0)
                pColors.Clear();

            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0x00, 0x00));          // red[Alpha=0xff, Red=0xff, Green=0x00; Blue=0x00].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0x3f, 0x00));          // red & green[Alpha=0xff, Red=0xff, Green=0x3f; Blue=0x00].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0xff, 0x00));          // yellow[Alpha=0xff, Red=0xff, Green=0xff; Blue=0x00].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x7f, 0xff, 0x00));          // green & low red[Alpha=0xff, Red=0x7f, Green=0xff; Blue=0x00].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0xff, 0x00));          // Green[Alpha=0xff, Red=0x00, Green=0xff; Blue=0x00].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0xff, 0x7f));          // green & blue[Alpha=0xff, Red=0x00, Green=0xff; Blue=0x7f].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0xff, 0xff));          // cyan[Alpha=0xff, Red=0x00, Green=0xff; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0x7f, 0xff));          // light blue[Alpha=0xff, Red=0x00, Green=0x7f; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0x00, 0xff));          // blue[Alpha=0xff, Red=0x00, Green=0x00; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x7f, 0x00, 0xff));          // Blue & purple[Alpha=0xff, Red=0x7f, Green=0x00; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0x00, 0xff));          // purple or margenta[Alpha=0xff, Red=0xff, Green=0x00; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0x00, 0x7f));          // red & purple[Alpha=0xff, Red=0xff, Green=0x00; Blue=0x7f].
        }

        /// <summary>
        /// Builds 9 opaque grey steps from white to black: 0xff, 0xcf, 0xaf, 0x9f, 0x7f, 0x5f,
        /// 0x3f, 0x1f, 0x00. Most steps drop by 0x20, except the first (0x30) and the third (0x10).
        /// A null list is ignored, and existing contents are replaced.
        /// </summary>
        private void RetrieveWhiteBlackColorTable(ref List<Color> pColors)
        {
            if (pColors == null)
                return;

            if (pColors.Count > 0)
                pColors.Clear();

            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xff, 0xff, 0xff));          // white[Alpha=0xff, Red=0xff, Green=0xff; Blue=0xff].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xcf, 0xcf, 0xcf));          // light gray[Alpha=0xff, R&G&B=0xcf].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0xaf, 0xaf, 0xaf));          // light gray[Alpha=0xff, R&G&B=0xaf].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x9f, 0x9f, 0x9f));          // gray[Alpha=0xff, R&G&B=0x9f].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x7f, 0x7f, 0x7f));          // dark gray[Alpha=0xff, R&G&B=0x7f].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x5f, 0x5f, 0x5f));          // dark gray[Alpha=0xff, R&G&B=0x5f].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x3f, 0x3f, 0x3f));          // dark gray[Alpha=0xff, R&G&B=0x3F].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x1f, 0x1f, 0x1f));          // dark gray[Alpha=0xff, R&G&B=0x1F].
            pColors.Add(System.Drawing.Color.FromArgb(0xff, 0x00, 0x00, 0x00));          // black[Alpha=0xff, R&G&B=0x00] .
        }
        #endregion
    }
}
