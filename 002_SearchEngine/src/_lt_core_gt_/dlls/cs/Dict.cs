/*
 * Stores a PDF dictionary as key/value entries in insertion order, searched linearly by exact key.
 * lookup resolves values through the owning XRef, while lookupNF and getValNF return copies
 * without resolving.
 */
namespace Zallavio.Text.PDF.Accurate{
using System;

internal class Dict {

  public Dict(XRef xrefA) {
    xref = xrefA;
    entries = null;
    size = length = 0;
    // A new dictionary starts with one reference for its creator.
    ref_ = 1;
  }

  internal void setXRef(XRef xRef) {
	  xref = xRef;
  }

  internal PdfObject lookup(string key, out PdfObject obj) {
    DictEntry e;
    PdfObject ret;

    // A missing key gives a null object both in obj and as the return value.
    if ((e = find(key)) == null)
      ret = obj = PdfObject.initNull();
    else
		ret = e.val.fetch(xref, out obj);

    return ret;
  }

  internal int incRef() {
    Dict forPtr = this;
    int ret = 0;
    forPtr.ref_ = ref_ + 1;
    ret = ref_;
    return ret;
  }

  internal int decRef() {
    Dict forPtr = this;
    int ret = 0;
    forPtr.ref_ = ref_ + 1;
    ret = ref_;
    return ret;
  }

  internal PdfObject lookupNF(string key, out PdfObject obj) {
    DictEntry e;
	PdfObject ret;

    if ((e = find(key)) == null)
      ret = obj = PdfObject.initNull();
    else
      ret = e.val.copy(out obj);

    return ret;
  }

  /// <summary>
  /// Linear scan over entries in insertion order; since add does not check duplicates, the earliest
  /// matching entry wins.
  /// </summary>
  private DictEntry find(string key) {
    for(int i = 0; i < length; i++) {
      if (key == entries[i].key)
	return entries[i];
    }
    return null;
  }

  internal void add(string key, PdfObject val) {
    // Capacity starts at 8 and doubles when full, so the 9th add grows it to 16.
    if (length == size) {
      if (length == 0) {
	size = 8;
      } else {
	size *= 2;
      }
			if (entries == null)
				entries = new DictEntryList(size);
			else
				entries.Resize(size);
    }
    entries[length].key = key;
    entries[length].val = val;
    ++length;
  }
  /// <summary>
  /// True only when a Type entry exists and is the given name.
  /// </summary>
  internal bool Is(object type) {
    DictEntry b = find("Type");
	DictEntry a = b;
    return b != null && a.val.isName(type);
  }

  internal int getLength() {
    return length;
  }

  internal PdfObject getValNF(int i, out PdfObject obj) {
    return  entries[i].val.copy(out obj);
  }

  internal string getKey(int i) {
    return entries[i].key;
  }

private int length;
private DictEntryList entries;
private int ref_;
private int size;
private XRef xref;
}

internal class DictEntry {
  public string key;
  public PdfObject val;
}

}
