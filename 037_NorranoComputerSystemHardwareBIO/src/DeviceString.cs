using System;
using System.Collections.Generic;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    /// <summary>Device index and string</summary>
    public class DeviceString : IEquatable<DeviceString> {
        public int Index {
            get;
            set;
        }

        public string Name {
            get;
            set;
        }

        #region interface

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            return new DeviceString() {
                Index = this.Index,
                Name = this.Name
            };
        }

        /// <summary>
        /// Indicates whether the curent object is equal to an other object
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if the current object is equal to the other parameter, otherwise false</returns>
        public bool Equals(DeviceString other){
            // Index must match exactly. Name is compared ignoring case under the invariant
            // culture. A null other throws.
            const bool ignoreCase = true;
            var culture = CultureInfo.InvariantCulture;
			bool result = false;

			if (this.Index != other.Index) {
				return result;
			}

			if (string.Compare(this.Name, other.Name, ignoreCase, culture) != 0) {
				return result;
			}

			result = true;

			return result;
		}
        #endregion
    }

    /// <summary>A collection of DeviceString</summary>
    public class DeviceStringCollection : List<DeviceString> {}
}
