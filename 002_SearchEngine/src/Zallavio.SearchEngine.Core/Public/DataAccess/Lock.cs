namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>A lock on a resource of the index (see Locking.HashtableLock).</summary>
    public abstract class Lock
    {
        /// <summary>Takes the lock if it is free; returns whether it was taken.</summary>
        public abstract bool TryLock();
        public abstract void Release();
        public abstract bool IsLocked();
    }
}
