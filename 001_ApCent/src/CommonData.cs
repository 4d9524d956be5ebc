/*
 * Plain value structs bundle fields about numbered applications: notify entries with a version
 * range and model list, folder/build/size records, setting entries, button parameters, update
 * entries and name/number pairs. Most of them only copy constructor arguments into fields. UpdInfo
 * carries the most state. Its two constructors differ only in how the size fields are filled, and
 * both start with the same defaults. getDesc returns a description in the current language, falls
 * back to "eng", and otherwise returns "Unknown".
 */
using System.Collections.Generic;
using System.Linq;

namespace ApCent {
    public struct NotifyData {
        public int level;
        public int Ap_Num;
        public string Ap_Name;
        public List<string> ModelList;
        public string ver_start;
        public string ver_end;
        public string msg_idx;

        public NotifyData(int lv, int apnum, string apname, List<string> model_list, string verStart, string verEnd, string msgIdx) {
            this.level = lv;
            this.Ap_Num = apnum;
            this.Ap_Name = apname;
            // Select/ToList builds a new list, so later adds or removes on the caller's list do
            // not reach this struct; the strings themselves are shared, and a null model_list
            // throws here.
            this.ModelList = model_list.Select(x => x).ToList();
            this.ver_start = verStart;
            this.ver_end = verEnd;
            this.msg_idx = msgIdx;
        }
    }

    public struct UAPInfo {

        public int uApNum;
        public string Folder;
        public string Build;
        public long fSize;

        public UAPInfo(int val, string fName, string build, long fsize) {
            this.uApNum = val;
            this.Folder = fName;
            this.Build = build;
            this.fSize = fsize;
        }
    }

    public struct WSetting {
        public string Name;
        public string Langid;
        public string Png;
        public string Cmd;
        public string Use_rundll;

        public WSetting(string _name, string _langid, string _png, string _cmd, string _use_rundll) {
            this.Name = _name;
            this.Langid = _langid;
            this.Png = _png;
            this.Cmd = _cmd;
            this.Use_rundll = _use_rundll;
        }
    }

    public struct FUParam {
        public bool bDisBtn;
        public int iApNum;
        public string sTip;

        public FUParam(bool bDis, int apNum, string tip) {
            this.bDisBtn = bDis;
            this.iApNum = apNum;
            this.sTip = tip;
        }
    }

    public struct UpdInfo {
        public int ApNum;
        public int ListIdx;
        public string name;
        public string folder;
        public string _icon;
        public string cur_ver;
        public string new_ver;
        public int iInstall;
        public string readable_size;
        public long size;
        public Dictionary<string, string> dicMDesc;
        public bool bUpdate;
        public bool bReboot;
        public bool bDwnSuc;
        public bool bUpdSuc;
        public bool bNotInst;

        public UPDTYPE UpdType;
        public UPD_STATE UpdState;
        public string run_path;
        public string web_address;

        public UpdInfo(int apNum, string apName, string folderName, string ico_path, string curVer, string newVer, int install_flag, long fsize) {
            this.ApNum = apNum;
            // Both constructors start ListIdx at -1, a value no list position can have.
            this.ListIdx = -1;
            this.name = apName;
            this.folder = folderName;
            this._icon = ico_path;
            this.cur_ver = curVer;
            this.new_ver = newVer;
            this.iInstall = install_flag;
            this.size = fsize;
            // This has to come after size is set because it formats this.size; for example, size 0
            // passes 0 to GetSizeReadable.
            this.readable_size = App.expFunc.GetSizeReadable(this.size);
            this.dicMDesc = new Dictionary<string, string>();
            this.bUpdate = false;
            this.bReboot = false;
            this.bDwnSuc = false;
            this.bUpdSuc = false;
            this.bNotInst = false;

            this.UpdType = UPDTYPE.UNKNOWN;
            this.UpdState = UPD_STATE.DONT_CARE;
            this.run_path = "";
            this.web_address = "";
        }

        /// <summary>
        /// Takes an already formatted size string and leaves size at 0, so code that reads size
        /// sees zero for entries built this way.
        /// </summary>
        public UpdInfo(int apNum, string apName, string folderName, string ico_path, string curVer, string newVer, int install_flag, string rdsize) {
            this.ApNum = apNum;
            this.ListIdx = -1;
            this.name = apName;
            this.folder = folderName;
            this._icon = ico_path;
            this.cur_ver = curVer;
            this.new_ver = newVer;
            this.iInstall = install_flag;

            // readable_size is stored exactly as given and is not checked against size.
            this.readable_size = rdsize;
            this.size = 0;
            this.dicMDesc = new Dictionary<string, string>();
            this.bUpdate = false;
            this.bReboot = false;
            this.bDwnSuc = false;
            this.bUpdSuc = false;
            this.bNotInst = false;

            this.UpdType = UPDTYPE.UNKNOWN;
            this.UpdState = UPD_STATE.DONT_CARE;
            this.run_path = "";
            this.web_address = "";
        }

        /// <summary>
        /// The dictionary is copied, so later edits to dic do not show up in dicMDesc. Because
        /// UpdInfo is a struct, calling this on a copy, such as a value read from a list, leaves
        /// the stored element unchanged.
        /// </summary>
        public void CopyDictionary(Dictionary<string, string> dic) {
            this.dicMDesc = new Dictionary<string, string>(dic);
        }

        /// <summary>
        /// Lookup order: current language, then "eng", then "Unknown". For example, with only
        /// {"eng":"Fixes"} and CurLangId "fra", the first lookup misses and "Fixes" is returned.
        /// </summary>
        public string getDesc() {
            string desc = "Unknown";

            // An empty dictionary returns before any lookup. A default-constructed UpdInfo has a
            // null dicMDesc and would throw on this line.
            if(this.dicMDesc.Count < 1) {
                return "Unknown";
            }

            if(this.dicMDesc.TryGetValue(App.CurLangId, out desc)) {
                return desc;
            }

            if(this.dicMDesc.TryGetValue("eng", out desc)) {
                return desc;
            }

            return "Unknown";
        }
    }

    public struct AvaApInfo {
        public string Name;
        public int Num;

        public AvaApInfo(string ap_name, int ap_num) {
            this.Name = ap_name;
            this.Num = ap_num;
        }
    }
}
