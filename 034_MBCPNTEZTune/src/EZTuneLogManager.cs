/*
 * Provides one shared NLog LogFactory, built on first use from a .nlog file named after the
 * executing assembly.
 */
using System;
using System.IO;
using System.Reflection;
using NLog;
using NLog.Config;

namespace MB.CPNT.EZTune
{
    internal class EZTuneLogManager
    {
        /// <summary>
        /// Lazy in its default thread-safety mode builds the factory once, even when several
        /// threads ask at the same time.
        /// </summary>
        private static Lazy<LogFactory> m_instance = new Lazy<LogFactory>(BuildLogFactory);

        public static LogFactory Instance
        {
            get
            {
                return m_instance.Value;
            }
        }

        public static string GetFilePath()
        {
            // Swaps only the extension, so Tool.dll becomes Tool.nlog in the same folder.
            return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".nlog");
        }

        private static LogFactory BuildLogFactory()
        {
            LogFactory result = null;
            string cfgPath = string.Empty;

            try
            {
                cfgPath = EZTuneLogManager.GetFilePath();
                result = new LogFactory();

                // Without the file, the factory keeps no configuration.
                if (File.Exists(cfgPath))
                {
                    result.Configuration = new XmlLoggingConfiguration(cfgPath, result);
                }
            }
            catch (Exception expt)
            {
                // A malformed configuration file ends up here and returns an unconfigured factory
                // instead of failing the caller.
                result = new LogFactory();
            }

            return result;
        }
    }
}
