/*
 * Declares an empty SmartAttributeThreshold type with only a default constructor.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    class SmartAttributeThreshold
    {
        public SmartAttributeThreshold()
        {

        }
    }
}
