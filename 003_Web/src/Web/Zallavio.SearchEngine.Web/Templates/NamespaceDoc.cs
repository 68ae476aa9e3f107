namespace Zallavio.SearchEngine.Web.Templates
{
    /// <summary>
    /// Templates for use with the Web Crawler interface, which can be loaded into template downloader panels. Do not use. 
    /// </summary>
    class NamespaceDoc
    {
    }
}
