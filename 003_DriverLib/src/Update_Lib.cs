/*
 * Runs a driver scan on a background thread and publishes the results as XML files beside the
 * assembly. Get_Update_List starts Search_fun, which runs Search_Driver_List and then Get_Drv_info
 * on the shared Search_Obj. Depending on the flag, it then writes Update.xml, APUpdate.xml and
 * Util.xml, or Driver_DVD.xml, from Drv_list_array. Subscribers to Search_Success_Fun are then
 * called on that worker thread with 0 for success or 1 for failure. They are called again with 1
 * on any later change to the driver collection.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

namespace Driver_Lib
{
    public class Update_Lib
    {
        #region _delegate
        public delegate void Search_delegate(int Sel);
        #endregion
        #region Var_init
        public Lang_Lib Lang_Info;
        public Search_Driver_Lib Search_Obj;
        public Thread Search_thread;
        #endregion
        //---------------------------------------------------------------------------------------
        public string Cur_Dir = "";
        //---------------------------------------------------------------------------------------
        public Update_Lib()
        {
            // Location is the full path of this assembly. Cutting after the last backslash keeps
            // the trailing separator that Lang_Lib and the XML paths depend on.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Cur_Dir = assembly.Location;
            int iEnd = Cur_Dir.LastIndexOf("\\");  // Get absolute path of exe
            Cur_Dir = Cur_Dir.Substring(0, iEnd + 1);

            // Language files are read here, once per Update_Lib, not once per search.
            Lang_Info = new Lang_Lib(Cur_Dir);
            Search_Obj = new Search_Driver_Lib();
        }
        //---------------------------------------------------------------------------------------
        #region Event_Search_Success
        private Search_delegate SearchSuccess;
        /// <summary>
        /// Handlers are stored in a private delegate so that Search_fun can invoke them directly.
        /// </summary>
        public event Search_delegate Search_Success_Fun
        {
            add { SearchSuccess += value; }
            remove { SearchSuccess -= value; }
        }
        #endregion
        //---------------------------------------------------------------------------------------       
        public void Get_Update_List(bool Update_Flag)                           // Get all drivers which should be update 
        {
            // A background thread doesn't keep the process alive. Each call starts a new thread
            // over the same Search_Obj, so overlapping calls share and overwrite its state.
            Search_thread = new System.Threading.Thread(new ParameterizedThreadStart(Search_fun)); // create a thread 
            Search_thread.IsBackground = true;
            Search_thread.Start(Update_Flag);
        }
        //---------------------------------------------------------------------------------------
        private void Search_fun(object Args)
        {
            int SearchFun_Ok_bool = 0;

            try
            {
                Search_Obj.Search_Driver_List();          // Search all install driver in (scan card)
                // Get_Drv_info reports its own failures as a count of 0 instead of throwing, so
                // this line does not switch the result to 1. A scan failure shows up here only
                // when Drv_list_array is still null, which makes the XML writers throw.
                Search_Obj.Get_Drv_info((Boolean)Args);   // Get all driver infomation 
                if ((Boolean)Args)                        // For DriverUpdate page
                {
                    Create_Drv_xml();                     // Write to Update.xml
                    Create_AP_xml();                      // Write to APUpdate.xml
                    Create_Uti_xml();                     // Write to Util.xml
                }
                else
                {
                    Create_Driver_DVD_xml();              // Write to Driver_DVD.xml
                }
                // Attached after the collection is already filled, so only later changes raise the
                // refresh callback.
                Search_Obj.Driver_emun_Collection.CollectionChanged += Driver_emun_Collection_CollectionChanged;
            }
            catch (Exception)
            {
                SearchFun_Ok_bool = 1;
            }

            // Runs on the worker thread, so a UI subscriber must marshal to its own thread, for
            // example through Adapter.BeginInvoke.
            if (SearchSuccess != null)
            {
                SearchSuccess(SearchFun_Ok_bool);
            }
        }
        //---------------------------------------------------------------------------------------
        private void Driver_emun_Collection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Reports 1 for any change, the same code Search_fun uses for failure.
            SearchSuccess(1);                    // Update drivers ... and refresh listview
        }
        //---------------------------------------------------------------------------------------
        private string Fix_str(string Desp)
        {
            // Turns the entity text "&sbquo;" back into a comma, so "a&sbquo;b" becomes "a,b";
            // other entity text is left as it is.
            string Str = Desp.Replace("&sbquo;", ",");
            return Str;
        }
        //---------------------------------------------------------------------------------------
        private void Create_Uti_xml()
        {
            // Lists drivers that need installing, have a non-zero size and report state "3".
            string mPath = Cur_Dir + "Util.xml";  // beside the program, where 001 reads it
            XmlDocument Doc = new XmlDocument();
            XmlDeclaration XmlDe = Doc.CreateXmlDeclaration("1.0", null, null);
            Doc.AppendChild(XmlDe);

            XmlElement Update = Doc.CreateElement("Update");
            Doc.AppendChild(Update);
            int index = 0;
            XmlElement Driver, LangEle;
            foreach (InvokeBDRinfo.Driver_emun D in Search_Obj.Drv_list_array)
            {
                if (D._16_Need_install && (D.File_Size != 0) && D._5_Driver_State.CompareTo("3") == 0)
                {
                    Driver = Doc.CreateElement("Driver");
                    Driver.SetAttribute("ind", index.ToString());
                    // Written as the literal "1", whereas Update.xml stores the bool as "True".
                    Driver.SetAttribute("Install", "1");
                    Driver.SetAttribute("WebVer", D._10_Current_Ver);
                    Driver.SetAttribute("Desp", D._1_Driver_desp);
                    Driver.SetAttribute("num", D.Num.ToString());
                    Driver.SetAttribute("Item", D._4_Driver_Item);
                    Driver.SetAttribute("I_Ver", D._17_Installed_Ver);
                    Driver.SetAttribute("Tip", Fix_str(D._13_Tip));
                    Driver.SetAttribute("FSize", Get_Size_String(D.File_Size));
                    Driver.SetAttribute("FSize_byte", D.File_Size.ToString());
                    Driver.SetAttribute("Web_Address", D.Web_Address);
                    Driver.SetAttribute("RunPath", D._2_Driver_Path + D._3_Driver_Exe_File);
                    // Adds one Lang child per cached language, at least 19 per driver, each
                    // carrying a localized tip or, by default, the driver's own tip.
                    foreach (Lang_Lib.Lang_Str Ls in Lang_Info.Get_All_Langs_By_Number(D.Num, Fix_str(D._13_Tip)))
                    {
                        foreach (Lang_Lib.Desp_Str d in Ls.Desps)
                        {
                            LangEle = Doc.CreateElement("Lang");
                            LangEle.SetAttribute("LID", Ls.Lang_name);
                            LangEle.SetAttribute("Tip", Fix_str(d.Desp));
                            Driver.AppendChild(LangEle);
                        }
                    }
                    Update.AppendChild(Driver);
                    index++;
                }
            }
            string Temp = Doc.OuterXml;
            // Encoding.Unicode writes UTF-16 and replaces any existing file. WriteRaw emits
            // OuterXml unchanged, so the declaration stays without an encoding attribute.
            XmlTextWriter xtw = new XmlTextWriter(mPath, Encoding.Unicode);
            xtw.WriteRaw(Temp);
            xtw.Close();
        }
        //---------------------------------------------------------------------------------------
        private void Create_AP_xml()
        {
            string mPath = Cur_Dir + "APUpdate.xml";  // beside the program, where 001 reads it
            XmlDocument Doc = new XmlDocument();
            XmlDeclaration XmlDe = Doc.CreateXmlDeclaration("1.0", null, null);
            Doc.AppendChild(XmlDe);

            XmlElement Update = Doc.CreateElement("Update");
            Doc.AppendChild(Update);
            int index = 0;
            XmlElement Driver;
            foreach (InvokeBDRinfo.Driver_emun D in Search_Obj.Drv_list_array)
            {
                // Lists every state "2" entry regardless of version or size, writing only index,
                // description and number.
                if (D._5_Driver_State.CompareTo("2") == 0)
                {
                    Driver = Doc.CreateElement("AP");
                    Driver.SetAttribute("ind", index.ToString());
                    Driver.SetAttribute("Desp", D._1_Driver_desp);
                    Driver.SetAttribute("num", D.Num.ToString());
                    Update.AppendChild(Driver);
                    index++;
                }
            }
            string Temp = Doc.OuterXml;
            XmlTextWriter xtw = new XmlTextWriter(mPath, Encoding.Unicode);
            xtw.WriteRaw(Temp);
            xtw.Close();
        }
        //---------------------------------------------------------------------------------------
        #region Create_Drv_xml()
        private void Create_Drv_xml()
        {
            string mPath = Cur_Dir + "Update.xml";  // beside the program, where 001 reads it
            XmlDocument Doc = new XmlDocument();
            XmlDeclaration XmlDe = Doc.CreateXmlDeclaration("1.0", null, null);
            Doc.AppendChild(XmlDe);

            XmlElement Update = Doc.CreateElement("Update");
            Doc.AppendChild(Update);
            int index = 0;
            XmlElement Driver, LangEle;
            foreach (InvokeBDRinfo.Driver_emun D in Search_Obj.Drv_list_array)
            {
                // Uses the same filter as Util.xml, but for state "1".
                if (D._16_Need_install && (D.File_Size != 0) && D._5_Driver_State.CompareTo("1") == 0)
                {
                    Driver = Doc.CreateElement("Driver");
                    Driver.SetAttribute("ind", index.ToString());
                    Driver.SetAttribute("Install", D._16_Need_install.ToString());
                    Driver.SetAttribute("WebVer", D._10_Current_Ver);
                    Driver.SetAttribute("Desp", D._1_Driver_desp);
                    Driver.SetAttribute("num", D.Num.ToString());
                    Driver.SetAttribute("Item", D._4_Driver_Item);
                    Driver.SetAttribute("I_Ver", D._17_Installed_Ver);
                    Driver.SetAttribute("Tip", Fix_str(D._13_Tip));
                    Driver.SetAttribute("FSize", Get_Size_String(D.File_Size));
                    Driver.SetAttribute("FSize_byte", D.File_Size.ToString());
                    Driver.SetAttribute("Web_Address", D.Web_Address);
                    Driver.SetAttribute("RunPath", D._2_Driver_Path + D._3_Driver_Exe_File);
                    foreach (Lang_Lib.Lang_Str Ls in Lang_Info.Get_All_Langs_By_Number(D.Num, Fix_str(D._13_Tip)))
                    {
                        foreach (Lang_Lib.Desp_Str d in Ls.Desps)
                        {
                            LangEle = Doc.CreateElement("Lang");
                            LangEle.SetAttribute("LID", Ls.Lang_name);
                            LangEle.SetAttribute("Tip", Fix_str(d.Desp));
                            Driver.AppendChild(LangEle);
                        }
                    }
                    Update.AppendChild(Driver);
                    index++;
                }
            }
            string Temp = Doc.OuterXml;
            XmlTextWriter xtw = new XmlTextWriter(mPath, Encoding.Unicode);
            xtw.WriteRaw(Temp);
            xtw.Close();
        }
        #endregion
        //---------------------------------------------------------------------------------------
        #region Create_Driver_DVD_xml()
        private void Create_Driver_DVD_xml()
        {
            string mPath = Cur_Dir + "Driver_DVD.xml";  // beside the program, where 001 reads it
            XmlDocument Doc = new XmlDocument();
            XmlDeclaration XmlDe = Doc.CreateXmlDeclaration("1.0", null, null);
            Doc.AppendChild(XmlDe);

            // The root element here is Driver, not Update. Every entry is written with no filter,
            // no address and no Lang children.
            XmlElement Update = Doc.CreateElement("Driver");
            Doc.AppendChild(Update);
            int index = 0;
            XmlElement Driver;
            foreach (InvokeBDRinfo.Driver_emun D in Search_Obj.Drv_list_array)
            {
                Driver = Doc.CreateElement("Driver");
                Driver.SetAttribute("ind", index.ToString());
                Driver.SetAttribute("Install", D._16_Need_install.ToString());
                Driver.SetAttribute("WebVer", D._10_Current_Ver);
                Driver.SetAttribute("Desp", D._1_Driver_desp);
                Driver.SetAttribute("num", D.Num.ToString());
                Driver.SetAttribute("Item", D._4_Driver_Item);
                Driver.SetAttribute("I_Ver", D._17_Installed_Ver);
                Driver.SetAttribute("Tip", Fix_str(D._13_Tip));
                Driver.SetAttribute("FSize", Get_Size_String(D.File_Size));
                Driver.SetAttribute("FSize_byte", D.File_Size.ToString());
                Driver.SetAttribute("RunPath", D._2_Driver_Path + D._3_Driver_Exe_File);
                Update.AppendChild(Driver);
                index++;
            }
            string Temp = Doc.OuterXml;

            XmlTextWriter xtw = new XmlTextWriter(mPath, Encoding.Unicode);
            xtw.WriteRaw(Temp);
            xtw.Close();
        }
        #endregion
        //---------------------------------------------------------------------------------------
        #region Get_Size_String
        private string Get_Size_String(Int64 Size)
        {
            string S = "0";
            float F = 0;
            // Integer division happens before the float conversion, so sizes are truncated to
            // whole units. For example, 5,767,168 bytes gives "5 MB", exactly 1,048,576 bytes
            // falls to the KB branch as "1024 KB", and 1024 bytes or fewer give "0".
            if (Size > (1024 * 1024))
            {
                F = Size / (1024 * 1024);
                S = F.ToString();
                S = S + " MB";
            }
            else if (Size > 1024)
            {
                F = Size / 1024;
                S = F.ToString();
                S = S + " KB";
            }
            return S;
        }
        #endregion
    }
}
