/*
 * Holds flags, an index and a reader context. Clone copies the three fields into a new Snapshot by
 * assignment.
 */
namespace StateModel
{
	internal class Snapshot
	{
		public uint Flags;

		public int Index;

		public oqI8Bj5SO0EbUbiuh3EO.ReaderContext Context;

		internal Snapshot Clone()
		{
			Snapshot snapshot = new Snapshot();
			snapshot.Flags = Flags;
			snapshot.Index = Index;
			snapshot.Context = Context;
			return snapshot;
		}
	}
}
