/*
 * Typed ArrayList of PredictorState, filled with count fresh states, so every index below count
 * can be read at once.
 */
using System.Collections;
using Predictors;

namespace ObjectCollections
{
	class ObjectList : ArrayList
	{
		public ObjectList(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Add(new PredictorState());
			}
		}

		public new PredictorState this[int index]
		{
			get => base[index] as PredictorState;
			set => base[index] = value;
		}
	}
}
