/*
 * Holds the supported NAND entries in one list per vendor, as the object written to and read from
 * the support table file.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    public class NandFlashSupportTable : ICloneable
    {
        public NandFlashSupportTable()
        {
            Micron = new List<NandFlashInfo>();
            Samsung = new List<NandFlashInfo>();
        }
        
        public List<NandFlashInfo> Micron { get; set; }
        
        public List<NandFlashInfo> Samsung { get; set; }

        /// <summary>
        /// Clones each entry into fresh lists, so editing the copy's entries leaves this table's
        /// entries unchanged.
        /// </summary>
        public virtual object Clone()
        {
            NandFlashSupportTable newTable = new NandFlashSupportTable();

            foreach (NandFlashInfo tmp in Micron)
            {
                newTable.Micron.Add((NandFlashInfo)tmp.Clone());
            }
            
            foreach (NandFlashInfo tmp in Samsung)
            {
                newTable.Samsung.Add((NandFlashInfo)tmp.Clone());
            }
            
            return newTable;
        }
    }
}
