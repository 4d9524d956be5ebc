using System;
using Norrano.Win32.YCC.IO;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO
{
    /// <summary>
    /// This class provide Select/Read/Write bank selection operation
    /// </summary>
    internal class IT868xECMMIOBankSwitch : IDisposable
    {
        /// <summary>
        /// The target memory stream, this object is not our own object ,don't operate dispose/free on it.
        /// </summary>
        private NativeYccUnmanagedMemoryStream m_memoryStreamer = null;

        /// <summary>
        /// We access the register by 8-Bit Unsigned Int8, and the first bank index is 0, the second index is 1 and so on. the max value is 3.
        /// 0
        ///     IOBase    Offset
        ///     0x1     + 1
        ///     
        /// We use BAR1 to open the memory steam.
        /// "This mask register appears redundantly (sharing the same value) at 2 addresses: EC HBase, HLPC FWH BAR1 + 0 and EC HBase, HLPC FWH BAR1 + 1."
        /// In our implementation, we only use reg(0x01)
        /// 
        /// [3:0] /SMI Mask Register [7:4]1 0000b /SMI Mask Register 2 [2:10]10b Reserved
        /// [1] 0b /SMI Output Enable
        /// [00]11b EC MMIO Banking.
        ///             00- bank 0 (default)
        ///             01- bank 01 10- bank 10
        ///             11- bank 11
        /// 
        /// </summary>
        public IT868xECMMIOBankSwitch(NativeYccUnmanagedMemoryStream sourceUnmanagedMemoryStreamer,int sourceSMIMaskRegister3Offset)
        {
            SMIMaskRegister3Offset = 0;
            CurrentIndex = IT8XXXBankTypes.Bank0;
            PreviousIndex = IT8XXXBankTypes.Bank0;
            IsDisposed = false;
            m_memoryStreamer = sourceUnmanagedMemoryStreamer;
            // The offset must point at the mask register inside the mapped window, and nothing
            // here checks it.
            SMIMaskRegister3Offset = sourceSMIMaskRegister3Offset;
        }


        /// <summary>
        /// Select bank, the previous bank is out.
        /// </summary>
        /// <param name="sourceUnmanagedMemoryStreamer"></param>
        /// <param name="sourceSMIMaskRegister3Offset"></param>
        /// <param name="newBankIndex"></param>
        /// <param name="pCurrentBankIndex"></param>
        /// <returns></returns>
        static public bool Select(NativeYccUnmanagedMemoryStream sourceUnmanagedMemoryStreamer, int sourceSMIMaskRegister3Offset, IT8XXXBankTypes newBankIndex,out IT8XXXBankTypes pCurrentBankIndex)
        {
            IT8XXXBankTypes pPreviousBankIndex = IT8XXXBankTypes.Bank0;
            pCurrentBankIndex = newBankIndex;
            // The previous bank is discarded, and only the current bank is reported.
            return Select(sourceUnmanagedMemoryStreamer, sourceSMIMaskRegister3Offset, newBankIndex, out pCurrentBankIndex,out pPreviousBankIndex);
        }

        /// <summary>
        /// Select bank, the previous bank and new bank are all out.
        /// </summary>
        /// <param name="sourceUnmanagedMemoryStreamer"></param>
        /// <param name="sourceSMIMaskRegister3Offset"></param>
        /// <param name="newBankIndex"></param>
        /// <param name="pCurrentBankIndex"></param>
        /// <param name="pPreviousBankIndex"></param>
        /// <returns></returns>
        static public bool Select(NativeYccUnmanagedMemoryStream sourceUnmanagedMemoryStreamer, int sourceSMIMaskRegister3Offset, IT8XXXBankTypes newBankIndex, out IT8XXXBankTypes pCurrentBankIndex,out IT8XXXBankTypes pPreviousBankIndex)
        {
            bool result = false;
            var isSuccess = false;
            byte cb = 0;
            /*
             * 0:SMI Mask Register 
             * Index : 0 - 4
             * [3:0] (/SMI Mask Register): Drive a low then active interrupt request to the HLPC module.
             * [1] (/SMI Output Enable): Enable SMI/SCI interrupt event.
             * [00]11b EC MMIO Banking.
             */
            var oldSelectBank = 0;
            var oldBankBits = 0;
            var newBankBits = 0;

            // Until the register has been read, both outs report the requested bank, so callers
            // must check the return value before trusting them.
            pCurrentBankIndex = newBankIndex;
            pPreviousBankIndex = newBankIndex;
            if (sourceUnmanagedMemoryStreamer == null)
                return result;

            cb = sourceUnmanagedMemoryStreamer.ReadByte(sourceSMIMaskRegister3Offset, out isSuccess);
            if(!isSuccess)
                return result;

            result = true;
            newBankBits = (int)newBankIndex;
            // The bank number sits in bits 6..5; masking with 0x60 and shifting right by 5 gives a
            // value from 0 to 3.
            oldSelectBank = ((cb & 0x60) >> 5);
            pPreviousBankIndex = (IT8XXXBankTypes)oldSelectBank;
            // If the requested bank is already selected, nothing is written and the call still
            // returns true.
            if (oldSelectBank == newBankBits)
            {
                // We are already set to this bank.
                pCurrentBankIndex = (IT8XXXBankTypes)oldSelectBank;
                return result;
            }


            //zero is SMI[2~1] | MMIOBankSwitch[6~5];
            oldBankBits = cb & 0x9F;
            // The line above has already cleared bits 6..5 with mask 0x9F, keeping bit 7 and bits
            // 4..0, so bank 0 needs no OR. Example: cb 0xC3 reads as bank 2; for bank 1, 0xC3 &
            // 0x9F = 0x83, then 0x83 | 0x20 = 0xA3.
            if (newBankBits > 0)
                oldBankBits = Convert.ToByte(oldBankBits | (newBankBits << 5));

            // Only this write changes the hardware. If it fails, pPreviousBankIndex still holds
            // the bank that was read above.
            result = sourceUnmanagedMemoryStreamer.WriteByte(sourceSMIMaskRegister3Offset, Convert.ToByte(oldBankBits));
            if(!result)
                return result;

            pCurrentBankIndex = newBankIndex;
            return result;
        }
        /// <summary>
        /// Read bank selection.
        /// </summary>
        /// <param name="sourceUnmanagedMemoryStreamer"></param>
        /// <param name="sourceSMIMaskRegister3Offset"></param>
        /// <returns></returns>
        static public IT8XXXBankTypes Read(NativeYccUnmanagedMemoryStream sourceUnmanagedMemoryStreamer, int sourceSMIMaskRegister3Offset)
        {
            var result = IT8XXXBankTypes.Bank0;
            var isSuccess = false;
            byte cb = 0;

            if (sourceUnmanagedMemoryStreamer == null)
                return result;

            cb = sourceUnmanagedMemoryStreamer.ReadByte(sourceSMIMaskRegister3Offset, out isSuccess);
            if (!isSuccess)
                return result;

            // A null stream or a failed read also yields Bank0, so a Bank0 result does not show
            // that the read succeeded.
            result = (IT8XXXBankTypes)((cb & 0x60) >> 5);
            return result;
        }


        /// <summary>
        /// Write to the bank index without save.
        /// </summary>
        /// <param name="sourceUnmanagedMemoryStreamer"></param>
        /// <param name="sourceSMIMaskRegister3Offset"></param>
        /// <param name="newBankIndex"></param>
        /// <param name="pPreviousBankIndex"></param>
        /// <returns>
        /// Returns True if the bank is set to the input value, False if the register access failed.
        /// </returns>
        static public bool Write(NativeYccUnmanagedMemoryStream sourceUnmanagedMemoryStreamer, int sourceSMIMaskRegister3Offset, IT8XXXBankTypes newBankIndex, out IT8XXXBankTypes pPreviousBankIndex)
        {
            var result = false;
            var isSuccess = false;
            byte cb = 0;
            /*
             * 0:SMI Mask Register 
             * Index : 0 - 4
             * [3:0] (/SMI Mask Register): Drive a low then active interrupt request to the HLPC module.
             * [1] (/SMI Output Enable): Enable SMI/SCI interrupt event.
             * [00]11b EC MMIO Banking.
             */
            var oldBankBits = 0;
            var newBankBits = 0;
            var oldSelectBank = 0;
            pPreviousBankIndex = newBankIndex;
            if (sourceUnmanagedMemoryStreamer == null)
                return result;

            cb = sourceUnmanagedMemoryStreamer.ReadByte(sourceSMIMaskRegister3Offset, out isSuccess);
            if (!isSuccess)
                return result;

            result = true;
            newBankBits = (int)newBankIndex;
            oldSelectBank = ((cb & 0x60) >> 5);
            pPreviousBankIndex = (IT8XXXBankTypes)oldSelectBank;
            // As in Select, matching the current bank returns true without writing.
            if (oldSelectBank == newBankBits)
            {
                // We are already set to this bank.
                return result;
            }


            //zero is SMI[2~1] | MMIOBankSwitch[6~5];
            oldBankBits = cb & 0x9F;
            if (newBankBits > 0)
                oldBankBits = Convert.ToByte(oldBankBits | (newBankBits << 5));

            result = sourceUnmanagedMemoryStreamer.WriteByte(sourceSMIMaskRegister3Offset, Convert.ToByte(oldBankBits));
            return result;
        }


        public int SMIMaskRegister3Offset { get; protected set; }

        public IT8XXXBankTypes CurrentIndex { get; protected set; }

        public IT8XXXBankTypes PreviousIndex { get; protected set; }
        public bool IsDisposed { get; protected set; }


        public bool Select(IT8XXXBankTypes newBankIndex)
        {
            bool result = false;
            IT8XXXBankTypes pCurrentBankIndex = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes pPreviousBankIndex = IT8XXXBankTypes.Bank0;
            if (m_memoryStreamer == null)
                return result;

            // PreviousIndex is overwritten on every call, so Restore goes back only to the bank
            // that was active before the latest Select.
            result = Select(m_memoryStreamer, SMIMaskRegister3Offset, newBankIndex, out pCurrentBankIndex, out pPreviousBankIndex);
            PreviousIndex = pPreviousBankIndex;
            CurrentIndex = pCurrentBankIndex;
            return result;
        }

        public bool Restore()
        {
            var result = false;
           

            IT8XXXBankTypes pCurrentBankIndex = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes pPreviousBankIndex = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes newBankIndex = IT8XXXBankTypes.Bank0;
            if (m_memoryStreamer == null)
                return result;

            // Both indexes are also equal after a Select to the bank already active, or after a
            // failed read inside Select. In those cases nothing is written.
            if(CurrentIndex == PreviousIndex)
            {
                //do nothing, we already restore by user.
                result = true;
                return result;
            }

            newBankIndex = PreviousIndex;
            result = Select(m_memoryStreamer, SMIMaskRegister3Offset, newBankIndex, out pCurrentBankIndex, out pPreviousBankIndex);
            // Both indexes are set to the restored bank even if the write failed, so a second
            // Restore does nothing.
            CurrentIndex = newBankIndex;
            PreviousIndex = newBankIndex;
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The stream belongs to the caller, so only the reference is dropped and it is
                    // never disposed. After this, Select and Restore return false at their null
                    // check.
                    m_memoryStreamer = null;
                }

                IsDisposed = true;
            }
        }
    }
}
