/*
 * Keeps a list of offsets indexed by fan control number and turns a fan index into its offset. The
 * list is created once in the constructor and is not replaced afterwards. Assigning Fan copies the
 * given values into that same list through ITEDataConverter, and Clear empties it in place. A list
 * reference taken from the Fan getter therefore keeps showing later assignments and clears.
 */
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    public class ITEAutoFanStopSpaceOffset
    {
        /// <summary>
        /// Position in this list is the fan control index and each entry is that fan's offset. The
        /// constructor sets it, and after that CopyValue and Clear only change its contents.
        /// </summary>
        private List<int> m_fanStopParameterOffsets;

        /// <summary>
        /// 
        /// </summary>
        public ITEAutoFanStopSpaceOffset()
        {
            // The field has no initializer, so this check always passes and a fresh empty list is
            // always created.
            if (m_fanStopParameterOffsets == null)
            {
                m_fanStopParameterOffsets = new List<int>();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<int> Fan
        {
            get
            {
                // The backing list is set in the constructor and never reassigned, so callers get
                // the live list, not a copy.
                if (m_fanStopParameterOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_fanStopParameterOffsets;
                }
            }
            set
            {
                // Replaces the contents rather than the list object. Assigning the list back to
                // itself changes nothing.
                ITEDataConverter.CopyValue(value, ref m_fanStopParameterOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        public int To(int fanControlIndex)
        {
            // -1 means no entry, which lets a caller tell a missing fan apart from a real offset
            // of 0.
            int targetRAMOffset = -1;
            int numOfConfigurations = 0;

            numOfConfigurations = m_fanStopParameterOffsets.Count;

            // With offsets {0x10, 0x20}, To(1) returns 0x20, while To(2) or any call on an empty
            // list returns -1.
            if (numOfConfigurations > 0 &&
                fanControlIndex < numOfConfigurations)
            {
                targetRAMOffset = m_fanStopParameterOffsets[fanControlIndex];
            }

            return targetRAMOffset;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            // Empties the list but keeps the same list object.
            if (m_fanStopParameterOffsets.Count > 0)
            {
                m_fanStopParameterOffsets.Clear();
            }
        }
    }
}
