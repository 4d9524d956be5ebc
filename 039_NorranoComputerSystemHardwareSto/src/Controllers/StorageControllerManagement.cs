/*
 * Builds a list of CommonIdentifyData records, one for each detected drive, by running
 * vendor-specific scanners in a fixed order. The main GetSummary first lists all disks through
 * DiskDriveFinder. It then runs a Phison pass, then a RealTek pass, then an Innogrit pass on disks
 * still unmatched, and finally a generic PCIe scan on whatever is left. It returns early whenever
 * the record count reaches the disk count. Most passes keep a record only if the manufacturer
 * worked out from its model, serial and firmware strings is an accepted one and its VendorID is
 * above zero. NameValidationFlags, set in the constructor, decides whether that lookup uses the
 * serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.Innogrit.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    public class StorageControllerManagement 
    {
        /// <summary>
        /// Given to RealTekSataScaner.Find as its count argument, because the RealTek pass does not
        /// work from the enumerated disk list.
        /// </summary>
        private const int VAL_MAX_SATA_DRIVES = 10;
        /// <summary>
        /// Given to RealTekPCIeScaner.Find as its count argument, for the same reason as the SATA
        /// limit.
        /// </summary>
        private const int VAL_MAX_PCIE_DRIVES = 24;

        public StorageControllerManagement()
        {
            // SerialNumber is left out of the flags, so both InternalTo*Manufacturer helpers call
            // the ToManufacturer overloads that take no serial number.
            ProductNameValidationTypes cValue = ProductNameValidationTypes.Model |
                ProductNameValidationTypes.FirmwareRevision;
            this.NameValidationFlags = cValue;
        }

        /// <summary>
        /// Read only by InternalToPhisonManufacturer and InternalToRealTekManufacturer, and only
        /// its SerialNumber bit is tested there.
        /// </summary>
        private ProductNameValidationTypes NameValidationFlags { get; set; }

        public void GetSummary(ref List<CommonIdentifyData> pAvailableDeviceInformations)
        {
            // With no bus given, both SATA and PCIe are scanned.
            StorageBusInterfaceTypes cValue = StorageBusInterfaceTypes.SATA |
                StorageBusInterfaceTypes.PCIe;
            this.GetSummary(cValue, ref pAvailableDeviceInformations);
        }

        /// <summary>
        /// A null list makes this return at once. A non-null list is cleared first, so afterwards
        /// it holds only what this call found.
        /// </summary>
        public void GetSummary(StorageBusInterfaceTypes sourceStorageInterface, ref List<CommonIdentifyData> pAvailableDeviceInformations)
        {
            List<DiskDriveInfo> cDiskDriveInfos = null;
            // Fixed to PCIe and used only for the final generic pass, so that pass always tests
            // the PCIe flag, whatever the caller asked for.
            StorageBusInterfaceTypes cSourceStorageInterface = StorageBusInterfaceTypes.PCIe;

            if (pAvailableDeviceInformations == null)
            {
                return;
            }

            if (pAvailableDeviceInformations.Count > 0)
            {
                pAvailableDeviceInformations.Clear();
            }

            cDiskDriveInfos = new List<DiskDriveInfo>();
            // The number of disks found here is the target that the early exits below compare
            // against.
            DiskDriveFinder.Instance.Find(ref cDiskDriveInfos);

            // Passing false keeps the list, which was just cleared, and lets each pass add to what
            // the earlier passes found.
            this.RetrieveSummary4Phison(sourceStorageInterface, cDiskDriveInfos, ref pAvailableDeviceInformations, false);
            // The comparison is by count only. For example, 3 disks and 3 Phison records end the
            // run here, and the RealTek scan never starts.
            if (cDiskDriveInfos.Count == pAvailableDeviceInformations.Count)
            {
                return;
            }

            // This pass scans on its own up to the fixed maximum counts, and it skips any record
            // whose PhysicalAddress is already in the list.
            this.RetrieveSummary4RealTek(sourceStorageInterface, ref pAvailableDeviceInformations, false);
            if (cDiskDriveInfos.Count == pAvailableDeviceInformations.Count)
            {
                return;
            }

            List<DiskDriveInfo> cDiskDrives4Innogrit = new List<DiskDriveInfo>();
            // Collects the disks whose Index matches no record's PhysicalAddress. Only these disks
            // reach the Innogrit and generic scanners.
            this.FindNotFoundDiskDrives(cDiskDriveInfos, pAvailableDeviceInformations, ref cDiskDrives4Innogrit);

            // With no unmatched disks left, neither of the later scanners has anything to probe.
            if (cDiskDrives4Innogrit.Count == 0)
            {
                return;
            }

            this.RetrieveSummary4Innogrit(sourceStorageInterface, cDiskDrives4Innogrit, ref pAvailableDeviceInformations, false);

            cDiskDrives4Innogrit.Clear();
            // Works out the leftover disks again, now that the Innogrit pass may have added
            // records for some of them.
            this.FindNotFoundDiskDrives(cDiskDriveInfos, pAvailableDeviceInformations, ref cDiskDrives4Innogrit);

            if (cDiskDrives4Innogrit.Count > 0)
            {
                // The generic pass adds the scanner's records as they are, with no manufacturer or
                // VendorID check.
                this.RetrieveSummary4Other(cSourceStorageInterface, cDiskDrives4Innogrit, ref pAvailableDeviceInformations, false);
            }
        }

        /// <summary>
        /// Skips disk enumeration and manufacturer filtering. It hands the drive count straight to
        /// the Phison scanners and copies every record they return, PCIe first and then SATA, using
        /// the Physical board type.
        /// </summary>
        public void GetSummary(int sourceDiskDriveCount, StorageBusInterfaceTypes sourceStorageInterface, ref List<CommonIdentifyData> pAvailableDeviceInformations)
        {
            List<CommonIdentifyData> cInformations4PCIe = null;
            List<CommonIdentifyData> cInformations4Sata = null;
            StorageCircuitBoardTypes cSourceDiskConnectInterface = StorageCircuitBoardTypes.Physical;

            if (pAvailableDeviceInformations == null)
            {
                return;
            }

            if (pAvailableDeviceInformations.Count > 0)
            {
                pAvailableDeviceInformations.Clear();
            }

            // PCIe results are added before SATA ones, so in the output all PCIe records come
            // before any SATA record.
            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                cInformations4PCIe = new List<CommonIdentifyData>();
                PhisonPCIeScaner.Find(sourceDiskDriveCount,ref cInformations4PCIe);
                for (int i = 0; i < cInformations4PCIe.Count; i++)
                {
                    pAvailableDeviceInformations.Add(cInformations4PCIe[i]);
                }
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.SATA))
            {
                cInformations4Sata = new List<CommonIdentifyData>();
                // The SATA scanner is told the drives are on the Physical board type.
                PhisonSataScaner.Find(sourceDiskDriveCount, cSourceDiskConnectInterface, ref cInformations4Sata);
                for (int i = 0; i < cInformations4Sata.Count; i++)
                {
                    pAvailableDeviceInformations.Add(cInformations4Sata[i]);
                }
            }
        }

        /// <summary>
        /// Runs only the Phison pass, using the overload that lists the disks itself, and tells the
        /// SATA scanner the drives sit behind a Bridge board type. Unlike GetSummary, this path
        /// keeps only Seltevia and Norrano on PCIe.
        /// </summary>
        public void GetSummaryEx(StorageBusInterfaceTypes sourceStorageInterface, ref List<CommonIdentifyData> pAvailableDeviceInformations)
        {
            StorageCircuitBoardTypes cSourceDiskConnectInterface = StorageCircuitBoardTypes.Bridge;

            if (pAvailableDeviceInformations == null)
            {
                return;
            }

            if (pAvailableDeviceInformations.Count > 0)
            {
                pAvailableDeviceInformations.Clear();
            }

            this.RetrieveSummary4Phison(sourceStorageInterface, cSourceDiskConnectInterface, ref pAvailableDeviceInformations, false);
        }

        /// <summary>
        /// Phison pass over a given drive list. PCIe keeps Seltevia, Norrano and Kingston. SATA
        /// keeps only Seltevia and Norrano. Entries need a VendorID above zero.
        /// </summary>
        private void RetrieveSummary4Phison(StorageBusInterfaceTypes sourceStorageInterface, List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationInformations, bool bClearArray)
        {
            // Scanner results are gathered into these temporary lists first. Only the ones that
            // pass the manufacturer and VendorID check are copied into the destination.
            List<CommonIdentifyData> cInformations4PCIe = null;
            List<CommonIdentifyData> cInformations4Sata = null;
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;
            StorageCircuitBoardTypes cSourceDiskConnectInterface = StorageCircuitBoardTypes.Physical;
            List<DiskDriveInfo> cSourceDiskDriveInfos = null;
            List<DiskDriveInfo> cSourceDiskDriveInfos4Sata = null;
            StorageBusInterfaceTypes cSourceStorageInterface = StorageBusInterfaceTypes.None;

            if (destinationInformations == null)
            {
                return;
            }

            if (bClearArray && destinationInformations.Count > 0)
            {
                destinationInformations.Clear();
            }

            // The caller's disk list is used as it is, so the same instance feeds both the PCIe
            // scan and the FindUnused step.
            cSourceDiskDriveInfos = sourceDiskDriveInfos;
            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                // Records the bus being classified, because InternalToPhisonManufacturer takes the
                // bus as input and it changes to SATA in the block below.
                cSourceStorageInterface = StorageBusInterfaceTypes.PCIe;
                cInformations4PCIe = new List<CommonIdentifyData>();
                PhisonPCIeScaner.Find(cSourceDiskDriveInfos,ref cInformations4PCIe);
                for (int i = 0; i < cInformations4PCIe.Count; i++)
                {
                    cManufacturer = this.InternalToPhisonManufacturer(cInformations4PCIe[i].ModelNumber,cInformations4PCIe[i].SerialNumber, cSourceStorageInterface, cInformations4PCIe[i].FirmwareRevision);
                    // Any manufacturer not named in a case, including Unknown, is dropped without
                    // notice.
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                        case StorageManufacturers.Kingston:
                            if (cInformations4PCIe[i].VendorID > 0)
                            {
                                destinationInformations.Add(cInformations4PCIe[i]);
                            }
                            break;
                    }
                }
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.SATA))
            {
                cSourceStorageInterface = StorageBusInterfaceTypes.SATA;
                cSourceDiskDriveInfos4Sata = new List<DiskDriveInfo>();
                // FindUnused receives the destination list, which already holds the PCIe records
                // added above. PCIe running first therefore affects which disks the SATA scanner
                // gets.
                StorageDataConverter.FindUnused(cSourceDiskDriveInfos, destinationInformations, ref cSourceDiskDriveInfos4Sata);
                cInformations4Sata = new List<CommonIdentifyData>();
                PhisonSataScaner.Find(cSourceDiskDriveInfos4Sata, cSourceDiskConnectInterface, ref cInformations4Sata);
                for (int i = 0; i < cInformations4Sata.Count; i++)
                {
                    cManufacturer = this.InternalToPhisonManufacturer(cInformations4Sata[i].ModelNumber, cInformations4Sata[i].SerialNumber, cSourceStorageInterface, cInformations4Sata[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            if (cInformations4Sata[i].VendorID > 0)
                            {
                                destinationInformations.Add(cInformations4Sata[i]);
                            }
                            break;
                    }
                }
                
            }
        }
        /// <summary>
        /// Chooses the ToManufacturer overload from the SerialNumber flag. The serial is passed on
        /// only when that flag is set.
        /// </summary>
        private StorageManufacturers InternalToPhisonManufacturer(string sourceModelNumber, string sourceSerialNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;
            ProductNameValidationTypes cNameValidationFlags = ProductNameValidationTypes.None;
            string cModelNumber = string.Empty;

            cModelNumber = sourceModelNumber;
            cNameValidationFlags = this.NameValidationFlags;
            if (cNameValidationFlags.HasFlag(ProductNameValidationTypes.SerialNumber) == false)
            {
                cManufacturer = PhisonDataConverter.ToManufacturer(cModelNumber, sourceInterfaceType, sourceFirmwareRevision);
            }
            else
            {
                cManufacturer = PhisonDataConverter.ToManufacturer(cModelNumber, sourceSerialNumber, sourceInterfaceType, sourceFirmwareRevision);
            }

            return cManufacturer;
        }

        /// <summary>
        /// Lists the disks itself instead of taking a list. It calls
        /// PhisonDataConverter.ToManufacturer with the serial number directly, so
        /// NameValidationFlags has no effect here.
        /// </summary>
        private void RetrieveSummary4Phison(StorageBusInterfaceTypes sourceStorageInterface, StorageCircuitBoardTypes sourceDiskConnectInterface, ref List<CommonIdentifyData> destinationInfos, bool bClearArray)
        {
            List<CommonIdentifyData> cInformations4PCIe = null;
            List<CommonIdentifyData> cInformations4Sata = null;
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;
            StorageCircuitBoardTypes cSourceDiskConnectInterface = sourceDiskConnectInterface;
            List<DiskDriveInfo> cSourceDiskDriveInfos = null;
            List<DiskDriveInfo> cSourceDiskDriveInfos4Sata = null;

            if (destinationInfos == null)
            {
                return;
            }

            if (bClearArray && destinationInfos.Count > 0)
            {
                destinationInfos.Clear();
            }

            cSourceDiskDriveInfos = new List<DiskDriveInfo>();
            // Each call lists the disks again, so results reflect the drives present at this
            // moment.
            DiskDriveFinder.Instance.Find(ref cSourceDiskDriveInfos);
            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                cInformations4PCIe = new List<CommonIdentifyData>();
                PhisonPCIeScaner.Find(cSourceDiskDriveInfos, ref cInformations4PCIe);
                for (int i = 0; i < cInformations4PCIe.Count; i++)
                {
                    cManufacturer = PhisonDataConverter.ToManufacturer(cInformations4PCIe[i].ModelNumber, cInformations4PCIe[i].SerialNumber, StorageBusInterfaceTypes.PCIe, cInformations4PCIe[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            if (cInformations4PCIe[i].VendorID > 0)
                            {
                                destinationInfos.Add(cInformations4PCIe[i]);
                            }
                            break;
                    }
                }
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.SATA))
            {
                cSourceDiskDriveInfos4Sata = new List<DiskDriveInfo>();
                // The SATA scan works only from disks that FindUnused keeps after the PCIe records
                // were added.
                StorageDataConverter.FindUnused(cSourceDiskDriveInfos, destinationInfos, ref cSourceDiskDriveInfos4Sata);
                cInformations4Sata = new List<CommonIdentifyData>();
                PhisonSataScaner.Find(cSourceDiskDriveInfos4Sata, cSourceDiskConnectInterface, ref cInformations4Sata);
                for (int i = 0; i < cInformations4Sata.Count; i++)
                {
                    cManufacturer = PhisonDataConverter.ToManufacturer(cInformations4Sata[i].ModelNumber, cInformations4Sata[i].SerialNumber, StorageBusInterfaceTypes.SATA, cInformations4Sata[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            if (cInformations4Sata[i].VendorID > 0)
                            {
                                destinationInfos.Add(cInformations4Sata[i]);
                            }
                            break;
                    }
                }
            }
        }

        
        /// <summary>
        /// Probes up to the fixed maximum drive counts instead of the enumerated disk list. PCIe
        /// classification goes through InternalToRealTekManufacturer and follows
        /// NameValidationFlags. SATA calls RealTekDataConverter.ToManufacturer with the serial
        /// directly.
        /// </summary>
        private void RetrieveSummary4RealTek(StorageBusInterfaceTypes sourceStorageInterface, ref List<CommonIdentifyData> destinationInfos, bool bClearArray)
        {
            List<CommonIdentifyData> cInformations4PCIe = null;
            List<CommonIdentifyData> cInformations4Sata = null;
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;

            if (destinationInfos == null)
            {
                return;
            }

            if (bClearArray && destinationInfos.Count > 0)
            {
                destinationInfos.Clear();
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                cInformations4PCIe = new List<CommonIdentifyData>();
                RealTekPCIeScaner.Find(VAL_MAX_PCIE_DRIVES, ref cInformations4PCIe);
                for (int i = 0; i < cInformations4PCIe.Count; i++)
                {
                    cManufacturer = this.InternalToRealTekManufacturer(cInformations4PCIe[i].ModelNumber, cInformations4PCIe[i].SerialNumber, StorageBusInterfaceTypes.PCIe, cInformations4PCIe[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            // CheckExist compares against everything already in the list,
                            // including Phison records and earlier RealTek records. A drive seen
                            // by both passes is therefore added only once.
                            if (cInformations4PCIe[i].VendorID > 0 && !CheckExist(ref destinationInfos, cInformations4PCIe[i]))
                            {
                                destinationInfos.Add(cInformations4PCIe[i]);
                            }
                            break;
                    }
                }
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.SATA))
            {
                cInformations4Sata = new List<CommonIdentifyData>();
                RealTekSataScaner.Find(VAL_MAX_SATA_DRIVES, ref cInformations4Sata);
                for (int i = 0; i < cInformations4Sata.Count; i++)
                {
                    cManufacturer = RealTekDataConverter.ToManufacturer(cInformations4Sata[i].ModelNumber, cInformations4Sata[i].SerialNumber, StorageBusInterfaceTypes.SATA, cInformations4Sata[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            // Same duplicate check as for PCIe, by PhysicalAddress against the
                            // whole list, PCIe records of this pass included.
                            if (cInformations4Sata[i].VendorID > 0 && !CheckExist(ref destinationInfos, cInformations4Sata[i]))
                            {
                                destinationInfos.Add(cInformations4Sata[i]);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Probes only the disks that earlier passes left unmatched. The records are classified
        /// with the Phison converter.
        /// </summary>
        private void RetrieveSummary4Innogrit(StorageBusInterfaceTypes sourceStorageInterface, List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationInfos, bool bClearArray)
        {
            List<CommonIdentifyData> cInformations4PCIe = null;
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;
            List<DiskDriveInfo> cSourceDiskDriveInfos = null;
            StorageBusInterfaceTypes cSourceStorageInterface = StorageBusInterfaceTypes.None;

            if (destinationInfos == null)
            {
                return;
            }

            if (bClearArray && destinationInfos.Count > 0)
            {
                destinationInfos.Clear();
            }

            // A null or empty disk list ends the pass after the optional clear, so bClearArray can
            // still empty the destination.
            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0)
            {
                return;
            }

            cSourceDiskDriveInfos = sourceDiskDriveInfos;
            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                // Only PCIe is probed in this pass, so the SATA flag has no effect here.
                cSourceStorageInterface = StorageBusInterfaceTypes.PCIe;
                cInformations4PCIe = new List<CommonIdentifyData>();
                InnogritPCIeScaner.Find(cSourceDiskDriveInfos, ref cInformations4PCIe);
                for (int i = 0; i < cInformations4PCIe.Count; i++)
                {
                    cManufacturer = this.InternalToPhisonManufacturer(cInformations4PCIe[i].ModelNumber, cInformations4PCIe[i].SerialNumber, cSourceStorageInterface, cInformations4PCIe[i].FirmwareRevision);
                    switch (cManufacturer)
                    {
                        case StorageManufacturers.Seltevia:
                        case StorageManufacturers.Norrano:
                            if (cInformations4PCIe[i].VendorID > 0)
                            {
                                destinationInfos.Add(cInformations4PCIe[i]);
                            }
                            break;
                        // The default branch applies the same VendorID test, so whether a record
                        // is kept depends only on VendorID, not on the manufacturer result.
                        default:
                            if (cInformations4PCIe[i].VendorID > 0)
                            {
                                destinationInfos.Add(cInformations4PCIe[i]);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Public, and used as the last pass of GetSummary. It hands the still-unmatched disks to
        /// GenericPCIeScaner and keeps every record the scanner returns.
        /// </summary>
        public void RetrieveSummary4Other(StorageBusInterfaceTypes sourceStorageInterface, List<DiskDriveInfo> sourceNotFoundDiskDriveInfos, ref List<CommonIdentifyData> destinationInfos, bool bClearArray)
        {
            List<CommonIdentifyData> cInformations4PCIe = null;

            if (destinationInfos == null)
            {
                return;
            }

            if (bClearArray && destinationInfos.Count > 0)
            {
                destinationInfos.Clear();
            }

            if (sourceNotFoundDiskDriveInfos == null || sourceNotFoundDiskDriveInfos.Count == 0)
            {
                return;
            }

            if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.PCIe))
            {
                cInformations4PCIe = new List<CommonIdentifyData>();
                GenericPCIeScaner.Find(sourceNotFoundDiskDriveInfos, ref cInformations4PCIe);
                if (cInformations4PCIe.Count > 0)
                {
                    // All scanner results are added together, with no VendorID or duplicate check.
                    destinationInfos.AddRange(cInformations4PCIe);
                }
            }
        }

        /// <summary>
        /// Same choice as InternalToPhisonManufacturer, but it uses the RealTek converter. The
        /// SerialNumber flag decides whether the serial is passed on.
        /// </summary>
        private StorageManufacturers InternalToRealTekManufacturer(string sourceModelNumber, string sourceSerialNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            StorageManufacturers cManufacturer = StorageManufacturers.Unknown;
            ProductNameValidationTypes cNameValidationFlags = ProductNameValidationTypes.None;
            string cModelNumber = string.Empty;

            cModelNumber = sourceModelNumber;
            cNameValidationFlags = this.NameValidationFlags;
            if (cNameValidationFlags.HasFlag(ProductNameValidationTypes.SerialNumber) == false)
            {
                cManufacturer = RealTekDataConverter.ToManufacturer(cModelNumber, sourceInterfaceType, sourceFirmwareRevision);
            }
            else
            {
                cManufacturer = RealTekDataConverter.ToManufacturer(cModelNumber, sourceSerialNumber, sourceInterfaceType, sourceFirmwareRevision);
            }

            return cManufacturer;
        }

        /// <summary>
        /// A linear search that is true only when some record has the same PhysicalAddress as the
        /// target. A null or empty list gives false.
        /// </summary>
        private bool CheckExist(ref List<CommonIdentifyData> sourceInfos, CommonIdentifyData targetInfos)
        {
            bool bResult = false;
            int iCount = 0;

            if (sourceInfos == null || sourceInfos.Count == 0)
            {
                return bResult;
            }

            iCount = sourceInfos.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (sourceInfos[i].PhysicalAddress == targetInfos.PhysicalAddress)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Clears the destination before checking the two source lists, so a null source leaves the
        /// destination empty rather than unchanged. For example, disks with Index 0, 1 and 2 and
        /// records at PhysicalAddress 0 and 2 leave only disk 1.
        /// </summary>
        private void FindNotFoundDiskDrives(List<DiskDriveInfo> sourceDiskDriveInfo, List<CommonIdentifyData> sourceAvailableDeviceInformations, ref List<DiskDriveInfo> destinationInfos)
        {
            if (destinationInfos == null)
            {
                return;
            }

            if (destinationInfos.Count > 0)
            {
                destinationInfos.Clear();
            }

            if (sourceDiskDriveInfo == null)
            {
                return;
            }

            if (sourceAvailableDeviceInformations == null)
            {
                return;
            }

            foreach (var item in sourceDiskDriveInfo)
            {
                // Compares a disk's Index with a record's PhysicalAddress. This assumes both use
                // the same drive numbering, and each disk costs one scan of all records.
                if (!sourceAvailableDeviceInformations.Any(info => info.PhysicalAddress == item.Index))
                {
                    destinationInfos.Add(item);
                }
            }
        }
    }
}
