/*
 * Carries descriptive processor data as a plain settable record with no logic: identity and naming
 * text, identification and cache fields, clock figures, and counts of cores and threads.
 */
using System;

namespace Norrano.ComputerSystemHardware.Processor
{
    public class CPUInfo
    {
        #region PROPERTIES

        public string Name { get; set; }
        public string NameString { get; set; }
        public string Nickname { get; set; }
        public string CodeName { get; set; }
        public string Technology { get; set; }
        public string Package { get; set; }
        public string SerialNumber { get; set; }
        public string Type { get; set; }
        public string Brand { get; set; }

        #region CPUID

        public string Family { get; set; }
        public string Model { get; set; }
        public string Stepping { get; set; }
        public string Familyext { get; set; }
        public string Modelext { get; set; }
        public string Rev { get; set; }

        public string L1Data { get; set; }
        public string L1Instruction { get; set; }
        public string L2Data { get; set; }
        public string L3Data { get; set; }
        public string Instruction { get; set; }
        #endregion

        /// <summary>
        /// Clock figures are kept here as strings, while CPUClockInfo holds the same four names as
        /// doubles; nothing shown converts between them.
        /// </summary>
        public string Freq { get; set; }
        public string FSB { get; set; }
        public string SystemBus { get; set; }
        public string Ratio { get; set; }

        public string Power { get; set; }
        /// <summary>
        /// Core and Thread are the only numeric members; they default to zero when unset.
        /// </summary>
        public int Core { get; set; }
        public int Thread { get; set; }

        #endregion
    }
}
