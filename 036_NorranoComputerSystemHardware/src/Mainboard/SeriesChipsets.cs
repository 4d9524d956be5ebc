/*
 * Names chipset families as integers; only Unknow has an explicit value, and every later member
 * takes the next number in declaration order.
 */
namespace Norrano.ComputerSystemHardware.Mainboard
{
    #region SeriesChipsets

    public enum SeriesChipsets : int
    {
        /// <summary>
        /// Zero, so an uninitialized field of this type reads as this member.
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// C226 is 1 and C222 is 2; inserting a member anywhere shifts every value after it, which
        /// changes any stored or compared number.
        /// </summary>
        C226,
        C222,
        Intel_Z97Series,
        Intel_H97Series, 
        Intel_Z87Series,
        Intel_Z85Series, 
        Intel_H81Series,
        Intel_H86Series,
        Intel_H87Series, 
        Intel_Q85Series,
        Intel_Q87Series,
        Intel_B85Series,
        Intel_X99Series,
        Intel_Z100Series,
        Intel_H100Series,
        Intel_Z200Series,
        Intel_H200Series,
        Intel_X299Series,
        Intel_Z300Series,
        Intel_H300Series,

        Intel_Z400Series,
        Intel_H400Series,
        Intel_Z500Series,
        Intel_H500Series,
        Intel_Z600Series,
        Intel_H600Series,

        Intel_Z700Series,
        Intel_H700Series,
        Intel_Z800Series,
        Intel_H800Series,
        Intel_C612_Haswell,
        Intel_C610_Haswell,
        Z97Z170H170Q170,
        B150H110,
        Q150,
        Q170,
        Haswell_Aylmer,
        GeminiLakePCH,
        GeminiLakePCH_C,
        GeminiLakePCH_AV,
        MannerValley_3A,

        /// <summary>
        /// AMD members continue the same count instead of starting a new range: MannerValley_3A is
        /// 41, so AMD_A85X is 42.
        /// </summary>
        AMD_A85X,
        AMD_A75,
        AMD_A55,
        AMD_A88X,
        AMD_AM2Series,
        AMD_AM3Series,
        AMD_FM1Series,
        AMD_AM3PlusSeries,
        AMD_FM2Series,
        AMD_FM2PlusSeries,

        AMD_AX470Series,
        /// <summary>
        /// Last member, with the value 53.
        /// </summary>
        AMD_A520Series,
    }

    #endregion
}
