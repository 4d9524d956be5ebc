namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// Board groups (BIOS EasyVoltage group numbers) the Comet Lake ratio class tells apart.
    /// X299_Comet_Lake_S_H_0 is group 0 of the X299 family, whose groups 037 numbers 299nn
    /// (EasyVoltageGroupIdentification.EVGID_74CD = 29901 is group 1). 037 does not declare group
    /// 0, so its converter never returns it until that group is added there.
    /// </summary>
    public enum IntelPlatform
    {
        X299_Comet_Lake_S_H_0 = 29900
    }
}
