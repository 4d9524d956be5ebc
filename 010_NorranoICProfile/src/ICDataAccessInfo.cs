namespace Norrano.IC.Profile
{
    /// <summary>
    /// Where a feature's data is kept: the feature, the file format and the file.
    /// </summary>
    public class ICDataAccessInfo
    {
        public ICAPPTypes APPIndex { get; set; }

        public ICDataFormats DataFormat { get; set; }

        public string FilePath { get; set; }
    }
}
