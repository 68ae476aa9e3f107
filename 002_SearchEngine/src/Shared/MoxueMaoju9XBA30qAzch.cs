/*
 * Document2 only holds public fields, with no behaviour; Parent links instances of the same class
 * into a chain.
 */
namespace Workspace {
    internal class Document2
    {
        /// <summary>
        /// Stays null unless assigned.
        /// </summary>
        public Document2 Parent;
        public Characters.CharTriple Theme;
        public Spans.TermSpan Export;
        public Records.RecordCursor Print;
        public Metrics.PageMetrics Layers;
        public Je0ZW2bxOogtXvmakoS.UndoStack Undo;
        public dBiMjTbj09K1mw7RrSg.HistoryEntry History;
    } // END CLASS DEFINITION Document2
    
    
} // NAMESPACE Workspace
