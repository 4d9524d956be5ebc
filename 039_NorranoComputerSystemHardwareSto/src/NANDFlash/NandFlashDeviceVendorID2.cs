/*
 * Identifies a NAND part by comparing a whole ID byte buffer against fixed byte patterns, one
 * vendor at a time. The constructor copies the caller's list and tries ParseMicron first, then
 * ParseSamsung only when Micron finds nothing. The first match sets VendorID and Abbreviation and
 * stops. Each parser rebuilds its reference pattern with a RetrieveRawBuffer4 helper and needs an
 * exact match element by element, so a buffer with extra or missing bytes never matches. With no
 * match, VendorID stays 0, Abbreviation stays empty and DeviceID keeps its default.
 */
using System.Collections.Generic;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal class NandFlashDeviceVendorID2
    {
        /// <summary>
        /// Private copy of the constructor's buffer. RawValue returns this same list, and the
        /// parsed results stay fixed from construction even if the list later changes.
        /// </summary>
        private List<byte> m_rawBuffer;

        public NandFlashDeviceVendorID2(List<byte> rawBuffer)
        {
            NandFlashVendors nandVendorID = NandFlashVendors.Unknown;
            string nandAbbreviation = string.Empty;

            VendorID = 0;
            Abbreviation = string.Empty;
            m_rawBuffer = new List<byte>();
            
            // Copying byte by byte means later changes to the caller's list do not reach this
            // instance. A null rawBuffer throws here, before any parsing.
            foreach (byte buf in rawBuffer)
            {
                m_rawBuffer.Add(buf);
            }

            ParseMicron(m_rawBuffer, out nandVendorID, out nandAbbreviation);
            // Unknown marks "no match", so this order decides which vendor wins when both patterns
            // fit the same buffer.
            if (nandVendorID != NandFlashVendors.Unknown)
            {
                VendorID = (uint)nandVendorID;
                Abbreviation = nandAbbreviation;
                return;
            }

            ParseSamsung(m_rawBuffer, out nandVendorID, out nandAbbreviation);
            if (nandVendorID != NandFlashVendors.Unknown)
            {
                VendorID = (uint)nandVendorID;
                Abbreviation = nandAbbreviation;
                return;
            }
        }

        public List<byte> RawValue
        {
            get { return m_rawBuffer; }
        }

        public uint VendorID { get; private set; }

        public uint DeviceID { get; private set; }

        public string Abbreviation { get; private set; }

        private void ParseMicron(List<byte> rawBuffer, out NandFlashVendors nandVendorID, out string nandAbbreviation)
        {
            List<byte> compareRawBuffer = null;
            
            nandVendorID = NandFlashVendors.Unknown;
            nandAbbreviation = string.Empty;

            // A null or empty buffer returns Unknown without building the pattern.
            if (rawBuffer == null || rawBuffer.Count == 0)
            {
                return;
            }

            compareRawBuffer = new List<byte>();

            RetrieveRawBuffer4MicronB47R(ref compareRawBuffer);

            // SequenceEqual demands the same length and the same bytes in the same order, so the
            // buffer must be exactly the eight bytes built below.
            if (rawBuffer.SequenceEqual(compareRawBuffer))
            {
                nandVendorID = NandFlashVendors.Micron;
                nandAbbreviation = "B47R";
                return;
            }
        }

        private void ParseSamsung(List<byte> rawBuffer, out NandFlashVendors nandVendorID, out string nandAbbreviation)
        {
            List<byte> compareRawBuffer = null;

            nandVendorID = NandFlashVendors.Unknown;
            nandAbbreviation = string.Empty;

            if (rawBuffer == null || rawBuffer.Count == 0)
            {
                return;
            }

            compareRawBuffer = new List<byte>();

            RetrieveRawBuffer4SamsungSSV4(ref compareRawBuffer);

            if (rawBuffer.SequenceEqual(compareRawBuffer))
            {
                nandVendorID = NandFlashVendors.Samsung;
                nandAbbreviation = "SSV4";
                return;
            }
        }

        private void RetrieveRawBuffer4MicronB47R(ref List<byte> patternRawBuffer)
        {
            if (patternRawBuffer == null)
            {
                return;
            }

            // The list is cleared first so the pattern is exactly these eight bytes, even when the
            // caller passes a filled list.
            if (patternRawBuffer.Count > 0)
            {
                patternRawBuffer.Clear();
            }

            /*
                2C C3 08 32 EA 34 00 00
             */

            patternRawBuffer.Add(0x2C);
            patternRawBuffer.Add(0xC3);
            patternRawBuffer.Add(0x08);
            
            patternRawBuffer.Add(0x32);
            patternRawBuffer.Add(0xEA);

            patternRawBuffer.Add(0x34);
            patternRawBuffer.Add(0x00);
            patternRawBuffer.Add(0x00);
        }

        private void RetrieveRawBuffer4SamsungSSV4(ref List<byte> patternRawBuffer)
        {
            if (patternRawBuffer == null)
            {
                return;
            }

            if (patternRawBuffer.Count > 0)
            {
                patternRawBuffer.Clear();
            }

            patternRawBuffer.Add(0x2C);
            patternRawBuffer.Add(0xC3);

            patternRawBuffer.Add(0x08);
            patternRawBuffer.Add(0x32);
            patternRawBuffer.Add(0xEA);

            patternRawBuffer.Add(0x34);
            patternRawBuffer.Add(0x00);
            patternRawBuffer.Add(0x00);
        }
    }
}
