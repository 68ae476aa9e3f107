/*
 * Holds a slice's deleted document ids as an ascending list, so lookups and inserts can use binary
 * search. The list is read from and written to the slice's dels file through its Directory. Add
 * does not mark the set as changed; the caller must call SetDirty(true), or Flush will write
 * nothing.
 */
using System.Collections.Generic;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.DA3.FS
{
    /// <summary>The sorted ids of a slice's deleted documents, kept in its ".dels" file.</summary>
    internal class DeletedDocuments
    {
        private List<int> ids = new List<int>();
        private Slice slice;
        private bool dirty;

        public DeletedDocuments(Slice slice)
        {
            this.slice = slice;
        }

        public int Count
        {
            get { return ids.Count; }
        }

        public bool Contains(int docId)
        {
            return ids.BinarySearch(docId) >= 0;
        }

        public int BinarySearch(int docId)
        {
            return ids.BinarySearch(docId);
        }

        public void SetDirty(bool dirty)
        {
            this.dirty = dirty;
        }

        public void Add(int docId)
        {
            // If the id is absent, BinarySearch returns the bitwise complement of the insert
            // point, which keeps the list sorted. Adding a duplicate does nothing.
            int i = ids.BinarySearch(docId);
            if (i < 0)
                ids.Insert(~i, docId);
        }

        public void Load()
        {
            if (!slice.HasDeletions())
                return;
            // The file holds a count followed by that many ids, all as VInts, in the order Flush
            // writes them.
            using (IndexInput input = slice.Directory.OpenInput(slice.DelsFileName))
            {
                int count = input.ReadVInt();
                for (int i = 0; i < count; i++)
                    ids.Add(input.ReadVInt());
            }
        }

        /// <summary>Writes the ids if they changed.</summary>
        public void Flush()
        {
            if (!dirty)
                return;
            using (IndexOutput output = slice.Directory.CreateOutput(slice.DelsFileName))
            {
                output.WriteVInt(ids.Count);
                foreach (int id in ids)
                    output.WriteVInt(id);
            }
            // Cleared only after the output is disposed, so if the write fails the set stays
            // dirty.
            dirty = false;
        }

        public DeletedDocuments Clone()
        {
            // The clone shares the slice and the dirty flag, but gets its own copy of the id list,
            // so adding ids to either one leaves the other unchanged.
            DeletedDocuments clone = (DeletedDocuments)MemberwiseClone();
            clone.ids = new List<int>(ids);
            return clone;
        }
    }
}
