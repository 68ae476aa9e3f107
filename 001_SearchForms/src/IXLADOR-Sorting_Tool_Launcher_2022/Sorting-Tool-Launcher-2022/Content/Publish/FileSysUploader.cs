using System;
using System.IO;
using System.Threading;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    internal class FileSysUploader : IUploader
    {
        private string targetDir;
        private string sourceDir;
        private IndexModel.OneStringDelegate updater;

        public FileSysUploader(string sourceDir, string targetDir, IndexModel.OneStringDelegate logger)
        {
            this.targetDir = targetDir;
            this.sourceDir = sourceDir;
            this.updater = logger;
        }
        public string[] GetRemoteIndexDirectoryList()
        {
            return Array.ConvertAll(Directory.GetFiles(targetDir), Path.GetFileName);
        }

        public bool Delete(string[] files)
        {
            try
            {
                foreach (string s in files)
                    File.Delete(Path.Combine(targetDir, s));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Upload(string[] existingSlices)
        {
            try
            {

                CopyDirectory(sourceDir, targetDir, updater, existingSlices, targetDir);
                return true;
            }
            catch (Exception e)
            {
                updater("Exception in FileSysUpload " + e.Message + " " + e.StackTrace);
                throw;
            }
        }

        public static void CopyDirectory(string src, string dest, IndexModel.OneStringDelegate updater, string[] existingSlices, string originalTarget)
        {
            if (src.EndsWith("\\"))
                src = src.Substring(0, src.Length - 1);
            if (dest.EndsWith("\\"))
                dest = dest.Substring(0, dest.Length - 1);
            if (src.ToLower() == dest.ToLower()) //never copy directory to itself
                return;
            DirectoryInfo dirInfo = new DirectoryInfo(src); 
            int count = 0;
            bool fileInUse = true;
            foreach (FileSystemInfo fileSysInfo in dirInfo.GetFileSystemInfos())
            {
                //do not copy windows svn files
                if ((fileSysInfo.FullName.ToLower().IndexOf("_svn") == -1) && (fileSysInfo.FullName.ToLower().IndexOf(".svn") == -1) && (!fileSysInfo.FullName.ToLower().Contains("lock")))
                {

                    String destFile = System.IO.Path.Combine(dest, fileSysInfo.Name);
                    if ((existingSlices != null) && (Array.IndexOf(existingSlices, System.IO.Path.GetFileName(fileSysInfo.FullName)) != -1))
                    {
                        continue;
                    }

                    if (fileSysInfo is FileInfo) // This check is needed since we don't want to copy folders
                    {
                        count = 0;
                        fileInUse = true;
                        while (fileInUse && count++ < 20)
                        {
                            try
                            {
                                updater("Copying " + fileSysInfo.Name);
                                File.Copy(fileSysInfo.FullName, destFile, true);
                                fileInUse = false; // If we are here then the File.Copy worked, so no file is in use
                            }
                            catch (Exception ex)
                            {
                                updater("Problem copying " + fileSysInfo.Name + " " + ex.Message);
                                Thread.Sleep(100);
                                fileInUse = true;
                                // Do nothing except let us try again
                            }
                        }
                    }
                    else
                    {
                        // If the parent directories aren't the same then we can copy.  This will stop us spidering into the backup directory when we're inside the index directory.
                        if (System.IO.Path.GetDirectoryName(src.ToLower()) != System.IO.Path.GetDirectoryName(originalTarget.ToLower())) // This check is needed to stop the spiderer spidering round in a loop for ever! By checking the parent directory name, we make sure we can backup a dir like "index", but if the dir's name is the same as its parent directory then we can't do recursion on it
                        {
                            Directory.CreateDirectory(destFile);
                            CopyDirectory(fileSysInfo.FullName, destFile, updater, existingSlices, originalTarget);
                        }
                    }
                }
            }
        }

        public bool Download(string[] filesToGet)
        {
            throw new NotSupportedException();
        }
    }
}
