namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    /// <summary>
    /// Decodes a motherboard group number into its basic description.
    /// </summary>
    public static class MotherboardGroupBasicParser
    {
        /// <summary>
        /// Always gives a description; group number 0 gives one whose fields are all 0.
        /// </summary>
        public static void ToDescription(ulong targetGroupNumber, out MotherboardGroupIdentificationBasicDescription pNewDescription)
        {
            pNewDescription = new MotherboardGroupIdentificationBasicDescription(targetGroupNumber);
        }
    }
}
