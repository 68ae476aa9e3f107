namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    /// <summary>
    /// Copies the index files to a publish target (a folder or an FTP server) and manages the files there.
    /// </summary>
    public interface IUploader
    {
        bool Upload(string[] existingSlices);
        bool Delete(string[] files);
        string[] GetRemoteIndexDirectoryList();
        bool Download(string[] files);
    }
}
