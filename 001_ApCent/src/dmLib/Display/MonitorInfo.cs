namespace dmLib.Display
{
    public static class MonitorInfo
    {
        /// <summary>Height of the primary monitor in pixels.</summary>
        public static double monitorHeight
        {
            get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height; }
        }
    }
}
