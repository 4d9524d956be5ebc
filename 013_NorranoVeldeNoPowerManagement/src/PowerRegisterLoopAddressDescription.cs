/*
 * A register address description with an added LoopIndex of type PowerPageCommandLocations.
 */
namespace Norrano.VeldeNo.PowerManagement
{
    class PowerRegisterLoopAddressDescription: PowerRegisterAddressDescription
    {
       #region Properties

       public PowerPageCommandLocations LoopIndex
       {
           get;
           set;
       }

       #endregion
    }
}
