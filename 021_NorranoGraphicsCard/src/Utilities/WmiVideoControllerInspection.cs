/*
 * Decides whether the machine has a usable AMD or NVIDIA graphics adapter by querying the WMI
 * Win32_VideoController class. Each public check builds a fresh list through
 * RetrieveVideoControllerInfo, runs the list-based IsAnyAmdExist or IsAnyNvidiaExist over it, then
 * clears the list. No state is kept between calls, and every call runs a new WMI query. Vendor
 * detection is a case-insensitive keyword search in the adapter name, falling back to the video
 * processor string. The first adapter that matches decides the answer through its Status text. The
 * Test Code region only prints WMI properties to the console.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;

namespace Norrano.GraphicsCard.Utilities
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls, each paying for its own WMI
    /// query.
    /// </summary>
    public class WmiVideoControllerInspection
    {
        #region Public Function

        /// <summary>
        /// Check whether specific graphics card completely exists.
        /// </summary>
        /// <returns></returns>
        public bool IsAnyExist()
        {
            // Returns true as soon as either vendor check succeeds. The try/catch covers only the
            // two vendor checks, so an exception from the WMI query in RetrieveVideoControllerInfo
            // reaches the caller. The finally clears the list on every path out of the try.
            bool pbIsAnyExist = false;

            List<WmiVideoControllerInfo> pCurrentVideoControllerInfos = null;
            pCurrentVideoControllerInfos = new List<WmiVideoControllerInfo>();

            // Retrefve Video Controller Info 
            this.RetrieveVideoControllerInfo(ref pCurrentVideoControllerInfos);
            // No adapters reported means false without running either vendor check.
            if (pCurrentVideoControllerInfos.Count == 0)
            {
                return pbIsAnyExist;
            }

            try
            {
                // Priority is AMD.
                pbIsAnyExist = IsAnyAmdExist(pCurrentVideoControllerInfos);
                if (pbIsAnyExist == true)
                {
                    return pbIsAnyExist;
                }

                // Or Nvidia.
                pbIsAnyExist = IsAnyNvidiaExist(pCurrentVideoControllerInfos);
                if (pbIsAnyExist == true)
                {
                    return pbIsAnyExist;
                }
            }
            catch
            {
                pbIsAnyExist = false;
            }
            finally
            {
                // Dispose.
                if (pCurrentVideoControllerInfos.Count > 0)
                    pCurrentVideoControllerInfos.Clear();
            }

            return pbIsAnyExist;
        }

        /// <summary>
        /// Same query, check and clear sequence as IsAnyExist, but for AMD alone and without a
        /// try/catch, so any exception from the query or the check propagates.
        /// </summary>
        public bool IsAnyAmdExist()
        {
            bool pbIsAmdExist = false;

            List<WmiVideoControllerInfo> pCurrentVideoControllerInfos = null;
            pCurrentVideoControllerInfos = new List<WmiVideoControllerInfo>();

            // Retrefve Video Controller Info 
            this.RetrieveVideoControllerInfo(ref pCurrentVideoControllerInfos);
            if (pCurrentVideoControllerInfos.Count == 0)
            {
                return pbIsAmdExist;
            }

            // Check AMD.
            pbIsAmdExist = IsAnyAmdExist(pCurrentVideoControllerInfos);

            // Dispose.
            if (pCurrentVideoControllerInfos.Count > 0)
                pCurrentVideoControllerInfos.Clear();

            return pbIsAmdExist;
        }

        /// <summary>
        /// NVIDIA counterpart of the parameterless IsAnyAmdExist; it likewise lets exceptions
        /// propagate.
        /// </summary>
        public bool IsAnyNvidiaExist()
        {
            bool pbIsNvdiaExist = false;

            List<WmiVideoControllerInfo> pCurrentVideoControllerInfos = null;
            pCurrentVideoControllerInfos = new List<WmiVideoControllerInfo>();

            // Retrefve Video Controller Info 
            this.RetrieveVideoControllerInfo(ref pCurrentVideoControllerInfos);
            if (pCurrentVideoControllerInfos.Count == 0)
            {
                return pbIsNvdiaExist;
            }

            // Check NVIDIA
            pbIsNvdiaExist = IsAnyNvidiaExist(pCurrentVideoControllerInfos);

            // Dispose.
            if (pCurrentVideoControllerInfos.Count > 0)
                pCurrentVideoControllerInfos.Clear();

            return pbIsNvdiaExist;
        }

        /// <summary>
        /// Scans in list order and stops at the first adapter whose Name, or failing that
        /// VideoProcessor, contains an AMD keyword; that adapter alone decides the result. An entry
        /// with an empty or whitespace Name is skipped even if its VideoProcessor would match.
        /// </summary>
        public bool IsAnyAmdExist(List<WmiVideoControllerInfo> sourceVideoControllerInfos)
        {
            bool pbIsAmdExist = false;

            foreach (WmiVideoControllerInfo pVideoControllerInfo in sourceVideoControllerInfos)
            {
                if (String.IsNullOrEmpty(pVideoControllerInfo.Name) == true || String.IsNullOrWhiteSpace(pVideoControllerInfo.Name) == true)
                {
                    continue;
                }

                // Check AMD by device name.
                if (CheckAmdKeywordExist(pVideoControllerInfo.Name) == false)
                {
                    // Check AMD by alias device name(X series-> Pitcairn).
                    if (String.IsNullOrEmpty(pVideoControllerInfo.VideoProcessor) == true || String.IsNullOrWhiteSpace(pVideoControllerInfo.VideoProcessor) == true)
                    {
                        continue;
                    }

                    if (CheckAmdKeywordExist(pVideoControllerInfo.VideoProcessor) == false)
                    {
                        continue;
                    }
                }

                // Last check - device status is OK?
                if (String.IsNullOrEmpty(pVideoControllerInfo.Status) == false && String.IsNullOrWhiteSpace(pVideoControllerInfo.Status) == false)
                {
                    // Status must equal ok after trimming, ignoring case. Example: if the first
                    // matching adapter reports Status "Error", the result is false even when a
                    // later AMD adapter reports "OK", because the loop breaks after the first
                    // match.
                    pbIsAmdExist = (String.Compare(pVideoControllerInfo.Status.Trim(), "ok", true, System.Globalization.CultureInfo.InvariantCulture) == 0);
                }
                else
                {
                    // A matching adapter with no Status text counts as present.
                    pbIsAmdExist = true;
                }
                break;
            }

            // Stays false when the list is empty or no entry matches.
            return pbIsAmdExist;
        }

        /// <summary>
        /// Mirror of the AMD scan using CheckNvdiaKeywordExist. The same first-match rule applies,
        /// so only the first adapter with an NVIDIA keyword has its Status checked.
        /// </summary>
        public bool IsAnyNvidiaExist(List<WmiVideoControllerInfo> sourceVideoControllerInfos)
        {
            bool pbIsNvidiaExist = false;

            foreach (WmiVideoControllerInfo pVideoControllerInfo in sourceVideoControllerInfos)
            {
                if (String.IsNullOrEmpty(pVideoControllerInfo.Name) == true || String.IsNullOrWhiteSpace(pVideoControllerInfo.Name) == true)
                {
                    continue;
                }

                // Check Nvidia by device name.
                if (CheckNvdiaKeywordExist(pVideoControllerInfo.Name) == false)
                {
                    // Check Nvidia by alias device name(X series-> Pitcairn).
                    if (String.IsNullOrEmpty(pVideoControllerInfo.VideoProcessor) == true || String.IsNullOrWhiteSpace(pVideoControllerInfo.VideoProcessor) == true)
                    {
                        continue;
                    }

                    if (CheckNvdiaKeywordExist(pVideoControllerInfo.VideoProcessor) == false)
                    {
                        continue;
                    }
                }

                // Last check - device status is OK?
                if (String.IsNullOrEmpty(pVideoControllerInfo.Status) == false && String.IsNullOrWhiteSpace(pVideoControllerInfo.Status) == false)
                {
                    pbIsNvidiaExist = (String.Compare(pVideoControllerInfo.Status.Trim(), "ok", true, System.Globalization.CultureInfo.InvariantCulture) == 0);
                }
                else
                {
                    pbIsNvidiaExist = true;
                }
                break;
            }

            return pbIsNvidiaExist;
        }

        /// <summary>
        /// Runs one WMI query for both vendors instead of two. Both outputs start false, so an
        /// empty result leaves them false, and there is no try/catch around the query or checks.
        /// </summary>
        public void GetExistStatus(out bool pbAmdVideoControllerExist, out bool pbNvidiaVideoControllerExist)
        {
            List<WmiVideoControllerInfo> pCurrentVideoControllerInfos = null;

            pbAmdVideoControllerExist = false;
            pbNvidiaVideoControllerExist = false;

            pCurrentVideoControllerInfos = new List<WmiVideoControllerInfo>();

            // Retrefve Video Controller Info 
            this.RetrieveVideoControllerInfo(ref pCurrentVideoControllerInfos);
            if (pCurrentVideoControllerInfos.Count == 0)
            {
                return;
            }

            // Check AMD.
            pbAmdVideoControllerExist = IsAnyAmdExist(pCurrentVideoControllerInfos);

            // Check NVIDIA
            pbNvidiaVideoControllerExist = IsAnyNvidiaExist(pCurrentVideoControllerInfos);

            // Dispose.
            if (pCurrentVideoControllerInfos.Count > 0)
                pCurrentVideoControllerInfos.Clear();
        }

        #endregion


        #region Private Function

        /// <summary>
        /// Clears the given list and refills it with one WmiVideoControllerInfo per
        /// Win32_VideoController instance; a null list makes it return without querying. Both the
        /// searcher and the collection returned by Get are disposed by the using statements.
        /// </summary>
        private void RetrieveVideoControllerInfo(ref List<WmiVideoControllerInfo> pCurrentVideoControllerInfos)
        {
            if (pCurrentVideoControllerInfos == null)
            {
                return;
            }

            if (pCurrentVideoControllerInfos.Count > 0)
                pCurrentVideoControllerInfos.Clear();

            using (var pManagementObjectSeacher = new ManagementObjectSearcher("select * from Win32_VideoController"))
            using (var pManagementObjectCollection = pManagementObjectSeacher.Get())
            {
                foreach (ManagementObject pManagementObject in pManagementObjectCollection)
                {
                    WmiVideoControllerInfo pWmiVideoControllerInfo = null;
                    try
                    {
                        pWmiVideoControllerInfo = new WmiVideoControllerInfo();

                        // Properties are read in this order, and the first read that throws ends
                        // the filling for that instance. ToString on a property whose WMI value is
                        // null throws, the catch swallows it, and every later field keeps the
                        // value the constructor gave it. Convert.ToUInt32, ToBoolean and ToUInt16
                        // return 0 or false for null rather than throwing.
                        pWmiVideoControllerInfo.Name = pManagementObject["Name"].ToString();
                        pWmiVideoControllerInfo.Status = pManagementObject["Status"].ToString();
                        pWmiVideoControllerInfo.DeviceID = pManagementObject["DeviceID"].ToString();
                        pWmiVideoControllerInfo.AdapterRAM = Convert.ToUInt32(pManagementObject["AdapterRAM"]);
                        pWmiVideoControllerInfo.AdapterDACType = pManagementObject["AdapterDACType"].ToString();
                        pWmiVideoControllerInfo.Monochrome = Convert.ToBoolean(pManagementObject["Monochrome"]);
                        pWmiVideoControllerInfo.InstalledDisplayDrivers = pManagementObject["InstalledDisplayDrivers"].ToString();
                        pWmiVideoControllerInfo.DriverVersion = pManagementObject["DriverVersion"].ToString();
                        pWmiVideoControllerInfo.VideoProcessor = pManagementObject["VideoProcessor"].ToString();
                        pWmiVideoControllerInfo.VideoArchitecture = Convert.ToUInt16(pManagementObject["VideoArchitecture"]);
                        pWmiVideoControllerInfo.VideoMemoryType = Convert.ToUInt16(pManagementObject["VideoMemoryType"]);
                    }
                    catch
                    {
                    }
                    {
                        // This bare block runs after the try/catch whether or not a read failed,
                        // so each WMI instance adds one entry.
                        pCurrentVideoControllerInfos.Add(pWmiVideoControllerInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Same query and mapping as RetrieveVideoControllerInfo, but reads properties in a
        /// different order, so a null value stops filling at a different field. Caught exceptions
        /// are written to the Debug output, and the entry is added afterwards.
        /// </summary>
        private void RetrieveVideoControllerInfoOrg(ref List<WmiVideoControllerInfo> pCurrentVideoControllerInfos)
        {
            if (pCurrentVideoControllerInfos == null)
            {
                return;
            }

            if (pCurrentVideoControllerInfos.Count > 0)
                pCurrentVideoControllerInfos.Clear();

            using (var pManagementObjectSeacher = new ManagementObjectSearcher("select * from Win32_VideoController"))
            {
                foreach (ManagementObject pManagementObject in pManagementObjectSeacher.Get())
                {
                    WmiVideoControllerInfo pWmiVideoControllerInfo = null;
                    try
                    {
                        pWmiVideoControllerInfo = new WmiVideoControllerInfo();

                        pWmiVideoControllerInfo.Name = pManagementObject["Name"].ToString();
                        pWmiVideoControllerInfo.Status = pManagementObject["Status"].ToString();
                        pWmiVideoControllerInfo.DeviceID = pManagementObject["DeviceID"].ToString();
                        pWmiVideoControllerInfo.Monochrome = Convert.ToBoolean(pManagementObject["Monochrome"]);
                        pWmiVideoControllerInfo.DriverVersion = pManagementObject["DriverVersion"].ToString();
                        pWmiVideoControllerInfo.VideoArchitecture = Convert.ToUInt16(pManagementObject["VideoArchitecture"]);
                        pWmiVideoControllerInfo.VideoMemoryType = Convert.ToUInt16(pManagementObject["VideoMemoryType"]);
                        pWmiVideoControllerInfo.VideoProcessor = pManagementObject["VideoProcessor"].ToString();
                        pWmiVideoControllerInfo.AdapterRAM = Convert.ToUInt32(pManagementObject["AdapterRAM"]);
                        pWmiVideoControllerInfo.AdapterDACType = pManagementObject["AdapterDACType"].ToString();
                        pWmiVideoControllerInfo.InstalledDisplayDrivers = pManagementObject["InstalledDisplayDrivers"].ToString();
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex);
                    }
                    {

                        pCurrentVideoControllerInfos.Add(pWmiVideoControllerInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring test in the invariant culture, first for AMD, then for
        /// Radeon; empty or whitespace input returns false. Example: a name such as "Radeon
        /// Graphics" fails the first test and passes the second.
        /// </summary>
        private bool CheckAmdKeywordExist(string videoControllerName)
        {
            bool pbKeywordExist = false;

            if (String.IsNullOrEmpty(videoControllerName) == true || String.IsNullOrWhiteSpace(videoControllerName) == true)
            {
                return pbKeywordExist;
            }

            pbKeywordExist = (videoControllerName.IndexOf("AMD", StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (pbKeywordExist == true)
            {
                return pbKeywordExist;
            }

            pbKeywordExist = (videoControllerName.IndexOf("Radeon", StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (pbKeywordExist == true)
            {
                return pbKeywordExist;
            }

            return pbKeywordExist;
        }

        /// <summary>
        /// Same two-step test with NVIDIA and then GeForce, so a name containing only GeForce still
        /// matches.
        /// </summary>
        private bool CheckNvdiaKeywordExist(string videoControllerName)
        {
            bool pbKeywordExist = false;

            if (String.IsNullOrEmpty(videoControllerName) == true || String.IsNullOrWhiteSpace(videoControllerName) == true)
            {
                return pbKeywordExist;
            }

            pbKeywordExist = (videoControllerName.IndexOf("NVIDIA", StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (pbKeywordExist == true)
            {
                return pbKeywordExist;
            }

            pbKeywordExist = (videoControllerName.IndexOf("GeForce", StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (pbKeywordExist == true)
            {
                return pbKeywordExist;
            }

            return pbKeywordExist;
        }

        #endregion

        #region Test Code

        /// <summary>
        /// Prints the WMI video controller properties to the console, one line per property ending
        /// in an HTML line-break tag; nothing is returned or stored.
        /// </summary>
        private void TestCode1()
        {
            var wmiQueryObject = new ManagementObjectSearcher("select * from Win32_VideoController");
            foreach (ManagementObject queryObj in wmiQueryObject.Get())
            {
                Console.WriteLine("Name  -  " + queryObj["Name"] + "</br>");
                Console.WriteLine("DeviceID  -  " + queryObj["DeviceID"] + "</br>");
                Console.WriteLine("AdapterRAM  -  " + queryObj["AdapterRAM"] + "</br>");
                Console.WriteLine("AdapterDACType  -  " + queryObj["AdapterDACType"] + "</br>");
                Console.WriteLine("Monochrome  -  " + queryObj["Monochrome"] + "</br>");
                Console.WriteLine("InstalledDisplayDrivers  -  " + queryObj["InstalledDisplayDrivers"] + "</br>");
                Console.WriteLine("DriverVersion  -  " + queryObj["DriverVersion"] + "</br>");
                Console.WriteLine("VideoProcessor  -  " + queryObj["VideoProcessor"] + "</br>");
                Console.WriteLine("VideoArchitecture  -  " + queryObj["VideoArchitecture"] + "</br>");
                Console.WriteLine("VideoMemoryType  -  " + queryObj["VideoMemoryType"] + "</br>");
            }
        }

        /// <summary>
        /// Queries Win32_DisplayConfiguration and prints every Description property found;
        /// graphicsCard ends up holding the last one printed.
        /// </summary>
        private void TestCode2()
        {
            var wmiQueryObject = new ManagementObjectSearcher("SELECT * FROM Win32_DisplayConfiguration");

            // Display the result of the query    
            string graphicsCard = string.Empty;
            foreach (ManagementObject mo in wmiQueryObject.Get())
            {
                foreach (PropertyData pd in mo.Properties)
                {
                    #region Only grab Description info

                    // Only see Description property:    
                    if (pd.Name == "Description")
                    {
                        graphicsCard = pd.Value.ToString();
                        Console.WriteLine("graphicsCard: {0}", graphicsCard);
                    }

                    #endregion
                }
            }
        }

        #endregion
    }
}
