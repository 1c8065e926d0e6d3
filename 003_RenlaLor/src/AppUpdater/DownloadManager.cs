/*
 * Starts a download on a pool thread and returns at once; the file's bytes are fetched whole, the
 * target folder is made, and the file is written, after which one of the two flags is set.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenlaLor.AppUpdater
{
    /// <summary>
    /// Downloads a file in the background; the caller polls CompletedDownload and FailedDownload.
    /// </summary>
    public class DownloadManager
    {
        public bool CompletedDownload { get; private set; }
        public bool FailedDownload { get; private set; }
        public string FailMessage { get; private set; }

        public void DownloadFile(string path, string url)
        {
            // The task is not returned, so the caller cannot await it; failures surface only
            // through FailedDownload and FailMessage, and neither flag is ever cleared.
            Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        var bytes = await client.GetByteArrayAsync(url);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, bytes);
                    }
                    CompletedDownload = true;
                }
                catch (Exception ex)
                {
                    FailMessage = ex.Message;
                    FailedDownload = true;
                }
            });
        }
    }
}
