/*
 * Pairs a USB controller vendor with a model string. Clone makes a new instance with both values
 * copied, and Equals treats two instances as equal only when the vendor and the model both match.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    /// <summary>
    /// Record the product model and product name of USB controller.
    /// </summary>
    internal class USBProductInfo : IEquatable<USBProductInfo>
    {
        #region Constructors

        /// <summary>
        /// Constructor for the Class <see cref="USBProductInfo"/>.
        /// </summary>
        public USBProductInfo()
        {
            Vendor = USBControllerVendors.Unknown;
            Model = string.Empty;
        }

        public USBProductInfo(USBControllerVendors newVendor, string newModel)
        {
            Vendor = newVendor;
            Model = newModel;
        }

        #endregion Constructors

        #region Public Properties

        public USBControllerVendors Vendor { get; set; }

        public string Model { get; set; }

        #endregion Public Properties

        #region Public Methods

        public virtual object Clone()
        {
            return new USBProductInfo
            {
                Vendor = Vendor,
                Model = Model
            };
        }

        /// <summary>
        /// other must be non-null, since its Vendor is read directly.
        /// </summary>
        public bool Equals(USBProductInfo other)
        {
            bool isSuccess = false;

            if (Vendor != other.Vendor)
            {
                return isSuccess;
            }

            // String == compares ordinally and case-sensitively, and a null Model equals only
            // another null Model.
            if (Model != other.Model)
            {
                return isSuccess;
            }

            isSuccess = true;
            return isSuccess;
        }

        #endregion Public Methods
    }
}
