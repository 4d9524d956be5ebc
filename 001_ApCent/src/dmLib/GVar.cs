namespace dmLib
{
    public enum OSTYPE
    {
        UNKNOWN,
        WIN7,
        WIN8,
        WIN8_1,
        WIN10
    }

    /// <summary>Program-wide values ExpFunc.Initial fills in at start.</summary>
    public static class GVar
    {
        /// <summary>The program's folder, with a trailing backslash.</summary>
        public static string CurrentPath = "";
        public static OSTYPE OsType = OSTYPE.UNKNOWN;
        public static bool bIsX64 = false;
    }
}
