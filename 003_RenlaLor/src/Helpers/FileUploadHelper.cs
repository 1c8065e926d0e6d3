/*
 * Uploads the app's log file from the personal folder to the sync service in Base64 chunks while a
 * cancellable progress dialog is shown. The upload opens a handle with BeginFileUpload, sends each
 * chunk with UploadChunk tagged by that handle and its byte offset, and closes it with
 * EndFileUpload. The dialog's cancel action clears a flag that the loop checks after each chunk.
 * The flag is shared by all calls on one instance, and UploadFile resets it at the start of each
 * upload.
 */
using Acr.UserDialogs;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.IO;
using Xamarin.Forms;

namespace RenlaLor.Helpers
{
    public class FileUploadHelper
    {
        protected IUserDialogs _Dialogs { get; }

        /// <summary>
        /// Set to false by the progress dialog's cancel action and read by the upload loop, so a
        /// cancel stops the upload after the chunk that is being sent.
        /// </summary>
        private bool _keepUploading = true;

        public FileUploadHelper()
        {
            _Dialogs = UserDialogs.Instance;
        }

        /// <summary>
        /// Does nothing and shows the dialog only briefly when log.txt is missing. Because the
        /// method is async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void UploadFile()
        {
            _keepUploading = true;
            using (var progress = _Dialogs.Progress("Uploading", () => { _keepUploading = false; }))
            {
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "log.txt");

                if (!File.Exists(filePath))
                {
                    return;
                }

                //UPLOAD LOGFILE
                FileStream sourceStream;

                sourceStream = File.OpenRead(filePath);
                string newFileHandle = await SyncService.BeginFileUpload("log.txt");

                // Chunks hold at most 524288 bytes, so a 1,200,000-byte log goes out as chunks at
                // offsets 0, 524288 and 1048576, the last one holding 151424 bytes.
                byte[] buffer = new byte[0x080000];
                long fileSize = 0;
                long totalBytesRead = 0;

                using (sourceStream)
                {
                    int bytesRead = 0;
                    fileSize = sourceStream.Length;
                    do
                    {
                        long startAt = sourceStream.Position;
                        // Reads no further than the size taken at the start, as the log may grow while it is sent.
                        bytesRead = await sourceStream.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, fileSize - startAt));

                        // Trims the buffer so the Base64 text holds only the bytes read on this
                        // pass.
                        if (bytesRead < buffer.Length)
                        {
                            Array.Resize(ref buffer, bytesRead);
                        }


                        string fileAsBase64 = Convert.ToBase64String(buffer);

                        //SEND TO WEBAPI
                        MediaChunk mdc = new MediaChunk()
                        {
                            FileHandle = newFileHandle,
                            Data = fileAsBase64,
                            StartAt = startAt.ToString()
                        };

                        await SyncService.UploadChunk(mdc);

                        totalBytesRead += bytesRead;
                        // For example, after the first 524288 bytes of a 1,200,000-byte file,
                        // 524288 / 1200000 ≈ 0.437 gives 43 percent.
                        progress.PercentComplete = (int)(CalculateProgress(totalBytesRead, fileSize) * 100);
                    }
                    while (bytesRead > 0 && _keepUploading);
                }

                // The second argument passed to EndFileUpload is true when the user cancelled the
                // upload and false when it ran to the end.
                if (!_keepUploading)
                {
                    await SyncService.EndFileUpload(newFileHandle, true, fileSize);
                }
                else
                {
                    await SyncService.EndFileUpload(newFileHandle, false, fileSize);
                }

                sourceStream.Dispose();
            }
        }

        /// <summary>
        /// Returns completed divided by total as a fraction from 0 to 1, computed in double so that
        /// integer division does not truncate it to zero.
        /// </summary>
        private double CalculateProgress(long completed, long total)
        {
            var current = Convert.ToDouble(completed);
            var Total = Convert.ToDouble(total);

            var finished = current / Total;
            return finished;
        }
    }
}
