using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Stores the mapping of IndexableSource Uri's to another url. For instance the idxsrc URI could be mapped to a
    /// normalish url for display on a desktop search app. This URI's still contain the idxscr URI's useful in picking appart results.
    /// </summary>
    internal class IndexableSourceUriMap
    {
        private Hashtable urlMapping = new Hashtable();

        /// <summary>
        /// Loads all mappings from the idxsrc uri's to another uri, from an arraylist
        /// </summary>
        public IndexableSourceUriMap(ArrayList dataSourceList)
        {
            foreach (IndexableSourceRecord record in dataSourceList)
                urlMapping.Add(record.ID,record.ResultURL);
        }
		/// <summary>
		/// Adds a single url map (does not check if ID already exists)
		/// </summary>
		internal void Add(int id, string resultURL)
		{
			urlMapping.Add(id,resultURL);
		}
        /// <summary>
        /// Get The uri map for a specific idxsrc uri
        /// </summary>
        private string GetUriMap(int sourceID)
        {
            return urlMapping[sourceID] as string;
        }
		/// <summary>
		/// Takes a result item's Uri, and tries to return a map from idxsrc uri to a normalish uri, or just returns uri.AbsoluteUri if there is no map, or scheme is not idxsrc
		/// </summary>
		public virtual string GetResultItemUriString(Uri uri)
		{
			if (uri.Scheme != "idxsrc")
				return uri.AbsoluteUri;
			string returnValue;
			string resultItemUrlPattern;
			var resultItemURI = new IndexableSourceUri(uri);
			resultItemUrlPattern = GetUriMap(IndexableSourceUri.GetSourceID(uri));
			if (resultItemUrlPattern == null)
				return uri.AbsoluteUri;
			if (resultItemURI.UniqueColumn != "")
				returnValue = string.Format(resultItemUrlPattern,resultItemURI.PkValue,resultItemURI.UniqueColumn,resultItemURI.SourceID);
			else
				returnValue = string.Format(resultItemUrlPattern, resultItemURI.PkValue,resultItemURI.SourceID);
			return returnValue;
		}
	}
}
