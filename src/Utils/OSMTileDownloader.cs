/*
 * Downloads map tiles in the background, one at a time, through the shared Instance. QueueRequest
 * records each URL as pending and starts a thread-pool worker if none is running. MakeTileRequest
 * takes one request, writes the response to a ".tmp" file beside the destination, renames it into
 * place and raises TileDownloaded. It then reschedules itself while the queue is non-empty. All
 * queue and dictionary access is guarded by locking Instance, and a URL whose attempt failed is
 * refused for 60 seconds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;

namespace GpsCycleComputer.Utils
{
    class OSMTileDownloader
    {
        public class Request
        {
            public string Url;
            public string Destination;
        }

        public static OSMTileDownloader Instance = new OSMTileDownloader();
        /// <summary>
        /// Maps each URL to the time of its last started attempt. An entry remains only when that
        /// attempt failed, and the whole map is emptied on the next request once it holds more than
        /// 200 entries.
        /// </summary>
        private Dictionary<string, DateTime> FailedRequestedFiles = new Dictionary<string, DateTime>();
        /// <summary>
        /// Holds URLs that are queued but not yet taken by the worker, so duplicate requests are
        /// dropped.
        /// </summary>
        private Dictionary<string, DateTime> CurrentRequestedFiles = new Dictionary<string, DateTime>();

        public event EventHandler TileDownloaded;
        List<Request> RequestQueue = new List<Request>();
        /// <summary>
        /// True while a worker is scheduled or running. It keeps the worker count at one, so
        /// downloads happen one after another.
        /// </summary>
        private bool RequestActive = false;

        public void QueueRequest(Request request)
        {
            lock (Instance)
            {
                DateTime stamp;
                if (CurrentRequestedFiles.TryGetValue(request.Url,out stamp))
                {
                    return;
                }

                // For example, a URL that failed 30 seconds ago is ignored, while one that failed
                // 61 seconds ago is queued again.
                if (FailedRequestedFiles.TryGetValue(request.Url, out stamp))
                {
                    if ((DateTime.Now-stamp).TotalSeconds<60) // to be on the safe side ....
                        return;
                }
                if (FailedRequestedFiles.Count > 200)
                {
                    FailedRequestedFiles.Clear();
                }
                
                stamp = DateTime.Now;

                CurrentRequestedFiles[request.Url] = stamp;
                RequestQueue.Add(request);

                if (RequestQueue.Count >= 1 && RequestActive == false)
                {
                    RequestActive = true;
                    System.Threading.ThreadPool.QueueUserWorkItem(MakeTileRequest);
                }

            }
        }

        void MakeTileRequest(object ignored)
        {
            string tempFile = string.Empty;
            try
            {
               
                Request request = null;
                lock (Instance)
                {
                    // Takes the most recently queued request first, so older requests wait while
                    // newer ones keep arriving.
                    int last = RequestQueue.Count - 1;
                    request = new Request();
                    request.Destination = RequestQueue[last].Destination;
                    request.Url = RequestQueue[last].Url;
                    RequestQueue.RemoveAt(last);
                    CurrentRequestedFiles.Remove(request.Url);
                    // The URL is marked as failed before the download starts. Only reaching the
                    // removal after the download clears the mark, so any exception leaves the URL
                    // blocked for 60 seconds.
                    FailedRequestedFiles[request.Url] = DateTime.Now;
                }
                // When downloads are disabled, the request is consumed without fetching and its
                // failure mark is cleared, so it can be queued again later.
                if (GpsCycleComputer.Options.AllOptions.Instance.PlotOptions.DownloadEnabled)
                {
                    tempFile = request.Destination + ".tmp";
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(request.Url);
                    // set Credentials (for ISA Server Connection)
                    httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                    httpWebRequest.Timeout = 5000; // 5 seconds
                    httpWebRequest.ReadWriteTimeout = 5000; // 5 seconds
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                            throw new WebException(httpWebResponse.StatusDescription);

                        using (Stream stream = httpWebResponse.GetResponseStream())
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(request.Destination));
                            using (FileStream fileStream = new FileStream(tempFile, FileMode.Create))
                            using (BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.UTF8))
                            {
                                byte[] buffer = new byte[4096];
                                int n;
                                while ((n = stream.Read(buffer, 0, 4096)) != 0) // I have to do this myself !!!! difference in compact version of the framework.
                                    binaryWriter.Write(buffer, 0, n);
                            }
                        }
                    }
                    // The destination appears only once the whole body has been written to the
                    // temporary file. File.Move throws if the destination already exists, which
                    // leads to the catch, where the temporary file is deleted.
                    File.Move(tempFile, request.Destination);
                    try
                    {
                        if (TileDownloaded != null)
                            TileDownloaded(this, EventArgs.Empty);
                    }
                    catch (NullReferenceException)
                    { }
                }

                lock (Instance)
                {
                    FailedRequestedFiles.Remove(request.Url);
                }
            }
            catch (Exception )            
            {
                try
                {
                    if (!string.IsNullOrEmpty(tempFile) && File.Exists(tempFile))
                        File.Delete(tempFile);
                }
                catch (Exception)            
                { }
            }

            // Runs after both success and failure, so one failing tile does not stop the rest of
            // the queue. RequestActive is cleared only when the queue is empty, under the same
            // lock that QueueRequest checks.
            lock (Instance)
            {
                if (RequestQueue.Count > 0)
                {
                    RequestActive = true;
                    System.Threading.ThreadPool.QueueUserWorkItem(MakeTileRequest);
                }
                else
                {
                    RequestActive = false;
                }
            }
        }
    }
}
