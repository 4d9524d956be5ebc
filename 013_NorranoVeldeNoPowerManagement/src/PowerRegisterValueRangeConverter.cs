/*
 * Copies all five values of one range into an existing range object and returns true. When the
 * destination is null it returns false and changes nothing. The destination is updated in place,
 * not replaced, so every holder of it sees the new values.
 */
namespace Norrano.VeldeNo.PowerManagement
{
    public static class PowerRegisterValueRangeConverter
    {
        public static bool Copy(PowerRegisterValueRange sourceData, ref PowerRegisterValueRange destinationData)
        {
            bool returnValue = false;

            if (destinationData == null)
            {
                return returnValue;
            }


            destinationData.BaseValue = sourceData.BaseValue;
            destinationData.DefaultValue = sourceData.DefaultValue;
            destinationData.MinimumValue = sourceData.MinimumValue;
            destinationData.MaximumValue = sourceData.MaximumValue;
            destinationData.StepValue = sourceData.StepValue;

            returnValue = true;

            return returnValue;
        }
    }
}
