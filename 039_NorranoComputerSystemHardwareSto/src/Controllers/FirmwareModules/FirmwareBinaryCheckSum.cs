/*
 * Sums the contents of a file into a 32-bit checksum in one of three ways: byte by byte, or as
 * 32-bit words with or without a byte swap that depends on the host's endianness. Each method
 * opens the file for reading only, while other handles may still read and write it. It keeps
 * adding values until the reader runs past the end of the file, then returns the running total. A
 * blank path or a missing file gives 0, and any open or read failure gives whatever total had been
 * reached before it.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.FirmwareModules
{
    using System;
    using System.Text;
    using System.IO;

    public static class FirmwareBinaryCheckSum
    {
        /// <summary>
        /// Adds every byte of the file as an unsigned value, so bytes 0x01, 0xFF, 0x10 give 0x110.
        /// The uint total wraps past 0xFFFFFFFF in the default unchecked context.
        /// </summary>
        public static uint Calculate(string sourceFileName) 
        {
            uint returnValue = 0;
            uint unitData = 0;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(sourceFileName) || string.IsNullOrWhiteSpace(sourceFileName)) { return returnValue; }

            if (!System.IO.File.Exists(sourceFileName)) { return returnValue; }

            try
            {
                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.IO.File.Open(sourceFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
                {
                    // The loop has no exit condition. ReadByte throws EndOfStreamException at the
                    // end of the file, and the catch below turns that into the normal return of
                    // the sum so far.
                    while (true)
                    {
                        unitData = binaryReader.ReadByte();
                        returnValue += unitData;
                    }
                }
            }
            catch (System.Exception)
            { 
                // ignored
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the file as consecutive 4-byte words, which BinaryReader decodes as little-endian.
        /// A trailing group of 1 to 3 bytes throws at end of stream and is never added.
        /// </summary>
        public static uint CalculateUint32(string sourceFileName)
        {
            uint returnValue = 0;
            uint unitData = 0;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(sourceFileName) || string.IsNullOrWhiteSpace(sourceFileName)) { return returnValue; }

            if (!System.IO.File.Exists(sourceFileName)) { return returnValue; }

            try
            {
                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.IO.File.Open(sourceFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
                {
                    while (true)
                    {
                        // catch all bytes data from source file, 'UInt32'.
                        unitData = binaryReader.ReadUInt32();

                        // On a little-endian host the word's bytes are swapped before it is added.
                        // For example, file bytes 01 02 03 04 read as 0x04030201 and are added as
                        // 0x01020304.
                        if (System.BitConverter.IsLittleEndian)
                        {
                            // reverse bytes order
                            byte[] temporaryData = System.BitConverter.GetBytes(unitData);
                            System.Array.Reverse(temporaryData);

                            // to target type, if necessary
                            unitData = System.BitConverter.ToUInt32(temporaryData, 0);
                        }

                        returnValue += unitData;
                    }
                }   
            }
            catch (System.Exception)
            { 
                // ignored
            }

            return returnValue;
        }

        /// <summary>
        /// Uses the same word-by-word sum, but on a little-endian host the reader's value is added
        /// as is. For example, file bytes 01 02 03 04 add 0x04030201.
        /// </summary>
        public static uint CalculateReverseUint32(string sourceFileName)
        {
            uint returnValue = 0;
            uint unitData = 0;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(sourceFileName) || string.IsNullOrWhiteSpace(sourceFileName)) { return returnValue; }

            if (!System.IO.File.Exists(sourceFileName)) { return returnValue; }

            try
            {
                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.IO.File.Open(sourceFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
                {
                    while (true)
                    {
                        // catch all bytes data from source file, 'UInt32'.
                        unitData = binaryReader.ReadUInt32();

                        // The swap runs only on a big-endian host, which is the opposite condition
                        // from CalculateUint32.
                        if (!System.BitConverter.IsLittleEndian)
                        {
                            // reverse bytes order
                            byte[] temporaryData = System.BitConverter.GetBytes(unitData);
                            System.Array.Reverse(temporaryData);

                            // to target type, if necessary
                            unitData = System.BitConverter.ToUInt32(temporaryData, 0);
                        }

                        returnValue += unitData;
                    }
                }   
            }
            catch (System.Exception)
            { 
                // ignored
            }

            return returnValue;
        }
    }
}
