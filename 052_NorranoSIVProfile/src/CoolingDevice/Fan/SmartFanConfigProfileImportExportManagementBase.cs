using System;
using System.Collections.Generic;
using static System.Environment;
using System.IO;
using System.Management;
using System.Xml.Linq;
using Norrano.Xml;




namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    /// <summary>
    /// Fan module, Smart Fan Configuration profile將Advanced、Adv+頁面的Fan setting以xml格式export存成profile.
    /// 記錄file product name (ex. GA-B85-HD3-A) + 17 fan controling source setting, 17是code固定，非HW拉出來的
    /// 使用前須確認file record的product name與HW的HD/MB product name是符合的.
    /// </summary>  
    /// <typeparam name="T"></typeparam>
    public abstract class SmartFanConfigProfileImportExportManagementBase<T>
    {
        /// <summary>
        /// Root element name and its Product attribute are shared by WriteFile and
        /// RetriveRootAttribute, so renaming either breaks reading of files already written.
        /// </summary>
        protected const string XML_ELEMENT_ROOT = "SmartFanConfigs";
		protected const string XML_ATTRIBUTE_PRODUCT = "Product";
		

		/// <summary>
		/// Write smart fan config file method
		/// </summary>
		/// <param name="xmlFilePath"></param>
		/// <param name="newSmartFanConfigs"></param>
		public void WriteFile(string xmlFilePath, List<T> newSmartFanConfigs)
        {
            // The product tag written into the file comes from RetrieveProduct, never from the
            // caller.
            string lstrProduct = string.Empty;
            XElement xmlElementRoot = null;

            //
            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                // A blank or whitespace path writes nothing and leaves any existing file
                // untouched.
                return;
            }

			//
			if(newSmartFanConfigs == null)
            {
                return;
            }
            // An empty list returns before the delete below, so an existing profile is never
            // replaced by one with no configs.
            if(newSmartFanConfigs.Count == 0)
            {
                return;
            }

            //
            this.RetrieveProduct(out lstrProduct);
            // Root carries the board product name, e.g. <SmartFanConfigs Product="GA-B85-HD3-A">,
            // so a reader can reject a profile made on another board.
            xmlElementRoot = new XElement(XML_ELEMENT_ROOT, 
				new XAttribute(XML_ATTRIBUTE_PRODUCT, lstrProduct));

            // Each item becomes one direct child of the root in list order; the read side relies
            // on every child of the root being a T.
            foreach (T wiki in newSmartFanConfigs)
            {
                //傳進來的類別參數都是可序列化
                XElement xmlElementSmartFanConfig = XmlGenerater.ToXElement<T>(wiki);

                xmlElementRoot.Add(xmlElementSmartFanConfig);
            }

			//
			xmlElementRoot.Save(xmlFilePath + ".tmp");

            //
            if (File.Exists(xmlFilePath) == true)
            {
                // The old file is removed only after the new content was saved to a temporary
                // file; if serialization or Save throws, the old profile stays.
                File.Delete(xmlFilePath);
            }
            File.Move(xmlFilePath + ".tmp", xmlFilePath);
        }

        /// <summary>
		/// Read smart fan config file by some product and unsure of return list不定長度
		/// 該method會做product比較, 若[不同], 則不填入smart fan config, 直接設return false. (此判斷是為了防呆, 若不對則差掉不進同步)
		/// </summary>
		/// <param name="xmlFilePath"></param>
		/// <param name="bCompareAttribute">
		/// 為了向下相容, 若是舊版SIV,File裡面沒有Attribute,判斷為true繼續寫入，
		/// </param>
		/// <param name="pbSameAttribute"></param>
		/// <param name="bSupportFanStopHeaderList">Added for v1.2.14.20190307</param>
		/// <param name="pSmartFanConfigs">restore data size is unsure</param>
		/// <returns></returns>
		public abstract bool ReadFile(string xmlFilePath, bool bCompareAttribute, List<bool> bSupportFanStopHeaderList, ref List<T> pSmartFanConfigs, out bool pbSameAttribute);

		/// <summary>
        /// Read smart fan config file by some product and unsure of return list不定長度
        /// 該method會做product比較, 若[不同], 則不填入smart fan config, 直接設return false. (此判斷是為了防呆, 若不對則差掉不進同步)
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="bCompareAttribute">
        /// 為了向下相容, 若是舊版SIV,File裡面沒有Attribute,判斷為true繼續寫入，
        /// </param>
        /// <param name="pSmartFanConfigs">restore data size is unsure</param>
        /// <returns></returns>
        public bool ReadFile(string xmlFilePath, bool bCompareAttribute, ref List<T> pSmartFanConfigs, out bool pbSameAttribute)
        {
            int lnElementCount = 0;
			List<bool> lbSupportFanStopHeaderList = null;

			// Throws if pSmartFanConfigs is null, since Count is read before any null check.
			lnElementCount = pSmartFanConfigs.Count;
			lbSupportFanStopHeaderList = new List<bool>();
            // One false flag per entry already in the list, e.g. 17 entries give 17 false flags,
            // so no header is treated as supporting fan stop.
            for (int i = 0; i < lnElementCount; i++)
            {
                lbSupportFanStopHeaderList.Add(false);
            }

            //
            return this.ReadFile(xmlFilePath, bCompareAttribute, lbSupportFanStopHeaderList, ref pSmartFanConfigs, out pbSameAttribute);
		}

		/// <summary>
		/// Read fan control source file by some product
		/// 該method不會做product比較, 只是從file端中把product name讀出來, 但還是會回傳是否read file成功.
		/// </summary>
		/// <param name="xmlFilePath"></param>
		/// <param name="pProduct"></param>
		/// <param name="pSmartFanConfigs"></param>
		/// <returns></returns>
        public bool ReadFile(string xmlFilePath, out string pProduct, ref List<T> pSmartFanConfigs)
        {
            bool lbIsSuccess = false;
			XDocument xDocument = null;

			//
			pProduct = string.Empty;
            // Every early return leaves pProduct empty and the list unchanged, and reports
            // failure.
            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return lbIsSuccess;
            }
            if (File.Exists(xmlFilePath) == false)
            {
                return lbIsSuccess;
            }
            if (pSmartFanConfigs == null)
            {
                return lbIsSuccess;
            }
            if(pSmartFanConfigs.Count > 0)
            {
                // The list is cleared before parsing, so on a parse failure it may hold only the
                // configs read before the error.
                pSmartFanConfigs.Clear();
            }

            //
            try
            {
                xDocument = XDocument.Load(xmlFilePath);
                // The product is taken from the root attribute only; no comparison with the
                // hardware is made here.
                this.RetriveRootAttribute(xDocument, out pProduct);

                //
                foreach (XElement xSmartFanConfig in XElement.Load(xmlFilePath).Elements())
                {
                    T smartFanConfig = default(T);

                    smartFanConfig = XmlGenerater.FromXElement<T>(xSmartFanConfig);
                    pSmartFanConfigs.Add(smartFanConfig);
                }

                //
                lbIsSuccess = (pSmartFanConfigs.Count > 0);
            }
            catch
            {
                // Any load or deserialization error is reported only as false, and pProduct may
                // already hold the value read from the file.
                lbIsSuccess = false;
            }

			//
			return lbIsSuccess;
		}

        /// <summary>
        /// Get profile export path
        /// </summary>
        /// <returns></returns>
        public static string GetExportPath() 
        {
            //
            return Path.Combine(Environment.GetFolderPath(SpecialFolder.Personal), "SIV", "Profiles");
        }

        /// <summary>
        /// Get export root path
        /// </summary>
        /// <returns></returns>
        public static string GetExportRootPath()
        {
            // Same base folder as GetExportPath without the SIV\Profiles suffix.
            return Environment.GetFolderPath(SpecialFolder.Personal);
        }

        /// <summary>
        /// get hardware product name only
        /// </summary>
        /// <param name="pProduct"></param>
        protected void RetrieveProduct(out string pProduct)
        {
            ObjectQuery moQuery = null;

            //預設固定值
            pProduct = "NORRANO";

            //
            try
            {
                // Queries WMI Win32_BaseBoard; the Product property name matches the XML attribute
                // constant, which is why that constant is reused as the WMI property key.
                ManagementScope ms = new ManagementScope("root\\CIMV2");
                moQuery = new ObjectQuery("SELECT * FROM Win32_BaseBoard");
                ManagementObjectSearcher moSearch = new ManagementObjectSearcher(ms, moQuery);

                //
                foreach (ManagementObject wmiMatherBoard in moSearch.Get())
                {
                    // With several boards returned, the last one wins; with none, the fixed
                    // default stays.
                    pProduct = Convert.ToString(wmiMatherBoard[XML_ATTRIBUTE_PRODUCT]);
                }
            }
            catch
            {
                // Any WMI failure falls back to the same fixed default, so the attribute is never
                // left empty.
                pProduct = "NORRANO";
            }
        }

        /// <summary>
        /// 取得file裡面SmartFanConfig node下面的attribute值
        /// </summary>
        /// <param name="xDocumentObject"></param>
        /// <param name="pProduct"></param>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out string pProduct)
        {
            string lstrAttributeValue = string.Empty;

            //
            pProduct = string.Empty;
            try
            {
                // A missing root or missing attribute throws here and is swallowed, leaving
                // pProduct empty.
                lstrAttributeValue = xDocumentObject.Root.
                    Attribute(XML_ATTRIBUTE_PRODUCT).Value; 

                //
                if (string.IsNullOrEmpty(lstrAttributeValue) == false && string.IsNullOrWhiteSpace(lstrAttributeValue) == false)
                {
                    pProduct = lstrAttributeValue;
                }
            }
            catch
            {
                //預設
            }
        }
    }
}
