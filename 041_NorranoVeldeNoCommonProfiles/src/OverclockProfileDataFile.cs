/*
 * Reads and writes overclock profile data as an XML file at FilePath, which is the only state the
 * instance holds. Every Read overload ends in one of two private RetrieveConfigData methods: one
 * fills separate category lists and the other fills a single flat list. Read overloads without a
 * compatibility output pass true to skip the check and throw away its result, while those with
 * only an out flag pass false to enforce it. The categorised Write overloads substitute empty
 * lists for the categories they lack and end in the seven-list Write. That Write, like the
 * flat-list Write, builds the XML with GenerateXmlContent, saves it beside the target and then
 * moves it into place. FilePath must be set to a non-blank path before any Read or Write, or they
 * throw FileNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

namespace Norrano.VeldeNo.Common.Profiles
{
    /// <summary>
    /// This class is an implementation of <see cref="Common.Profiles.OverclockProfileDataAccessBase"/> and provides
    /// I/O operations on files.
    /// </summary>
    internal class OverclockProfileDataFile : OverclockProfileDataAccessBase
    {
        /// <summary>
        /// Initialize the class instance.
        /// </summary>
        public OverclockProfileDataFile()
            : base()
        {
            // With an empty path, Exists reports false and every Read and Write throws
            // FileNotFoundException until FilePath is assigned.
            this.FilePath = string.Empty;
        }

        /// <summary>
        /// Initialize the class instance with indicated profile file path.
        /// </summary>
        /// <param name="filePath">Profile file path.</param>
        public OverclockProfileDataFile(string filePath) 
            : base()
        {
            // The path is not checked here; a null value passes the IsNullOrEmpty guards in Read
            // and Write as FileNotFoundException, but makes Exists throw NullReferenceException.
            this.FilePath = filePath;
        }

        /// <summary>
        /// Path of the overclock profile file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Check whether the specified overclock profile file exists.
        /// </summary>
        public override bool Exists
        {
            get
            {
                // Length is read directly, so unlike the Read and Write guards this needs FilePath
                // to be non-null; a whitespace-only path gets past this test and goes to
                // File.Exists.
                if (this.FilePath.Length == 0)
                {
                    return false;
                }

                // Only the presence of the file is tested; its content is not checked, so Read can
                // still fail to parse a file for which this returns true.
                return File.Exists(this.FilePath);
            }
        }

        /// <summary>
        /// Read XML file and update data, structure from 7.0.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas)
        {
            // The compatibility result is discarded, and true is passed as the ignore flag, so a
            // profile whose root fails CheckRootAttribute is still loaded into the lists.
            bool bIsCompatibleProfile = false;

            // The four-list form goes through a private overload that adds throwaway power-limit
            // and uncore lists, so any such entries in the file are parsed and then dropped.
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, true, out bIsCompatibleProfile);
        }

        /// <summary>
        /// Read XML file and update data, structure from 7.0.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas)
        {
            bool bIsCompatibleProfile = false;

            // Uncore entries in the file go into a local list created by the private five-list
            // overload and are lost.
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas,
                ref pPowerLimitDatas, true, out bIsCompatibleProfile);
        }
        
        /// <summary>
        /// Read XML file and update data, structure from 9.0.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, 
            ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas)
        {
            bool bIsCompatibleProfile = false;

            // All six category lists reach the main RetrieveConfigData directly, so nothing read
            // from the file is dropped.
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas,ref pUncoreDatas,
                true, out bIsCompatibleProfile);
        }

        public override void Read(ref List<OverclockProfileData> pAllDatas)
        {
            bool bIsCompatibleProfile = false;
            // The flat-list path clears pAllDatas and fills it with every entry from the root,
            // with the compatibility check ignored.
            RetrieveConfigData(ref pAllDatas, true, out bIsCompatibleProfile);
        }

        /// <summary>
        /// Read XML file, optionally ignoring product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, bool bIgnoreCompatibleCheck,
            out bool pbCompatibleProfile)
        {
            // The caller chooses whether an incompatible file is still loaded; pbCompatibleProfile
            // reports the check either way.
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas,
                bIgnoreCompatibleCheck, out pbCompatibleProfile);
        }

        /// <summary>
        /// Read XML file, optionally ignoring product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, 
            bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, 
                bIgnoreCompatibleCheck, out pbCompatibleProfile);
        }

        /// <summary>
        /// Read XML file, optionally ignoring product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
           ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, 
            ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas,
                bIgnoreCompatibleCheck, out pbCompatibleProfile);
        }


        /// <summary>
        /// Read XML file and update data with product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, out bool pbCompatibleProfile)
        {
            // Passing false enforces the check: for an incompatible file the lists come back
            // cleared and empty and pbCompatibleProfile is false.
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, false, out pbCompatibleProfile);
        }

        /// <summary>
        /// Read XML file and update data with product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, 
            out bool pbCompatibleProfile)
        {
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, false, out pbCompatibleProfile);
        }

        /// <summary>
        /// Read XML file and update data with product compatibility checks.
        /// </summary>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas,
            ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, 
            ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas ,out bool pbCompatibleProfile)
        {
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, false, out pbCompatibleProfile);
        }

        public override void Read(ref List<OverclockProfileData> pAllDatas, out bool pbCompatibleProfile)
        {
            // Same enforcement as the categorised forms; an incompatible file leaves pAllDatas
            // empty.
            this.RetrieveConfigData(ref pAllDatas, false, out pbCompatibleProfile);
        }

        /// <summary>
        /// Write cores/frequency/graphic/voltage profile data into file.
        /// </summary>
        public override void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas,
            ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas)
        {
            try
            {
                // An empty list gives GenerateXmlContent no power-limit entries, so the saved
                // profile has no power-limit data.
                List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();
                this.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch
            {
                // The bare throw rethrows the original exception with its stack trace; the
                // try/catch adds no handling.
                throw;
            }
        }

        /// <summary>
        /// Write cores/frequency/graphic/voltage/power limit profile data into file.
        /// </summary>
        public override void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas)
        {
            List<OverclockProfileData> uncoreDatas = new List<OverclockProfileData>();
            // A fresh empty uncore list is passed, so profiles written through this overload carry
            // no uncore entries.
            Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
        }

        public override void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
            XElement profile = null;

            // IsNullOrWhiteSpace already covers the null and empty cases, so a path such as "   "
            // is rejected here before any list is examined.
            if (string.IsNullOrEmpty(this.FilePath)|| string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // Graphic, power-limit and uncore lists may be empty, but cores, frequency and voltage
            // each need at least one entry; otherwise ArgumentException is thrown and nothing is
            // written.
            if (coresDatas.Count == 0 || frequencyDatas.Count == 0 || voltageDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                // The profile is built entirely in memory before any file is touched, so a failure
                // here leaves the existing file as it was.
                GenerateXmlContent(profileIndex, coresDatas, frequencyDatas, graphicDatas, voltageDatas, powerLimitDatas, uncoreDatas, out profile);

                // XML creation failed if profile is null. Let's return immediately.
                if (profile == null)
                {
                    // Returning without an exception means a null profile silently leaves the file
                    // on disk unchanged.
                    return;
                }

                // The profile is saved to a temporary file first; the existing file is deleted
                // only after that succeeded.
                profile.Save(this.FilePath + ".tmp");
                // File.Move(string, string) throws if the destination exists, so the old profile
                // has to be deleted before the move; for FilePath "p.xml" the steps are save
                // "p.xml.tmp", delete "p.xml", move "p.xml.tmp" to "p.xml".
                if (File.Exists(this.FilePath))
                {
                    File.Delete(this.FilePath);
                }
                // After the move, only the new profile remains at FilePath and the ".tmp" file no
                // longer exists.
                File.Move(this.FilePath + ".tmp", this.FilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the categorised write, this overload does not check the list's count, so an empty
        /// allDatas still reaches GenerateXmlContent.
        /// </summary>
        public override void Write(int profileIndex, ref List<OverclockProfileData> allDatas)
        {
            XElement profile = null;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            try
            {
                // Same save as the categorised write, with every entry under one root.
                GenerateXmlContent(profileIndex, allDatas, out profile);
                // As in the categorised write, a null result returns quietly and leaves the
                // existing file untouched.
                if (profile == null)
                {
                    return;
                }

                profile.Save(this.FilePath + ".tmp");
                // The old file is removed before the move for the same reason as in the
                // categorised write.
                if (File.Exists(this.FilePath))
                {
                    File.Delete(this.FilePath);
                }
                File.Move(this.FilePath + ".tmp", this.FilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Delete the profile file.
        /// </summary>
        public override void DeleteFile()
        {
            // A missing file or an empty path makes this a quiet no-op instead of an error.
            if (!this.Exists)
            {
                return;
            }

            File.Delete(this.FilePath);
        }

        /// <summary>
        /// Get overclock profile data from disk file.
        /// </summary>
        /// <param name="pCoresDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pFrequencyDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pGraphicDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pVoltageDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="bIgnoreCompatibleCheck">True if ignore compatible check.</param>
        /// <param name="pbCompatibleProfile">True if profile compatible.</param>
        private void RetrieveConfigData(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas,
            ref List<OverclockProfileData> pVoltageDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            // These local lists only satisfy the six-list signature; whatever the file holds for
            // these two categories is read into them and dropped on return.
            List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> uncoreDatas = new List<OverclockProfileData>();
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas,
                ref pVoltageDatas, ref powerLimitDatas, ref uncoreDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
        }

        private void RetrieveConfigData(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas,
            ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            // Only the uncore category is dropped by this overload.
            List<OverclockProfileData> uncoreDatas = new List<OverclockProfileData>();
            this.RetrieveConfigData(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas,
                ref pVoltageDatas, ref pPowerLimitDatas, ref uncoreDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
        }

        /// <summary>
        /// Get overclock profile data from disk file.
        /// </summary>
        /// <param name="pCoresDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pFrequencyDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pGraphicDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pVoltageDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pPowerLimitDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="pUncoreDatas">Pointer to <see cref="Norrano.VeldeNo.Common.Profiles.OverclockProfileData"/> structure.</param>
        /// <param name="bIgnoreCompatibleCheck">True if ignore compatible check.</param>
        /// <param name="pbCompatibleProfile">True if profile compatible.</param>
        private void RetrieveConfigData(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas,
            ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            XDocument xDoc = null;
            XElement profile = null;
            // The flag is set to false first so that the early return for an incompatible profile
            // reports false; if an exception is thrown, the caller never sees it.
            pbCompatibleProfile = false;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // Both path checks run before any list is cleared, so a bad or missing path leaves the
            // caller's lists as they were.
            if (!File.Exists(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // Lists are cleared before loading, so a parse failure or an incompatible profile
            // hands back empty lists, not stale data; clearing an empty list would also be
            // harmless.
            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            if (pPowerLimitDatas.Count > 0)
            {
                pPowerLimitDatas.Clear();
            }
            if (pUncoreDatas.Count > 0)
            {
                pUncoreDatas.Clear();
            }

            try
            {
                // The file is loaded as an XDocument only so that CheckRootAttribute can inspect
                // it; a malformed file throws here.
                xDoc = XDocument.Load(this.FilePath);
                pbCompatibleProfile = CheckRootAttribute(xDoc);

                // Worked cases: ignore true goes on whatever the check says; ignore false with a
                // compatible root goes on; ignore false with an incompatible root returns with the
                // lists empty.
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }

                // The file is parsed a second time, and XElement.Load returns its root element,
                // which UpdateOutputDataStructure walks to refill the six lists.
                profile = XElement.Load(this.FilePath);
                UpdateOutputDataStructure(profile, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas);
            }
            catch
            {
                // Load and parse exceptions go to the caller unchanged, after the lists have
                // already been cleared.
                throw;
            }
        }

        /// <summary>
        /// This is the flat counterpart of the categorised loader: the same path checks, clearing
        /// and compatibility gate, but with a single output list.
        /// </summary>
        private void RetrieveConfigData(ref List<OverclockProfileData> pAllDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            XDocument xDoc = null;
            XElement profile = null;
            pbCompatibleProfile = false;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }
            if (!File.Exists(this.FilePath))
            {
                throw new FileNotFoundException();
            }
            // pAllDatas is cleared before loading, so a failed or rejected read leaves it empty.
            if (pAllDatas.Count > 0)
            {
                pAllDatas.Clear();
            }
            try
            {
                xDoc = XDocument.Load(this.FilePath);
                pbCompatibleProfile = CheckRootAttribute(xDoc);

                // Same gate as the categorised loader: only an enforced check on an incompatible
                // root stops the load.
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }

                profile = XElement.Load(this.FilePath);
                // Every entry under the root goes into the one list, in whatever order
                // UpdateOutputDataStructure adds them.
                UpdateOutputDataStructure(profile, ref pAllDatas);
            }
            catch
            {
                throw;
            }
        }
    }
}
