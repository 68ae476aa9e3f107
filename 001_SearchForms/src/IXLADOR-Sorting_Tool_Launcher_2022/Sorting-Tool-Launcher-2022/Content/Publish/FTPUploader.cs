/*
 * Uploads index files to an FTP location and downloads them back, using FtpWebRequest for listing
 * and deleting and one WebClient for the transfers. Upload and Download each start a chain: the
 * first file is sent asynchronously, and each completion handler starts the next one by advancing
 * filePtr over the files array. Meanwhile the calling thread polls once a second until filePtr
 * passes the end, a transfer fails, or about an hour has passed. Because files, filePtr, request
 * and the success flags are instance fields, only one Upload or Download can run on an instance at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    public class FTPUploader : IUploader
    {
        private string uploadFtpUrl;
        private string indexDirectory;
        private string uploadFtpUsername;
        private string uploadFtpPassword;
        private IndexModel.OneStringDelegate logger;
        private string[] files;
        /// <summary>
        /// Index of the file being transferred. It starts at -1 so the first pre-increment picks
        /// index 0, and reaching files.Length tells the polling loop that the chain has finished.
        /// </summary>
        private int filePtr;
        private WebClient request;
        /// <summary>
        /// Set by the completion handler on the WebClient callback and read by the polling loop in
        /// Upload; a false value stops both the chain and the loop.
        /// </summary>
        private bool uploadSuccess;
        private bool downloadSuccess;
        /// <summary>
        /// Shared by both progress handlers and never reset between files, so a new file's first
        /// multiple of ten is not logged if it equals the last one logged.
        /// </summary>
        private int lastPercent = 0;
     
        public FTPUploader(string uploadFtpUrl, string indexDirectory, string uploadFtpUsername, string uploadFtpPassword, IndexModel.OneStringDelegate logger)
        {
            if (!uploadFtpUrl.EndsWith("/"))
                uploadFtpUrl = uploadFtpUrl + "/";
            this.uploadFtpUrl = uploadFtpUrl;
            this.indexDirectory = indexDirectory;
            this.uploadFtpUsername = uploadFtpUsername;
            this.uploadFtpPassword = uploadFtpPassword;
            this.logger = logger;
        }

        /// <summary>
        /// On any exception this logs and returns null, not an empty array, so callers must check
        /// for null.
        /// </summary>
        public string[] GetRemoteIndexDirectoryList()
        {
            FtpWebResponse response = null;
            try
            {
                string directory = "";

                FtpWebRequest request;

                request = (FtpWebRequest)FtpWebRequest.Create(uploadFtpUrl);
                request.Credentials = new NetworkCredential(uploadFtpUsername, uploadFtpPassword);

                request.Method = WebRequestMethods.Ftp.ListDirectory;

                response = (FtpWebResponse)request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    directory = reader.ReadToEnd();
                }
                // An NLST reply of "a\r\nb\r\n" gives ["a", "b"]; the trailing blank entry is
                // dropped.
                return directory.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception e)
            {
                logger("Exception: " + e.Message + "\r\n" + e.StackTrace);
                return null;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison.
        /// </summary>
        private bool IsInStringArray(string item, string[] array)
        {
            foreach (string arrayItem in array)
            {
                if (arrayItem == item)
                    return true;
            }
            return false;
        }

        /// <param name="files">filenames relative to uploadFtpUrl</param>
        public bool Delete(string[] files)
        {
            FtpWebRequest request = null;
            FtpWebResponse response = null;

            try
            {
                uploadSuccess = true;

                // Deletes one file at a time. The first failure throws, is logged and returns
                // false, so files before it are already gone and files after it are left in place.
                foreach (string file in files)
                {
                    request = (FtpWebRequest)FtpWebRequest.Create(uploadFtpUrl + file);
                    request.Credentials = new NetworkCredential(uploadFtpUsername, uploadFtpPassword);

                    request.Method = WebRequestMethods.Ftp.DeleteFile;

                    response = (FtpWebResponse)request.GetResponse();
                    logger("Delete " + file + " status: " + response.StatusDescription);
                    response.Close();
                }
                return uploadSuccess;
            }
            catch (Exception e)
            {
                logger("Exception: " + e.Message + "\r\n" + e.StackTrace);
                return false;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Returns true only after every filtered file has finished uploading. Unlike the other
        /// public methods, it rethrows exceptions after logging them.
        /// </summary>
        public bool Upload(string[] existingSlices)
        {
            try
            {
                uploadSuccess = true;
                request = new System.Net.WebClient();
                request.Credentials = new NetworkCredential(uploadFtpUsername, uploadFtpPassword);
                request.UploadProgressChanged += new System.Net.UploadProgressChangedEventHandler(this.request_UploadProgressChanged);
                request.UploadFileCompleted += new System.Net.UploadFileCompletedEventHandler(this.request_UploadFileCompleted);

                // Only the top-level files of the directory are listed; subdirectories are not
                // uploaded.
                files = Directory.GetFiles(indexDirectory);

                filePtr = -1;

                //
                // Don't re-upload slices that are already there
                //
                List<string> filteredFilesList = new List<string>(20);
                foreach (string file in files)
                {
                    // Matches on the file name alone, against remote names such as those from
                    // GetRemoteIndexDirectoryList; a null array means nothing is skipped.
                    if (existingSlices != null && IsInStringArray(Path.GetFileName(file), existingSlices))
                    {
                        continue;
                    }

                    if(file.ToLower().EndsWith(".dll"))
                    {
                        continue;
                    }

                    // Case-insensitive substring test against the full local path, not just the
                    // file name.
                    if (file.ToLower().Contains(IndexManagerTool2.Content.Publish.Republisher.Logger.repubName.ToLower()))
                    {
                        continue;
                    }
                    
                    filteredFilesList.Add(file);
                }
                files = filteredFilesList.ToArray();

                //Check slices dir is last so that we don't see shortDoc/ slice dirs upload in websearch when it goes and catches an error, because they come before their token maps
                for (int i = 0; i < files.Length; i++)
                {
                    // Only an entry named exactly "slices" is moved, and it is swapped with the
                    // last entry, e.g. [a, slices, b] becomes [a, b, slices]. The other entries
                    // keep their order except the one that was last.
                    if (Path.GetFileName(files[i]) == "slices")
                    {
                        if (i < files.Length - 1)
                        {
                            //Swap the last element with i
                            string lastElement = files[files.Length - 1];
                            files[files.Length - 1] = files[i];
                            files[i] = lastElement;
                            break; 
                        }
                    }
                }

                // Returns at once because UploadFileAsync runs in the background; the loop below
                // waits for the chain.
                UploadNextFile();

                int timeOut = 3600; //1 hour
                // With no files, UploadNextFile has already set filePtr to 0, which equals Length,
                // so the loop is skipped and the method returns true.
                while ((filePtr < files.Length) && uploadSuccess)
                {
                    Thread.Sleep(1000);
                    timeOut--;
                    // The 3600 one-second sleeps cover all files together, not each file. On
                    // timeout the method returns false while a transfer may still be pending, and
                    // the finally block disposes the client.
                    if (timeOut == 0)
                    {
                        logger("The ftp upload has timed out!");
                        return false;
                    }
                }
                return uploadSuccess;
            }
            catch(Exception e)
            {
                logger("Exception: " + e.Message + "\r\n" + e.StackTrace);
                throw;
            }
            finally
            {
                if (request != null)
                    request.Dispose();
            }
        }

        private void request_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            // After a failure the handler does not call UploadNextFile, so filePtr stays below
            // Length and the polling loop exits only because uploadSuccess is false.
            uploadSuccess = (!e.Cancelled && e.Error == null);

            
            if (!uploadSuccess)
            {
                logger(e.Error.Message);
                return;
            }
            UploadNextFile();
      
        }

        private void UploadNextFile()
        {
            // The increment happens even when no transfer starts, so the call after the last file
            // pushes filePtr to files.Length and ends the wait.
            if (++filePtr < files.Length)
            {
                if (uploadSuccess)
                {
                    // Remote names are flat: only the local file name is appended to the base URL.
                    string uploadFile = uploadFtpUrl + Path.GetFileName(files[filePtr]);
                    logger("Uploading " + files[filePtr] + " to " + uploadFile);
                    request.UploadFileAsync(new Uri(uploadFile), files[filePtr]);
                }
            }
        }

        private void request_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // Logs each multiple of ten once, e.g. 10%, 20% … 100%, rather than every progress
            // event.
            if ((e.ProgressPercentage % 10 == 0) && (e.ProgressPercentage != lastPercent))
            {
                logger("\t\t" + e.ProgressPercentage.ToString() + "% uploaded.");
                lastPercent = e.ProgressPercentage;
            }
        }


        /// <summary>
        /// Remote URLs use only the file name of each entry, while the local target joins
        /// indexDirectory with the entry as given. A null array throws in DownloadNextFile, is
        /// caught, and returns false.
        /// </summary>
        public bool Download(string[] filesToGet)
        {
            files = filesToGet;
            try
            {
                downloadSuccess = true;
                request = new System.Net.WebClient();
                request.Credentials = new NetworkCredential(uploadFtpUsername, uploadFtpPassword);
                request.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.request_DownloadProgressChanged);
                request.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.request_DownloadFileCompleted);


                filePtr = -1;

                DownloadNextFile();

                int timeOut = 3600;
                // Same one-second polling and one-hour limit as Upload.
                while ((filePtr < files.Length) && downloadSuccess)
                {
                    Thread.Sleep(1000);
                    timeOut--;
                    if (timeOut == 0)
                    {                        
                        logger("The ftp download has timed out!");
                        return false;
                    }
                }
                return downloadSuccess;
            }
            catch (Exception e)
            {
                logger("Exception: " + e.Message + "\r\n" + e.StackTrace);
                return false;
            }
            finally
            {
                if (request != null)
                    request.Dispose();
            }
        }

        private void DownloadNextFile()
        {
            if (++filePtr < files.Length)
            {
                if (downloadSuccess)
                {
                    string downloadFile = uploadFtpUrl + Path.GetFileName(files[filePtr]);
                    logger("Downloading " + downloadFile);
                    // If an entry contains a subfolder, it is kept in the local path but dropped
                    // from the remote URL.
                    request.DownloadFileAsync(new Uri(downloadFile), Path.Combine(indexDirectory, files[filePtr]));
                }
            }
        }

        private void request_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Unlike the upload handler, this one calls DownloadNextFile even after a failure. The
            // downloadSuccess check there stops a new transfer from starting, and the polling loop
            // exits on the false flag.
            downloadSuccess = (!e.Cancelled && e.Error == null);
            
            DownloadNextFile();
        }

        private void request_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if ((e.ProgressPercentage % 10 == 0) && (e.ProgressPercentage != lastPercent))
            {
                logger("\t\t" + e.ProgressPercentage.ToString() + "% downloaded.");
                lastPercent = e.ProgressPercentage;
            }
        }	
    }
}
