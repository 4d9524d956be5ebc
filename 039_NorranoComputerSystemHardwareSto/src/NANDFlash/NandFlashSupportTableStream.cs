/*
 * Holds the location of the NAND support table file and reads and writes a NandFlashSupportTable
 * there through CommonXmlGenerater. GetFilePath joins CommonWorkspace's directory with the fixed
 * file name, and both Read and Write do nothing when FilePath is blank. Read also deletes the
 * commas from every loaded NandID. IDs saved as "2C, C3, 08" therefore come back as "2C C3 08",
 * the space-separated form that lookups compare against.
 */
using System.IO;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal class NandFlashSupportTableStream
    {
        public const string TXT_FILE_NAME = "nfstbl.cfg";

        public NandFlashSupportTableStream(string xmlFilePath)
        {
            FilePath = xmlFilePath;
        }

        public static string GetFilePath()
        {
            return Path.Combine(CommonWorkspace.GetDirectory(), TXT_FILE_NAME);
        }
        
        public bool Exists
        {
            get
            {
                bool result = false;
                
                // A blank path reports false without touching the file system.
                if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
                {
                    return result;
                }
            
                result = File.Exists(FilePath);
            
                return result;
            }
        }
        
        public string FilePath { get; set; }

        public void Write(NandFlashSupportTable newSupportTable)
        {
            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
            {
                return;
            }
            CommonXmlGenerater.SerializeObjectToXML(newSupportTable, FilePath);
        }

        public void Read(out NandFlashSupportTable currentSupportTable)
        {
            string oldNandID = null;

            currentSupportTable = null;
            
            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
            {
                return;
            }

            currentSupportTable = 
                CommonXmlGenerater.SerializeObjectFromXML<NandFlashSupportTable>(FilePath);

            // A null result leaves the out value null and skips the comma cleanup.
            if (currentSupportTable == null)
            {
                return;
            }

            // Both lists are iterated directly; blank NandIDs are skipped and left unchanged.
            foreach (NandFlashInfo info in currentSupportTable.Micron)
            {
                if (string.IsNullOrEmpty(info.NandID) || string.IsNullOrWhiteSpace(info.NandID))
                {
                    continue;
                }
                
                oldNandID = info.NandID.Replace(",", "");
                info.NandID = oldNandID;
            }
            
            foreach (NandFlashInfo info in currentSupportTable.Samsung)
            {
                if (string.IsNullOrEmpty(info.NandID) || string.IsNullOrWhiteSpace(info.NandID))
                {
                    continue;
                }
                
                oldNandID = info.NandID.Replace(",", "");
                info.NandID = oldNandID;
            }
        }
    }
}
