namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// A job started from the Indexed Sources screen: Start shows its dialog and returns when the dialog is closed;
    /// DidAction then says whether the index was changed.
    /// </summary>
    public interface IIndexAction
    {
        void Start();
        bool DidAction { get; }
    }
}
