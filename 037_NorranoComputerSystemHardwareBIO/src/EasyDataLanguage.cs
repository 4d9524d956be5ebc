/*
 * Holds the language-pack settings of an easy-function data object: whether the option ROM
 * supports a language code table, whether localization is on, the base and localized XML paths,
 * and the language code. Clone copies all five values. Equals compares the flags exactly and the
 * three strings case-insensitively under the invariant culture.
 */
using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    internal class EasyDataLanguage : IEquatable<EasyDataLanguage> {
        #region default construction

        /// <summary>
        /// Assigns the same defaults as the property initializers. The initializers run first, so
        /// the values set here are the ones that remain.
        /// </summary>
        public EasyDataLanguage() {
            this.IsLanguagePackSupported = false;
            this.IsEnabled = false;
            this.BaseFilePath = string.Empty;
            this.FilePath = string.Empty;
            this.AabbreviationCode = "ENG";
        }
        #endregion

        #region properties
        /// <summary>
        /// Indicates the option ROM denotes the language string through language code table
        /// </summary>
        public bool IsLanguagePackSupported {
            get;
            set;
        } = false;

        public bool IsEnabled {
            get;
            set;
        } = false;

        public string BaseFilePath {
            get;
            set;
        } = string.Empty;

        public string FilePath {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Defaults to the three-letter code ENG, which matches the default language of
        /// EasyDataBase.
        /// </summary>
        public string AabbreviationCode {
            get;
            set;
        } = "ENG";
        #endregion

        #region implement interface

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            // Strings are reference copies, which is harmless because strings are immutable.
            // Changing the clone therefore never affects the original.
            return new EasyDataLanguage() {
                IsLanguagePackSupported = this.IsLanguagePackSupported,
                IsEnabled = this.IsEnabled,
                BaseFilePath = this.BaseFilePath,
                FilePath = this.FilePath,
                AabbreviationCode = this.AabbreviationCode
            };
        }

        /// <summary>
        /// Indicates whether the curent object is equal to an other object
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if the current object is equal to the other parameter, otherwise false</returns>
        public bool Equals(EasyDataLanguage other) {
            // Path and code comparisons ignore case, so "eng" and "ENG" count as equal. Two null
            // strings also match each other.
            const bool ignoreCase = true;
            var culture = CultureInfo.InvariantCulture;
            var result = false;

            if (this.IsLanguagePackSupported != other.IsLanguagePackSupported) {
                return result;
            }
            if (this.IsEnabled != other.IsEnabled) {
                return result;
            }
            if (string.Compare(this.BaseFilePath, other.BaseFilePath, ignoreCase, culture) != 0) {
                return result;
            }
            if (string.Compare(this.FilePath, other.FilePath, ignoreCase, culture) != 0) {
                return result;
            }
            if (string.Compare(this.AabbreviationCode, other.AabbreviationCode, ignoreCase, culture) != 0) {
                return result;
            }
            result = true;

            return result;
        }
        #endregion
    }
}
