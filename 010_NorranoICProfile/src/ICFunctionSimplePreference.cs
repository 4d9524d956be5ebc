/*
 * Stores one T settings object per named group for an application, wrapping the same XML
 * ICFileStream group operations used for multi-item profiles. Add wraps the single object in a
 * one-element list, and ReadProfile unwraps the first element, so groups written here read back as
 * single values. Unlike ICFunctionPreference, construction does not validate or delete existing
 * files.
 */
using System.Collections.Generic;

namespace Norrano.IC.Profile
{
    public class ICFunctionSimplePreference<T>
    {
        public ICFunctionSimplePreference(ICAPPTypes appSelection)
        {
            FunctionSelection = appSelection;

            // With None, no stream exists and every method returns false or does nothing.
            if (appSelection != ICAPPTypes.None)
            {
                m_fileStreamer = new ICFileStream<T>(appSelection, ICDataFormats.XML);
            }
        }

        public bool IsSupported
        {
            get
            {
                if (m_fileStreamer == null)
                {
                    return false;
                }

                return m_fileStreamer.IsSupported;
            }
        }

        public ICAPPTypes FunctionSelection { get; private set; }

        /// <summary>
        /// Clears the caller's list first, so an unsupported instance returns it empty.
        /// </summary>
        public void Read(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            if (pUserConfiguration == null)
            {
                return;
            }

            if (pUserConfiguration.Count > 0)
            {
                pUserConfiguration.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            m_fileStreamer.GetGroup(ref pUserConfiguration);
        }

        /// <summary>
        /// A null config or an unsupported instance returns false without writing.
        /// </summary>
        public bool Add(ICFileInfoIndex newFileInfo, T newConfig)
        {
            bool wResult = false;
            List<T> wUserInformationTable = null;

            if (!IsSupported)
            {
                return wResult;
            }

            if (newConfig == null)
            {
                return wResult;
            }

            wUserInformationTable = new List<T>();
            wUserInformationTable.Add(newConfig);
            wResult = m_fileStreamer.AddGroup(newFileInfo, wUserInformationTable);

            return wResult;
        }

        /// <summary>
        /// destinationConfig is set to default first, so it stays default(T) on every failure path.
        /// Only the first stored item is returned, and the stream's result is passed through
        /// unchanged, so true can come back with default(T) when the profile is empty.
        /// </summary>
        public bool ReadProfile(ICFileInfoIndex sourceFileInfo, out T destinationConfig)
        {
            bool wResult = false;
            List<T> wUserConfigTable = null;

            destinationConfig = default(T);

            if (!IsSupported)
            {
                return wResult;
            }

            wUserConfigTable = new List<T>();

            wResult = m_fileStreamer.ReadProfile(sourceFileInfo, ref wUserConfigTable);

            if (wUserConfigTable.Count > 0)
            {
                destinationConfig = wUserConfigTable[0];
            }

            return wResult;
        }

        /// <summary>
        /// Delegates to the stream; returns false when unsupported.
        /// </summary>
        public bool UpdateGroup(ICFileInfoIndex sourceFileInfo)
        {
            bool wResult = false;

            if (!IsSupported)
            {
                return wResult;
            }

            wResult = m_fileStreamer.UpdateGroup(sourceFileInfo);

            return wResult;
        }

        public void RemoveGroup(ICFileInfoIndex sourceFileInfo)
        {
            ICFileInfoIndexManagement wFileInfoMgmt = null;

            if (!IsSupported)
            {
                return;
            }

            // The management instance only gates the call; removal is skipped when it is null or
            // unsupported.
            wFileInfoMgmt = ICFileInfoIndexManagement.CreateInstance(sourceFileInfo.APPIndex, ICDataFormats.XML);

            if (wFileInfoMgmt == null || !wFileInfoMgmt.IsSupported)
            {
                return;
            }

            m_fileStreamer.RemoveGroup(sourceFileInfo);
        }

        /// <summary>
        /// Copies the source group's items to destinationFileInfo; a failed read or an empty
        /// profile returns false and adds nothing.
        /// </summary>
        public bool CopyGroup(ICFileInfoIndex sourceFileInfo, ICFileInfoIndex destinationFileInfo)
        {
            bool wResult = false;
            ICFileInfoIndexManagement wFileInfoMgmt = null;
            List<T> wProfileTable = null;

            if (!IsSupported)
            {
                return wResult;
            }

            wFileInfoMgmt = ICFileInfoIndexManagement.CreateInstance(sourceFileInfo.APPIndex, ICDataFormats.XML);

            if (wFileInfoMgmt == null || !wFileInfoMgmt.IsSupported)
            {
                return wResult;
            }

            wProfileTable = new List<T>();
            wResult = m_fileStreamer.ReadProfile(sourceFileInfo, ref wProfileTable);

            if (!wResult)
            {
                return wResult;
            }

            if (wProfileTable.Count == 0)
            {
                wResult = false;
                return wResult;
            }

            wResult = m_fileStreamer.AddGroup(destinationFileInfo, wProfileTable);

            return wResult;
        }

        /// <summary>
        /// Null when the application is None.
        /// </summary>
        private ICFileStream<T> m_fileStreamer = null;
    }
}
