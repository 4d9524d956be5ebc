/*
 * Turns Nvidia tuning features, hardware monitor types and the thermal-target unit choice into
 * display labels. Each label comes first from the language XML document held by the base class and
 * otherwise from built-in English text. The constructor reads the current code from
 * MultiLanguagePath and loads its document. Each of the three GetString overloads reloads when
 * CheckLanguageChanged reports a different code and performs an XPath lookup. It falls back to a
 * fixed switch, or a pair of strings, when the lookup gives an empty result or any step throws.
 * The thermal-target overload looks in the tuning-feature section and picks a Celsius or
 * Fahrenheit element.
 */
using Norrano.GraphicsCard.Common.Nvidia;
using System;
using System.Xml.XPath;

namespace Norrano.GraphicsCard.Language
{
    internal class NvidiaLanduageProvider : LanduageProvider
    {
        public NvidiaLanduageProvider()
        {
            // Initialized so the out argument has a value; a null or empty code leaves the
            // document null until a later language change loads one.
            string pLangugageCode = string.Empty;
  
            this.Language = STR_LANGUAGE_DEFAULT_CODE;
            this.IsDisposed = false;

            this.m_languagePath = new MultiLanguage.MultiLanguagePath();
            this.m_languagePath.GetLanguage(out pLangugageCode);

            // The document, or null, goes straight into the shared field that every RetrieveString
            // overload reads.
            this.InitLanguageResource(pLangugageCode, out this.m_languageXmlDataProvider);
        }

        public void GetString(NvidiaTunningFeatures tunningFeature, ref String pDisplayText)
        {
            try
            {
                // pDisplayText is not cleared here. When no document is loaded, RetrieveString
                // returns without touching it, so a non-empty value passed in comes back
                // unchanged; passing null or empty guarantees the built-in fallback.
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
                this.RetrieveDefaultString(tunningFeature, ref pDisplayText);
            }
        }

        /// <summary>
        /// Same reload, lookup and fallback sequence as the tuning-feature overload.
        /// </summary>
        public void GetString(NvidiaHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            try
            {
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

        /// <summary>
        /// bCentigrade true asks for the Celsius label, false for the Fahrenheit one; the same
        /// reload and fallback sequence applies.
        /// </summary>
        public void GetString(bool bCentigrade, ref String pDisplayText)
        { 
            try
            {
                if (this.CheckLanguageChanged())
                {
                    this.ReInitLanguageResource();
                }

                this.RetrieveThermalTargetString(bCentigrade, ref pDisplayText);
                if (String.IsNullOrEmpty(pDisplayText))
                {
                    this.RetrieveDefaultThermalTargetString(bCentigrade, ref pDisplayText);
                }
            }
            catch (Exception)
            {
                this.RetrieveDefaultThermalTargetString(bCentigrade, ref pDisplayText);
            }
        }

        private void RetrieveString(NvidiaTunningFeatures tunningFeature, ref String pDisplayText)
        {
            if (this.m_languageXmlDataProvider == null)
            {
                return;
            }

            try
            {
                pDisplayText = string.Empty;

                // For example, MinimumCoreVoltage gives
                // Multilanguage//vTuner//NvidiaTunningFeatures//MinimumCoreVoltage, the first such
                // element under that category.
                String xPath = string.Format("Multilanguage//vTuner//NvidiaTunningFeatures//{0}", tunningFeature.ToString());
                // A missing element makes XPathSelectElement return null; reading Value then
                // throws, and the catch yields an empty string so the caller falls back.
                pDisplayText = this.m_languageXmlDataProvider.XPathSelectElement(xPath).Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                pDisplayText = string.Empty;
            }
        }

        private void RetrieveDefaultString(NvidiaTunningFeatures tunningFeature, ref String pDisplayText)
        {
            // Every branch assigns, so the output is never empty; unlisted members show Unknown.
            switch (tunningFeature)
            {
                case NvidiaTunningFeatures.EngineClock:    
                {
                    pDisplayText = "GPU Clock(MHz)";      
                }
                break;

                case NvidiaTunningFeatures.MemoryClock:
                {
                    pDisplayText = "Memory Clock(MHz)";     
                }
                break;

                case NvidiaTunningFeatures.FanSpeed:
                {
                    pDisplayText = "Fan Speed(%)";        
                }
                break;

                case NvidiaTunningFeatures.CoreVoltage:
                {
                    pDisplayText = "GPU Voltage(%)";        
                }
                break;

                case NvidiaTunningFeatures.MinimumCoreVoltage:
                {
                    pDisplayText = "Min. Core Voltage(mV)";      
                }
                break;

                case NvidiaTunningFeatures.MaximumCoreVoltage:
                {
                    pDisplayText = "Max. Core Voltage(mV)";      
                }
                break;

                case NvidiaTunningFeatures.PowerTarget:
                {
                    pDisplayText = "Power Target(%)";
                }
                break;

                // Same text as the Celsius thermal-target fallback, so both routes agree when no
                // translation exists.
                case NvidiaTunningFeatures.ThermalTarget:
                {
                    pDisplayText = "Temperature Target(℃)";
                }
                break;

                default:
                {
                    pDisplayText = "Unknown";
                }
                break; 
            }
        }

        private void RetrieveString(NvidiaHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            if (this.m_languageXmlDataProvider == null)
            {
                return;
            }

            try
            {
                pDisplayText = string.Empty;

                // For example, FrameBufferActivityPercent gives
                // Multilanguage//vTuner//NvidiaHardwareMonitorTypes//FrameBufferActivityPercent.
                String xPath = string.Format("Multilanguage//vTuner//NvidiaHardwareMonitorTypes//{0}", hardwareMonitorType.ToString());
                pDisplayText = this.m_languageXmlDataProvider.XPathSelectElement(xPath).Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                pDisplayText = string.Empty;
            }
        }

        private void RetrieveDefaultString(NvidiaHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText)
        {
            // Cleared first, though every case including default assigns a label, so the result is
            // never empty.
            pDisplayText = string.Empty;
            switch (hardwareMonitorType)
            {
                case NvidiaHardwareMonitorTypes.EngineClock:     
                {
                    pDisplayText = "GPU Clock";      
                }
                break;

                case NvidiaHardwareMonitorTypes.MemoryClock:     
                {
                    pDisplayText = "Memory Clock";   
                }
                break;

                case NvidiaHardwareMonitorTypes.EngineActivityPercent:
                {
                    pDisplayText = "GPU Usage";
                }
                break;

                case NvidiaHardwareMonitorTypes.FrameBufferActivityPercent:
                {
                    pDisplayText = "Frame Buffer Usage";
                }
                break;

                case NvidiaHardwareMonitorTypes.VideoEngineActivityPercent:
                {
                    pDisplayText = "Video Engine Usage";
                }
                break;

                case NvidiaHardwareMonitorTypes.BusInterfaceActivityPercent:
                {
                    pDisplayText = "Bus Interface Usage";
                }
                break;

                // Both fan readings share one label.
                case NvidiaHardwareMonitorTypes.FanSpeed4Percent:
                case NvidiaHardwareMonitorTypes.FanSpeed4Rpm:
                {
                    pDisplayText = "Fan";           
                }
                break;

                case NvidiaHardwareMonitorTypes.Temperature:
                {
                    pDisplayText = "Temperature";    
                }
                break;

                case NvidiaHardwareMonitorTypes.Voltage:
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

        /// <summary>
        /// The Fahrenheit label sits in an element named after ThermalTarget with an "F" suffix; the
        /// Celsius label uses the plain ThermalTarget element.
        /// </summary>
        private void RetrieveThermalTargetString(bool bCentigrade, ref String pDisplayText)
        {
            // With no document loaded, the caller's text is left as it was, and the empty check in
            // GetString decides whether the fallback runs.
            if (this.m_languageXmlDataProvider == null)
            {
                return;
            }
         
            try
            {
                pDisplayText = string.Empty;

                String xPath;
                if(bCentigrade)
                {
                    // This is the same element RetrieveString reads for
                    // NvidiaTunningFeatures.ThermalTarget, so the Celsius label and the
                    // tuning-feature label share one translation.
                    xPath = string.Format("Multilanguage//vTuner//NvidiaTunningFeatures//{0}", NvidiaTunningFeatures.ThermalTarget.ToString());
                }
                else
                {
                    // Gives Multilanguage//vTuner//NvidiaTunningFeatures//ThermalTargetF.
                    xPath = string.Format("Multilanguage//vTuner//NvidiaTunningFeatures//{0}F", NvidiaTunningFeatures.ThermalTarget.ToString());
                }
                
                // A missing element throws here and is turned into an empty string below,
                // triggering the fallback.
                pDisplayText = this.m_languageXmlDataProvider.XPathSelectElement(xPath).Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                pDisplayText = string.Empty;
            }
        }

        /// <summary>
        /// One fixed string per unit, so the output is never empty.
        /// </summary>
        private void RetrieveDefaultThermalTargetString(bool bCentigrade, ref String pDisplayText)
        {
            if (bCentigrade)
            {
                pDisplayText = "Temperature Target(℃)";
            }
            else
            {
                pDisplayText = "Temperature Target(℉)";
            }
        }
    }
}
