/*
 * Orders document records by per-document int scores held in a Hashtable keyed by DocumentId,
 * highest score first: score b minus score a.
 */
using System.Collections;
using System.Collections.Generic;

namespace HashtableSorting
{
	internal class HashtableDocumentComparer : IComparer
	{
		private Hashtable documentScores;

		public HashtableDocumentComparer(Hashtable a)
		{
			documentScores = a;
		}

		public int Compare(object a, object b)
		{
			return (int)documentScores[((Zallavio.SearchEngine.DataAccess.DocumentRecord)b).DocumentId] - (int)documentScores[((Zallavio.SearchEngine.DataAccess.DocumentRecord)a).DocumentId];
		}
	}
}
