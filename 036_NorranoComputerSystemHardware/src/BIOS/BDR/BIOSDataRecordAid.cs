using Norrano.SystemManagement;
using Norrano.Win32.YCC;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.BIOS.BDR
{
    public class BIOSDataRecordAid
    {
        private static BIOSDataRecordAid m_instance;
        private const uint VAL_EFI_FVH_SECTOR_SIZE = 4096;
        private BIOSDataRecord m_biosDataRecord;

        #region Construction/destruction

        public BIOSDataRecordAid(bool bReverseDirection = true)
        {
            Int64 llFlashPhysicalAddress = 0;

            this.IsSupported = false;
            this.FlashPhysicalAddress = 0;
            this.FlashPhysicalSize = 0;
            this.FindOppositeDirection = bReverseDirection;

            m_biosDataRecord = null;

            try
            {
                if(!this.RetrieveFlashPhysicalAddress(out llFlashPhysicalAddress))
                {
                    return;
                }

                if(llFlashPhysicalAddress == 0)
                {
                    return;
                }

                this.FlashPhysicalAddress = llFlashPhysicalAddress;
                this.FlashPhysicalSize = 0x100000000 - (UInt64)llFlashPhysicalAddress;
                this.IsSupported = true;
            }
            catch
            {
                this.IsSupported = false;
            }
        }

        #endregion

        #region Public properties

        public static BIOSDataRecordAid Instance
        {
            get
            {
                return m_instance ?? (m_instance = new BIOSDataRecordAid(true));
            }
        }

        public bool IsSupported
        {
            get; protected set;
        }

        public Int64 FlashPhysicalAddress
        {
            get; protected set;
        }

        public UInt64 FlashPhysicalSize
        {
            get; protected set;
        }

        public bool FindOppositeDirection
        {
            get; set;
        }

        #endregion

        #region Public method

        public virtual void GetSmiPort(
            out Int32 pSwSmiPort)
        {
            BIOSDataRecord pBIOSDataRecord = null;

            pSwSmiPort = 0xB2;

            if(m_biosDataRecord == null)
            {
                IsSupported = false;

                if(this.RetrieveBIOSDataRecord(this.FlashPhysicalAddress, this.FlashPhysicalSize, VAL_EFI_FVH_SECTOR_SIZE, this.FindOppositeDirection, out pBIOSDataRecord)
                    && pBIOSDataRecord != null)
                {
                    m_biosDataRecord = (BIOSDataRecord)pBIOSDataRecord.Clone();
                    IsSupported = true;
                }
                else
                {
                    m_biosDataRecord = new BIOSDataRecord();
                }
            }

            if(!this.IsSupported)
            {
                return;
            }

            pSwSmiPort = m_biosDataRecord.SwSmiPort;
        }

        public virtual void GetMotherboardInfo(
           out string pModelName, out string pBiosVersion)
        {
            BIOSDataRecord pBIOSDataRecord = null;

            pModelName = string.Empty;
            pBiosVersion = string.Empty;

            if (m_biosDataRecord == null)
            {
                IsSupported = false;

                if (this.RetrieveBIOSDataRecord(this.FlashPhysicalAddress, this.FlashPhysicalSize, VAL_EFI_FVH_SECTOR_SIZE, this.FindOppositeDirection, out pBIOSDataRecord)
                    && pBIOSDataRecord != null)
                {
                    m_biosDataRecord = (BIOSDataRecord)pBIOSDataRecord.Clone();
                    IsSupported = true;
                }
                else
                {
                    m_biosDataRecord = new BIOSDataRecord();
                }
            }

            if (!this.IsSupported)
            {
                return;
            }

            pModelName = m_biosDataRecord.ModelName;
            byte[] byteBiosVersion = BitConverter.GetBytes(m_biosDataRecord.BiosVersion);
            pBiosVersion = Encoding.Default.GetString(byteBiosVersion).TrimEnd('\0');
        }

        #endregion

        #region Private method
        private bool RetrieveFlashPhysicalAddress(out Int64 pFlashPhysicalAddress)
        {
            bool bResult = true;
            pFlashPhysicalAddress = 0xFF000000;

            return bResult;
        }

        private bool RetrieveBIOSDataRecord(
            Int64 flashPhysicalAddress,
            UInt64 flashPhysicalSize,
            UInt64 sectorBufferSize,
            Boolean bFindOppositeDirection,
            out BIOSDataRecord pCurrentBIOSDataRecord)
        {
            bool bResult = false;

            UInt32 pBufferSize = 0;
            IntPtr pMapMemory = IntPtr.Zero;
            Int64 llMapMemoryAddress = 0;
            UInt64 ullMapMemoryAddress = 0;
            UInt64 grandTotal = 0;
            UInt64 grandTotalOffset = 0;
            UInt64 firmwareVolumeLength = 0;
            UInt64 ullBdrBaseOffset = 0;
            UInt32 ulBdrBaseLength = 0;
            UInt64 ullTotalBufferSize = 0;

            pCurrentBIOSDataRecord = null;

            if (flashPhysicalAddress == 0)
            {
                return bResult;
            }

            if (flashPhysicalSize == 0)
            {
                return bResult;
            }

            if (sectorBufferSize == 0)
            {
                return bResult;
            }

            ullTotalBufferSize = sectorBufferSize;
            
            try
            {
                UInt32 pMemoryAddressLow = Convert.ToUInt32(flashPhysicalAddress);
                pBufferSize = Convert.ToUInt32(flashPhysicalSize);

                pMapMemory = NativeYccMethodWrapper.MapMem(pMemoryAddressLow, pBufferSize);

                if (pMapMemory == IntPtr.Zero)
                {
                    return bResult;
                }

                if (pBufferSize < sectorBufferSize)
                {
                    return bResult;
                }

                grandTotal = pBufferSize / sectorBufferSize;

                if ((pBufferSize % sectorBufferSize) > 0)
                {
                    grandTotal++;
                }

                llMapMemoryAddress = pMapMemory.ToInt64();

                for (UInt64 findIndex = 0; findIndex < grandTotal; findIndex++)
                {
                    bResult = false;

                    grandTotalOffset = 0;
                    ullMapMemoryAddress = 0;

                    if (bFindOppositeDirection)
                    {
                        //find backward
                        grandTotalOffset = ullTotalBufferSize * (findIndex + 1);
                        ullMapMemoryAddress = Convert.ToUInt64(llMapMemoryAddress) + pBufferSize - grandTotalOffset;
                    }
                    else
                    {
                        if (findIndex > 0)
                        {
                            grandTotalOffset = ullTotalBufferSize * findIndex;
                        }

                        ullMapMemoryAddress = Convert.ToUInt64(llMapMemoryAddress) + grandTotalOffset;
                    }

                    bResult = this.SearchKeyword4FVH(ullMapMemoryAddress, ullTotalBufferSize, out firmwareVolumeLength);

                    if (bResult)
                    {
                        bResult = this.SearchKeyword4BDR(ullMapMemoryAddress, firmwareVolumeLength, out ullBdrBaseOffset, out ulBdrBaseLength);

                        if (bResult)
                        {
                            bResult = RetrieveBIOSDataRecord(ullMapMemoryAddress, ullBdrBaseOffset, ulBdrBaseLength, out pCurrentBIOSDataRecord);
                            break;
                        }
                    }
                }
            }
#if DEBUG
            catch (Exception ex)
            {
                bResult = false;
                Trace.WriteLine(ex.Message);
            }
#else
            catch
            {
                bResult = false;
            }
#endif
            finally
            {
                if (pMapMemory != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMapMemory, pBufferSize);
                    pMapMemory = IntPtr.Zero;
                    llMapMemoryAddress = 0;
                }
            }

            return bResult;
        }

        private bool SearchKeyword4FVH(
            UInt64 mapMemoryAddress, UInt64 mapMemorySize,
            out UInt64 pFirmwareVolumeLength)
        {
            bool bResult = false;

            unsafe
            {
                byte* pPtrMemory = null;
                pFirmwareVolumeLength = 0;

                if (mapMemoryAddress == 0)
                {
                    return bResult;
                }

                if (mapMemorySize == 0)
                {
                    return bResult;
                }

                try
                {
                    EFI.EFI_FIRMWARE_VOLUME_HEADER pEfiFv;
                    pPtrMemory = (byte*)mapMemoryAddress;
                    pEfiFv = (EFI.EFI_FIRMWARE_VOLUME_HEADER)Marshal
                        .PtrToStructure(new IntPtr(pPtrMemory),
                        typeof(EFI.EFI_FIRMWARE_VOLUME_HEADER));

                    bResult = (pEfiFv.Signature == 0x4856465F);

                    if (bResult)
                    {
                        pFirmwareVolumeLength = pEfiFv.FvLength;
                    }
                }
#if DEBUG
                catch (Exception ex)
                {
                    bResult = false;
                    Trace.WriteLine(ex.Message);
                }
#else
                catch
                {
                    bResult = false;
                }
#endif
            }

            return bResult;
        }

        private bool RetrieveBIOSDataRecord(
            UInt64 mapMemoryAddress,
            UInt64 bdrBaseOffset,
            UInt32 bdrBaseLength,
            out BIOSDataRecord pCurrentBIOSDataRecord)
        {
            bool bResult = false;
            unsafe
            {
                byte* pPtrMemory = null;
                BIOS_DATA_RECORD_STRUCT pBDR = new BIOS_DATA_RECORD_STRUCT();
                DateTime pBiosDateTime = DateTime.Now;
                CultureInfo pDateCulture = null;
                DateTimeStyles pDateTimeStyles = DateTimeStyles.None;
                pCurrentBIOSDataRecord = null;

                if (mapMemoryAddress == 0)
                {
                    return bResult;
                }

                if (bdrBaseOffset == 0)
                {
                    return bResult;
                }

                if (bdrBaseLength == 0)
                {
                    return bResult;
                }

                pDateCulture = CultureInfo.CreateSpecificCulture("en-US");

                try
                {
                    pPtrMemory = (byte*)(mapMemoryAddress + bdrBaseOffset);
                    pBDR = (BIOS_DATA_RECORD_STRUCT)Marshal
                        .PtrToStructure(new IntPtr(pPtrMemory),
                        typeof(BIOS_DATA_RECORD_STRUCT));

                    if (pBDR.Signature2 != 0x5AA5)
                    {
                        return bResult;
                    }

                    pCurrentBIOSDataRecord = new BIOSDataRecord();

                    pCurrentBIOSDataRecord.BdrID = BitConverter.ToUInt32(pBDR.BdrID, 0);
                    pCurrentBIOSDataRecord.TotalLength = pBDR.TotalLength;
                    pCurrentBIOSDataRecord.Signature2 = pBDR.Signature2;
                    pCurrentBIOSDataRecord.BdrVersion = new Version(pBDR.MajorVersion, pBDR.MinorVersion);
                    pCurrentBIOSDataRecord.FWUtilityVersion = new Version(pBDR.FWUtilityMajorVersion,pBDR.FWUtilityMinorVersion);
                    pCurrentBIOSDataRecord.SWUtilityVersion = new Version(pBDR.SWUtilityMajorVersion, pBDR.SWUtilityMinorVersion);
                    pCurrentBIOSDataRecord.BiosPartNumber = BitConverter.ToUInt64(pBDR.BiosPartNumber, 0);
                    pCurrentBIOSDataRecord.BiosVersion = BitConverter.ToUInt32(pBDR.BiosVersion, 0);

                    if(DateTime.TryParse(
                        string.Format("{0}/{1}/{2}",pBDR.BiosDateYear,pBDR.BiosDateMonth,pBDR.BiosDateDay), 
                        pDateCulture, 
                        pDateTimeStyles, 
                        out pBiosDateTime))
                    {
                        pCurrentBIOSDataRecord.BiosDate = pBiosDateTime;

                    }

                    pCurrentBIOSDataRecord.SwSmiPort = BitConverter.ToUInt16(pBDR.SwSmiPort, 0);
                    pCurrentBIOSDataRecord.BDRSwSmi = pBDR.BDRSwSmi;

                    pCurrentBIOSDataRecord.ModelName = Encoding.Default.GetString(pBDR.ModelName).TrimEnd('\0');

                    bResult = true;
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc);
                    bResult = false;
                }
            }

            return bResult;
        }

        private bool SearchKeyword4BDR(
            UInt64 mapMemoryAddress,
            UInt64 mapMemorySize,
            out UInt64 pBdrBaseOffset,
            out UInt32 pBdrBaseLength)
        {
            bool bResult = false;
            UInt64 memoryTotal = 0;
            UInt32 dTemp = 0;
            Boolean bFound = false;

            unsafe
            {
                UInt32* pPtrMemory = null;
                UInt32* pPtrTemp = null;
                pBdrBaseOffset = 0;
                pBdrBaseLength = 0;

                if (mapMemoryAddress == 0)
                {
                    return bResult;
                }

                if (mapMemorySize < sizeof(UInt32))
                {
                    return bResult;
                }

                try
                {
                    dTemp = 0x52444224;
                    memoryTotal = mapMemorySize / sizeof(UInt32);
                    pPtrMemory = (UInt32*)mapMemoryAddress;

                    for (UInt64 searchIndex = 0; searchIndex < memoryTotal; searchIndex++)
                    {
                        pPtrTemp = pPtrMemory;
                        pPtrTemp = pPtrTemp + searchIndex;

                        if (*pPtrTemp == dTemp &&
                            (*(pPtrTemp + 2) & 0xFFFF) == 0x5AA5)//Signature2 is 5AA5
                        {
                            bFound = true;
                            pBdrBaseOffset = searchIndex * sizeof(UInt32);
                            pBdrBaseLength = *(pPtrTemp + 1);
                            break;
                        }
                    }

                    bResult = bFound;
                }
#if DEBUG
                catch (Exception ex)
                {
                    bResult = false;
                    Trace.WriteLine(ex.Message);
                }
#else
                catch
                {
                    bResult = false;
                }
#endif
            }

            return bResult;
        }

        private bool WriteBinFile(
           UInt64 mapmemPhysicalAddress,
           Int32 mapmemPhysicalLength)
        {
            bool bResult = false;

            string strPath = string.Empty;

            unsafe
            {
                if (mapmemPhysicalAddress == 0)
                {
                    return bResult;
                }

                if (mapmemPhysicalLength == 0)
                {
                    return bResult;
                }

                try
                {
                    strPath = Path.Combine(WorkingDirectory.GetCurrentDirectory(false), "bdr.bin");

                    byte[] pBuffer = new byte[mapmemPhysicalLength];

                    byte* pMapPhysicalPtrTemp = null;

                    pMapPhysicalPtrTemp = (byte*)mapmemPhysicalAddress;

                    Marshal.Copy(new IntPtr(pMapPhysicalPtrTemp), pBuffer, 0, mapmemPhysicalLength);

                    File.WriteAllBytes(strPath, pBuffer);

                    bResult = true;
                }
#if DEBUG
                catch (Exception ex)
                {
                    bResult = false;
                    Trace.WriteLine(ex.Message);
                }
#else
                catch
                {
                    bResult = false;
                }
#endif
            }

            return bResult;
        }
#endregion
    }
}
