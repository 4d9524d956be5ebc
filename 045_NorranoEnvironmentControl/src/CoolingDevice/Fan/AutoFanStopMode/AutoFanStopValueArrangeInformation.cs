/*
 * Holds a fan count and keeps a derived arrange type in step with it, while still letting
 * ArrangeType be set on its own. Clone copies both values and Equals compares both.
 */
using System;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// Auto fan stop mode value arrange special type
    /// </summary>
    internal class AutoFanStopValueArrangeInformation : IEquatable<AutoFanStopValueArrangeInformation>
    {
        private int m_count;

        #region Constructor & Deconstructor

        public AutoFanStopValueArrangeInformation()
        {
            // m_count already starts at 0, so this assignment returns early and ArrangeType keeps
            // its default enum value instead of being mapped.
            Count = 0;
        }

        #endregion

        #region Property

        public int Count
        {
            get { return m_count; }
            set
            {
                // Skipping unchanged values also means that a separately assigned ArrangeType
                // survives when the same Count is set again.
                if (m_count == value)
                    return;

                m_count = value;
                ArrangeType = To(m_count);
            }
        }

        public AutoFanStopValueArrangeTypes ArrangeType { set; get; }

        #endregion

        #region Clone

        public virtual object Clone()
        {
            AutoFanStopValueArrangeInformation clone = new AutoFanStopValueArrangeInformation();
            clone.Count = this.Count;
            // Copied after Count because ArrangeType may differ from what the count maps to.
            clone.ArrangeType = this.ArrangeType;
            return clone;
        }

        #endregion

        #region interface IEquatable

        public bool Equals(AutoFanStopValueArrangeInformation other)
        {
            bool bEqualFlag = false;

            if (Count != other.Count)
                return bEqualFlag;

            if (ArrangeType != other.ArrangeType)
                return bEqualFlag;

            bEqualFlag = true;

            return bEqualFlag;
        }

        #endregion

        #region Private Access Method (Internal)

        private AutoFanStopValueArrangeTypes To(int newCount)
        {
            // Unmapped counts fall back to this type; for example, a Count of 12 or 0 yields
            // Front8Back2.
            AutoFanStopValueArrangeTypes newArrangeType = AutoFanStopValueArrangeTypes.Front8Back2;

            switch (newCount)
            {
                case 10:
                    newArrangeType = AutoFanStopValueArrangeTypes.Front8Back2;
                    break;
                case 11:
                    newArrangeType = AutoFanStopValueArrangeTypes.Front9Back2;
                    break;
            }

            return newArrangeType;
        }
        #endregion
    }
}
