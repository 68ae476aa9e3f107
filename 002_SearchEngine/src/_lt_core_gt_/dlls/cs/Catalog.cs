/*
 * Builds the document catalog from the cross-reference table. The constructor checks the catalog
 * and top-level Pages dictionaries and preallocates page arrays from the declared Count. It then
 * walks the page tree recursively into a flat list of pages and their object references, addressed
 * 1-based by getPage. It also keeps named destinations, the name tree, base URI, metadata,
 * structure tree, outline and AcroForm objects for the getters. Structural errors clear ok, so
 * callers check isOk first.
 */
namespace Zallavio.Text.PDF.Accurate{

internal class Catalog {

  private bool ok;
  private XRef xref;
  private Page[] pages;
  private Ref[] pageRefs;
  private int numPages;
  private CRString baseURI;
  private int pagesSize;
  private PdfObject nameTree;
  private PdfObject dests;
  private PdfObject metadata;
  private PdfObject structTreeRoot;
  private PdfObject outline;
  private PdfObject acroForm;
  private ManagedHelper _managedHelp;
  private ManagedHelper ManagedHelper {
	get {  if (_managedHelp == null)  _managedHelp = new ManagedHelper(); return _managedHelp; }
  }

  public Catalog(XRef xrefA) {
    PdfObject catDict;
    PdfObject pagesDict;
    PdfObject pagesDictRef;
    PdfObject obj;
    PdfObject obj2;
    CRString alreadyRead;
    int pagesCount;
    int i;

    ok = true;
    xref = xrefA;
    pages = null;
    numPages = pagesSize = 0;
    baseURI = null;

    xref.getCatalog(out catDict);
    if (!catDict.isDict()) {
      ManagedHelper.mError(- 1, "Catalog object is wrong type (%s)", catDict.getTypeName());
      goto err3;
    }

    // read page tree
    catDict.dictLookup("Pages", out pagesDict);
    if (!pagesDict.isDict()) {
      ManagedHelper.mError(- 1, "Top-level pages object is wrong type (%s)",
           pagesDict.getTypeName());
      goto err2;
    }
    pagesDict.dictLookup("Count", out obj);
    if (!obj.isNum()) {
      ManagedHelper.mError(- 1, "Page count in top-level pages object is wrong type (%s)", obj.getTypeName());
      goto err1;
    }
	// Count only sizes the initial arrays: a negative value becomes 0 and anything above the
	// object count is capped, so Count 5000 in a 300-object file allocates 300 slots; readPageTree
	// grows the arrays if more pages appear.
	pagesCount = (int)obj.getNum();
    pagesSize = pagesCount;
    if (pagesSize < 0) {
      pagesSize = 0;
    } else if (pagesSize > xref.getNumObjects()) {
      pagesSize = xref.getNumObjects();
    }
    pages = new Page[pagesSize];
    obj.free();
    pageRefs = new Ref[pagesSize];
    for (i = 0; i < pagesSize; ++i) {
      pages[i] = null;
      pageRefs[i] = new Ref();
      // -1/-1 marks a page with no known indirect reference.
      pageRefs[i].num =  - 1;
      pageRefs[i].gen =  - 1;
    }
    // One flag per object number records page-tree nodes already visited, so a kid pointing back
    // to an ancestor is reported and skipped instead of recursing forever.
    alreadyRead = new CRString(xref.getNumObjects());
    for(int p=0; p< alreadyRead.Length; p++)
        alreadyRead[p] = '\x00';
    if (catDict.dictLookupNF("Pages", out pagesDictRef).isRef() &&
	      pagesDictRef.getRefNum() >= 0 && pagesDictRef.getRefNum() < (xref.getNumObjects())) {
      // The root is marked first so a kid referring back to it is caught as a loop.
      alreadyRead[pagesDictRef.getRefNum()] = '\x01';
    }
	pagesDictRef.free();
    numPages = readPageTree(pagesDict.getDict(), null, 0, alreadyRead);
    // A mismatch is only reported; numPages keeps the count actually read, or -1 if the walk
    // failed, which also cleared ok.
    if (numPages != pagesCount) {
      ManagedHelper.mError(- 1, "Page count in top-level pages object " +
		   "is incorrect");
    }
    pagesDict.free();

    // read named destination dictionary
    catDict.dictLookup("Dests", out dests);

    // read root of name tree
    if (catDict.dictLookup("Names", out obj).isDict()) {
      obj.dictLookup("Dests", out nameTree);
    } else {
      // Without a Names dictionary the name tree is a null object rather than unassigned.
      nameTree = PdfObject.initNull();
    }
    obj.free();

    if (catDict.dictLookup("URI", out obj).isDict()) {
      if (obj.dictLookup("Base", out obj2).isString()) {
	baseURI = obj2.getString();
      }
      obj2.free();
    }
    obj.free();

    // read metadata
    catDict.dictLookup("Metadata", out metadata);

    // read structure tree root
    catDict.dictLookup("StructTreeRoot", out structTreeRoot);

    // read outline dictionary
    catDict.dictLookup("Outlines", out outline);

    // read AcroForm dictionary
    catDict.dictLookup("AcroForm", out acroForm);

    catDict.free();
    return;

  // The labels fall through, so each one frees what the later stages had acquired before reaching
  // it.
  err1:
    obj.free();
  err2:
    pagesDict.free();
  err3:
    catDict.free();
    // dests and nameTree are set to null objects even on the failure path.
    dests = PdfObject.initNull();
    nameTree = PdfObject.initNull();
    ok = false;
  }

  /// <summary>
  /// Depth-first walk of one Pages node. start is the number of pages placed so far, and the return
  /// is the new count, or -1 after an error. Inherited attributes pass down by chaining a new
  /// PageAttrs at every level.
  /// </summary>
  private int readPageTree(Dict pagesDict, PageAttrs attrs, int start, CRString alreadyRead) {
    PdfObject kids;
    PdfObject kidRef;
    PdfObject kid;
    PageAttrs attrsNew;
    Page page;
    int i;

    PageAttrs attrs1 = new PageAttrs(attrs, pagesDict);

    pagesDict.lookup("Kids", out kids);
    if (!kids.isArray()) {
      ManagedHelper.mError(- 1, "Kids object (page %d) is wrong type (%s)", start + 1, kids.getTypeName());
      goto err2;
    }
    for (i = 0; (int)i < kids.arrayGetLength(); ++i) {
      kids.arrayGetNF(i, out kidRef);
      if (kidRef.isRef() &&
	  kidRef.getRefNum() >= 0 && kidRef.getRefNum() < (xref.getNumObjects())) {
	// An already-seen object number means a loop; the kid is skipped and the walk goes on.
	if (alreadyRead[kidRef.getRefNum()] != 0) {
	  ManagedHelper.mError(- 1, "Loop in Pages tree");
	  kidRef.free();
	  continue;
	}
	alreadyRead[kidRef.getRefNum()] = '\x01';
      }
      kids.arrayGet(i, out kid);
      // A Page leaf gets page number start + 1 and is stored at 0-based index start.
      if (kid.isDict("Page")) {
	attrsNew = new PageAttrs(attrs1, kid.getDict());
	page = new Page(xref, start + 1, kid.getDict(), attrsNew);
	if (!page.isOk()) {
	  ++start;
	  goto err1;
	}
	// Grow in steps of 32 when Count was too small. With pagesSize 10, the 11th page (start 10)
	// grows the arrays to 42, and the new slots are set up as in the constructor.
	if (start >= pagesSize) {
	  pagesSize += 32;
	  System.Array.Resize(ref pages, pagesSize);
	  System.Array.Resize(ref pageRefs, pagesSize);
	  for (int pg = pagesSize - 32; pg < pagesSize; ++pg) {
	    pages[pg] = null;
	    pageRefs[pg] = new Ref();
	    pageRefs[pg].num =  - 1;
	    pageRefs[pg].gen =  - 1;
	  }
	}
	pages[start] = page;
	// Direct kids keep the -1/-1 reference.
	if (kidRef.isRef()) {
	  pageRefs[start].num = kidRef.getRefNum();
	  pageRefs[start].gen = kidRef.getRefGen();
	}
	++start;
      } else if (kid.isDict()) {
	// A nested Pages node continues numbering from start, and a -1 result aborts the whole walk.
	if ((start = readPageTree(kid.getDict(), attrs1, start, alreadyRead)) < 0) {
	  goto err1;
	}
      } else {
	// Other kid types are reported and skipped without stopping the walk.
	ManagedHelper.mError(- 1, "Kid object (page %d) is wrong type (%s)", start + 1, kid.getTypeName());
      }
      kid.free();
      kidRef.free();
    }
    kids.free();

    return start;

  err1:
    kid.free();
  err2:
    kids.free();
    ok = false;
    return -1;
  }

  internal bool isOk() { return ok; }

  internal PdfObject getOutline() { return outline; }

  /// <summary>
  /// i is 1-based and unchecked, so callers must pass 1..getNumPages().
  /// </summary>
  internal Page getPage(int i) { return pages[i - 1]; }

  internal object getBaseURI() { return baseURI; }

  internal int getNumPages() { return numPages; }

  internal PdfObject getAcroForm() { return acroForm; }

}

}
