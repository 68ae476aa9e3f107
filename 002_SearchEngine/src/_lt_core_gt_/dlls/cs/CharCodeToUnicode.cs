/*
 * Fixed-size array of CharCodeToUnicode slots, all null at construction.
 */
namespace Zallavio.Text.PDF.Accurate{
	
internal class CharCodeToUnicodeCache {
  private CharCodeToUnicode[] cache;
  private int size;

  public CharCodeToUnicodeCache(int sizeA) {
    size = sizeA;
    cache = new CharCodeToUnicode[sizeA];
  }
}

}
