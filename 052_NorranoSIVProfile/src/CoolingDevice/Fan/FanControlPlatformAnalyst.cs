/*
 * Maps a fan-configuration type name, given as a string, to a control generation and then to a
 * sub-path string. It can also strip the namespace from such a name. Interpret is the shared
 * lookup: ClassTypeStringToRegSubPath calls it and chooses a suffix from the generation it
 * returns. All members are static and keep no state, so they can be called in any order.
 */
using System;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    static class FanControlPlatformAnalyst
    {
        /// <summary>
        /// Always starts from "Fan\\FanProfile" and appends V3, V2 or V1 for the Third, Second or
        /// First generation. An Unknown generation leaves the base path unchanged.
        /// </summary>
        public static void ClassTypeStringToRegSubPath(string sourceClassTypeString, out string destinationSubPath)
        {
            FanControlGenerations fanControlGeneration = FanControlGenerations.Unknown;

            destinationSubPath = "Fan\\FanProfile";

            fanControlGeneration = Interpret(sourceClassTypeString);

            switch (fanControlGeneration)
            {
                case FanControlGenerations.Third:
                    {
                        destinationSubPath = destinationSubPath + "V3";

                        break;
                    }
                case FanControlGenerations.Second:
                    {
                        destinationSubPath = destinationSubPath + "V2";

                        break;
                    }
                case FanControlGenerations.First:
                    {
                        destinationSubPath = destinationSubPath + "V1";

                        break;
                    }
            }
        }

        /// <summary>
        /// Matches the input exactly, case included, against the full names that
        /// typeof(...).ToString() gives for three config types, checked in a fixed order. Input
        /// that is null, empty, whitespace or unmatched yields Unknown. For example, the full name
        /// of SmartFanMultiCurveConfig yields Second.
        /// </summary>
        public static FanControlGenerations Interpret(string targetClassTypeString)
        {
            FanControlGenerations fanControlGeneration = FanControlGenerations.Unknown;
            string currentClassName = string.Empty;
            string compareClassName = string.Empty;

            if (string.IsNullOrEmpty(targetClassTypeString) || string.IsNullOrWhiteSpace(targetClassTypeString))
            {
                return fanControlGeneration;
            }

            currentClassName = targetClassTypeString;

            // The comparison uses the namespace-qualified name, so a bare class name such as
            // "SmartFanConfig" does not match and comes back as Unknown.
            compareClassName = typeof(SmartFanDataPointConfig).ToString();

            if (string.Compare(currentClassName, compareClassName, StringComparison.InvariantCulture) == 0)
            {
                fanControlGeneration = FanControlGenerations.Third;

                return fanControlGeneration;
            }

            compareClassName = typeof(SmartFanMultiCurveConfig).ToString();

            if (string.Compare(currentClassName, compareClassName, StringComparison.InvariantCulture) == 0)
            {
                fanControlGeneration = FanControlGenerations.Second;

                return fanControlGeneration;
            }

            compareClassName = typeof(SmartFanConfig).ToString();

            if (string.Compare(currentClassName, compareClassName, StringComparison.InvariantCulture) == 0)
            {
                fanControlGeneration = FanControlGenerations.First;

                return fanControlGeneration;
            }

            return fanControlGeneration;
        }

        /// <summary>
        /// Returns the text after the last '.', for example "A.B.SmartFanConfig" gives
        /// "SmartFanConfig". Input with no dot comes back whole. A blank input, or a last segment
        /// that is blank (as in "A.B."), gives an empty string.
        /// </summary>
        public static void ClassTypeStringToClassName(string sourceClassTypeString, out string destinationClassName)
        {
            char[] separator = new char[] { '.' };
            int indexOfLastItem = 0;
            string tempStr = string.Empty;

            destinationClassName = string.Empty;

            if (string.IsNullOrEmpty(sourceClassTypeString) || string.IsNullOrWhiteSpace(sourceClassTypeString))
            {
                return;
            }

            string[] tempTexts = sourceClassTypeString.Split(separator);

            if (tempTexts.Count() == 0)
            {
                return;
            }

            indexOfLastItem = tempTexts.Count() - 1;

            tempStr = tempTexts[indexOfLastItem];

            if (string.IsNullOrEmpty(tempStr) || string.IsNullOrWhiteSpace(tempStr))
            {
                return;
            }

            destinationClassName = tempStr;
        }
    }
}
