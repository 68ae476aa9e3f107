/*
 * Writes one slice's document records to three outputs, all created in the constructor. The
 * ".dind" output holds the full record. The ".dindx" output maps each document id to that record's
 * offset in ".dind". The ".dindi" output maps each case-adjusted URI to its id. AddDocument
 * appends to all three for each document, and Close or Dispose closes them. The byte layout must
 * match what DReader reads, field for field.
 */
using System;
using Zallavio.SearchEngine.DataAccess;
using IndexOutput = Zallavio.SearchEngine.DA3.FS.IndexOutput;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Index
{
    internal class DWriter : IDisposable
    {
        private IndexOutput dInd;
        private IndexOutput dIndx;
        private IndexOutput dIndi;
        private int sliceId;
        private Configuration config;

        public DWriter(int sliceId, SearchEngine.DA3.FS.Directory directory, Configuration configuration)
            : this(sliceId, directory, configuration, false)
        {
        }

        /// <summary>
        /// When underscoreName is true, "_" is put before every file name, so slice 3 gives
        /// "_3.dind", "_3.dindx" and "_3.dindi".
        /// </summary>
        public DWriter(int sliceId, SearchEngine.DA3.FS.Directory directory, Configuration configuration, bool underscoreName)
        {
            config = configuration;
            this.sliceId = sliceId;
            dInd = directory.CreateOutput((underscoreName ? "_" : "") + sliceId + ".dind");
            dIndx = directory.CreateOutput((underscoreName ? "_" : "") + sliceId + ".dindx");
            dIndi = directory.CreateOutput((underscoreName ? "_" : "") + sliceId + ".dindi");
        }
        /// <summary>
        /// Add entry to the "D Index" including DocID to file position map index...
        /// </summary>
        /// <param name="doc"></param>
        public void AddDocument(DocumentRecord doc)
        {
            // Each index entry is a 4-byte int plus an 8-byte long, 12 bytes in all. The offset is
            // taken before anything is written to dInd, so it points at the start of this record.
            // DReader.GetDIndPosition seeks using this fixed 12-byte size.
            dIndx.WriteInt(doc.DocumentId);
            dIndx.WriteLong(dInd.GetFilePointer());
            // The URI is adjusted with the same case rule that DReader.GetDocumentId applies to
            // its argument, so a lookup compares like with like.
            dIndi.WriteString(UriTools.GetCaseAdjustedAbsoluteURIString(doc.Uri, config.URLCaseSensitive));
            dIndi.WriteVInt(doc.DocumentId);

            dInd.WriteInt(doc.DocumentId);
            // The location category ID is narrowed to a short because the reader reads a short
            // here.
            dInd.WriteShort((short) doc.LocationCategory.ID);

            int id;
            // ids remembers the ids already written so duplicates are skipped. For example,
            // categories [5, 5, 7] with a maximum of 3 write 5 and 7, then one -1 of padding.
            IntList ids = new IntList();
            for (int i = 0;
                i < doc.ContentCategories.Count && i < Configuration.MaximumNumberOfContentCategoriesPerDocument;
                i++)
            {
                if (doc.ContentCategories[i] == null)
                    throw new NullReferenceException(
                        "The docRecord object held a null/nothing instance as a ContentCategoryRecord.");
                id = ((ContentCategoryRecord) doc.ContentCategories[i]).ID;
                if (!ids.Contains(id))
                {
                    dInd.WriteShort((short) id);
                    ids.Add(id);
                }
            }
            // Padding keeps the block at exactly MaximumNumberOfContentCategoriesPerDocument
            // shorts. The reader reads that fixed count and skips negative ids.
            if (ids.Count < Configuration.MaximumNumberOfContentCategoriesPerDocument)
            {
                for (int i = ids.Count; i < Configuration.MaximumNumberOfContentCategoriesPerDocument; i++)
                    dInd.WriteShort(- 1);
            }
            // The list is cleared so the same duplicate check can be reused for security groups.
            ids.Clear();
            
            // This block is written only for indexVersion 2012 or later, the same condition the
            // reader uses. If the two disagreed, every field after this point would be read at a
            // shifted offset.
            if (config.indexVersion >= 2012)
            {
                for (int i = 0;
                    i < doc.SecurityGroups.Count && i < Configuration.MaximumNumberOfSecurityGroupsPerDocument;
                    i++)
                {
                    if (doc.SecurityGroups[i] == null)
                        throw new NullReferenceException(
                            "The docRecord object held a null/nothing instance as a SecurityGroup.");
                    id = doc.SecurityGroups[i].ID;
                    if (!ids.Contains(id))
                    {
                        // Security group ids are stored as single bytes. On reading, only values
                        // above 0 are looked up, so the 0 padding below marks empty slots.
                        dInd.WriteByte((byte) id);
                        ids.Add(id);
                    }
                }
                if (ids.Count < Configuration.MaximumNumberOfSecurityGroupsPerDocument)
                {
                    for (int i = ids.Count; i < Configuration.MaximumNumberOfSecurityGroupsPerDocument; i++)
                        dInd.WriteByte(0);
                }
            }

            // From here the field order must match the full-load branch of
            // DReader.GetNextDocument.
            dInd.WriteString(UriTools.GetCaseAdjustedAbsoluteURIString(doc.Uri, config.URLCaseSensitive));
            // A null FileType is written as an empty string.
            if (doc.FileType != null)
                dInd.WriteString(doc.FileType);
            else
                dInd.WriteString("");
            dInd.WriteString(doc.LastDateIndexedString);
            dInd.WriteByte((byte)(doc.DontIndex ? 1 : 0));
            // Title, description and custom data pass through Escape, and the reader Unescapes
            // exactly these three fields.
            dInd.WriteString(DReader.Escape(doc.Title));
            dInd.WriteByte((byte)(doc.LoginPage ? 1 : 0));
            dInd.WriteString(DReader.Escape(doc.Description));
            dInd.WriteVInt(doc.IndexableSourceId);
            dInd.WriteString(DReader.Escape(doc.CustomData));
            dInd.WriteVLong(doc.ContentLength);            
        }

        /// <summary>
        /// Closes the document writer.
        /// </summary>
        public void Close()
        {
            dInd.Close();
            dIndx.Close();
            dIndi.Close();
        }

        /// <summary>
        /// Closes the document writer.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
