/*
 * Appends document records to one index segment's three files in the layout IndexReader parses: a
 * 12-byte id/offset pair, a URI/id pair, and the full record. Each WriteDocument call writes to
 * all three, with the offset entry pointing at the record that follows. Category and
 * security-group lists are deduplicated, cut to the configured slot counts and padded, so the
 * fixed section keeps one size. Close releases all three writers.
 */
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using StringTable;
using rLfQtQmkPLVjwgppBE5;
using uM15ZmVYhwLEaRGmDZi;
using Zallavio.SearchEngine.IndexAccess;
using System;

namespace Zallavio.SearchEngine.IndexWriting
{
	internal class IndexWriter : IDisposable
	{
		private IndexFileWriter documentWriter;

		private IndexFileWriter offsetWriter;

		private IndexFileWriter uriWriter;

		private int indexId;

		private Configuration configuration;

		public IndexWriter(int indexId, IndexLocation location, Configuration configuration)
			: this(indexId, location, configuration, fromBackup: false)
		{
		}

		public IndexWriter(int indexId, IndexLocation location, Configuration configuration, bool fromBackup)
		{
			this.configuration = configuration;
			this.indexId = indexId;
			// With fromBackup each name gets a string-table prefix; the suffixes match the ones
			// IndexReader opens without a prefix.
			documentWriter = location.OpenFileWriter((fromBackup ? StringLookup.GetString(34894) : "") + indexId.ToString() + StringLookup.GetString(34848));
			offsetWriter = location.OpenFileWriter((fromBackup ? StringLookup.GetString(34894) : "") + indexId.ToString() + StringLookup.GetString(34862));
			uriWriter = location.OpenFileWriter((fromBackup ? StringLookup.GetString(34894) : "") + indexId.ToString() + StringLookup.GetString(34878));
		}

		public void WriteDocument(DocumentRecord document)
		{
			// Taken before anything goes to the document file, so the stored offset is the start
			// of this record, which is where FindDocumentOffset seeks.
			offsetWriter.WriteInt32(document.DocumentId);
			offsetWriter.WriteInt64(documentWriter.GetPosition());
			uriWriter.WriteString(UriTools.GetCaseAdjustedAbsoluteURIString(document.Uri, configuration.URLCaseSensitive));
			uriWriter.WriteInteger(document.DocumentId);
			documentWriter.WriteInt32(document.DocumentId);
			documentWriter.WriteInt16((short)document.LocationCategory.ID);
			// Duplicate ids are written once and the remaining slots are filled with -1. Example:
			// with four slots, categories 3, 3, 7 give 3, 7, -1, -1. Only the first
			// MaxContentCategories list entries are considered.
			IntList writtenIds = new IntList();
			for (int i = 0; i < document.ContentCategories.Count && i < Configuration.MaxContentCategories; i++)
			{
				if (document.ContentCategories[i] == null)
				{
					throw new NullReferenceException(StringLookup.GetString(34900));
				}
				int categoryId = ((ContentCategoryRecord)document.ContentCategories[i]).ID;
				if (!writtenIds.Contains(categoryId))
				{
					documentWriter.WriteInt16((short)categoryId);
					writtenIds.Add(categoryId);
				}
			}
			if (writtenIds.Count < Configuration.MaxContentCategories)
			{
				for (int j = writtenIds.Count; j < Configuration.MaxContentCategories; j++)
				{
					documentWriter.WriteInt16(-1);
				}
			}
			writtenIds.Clear();
			if (configuration.IndexFormatVersion >= 2012)
			{
				for (int k = 0; k < document.SecurityGroups.Count && k < Configuration.GetMaxSecurityGroups(); k++)
				{
					if (document.SecurityGroups[k] == null)
					{
						throw new NullReferenceException(StringLookup.GetString(35058));
					}
					int groupId = document.SecurityGroups[k].ID;
					if (!writtenIds.Contains(groupId))
					{
						// Each group id takes one byte, and 0 pads unused slots and is skipped
						// when read.
						documentWriter.WriteByte((byte)groupId);
						writtenIds.Add(groupId);
					}
				}
				if (writtenIds.Count < Configuration.GetMaxSecurityGroups())
				{
					for (int l = writtenIds.Count; l < Configuration.GetMaxSecurityGroups(); l++)
					{
						documentWriter.WriteByte(0);
					}
				}
			}
			// Everything from here on must stay in the order ReadDocument reads it; a null file
			// type is stored as an empty string.
			documentWriter.WriteString(UriTools.GetCaseAdjustedAbsoluteURIString(document.Uri, configuration.URLCaseSensitive));
			if (document.FileType != null)
			{
				documentWriter.WriteString(document.FileType);
			}
			else
			{
				documentWriter.WriteString("");
			}
			documentWriter.WriteString(document.GetAdditionalInfo());
			documentWriter.WriteByte((byte)(document.DontIndex ? 1u : 0u));
			documentWriter.WriteString(IndexReader.EscapeText(document.Title));
			documentWriter.WriteByte((byte)(document.LoginPage ? 1u : 0u));
			documentWriter.WriteString(IndexReader.EscapeText(document.Description));
			documentWriter.WriteInteger(document.IndexableSourceId);
			documentWriter.WriteString(IndexReader.EscapeText(document.CustomData));
			documentWriter.WriteLength(document.ContentLength);
		}

		public void Close()
		{
			documentWriter.Close();
			offsetWriter.Close();
			uriWriter.Close();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
