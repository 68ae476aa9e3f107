/*
 * Reads one index segment from files named by its id: a document file of variable-length records,
 * an offset file of 12-byte id/position pairs, and a URI file of string/id pairs that is opened on
 * the first lookup by URI. Reading by id goes from the offset file to a seek in the document file
 * and then to ReadDocument. Reading by URI first scans the URI file for the id. Sequential reads
 * continue from the current document-file position and skip ids in the deleted set, with fields in
 * the order IndexWriter writes them.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Utils;
using StringTable;
using rLfQtQmkPLVjwgppBE5;
using WEEeDQm2jvshDvRaFeP;
using bskgFXVhVOFuD6YS2oP;

namespace Zallavio.SearchEngine.IndexAccess
{
	internal class IndexReader : IDisposable
	{
		private IndexFileReader documentReader;

		private IndexFileReader offsetReader;

		private IndexFileReader uriReader;

		private Configuration configuration;

		private DeletedSet deletedSet;

		private XmlContentTable contentTable;

		private XmlLocationTable locationTable;

		private XmlSecurityGroupTable securityGroupTable;

		private bool closed;

		private IndexLocation indexLocation;

		private long lastDocumentOffset;

		private int indexId;

		private bool isClone;

		/// <summary>
		/// Applies three string-table substitutions in turn, and null passes through. Title,
		/// description and custom data are written through this and read back through UnescapeText.
		/// </summary>
		internal static string EscapeText(string text)
		{
			if (text == null)
			{
				return null;
			}
			text = text.Replace(StringLookup.GetString(1268), StringLookup.GetString(34818));
			text = text.Replace(StringLookup.GetString(29034), StringLookup.GetString(34826));
			return text.Replace(StringLookup.GetString(34834), StringLookup.GetString(34840));
		}

		/// <summary>
		/// After a backslash, a second backslash, n or r is collapsed with it into one backslash,
		/// newline or carriage return, while other characters keep the backslash. Example: a, \, n,
		/// b becomes a, newline, b. After a collapse the flag is cleared, so the surviving
		/// backslash starts no new escape. Text with no backslash is returned unchanged.
		/// </summary>
		internal static string UnescapeText(string text)
		{
			if (text == null)
			{
				return null;
			}
			if (text.IndexOf('\\') > -1)
			{
				bool escaped = false;
				StringBuilder stringBuilder = new StringBuilder(text);
				int length = stringBuilder.Length;
				for (int index = 0; index < length; index++)
				{
					if (escaped)
					{
						if (stringBuilder[index] == '\\')
						{
							stringBuilder.Remove(index, 1);
							length--;
							index--;
						}
						else if (stringBuilder[index] == 'n')
						{
							stringBuilder.Remove(index, 1);
							length--;
							index--;
							stringBuilder[index] = '\n';
						}
						else if (stringBuilder[index] == 'r')
						{
							stringBuilder.Remove(index, 1);
							length--;
							index--;
							stringBuilder[index] = '\r';
						}
					}
					if (stringBuilder[index] == '\\' && !escaped)
					{
						escaped = true;
					}
					else
					{
						escaped = false;
					}
				}
				return stringBuilder.ToString();
			}
			return text;
		}

		[SpecialName]
		internal bool IsClosed()
		{
			return closed;
		}

		public IndexReader(int indexId, IndexLocation location, DeletedSet deletedSet, Configuration configuration, XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
		{
			closed = false;
			isClone = false;
			this.configuration = configuration;
			indexLocation = location;
			this.locationTable = locationTable;
			this.contentTable = contentTable;
			this.securityGroupTable = securityGroupTable;
			documentReader = location.OpenFileReader(indexId.ToString() + StringLookup.GetString(34848));
			offsetReader = location.OpenFileReader(indexId.ToString() + StringLookup.GetString(34862));
			this.indexId = indexId;
			this.deletedSet = deletedSet;
		}

		[SpecialName]
		internal long GetStreamPosition()
		{
			return documentReader.GetPosition();
		}

		[SpecialName]
		internal long GetLastDocumentOffset()
		{
			return lastDocumentOffset;
		}

		[SpecialName]
		internal int GetIndexId()
		{
			return indexId;
		}

		/// <summary>
		/// Scans the URI file from the start, comparing each stored string with the normalized URI.
		/// A match whose id is deleted is dropped and the scan goes on to later entries. Running
		/// off the end raises IOException, which is caught so the result stays -1.
		/// </summary>
		internal int FindDocumentId(string uri)
		{
			uri = UriTools.NormalizeUri(uri, configuration.URLCaseSensitive);
			if (uriReader == null)
			{
				uriReader = indexLocation.OpenFileReader(indexId.ToString() + StringLookup.GetString(34878));
			}
			else
			{
				uriReader.Seek(0L);
			}
			int documentId = -1;
			try
			{
				do
				{
					string text = uriReader.ReadString();
					if (text == uri)
					{
						documentId = uriReader.ReadInteger();
					}
					else
					{
						uriReader.ReadInteger();
					}
					// BinarySearch gives correct answers only while the deleted set is sorted.
					if (deletedSet.BinarySearch(documentId) >= 0)
					{
						documentId = -1;
					}
				}
				while (documentId == -1);
			}
			catch (IOException)
			{
			}
			return documentId;
		}

		/// <summary>
		/// Guesses the record position as documentId × 12, which is exact when ids run densely from
		/// 0. It falls back to the last record when that is past the end and to the first when it
		/// is negative, then reads forward until the id matches. End of file returns -1.
		/// </summary>
		private long FindDocumentOffset(int documentId)
		{
			short recordSize = 12;
			long startPosition = documentId * recordSize;
			int id = -1;
			long offset = -1L;
			if (offsetReader.Length() > startPosition && startPosition >= 0)
			{
				offsetReader.Seek(startPosition);
			}
			else if (startPosition < 0)
			{
				offsetReader.Seek(0L);
			}
			else
			{
				offsetReader.Seek(offsetReader.Length() - recordSize);
			}
			try
			{
				do
				{
					id = offsetReader.ReadInt32();
					offset = offsetReader.ReadInt64();
					if (id > documentId)
					{
						// The stream sits at the end of the record just read, so subtracting 48
						// lands three records earlier. Example: seeking id 5, record 5 holds id 8,
						// so position 72 becomes 24, which is record 2.
						offsetReader.Seek(offsetReader.GetPosition() - 4 * recordSize);
					}
				}
				while (id != documentId);
				return offset;
			}
			catch (IOException)
			{
				return -1L;
			}
		}

		public virtual DocumentRecord GetDocument(int documentId)
		{
			// Checked first because ReadDocument would otherwise skip the deleted record and
			// return the next live one.
			if (deletedSet.Contains(documentId))
			{
				return null;
			}
			long offset = FindDocumentOffset(documentId);
			if (offset == -1)
			{
				return null;
			}
			documentReader.Seek(offset);
			return ReadNextDocument();
		}

		public virtual DocumentRecord GetDocument(string uri)
		{
			int documentId = FindDocumentId(uri);
			if (documentId == -1)
			{
				return null;
			}
			return GetDocument(documentId);
		}

		/// <summary>
		/// Stops after the URI and leaves the document stream inside the record, so a following
		/// sequential read needs a seek first.
		/// </summary>
		public virtual DocumentRecord GetDocumentSummary(int documentId)
		{
			if (deletedSet.Contains(documentId))
			{
				return null;
			}
			long offset = FindDocumentOffset(documentId);
			if (offset == -1)
			{
				return null;
			}
			documentReader.Seek(offset);
			return ReadDocument(loadAll: false);
		}

		public DocumentRecord ReadNextDocument()
		{
			return ReadDocument(loadAll: true);
		}

		/// <summary>
		/// Parses the record at the current document-file position and, while its id is deleted,
		/// parses the next one. Category and security-group slots are read in full because the
		/// writer pads them to the configured counts. End of file or a disposed stream gives null,
		/// which ends sequential reading.
		/// </summary>
		private DocumentRecord ReadDocument(bool loadAll)
		{
			try
			{
				int[] categoryIds = new int[Configuration.MaxContentCategories];
				int[] securityGroupIds = new int[Configuration.GetMaxSecurityGroups()];
				int documentId;
				LocationCategoryRecord locationCategoryRecord;
				DocumentRecord documentRecord;
				do
				{
					// Set on each pass, so it holds the start of the record actually returned.
					lastDocumentOffset = GetStreamPosition();
					documentId = documentReader.ReadInt32();
					locationCategoryRecord = locationTable.GetLocationCategoryRecordFromID(documentReader.ReadInt16());
					for (int i = 0; i < Configuration.MaxContentCategories; i++)
					{
						categoryIds[i] = documentReader.ReadInt16();
					}
					if (configuration.IndexFormatVersion >= 2012)
					{
						for (int j = 0; j < Configuration.GetMaxSecurityGroups(); j++)
						{
							securityGroupIds[j] = documentReader.ReadByte();
						}
					}
					documentRecord = new DocumentRecord(documentReader.ReadString());
					documentRecord.IsLoadedFromIndex = true;
					documentRecord.DocumentId = documentId;
					documentRecord.LocationCategory = locationCategoryRecord;
					for (int k = 0; k < Configuration.MaxContentCategories; k++)
					{
						// Skips the writer's -1 padding and any ids the content table cannot
						// resolve.
						if (categoryIds[k] >= 0)
						{
							ContentCategoryRecord contentCategoryRecordFromID = contentTable.GetContentCategoryRecordFromID(categoryIds[k]);
							if (contentCategoryRecordFromID != null)
							{
								documentRecord.ContentCategories.Add(contentCategoryRecordFromID);
							}
						}
					}
					if (configuration.IndexFormatVersion >= 2012)
					{
						for (int l = 0; l < Configuration.GetMaxSecurityGroups(); l++)
						{
							// 0 marks an empty slot.
							if (securityGroupIds[l] <= 0)
							{
								continue;
							}
							SecurityGroupRecord securityGroupRecordFromID = securityGroupTable.GetSecurityGroupRecordFromID(securityGroupIds[l]);
							if (securityGroupRecordFromID != null)
							{
								documentRecord.SecurityGroups.Add(securityGroupRecordFromID, true);
							}
						}
					}
					if (loadAll)
					{
						documentRecord.FileType = documentReader.ReadString();
						documentRecord.SetAdditionalInfo(documentReader.ReadString());
						documentRecord.DontIndex = documentReader.ReadByte() == 1;
						documentRecord.Title = UnescapeText(documentReader.ReadString());
						documentRecord.LoginPage = documentReader.ReadByte() == 1;
						documentRecord.Description = UnescapeText(documentReader.ReadString());
						documentRecord.IndexableSourceId = documentReader.ReadInteger();
						documentRecord.CustomData = UnescapeText(documentReader.ReadString());
						documentRecord.ContentLength = documentReader.ReadLength();
						documentRecord.LoadLevel = FilterLoadLevel.Everything;
					}
					else
					{
						documentRecord.LoadLevel = FilterLoadLevel.DocIdUrlCategories;
					}
				}
				while (deletedSet.Contains(documentId));
				return documentRecord;
			}
			catch (IOException)
			{
				return null;
			}
			catch (ObjectDisposedException)
			{
				return null;
			}
		}

		public virtual void Close()
		{
			closed = true;
			// Clones share these file readers, so only the instance that opened them closes them.
			if (!isClone)
			{
				documentReader.Close();
				offsetReader.Close();
				if (uriReader != null)
				{
					uriReader.Close();
				}
			}
		}

		internal virtual IndexReader Clone()
		{
			// MemberwiseClone is shallow, so the clone reads through the same file reader objects
			// and its seeks move the original's position too.
			IndexReader clone = MemberwiseClone() as IndexReader;
			clone.isClone = true;
			return clone;
		}

		internal virtual void Reset()
		{
			documentReader.Seek(0L);
		}

		public void Dispose()
		{
			Close();
		}
	}
}
