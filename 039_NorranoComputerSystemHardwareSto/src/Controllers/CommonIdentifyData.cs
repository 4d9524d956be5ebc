/*
 * Holds the identify data shared by storage devices: firmware, model and serial text, connection
 * numbers, a feature flag, capacity and board type. It also offers two helpers. A static lookup
 * finds a record in a list by its PhysicalAddress. A static calculation turns an NVMe
 * identify-namespace structure into a capacity in units of 1024³ bytes, which callers can store in
 * Capacity. Clone, Equals and ToString list the fields one by one, so a property added here must
 * be added to each of them by hand, and the SATA subclass overrides Clone and ToString to cover
 * its own fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// This object save common identify data of storage device.
    /// </summary>
    public class CommonIdentifyData : IEquatable<CommonIdentifyData>,ICloneable
    {
        #region Construction

        /// <summary>
        /// Construction function.
        /// </summary>
        public CommonIdentifyData()
        {
            // Physical disk drive connect information.
            this.PhysicalAddress                            = 0;

            // LBA Identify data part 1.
            this.FirmwareRevision                           = string.Empty;
            // Strings start empty rather than null, so a fresh instance prints blank values in
            // ToString instead of nothing.
            this.ModelNumber                                = string.Empty;
            this.SerialNumber                               = string.Empty;

            // Physical disk drive connect information.
            this.ConnectInterface                           = 0;
            this.VendorID                                   = 0;
            this.ControllerID                               = 0;
            // Until a reader fills these in, a new record reports no controller features and a
            // physical circuit board.
            this.FeatureFlag                                = StorageControllerFeatureTypes.None;
            this.Capacity                                   = 0;
            this.CircuitBoardType                           = StorageCircuitBoardTypes.Physical;            
        }

        #endregion

        /// <summary>
        /// Property of PhysicalAddress.
        /// </summary>
        public int PhysicalAddress { get; set; }

        /// <summary>
        /// Property of FirmwareRevision.
        /// </summary>
        public string FirmwareRevision { get; set; }

        /// <summary>
        /// Property of ModelNumber.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Property of SerialNumber.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Property of ConnectInterface.
        /// </summary>
        public int ConnectInterface { get; set; }

        /// <summary>
        /// Property of VendorID.
        /// </summary>
        public int VendorID { get; set; }

        /// <summary>
        /// Property of ControllerID.
        /// </summary>
        public int ControllerID { get; set; }

        /// <summary>
        /// Property of FeatureFlag.
        /// </summary>
        public StorageControllerFeatureTypes FeatureFlag { get; set; }

        /// <summary>
        /// Property of Capacity.
        /// </summary>
        public double Capacity { get; set; }

        /// <summary>
        /// Property of CircuitBoardType.
        /// </summary>
        public StorageCircuitBoardTypes CircuitBoardType { get; set; }

        #region Static function

        /// <summary>
        /// Find index of specify ordinal by.
        /// </summary>
        /// <param name="sourceDiskDriveInfos">diskDriveInfos (Source)</param>
        /// <param name="targetDiskDriveIndex">Ordinal for will be find.</param>
        /// <returns>-1=Can't be found.Other=Index of diskDriveInfos[] list.</returns>
        public static int IndexOf(List<CommonIdentifyData> sourceDiskDriveInfos, int targetDiskDriveIndex)
        {
            // -1 is the answer for a null or empty list, a negative target, or a target that no
            // record carries.
            int         index           = -1;
            int         listCount       = 0;

            if(sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0)
            {
                return index;
            }

            // A negative target is rejected before the search, so a record whose PhysicalAddress
            // is negative can never be found by this method.
            if(targetDiskDriveIndex < 0)
            {
                return index;
            }

            listCount   = sourceDiskDriveInfos.Count;
            // A linear scan that stops at the first match, so with duplicate addresses the lowest
            // index wins; for addresses [3, 0, 5] and target 5 the result is 2.
            for (int diskDriveInfosIndex        = 0
                    ; diskDriveInfosIndex       < listCount
                    ; diskDriveInfosIndex++)
            {
                // Matching is on each record's PhysicalAddress, not on its position in the list.
                if(sourceDiskDriveInfos[diskDriveInfosIndex].PhysicalAddress != targetDiskDriveIndex)
                {
                    continue;
                }

                index   = diskDriveInfosIndex;
                break;
            }

            return index;
        }

        /// <summary>
        /// Calcuiate storage capacity of NVMe device
        /// </summary>
        /// <param name="idNsInfo">IDENTIFY NAMESPACE information.</param>
        /// <returns>Capacity (GBytes)</returns>
        public static double CalculateCapacity(ADMIN_IDENTIFY_NAMESPACE idNsInfo)
        {
            // FLBAS & 0x0F picks the active LBA format from the low four bits, and 2 << (LBADS -
            // 1) equals 2 to the power LBADS for LBADS of 1 or more; LBADS 9 gives 2 << 8 = 512
            // bytes and LBADS 12 gives 4096.
            double      lbaSize     = 2 << (idNsInfo.LBAFx[(idNsInfo.FLBAS & 0x0F)].LBADS - 1);
            // NSZE is cast to double before multiplying, so a large block count does not overflow
            // integer arithmetic. The result is in binary norranos: 1,000,215,216 blocks × 512
            // bytes ÷ 1024³ ≈ 476.94.
            return(idNsInfo.NSZE * lbaSize / 1024 / 1024 / 1024);
        }
        #endregion

        /// <summary>
        /// IClone interface
        /// </summary>
        /// <returns>Duplcate context object.</returns>
        public virtual object Clone()
        {
            // Strings are immutable, so sharing their references with the source acts like a copy;
            // the result is a new, separate instance typed as object, so callers cast it back.
            return new CommonIdentifyData
            {
                PhysicalAddress                             = this.PhysicalAddress                  ,                    
                FirmwareRevision                            = this.FirmwareRevision                 , 
                ModelNumber                                 = this.ModelNumber                      , 
                SerialNumber                                = this.SerialNumber                     , 
                ConnectInterface                            = this.ConnectInterface                 , 
                VendorID                                    = this.VendorID                         , 
                ControllerID                                = this.ControllerID                     , 
                FeatureFlag                                 = this.FeatureFlag                      , 
                Capacity                                    = this.Capacity                         ,
                CircuitBoardType                            = this.CircuitBoardType
            };
        }

        /// <summary>
        /// IEquatable interface
        /// </summary>
        public bool Equals(CommonIdentifyData other)
        {
            // Equality covers every property except FeatureFlag: numbers and enums must match
            // exactly and the three strings must match ignoring case; other must be non-null,
            // since its members are read without a check.
            bool                    ret         = false;

            if(this.PhysicalAddress                          != other.PhysicalAddress                       ){ return ret; }
            if(this.ConnectInterface                         != other.ConnectInterface                      ){ return ret; }
            if(this.VendorID                                 != other.VendorID                              ){ return ret; }
            if(this.ControllerID                             != other.ControllerID                          ){ return ret; }
            // Capacity is compared as an exact double, with no tolerance.
            if(this.Capacity                                 != other.Capacity                              ){ return ret; }
            if(this.CircuitBoardType                         != other.CircuitBoardType                      ){ return ret; }

            // string.Compare treats two nulls as equal and a null as less than any string, so a
            // null value and an empty value count as different.
            if(string.Compare(this.FirmwareRevision, other.FirmwareRevision, true, CultureInfo.InvariantCulture) != 0){ return ret; }
            if(string.Compare(this.ModelNumber      , other.ModelNumber, true, CultureInfo.InvariantCulture) != 0){ return ret; }
            if(string.Compare(this.SerialNumber     , other.SerialNumber, true, CultureInfo.InvariantCulture) != 0){ return ret; }

            ret     = true;

            return ret;
        }

        /// <summary>
        /// Display current instance context.
        /// </summary>
        /// <returns>Instance context.</returns>
        public override string ToString()
        {
            string                  contentString;

            contentString       = string.Empty;
            contentString       = string.Format("PhysicalAddress = {0}{1}"   , this.PhysicalAddress                        , System.Environment.NewLine); 
            contentString      += string.Format("FirmwareRevision = {0}{1}"  , this.FirmwareRevision                       , System.Environment.NewLine); 
            contentString      += string.Format("ModelNumber = {0}{1}"       , this.ModelNumber                            , System.Environment.NewLine); 
            contentString      += string.Format("SerialNumber = {0}{1}"      , this.SerialNumber                           , System.Environment.NewLine);
            contentString      += string.Format("ConnectInterface = {0}{1}"  , this.ConnectInterface                       , System.Environment.NewLine); 
            contentString      += string.Format("VendorID = {0}{1}"          , this.VendorID                               , System.Environment.NewLine);
            contentString      += string.Format("ControllerID = {0}{1}"      , this.ControllerID                           , System.Environment.NewLine);  
            contentString      += string.Format("Capacity = {0}{1}"          , this.Capacity                               , System.Environment.NewLine); 
            contentString      += string.Format("CircuitBoardType = {0}{1}"  , this.CircuitBoardType                       , System.Environment.NewLine); 

            return contentString; 
        }
    }
}
