/*
 * Holds the settings MutexWaitOne needs to open a named mutex: whether the creator owns it at
 * once, the mutex name, and how many milliseconds to wait. ToParameter fills one from loose
 * values, Clone copies all three settings into a new instance, and Equals compares them field by
 * field. MutexWaitOne skips locking and reports success when Name is null, empty or whitespace.
 */
using System;
using System.Threading;


namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    internal class CSHBiosMutexParameters : IEquatable<CSHBiosMutexParameters>, ICloneable {
        #region default construction
        /// <summary>
        /// With these defaults the creator owns the mutex at once, and any wait that does happen is
        /// unbounded (Timeout.Infinite). Name stays null until set, so a fresh instance makes
        /// MutexWaitOne do nothing.
        /// </summary>
        public CSHBiosMutexParameters(){
            this.InitiallyOwned = true;
            this.Name = null;
            this.TimeoutToWait = Timeout.Infinite;
        }
        #endregion

        #region implement interface

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            return new CSHBiosMutexParameters() {
                InitiallyOwned = this.InitiallyOwned,
                Name = this.Name,
                TimeoutToWait = this.TimeoutToWait
            };
        }

        /// <summary>
        /// Indicates whether the curent object is equal to an other object
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if the current object is equal to the other parameter, otherwise false</returns>
        public bool Equals(CSHBiosMutexParameters other) {
            // Names are compared culture-sensitively and case-sensitively. Two null names count as
            // equal, and a null name sorts before any non-null one, so it makes the objects
            // unequal.
            const StringComparison enumComparisonType = StringComparison.InvariantCulture;
            bool result = false;

            if (this.InitiallyOwned != other.InitiallyOwned) {
                return result;
            }

            if (this.TimeoutToWait != other.TimeoutToWait) {
                return result;
            }

            if (string.Compare(this.Name, other.Name, enumComparisonType) != 0) {
                return result;
            }

            result = true;

            return result;
        }
        #endregion

        #region public properties
        public bool InitiallyOwned {
            get;
            set;
        }
        public string Name {
            get;
            set;
        }
        public int TimeoutToWait {
            get;
            set;
        }
        #endregion
    }
}
