/*
 * Runs an external command-line program at FilePath with one argument string and returns what it
 * wrote to standard output and standard error. Start picks one of two paths. StartSync reads both
 * streams to their end on the calling thread, while StartAsync collects lines through the
 * process's data events and waits on two events that signal end of stream. Both return empty text
 * without starting anything when the file is missing or the argument is blank, and both rethrow
 * failures from starting or reading.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text;
using Norrano.VeldeNo.Common;


namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT
{
    /// <summary>
    /// This class is dedicated to operating to the executable command line program.
    /// 
    /// Usage Example:
    ///     RedirectExeCommand demo = new RedirectExeCommand();
    ///     demo.FilePath = "extended program path";
    ///     demo.Start(false, "cmd argument", out strOutput, out strError);
    ///     See source code for more detailed information
    /// </summary>
    internal class RedirectExeCommand
    {
        public RedirectExeCommand()
        {
            FilePath = string.Empty;
        }

        /// <summary>
        /// Path of the program to run. It is empty by default, which makes IsExist false and every
        /// start a no-op.
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        public bool IsExist
        {
            get
            {
                bool bExist = false;
                // IsNullOrWhiteSpace already covers null and empty, so the path must contain a
                // non-space character before the file system is asked.
                if (string.IsNullOrEmpty(FilePath) || string.IsNullOrWhiteSpace(FilePath))
                {
                    return bExist;
                }

                bExist = System.IO.File.Exists(FilePath);
                return bExist;
            }
        }

        /// <summary>
        /// Extended program start method
        /// </summary>
        /// <param name="bAsynchronousOperation"> Enable asynchronous operation environment </param>
        /// <param name="cmdArgument"> Assign command line argument value </param>
        public void Start(bool bAsynchronousOperation, string cmdArgument, out string pStandardOutputText, out string pStandardErrorText)
        {
            if (bAsynchronousOperation == false)
            {
                StartSync(cmdArgument, out pStandardOutputText, out pStandardErrorText);
            }
            else
            {
                // The asynchronous path is called with the timeout off, so it waits for the
                // process to exit without limit.
                StartAsync(cmdArgument, false, out pStandardOutputText, out pStandardErrorText);
            }
        }

        /// <summary>
        /// Blocks until the program exits. Both outputs start as empty strings, so a missing file,
        /// a blank argument or a start that reports false all return empty text rather than an
        /// error.
        /// </summary>
        public void StartSync(string cmdArgument, out string pStandardOutputText, out string pStandardErrorText)
        {
            ProcessStartInfo pProcessStartInfo = null;
            StreamReader pStandardOutputReader = null;
            StreamReader pStandardErrorReader = null;

            string strErrDescript = string.Empty;

            pStandardOutputText = string.Empty;
            pStandardErrorText = string.Empty;

            if (IsExist == false)
            {
                return;
            }
            if (string.IsNullOrEmpty(cmdArgument) || string.IsNullOrWhiteSpace(cmdArgument))
            {
                return;
            }

            try
            {
                /* Clear leading and trailing space character */
                string strCmdArgument = cmdArgument.Trim();
                // The trimmed argument string is passed whole as the command line after the
                // program path.
                pProcessStartInfo = new ProcessStartInfo(FilePath, strCmdArgument);
                pProcessStartInfo.ErrorDialog = false;

                // Redirecting the streams requires UseShellExecute to be false; CreateNoWindow
                // keeps a console window from opening for the tool.
                pProcessStartInfo.UseShellExecute = false;
                pProcessStartInfo.CreateNoWindow = true;

                /* 
                Set StandardError、StandardInput、StandardOutput Redirect read flag to "true" in StarInfo
                Otherwise, call "StandardError.Close()、StandardInput.Close()、StandardOutput.Close()"
                Will throw exception
                */
                pProcessStartInfo.RedirectStandardError = true;
                pProcessStartInfo.RedirectStandardInput = true;
                pProcessStartInfo.RedirectStandardOutput = true;

                Process pProcess = new Process();
                pProcess.StartInfo = pProcessStartInfo;

                bool bStartFlag = pProcess.Start();
                if (bStartFlag)
                {
                    pStandardOutputReader = pProcess.StandardOutput;
                    pStandardErrorReader = pProcess.StandardError;
                    // Both streams are drained before waiting for exit, so a tool writing more
                    // than the pipe buffer holds cannot block.
                    Task<string> pErrorReadTask = pStandardErrorReader.ReadToEndAsync();
                    // Standard error drains on its own task while this thread reads standard
                    // output. Result then blocks until the error stream reaches its end.
                    pStandardOutputText = pStandardOutputReader.ReadToEnd();
                    pStandardErrorText = pErrorReadTask.Result;

                    // Both streams have ended by this point, so waiting here only collects the
                    // process's termination.
                    pProcess.WaitForExit();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Release resources
                if (pStandardOutputReader != null)
                {
                    pStandardOutputReader.Close();
                }
                if (pStandardErrorReader != null)
                {
                    pStandardErrorReader.Close();
                }
            }
        }

        /// <summary>
        /// With bWaitForExitTimeout true, waits at most four minutes for exit and then one second
        /// for each stream; otherwise it waits for exit without limit. In both cases whatever text
        /// was buffered is returned. A timeout is only written to the console, so callers receive
        /// no signal for it.
        /// </summary>
        public void StartAsync(string cmdArgument, bool bWaitForExitTimeout, out string pStandardOutputText, out string pStandardErrorText)
        {
            ProcessStartInfo pProcessStartInfo = null;
            // Four minutes in milliseconds (1000 × 60 × 4 = 240000) bounds the exit wait, and one
            // second bounds each end-of-stream wait.
            int iMaximumWaitTime = 1000 * 60 * 4;     // 4 minutes
            int iWaitHandleTimeout = 1000 * 1;        // 1 second

            string strErrDescript = string.Empty;
            string strCmdArgument = string.Empty;
            // The event handlers fill these buffers on other threads, and they are read only after
            // the waits below.
            StringBuilder pOutputBuf = new StringBuilder();
            StringBuilder pErrorBuf = new StringBuilder();
            bool bRetValue = false;

            pStandardOutputText = string.Empty;
            pStandardErrorText = string.Empty;

            if (IsExist == false)
            {
                return;
            }
            if (string.IsNullOrEmpty(cmdArgument) || string.IsNullOrWhiteSpace(cmdArgument))
            {
                return;
            }

            try
            {
                /* Clear leading and trailing space character */
                strCmdArgument = cmdArgument.Trim();

                pProcessStartInfo = new ProcessStartInfo(FilePath, strCmdArgument);
                pProcessStartInfo.ErrorDialog = false;

                pProcessStartInfo.UseShellExecute = false;
                pProcessStartInfo.CreateNoWindow = true;

                /* 
                Set StandardError、StandardInput、StandardOutput Redirect read flag to "true" in StarInfo
                Otherwise, call "StandardError.Close()、StandardInput.Close()、StandardOutput.Close()"
                Will throw exception
                */
                pProcessStartInfo.RedirectStandardError = true;
                pProcessStartInfo.RedirectStandardInput = true;
                pProcessStartInfo.RedirectStandardOutput = true;

                using (Process pProcess = new Process())
                {
                    try
                    {
                        pProcess.StartInfo = pProcessStartInfo;

                        using (AutoResetEvent outputWaitHandle = new AutoResetEvent(false))
                        using (AutoResetEvent errorWaitHandle = new AutoResetEvent(false))
                        {
                            // Handlers are attached before Start and before the Begin...ReadLine
                            // calls, so no line arrives without one. Each non-null line is
                            // appended with a newline, so lines "a" and "b" come back as "a",
                            // newline, "b", newline.
                            pProcess.OutputDataReceived += (sender, e) =>
                            {
                                try
                                {
                                    // A null Data marks the end of the stream, and it is the only
                                    // point where the wait handle is set.
                                    if (e.Data == null)
                                    {
                                        // Add "outputWaitHandle.Set()" for replacing 
                                        // "StandardOutput.Close();" and "waiting for the reading-operation to return null value"
                                        outputWaitHandle.Set();
                                    }
                                    else
                                    {
                                        pOutputBuf.AppendLine(e.Data);
                                    }
                                }
                                catch (Exception exp)
                                {
                                    // Exceptions inside the handler are written to the console
                                    // instead of escaping the event thread.
                                    Console.WriteLine(exp);
                                }
                            };

                            pProcess.ErrorDataReceived += (sender, e) =>
                            {
                                try
                                {
                                    if (e.Data == null)
                                    {
                                        // The same end-of-stream signal for standard error, which
                                        // the waits below rely on.
                                        errorWaitHandle.Set();
                                    }
                                    else
                                    {
                                        pErrorBuf.AppendLine(e.Data);
                                    }
                                }
                                catch (Exception exp)
                                {
                                    Console.WriteLine(exp);
                                }
                            };

                            bool bStartFlag = pProcess.Start();
                            if (bStartFlag == false)
                            {
                                // If Start reports false, both outputs stay empty and the method
                                // returns without waiting.
                                return;
                            }

                            // Asynchronous reading can only begin after Start; from here on the
                            // handlers run as lines arrive.
                            pProcess.BeginOutputReadLine();
                            pProcess.BeginErrorReadLine();

                            if (bWaitForExitTimeout)
                            {
                                // Timeout setting (4 minite)
                                bRetValue = pProcess.WaitForExit(iMaximumWaitTime) &&
                                            outputWaitHandle.WaitOne(iWaitHandleTimeout) &&
                                            errorWaitHandle.WaitOne(iWaitHandleTimeout);

                                // The && chain stops at the first failure. If the process is still
                                // running after four minutes, the stream waits are skipped and the
                                // text read so far is returned.
                                if (bRetValue == false)
                                {
                                    Console.WriteLine("Process and AutoResetEvent objects are timed out ...");
                                }

                                pStandardOutputText = pOutputBuf.ToString();
                                pStandardErrorText = pErrorBuf.ToString();
                            }
                            else
                            {
                                // No Timeout setting 
                                // Call OutputWaitHandle.WaitOne() to make sure the process of reading has been return.
                                pProcess.WaitForExit();
                                // The one-second waits can still fail if a stream's final null has
                                // not arrived, and then the partial buffers are returned.
                                bRetValue = outputWaitHandle.WaitOne(iWaitHandleTimeout) &&
                                            errorWaitHandle.WaitOne(iWaitHandleTimeout);

                                if (bRetValue == false)
                                {
                                    Console.WriteLine("AutoResetEvent objects are timed out ...");
                                }

                                pStandardOutputText = pOutputBuf.ToString();
                                pStandardErrorText = pErrorBuf.ToString();
                            }
                        }
                    }
                    finally
                    {
                        // Release resources and memory
                        if (pProcess != null)
                        {
                            pProcess.Dispose();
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
