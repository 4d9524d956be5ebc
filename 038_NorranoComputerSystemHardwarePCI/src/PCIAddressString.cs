/*
 * Extends PCIAddress with a text form such as "PCI bus 2, device 31, function 3" and keeps the
 * numbers in step with it. Setting LocationText stores the text and parses it through
 * Extract2Number into BusNumber, DeviceNumber and FunctionNumber, falling back to zeros when
 * parsing fails. ToStringFormat builds that same text from any PCIAddress, so its output parses
 * back to the same numbers.
 */
using System;
using System.Linq;

using System.Management;

namespace Norrano.ComputerSystemHardware.PCI
{
    public class PCIAddressString : PCIAddress
    {
        private string m_locationString;

        public PCIAddressString()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// The base constructor first zeroes the numbers, then the LocationText setter overwrites
        /// them from the parsed text.
        /// </summary>
        public PCIAddressString(string newLocationText)
            : base()
        {
            if ((string.IsNullOrEmpty(newLocationText)) || (string.IsNullOrWhiteSpace(newLocationText)))
            {
                this.LocationText = @"PCI bus 0, device 0, function 0";
            }
            else
            {
                this.LocationText = newLocationText;
            }
        }

        public static string ToStringFormat(PCIAddress newAddress)
        {
            return string.Format(@"PCI bus {0}, device {1}, function {2}",
                        newAddress.BusNumber, newAddress.DeviceNumber, newAddress.FunctionNumber);
        }

        public string LocationText
        {
            get
            {
                return m_locationString;
            }
            // The text is kept even when it cannot be parsed, so after a failed parse LocationText
            // no longer matches the zeroed numbers; direct writes to the inherited number
            // properties also leave the text unchanged.
            set
            {
                UInt32 destnationBus = 0;
                UInt32 destnationDevice = 0;
                UInt32 destnationFunction = 0;

                if ((string.IsNullOrEmpty(value)) || (string.IsNullOrWhiteSpace(value)))
                {
                    m_locationString = @"PCI bus 0, device 0, function 0";
                }
                else
                {
                    m_locationString = value;
                }

                if (Extract2Number(m_locationString,
                            out destnationBus, out destnationDevice, out destnationFunction))
                {
                    this.BusNumber = destnationBus;
                    this.DeviceNumber = destnationDevice;
                    this.FunctionNumber = destnationFunction;
                }
                else
                {
                    this.BusNumber = 0;
                    this.DeviceNumber = 0;
                    this.FunctionNumber = 0;
                }
            }
        }

        /// <summary>
        /// Checks only token counts and that the last token of each part is an unsigned decimal,
        /// not the words themselves: "PCI bus 2, device 31, function 3" splits into three comma
        /// parts, the first into three space-separated tokens ending in 2, the trimmed others into
        /// two tokens each, giving 2, 31 and 3. The outs stay zero on any failure.
        /// </summary>
        private bool Extract2Number(string sourceLocationText,
                    out UInt32 destnationBus, out UInt32 destnationDevice, out UInt32 destnationFunction)
        {
            bool retFlag = false;

            UInt32 busNumber = 0;
            UInt32 deviceNumber = 0;
            UInt32 functionNumber = 0;

            destnationBus = 0;
            destnationDevice = 0;
            destnationFunction = 0;

            if ((string.IsNullOrEmpty(sourceLocationText)) ||
                (string.IsNullOrWhiteSpace(sourceLocationText)))
            {
                return retFlag;
            }

            var firstCutAry = sourceLocationText.Split(',');
            if (firstCutAry.Count() != 3)
            {
                return retFlag;
            }

            // The first part is not trimmed, so a leading or doubled space changes the token count
            // and fails the parse.
            var cutBusNumberAry = firstCutAry[0].Split(' ');
            if (cutBusNumberAry.Count() != 3)
            {
                return retFlag;
            }

            if (UInt32.TryParse(cutBusNumberAry[2], out busNumber) == false)
            {
                return retFlag;
            }

            var cutDeviceNumberAry = firstCutAry[1].Trim().Split(' ');
            if (cutDeviceNumberAry.Count() != 2)
            {
                return retFlag;
            }

            if (UInt32.TryParse(cutDeviceNumberAry[1], out deviceNumber) == false)
            {
                return retFlag;
            }

            var cutFunctionNumberAry = firstCutAry[2].Trim().Split(' ');
            if (cutFunctionNumberAry.Count() != 2)
            {
                return retFlag;
            }

            if (UInt32.TryParse(cutFunctionNumberAry[1], out functionNumber) == false)
            {
                return retFlag;
            }

            retFlag = true;

            destnationBus = busNumber;
            destnationDevice = deviceNumber;
            destnationFunction = functionNumber;

            return retFlag;
        }
    }
}
