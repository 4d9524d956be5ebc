/*
 * Abstract base for looking up SMART attribute names by legacy attribute ID, returning either one
 * name string or names through a caller-supplied list.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison
{
  abstract class PhisonSataSmartNameBase
  {
    #region Public Methods

    public abstract void Get(SmartLegacyAttributeIDs newSmartAttributeID, out string pSmartAttributeName);
    /// <summary>
    /// Because the list is passed by ref, an implementation may replace the caller's list rather
    /// than only fill it.
    /// </summary>
    public abstract void Get(SmartLegacyAttributeIDs newSmartAttributeID, ref List<string> pSmartAttributeNameItems);

    #endregion Public Methods

    #region Public PropertieS

    /// <summary>
    /// This base class never reads Model itself.
    /// </summary>
    public PhisonControllerChipModels Model { get; set; }

    #endregion Public PropertieS
  }
}
