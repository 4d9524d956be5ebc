using System.Diagnostics;
using System.Management;

namespace Norrano.VeldeNo.SystemManagement
{
    public class AppAssemblyInfo
    {
        #region Properties
        public static string ProductName
        {
            get
            {
                return FileVersionInfo.ProductName;
            }
        }

        public static string ProductVersion
        {
            get
            {
                return FileVersionInfo.ProductVersion;
            }
        }

        public static string FileVersion
        {
            get
            {
                return FileVersionInfo.FileVersion;
            }
        }

        public static string FileDescription
        {
            get
            {
                return FileVersionInfo.FileDescription;
            }
        }

        public static string CompanyName
        {
            get
            {
                return FileVersionInfo.CompanyName;
            }
        }

        public static string FileName
        {
            get
            {
                Process proc = Process.GetCurrentProcess();
                return proc.MainModule.FileName;
            }
        }

        public static FileVersionInfo FileVersionInfo
        {
            get
            {
                if (m_fileVersionInfo == null)
                {
                    m_fileVersionInfo = FileVersionInfo.GetVersionInfo(FileName);
                }

                return m_fileVersionInfo;
            }
        }
        #endregion

        #region Variables
        private static FileVersionInfo m_fileVersionInfo;
        #endregion
    }
}
