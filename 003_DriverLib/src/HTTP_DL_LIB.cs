using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net;

namespace HTTP_LIB
{
    /// <summary>
    /// Downloads files from the update server over HTTP and reports progress and completion to
    /// the caller's callbacks. The server address comes from the "DL_Server" setting in the host
    /// program's .config (appSettings); a run points it (or the http_proxy) at a local server.
    /// </summary>
    public class HTTP_DL_LIB
    {
        private const string DEFAULT_DL_SERVER = "http://downloads.example/FileList/Swhttp/LiveUpdate4/";

        public struct DL_Status_str
        {
            public int DL_Status;              // 0: fail, 1: success, 2: cancelled
            public int ProgressPercentage;
            public long BytesReceived;
            public long TotalBytesToReceive;
        }

        public delegate void DLProgressChange(DL_Status_str Dl_status);
        public delegate void DLCompleted(DL_Status_str Dl_status);

        private readonly DLProgressChange progressCallback;
        private readonly DLCompleted completedCallback;
        private readonly string dlServer;
        private WebClient client;

        public HTTP_DL_LIB(DLProgressChange progressCb, DLCompleted completedCb)
        {
            progressCallback = progressCb;
            completedCallback = completedCb;
            dlServer = ConfigurationManager.AppSettings["DL_Server"];
            if (string.IsNullOrEmpty(dlServer))
            {
                dlServer = DEFAULT_DL_SERVER;
            }
            if (!dlServer.EndsWith("/"))
            {
                dlServer += "/";
            }
        }

        public string Get_DL_Server_Addr()
        {
            return dlServer;
        }

        /// <summary>Downloads server/folder/file into the folder dest.</summary>
        public void DL_File(string folder, string file, string dest)
        {
            string url = dlServer;
            if (!string.IsNullOrEmpty(folder))
            {
                url += folder.Replace('\\', '/').Trim('/') + "/";
            }
            url += file;
            StartDownload(new Uri(url), Path.Combine(dest, file));
        }

        /// <summary>Downloads the full address url into the folder dest, under its own file name.</summary>
        public void DL_File(string url, string dest)
        {
            Uri uri = new Uri(url);
            StartDownload(uri, Path.Combine(dest, Path.GetFileName(uri.LocalPath)));
        }

        public void CancelAsyncDL()
        {
            WebClient wc = client;
            if (wc != null)
            {
                wc.CancelAsync();
            }
        }

        /// <summary>Asks the server for the length of the file at url; 0 when it can't be had.</summary>
        public static long Get_File_size_VIA_HTTP(string url)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "HEAD";
                req.Timeout = 15000;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    return resp.ContentLength > 0 ? resp.ContentLength : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private void StartDownload(Uri uri, string destFile)
        {
            DL_Status_str status = new DL_Status_str();
            try
            {
                string dir = Path.GetDirectoryName(destFile);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                WebClient wc = new WebClient();
                wc.DownloadProgressChanged += Wc_DownloadProgressChanged;
                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
                client = wc;
                wc.DownloadFileAsync(uri, destFile);
            }
            catch (Exception)
            {
                status.DL_Status = 0;
                if (completedCallback != null)
                {
                    completedCallback(status);
                }
            }
        }

        private void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (progressCallback == null)
            {
                return;
            }
            DL_Status_str status = new DL_Status_str();
            status.ProgressPercentage = e.ProgressPercentage;
            status.BytesReceived = e.BytesReceived;
            status.TotalBytesToReceive = e.TotalBytesToReceive;
            progressCallback(status);
        }

        private void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            WebClient wc = (WebClient)sender;
            if (client == wc)
            {
                client = null;
            }
            wc.Dispose();
            DL_Status_str status = new DL_Status_str();
            status.DL_Status = e.Cancelled ? 2 : (e.Error == null ? 1 : 0);
            if (status.DL_Status == 1)
            {
                status.ProgressPercentage = 100;
            }
            if (completedCallback != null)
            {
                completedCallback(status);
            }
        }
    }
}
