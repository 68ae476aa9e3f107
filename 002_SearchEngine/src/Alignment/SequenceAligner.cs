/*
 * Looks for one value shared by several posting iterators, where iterator i offers GetDocCount()
 * minus twice i. Align alternates TryAdvance, which restarts iterators not at the target, and
 * IsAligned, which raises the target to the largest value and checks that all agree. Null slots
 * are skipped.
 */
using knPgiAVwleBA8HayUag;

namespace Alignment { 
	class SequenceAligner {
		
		private IPostingIterator[] iterators;
		private int[] advanceCounts;
		public SequenceAligner(IPostingIterator[] a) {
			iterators = a;
			advanceCounts = new int[a.Length];
		} 

		public bool Align() { 

			int target = -1; 
			while (TryAdvance(target)) {
				if (IsAligned(ref target)) { 
					return true;
				} 
			} 
			return false;
		} 

		private bool TryAdvance(int target) {
			
			int i = 0;

			// An iterator not at the target is restarted and its counter bumped. Once that counter
			// reaches GetCurrentDocId(), the whole search gives up.
			while (i < iterators.Length) { 
				if (iterators[i] == null) { 
					
				} else if (target != iterators[i].GetDocCount() - i * 2 && advanceCounts[i]++ < iterators[i].GetCurrentDocId()) {
					iterators[i].Restart();
					iterators[i].GetPosition();
				} else if (advanceCounts[i] >= iterators[i].GetCurrentDocId() && !(target == iterators[i].GetDocCount() - i * 2)) 
					return false;
				i++;
			}
			return true;
		}
		private bool IsAligned(ref int target) { 
			
			bool aligned = true; 
			int i = 0; 

			while (i < iterators.Length) { 
				if (iterators[i] == null) { 
					
				} else if (iterators[i].GetDocCount() - i * 2 > target) { 
					// With doc counts 5 and 9, the values are 5 and 7, so the target becomes 7.
					target = iterators[i].GetDocCount() - i * 2; 
				} i++; 
			}
			int j = 0;
			while (j < iterators.Length) {
				if (iterators[j] == null) {
					
				} else aligned &= target == iterators[j].GetDocCount() - j * 2;
				j++;
			} return aligned; 
		}
	}





}
