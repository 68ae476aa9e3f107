#region
using System;
using IndexInput = Zallavio.SearchEngine.DA3.FS.IndexInput;
using System.IO;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Search;

#endregion

namespace Zallavio.SearchEngine.Index
{
	
	internal class DReader : IDisposable
	{
        private IndexInput dInd;						 
		private IndexInput dIndx;
		private IndexInput dIndi;
        private Configuration config;
		private SearchEngine.DA3.FS.DeletedDocuments deletedDocs;
		private SearchEngine.DataAccess.XmlContentTable contentTable;
		private SearchEngine.DataAccess.XmlLocationTable locationTable;
		private SearchEngine.DataAccess.XmlSecurityGroupTable securityTable;
        private SearchEngine.DA3.FS.Directory directory;
        private long priorDocStreamPosition;
        private int sliceId;

        /// <summary>
        /// Escapes all separators needing escaping with the simple escape character.
        /// The escape character is the backslash and must itself be escaped out or
        /// when escapes are undone the extra backslash will be removed.
        /// </summary>
        /// <param name="val">String to escape.</param>
        /// <returns>Escaped version of string.</returns>
        internal static string Escape(string val)
        {
            if (val == null) return null;
            //must escape backslash first, or we undo the other escapes!
            val = val.Replace(@"\", @"\\");
            val = val.Replace("\n", @"\n");
            val = val.Replace("\r", @"\r");
            return val;
        }

        /// <summary>
        /// Reverses simple escape process for strings.
        /// </summary>
        /// <param name="val">String to have simple escapes removed.</param>
        /// <returns>String without backslash separators that had been "escaped".</returns>
        internal static string Unescape(string val)
        {
            if (val == null)
                return null;

            if (val.IndexOf('\\') > -1)
            {
                bool esc = false;
                System.Text.StringBuilder str = new System.Text.StringBuilder(val);
                for (int i = str.Length, j = 0; j < i; j++)
                {
                    if (esc)
                    {
                        //check for handled out-of-order as well... "\\r"...
                        if (str[j] == '\\')
                        {
                            //necessary for \\r to work...
                            str.Remove(j, 1);
                            i--;
                            j--;
                        }
                        else if (str[j] == 'n')
                        {
                            str.Remove(j, 1);
                            i--;
                            j--;
                            str[j] = '\n';
                        }
                        else if (str[j] == 'r')
                        {
                            str.Remove(j, 1);
                            i--;
                            j--;
                            str[j] = '\r';
                        }
                    }
                    if (str[j] == '\\' && !esc)
                        esc = true;
                    else
                        esc = false;
                }
                return str.ToString();
            }
            else
            {
                return val;
            }
        }

        internal bool IsClosed
        {
            get
            {
                return isClosed;
            }
        }
        
        private bool isClosed = false;
        private bool isClone = false;


        public DReader(int sliceId, SearchEngine.DA3.FS.Directory directory,
            SearchEngine.DA3.FS.DeletedDocuments deletedDocs, Configuration configuration,
            XmlLocationTable location, XmlContentTable content,
            XmlSecurityGroupTable security)
		{
			config = configuration;
            this.directory = directory;
            this.locationTable = location;
            this.contentTable = content;
            this.securityTable = security;
            dInd = directory.OpenInput(sliceId + ".dind");
			dIndx = directory.OpenInput(sliceId + ".dindx");
			this.sliceId = sliceId; //many need later
            this.deletedDocs = deletedDocs;
		}

        /// <summary>
        /// Gets the stream pointer of the D index for the current document, such that when
        /// GetNextDocument is called next it returns the document after this. This 
        /// is only used for debugging and unit testing purposes.
        /// </summary>
		internal long StreamPosition
		{
			get
			{
				return dInd.GetFilePointer();
			}
			
		}
        /// <summary>
        /// Gets the stream pointer of the D index for the PRIOR document, such that this can
        /// be stored for suspend and resume long runs of index updates.
        /// </summary>
		internal long PriorDocStreamPosition
		{
			get
			{
				return priorDocStreamPosition;
			}
			
		}

		internal int SliceId
		{
			get
			{
				return sliceId;
			}
			
		}

		internal int GetDocumentId(string uri)
        {
            uri = Utils.UriTools.GetCaseAdjustedAbsoluteURIString(uri, config.URLCaseSensitive);
            if (dIndi == null) dIndi = directory.OpenInput(sliceId + ".dindi");
			else dIndi.Seek(0);
			int docId = - 1;
			try
			{
				do 
				{
					string temp = dIndi.ReadString();
                    if (temp == uri)
                    {
                        docId = dIndi.ReadVInt();
                    }
                    else
                    {
                        dIndi.ReadVInt();
                    }
                    if (deletedDocs.BinarySearch(docId) >= 0)
					{
						//then docid is deleted doc
						docId = - 1; //lets keep looking
					}
				}
				while (docId == - 1);
			}
			catch (IOException)
			{
			}
			return docId;
		}

        /// <summary>
        /// Finds the position in the DInd for the given 
        /// document, ready to call GetNext() from.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        private long GetDIndPosition(int documentId)
		{
            /*
             * dindx File Format
             * 
             * - int:   Document Id
             * - long:  Long entry (to DInd)
             * 
             */
            short lenPerEntry = 12; //length is 12 bytes: int is 4 bytes, long is 8 bytes
            long guess = documentId * lenPerEntry; //the docIds start at 0 and increase sequentially
            int tryDocId = - 1;
            int lastDocId = - 1;
            long result = - 1;
            if (dIndx.Length() > guess && guess >= 0)
            {
                dIndx.Seek(guess);
            }
            else if (guess < 0)
                dIndx.Seek(0);
            else
                dIndx.Seek(dIndx.Length() - lenPerEntry);
            try
            {
                do
                {
                    tryDocId = dIndx.ReadInt();
                    result = dIndx.ReadLong();
                    if (tryDocId > documentId && lastDocId >= 0 && lastDocId < documentId)
                        return - 1; //read past the place where the id would be: absent
                    if (tryDocId > documentId)
                        dIndx.Seek(dIndx.GetFilePointer() - (4*lenPerEntry));
                    lastDocId = tryDocId;
                }
                while (tryDocId != documentId);
                return result;
            }
            catch (IOException)
            {
                return - 1;
            }
		}

        /// <summary>
        /// Gets a document, including categorisation information
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public virtual DocumentRecord GetDocument(int documentId)
        {
            if (deletedDocs.Contains(documentId)) return null;
            long pos = GetDIndPosition(documentId);
            if (pos == - 1) return null;
            dInd.Seek(pos);
            return GetNextDocument();
        }

        public virtual DocumentRecord GetDocument(string uri)
        {
            int documentId = GetDocumentId(uri);
            if (documentId == -1) return null;
            return GetDocument(documentId);
        }

        public virtual DocumentRecord GetDocumentLocCat(int documentId)
        {
            if (deletedDocs.Contains(documentId)) return null;
            long pos = GetDIndPosition(documentId);
            if (pos == - 1) return null;
            dInd.Seek(pos);
            return GetNextDocument(false);
        }

        /// <summary>
        /// Gets the next document, including categorisation information.
        /// </summary>
        /// <returns></returns>
        public DocumentRecord GetNextDocument()
		{
            return GetNextDocument(true);
		}

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="fullLoad">When true, includes file type, date, title, description and other details</param>
        /// <returns></returns>
        private DocumentRecord GetNextDocument(bool fullLoad)
        {
            try
            {
                //skip deleted docs
                int docId;
                LocationCategoryRecord loc;
                SecurityGroupRecord sg;
                ContentCategoryRecord cat;
                int[] catId = new int[Configuration.MaximumNumberOfContentCategoriesPerDocument];
                int[] sgId = new int[Configuration.MaximumNumberOfSecurityGroupsPerDocument];
                DocumentRecord doc;
                do
                {
                    //get this record pointer, before advancing (as closer to doc start)
                    priorDocStreamPosition = this.StreamPosition;
                    docId = dInd.ReadInt();
                    loc = locationTable.GetLocationCategoryRecordFromID(dInd.ReadShort());
                    for (int i = 0; i < Configuration.MaximumNumberOfContentCategoriesPerDocument; i++) catId[i] = dInd.ReadShort();
                    if (config.indexVersion >= 2012)
                    {
                        for (int i2 = 0;
                            i2 < Configuration.MaximumNumberOfSecurityGroupsPerDocument;
                            i2++)
                            sgId[i2] = dInd.ReadByte();
                    }
                    doc = new DocumentRecord(dInd.ReadString());
                    doc.loadedFromIndex = true;
                    doc.DocumentId = docId;
                    doc.LocationCategory = loc;
                    for (int i3 = 0; i3 < Configuration.MaximumNumberOfContentCategoriesPerDocument; i3++)
                    {
                        if (catId[i3] >= 0)
                        {
                            cat = contentTable.GetContentCategoryRecordFromID(catId[i3]);
                            if (cat != null)
                            {
                                doc.ContentCategories.Add(cat);
                            }
                        }
                    }
                    if (config.indexVersion >= 2012)
                    {
                        //read security groups
                        for (int i4 = 0;
                            i4 < Configuration.MaximumNumberOfSecurityGroupsPerDocument;
                            i4++)
                        {
                            if (sgId[i4] > 0)
                            {
                                sg = securityTable.GetSecurityGroupRecordFromID(sgId[i4]);
                                if (sg != null)
                                {
                                    doc.SecurityGroups.Add(sg, true);
                                }
                            }
                        }
                    }
                    if (fullLoad)
                    {
                        doc.FileType = dInd.ReadString();
                        doc.LastDateIndexedString = dInd.ReadString();
                        doc.DontIndex = dInd.ReadByte() == 1;
                        doc.Title = Unescape(dInd.ReadString());
                        doc.LoginPage = dInd.ReadByte() == 1;
                        doc.Description = Unescape(dInd.ReadString());
                        doc.IndexableSourceId = dInd.ReadVInt();
                        doc.CustomData = Unescape(dInd.ReadString());
                        doc.ContentLength = dInd.ReadVLong();
                        doc.filterLoadLevel = FilterLoadLevel.Everything;
                    } else
                    {
                        doc.filterLoadLevel = FilterLoadLevel.DocIdUrlCategories;
                    }
                } while (deletedDocs.Contains(docId));
                
                return doc;
            }
            catch (IOException)
            {
                return null;
            }
            catch (System.ObjectDisposedException)
            {
                return null;
            }
        }
		public virtual void  Close()
		{
			isClosed = true;
			if (!isClone)
			{
				dInd.Close();
				dIndx.Close();
				if(dIndi!=null) dIndi.Close();
			}
		}
        
		internal virtual DReader Clone()
		{
            DReader tmp = MemberwiseClone() as DReader;
			tmp.isClone = true;
			return tmp;
		}
		
		//reset index back to start so documents are read from the beginning again
		internal virtual void  Reset()
		{
			dInd.Seek(0);
		}

        /// <summary>
        /// Closes the index reader which is used to read entries in serially.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }

}
