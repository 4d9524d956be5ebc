/*
 * Rates a remaining-endurance percentage as Good, Caution or Bad against a threshold, which is 10
 * by default.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    public static class StorageEnduranceRule
    {
        public static StorageHealthLevels ToLevel(float newEndurance)
        {
            float referenceValue = 10.0f;

            return ToLevel(newEndurance, referenceValue);
        }

        public static StorageHealthLevels ToLevel(float newEndurance, float referenceThresholdValue)
        {
            StorageHealthLevels retValue = StorageHealthLevels.Good;

            // Only exactly 0 is Bad; anything up to the threshold, negatives included, is Caution,
            // so 10 gives Caution and 10.5 gives Good.
            if (newEndurance == 0.0f)
            {
                retValue = StorageHealthLevels.Bad;
            }
            else if (newEndurance <= referenceThresholdValue)
            {
                retValue = StorageHealthLevels.Caution;
            }

            return retValue;
        }
    }
}
