/*
 * Turns one colon-separated text line into a VoltageConfiguration. To splits the line, reads the
 * type symbol in the third field through RetrieveVoltageParameterType, and hands the fields to
 * ToStringParameter or ToNumericalParameter. GetVoltageParameterType runs the same checks but only
 * reports the type. The first field becomes Name, the second is parsed as hex into Capability, the
 * fourth is the default, and the rest are options or groups of four range values. Lines that fail
 * a structural check give null or Unknown, but Convert.ToInt32 still throws on a Capability or
 * default field that is not hex.
 */
using System;
using System.Linq;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// </summary>
    public static class VoltageConfigurationConverter
    {
        /// <summary>
        /// To
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        public static void To(string sourceData, out VoltageConfiguration destinationData)
        {
            string symbol = string.Empty;

            string[] lineItemElements;

            VoltageParameterTypes parameterType = VoltageParameterTypes.Unknown;

            destinationData = null;

            if (string.IsNullOrEmpty(sourceData) || string.IsNullOrWhiteSpace(sourceData))
            {
                return;
            }

            // A line without a colon cannot hold the name, capability and type fields, so it
            // yields null.
            if (!(sourceData.IndexOf(':') > -1))
            {
                return;
            }

            lineItemElements = sourceData.Split(':');
            if (Enumerable.Count(lineItemElements) == 0)
            {
                return;
            }

            // At least three fields are needed because the type symbol is read from index 2, so
            // "VDD:0x1" stops here.
            if (Enumerable.Count(lineItemElements) < 3)
            {
                return;
            }

            // Any symbol other than s or i gives Unknown, which matches neither branch below, so
            // destinationData stays null.
            RetrieveVoltageParameterType(lineItemElements[2].Trim(), out parameterType);

            if (parameterType == VoltageParameterTypes.String)
            {
                ToStringParameter(lineItemElements, out destinationData);
            }
            else if (parameterType == VoltageParameterTypes.Numerical)
            {
                ToNumericalParameter(lineItemElements, out destinationData);
            }
        }

        /// <summary>
        /// GetVoltageParameterType
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        public static void GetVoltageParameterType(string sourceData, out VoltageParameterTypes destinationData)
        {
            string symbol = string.Empty;

            string[] lineItemElements;

            destinationData = VoltageParameterTypes.Unknown;

            if (string.IsNullOrEmpty(sourceData) || string.IsNullOrWhiteSpace(sourceData))
            {
                return;
            }

            if (sourceData.IndexOf(':') == -1)
            {
                return;
            }

            lineItemElements = sourceData.Split(':');
            if (Enumerable.Count(lineItemElements) == 0)
            {
                return;
            }

            if (Enumerable.Count(lineItemElements) < 3)
            {
                return;
            }

            // The checks match those in To, so To and this method agree on which lines have a
            // known type.
            RetrieveVoltageParameterType(lineItemElements[2].Trim(), out destinationData);
        }

        /// <summary>
        /// RetrieveVoltageParameterType
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        private static void RetrieveVoltageParameterType(string sourceData, out VoltageParameterTypes destinationData)
        {
            string symbol = string.Empty;

            destinationData = VoltageParameterTypes.Unknown;

            if (string.IsNullOrEmpty(sourceData) || string.IsNullOrWhiteSpace(sourceData))
            {
                return;
            }

            if (sourceData.IndexOf(':') >= 0)
            {
                return;
            }

            // After trimming, the symbol must be exactly one character, compared
            // case-insensitively: " i " and "I" give Numerical, while "si" gives Unknown.
            symbol = sourceData.Trim();
            if (symbol.Length != 1)
            {
                return;
            }

            if (string.Compare(symbol, "s", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationData = VoltageParameterTypes.String;
            }
            else if (string.Compare(symbol, "i", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationData = VoltageParameterTypes.Numerical;
            }
        }

        /// <summary>
        /// ToStringParameter
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        private static void ToStringParameter(string[] sourceData, out VoltageConfiguration destinationData)
        {
            string source = string.Empty;

            int itemCount = 0;

            destinationData = null;

            itemCount = Enumerable.Count(sourceData);
            if (itemCount == 0)
            {
                return;
            }

            if (string.Compare(sourceData[2].Trim(), "s", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return;
            }

            // A string setting needs at least four fields (name, capability, type and default).
            // For example, "Mode:0x0:s:Auto:Auto:Static" gives Default "Auto" and Options ["Auto",
            // "Static"].
            if (itemCount < 4)
            {
                return;
            }

            destinationData = new VoltageConfiguration();

            destinationData.Name = sourceData[0].Trim();

            // Convert.ToInt32 with base 16 accepts an optional 0x prefix, so "0x1" and "1" both
            // give 1, while non-hex text throws FormatException.
            destinationData.Capability = Convert.ToInt32(sourceData[1], 16);

            destinationData.ParameterType = VoltageParameterTypes.String;

            destinationData.StringParameter.Default = sourceData[3].Trim();

            for (int i = 4; i < itemCount; i= i + 1)
            {
                // A blank option ends parsing early, but the options read so far are kept and the
                // configuration is still returned; "Mode:0:s:A:B::C" keeps only ["B"].
                if (string.IsNullOrEmpty(sourceData[i]) || string.IsNullOrWhiteSpace(sourceData[i]))
                {
                    return;
                }

                destinationData.StringParameter.Options.Add(sourceData[i].Trim());
            }
        }

        /// <summary>
        /// ToNumericalParameter
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        private static void ToNumericalParameter(string[] sourceData, out VoltageConfiguration destinationData)
        {
            string source = string.Empty;

            int itemCount = 0;

            int scalarValue = 0;

            uint scalarValue4Unsigned = 0;

            int currentIndex = 0;

            System.Globalization.CultureInfo provider = null;
            System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.HexNumber;

            destinationData = null;

            itemCount = Enumerable.Count(sourceData);
            if (itemCount == 0)
            {
                return;
            }

            provider = new System.Globalization.CultureInfo("en-US");

            if (string.Compare(sourceData[2].Trim(), "i", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return;
            }

            // Eight fields are the minimum: one full range group after the default. For example,
            // "VDD:0x1:i:0x4B0:0x3E8:0x5DC:0x5:0x3" gives Default 1200 and one segment with
            // Minimum 1000, Maximum 1500, Step 5 and Precision 3.
            if (itemCount < 8)
            {
                return;
            }

            destinationData = new VoltageConfiguration();

            destinationData.Name = sourceData[0].Trim();

            destinationData.Capability = Convert.ToInt32(sourceData[1], 16);

            destinationData.ParameterType = VoltageParameterTypes.Numerical;

            destinationData.NumericalParameter.Default = Convert.ToInt32(sourceData[3], 16);

            // Each pass reads one group of four fields, starting at index 4. If the array ends
            // inside a group, the break skips the Add, so a trailing partial group is dropped;
            // with 10 fields, the second group at indices 8 and 9 is lost.
            for (int i = 4; i < itemCount; i = i + 4)
            {
                VoltageNumericalSegmentItem rangeItem = new VoltageNumericalSegmentItem();

                currentIndex = i;
                if (currentIndex >= itemCount)
                {
                    break;
                }

                // NumberStyles.HexNumber does not accept a 0x prefix, so Substring(2) drops the
                // first two characters before parsing, and a field shorter than two characters
                // throws ArgumentOutOfRangeException. A field that fails TryParse leaves that
                // segment value at 0.
                if (Int32.TryParse(sourceData[currentIndex].Substring(2), styles, provider, out scalarValue))
                {
                    rangeItem.Minimum = scalarValue;
                }

                currentIndex = i + 1;
                if (currentIndex >= itemCount)
                {
                    break;
                }

                // Minimum and Maximum parse as signed 32-bit hex, so "0xFFFFFFFF" becomes -1,
                // while Step and Precision below parse as unsigned.
                if (Int32.TryParse(sourceData[currentIndex].Substring(2), styles, provider, out scalarValue))
                {
                    rangeItem.Maximum = scalarValue;
                }

                currentIndex = i + 2;
                if (currentIndex >= itemCount)
                {
                    break;
                }

                if (UInt32.TryParse(sourceData[currentIndex].Substring(2), styles, provider, out scalarValue4Unsigned))
                {
                    rangeItem.Step = scalarValue4Unsigned;
                }

                currentIndex = i + 3;
                if (currentIndex >= itemCount)
                {
                    break;
                }

                if (UInt32.TryParse(sourceData[currentIndex].Substring(2), styles, provider, out scalarValue4Unsigned))
                {
                    rangeItem.Precision = scalarValue4Unsigned;
                }

                destinationData.NumericalParameter.Range.Add(rangeItem);
            }
        }
    }
}
