/*
 * Wraps one IT8XXXFinder, created in the constructor with its version 2 type, to switch the
 * secondary smart fan control on or off and to read the firmware and smart fan versions. The
 * switch and version methods return false or zeros when the finder is null. Each version is read
 * from the finder once, kept as a "major.minor" string and parsed back on later calls. The group
 * number comes from the Intel motherboard group identifier and is kept once it is nonzero.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    [System.Serializable]
    public class SmartFanEmbeddedControlSwitch : ISmartFanEmbeddedControlSwitch
    {
        /// <summary>
        /// Every hardware call goes through this finder. The null checks below make each such
        /// method return false or zeros if the finder is missing.
        /// </summary>
        private IT8XXXFinder m_iteFinder = null;
        /// <summary>
        /// Empty means not read yet. After the first read it holds text such as "1.4", so the
        /// finder is not asked again.
        /// </summary>
        private string m_firmwareVersion = string.Empty;
        private string m_smartFanVersion = string.Empty;

        /// <summary>
        /// Zero means not fetched yet, so a lookup that yields zero is repeated on every call.
        /// </summary>
        private ulong m_groupNumber = 0;

        public SmartFanEmbeddedControlSwitch() 
        {
            m_iteFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.IT8XXXFinderVersion2);
            m_firmwareVersion = string.Empty;
            m_smartFanVersion = string.Empty;

            m_groupNumber = 0;
        }

        public bool Enable(bool bEnable)
        {
            bool bRtnValue = false;

            if (null == m_iteFinder)
            {
                return bRtnValue;
            }

            bRtnValue = m_iteFinder.EnableSmartFanControl4Secondary(bEnable);

            return bRtnValue;
        }

        public bool IsEnable()
        {
            bool bRtnValue = false;

            if (null == m_iteFinder)
            {
                return bRtnValue;
            }

            bRtnValue = m_iteFinder.IsEnableSmartFanControl4Secondary();

            return bRtnValue;
        }

        public void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;

            if (null == m_iteFinder)
            {
                return;
            }

            // On the first call the finder is asked and the result is cached; for example, 2 and
            // 10 become "2.10". System.Version throws if either number is negative.
            if (string.IsNullOrEmpty(m_firmwareVersion) || string.IsNullOrWhiteSpace(m_firmwareVersion))
            {
                m_iteFinder.GetFirmwareVersion(out majorVersion, out minorVersion);

                m_firmwareVersion = new System.Version(majorVersion, minorVersion).ToString();
            }
            else
            {
                System.Version aVersion;

                // Parsing the cached string recovers the same pair. If parsing fails, the zeros
                // set above stay.
                if (System.Version.TryParse(m_firmwareVersion, out aVersion))
                {
                    majorVersion = aVersion.Major;
                    minorVersion = aVersion.Minor;
                }
            }
        }

        public void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;

            if (null == m_iteFinder)
            {
                return;
            }

            if (string.IsNullOrEmpty(m_smartFanVersion) || string.IsNullOrWhiteSpace(m_smartFanVersion))
            {
                // The finder sets both numbers (out parameters), replacing the zeros set above.
                m_iteFinder.GetSmartFanVersion(out majorVersion, out minorVersion);

                m_smartFanVersion = new System.Version(majorVersion, minorVersion).ToString();
            }
            else
            {
                System.Version aVersion;

                if (System.Version.TryParse(m_smartFanVersion, out aVersion))
                {
                    majorVersion = aVersion.Major;
                    minorVersion = aVersion.Minor;
                }
            }
        }

        public void GetGroupNumber(out ulong pGroupNumber)
        {
            pGroupNumber = 0;

            // The cache is filled only from the identifier's result, so the value passed back
            // equals whatever the lookup produced.
            if (0 == m_groupNumber)
            {
                Mainboard.GroupNumber.Intel.MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out pGroupNumber);
                m_groupNumber = pGroupNumber;
            }
            else
            {
                pGroupNumber = m_groupNumber;
            }
        }
    }
}
