/*
 * Turns AMD Radeon tuning features and hardware monitor types into display labels. Each label
 * comes first from a per-language XML document and otherwise from built-in English text. The
 * constructor reads the current language code from a MultiLanguagePath and loads the matching
 * document through the base class. Each public GetString then asks the base class whether the
 * language changed since that load, reloads if so, and runs an XPath lookup. It falls back to a
 * hard-coded switch when the lookup yields nothing or any step throws. The document and the code
 * it was loaded for are shared state held in the base class.
 */
using Norrano.GraphicsCard.Common.Amd;
using System;
using System.Xml.XPath;

namespace Norrano.GraphicsCard.Language
{
    internal class AmdLanduageProvider : LanduageProvider
    {
        public AmdLanduageProvider()
        {
            // Initialized so the out argument has a value; a null or empty code from GetLanguage
            // makes InitLanguageResource leave the document null, so lookups use the built-in
            // labels until a later language change loads a file.
            string pLangugageCode = string.Empty;

            // Set before loading so Language holds a value even when no code comes back;
            // InitLanguageResource replaces it with the loaded code, or with this default when the
            // file is missing.
            this.Language = STR_LANGUAGE_DEFAULT_CODE;
            this.IsDisposed = false;

            this.m_languagePath = new MultiLanguage.MultiLanguagePath();
            this.m_languagePath.GetLanguage(out pLangugageCode);

            // Writes the loaded document, or null, straight into the shared field that both
            // RetrieveString overloads read.
            this.InitLanguageResource(pLangugageCode, out this.m_languageXmlDataProvider);
        }

        public void GetString(AmdRadeonTunningFeatures tunningFeature, ref String pDisplayText)
        {
            try
            {
                // Cleared first so that, when no document is loaded and RetrieveString returns
                // early, the empty check below sends the call to the built-in label instead of
                // keeping the caller's incoming text.
                pDisplayText = string.Empty;

                // The stored code is compared case-insensitively with the code reported now; after
                // a switch from ENG to a code with a file, the document is reloaded before this
                // lookup, so the label follows the new language on the very next call.
                if (this.CheckLanguageChanged())
                {
                    this.ReInitLanguageResource();
                }

                this.RetrieveString(tunningFeature, ref pDisplayText);
                if (String.IsNullOrEmpty(pDisplayText))
                {
                    this.RetrieveDefaultString(tunningFeature, ref pDisplayText);
                }
            }
            catch (Exception)
            {
                // Reached when the change check or reload throws, so the caller still gets an
                // English label.
                this.RetrieveDefaultString(tunningFeature, ref pDisplayText);
            }
        }

        public void GetString(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            try
            {
                // Same sequence as the tuning-feature overload: clear, reload on a language
                // change, XPath lookup, then built-in fallback.
                pDisplayText = string.Empty;

                if (this.CheckLanguageChanged())
                {
                    this.ReInitLanguageResource();
                }

                this.RetrieveString(hardwareMonitorType, ref pDisplayText);
                if (String.IsNullOrEmpty(pDisplayText))
                {
                    this.RetrieveDefaultString(hardwareMonitorType, ref pDisplayText);
                }
            }
            catch (Exception)
            {
                this.RetrieveDefaultString(hardwareMonitorType, ref pDisplayText);
            }
        }

        private void RetrieveString(AmdRadeonTunningFeatures tunningFeature, ref String pDisplayText)
        {
            if (this.m_languageXmlDataProvider == null)
            {
                return;
            }

            try
            {
                pDisplayText = string.Empty;

                // The enum member name is the element name: EngineClock gives
                // Multilanguage//vTuner//AmdRadeonTunningFeatures//EngineClock. This selects the
                // first EngineClock element anywhere under that category, under any vTuner inside
                // the root Multilanguage element.
                String installPath = string.Format("Multilanguage//vTuner//AmdRadeonTunningFeatures//{0}", tunningFeature.ToString());
                // When no element matches, XPathSelectElement returns null and reading Value
                // throws NullReferenceException. The catch turns that into an empty string so the
                // caller falls back.
                pDisplayText = this.m_languageXmlDataProvider.XPathSelectElement(installPath).Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                pDisplayText = string.Empty;
            }
        }

        private void RetrieveDefaultString(AmdRadeonTunningFeatures tunningFeature, ref String pDisplayText)
        {
            // Every branch assigns, so the output is never empty; enum members without a case show
            // Unknown. Tuning labels carry their unit, such as MHz or %.
            switch (tunningFeature)
            {
                case AmdRadeonTunningFeatures.EngineClock:
                    {
                        pDisplayText = "GPU Clock(MHz)";
                    }
                    break;

                case AmdRadeonTunningFeatures.MemoryClock:
                    {
                        pDisplayText = "Memory Clock(MHz)";
                    }
                    break;

                case AmdRadeonTunningFeatures.FanSpeed:
                    {
                        pDisplayText = "Fan Speed(%)";
                    }
                    break;

                case AmdRadeonTunningFeatures.PowerTarget:
                    {
                        pDisplayText = "Power Target(%)";
                    }
                    break;

                default:
                    {
                        pDisplayText = "Unknown";
                    }
                    break;
            }
        }

        private void RetrieveString(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            if (this.m_languageXmlDataProvider == null)
            {
                return;
            }

            try
            {
                pDisplayText = string.Empty;

                // For example, Temperature gives
                // Multilanguage//vTuner//AmdRadeonHardwareMonitorTypes//Temperature.
                String installPath = string.Format("Multilanguage//vTuner//AmdRadeonHardwareMonitorTypes//{0}", hardwareMonitorType.ToString());
                pDisplayText = this.m_languageXmlDataProvider.XPathSelectElement(installPath).Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                pDisplayText = string.Empty;
            }
        }

        private void RetrieveDefaultString(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            // Monitor labels carry no unit, unlike the tuning labels; unlisted members show
            // Unknown.
            switch (hardwareMonitorType)
            {
                case AmdRadeonHardwareMonitorTypes.EngineClock:
                    {
                        pDisplayText = "GPU Clock";
                    }
                    break;

                case AmdRadeonHardwareMonitorTypes.MemoryClock:
                    {
                        pDisplayText = "Memory Clock";
                    }
                    break;

                case AmdRadeonHardwareMonitorTypes.Vddc:
                    {
                        pDisplayText = "Vddc";
                    }
                    break;

                case AmdRadeonHardwareMonitorTypes.ActivityPercent:
                    {
                        pDisplayText = "GPU Usage";
                    }
                    break;

                // Both fan readings share one label.
                case AmdRadeonHardwareMonitorTypes.FanSpeed4Percent:
                case AmdRadeonHardwareMonitorTypes.FanSpeed4Rpm:
                    {
                        pDisplayText = "Fan";
                    }
                    break;

                case AmdRadeonHardwareMonitorTypes.Temperature:
                    {
                        pDisplayText = "Temperature";
                    }
                    break;

                case AmdRadeonHardwareMonitorTypes.Voltage:
                    {
                        pDisplayText = "Voltage";
                    }
                    break;

                default:
                    {
                        pDisplayText = "Unknown";
                    }
                    break;
            }
        }
    }
}
