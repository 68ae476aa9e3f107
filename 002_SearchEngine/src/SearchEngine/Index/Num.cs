using System;

namespace Zallavio.SearchEngine.Index
{
	
	/// <summary> Used to save the number of unique terms in a segment
	/// during indexing.
	/// 
	/// </summary>
    internal class Num
	{
		public Indexer Enclosing_Instance
		{
			get
			{
				return enclosingInstance;
			}
			
		}
        private Indexer enclosingInstance;
        private int num;

        private void  InitBlock(Indexer enclosingInstance)
		{
			this.enclosingInstance = enclosingInstance;
		}
		
		internal Num(Indexer enclosingInstance, int num)
		{
			InitBlock(enclosingInstance);
			this.num = num;
		}
		
		internal virtual int GetNum()
		{
			return num;
		}

        internal virtual void SetNum(int num)
        {
            this.num = num;
        }
	}
}
