/*
 * Lists Intel and AMD chipset series. Unknow is zero, which is also the default value of an unset
 * field of this type.
 */
namespace Norrano.VeldeNo.Mainboard
{
    enum SeriesChipsets
    {
        Unknow,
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
        AMD_AM2Series,
        AMD_AM3Series,
        AMD_FM1Series,
        AMD_AM3PlusSeries,
        AMD_FM2Series,
        AMD_FM2PlusSeries
    }

}
