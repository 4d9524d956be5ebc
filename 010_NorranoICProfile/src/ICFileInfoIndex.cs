namespace Norrano.IC.Profile
{
    /// <summary>
    /// One entry of a feature's index: a named group of profiles and the file that holds it.
    /// </summary>
    public class ICFileInfoIndex
    {
        public ICAPPTypes APPIndex { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The group's file name without extension, given when the group is added.
        /// </summary>
        public string FileName { get; set; }
    }
}
