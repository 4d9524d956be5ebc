/*
 * Smart fan contract: a settable support flag and a group-number query.
 */
namespace Norrano.EasyFunctions
{
    interface IEasySmartFan
    {
        bool Supported { get; set; }

        void GetGroupNumber(out uint pGroupNumber);
    }
}
