/*
 * Loads the support table once and answers which abbreviation a NAND ID string maps to. Instance
 * creates the parser on first access, and its constructor reads the table from file through
 * NandFlashHelp. Changes to the file after that are not seen by the shared instance.
 * ToAbbreviation searches the Micron list first, tries the Samsung list only when Micron gives no
 * usable Note, and returns null whenever nothing is found.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal class NandFlashSupportTableParser
    {
        private static NandFlashSupportTableParser m_instance;

        private NandFlashSupportTable m_supportTable;

        public NandFlashSupportTableParser()
        {
            m_supportTable = null;
            
            NandFlashHelp.ReadSupportTable(out m_supportTable);
        }

        public static NandFlashSupportTableParser Instance
        {
            get { return m_instance ?? (m_instance = new NandFlashSupportTableParser()); }
        }
        
        public NandFlashSupportTable SupportTable
        {
            get { return m_supportTable; }    
        }

        /// <summary>
        /// True means empty
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsEmpty()
        {
            // A null table, both lists null, or both lists empty all count as empty.
            bool result = true;
            
            if (this.SupportTable == null)
            {
                return result;
            }
            
            if (SupportTable.Micron == null && SupportTable.Samsung == null)
            {
                return result;
            }
            if (SupportTable.Micron.Count == 0 && SupportTable.Samsung.Count == 0)
            {
                return result;
            }

            result = false;
            
            return result;
        }
        
        public string ToAbbreviation(string targetNandFlashID)
        {
            string originalAbbreviation = null;

            if (string.IsNullOrEmpty(targetNandFlashID) || string.IsNullOrWhiteSpace(targetNandFlashID))
            {
                return originalAbbreviation;
            }
            if (IsEmpty())
            {
                return originalAbbreviation;
            }

            originalAbbreviation = ToAbbreviation(m_supportTable.Micron, targetNandFlashID);

            // A Micron match with an empty or whitespace Note is treated as no match, so the
            // Samsung list is searched next.
            if (!string.IsNullOrEmpty(originalAbbreviation) && !string.IsNullOrWhiteSpace(originalAbbreviation))
            {
                return originalAbbreviation;
            }
            
            originalAbbreviation = ToAbbreviation(m_supportTable.Samsung, targetNandFlashID);

            return originalAbbreviation;
        }
        
        private string ToAbbreviation(List<NandFlashInfo> sourceInfos, string targetNandFlashID)
        {
            string originalAbbreviation = null;
            int index = -1;

            index = NandFlashInfo.IndexOf(sourceInfos, targetNandFlashID);

            if (index == -1)
            {
                return originalAbbreviation;
            }

            // The Note of the first matching entry is the abbreviation. For example, "2C C3 08 32
            // EA 30 00 00" in the generated sample data gives "B47R".
            originalAbbreviation = sourceInfos[index].Note;
            
            return originalAbbreviation;
        }
    }
}
