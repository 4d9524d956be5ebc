/*
 * Base class for reading and writing a smart fan level, where derived classes supply the actual
 * storage logic. The public Write and Read overloads that take fewer arguments fill each missing
 * collection with a new empty one and forward to the abstract overload that takes the full set.
 * Derived classes also implement IsExist and CreateNew, may set FanControlCount, and can use the
 * protected calibration manager field. Disposal follows the standard IDisposable pattern through
 * an overridable Dispose(bool).
 */
using System;
using System.Collections.Generic;
using System.Management;
using String = System.String;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;

namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    public abstract class SmartFanConfigProfileCreatorBase : IDisposable
    {
        #region Publics

        #region Methods

        /// <summary>
        /// Passes an empty device-type list, so implementers of the abstract Write get a non-null
        /// list from this path.
        /// </summary>
        public void Write(SmartFanLevels newFanLevel)
        {
            List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes = null;

            sourceAllCoolingDeviceTypes = new List<CoolingDeviceTypes>();
            Write(newFanLevel, sourceAllCoolingDeviceTypes);
        }
        /// <summary>
        /// Implemented by derived classes, and every Write overload ends here.
        /// </summary>
        public abstract void Write(SmartFanLevels newFanLevel, List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes);

        /// <summary>
        /// All three collections are created empty, so the abstract Read sees non-null, empty
        /// inputs from this overload.
        /// </summary>
        public void Read(out SmartFanLevels pFanLevel)
        {
            List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes = null;
            Dictionary<string, int> sourceFanControlMinDutyCycleArray = null;
            List<string> sourceSkipCheckFanControlTitleList = null;

            sourceAllCoolingDeviceTypes = new List<CoolingDeviceTypes>();
            sourceFanControlMinDutyCycleArray = new Dictionary<string, int>();
            sourceSkipCheckFanControlTitleList = new List<string>();
            Read(sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList, out pFanLevel);
        }
        /// <summary>
        /// Only the caller's device-type list is forwarded; the other two collections start empty.
        /// </summary>
        public void Read(List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, out SmartFanLevels pFanLevel)
        {
            Dictionary<string, int> sourceFanControlMinDutyCycleArray = new Dictionary<string, int>();
            List<string> sourceSkipCheckFanControlTitleList = new List<string>();

            Read(sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList, out pFanLevel);
        }
        /// <summary>
        /// The caller's duty-cycle dictionary is forwarded unchanged, and the two lists are created
        /// empty.
        /// </summary>
        public void Read(Dictionary<string, int> sourceFanControlMinDutyCycleArray, out SmartFanLevels pFanLevel)
        {
            List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes = null;
            List<string> sourceSkipCheckFanControlTitleList = null;

            sourceAllCoolingDeviceTypes = new List<CoolingDeviceTypes>();
            sourceSkipCheckFanControlTitleList = new List<string>();
            Read(sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList, out pFanLevel);
        }
        public void Read(Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList, out SmartFanLevels pFanLevel)
        {
            List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes = null;

            sourceAllCoolingDeviceTypes = new List<CoolingDeviceTypes>();
            Read(sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList, out pFanLevel);
        }
        /// <summary>
        /// Implemented by derived classes, and every Read overload ends here. A caller of this
        /// overload directly may pass null, unlike the wrappers above.
        /// </summary>
        public abstract void Read(List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList, out SmartFanLevels pFanLevel);

        public abstract Boolean IsExist();
        public abstract Boolean CreateNew();

        /// <summary>
        /// Calls Dispose(true) and then SuppressFinalize, so the runtime skips finalization for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Does nothing here. Derived classes override it to release what they hold.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            return;
        }

        #endregion

        #region Properities

        /// <summary>
        /// Only derived classes can set this value, and it stays 0 until they do.
        /// </summary>
        public Int32 FanControlCount { get; protected set; }

        #endregion

        #endregion

        #region Protecteds

        #region Constructor

        #endregion

        #region Field

        /// <summary>
        /// Not assigned in this class, so derived classes must set it before using it.
        /// </summary>
        protected FanCalibrateDataManagement m_fanCalibrateDataManager;

        #endregion

        #region Constructor & Destructor

        #endregion

        #region Methods

        #endregion

        #endregion

        #region Privates

        #region Constructors

        #endregion

        #region Fields

        #endregion

        #region Methods

        #endregion

        #endregion
   }
}
