/*
 * Wraps a motherboard group number in a MotherboardGroupIdentificationBasicDescription and exposes
 * the platform, special-case and input counts decoded from it as read-only properties.
 * FanTachometerInputCount is the only value kept outside that description: it starts equal to
 * FanControlCount but can be set freely afterwards. Clone and Equals work only from the group
 * number and that tachometer count, since every other property is derived from the group number.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    [Serializable]
    public class EnvironmentControllerInfo : IEquatable<EnvironmentControllerInfo>
    {
        /// <summary>
        /// Built once in the constructor from the group number and never replaced, so all read-only
        /// properties below stay consistent with GroupNumber.
        /// </summary>
        private MotherboardGroupIdentificationBasicDescription m_groupNumber;

        /// <summary>
        /// Delegates with group number 0, so the counts come from however the description decodes a
        /// zero id.
        /// </summary>
        public EnvironmentControllerInfo()
            : this(0)
        {
        }

        public EnvironmentControllerInfo(ulong newGroupNumber)
        {
            m_groupNumber = new MotherboardGroupIdentificationBasicDescription(newGroupNumber);
            // Seeds the settable tachometer count from the decoded fan control count; after this
            // the two can diverge.
            FanTachometerInputCount = m_groupNumber.FanControlCount;
        }

        public ulong GroupNumber
        {
            get { return m_groupNumber.GroupNumber; }
        }

        public int PlatformNumber
        {
            get { return m_groupNumber.PlatformNumber; }
        }

        public int SpecialCaseNumber
        {
            get { return m_groupNumber.SpecialCaseNumber; }
        }

        public int FanControlCount
        {
            get { return m_groupNumber.FanControlCount; }
        }

        public int TemperatureInputCount
        {
            get { return m_groupNumber.TemperatureInputCount; }
        }

        public int FanTachometerInputCount
        {
            get;
            set;
        }

        public int VoltageInputCount
        {
            get { return m_groupNumber.VoltageInputCount; }
        }

        /// <summary>
        /// The constructor would reset the tachometer count to FanControlCount, so the copied value
        /// is assigned afterwards to keep a changed count.
        /// </summary>
        public virtual object Clone()
        {
            return new EnvironmentControllerInfo(this.GroupNumber)
            {
                FanTachometerInputCount = this.FanTachometerInputCount
            };
        }

        /// <summary>
        /// Compares only GroupNumber and FanTachometerInputCount; other must be non-null because
        /// its members are read without a check.
        /// </summary>
        public bool Equals(EnvironmentControllerInfo other)
        {
            bool bRest = false;

            if (this.GroupNumber != other.GroupNumber)
            {
                return bRest;
            }

            if (this.FanTachometerInputCount != other.FanTachometerInputCount)
            {
                return bRest;
            }

            bRest = true;
            return bRest;
        }
    }
}
