using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Events
{
    /// <summary>
    /// Data of the <see cref="ActionName.IsDocumentToBeIndexed"/> action: a plug-in may set <see cref="WillIndex"/>.
    /// </summary>
    public class IsDocumentToBeIndexedEventData
    {
        public IsDocumentToBeIndexedEventData(bool willIndex, Document document)
        {
            WillIndex = willIndex;
            Document = document;
        }

        public bool WillIndex { get; set; }
        public Document Document { get; }
    }
}
