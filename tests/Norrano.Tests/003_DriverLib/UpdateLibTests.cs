using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using Driver_Lib;
using Microsoft.Win32;
using Xunit;

namespace Norrano.Tests.DriverLib
{
    /// <summary>These tests change the process's current directory, proxy and registry: run alone.</summary>
    [CollectionDefinition("DriverLib process state", DisableParallelization = true)]
    public class DriverLibProcessState { }

    [Collection("DriverLib process state")]
    public class UpdateLibTests
    {
        private static string DataDir([CallerFilePath] string source = "")
        {
            return Path.GetDirectoryName(source);
        }

        private static XmlDocument Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        [Fact]
        public void Get_Update_List_writes_the_lists_from_the_board_scan_and_the_server_sizes()
        {
            string work = Path.Combine(Path.GetTempPath(), "drvlib_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            string oldDir = Directory.GetCurrentDirectory();
            IWebProxy oldProxy = WebRequest.DefaultWebProxy;
            var files = new Dictionary<string, byte[]>
            {
                { "/FileList/Swhttp/DriverUpd/LAN/INTEL/SETUP.EXE", new byte[3 * 1024 * 1024 + 10] },
                { "/FileList/Swhttp/DriverUpd/UTIL/UTIL.EXE", new byte[2048 + 1] },
            };
            using (var server = new LoopbackHttpServer(files))
            {
                try
                {
                    Environment.SetEnvironmentVariable("NORRANO_BOARD", Path.Combine(DataDir(), "..", "..", "..", "stubs", "board.ini"));
                    WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
                    Directory.SetCurrentDirectory(work);

                    Update_Lib lib = new Update_Lib();
                    int result = -1;
                    ManualResetEvent done = new ManualResetEvent(false);
                    lib.Search_Success_Fun += sel => { result = sel; done.Set(); };
                    lib.Get_Update_List(true);
                    Assert.True(done.WaitOne(60000));
                    Assert.Equal(0, result);

                    var drivers = Load(Path.Combine(work, "Update.xml")).SelectNodes("Update/Driver").Cast<XmlElement>().ToList();
                    XmlElement lan = Assert.Single(drivers);
                    Assert.Equal("Intel LAN Driver", lan.GetAttribute("Desp"));
                    Assert.Equal("10.1", lan.GetAttribute("WebVer"));
                    Assert.Equal("9.12", lan.GetAttribute("I_Ver"));
                    Assert.Equal((3 * 1024 * 1024 + 10).ToString(), lan.GetAttribute("FSize_byte"));
                    Assert.Equal("3 MB", lan.GetAttribute("FSize"));
                    Assert.Equal("LAN, Intel I219-V", lan.GetAttribute("Tip"));
                    Assert.Equal("http://downloads.example/FileList/Swhttp/DriverUpd/LAN/INTEL/SETUP.EXE", lan.GetAttribute("Web_Address"));

                    var aps = Load(Path.Combine(work, "APUpdate.xml")).SelectNodes("Update/AP").Cast<XmlElement>().ToList();
                    Assert.Equal("613", Assert.Single(aps).GetAttribute("num"));

                    var utils = Load(Path.Combine(work, "Util.xml")).SelectNodes("Update/Driver").Cast<XmlElement>().ToList();
                    XmlElement util = Assert.Single(utils);
                    Assert.Equal("614", util.GetAttribute("num"));
                    Assert.Equal("2 KB", util.GetAttribute("FSize"));
                }
                finally
                {
                    Directory.SetCurrentDirectory(oldDir);
                    WebRequest.DefaultWebProxy = oldProxy;
                    Environment.SetEnvironmentVariable("NORRANO_BOARD", null);
                    Directory.Delete(work, true);
                }
            }
        }

        [Theory]
        [InlineData("10.1", "9.12", true)]      // parts compare as numbers, not as "101" < "912"
        [InlineData("6.0.1", "6.0.1", false)]
        [InlineData("6.0", "6.0.1", false)]     // the installed one is newer
        [InlineData("1.0b", "1.0a", true)]      // letters: compared as text
        [InlineData("1.0a", "1.0b", false)]
        public void Compare_Ver_needs_an_install_only_when_the_server_version_is_newer(string web, string installed, bool need)
        {
            Assert.Equal(need, new Search_Driver_Lib().Compare_Ver(web, installed));
        }

        [Fact]
        public void Installed_version_comes_from_the_DownloadCenter_record_before_the_device_version()
        {
            string desp = "Norrano test driver " + Guid.NewGuid().ToString("N");
            Search_Driver_Lib lib = new Search_Driver_Lib();
            Assert.Equal("1.0", lib.Get_installed_ver(desp, "0", "0", 610, "1.0"));
            bool existed = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DownloadCenter") != null;
            using (RegistryKey sub = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DownloadCenter\Sub"))
            {
                sub.SetValue(desp, "2.5a");
                try
                {
                    Assert.Equal("2.5A", lib.Get_installed_ver(desp, "0", "0", 610, "1.0"));
                }
                finally
                {
                    sub.DeleteValue(desp);
                }
            }
            if (!existed)
            {
                // Written out first: Mono deletes the key's folder, which it may not have written yet.
                Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DownloadCenter").Flush();
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\DownloadCenter");
            }
        }
    }
}
