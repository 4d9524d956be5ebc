/*
 * Drives an external command-line executable, found under a fixed file name in the working
 * directory, to read and change the base clock. The constructor runs the capabilities query once,
 * and IsSupported records the result; Get and both Set overloads return defaults when it is false.
 * Every run goes through StartCommand. StartCommand holds a named mutex for the run, captures
 * standard output, and accepts it only if the output carries a status line and SUCCESS. Get parses
 * the current settings, caches a copy in m_clockSettings and converts them to MHz. Set reuses that
 * cache, or reads the settings when nothing is cached, to supply and clamp the spread spectrum
 * percent before sending the new clock in Hz.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Threading;
using Norrano.SystemManagement;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT.Output;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT
{
    /// <summary>
    /// The manager class of clock commander tool(i.e. SKL-Y support)
    /// </summary>
    internal class ClockCommanderTool
    {
        /// <summary>
        /// Runs the executable whose path is copied here once in the constructor, so later
        /// assignments to FilePath do not change which file it runs.
        /// </summary>
        private AppProcessRedirection m_redirectExeCommandManager;
        /// <summary>
        /// Settings from the last read made by Get, Set or VerifySscPercent; null until one
        /// succeeds. Set takes the spread spectrum percent and its maximum from here, so they
        /// reflect the time of that read.
        /// </summary>
        private IccClockSettings m_clockSettings;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ClockCommanderTool"/> class.
        /// </summary>
        public ClockCommanderTool()
        {
            IccClockCapabilities clockCapabilities = null;
            string currentWorkingDirectory = string.Empty;

            this.IsSupported = false;
            this.FilePath = string.Empty;
            // StartCommand waits on a named mutex with this name around each run, so callers that
            // share the name do not run the tool at the same moment.
            this.MutexName = "CCTWINMutext";
            this.m_clockSettings = null;
            
            currentWorkingDirectory = WorkingDirectory.GetCurrentDirectory(true);
            // The executable path is this fixed file name joined to the directory returned above.
            this.FilePath = Path.Combine(currentWorkingDirectory, "CCTWIN.EXE");

            this.m_redirectExeCommandManager = new AppProcessRedirection();
            this.m_redirectExeCommandManager.FilePath = this.FilePath;

            //step.1 : retrieve clock commander tool(ICC) capabilities
            clockCapabilities = new IccClockCapabilities();
            // The tool counts as supported only if it exists and its "welmelio" query reports a status
            // line containing SUCCESS; the capability fields are not checked.
            if (!this.RetrieveClockCapabilities(ref clockCapabilities))
            {
                // IsSupported stays false, so Get returns 0 and a null range, and both Set
                // overloads return false without running the tool.
                return;
            }

            //step.2 : support Skylake Y family
            this.IsSupported = true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is supported.
        /// </summary>
        /// <value><c>true</c> if this instance is supported; otherwise, <c>false</c>.</value>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is exist.
        /// </summary>
        /// <value><c>true</c> if this instance is exist; otherwise, <c>false</c>.</value>
        public bool IsExist
        {
            get
            {
                bool existed = false;
                // A null, empty or blank path counts as missing without touching the file system.
                if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
                {
                    return existed;
                }
                // File.Exists returns false instead of throwing for an invalid path or a file it
                // cannot access.
                existed = File.Exists(this.FilePath);
                return existed;
            }
        }

        /// <summary>
        /// Gets the name of the mutex.
        /// </summary>
        /// <value>The name of the mutex.</value>
        public string MutexName { get; protected set; }

        /// <summary>
        /// Gets the specified p clock value.
        /// </summary>
        /// <param name="pClockValue">The p clock value.</param>
        /// <param name="pClockRange">The p clock range.</param>
        public void Get(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            IccClockSettings currentClockSettings = null;
            // On every early return the caller gets 0 and a null range, so callers must check
            // pClockRange for null.
            pClockValue = 0;
            pClockRange = null;

            if (!this.IsSupported)
            {
                return;
            }

            //step.1 : retrieve clock commander tool(CCT) base clock settings
            currentClockSettings = new IccClockSettings();
            // Get has no try block, so an exception thrown while parsing the settings reaches the
            // caller.
            if (!this.RetrieveClockSettings(ref currentClockSettings))
            {
                return;
            }

            //step.2 : update to module capabilities data
            if (m_clockSettings == null)
            {
                m_clockSettings = new IccClockSettings();
            }
            // The clone replaces the cache. MemberwiseClone is shallow, so the cached copy shares
            // its ssc object with currentClockSettings.
            m_clockSettings = currentClockSettings.Clone() as IccClockSettings;

            pClockRange = new IccBaseClockRanges();
            // Min and max become whole MHz, so MaxFrequency 170000000 gives 170. Default, step and
            // precision are fixed by the converter.
            IccClockSettingsConvertor.To(currentClockSettings, ref pClockRange);
            // The reported clock comes from UserFrequency, not Frequency; a UserFrequency of 0
            // reports 0.
            IccClockSettingsConvertor.ToBaseClock(currentClockSettings, out pClockValue);
        }

        /// <summary>
        /// Sets the specified clock value.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns><c>true</c> if set complete, <c>false</c> otherwise.</returns>
        public bool Set(float clockValue)
        {
            bool setCommandResult = false;
            if (!this.IsSupported)
            {
                return setCommandResult;
            }

            // With nothing cached, the settings are read now so the current spread spectrum
            // percent can be sent unchanged with the new clock.
            if (this.m_clockSettings == null)
            {
                IccClockSettings clockSettings = new IccClockSettings();
                try
                {
                    // Unlike Get, this read is wrapped so a parsing exception becomes false
                    // instead of escaping.
                    setCommandResult = this.RetrieveClockSettings(ref clockSettings);
                }
                catch
                {
                    setCommandResult = false;
                }
                if (!setCommandResult)
                {
                    return setCommandResult;
                }
                this.m_clockSettings = clockSettings;
            }
            // Only the clock changes; the percent is the one from the last read, and the overload
            // below still clamps it.
            setCommandResult = this.Set(clockValue, m_clockSettings.ssc.Percent);
            return setCommandResult;
        }

        /// <summary>
        /// Sets the specified clock value.
        /// </summary>
        /// <param name="clockValue">The new base clock value.</param>
        /// <param name="sscPercent">The spread spectrum percent.</param>
        /// <returns><c>true</c> if set complete, <c>false</c> otherwise.</returns>
        public bool Set(float clockValue, uint sscPercent)
        {
            bool setCommandResult = false;
            uint newBaseClockValue = 0;
            uint newSpreadSpectrumPercent = 0;
            string newCommandText = string.Empty;
            string pStandardOutputText = string.Empty;
            string pStandardErrorText = string.Empty;

            if (!this.IsSupported)
            {
                return setCommandResult;
            }

            try
            {
                //step.1 : verify spread spectrum percent value
                this.VerifySscPercent(sscPercent, out newSpreadSpectrumPercent);

                //step.2 : convert base clock format
                IccClockSettingsConvertor.ToBaseClock(clockValue, out newBaseClockValue);
                // The converter turns MHz into Hz, so 100.5 becomes 100500000. An input of 0
                // yields 0 and stops here without running the tool. A negative input makes the
                // converter throw, and the catch turns that into false.
                if (newBaseClockValue == 0)
                {
                    return setCommandResult;
                }

                //step.3 : set base clock command
                newCommandText = string.Format("sc BCLK {0} {1}", newBaseClockValue, newSpreadSpectrumPercent);
                // The sent text is "sc BCLK", the Hz value and the clamped percent, for example
                // "sc BCLK 100500000 0".
                setCommandResult = this.StartCommand( newCommandText, out pStandardOutputText, out pStandardErrorText);
                if (!setCommandResult)
                {
                    return setCommandResult;
                }
                // StartCommand already required SUCCESS in this same output; the result of this
                // check is what the caller receives.
                setCommandResult = this.CheckSuccess(pStandardOutputText);
            }
            catch
            {
                setCommandResult = false;
            }
            return setCommandResult;
        }

        /// <summary>
        /// Verifies the ssc percent.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <param name="destinationData">The destination data.</param>
        private void VerifySscPercent(uint sourceData, out uint destinationData)
        {
            // Starts as a pass-through: if the settings cannot be read, the requested percent is
            // sent without clamping.
            destinationData = sourceData;
            if (this.m_clockSettings == null)
            {
                IccClockSettings clockSettings = new IccClockSettings();
                if (!this.RetrieveClockSettings(ref clockSettings))
                {
                    return;
                }
                this.m_clockSettings = clockSettings;
            }
            // Clamp example: a request of 5 with MaxPercent 2 sends 2. If the output had no max
            // percent field, MaxPercent is 0 and any nonzero request is sent as 0.
            if (sourceData > this.m_clockSettings.ssc.MaxPercent)
            {
                destinationData = this.m_clockSettings.ssc.MaxPercent;
            }
        }

        #region + Conventional Private Methods +
        /// <summary>
        /// Retrieves the clock capabilities.
        /// </summary>
        /// <param name="pCurrentClockCapabilities">The p current clock capabilities.</param>
        /// <returns><c>true</c> if retrieve complete, <c>false</c> otherwise.</returns>
        private bool RetrieveClockCapabilities(ref IccClockCapabilities pCurrentClockCapabilities)
        {
            bool retrieveCompleted = false;
            string pStandardOutputText = string.Empty;
            string pStandardErrorText = string.Empty;

            int totalLines = 0;
            uint currentValue = 0;
            string stringTemp = string.Empty;
            string currentItem = string.Empty;

            try
            {
                // A false result here means the tool is missing, the run threw, or the output
                // lacked the status line or SUCCESS.
                retrieveCompleted = this.StartCommand("welmelio", out pStandardOutputText, out pStandardErrorText);
                if (!retrieveCompleted)
                {
                    return retrieveCompleted;
                }
                // Lines are split on Environment.NewLine, so output whose lines end in a bare '\n'
                // stays one line and matches no field.
                string[] splitedOutputText = pStandardOutputText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                if (splitedOutputText.Count() == 0)
                {
                    return retrieveCompleted;
                }

                totalLines = splitedOutputText.Count();
                for (int i = 0; i < totalLines; i++)
                {
                    if (string.IsNullOrEmpty(splitedOutputText[i]) ||
                        string.IsNullOrWhiteSpace(splitedOutputText[i]) ||
                        splitedOutputText[i].Contains("HECI CMD Status") ||
                        splitedOutputText[i].IndexOf("Intel") == 0 ||
                        splitedOutputText[i].IndexOf("Copyright") == 0)
                    {
                        continue;
                    }

                    // A line with a colon is read only as a "name: value" pair; only lines with no
                    // colon are tried as "name = value".
                    if (splitedOutputText[i].Contains(":"))
                    {
                        // Splitting happens at every colon, so a value that itself contains a
                        // colon keeps only the text before that colon.
                        string[] splitStringTemp = splitedOutputText[i].Split(new string[] { ":" }, StringSplitOptions.None);
                        if (splitStringTemp.Count() < 2)
                        {
                            continue;
                        }
                        currentItem = splitStringTemp[0].Trim();

                        // Names match case-insensitively under the invariant culture. Unknown
                        // names are ignored, and a value that fails to parse leaves its field
                        // unchanged.
                        if (string.Compare(currentItem, "HW Product Family", true, CultureInfo.InvariantCulture) == 0)
                        {
                            pCurrentClockCapabilities.HWProductFamily = splitStringTemp[1].Trim();
                        }
                        else if (string.Compare(currentItem, "HW Stepping", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            // Stepping is hexadecimal: "0x1A" and "1A" both give 26 through
                            // CallTryParse.
                            if(this.CallTryParse(stringTemp, NumberStyles.HexNumber, out currentValue))
                            {
                                pCurrentClockCapabilities.HWStepping = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "FW Version Major", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            // Version parts are plain decimal and are parsed under the current
                            // culture.
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.FWVersionMajor = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "FW Version Minor", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.FWVersionMinor = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "FW Version Hotfix", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.FWVersionHotfix = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "FW Version Build", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.FWVersionBuild = currentValue;
                            }
                        }
                    }
                    else if (splitedOutputText[i].Contains("="))
                    {
                        string[] splitStringTemp = splitedOutputText[i].Split(new string[] { "=" }, StringSplitOptions.None);
                        if (splitStringTemp.Count() < 2)
                        {
                            continue;
                        }
                        currentItem = splitStringTemp[0].Trim();

                        if (string.Compare(currentItem, "Total Number Clocks", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.TotalNumberClocks = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "Configurable Clocks", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (uint.TryParse(stringTemp, out currentValue))
                            {
                                pCurrentClockCapabilities.ConfigurableClocks = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "icc_boot_status_report", true, CultureInfo.InvariantCulture) == 0)
                        {
                            stringTemp = splitStringTemp[1].Trim();
                            if (this.CallTryParse(stringTemp, NumberStyles.HexNumber, out currentValue))
                            {
                                pCurrentClockCapabilities.icc_boot_status_report = currentValue;
                            }
                        }
                        else if (string.Compare(currentItem, "ICC HW SKU", true, CultureInfo.InvariantCulture) == 0)
                        {
                            pCurrentClockCapabilities.ICCHWSKU = splitStringTemp[1].Trim();
                        }
                        else if (string.Compare(currentItem, "ICC Boot Status Invalidation Reason", true, CultureInfo.InvariantCulture) == 0)
                        {
                            pCurrentClockCapabilities.ICCBootStatusInvalidationReason = splitStringTemp[1].Trim();
                        }
                        else if (currentItem.IndexOf("debugflags[") == 0)
                        {
                            // Every line named "debugflags[...]" appends its value, so the list
                            // follows output order and keeps duplicates.
                            stringTemp = splitStringTemp[1].Trim();
                            if (this.CallTryParse(stringTemp, NumberStyles.HexNumber, out currentValue))
                            {
                                pCurrentClockCapabilities.DebugFlags.Add(currentValue);
                            }
                        }
                    }
                }
                // Reaching the end counts as success even if no field matched; the constructor
                // does not inspect the fields.
                retrieveCompleted = true;
            }
            catch
            {
                // Any exception during the run or the parsing reports failure, so the constructor
                // leaves IsSupported false.
                retrieveCompleted = false;
            }
            return retrieveCompleted;
        }

        /// <summary>
        /// Retrieves the clock settings.
        /// </summary>
        /// <param name="pCurrentClockSettings">The p current clock settings.</param>
        /// <returns><c>true</c> if retrieve completed, <c>false</c> otherwise.</returns>
        private bool RetrieveClockSettings(ref IccClockSettings pCurrentClockSettings)
        {
            bool retrieveCompleted = false;
            string pStandardOutputText = string.Empty;
            string pStandardErrorText = string.Empty;

            int totalLines = 0;
            uint currentValue = 0;
            string stringTemp = string.Empty;
            string currentItem = string.Empty;

            // Nothing here catches exceptions: a failure from Convert.ToUInt32 below reaches
            // whichever caller started the read.
            retrieveCompleted = this.StartCommand("gc bclk current", out pStandardOutputText, out pStandardErrorText);
            if (!retrieveCompleted)
            {
                return retrieveCompleted;
            }

            string[] splitedOutputText = pStandardOutputText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            if (splitedOutputText.Count() == 0)
            {
                return retrieveCompleted;
            }

            totalLines = splitedOutputText.Count();
            for (int i = 0; i < totalLines; i++)
            {
                // Only "name = value" lines carry settings; lines without '=' and the status line
                // are skipped.
                if (string.IsNullOrEmpty(splitedOutputText[i]) ||
                    string.IsNullOrWhiteSpace(splitedOutputText[i]) ||
                    !splitedOutputText[i].Contains("=") ||
                    splitedOutputText[i].Contains("HECI CMD Status"))
                {
                    continue;
                }

                string[] splitStringTemp = splitedOutputText[i].Split(new string[] { "=" }, StringSplitOptions.None);
                if (splitStringTemp.Count() < 2)
                {
                    continue;
                }
                // The "HZ" match is case-sensitive. When it matches, the first space-separated
                // token is taken, so " 100000000 HZ" gives "100000000".
                if (splitStringTemp[1].Contains("HZ"))
                {
                    stringTemp = splitStringTemp[1].Trim().Split(new string[] { " " }, StringSplitOptions.None)[0];
                }
                else
                {
                    // This value is left untrimmed; uint.TryParse with its default style still
                    // accepts leading and trailing white space.
                    stringTemp = splitStringTemp[1];
                }

                if (stringTemp.Contains("0x"))
                {
                    // A value containing "0x" is read as hexadecimal, and Convert.ToUInt32 accepts
                    // the prefix, so "0x3" gives 3. Non-hex text throws FormatException.
                    currentValue = Convert.ToUInt32(stringTemp.Trim(), 16);
                }
                else if (!uint.TryParse(stringTemp, out currentValue))
                {
                    continue;
                }

                // The value is parsed before the name is checked, so a line with a valid number
                // but a blank name is still skipped.
                if (string.IsNullOrEmpty(splitStringTemp[0]) ||
                    string.IsNullOrWhiteSpace(splitStringTemp[0]))
                {
                    continue;
                }
                currentItem = splitStringTemp[0].Trim();

                // Names match case-insensitively. The three "ssc" names fill the nested ssc
                // object, and a later duplicate line overwrites an earlier value.
                if (string.Compare(currentItem, "frequency", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.Frequency = currentValue;
                }
                else if (string.Compare(currentItem, "user frequency", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.UserFrequency = currentValue;
                }
                else if (string.Compare(currentItem, "max frequency", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.MaxFrequency = currentValue;
                }
                else if (string.Compare(currentItem, "min frequency", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.MinFrequency = currentValue;
                }
                else if (string.Compare(currentItem, "ssc mode", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.ssc.Mode = currentValue;
                }
                else if (string.Compare(currentItem, "ssc percent", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.ssc.Percent = currentValue;
                }
                else if (string.Compare(currentItem, "max ssc percent", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.ssc.MaxPercent = currentValue;
                }
                else if (string.Compare(currentItem, "current flags", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.CurrentFlags = currentValue;
                }
                else if (string.Compare(currentItem, "support flags", true, CultureInfo.InvariantCulture) == 0)
                {
                    pCurrentClockSettings.SupportFlags = currentValue;
                }
            }
            // True even when nothing matched, which leaves every field at 0.
            retrieveCompleted = true;
            return retrieveCompleted;
        }

        /// <summary>
        /// Checks the success.
        /// </summary>
        /// <param name="standardOutputText">The standard output text.</param>
        /// <returns><c>true</c> if command successed, <c>false</c> otherwise.</returns>
        private bool CheckSuccess(string standardOutputText)
        {
            bool successCommand = false;

            // Blank output never counts as success.
            if (string.IsNullOrEmpty(standardOutputText) || string.IsNullOrWhiteSpace(standardOutputText))
            {
                return successCommand; 
            }
            // The status line must appear somewhere; without it, even output containing SUCCESS
            // fails.
            if (standardOutputText.IndexOf("HECI CMD Status") == -1)
            {
                return successCommand;
            }
            // The case-sensitive "SUCCESS" may appear anywhere in the output and need not be on
            // the status line.
            successCommand = (standardOutputText.IndexOf("SUCCESS") >= 0);

            return successCommand;
        }

        /// <summary>
        /// Starts the command.
        /// </summary>
        /// <param name="commandArgument">The command argument.</param>
        /// <param name="pStandardOutputText">The p standard output text.</param>
        /// <param name="pStandardErrorText">The p standard error text.</param>
        /// <returns><c>true</c> if command execution successed, <c>false</c> otherwise.</returns>
        private bool StartCommand(string commandArgument, out string pStandardOutputText, out string pStandardErrorText)
        {
            bool successCommand = false;
            Mutex currentMutex = null;
            bool initiallyOwned = false;

            // Both outputs start empty so every early return hands callers an empty string, not
            // null.
            pStandardOutputText = string.Empty;
            pStandardErrorText = string.Empty;

            if (this.m_redirectExeCommandManager == null)
            {
                return successCommand;
            }

            if (!this.m_redirectExeCommandManager.IsExist)
            {
                return successCommand;
            }
            
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) &&
                    !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // The mutex is created unowned and WaitOne then blocks with no timeout until
                    // any other holder releases it. A null return makes WaitOne throw, and the
                    // catch turns that into false.
                    currentMutex = this.CreateOrOpenExistingMutex(initiallyOwned, this.MutexName);
                    currentMutex.WaitOne();
                }
                this.m_redirectExeCommandManager.Start(true, commandArgument, out pStandardOutputText, out pStandardErrorText);
                successCommand = this.CheckSuccess(pStandardOutputText);
                if (!successCommand)
                {
                    // Returning from inside try still runs the finally block, so the mutex is
                    // released on this path too.
                    return successCommand;
                }
            }
            catch
            {
                successCommand = false;
            }
            finally
            {
                if (currentMutex != null)
                {
                    // ReleaseMutex runs on the thread that called WaitOne in this same method;
                    // Close then frees the handle.
                    currentMutex.ReleaseMutex();
                    currentMutex.Close();
                    currentMutex = null;
                }
            }
            return successCommand;
        }

        /// <summary>
        /// Call parse to convert string to unsigned integer.
        /// </summary>
        /// <param name="stringToConvert">The string to convert.</param>
        /// <param name="styles">A bitwise combination of the enumeration values that indicate the permitted format of s.</param>
        /// <param name="pCurrentValue">The current value after converting.</param>
        /// <returns><c>true</c> if converting completed, <c>false</c> otherwise.</returns>
        private bool CallTryParse(string stringToConvert, NumberStyles styles, out uint pCurrentValue)
        {
            bool convertSuccessed = false;
            pCurrentValue = 0;
            try
            {
                // A "0x" anywhere selects Convert.ToUInt32 with base 16, which ignores styles;
                // invalid hex throws and the catch returns false.
                if (stringToConvert.Contains("0x"))
                {
                    pCurrentValue = Convert.ToUInt32(stringToConvert.Trim(), 16);
                    convertSuccessed = true;
                }
                else
                {
                    CultureInfo ci;
                    // Only styles that allow a currency symbol select en-US. HexNumber does not
                    // allow one, so the calls in this file parse with the invariant culture.
                    if ((styles & NumberStyles.AllowCurrencySymbol) > 0) //workaround
                    {
                        ci = new CultureInfo("en-US");
                    }
                    else
                    {
                        ci = CultureInfo.InvariantCulture;
                    }

                    // Parses with the given style: "1A" with HexNumber gives 26. HexNumber rejects
                    // a "0x" prefix, which is why the branch above handles it.
                    convertSuccessed = uint.TryParse(stringToConvert, styles, ci, out pCurrentValue);
                }
            }
            catch
            {
                convertSuccessed = false;
            }
            return convertSuccessed;
        }

        /// <summary>
        /// Creates the or open existing mutex.
        /// </summary>
        /// <param name="initiallyOwned">if set to <c>true</c> [initially owned].</param>
        /// <param name="name">The name.</param>
        /// <returns>Mutex.</returns>
        private Mutex CreateOrOpenExistingMutex(bool initiallyOwned, string name)
        {
            Mutex mutex = null;

            try
            {
                // Creates the named mutex or opens it if it already exists; an existing mutex the
                // caller may not fully access raises UnauthorizedAccessException.
                mutex = new Mutex(initiallyOwned, name); 
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    // If opening also fails, mutex stays null and that null is returned.
                    mutex = Mutex.OpenExisting(name);
                }
                catch (Exception)
                {
                }
            }
            return mutex;
        }
        #endregion
    }
}
