/*
 * Hands out parsed CMaps from a four-slot cache ordered most recently used first. A hit moves to
 * the front, a miss parses and inserts at the front, and each returned CMap has its reference
 * count raised. Also declares the entry struct used for nested CMap vectors.
 */
namespace Zallavio.Text.PDF.Accurate{
internal class CMapCache {
  const int cMapCacheSize = 4;

  private CMap[] cache = new CMap[4];

  public CMapCache() {
    for (int i = 0;
	 i < cMapCacheSize;
	 ++i) {
      cache[i] = null;
    }
  }

  internal CMap getCMap(string collection, string cMapName) {
    CMap cMap;
    int i;
	int j;

    // A hit in slot 0 is already most recent, so it is returned without reordering.
    if (cache[0] != null && cache[0].match(collection,cMapName)) {
      cache[0].incRefCnt();
      return cache[0];
    }
    for (i = 1; i < cMapCacheSize; ++i) {
      if (cache[i] != null &&  cache[i].match(collection,cMapName)) {
	cMap = cache[i];
	// Shift the slots before the hit down by one and put the hit first; a hit at i = 2 turns order
	// [0,1,2,3] into [2,0,1,3].
	for (j = i; j >= 1; --j) {
	  cache[j] = cache[j - 1];
	}
	cache[0] = cMap;
	cMap.incRefCnt();
	return cMap;
      }
    }
    if ((cMap = CMap.parse(this, collection, cMapName)) != null) {
      // A full cache evicts the last slot, dropping its reference before the shift overwrites it.
      if (cache[cMapCacheSize - 1] != null) {
	cache[cMapCacheSize - 1].decRefCnt();
      }
      for (j = cMapCacheSize - 1; j >= 1; --j) {
	cache[j] = cache[j - 1];
      }
      cache[0] = cMap;
      cMap.incRefCnt();
      return cMap;
    }
    // A failed parse leaves the cache untouched.
    return null;
  }
}

struct CMapVectorEntry {
	private void KnownCompilerWarnings()
	{
		isVector = false;
		vector = null;
		cid = 0;

	}
  internal bool isVector;
  internal CMapVectorEntry[] vector;    // подмассив
  internal uint cid;
}

}
