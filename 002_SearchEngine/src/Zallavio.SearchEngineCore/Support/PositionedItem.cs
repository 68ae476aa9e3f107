/*
 * Pairs a DocumentIndexer with a mutable integer position; the item is fixed at construction
 * through a private setter, while the position can be read and changed afterwards.
 */
using System.Runtime.CompilerServices;
using Indexing.Pipeline;

namespace Zallavio.Support
{
	internal class PositionedItem
	{
		private DocumentIndexer item;

		private int position;

		private void SetItem(DocumentIndexer value)
		{
			item = value;
		}

		[SpecialName]
		public DocumentIndexer GetItem()
		{
			return item;
		}

		internal PositionedItem(DocumentIndexer item, int position)
		{
			SetItem(item);
			this.position = position;
		}

		internal virtual int GetPosition()
		{
			return position;
		}

		internal virtual void SetPosition(int value)
		{
			position = value;
		}
	}
}
