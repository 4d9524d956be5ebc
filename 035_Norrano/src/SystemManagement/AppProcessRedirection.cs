/*
 * Runs the executable at FilePath with a command-line argument, hidden and without the shell, and
 * returns its standard output and standard error as strings. IsExist gates every run: if the path
 * is blank, or is found neither as given nor in the system directory, the start methods return
 * empty text without launching anything. Start chooses between StartSync, which reads both pipes
 * to the end and then waits, and StartAsync, which gathers lines through events and can cap the
 * wait at four minutes. Set FilePath before starting; no other state is kept between calls.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

#endregion

namespace Norrano.SystemManagement
{
    public class AppProcessRedirection
    {
        public string FilePath { get; set; }

        /// <summary>
        /// Tries the path as given first, which for a relative path means the current directory.
        /// Only a relative path that is not found there is retried under
        /// Environment.SystemDirectory, so "tool.exe" with no local copy is looked up in the system
        /// directory. A blank or whitespace FilePath is false without touching the file system.
        /// </summary>
        public bool IsExist
        {
            get
            {
                var bResult = false; //default value
                var filePath = string.Empty;
                string compositeEXEPath = string.Empty;
                if (string.IsNullOrEmpty(FilePath)
                    || string.IsNullOrWhiteSpace(FilePath))
                {
                    return bResult;
                }

                filePath = FilePath;
                bResult = File.Exists(filePath);

                //relative path support
                if (bResult) return bResult;
                // A rooted path that failed is final, since Path.Combine with a rooted second part
                // would just return that same path.
                if (Path.IsPathRooted(filePath)) return bResult;

                //%windir%\\system32
                bResult = File.Exists(Path.Combine(Environment.SystemDirectory, filePath));

                return bResult;
            }
        }

        public AppProcessRedirection()
        {
            FilePath = string.Empty;
        }

        /// <summary>
        /// With bAsynchronousOperation true, false is passed as the timeout flag, so the wait for
        /// exit has no overall limit.
        /// </summary>
        public void Start(bool bAsynchronousOperation, string cmdArgument, out string pStandardOutputText,
            out string pStandardErrorText)
        {
            if (!bAsynchronousOperation)
            {
                StartSync(cmdArgument, out pStandardOutputText, out pStandardErrorText);
                return;
            }

            StartAsync(cmdArgument, false, out pStandardOutputText, out pStandardErrorText);
        }

        /// <summary>
        /// Blocks until the child exits. The child is started with FilePath exactly as stored, not
        /// with any system-directory path IsExist found. A blank argument string skips the run.
        /// </summary>
        public void StartSync(string cmdArgument, out string pStandardOutputText, out string pStandardErrorText)
        {
            var filePath = string.Empty;

            Process process = null;
            ProcessStartInfo processStartInfo = null;

            string arguments = string.Empty;

            //init output params
            pStandardOutputText = string.Empty;
            // Set before any early return because out parameters must be assigned on every path.
            pStandardErrorText = string.Empty;

            StreamReader ptrStreamReaderStandardOutput = null;
            StreamReader ptrStreamReaderStandardError = null;

            //load from initial members
            filePath = FilePath;

            //exe file existence check
            if (!IsExist)
            {
                return;
            }

            //check argument
            if (string.IsNullOrEmpty(cmdArgument)
                || string.IsNullOrWhiteSpace(cmdArgument))
            {
                return;
            }

            try
            {
                // Only outer whitespace is removed; inner spacing and quoting reach the child
                // unchanged.
                arguments = cmdArgument.Trim();
                processStartInfo = new ProcessStartInfo(filePath, arguments);
                {
                    //property default value
                    processStartInfo.ErrorDialog = false;
                    // Redirection requires UseShellExecute to be false; CreateNoWindow keeps a
                    // console child from opening a window.
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.CreateNoWindow = true;

                    //new property
                    processStartInfo.RedirectStandardError = true;
                    processStartInfo.RedirectStandardInput = true;
                    processStartInfo.RedirectStandardOutput = true;
                }

                process = new Process();
                process.StartInfo = processStartInfo;

                if (process.Start()) //process running success
                {
                    ptrStreamReaderStandardOutput = process.StandardOutput;
                    ptrStreamReaderStandardError = process.StandardError;

                    // Standard error is drained in the background while standard output is read to
                    // its end on this thread. Reading one pipe fully before the other could stall
                    // if the child fills the unread pipe while this thread still waits.
                    var standardErrorTask = ptrStreamReaderStandardError.ReadToEndAsync();
                    pStandardOutputText = ptrStreamReaderStandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // Result blocks until the error read finishes, so both strings are complete on
                    // return.
                    pStandardErrorText = standardErrorTask.Result;
                }
            }
            catch
            {
                // Exceptions reach the caller unchanged, and the finally block still closes both
                // readers.
                throw;
            }
            finally
            {
                if (ptrStreamReaderStandardOutput != null)
                    ptrStreamReaderStandardOutput.Close();
                if (ptrStreamReaderStandardError != null)
                    ptrStreamReaderStandardError.Close();
            }
        }

        /// <summary>
        /// Reads both pipes through line events. With bWaitForExitTimeout true, the process gets up
        /// to four minutes to exit and each stream one more second to report its end. A timeout
        /// only prints a console message, and whatever text has been gathered so far is still
        /// returned.
        /// </summary>
        public void StartAsync(string cmdArgument, bool bWaitForExitTimeout,
            out string pStandardOutputText, out string pStandardErrorText)
        {
            ProcessStartInfo processStartInfo = null;
            int processWaitExitTimeout = 4 * 60 * 1000; //4 minutes
            // This grace period applies to each stream after exit, giving its end-of-stream event
            // time to arrive.
            int waitExitTimeout = 1000; //1 second
            var filePath = string.Empty;
            string arguments = string.Empty;
            var outputBuf = new StringBuilder();
            var errorBuf = new StringBuilder();

            //init output params
            pStandardOutputText = string.Empty;
            pStandardErrorText = string.Empty;

            //load from initial members
            filePath = FilePath;

            //exe file existence check
            if (!IsExist)
            {
                return;
            }

            //check argument
            if (string.IsNullOrEmpty(cmdArgument)
                || string.IsNullOrWhiteSpace(cmdArgument))
            {
                return;
            }

            try
            {
                arguments = cmdArgument.Trim();
                processStartInfo = new ProcessStartInfo(filePath, arguments);
                {
                    //property default value
                    processStartInfo.ErrorDialog = false;
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.CreateNoWindow = true;

                    //new property
                    processStartInfo.RedirectStandardError = true;
                    processStartInfo.RedirectStandardInput = true;
                    processStartInfo.RedirectStandardOutput = true;
                }

                using (var process = new Process())
                {
                    process.StartInfo = processStartInfo;
                    using (var outputWaitHandle = new AutoResetEvent(false))
                    using (var errorWaitHandle = new AutoResetEvent(false))
                    {
                        // Each line is appended with Environment.NewLine, so lines "a" and "b"
                        // give "a", newline, "b", newline. Setting the handle tells the waiting
                        // code that no more lines will come.
                        process.OutputDataReceived += (sender, e) =>
                        {
                            //NOTE: The Data property value is null if the read operation reaches the end of the stream.
                            try
                            {
                                if (e.Data == null)
                                    outputWaitHandle.Set();
                                else
                                    outputBuf.AppendLine(e.Data);
                            }
                            catch (Exception oEx)
                            {
                                // These handlers run off the calling thread, so an exception is
                                // printed here instead of escaping the callback.
                                Console.WriteLine(oEx);
                            }
                        };
                        process.ErrorDataReceived += (sender, e) =>
                        {
                            //NOTE: The Data property value is null if the read operation reaches the end of the stream.
                            try
                            {
                                if (e.Data == null)
                                    errorWaitHandle.Set();
                                else
                                    errorBuf.AppendLine(e.Data);
                            }
                            catch (Exception oEx)
                            {
                                Console.WriteLine(oEx);
                            }
                        };

                        if (!process.Start()) //process start failed
                        {
                            return;
                        }

                        // Event reading can only begin after Start, and the handlers are attached
                        // beforehand so that early lines are caught.
                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();

                        if (bWaitForExitTimeout)
                        {
                            // Because of short-circuit order, if the process does not exit in
                            // time, the stream handles are not waited on.
                            if (!process.WaitForExit(processWaitExitTimeout)
                                || !outputWaitHandle.WaitOne(waitExitTimeout)
                                || !errorWaitHandle.WaitOne(waitExitTimeout))
                            {
                                Console.WriteLine("Process and AutoResetEvent objects are timed out ...");
                            }

                            pStandardOutputText = outputBuf.ToString();
                            pStandardErrorText = errorBuf.ToString();
                        }
                        else
                        {
                            // Here the exit wait is unbounded, and only the two end-of-stream
                            // waits are limited to one second each.
                            process.WaitForExit();
                            if (!outputWaitHandle.WaitOne(waitExitTimeout)
                                || !errorWaitHandle.WaitOne(waitExitTimeout))
                            {
                                Console.WriteLine("AutoResetEvent objects are timed out ...");
                            }

                            pStandardOutputText = outputBuf.ToString();
                            pStandardErrorText = errorBuf.ToString();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
