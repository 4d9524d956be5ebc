using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ApCent
{
    /// <summary>One installed Norrano app, as read from HKLM\SOFTWARE\Norrano\AppCenter\ApInfo\&lt;app&gt;.</summary>
    public struct ApInfo
    {
        public int ap_num;
        public string ap_name;
        public string exe_path;
        public string uninstall;
        public string version;
        public string folder;
        public string btnNor;
        public string tmp_btnNor;
        public string tmp_btnOn;
        public string resideAp;
        public bool bIsReside;
        public bool bIsService;
        public bool bHide;
    }

    /// <summary>An app's version, from the local registry or from the server's ver2.ini.</summary>
    public struct VerInfo
    {
        public string Name;
        public string folder;
        public string icon_path;
        public string ver;
        public int ApNum;
        public long size;
        public DateTime dt;
        public int minor;
        public Dictionary<string, string> dicDesc;
    }

    /// <summary>A build string ("B16.0318.1") as date and minor number.</summary>
    public class BuildDate
    {
        public DateTime BDate = DateTime.MinValue;
        public int Minor = 0;
    }

    /// <summary>The BIOS information block FBIOS.dll Get_Bios_Info fills.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class BIOSInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string BiosModalName;
    }

    public enum UPDTYPE
    {
        AP,
        DRIVER,
        THIRD_PARTY,
        BIOS,
        UNKNOWN
    }

    public enum UPD_STATE
    {
        DONT_CARE,
        WAIT_TO_UPDATE,
        DONE,
        DOWNLOAD_FAIL,
        UPDATE_FAIL,
        USER_SUSPEND
    }

    public enum UPD_FILTER
    {
        F_UPATE,
        F_NOT_INST
    }

    public enum CurPage
    {
        APP_Page,
        LvUpd_Page
    }

    /// <summary>Which settings the Preferences window changed (bits of App.setting).</summary>
    [Flags]
    public enum SettingBit : uint
    {
        Language = 0x01,
        Skin = 0x02,
        UpdSche = 0x04,
        Autorun = 0x08,
        Time = 0x10,
        BiosLang = 0x20
    }

    public enum IconType
    {
        INFO,
        WARNING,
        ERR
    }

    public enum BtnType
    {
        BTN_OK
    }
}

namespace ApCent.HelperClass
{
    /// <summary>What an update item (ucForm3) shows; a fresh item waits for its download.</summary>
    public enum UpdateState
    {
        WaitForDownload,
        DownloadStart,
        Downloading,
        Installing,
        UpdateDone,
        UpdateFail,
        DownloadFail,
        FormCollapse,
        UserSuspend
    }
}

// LvUpd_Panel has a using directive for this namespace, which holds no types.
namespace ucMainWnd
{
}
