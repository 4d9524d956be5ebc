/*
 * Extends the common identify record with Serial ATA details: capability flags, data set
 * management support, features supported and a list of enabled command and feature sets. The
 * constructor gives each record its own empty list, which Clone relies on when it copies items
 * into a new record. Clone, Equals and ToString repeat the base fields by hand rather than calling
 * the base versions, so a property added to either class needs changes in both places.
 * SerialATAFeaturesSupported is not set by the constructor and keeps the default value of its
 * type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// This object save data of Serial ATA device from VendingController.
    /// </summary>
    public class SATAIdentifyData : CommonIdentifyData, IEquatable<SATAIdentifyData>
    {
        #region Construction

        /// <summary>
        /// Construction function.
        /// </summary>
        public SATAIdentifyData()
            : base()
        {
            this.Capabilities                       = SATACapabilityTypes.None;
            // A fresh list per instance, so records never share one list; ToString, Clone and
            // Equals read Count on it without a null check, so a null assigned through the setter
            // makes them throw.
            this.CommandAndFeatureSetsEnabled       = new List<SATACommandAndFeatureSetEnableTypes>();
            this.DataSetManagementCommandSupported  = SATADataSetManagementCommandSupportTypes.None;            
        }

        #endregion
        /// <summary>
        /// Serial ATA device features supported.
        /// </summary>
        public SATACapabilityTypes Capabilities { get; set; }

        /// <summary>
        /// The enabled command and feature sets.
        /// </summary>
        public List<SATACommandAndFeatureSetEnableTypes> CommandAndFeatureSetsEnabled { get; set; }

        /// <summary>
        /// Identify the supported data set management command(s).
        /// </summary>
        public SATADataSetManagementCommandSupportTypes DataSetManagementCommandSupported { get; set; }

        /// <summary>
        /// Serial ATA device features supported.
        /// </summary>
        public SATAFeaturesSupportTypes SerialATAFeaturesSupported { get; set; }
        
        /// <summary>
        /// Display current instance context.
        /// </summary>
        /// <returns>Instance context.</returns>
        public override string ToString()
        {
            string                  contentString;
            string                  commandAndFeatureSetsEnabledText = string.Empty;

            // The base fields are written out again here rather than taken from base.ToString, so
            // a change to the base format does not carry over to this one.
            contentString       = string.Format("PhysicalAddress = {0}{1}"   , this.PhysicalAddress                        , System.Environment.NewLine); 
            contentString      += string.Format("FirmwareRevision = {0}{1}"  , this.FirmwareRevision                       , System.Environment.NewLine); 
            contentString      += string.Format("ModelNumber = {0}{1}"       , this.ModelNumber                            , System.Environment.NewLine); 
            contentString      += string.Format("SerialNumber = {0}{1}"      , this.SerialNumber                           , System.Environment.NewLine);
            contentString      += string.Format("ConnectInterface = {0}{1}"  , this.ConnectInterface                       , System.Environment.NewLine); 
            contentString      += string.Format("VendorID = {0}{1}"          , this.VendorID                               , System.Environment.NewLine);
            contentString      += string.Format("ControllerID = {0}{1}"      , this.ControllerID                           , System.Environment.NewLine);  
            contentString      += string.Format("Capacity = {0}{1}"          , this.Capacity                               , System.Environment.NewLine); 
            // Unlike the base ToString, this output does not include CircuitBoardType or
            // FeatureFlag.
            contentString      += string.Format("Capabilities = {0}{1}"      , this.Capabilities                           , System.Environment.NewLine);
            contentString      += string.Format("DataSetManagementCommandSupported = {0}{1}"   , this.DataSetManagementCommandSupported    , System.Environment.NewLine);
            contentString      += string.Format("SerialATAFeaturesSupported = {0}{1}"         , this.SerialATAFeaturesSupported          , System.Environment.NewLine);
             
            commandAndFeatureSetsEnabledText = string.Empty;             
            for (int index = 0; index < this.CommandAndFeatureSetsEnabled.Count; index++)
            {
                // Each item is followed by a comma and a space on a single line; the format has no
                // placeholder for the NewLine argument, so it is ignored, and items A and B give
                // "A, B, ".
                commandAndFeatureSetsEnabledText    = commandAndFeatureSetsEnabledText + string.Format("{0}, ", this.CommandAndFeatureSetsEnabled[index].ToString(), System.Environment.NewLine);
            }
            contentString      += string.Format("CommandAndFeatureSetsEnabled = {0}{1}",commandAndFeatureSetsEnabledText, System.Environment.NewLine);            

            // HasFlag is true only when every bit of NCQ is set in Capabilities, and then one more
            // line repeats the whole flag value.
            if(this.Capabilities.HasFlag(SATACapabilityTypes.NCQ))
            {
                contentString  += string.Format("NCQ is supported. (Capabilities = {0}) {1}", this.Capabilities, System.Environment.NewLine);
            }

            return contentString; 
        }

        /// <summary>
        /// IClone interface
        /// </summary>
        /// <returns>Duplcate context object.</returns>
        public override object Clone()
        {
            // The constructor has already made an empty list for the copy, so the loop below fills
            // a separate list rather than sharing the source's list.
            SATAIdentifyData    copy        = new SATAIdentifyData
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
                CircuitBoardType                            = this.CircuitBoardType                 ,

                Capabilities                                = this.Capabilities                     ,
                DataSetManagementCommandSupported           = this.DataSetManagementCommandSupported,               
                SerialATAFeaturesSupported                  = this.SerialATAFeaturesSupported
            };
            for(int indexOfCommandAndFeatureSetsEnabled = 0; indexOfCommandAndFeatureSetsEnabled < this.CommandAndFeatureSetsEnabled.Count; indexOfCommandAndFeatureSetsEnabled++)
            {
                // Adding item by item keeps the source order, which matters because Equals
                // compares the two lists by position.
                copy.CommandAndFeatureSetsEnabled.Add(this.CommandAndFeatureSetsEnabled[indexOfCommandAndFeatureSetsEnabled]);
            }

            return copy;
        }

        /// <summary>
        /// IEquatable interface
        /// </summary>
        public bool Equals(SATAIdentifyData other)
        {
            // Equality here leaves out FeatureFlag and CircuitBoardType; other must be non-null.
            // The overload is not virtual, so a SATAIdentifyData passed where the static type is
            // CommonIdentifyData goes to the base Equals instead.
            bool                    ret         = false;

            if(this.PhysicalAddress                          != other.PhysicalAddress                       ){ return ret; }
            if(this.ConnectInterface                         != other.ConnectInterface                      ){ return ret; }
            if(this.VendorID                                 != other.VendorID                              ){ return ret; }
            if(this.ControllerID                             != other.ControllerID                          ){ return ret; }
            if(this.Capacity                                 != other.Capacity                              ){ return ret; }

            if(string.Compare(this.FirmwareRevision, other.FirmwareRevision, true, CultureInfo.InvariantCulture) != 0){ return ret; }
            if(string.Compare(this.ModelNumber      , other.ModelNumber, true, CultureInfo.InvariantCulture) != 0){ return ret; }
            if(string.Compare(this.SerialNumber     , other.SerialNumber, true, CultureInfo.InvariantCulture) != 0){ return ret; }

            if (this.Capacity                                != other.Capacity                              ){ return ret; }            
            if (this.DataSetManagementCommandSupported       != other.DataSetManagementCommandSupported     ){ return ret;}
            // Checking the counts first lets the loop below index other's list at every position
            // of this list without going out of range.
            if (this.CommandAndFeatureSetsEnabled.Count      != other.CommandAndFeatureSetsEnabled.Count    ){ return ret;}
            if (this.SerialATAFeaturesSupported              != other.SerialATAFeaturesSupported            ){ return ret; }

            ret     = true;
            // Items are compared position by position, so the same sets in a different order make
            // the records unequal; the loop stops at the first mismatch.
            for (int index = 0; index < this.CommandAndFeatureSetsEnabled.Count; index++)
            {
                if (other.CommandAndFeatureSetsEnabled[index] != this.CommandAndFeatureSetsEnabled[index]){ ret = false; break; }
            }

            return ret;
        }       
    }
}
