/*
 * Orders DocumentRecord objects by descending weight, looking up each record's DocumentId in the
 * Hashtable of boxed int weights passed in.
 */
using System.Collections.Generic;

namespace Zallavio.SearchEngine.Search {
    class DocumentRecordSorter : System.Collections.IComparer
    {
        System.Collections.Hashtable weights;
        public DocumentRecordSorter(System.Collections.Hashtable weights)
        {
            this.weights = weights;
        }
        public int Compare(object a, object b)
        {
            // Subtracting a's weight from b's puts heavier records first. Every compared
            // DocumentId must be a key in weights that holds an int.
            return (int)weights[((Zallavio.SearchEngine.DataAccess.DocumentRecord)b).DocumentId] - (int)weights[((Zallavio.SearchEngine.DataAccess.DocumentRecord)a).DocumentId];
        }
    }
}
