using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;

namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    /// <summary>
    /// Define a class for the WMI video controller inspection.
    /// </summary>
    public class WmiVideoControllerInspection
    {
        /// <summary>
        /// Hold the critical variables of keyword table for AMD.
        /// </summary>
        private List<string> m_keywordAmdTable;

        /// <summary>
        /// Hold the critical variables of keyword table for Nvidia.
        /// </summary>
        private List<string> m_keywordNvidiaTable;

        /// <summary>
        /// The constructor.
        /// </summary>
        public WmiVideoControllerInspection()
        {
            // Matching is a case-insensitive substring search, so each entry catches any adapter
            // name or processor string that contains it.
            m_keywordAmdTable = new List<string>();
            m_keywordAmdTable.Add("AMD");
            m_keywordAmdTable.Add("Radeon");

            // Kept apart from the AMD table so that a system with both vendors can report each one
            // on its own.
            m_keywordNvidiaTable = new List<string>();
            m_keywordNvidiaTable.Add("NVIDIA");
            m_keywordNvidiaTable.Add("GeForce");
        }

        /// <summary>
        /// Check is any AMD/Nvidia video controller exist or not.
        /// </summary>
        /// <returns></returns>
        public bool IsAnyExist()
        {
            // Stays false when WMI returns no controllers, so an empty query reads the same as "no
            // AMD or NVIDIA card".
            bool bResult = false;
            List<WmiVideoControllerInfo> currentVideoControllerInfos = null;

            // Prepare the critical data.
            currentVideoControllerInfos = new List<WmiVideoControllerInfo>();
            // Retrieve the video controler information from the WMI.
            RetrieveVideoControllerInfo(ref currentVideoControllerInfos);
            // Validate the data.
            if (currentVideoControllerInfos.Count == 0)
            {
                // The prerequisites are not matched.
                return bResult;
            }

            // Inspect whether the AMD video controller is exist or not.
            bResult = IsAnyAmdExist(currentVideoControllerInfos);
            // NVIDIA is only checked when the AMD check fails. A true result therefore does not
            // say which vendor matched; use GetExistStatus for that.
            if (!bResult)
            {
                // AMD video controller is not found.

                // Inspect whether the Nvidia video controller is exist or not.
                bResult = IsAnyNvidiaExist(currentVideoControllerInfos);
            }

            // Release the resources.
            if (currentVideoControllerInfos.Count > 0)
            {
                // The list is local to this call, so clearing it only drops references early and
                // does not affect the result.
                currentVideoControllerInfos.Clear();
            }

            // True only when a matching controller exists and its WMI status is "OK". A card that
            // is present but failing gives false.
            return bResult;
        }

        /// <summary>
        /// Check is any AMD video controller exist or not.
        /// </summary>
        /// <returns>
        /// Normal operation result.
        /// </returns>
        public bool IsAnyAmdExist()
        {
            // Gives false both when WMI lists no controllers and when no listed controller
            // matches.
            bool bResult = false;
            List<WmiVideoControllerInfo> currentVideoControllerInfos = null;

            // Prepare the critical data.
            currentVideoControllerInfos = new List<WmiVideoControllerInfo>();
            // Retrieve the video controler information from the WMI.
            RetrieveVideoControllerInfo(ref currentVideoControllerInfos);
            // Validate the data.
            if (currentVideoControllerInfos.Count == 0)
            {
                // The prerequisites are not matched.
                return bResult;
            }

            // Verify whether the AMD video controller is exist or not.
            bResult = IsAnyAmdExist(currentVideoControllerInfos);

            // Release the critical resources.
            if (currentVideoControllerInfos.Count > 0)
            {
                // Clearing only releases the per-call snapshot. Every call queries WMI again, so
                // results are never cached between calls.
                currentVideoControllerInfos.Clear();
            }

            // Each call runs a fresh WMI query, so repeated calls cost one query each.
            return bResult;
        }

        /// <summary>
        /// Check is any Nvidia video controller exist or not.
        /// </summary>
        /// <returns>
        /// Normal operation result.
        /// </returns>
        public bool IsAnyNvidiaExist()
        {
            // Gives false both when WMI lists no controllers and when no listed controller
            // matches.
            bool bResult = false;
            List<WmiVideoControllerInfo> currentVideoControllerInfos = null;

            // Prepare the critical data.
            currentVideoControllerInfos = new List<WmiVideoControllerInfo>();
            // Retrieve the video controler information from the WMI.
            RetrieveVideoControllerInfo(ref currentVideoControllerInfos);
            // Validate the data.
            if (currentVideoControllerInfos.Count == 0)
            {
                // The prerequisites are not matched.
                return bResult;
            }

            // Verify whether the Nvidia video controller is exist or not.
            bResult = IsAnyNvidiaExist(currentVideoControllerInfos);

            // Release the critical resources.
            if (currentVideoControllerInfos.Count > 0)
            {
                // Clearing only releases the per-call snapshot. Every call queries WMI again.
                currentVideoControllerInfos.Clear();
            }

            // True only when the first NVIDIA-named controller reports status "OK".
            return bResult;
        }

        /// <summary>
        /// Check is any AMD video controller exist or not.
        /// </summary>
        /// <returns>
        /// Normal operation result.
        /// </returns>
        /// <remarks>
        /// This is an overload method.
        /// </remarks>
        public bool IsAnyAmdExist(List<WmiVideoControllerInfo> sourceVideoControllerInfos)
        {
            // Stays false for an empty list. A null list throws when the loop starts.
            bool bResult = false;

            // Check video controller exist or not.
            foreach (WmiVideoControllerInfo oneInfo in sourceVideoControllerInfos)
            {
                // Either the adapter name or the video processor string may carry the vendor
                // keyword, so a match on either one counts.
                if ((CheckAmdKeywordExist(oneInfo.Name) == true) ||
                    (CheckAmdKeywordExist(oneInfo.VideoProcessor) == true))
                {
                    // Check video controller availability.
                    bResult = CheckStatusOk(oneInfo.Status);

                    // There's an AMD video controller in this computer.
                    break;
                }
            }

            // Only the first matching controller decides the result. With two AMD adapters, the
            // first one's status wins even if the second is OK.
            return bResult;
        }

        /// <summary>
        /// Check is any Nvidia video controller exist or not.
        /// </summary>
        /// <param name="sourceVideoControllerInfos">
        /// The source video controller informations.
        /// </param>
        /// <returns>
        /// Normal operation result.
        /// </returns>
        public bool IsAnyNvidiaExist(List<WmiVideoControllerInfo> sourceVideoControllerInfos)
        {
            // Stays false for an empty list. A null list throws when the loop starts.
            bool bResult = false;

            // Check video controller exist or not.
            foreach (WmiVideoControllerInfo oneInfo in sourceVideoControllerInfos)
            {
                // Either the adapter name or the video processor string may carry the vendor
                // keyword, so a match on either one counts.
                if ((CheckNvdiaKeywordExist(oneInfo.Name) == true) ||
                    (CheckNvdiaKeywordExist(oneInfo.VideoProcessor) == true))
                {
                    // Check video controller availability.
                    bResult = CheckStatusOk(oneInfo.Status);

                    // There's an Nvidia video controller in this computer.
                    break;
                }
            }

            // Only the first matching controller decides the result, as in the AMD overload.
            return bResult;
        }

        /// <summary>
        /// Get the AMD/Nvidia video controller exist status.
        /// </summary>
        /// <param name="pbAmdVideoControllerExist">
        /// A reference variables for buffering the AMD video controller status.
        /// True, if it's exist. False, otherwise.
        /// </param>
        /// <param name="pbNvidiaVideoControllerExist">
        /// A reference variable for buffering the Nvidia video controller status.
        /// True, if it's exist. False, otherwise.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        public void GetExistStatus(
            out bool pbAmdVideoControllerExist,
            out bool pbNvidiaVideoControllerExist)
        {
            // Both outputs are set before anything can return early, as out parameters require, so
            // an empty query yields false and false.
            List<WmiVideoControllerInfo> currentVideoControllerInfos = null;

            // Reset the critical data.
            pbAmdVideoControllerExist = false;
            // Both flags are reset here, so an early return leaves them false rather than
            // unassigned.
            pbNvidiaVideoControllerExist = false;

            // Prepare the critical data.
            currentVideoControllerInfos = new List<WmiVideoControllerInfo>();
            // Retrieve the video controler information from the WMI.
            RetrieveVideoControllerInfo(ref currentVideoControllerInfos);
            // Validate the data.
            if (currentVideoControllerInfos.Count == 0)
            {
                // The prerequisites are not matched.
                return;
            }

            // Verify whether the AMD video controller is exist or not.
            pbAmdVideoControllerExist = IsAnyAmdExist(currentVideoControllerInfos);
            // Verify whether the Nvidia video controller is exist or not.
            pbNvidiaVideoControllerExist = IsAnyNvidiaExist(currentVideoControllerInfos);

            // Release the critical resources.
            if (currentVideoControllerInfos.Count > 0)
            {
                // Both vendors are checked against the same snapshot, so the two flags reflect one
                // WMI query.
                currentVideoControllerInfos.Clear();
            }
            // On a hybrid system both flags can be true at once.
            return;
        }

        #region - Private methods -

        /// <summary>
        /// Retrieve the video controler information from the Windows management instrumentation.
        /// </summary>
        /// <param name="pCurrentVideoControllerInfos">
        /// A reference variable for buffering the retrieved video controller informaions.
        /// </param>
        private void RetrieveVideoControllerInfo(ref List<WmiVideoControllerInfo> pCurrentVideoControllerInfos)
        {
            // Validate the data.
            if (pCurrentVideoControllerInfos == null)
            {
                // A null list is left untouched and no query runs. Callers then see zero
                // controllers.
                return;
            }

            // Reset the critical data.
            if (pCurrentVideoControllerInfos.Count > 0)
            {
                // Release the resources.
                pCurrentVideoControllerInfos.Clear();
            }

            // Every property of every controller is requested, although only a subset is mapped
            // into the info object.
            using (ManagementObjectSearcher currentObjectSearcher = new ManagementObjectSearcher("select * from Win32_VideoController"))
            {
                // The collection and searcher are disposed after the loop, so the info objects
                // must hold copied values rather than WMI objects.
                using (ManagementObjectCollection moc = currentObjectSearcher.Get())
                {
                    // Each WMI instance becomes exactly one entry, in WMI enumeration order. That
                    // order decides which adapter "first match" refers to.
                    foreach (ManagementObject mo in moc)
                    {
                        // ToInfoEx sets this to null only for a null source, so entries added here
                        // are non-null for real WMI objects.
                        WmiVideoControllerInfo currentInfo = null;
                        // ToInfoEx is used rather than ToInfo: it indexes the named properties
                        // directly instead of scanning the whole property set.
                        ToInfoEx(mo, out currentInfo);
                        // Add the converted information into collection.
                        pCurrentVideoControllerInfos.Add(currentInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Convert the video controller data to the informaiton.
        /// </summary>
        /// <param name="sourceData">
        /// The source video controller data.
        /// </param>
        /// <param name="destinationData">
        /// A reference variable for buffering the video controller informaion.
        /// </param>
        private void ToInfo(ManagementObject sourceData, out WmiVideoControllerInfo destinationData)
        {
            // Reset the critical data.
            destinationData = null;

            // Validate the data.
            if (sourceData == null)
            {
                // A null source gives a null result, which the caller would add to the list as is.
                return;
            }

            // Prepare the critical data.
            destinationData = new WmiVideoControllerInfo();

            // Convert the critical data.
            foreach (PropertyData oneProperty in sourceData.Properties)
            {
                // Null WMI values are skipped, so the matching field keeps its default (null
                // string, 0 or false).
                if (oneProperty.Value == null)
                {
                    continue;
                }

                // Property names are compared case-sensitively, so they must match the WMI schema
                // spelling exactly.
                if (oneProperty.Name == "Name")
                {
                    destinationData.Name = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "Status")
                {
                    destinationData.Status = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "DeviceID")
                {
                    destinationData.DeviceID = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "Monochrome")
                {
                    // Convert.To* throws if a value cannot be converted. That exception is not
                    // caught here.
                    destinationData.Monochrome = Convert.ToBoolean(oneProperty.Value);
                }
                else if (oneProperty.Name == "DriverVersion")
                {
                    destinationData.DriverVersion = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "VideoArchitecture")
                {
                    destinationData.VideoArchitecture = Convert.ToUInt16(oneProperty.Value);
                }
                else if (oneProperty.Name == "VideoMemoryType")
                {
                    destinationData.VideoMemoryType = Convert.ToUInt16(oneProperty.Value);
                }
                else if (oneProperty.Name == "AdapterRAM")
                {
                    // AdapterRAM is a 32-bit WMI value, so it cannot hold sizes of 4 GB or more.
                    destinationData.AdapterRAM = Convert.ToUInt32(oneProperty.Value);
                }
                else if (oneProperty.Name == "VideoProcessor")
                {
                    destinationData.VideoProcessor = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "AdapterDACType")
                {
                    destinationData.AdapterDACType = oneProperty.Value.ToString();
                }
                else if (oneProperty.Name == "InstalledDisplayDrivers")
                {
                    destinationData.InstalledDisplayDrivers = oneProperty.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Convert the video controller data to the informaiton.
        /// </summary>
        /// <param name="sourceData">
        /// The source video controller data.
        /// </param>
        /// <param name="destinationData">
        /// A reference variable for buffering the video controller informaion.
        /// </param>
        /// <remarks>
        /// This function is the improved method for the ToInfo.
        /// </remarks>
        private void ToInfoEx(
            ManagementObject sourceData,
            out WmiVideoControllerInfo destinationData)
        {
            // Reset the critical data.
            destinationData = null;

            // Validate the data.
            if (sourceData == null)
            {
                // A null source gives a null result, which the caller would add to the list as is.
                return;
            }

            // Prepare the critical data.
            destinationData = new WmiVideoControllerInfo();

            // Convert the critical data.
            if (sourceData["Name"] != null)
            {
                // Indexing a name that is not in the class throws ManagementException, so every
                // name here must exist on Win32_VideoController.
                destinationData.Name = sourceData["Name"].ToString();
            }
            if (sourceData["Status"] != null)
            {
                destinationData.Status = sourceData["Status"].ToString();
            }
            if (sourceData["DeviceID"] != null)
            {
                destinationData.DeviceID = sourceData["DeviceID"].ToString();
            }
            if (sourceData["Monochrome"] != null)
            {
                // A null value leaves the default in place, such as Monochrome false and sizes 0.
                destinationData.Monochrome = Convert.ToBoolean(sourceData["Monochrome"]);
            }
            if (sourceData["DriverVersion"] != null)
            {
                destinationData.DriverVersion = sourceData["DriverVersion"].ToString();
            }
            if (sourceData["VideoArchitecture"] != null)
            {
                destinationData.VideoArchitecture = Convert.ToUInt16(sourceData["VideoArchitecture"]);
            }
            if (sourceData["VideoMemoryType"] != null)
            {
                destinationData.VideoMemoryType = Convert.ToUInt16(sourceData["VideoMemoryType"]);
            }
            if (sourceData["AdapterRAM"] != null)
            {
                // AdapterRAM is held as uint, so it cannot exceed 4294967295 bytes.
                destinationData.AdapterRAM = Convert.ToUInt32(sourceData["AdapterRAM"]);
            }
            if (sourceData["VideoProcessor"] != null)
            {
                destinationData.VideoProcessor = sourceData["VideoProcessor"].ToString();
            }
            if (sourceData["AdapterDACType"] != null)
            {
                destinationData.AdapterDACType = sourceData["AdapterDACType"].ToString();
            }
            if (sourceData["InstalledDisplayDrivers"] != null)
            {
                destinationData.InstalledDisplayDrivers = sourceData["InstalledDisplayDrivers"].ToString();
            }
        }

        /// <summary>
        /// Check whether the status text assert "Ok" or not.
        /// </summary>
        /// <param name="targetStatusText">
        /// The critical status text.
        /// </param>
        /// <returns>
        /// True, if the status text assert "Ok".
        /// False, otherwise.
        /// </returns>
        private bool CheckStatusOk(string targetStatusText)
        {
            // A null, empty or blank status counts as not OK.
            bool bResult = false;

            // Valdiate the data.
            if (string.IsNullOrEmpty(targetStatusText) ||
                string.IsNullOrWhiteSpace(targetStatusText))
            {
                // IsNullOrWhiteSpace already covers the null and empty cases, so either test alone
                // rejects them.
                return (bResult);
            }

            // Perform ignored case-insensitivity compare.
            bResult = (string.Compare(
                        targetStatusText.Trim(),
                        "ok",
                        true,
                        CultureInfo.InvariantCulture) == 0);

            // The status is trimmed and compared ignoring case, so " ok " and "OK" both pass,
            // while "Degraded" or "Error" fail.
            return bResult;
        }

        /// <summary>
        /// Check whether the keyword "AMD" is exist or not.
        /// </summary>
        /// <param name="videoControllerName">
        /// The string variable for the candidate of the critical data.
        /// </param>
        /// <returns>
        /// True, if the keyword "AMD" is exist.
        /// False, otherwise.
        /// </returns>
        private bool CheckAmdKeywordExist(string videoControllerName)
        {
            // Matches "AMD" or "Radeon" anywhere in the text, ignoring case.
            return (CheckKeywordExist(m_keywordAmdTable, videoControllerName));
        }

        /// <summary>
        /// Check whether the keyword "Nvidia" is exist or not.
        /// </summary>
        /// <param name="videoControllerName">
        /// The string variable for the candidate of the critical data.
        /// </param>
        /// <returns>
        /// True, if the keyword "Nvidia" is exist.
        /// False, otherwise.
        /// </returns>
        private bool CheckNvdiaKeywordExist(string videoControllerName)
        {
            // Matches "NVIDIA" or "GeForce" anywhere in the text, ignoring case.
            return (CheckKeywordExist(m_keywordNvidiaTable, videoControllerName));
        }

        /// <summary>
        /// Check whether the keyword is exist or not.
        /// </summary>
        /// <param name="sourceKeywordTable">
        /// The source keyword table.
        /// </param>
        /// <param name="videoControllerName">
        ///  A reference variable for the candidate of critical data.
        /// </param>
        /// <returns>
        /// True, if the keyword is exist.
        /// False, otherwise.
        /// </returns>
        /// <remarks>
        /// The case of character is ignored.
        /// </remarks>
        private bool CheckKeywordExist(List<string> sourceKeywordTable, string videoControllerName)
        {
            // False for a null or blank candidate and for a null or empty table.
            bool bResult = false;

            // Validate the data.
            if (string.IsNullOrEmpty(videoControllerName) ||
                string.IsNullOrWhiteSpace(videoControllerName))
            {
                return (bResult);
            }
            if ((sourceKeywordTable == null) ||
                (sourceKeywordTable.Count == 0))
            {
                return (bResult);
            }

            // Stops at the first keyword found, so table order affects only speed, not the result.
            foreach (string oneKeyword in sourceKeywordTable)
            {
                // A substring test: "Radeon RX" matches "Radeon", and so would any longer word
                // that contains a keyword.
                bResult = (videoControllerName.IndexOf(oneKeyword, StringComparison.InvariantCultureIgnoreCase) >= 0);
                if (bResult == true)
                {
                    break;
                }
            }

            // True means at least one keyword occurs in the candidate.
            return (bResult);
        }
        #endregion - Private methods -

        #region - Test code -
        private void TestCode1()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher("select * from Win32_VideoController");
            foreach (ManagementObject queryObj in query.Get())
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

        private void TestCode2()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DisplayConfiguration");
            String graphicsCard = String.Empty;
            foreach (ManagementObject mObject in searcher.Get())
            {
                foreach (PropertyData property in mObject.Properties)
                {
                    if (property.Name == "Description")
                    {
                        graphicsCard = property.Value.ToString();
                        Console.WriteLine("graphicsCard: {0}", graphicsCard);
                    }
                }
            }
        }
        #endregion - Test code -
    }
}
