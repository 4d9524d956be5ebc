/*
 * Builds sample NAND support entries, and reads or writes the support table file through
 * NandFlashSupportTableStream. ReadSupportTable is the read path the parser's constructor uses. It
 * resolves the fixed file location, returns null when no file exists, and otherwise lets the
 * stream read and normalize the table. CreateTestSupportTableFile fills a table with the generated
 * Micron entries only and writes it to that same location. The Generate methods fill a caller's
 * list in place, and their flag lets GenerateInfo clear the list once and then append both
 * vendors.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal class NandFlashHelp
    {
        /// <summary>
        /// The out value starts as null, so the caller gets null both when the file is missing and
        /// when reading yields no table.
        /// </summary>
        public static void ReadSupportTable(out NandFlashSupportTable currentSupportTable)
        {
            string filePath = NandFlashSupportTableStream.GetFilePath();
            NandFlashSupportTableStream tableStream = null;
            
            currentSupportTable = null;
            
            tableStream = new NandFlashSupportTableStream(filePath);

            // Existence is checked before the stream reads, so a missing file simply leaves the
            // out value null.
            if (tableStream.Exists == false)
            {
                return;
            }
            
            tableStream.Read(out currentSupportTable);
        }
        
        public static void CreateTestSupportTableFile()
        {
            List<NandFlashInfo> dummyNandFlashInfos = new List<NandFlashInfo>();
            NandFlashSupportTableStream tableStream = new NandFlashSupportTableStream(NandFlashSupportTableStream.GetFilePath());
            NandFlashSupportTable dummySupportTable;

            GenerateMicronInfo(ref dummyNandFlashInfos);

            dummySupportTable = new NandFlashSupportTable();
            
            foreach (NandFlashInfo info in dummyNandFlashInfos)
            {
                // Each entry is cloned into the table, so the table shares no NandFlashInfo
                // objects with the temporary list.
                dummySupportTable.Micron.Add((NandFlashInfo)info.Clone());
            }
            
            tableStream.Write(dummySupportTable);
        }
        
        /// <summary>
        /// After this call the list holds two Micron entries followed by three Samsung entries.
        /// </summary>
        public static void GenerateInfo(ref List<NandFlashInfo> dummyNandFlashInfos)
        {
            // A null list is left null; nothing is created for the caller.
            if (dummyNandFlashInfos == null)
            {
                return;
            }

            // The list is cleared once here, and both generators then run with bClearList false so
            // the Samsung call does not erase the Micron entries.
            if (dummyNandFlashInfos.Count > 0)
            {
                dummyNandFlashInfos.Clear();
            }

//            MT29F4T08EUHAFM4 2C D4 89 32 A6 B27A
//            MT29F512G08EBLCE 2C C3 08 32 E6 B27B
//            MT29F512G08EBLEE 2C C3 08 32 EA B47R
//            MT29F1T08GBLCE 2C D3 0C 32 EA N48R
//            
//            K9AFGD8H0A EC 1C 98 3F 84 CB SSV4
//            K9AFGD8H0B EC 1C 98 BF 84 CC SSV5
//            K9AHGD8J0B EC 5E 98 AF 84 CD SSV6
            
            GenerateMicronInfo(ref dummyNandFlashInfos, false);

            GenerateSamSungInfo(ref dummyNandFlashInfos, false);
        }
        
        public static void GenerateMicronInfo(ref List<NandFlashInfo> dummyNandFlashInfos, bool bClearList = true)
        {
            NandFlashInfo info01 = null;
            NandFlashInfo info02 = null;
            
            //MT29F512G08EBLEE 2C C3 08 32 EA 30 00 00 B47R
            //69,017,616
            
            //MT29F1T08GBLCE 2C D3 0C 32 EA 30 00 00 N48R
            //102,572,051
            
            if (dummyNandFlashInfos == null)
            {
                return;
            }

            // With bClearList true, the default, earlier contents are removed; with false, the two
            // entries are appended after them.
            if (bClearList && dummyNandFlashInfos.Count > 0)
            {
                dummyNandFlashInfos.Clear();
            }
            
            // NandID is stored comma separated. NandFlashSupportTableStream.Read strips the commas
            // when the table is loaded back, turning this entry into "2C C3 08 32 EA 30 00 00".
            info01 = new NandFlashInfo
            {
                MID          = "MT29F512G08EBLEE", 
                NandID       =  "2C, C3, 08, 32, EA, 30, 00, 00", 
                Note         =  "B47R", 
                FlashVendorNumber =  69017616,
            };
            dummyNandFlashInfos.Add(info01);
            
            info02 = new NandFlashInfo
            {
                MID          = "MT29F1T08GBLCE", 
                NandID       =  "2C, D3, 0C, 32, EA, 30, 00, 00", 
                Note         =  "N48R", 
                FlashVendorNumber =  102572051,
            };
            dummyNandFlashInfos.Add(info02);
        }
        
        public static void GenerateSamSungInfo(ref List<NandFlashInfo> dummyNandFlashInfos, bool bClearList = true)
        {
            NandFlashInfo info01 = null;
            NandFlashInfo info02 = null;
            NandFlashInfo info03 = null;
            
            //K9AFGD8H0A EC 1C 98 3F 84 CB SSV4
            //68,313,089
            
            //K9AFGD8H0B EC 1C 98 BF 84 CC SSV5
            //68,313,091
            
            //K9AHGD8J0B EC 5E 98 AF 84 CD SSV6
            //68,313,094
            
            if (dummyNandFlashInfos == null)
            {
                return;
            }

            // Same clearing rule as the Micron generator; three entries are appended here.
            if (bClearList && dummyNandFlashInfos.Count > 0)
            {
                dummyNandFlashInfos.Clear();
            }

            info01 = new NandFlashInfo
            {
                MID          = "K9AFGD8H0A", 
                NandID       =  "EC, 1C, 98, 3F, 84, CB", 
                Note         =  "SSV4", 
                FlashVendorNumber =  68313089,
            };
            dummyNandFlashInfos.Add(info01);
            
            info02 = new NandFlashInfo
            {
                MID          = "K9AFGD8H0B", 
                NandID       =  "EC, 1C, 98, BF, 84, CC", 
                Note         =  "SSV5", 
                FlashVendorNumber =  68313091,
            };
            dummyNandFlashInfos.Add(info02);
            
            info03 = new NandFlashInfo
            {
                MID          = "K9AHGD8J0B", 
                NandID       =  "EC, 5E, 98, AF, 84, CD", 
                Note         =  "SSV6", 
                FlashVendorNumber =  68313094,
            };
            dummyNandFlashInfos.Add(info03);
        }
    }
}
