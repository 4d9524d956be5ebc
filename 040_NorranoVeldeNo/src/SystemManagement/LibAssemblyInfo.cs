using System.Diagnostics;
using System.Management;

namespace Norrano.VeldeNo.SystemManagement
{
    public class LibAssemblyInfo
    {
        #region Properties
        public static string FileVersion
        {
            get
            {
                return FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }
        }

        public static string Title
        {
            get
            {
                System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)System.Reflection.AssemblyTitleAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute));
                return titleAttribute.Title;
            }
        }

        public static string Description
        {
            get
            {
                System.Reflection.AssemblyDescriptionAttribute descriptionAttribute = (System.Reflection.AssemblyDescriptionAttribute)System.Reflection.AssemblyDescriptionAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyDescriptionAttribute));
                return descriptionAttribute.Description;
            }
        }

        public static string Company
        {
            get
            {
                System.Reflection.AssemblyCompanyAttribute companypyAttribute = (System.Reflection.AssemblyCompanyAttribute)System.Reflection.AssemblyCompanyAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCompanyAttribute));
                return companypyAttribute.Company;
            }
        }

        public static string Product
        {
            get
            {
                System.Reflection.AssemblyProductAttribute productAttribute = (System.Reflection.AssemblyProductAttribute)System.Reflection.AssemblyProductAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyProductAttribute));
                return productAttribute.Product;
            }
        }

        public static string Copyright
        {
            get
            {
                System.Reflection.AssemblyCopyrightAttribute copyrightAttribute = (System.Reflection.AssemblyCopyrightAttribute)System.Reflection.AssemblyCopyrightAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute));
                return copyrightAttribute.Copyright;
            }
        }

        public static string Trademark
        {
            get
            {
                System.Reflection.AssemblyTrademarkAttribute trademarkAttribute = (System.Reflection.AssemblyTrademarkAttribute)System.Reflection.AssemblyTrademarkAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTrademarkAttribute));
                return trademarkAttribute.Trademark;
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
        #endregion
    }
}
