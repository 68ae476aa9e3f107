namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    /// <summary>
    /// The republisher's log, written to the index directory; the uploaders leave files of this name out.
    /// </summary>
    public static class Logger
    {
        public static string repubName = "RepublishLog";
    }
}
