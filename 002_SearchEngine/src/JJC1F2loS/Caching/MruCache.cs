#nullable disable
namespace Caching {
  using mdtLh2BDJuHftZFHOHS;

  internal class MruCache {
    private CacheEntry[] entries; // max is 4
    public MruCache() {
      entries = new CacheEntry[4];
      for (int x = 0; x < 4; x++) {
        entries[x] = null;
      }
    }
    internal CacheEntry GetEntry(string filename, string currentETag) {
      if (entries[0] != null && entries[0].Matches(filename, currentETag)) {
        entries[0].Touch();
        return entries[0];
      } else {
        int t;
        CacheEntry p;
        for (int x = 1; x < 4; x++) {
          if (entries[x] != null && entries[x].Matches(filename, currentETag)) {
            // return this item and position at front as most recently used
            p = entries[x];
            for ( t = x; t >= 1; t-- ) entries[t] = entries[t-1];
            entries[0] = p;
            p.Touch();
            return p;
          }
        }
        p = CacheEntry.Create(this, filename, currentETag);
        if (p != null) {
          // release the oldest entry to make way for the new one, if cache is full
          if (entries[3] != null /* cache full */) {
            entries[3].Release();
          }
          // reposition so that most recently used is at the front
          for ( t = 3; t >= 1; t-- ) entries[t] = entries[t-1];
          entries[0] = p;
          p.Touch();
          return p;
        } else return null;
      }
    }
  }
}
