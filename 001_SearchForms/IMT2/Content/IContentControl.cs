namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    /// <summary>
    /// A screen shown in the main window when its menu item is selected.
    /// </summary>
    public interface IContentControl
    {
        void SetModel(IndexModel model);
        void Activate();
        void Deactivate(ref bool cancel);
    }
}
