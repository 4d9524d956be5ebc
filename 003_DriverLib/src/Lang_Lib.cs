/*
 * Loads localized driver descriptions from one XML file per language at construction and answers
 * lookups by description number. The constructor reads every code in Langs from Cur_Dir\lang\ into
 * All_Lang_Desp, falling back to eng.xml when a file is missing. Get_All_Langs_By_Number later
 * filters that cache, so each language yields its matching descriptions or a default supplied by
 * the caller. Two static helpers choose a language code from a registry value or from the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

namespace Driver_Lib
{
    public class Lang_Lib
    {
        #region _Desp_Str struct
        /// <summary>
        /// One description, where Num comes from the XML num attribute and Desp from the element's
        /// inner text.
        /// </summary>
        public struct Desp_Str
        {
            public int Num;
            public string Desp;
        }
        #endregion
        
        #region Lang_Str struct
        public struct Lang_Str
        {
            public string Lang_name;    // Lang name ex. chs,....
            public List<Desp_Str> Desps;
        }
        #endregion

        #region Var_init
        /// <summary>
        /// Must end in a directory separator, because file paths are built by plain concatenation:
        /// a Cur_Dir of "...\App\" gives "...\App\lang\fra.xml".
        /// </summary>
        String Cur_Dir = "";      // GUI.exe Directory's name
        /// <summary>
        /// Sets the fixed load order. Every name gets an entry in All_Lang_Desp even when its file
        /// is missing or unreadable, so the cache always holds 19 languages.
        /// </summary>
        string [] Langs = {"ara", "chs","cht","eng","fra","ger","ind","ita","jap","kor","per",
                        "pol","por","rus","spa","swe","tha","tur","vie"};      // Total languages define in GUI
        List<Lang_Str> All_Lang_Desp = new List<Lang_Str>();                 // For all langauges' strings record
        #endregion

        //---------------------------------------------------------------------------------------
        #region Constructor
        /// <summary>
        /// Lang_Lib class
        /// </summary>
        /// <param name="mCur_Dir"></param>
        public Lang_Lib(String mCur_Dir)
        {
            Cur_Dir = mCur_Dir;
            Get_ALL_Lang_Desp();
        }
        #endregion
        //---------------------------------------------------------------------------------------
        #region Get_All_Langs_By_Number
        public List<Lang_Str> Get_All_Langs_By_Number(int mNum, string Default_Desp)
        {
            // Returns one Lang_Str per cached language, in Langs order. For example, for mNum 475,
            // if eng.xml has one num="475" entry and fra.xml has none, eng gets that entry and fra
            // gets a single Desp_Str holding Default_Desp, so no language comes back empty.
            List<Lang_Str> All = new List<Lang_Str>();
            Lang_Str Lang1;
            Desp_Str Desp;
            foreach (Lang_Str Ls in All_Lang_Desp)
            {
                Lang1 = new Lang_Str();
                Lang1.Lang_name = Ls.Lang_name;
                // A fresh list keeps the caller from receiving, and changing, the cache's own
                // list.
                Lang1.Desps = new List<Desp_Str>();
                foreach (Desp_Str d in Ls.Desps)
                {
                    // Every match is kept, so duplicate num values in one file give several
                    // descriptions for that language.
                    if (d.Num == mNum)
                    {
                        Lang1.Desps.Add(d);
                    }
                }

                if (Lang1.Desps.Count > 0)
                {
                    All.Add(Lang1);
                }
                else
                {
                    Desp = new Desp_Str();
                    Desp.Desp = Default_Desp;
                    Desp.Num = mNum;
                    Lang1.Desps.Add(Desp);
                    All.Add(Lang1);
                }
            }
            return All;
        }
        #endregion
        //---------------------------------------------------------------------------------------
        #region Get_ALL_Lang_Desp
        /// <summary>
        /// Get_ALL_Lang_Desp()
        /// </summary>
        private void Get_ALL_Lang_Desp()
        {
            string Xml_path = "";

            // Clearing first makes a repeated load replace the cache instead of appending a second
            // set.
            All_Lang_Desp.Clear();
            Lang_Str Lang1;
            foreach (string LangName in Langs)                  // For all language names
            {
                Xml_path = Cur_Dir + "lang\\" + LangName + ".xml" ;    // GUI.exe directory/lang/include all langauge numbers

                if (!File.Exists(Xml_path))
                {
                    // Whether eng.xml exists is not checked; if it is missing too, loading fails
                    // in Get_Lang_Desp and the language ends up with an empty list.
                    Xml_path = Cur_Dir + "lang\\eng.xml";
                }
                Lang1 = new Lang_Str();
                Lang1.Lang_name = LangName;
                // Lang1 is a struct, so the out argument fills this local copy, which is then
                // added to the cache.
                Get_Lang_Desp(Xml_path, out Lang1.Desps);     // Get all langauges
                All_Lang_Desp.Add(Lang1);                     // Save to All_Lang_Desp
            }
        }
        #endregion
        //---------------------------------------------------------------------------------------
        #region Get_Lang_Desp
        /// <summary>
        /// Get_Lang_Desp
        /// </summary>
        /// <param name="Xml_path"></param>
        /// <param name="Desps"></param>
        private void Get_Lang_Desp(string Xml_path, out List<Desp_Str> Desps)
        {
            Desp_Str Desp;
            Desp = new Desp_Str();
            XmlDocument XmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities that the file references are not
            // fetched.
            XmlDoc.XmlResolver = null;
            // Assigned before the try, so the out parameter always holds a list, never null, even
            // when loading fails.
            Desps = new List<Desp_Str>();
            try
            {
                XmlDoc.Load(Xml_path);
                // Only Driver_desp elements directly under a root element named root are read; all
                // other elements are ignored.
                XmlNodeList Letters = XmlDoc.SelectNodes("root/Driver_desp");
                Desps.Clear();
                foreach (XmlNode Child in Letters)
                {
                    // Desp is one struct reused for every node, and Add stores a copy, so later
                    // assignments don't alter entries already added. A missing num attribute or a
                    // non-integer value throws here.
                    Desp.Num = int.Parse(Child.Attributes["num"].Value);
                    Desp.Desp = Child.InnerText;
                    Desps.Add(Desp);
                }
            }
            catch (Exception)
            {
                // Any failure discards the whole file, including entries read before the bad node,
                // rather than keeping a partial list.
                Desps.Clear();
            }
        }
        #endregion

        #region Get_lang_File_name_by_reg
        private static string Get_lang_File_name_by_reg()
        {
            try
            {
                // Opens the 32-bit registry view of HKLM. A missing subkey leaves r null, so the
                // GetValue call throws and the catch falls back to the culture-based choice; a
                // missing Lang value yields "eng".
                RegistryKey r = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                r = r.OpenSubKey("SOFTWARE\\NORRANO\\AppCenter");
                return (string)r.GetValue("Lang", "eng");
            }
            catch (Exception)
            {
                return Get_lang_File_name();
            }
        }
        #endregion

        #region Get_lang_File_name_by_CurrentCulture
        private static string Get_lang_File_name()
        {
            // Matches only the exact LCID of the current culture; any culture not listed here maps
            // to "eng".
            switch (System.Globalization.CultureInfo.CurrentCulture.LCID)
            {
                case 0x0404: //Traditional Chinese
                case 0x1004: //Chinese (Singapore)
                case 0x7C04: //Chinese (Macau)
                    return "cht";
                case 0x0004: //ch
                case 0x0804: //Chinese (China)
                    return "chs";
                case 0x0007: //Germany
                case 0x0407: //Germany
                case 0x0807: //Germany
                case 0x0C07: //Germany
                case 0x1007: //Germany
                case 0x1407: //Germany
                    return "ger";
                case 0x000A: //Spain 
                case 0x080a: //Spain 
                case 0x0C0a: //Spain 
                    return "spa";
                case 0x0012: //Korean
                case 0x0412: //Korean
                    return "kor";
                case 0x0019:
                case 0x0419:
                    return "rus";
                default:
                    return "eng";
            }
        }
        #endregion
    }
}
