/*
 * Typed ArrayList of ScanRecord whose setter appends when index equals Count, so writing one slot
 * past the end grows the list.
 */
using System.Collections;
using Data.Parsing;

namespace NodeCollections
{
	class NodeList : ArrayList
	{
		public NodeList(int count)
		{
		}

		public new ScanRecord this[int index]
		{
			get => base[index] as ScanRecord;
			set
			{
				if (index == Count)
					Add(value);
				else
					base[index] = value;
			}
		}
	}
}
