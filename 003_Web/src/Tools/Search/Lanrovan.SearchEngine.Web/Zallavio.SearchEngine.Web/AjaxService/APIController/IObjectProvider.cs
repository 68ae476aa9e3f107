namespace Zallavio.SearchEngine.Web.AjaxService.APIController
{
    /// <summary>
    /// Optional provider handed to the SearchAPIController by the host; the controller only keeps it
    /// </summary>
    public interface IObjectProvider
    {
    }
}
