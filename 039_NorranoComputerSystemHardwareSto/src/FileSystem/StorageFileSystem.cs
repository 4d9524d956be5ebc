/*
 * Runs long disk jobs on BackgroundWorker threads: filling a root path with 1 GiB dummy files,
 * deleting them, writing firmware to a drive and scanning for drives. OptimizationBackgroundWorker
 * drives two child workers in turn: it starts the create worker, polls it once a second, and waits
 * for the child's completed handler to set DoWorkStatus before starting the delete worker the same
 * way. Both child workers take a DummyFileConfig as their argument. Child progress (0–100) is
 * folded into one outer scale, create into 1–50 and delete into 51–100, and a lock keeps late
 * progress events from overwriting a completed stage.
 */
using Norrano.ComputerSystemHardware.Storage.Win32.FileSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Norrano.ComputerSystemHardware.Storage.FileSystem
{
    public class CreateDummyFileBackgroundWorker : BackgroundWorker
    {
        /// <summary>
        /// 1024 * 1024 * 1024 = 1,073,741,824 bytes, one GiB per dummy file; the product fits in an
        /// int before being widened to long.
        /// </summary>
        private const long VAL_DUMMY_FILE_SIZE = (1024 * 1024 * 1024);

        public CreateDummyFileBackgroundWorker() : base()
        {
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = true;

            this.DoWork += CreateDummyFileBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Creates the file count returned by DummyFileRule for this root and size, reporting
        /// progress after each file. Result is true when there was nothing to create or the loop
        /// was cancelled, and false when the argument is not a DummyFileConfig or a file could not
        /// be created.
        /// </summary>
        private void CreateDummyFileBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = null;
            DummyFileConfig config = null;
            long totalOfCreate = 0;
            DummyFileCommand dummyFileCommand = null;
            int percentage = 0;
            Stopwatch totalElapsed = null;

            e.Result = false;

            worker = sender as BackgroundWorker;

            if (worker == null)
                return;

            config = e.Argument as DummyFileConfig;

            if (config == null)
                return;

            totalOfCreate = DummyFileRule.GetDummyFileCount(config.RootPath, VAL_DUMMY_FILE_SIZE);

            // A zero count ends the job at once as a success, still reporting 100 so listeners see
            // the stage finish.
            if (totalOfCreate == 0)
            {
                e.Result = true;
                worker.ReportProgress(100);
                return;
            }

            totalElapsed = Stopwatch.StartNew();

            dummyFileCommand = new DummyFileCommand();

            for (long loopI = 0; loopI < totalOfCreate; loopI++)
            {
                if (worker.CancellationPending == true)
                {
                    // Cancellation counts as a successful outcome (Result true); files already
                    // written stay on disk.
                    e.Cancel = true;
                    e.Result = true;
                    worker.ReportProgress(100);
                    break;
                }

                // The loop index is passed with each file, so the files are created in order 0, 1,
                // 2 and so on; on the first failure the loop stops and files made so far are left
                // in place.
                if (dummyFileCommand.CreateNew(config.RootPath, loopI, VAL_DUMMY_FILE_SIZE) == false)
                {
                    worker.ReportProgress(100);
                    e.Result = false;
                    break;
                }

                percentage = DummyFileRule.ToPercetage(loopI, totalOfCreate);
                worker.ReportProgress(percentage);
            }

            totalElapsed.Stop();

            Console.WriteLine(@"CreateDummyFileBackgroundWorker_DoWork is spent {0} ms", totalElapsed.ElapsedMilliseconds);
        }
    }

    public class DeleteDummyFileBackgroundWorker : BackgroundWorker
    {
        private const long VAL_DUMMY_FILE_SIZE = (1024 * 1024 * 1024);

        public DeleteDummyFileBackgroundWorker() : base()
        {
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = false;

            this.DoWork += DeleteDummyFileBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Deletes every top-level file in RootPath that matches DummyFileRule's search pattern,
        /// reporting progress per file; Directory.GetFiles does not search subfolders.
        /// </summary>
        private void DeleteDummyFileBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = null;
            DummyFileConfig config = null;
            long totalOfCreate = 0;
            DummyFileCommand dummyFileCommand = null;
            int percentage = 0;
            string[] filePaths = null;
            string searchPattern = string.Empty;
            Stopwatch totalElapsed = null;

            e.Result = false;

            worker = sender as BackgroundWorker;

            if (worker == null)
                return;

            config = e.Argument as DummyFileConfig;

            if (config == null)
                return;

            searchPattern = DummyFileRule.GetSearchPattern();
            filePaths = Directory.GetFiles(config.RootPath, searchPattern);
            totalOfCreate = filePaths.Count();

            // With no matching files the job reports 100 and succeeds without deleting anything.
            if (totalOfCreate == 0)
            {
                e.Result = true;
                worker.ReportProgress(100);
                return;
            }

            totalElapsed = Stopwatch.StartNew();

            dummyFileCommand = new DummyFileCommand();

            for (long loopI = 0; loopI < totalOfCreate; loopI++)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    e.Result = true;
                    worker.ReportProgress(100);
                    break;
                }

                // Entries are deleted in the order Directory.GetFiles returned them.
                dummyFileCommand.Delete(filePaths[loopI]);

                percentage = DummyFileRule.ToPercetage(loopI, totalOfCreate);
                worker.ReportProgress(percentage);
            }

            totalElapsed.Stop();

            Console.WriteLine(@"DeleteDummyFileBackgroundWorker_DoWork is spent {0} ms", totalElapsed.ElapsedMilliseconds);
        }
    }

    public class FirmwareUpdateBackgroundWorker : BackgroundWorker
    {
        public FirmwareUpdateBackgroundWorker()
            : base()
        {
            this.WorkerReportsProgress = false;
            this.WorkerSupportsCancellation = false;

            this.DoWork += SecureEraseBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Must be set before RunWorkerAsync, because the work method reads it on the worker
        /// thread.
        /// </summary>
        public string NewFirmwareBinaryFilePath { get; set; }

        /// <summary>
        /// Writes the firmware at NewFirmwareBinaryFilePath to the GenericDiskDrive passed as the
        /// argument and stores WriteFirmware's result in e.Result; if the argument is not a drive,
        /// Result is never set.
        /// </summary>
        private void SecureEraseBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool status = false;
            BackgroundWorker backgroundWorker = null;
            GenericDiskDrive genericDiskDrive = null;
            Stopwatch secureEraseStopWatch = null;
            string message = string.Empty;

            backgroundWorker = sender as BackgroundWorker;

            if (backgroundWorker == null)
                return;

            genericDiskDrive = e.Argument as GenericDiskDrive;

            if (genericDiskDrive == null)
                return;

            secureEraseStopWatch = Stopwatch.StartNew();

            status = genericDiskDrive.WriteFirmware(this.NewFirmwareBinaryFilePath);

            secureEraseStopWatch.Stop();

            e.Result = status;

            message = string.Format(@"SecureErase status = {0} ( {1}ms ).", status.ToString(), secureEraseStopWatch.ElapsedMilliseconds);
        }
    }

    public class DummyFileConfig : IEquatable<DummyFileConfig>
    {
        public DummyFileConfig()
        {
        }

        public string RootPath { get; set; }

        public virtual object Clone()
        {
            DummyFileConfig clone = new DummyFileConfig()
            {
                RootPath = this.RootPath
            };

            return clone;
        }

        public bool Equals(DummyFileConfig other)
        {
            bool status = false;

            // Root paths are compared case-insensitively with the invariant culture, so two
            // configs that differ only in letter case are equal.
            if (string.Compare(this.RootPath, other.RootPath, true, CultureInfo.InvariantCulture) != 0)
                return status;

            status = true;

            return status;
        }
    }

    public class OptimizationBackgroundWorker : BackgroundWorker
    {
        CreateDummyFileBackgroundWorker m_createFileBackgroundWorker;
        DeleteDummyFileBackgroundWorker m_deleteFileBackgroundWorker;
        private readonly object m_statusLock = new object();

        public OptimizationBackgroundWorker() : base()
        {
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = true;
            this.DoWorkStatus = OptimizeWorkStates.Stop;

            this.DoWork += OptimizationBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Written by the work method and by the child workers' event handlers; the second and
        /// fourth waiting loops in the work method only end when a completed handler sets the
        /// matching *Completed value.
        /// </summary>
        public OptimizeWorkStates DoWorkStatus { get; set; }

        /// <summary>
        /// Runs the create stage and then the delete stage on the same config. Cancelling stops the
        /// first polling loop early and asks the create worker to cancel, but the method still
        /// waits for the create stage to finish and still runs the delete stage.
        /// </summary>
        private void OptimizationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = null;
            DummyFileConfig config = null;
            Stopwatch totalElapsed = null;

            DoWorkStatus = OptimizeWorkStates.Initialize;

            e.Result = false;

            worker = sender as BackgroundWorker;

            if (worker == null)
            {
                DoWorkStatus = OptimizeWorkStates.Stop;
                return;
            }

            config = e.Argument as DummyFileConfig;

            if (config == null)
            {
                DoWorkStatus = OptimizeWorkStates.Stop;
                return;
            }

            totalElapsed = Stopwatch.StartNew();

            // Child workers are built once and reused, so their event handlers are attached only
            // once even if this worker runs again.
            if (m_createFileBackgroundWorker == null)
            {
                m_createFileBackgroundWorker = new CreateDummyFileBackgroundWorker();

                m_createFileBackgroundWorker.ProgressChanged += CreateDummyFileBackgroundWorker_ProgressChanged;
                m_createFileBackgroundWorker.RunWorkerCompleted += CreateDummyFileBackgroundWorker_RunWorkerCompleted;
            }

            m_createFileBackgroundWorker.RunWorkerAsync(config);

            while (true)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    m_createFileBackgroundWorker.CancelAsync();
                    break;
                }

                if (m_createFileBackgroundWorker.IsBusy == false)
                    break;

                Thread.Sleep(1000);
            }

            // IsBusy alone does not end the stage; the following loop waits until
            // CreateDummyFileBackgroundWorker_RunWorkerCompleted has set the status, so the delete
            // stage never starts before that handler runs.
            Thread.Sleep(1000);

            // This loop has no timeout or cancellation check; it depends on the create worker's
            // completed handler always firing.
            while (true)
            {
                if (DoWorkStatus == OptimizeWorkStates.CreateFileDoWorkCompleted)
                {
                    Thread.Sleep(1000);
                    break;
                }

                Thread.Sleep(1000);
            }

            if (m_deleteFileBackgroundWorker == null)
            {
                m_deleteFileBackgroundWorker = new DeleteDummyFileBackgroundWorker();

                m_deleteFileBackgroundWorker.ProgressChanged += DeleteDummyFileBackgroundWorker_ProgressChanged;
                m_deleteFileBackgroundWorker.RunWorkerCompleted += DeleteDummyFileBackgroundWorker_RunWorkerCompleted;
            }

            m_deleteFileBackgroundWorker.RunWorkerAsync(config);

            // The delete stage has no cancellation check, as the delete worker does not support
            // cancelling.
            while (true)
            {
                if (m_deleteFileBackgroundWorker.IsBusy == false)
                    break;

                Thread.Sleep(1000);
            }

            Thread.Sleep(1000);

            while (true)
            {
                if (DoWorkStatus == OptimizeWorkStates.DeleteFileDoWorkCompleted)
                {
                    Thread.Sleep(1000);
                    break;
                }

                Thread.Sleep(1000);
            }

            totalElapsed.Stop();

            e.Result = true;

            DoWorkStatus = OptimizeWorkStates.AllDoWorkCompleted;
        }

        /// <summary>
        /// Maps create progress onto the first half of the outer scale. For example, 0 gives 1, 1
        /// gives 0 and is raised to 1, 37 gives 18, and 100 gives 50. The outer worker never
        /// reports 0 during this stage.
        /// </summary>
        private void CreateDummyFileBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percentage = 0;

            lock (m_statusLock)
            {
                // Only progress below 100 marks the stage as running, and never after it is marked
                // completed, so a progress event arriving after the completed handler cannot undo
                // the completion that the work method is waiting for.
                if (e.ProgressPercentage < 100 && this.DoWorkStatus != OptimizeWorkStates.CreateFileDoWorkCompleted)
                    this.DoWorkStatus = OptimizeWorkStates.CreateFileDoWork;
            }

            if (e.ProgressPercentage == 0)
                percentage = 1;
            else
            {
                percentage = e.ProgressPercentage / 2;

                if (percentage == 0)
                    percentage = 1;
            }

            this.ReportProgress(percentage);
        }

        /// <summary>
        /// Raised whether the create worker succeeded, failed or was cancelled; each case releases
        /// the waiting loop in the work method.
        /// </summary>
        private void CreateDummyFileBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_statusLock)
                this.DoWorkStatus = OptimizeWorkStates.CreateFileDoWorkCompleted;
        }

        /// <summary>
        /// Maps delete progress onto the second half of the outer scale by adding 50 to the halved
        /// value. For example, 0 gives 51, 37 gives 18 + 50 = 68, and 100 gives 100.
        /// </summary>
        private void DeleteDummyFileBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percentage = 0;
            int percentage2 = 0;

            lock (m_statusLock)
            {
                if (e.ProgressPercentage < 100 && this.DoWorkStatus != OptimizeWorkStates.DeleteFileDoWorkCompleted)
                    this.DoWorkStatus = OptimizeWorkStates.DeleteFileDoWork;
            }

            if (e.ProgressPercentage == 0)
                percentage = 1;
            else
            {
                percentage = e.ProgressPercentage / 2;

                if (percentage == 0)
                    percentage = 1;
            }

            percentage2 = 50 + percentage;

            this.ReportProgress(percentage2);
        }

        private void DeleteDummyFileBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_statusLock)
                this.DoWorkStatus = OptimizeWorkStates.DeleteFileDoWorkCompleted;
        }
    }

    public class ScanStorageBackgroundWorker : BackgroundWorker
    {
        public ScanStorageBackgroundWorker() : base()
        {
            this.WorkerReportsProgress = false;
            this.WorkerSupportsCancellation = false;

            this.DoWork += ScanStorageBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Searches for SATA, PCIe, USB and USB_NVME drives in one call and returns the filled
        /// List&lt;GenericDiskDrive&gt; as e.Result; an empty list means none were found.
        /// </summary>
        private void ScanStorageBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<GenericDiskDrive> foundDriveList = null;
            Stopwatch totalElapsed = null;
            string message = string.Empty;
            // Bus types are flags, so OR-ing them together asks Find for all four interfaces at
            // once.
            StorageBusInterfaceTypes sourceBusInterfaceType = StorageBusInterfaceTypes.SATA | StorageBusInterfaceTypes.PCIe;

            BackgroundWorker worker = sender as BackgroundWorker;

            if (worker == null)
                return;

            totalElapsed = Stopwatch.StartNew();

            DiskDriveManagement storageQuery = new DiskDriveManagement();
            foundDriveList = new List<GenericDiskDrive>();

            sourceBusInterfaceType |= StorageBusInterfaceTypes.USB;
            sourceBusInterfaceType |= StorageBusInterfaceTypes.USB_NVME;

            // Find fills the list passed by ref, which starts empty.
            storageQuery.Find(sourceBusInterfaceType, ref foundDriveList);

            totalElapsed.Stop();

            message = string.Format(@"Number of disk = {0} ( {1}ms ).", foundDriveList.Count, totalElapsed.ElapsedMilliseconds);

            e.Result = foundDriveList;
        }
    }
}
