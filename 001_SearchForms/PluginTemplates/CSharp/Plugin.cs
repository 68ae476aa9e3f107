using Zallavio.SearchEngine.Events;

namespace SearchPlugin
{
    /// <summary>
    /// Told of each action the search engine raises (see ActionName); e.Configuration is the index's configuration.
    /// </summary>
    public class Plugin
    {
        public void OnAction(object sender, ActionEventArgs e)
        {
            if (e.ActionData.Name == ActionName.DocumentIndexed)
            {
                // e.ActionData.Data is the document just indexed
            }
        }
    }
}
