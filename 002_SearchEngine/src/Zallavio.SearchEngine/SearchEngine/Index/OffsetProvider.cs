/*
 * Provides an in-process named lock kept in a shared Hashtable: a key that is present means the
 * lock is held. Each operation locks the table, so instances that share a table coordinate across
 * threads. Instances on different tables do not see each other.
 */
using System;
using System.Collections;

namespace Locking
{
    internal class HashtableLock : Zallavio.SearchEngine.DataAccess.Lock
    {
        internal string Key;
        private Hashtable ht;

        public HashtableLock(Hashtable ht, String name)
        {
            this.ht = ht;
            this.Key = name;
        }

        public override bool TryLock()
        {
            lock(ht)
            {
                // Not re-entrant: a second TryLock on the same key returns false, even from the
                // same instance.
                if (!ht.Contains(Key))
                {
                    ht.Add(Key, Key);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override void Release()
		{
            lock(ht)
            {
                // Does not check who holds the lock; removing a key that is absent does nothing.
                ht.Remove(Key);
            }
        }

        public override bool IsLocked()
        {
            lock(ht)
            {
                return ht.Contains(Key);
            }
        }

		public override string ToString()
		{
			return "Lock@"+Key;
		}
    }
}
