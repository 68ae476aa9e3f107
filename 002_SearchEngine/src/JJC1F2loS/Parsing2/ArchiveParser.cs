/*
 * Builds an index of subtree readers from a ByteSource. The constructor reads a stored count from
 * the root and sizes parallel SubtreeReader and ScanOptions arrays from it. LoadChildren then
 * walks the nested lists recursively and fills the arrays in walk order. A character buffer the
 * length of the source serves as a per-offset seen marker for the whole walk, so each in-range key
 * offset is accepted once. Afterwards the constructor keeps several optional child Arguments and a
 * text payload for the getters. A failure clears isParsing, which callers read through IsParsing.
 */
#nullable disable
namespace Parsing2 {
  using System;
  using System.Runtime.CompilerServices;
  using Nm40WG5qU3DKmACSv4rD;
  using oIJ4lgAFDwElud5bBSq;
  using CharBuffers;
  using Diagnostics2;
  using b4JpcedgThO4Si3ep7k;
  using RecordModels;
  using KZ6QeTdlPGg77aRG03N;
  using TXIDMeXHsrZEV38cDsC;
  using StringTable;

  internal class ArchiveParser {
    /// <summary>
    /// False once loading has failed.
    /// </summary>
    private bool isParsing;
    private ByteSource source;
    /// <summary>
    /// Filled by position c in LoadChildren and read 1-based by GetChild, so GetChild(1) returns
    /// children[0].
    /// </summary>
    private SubtreeReader[] children;
    /// <summary>
    /// Parallel to children; Index and Offset stay -1 for entries whose key had no integer.
    /// </summary>
    private ScanOptions[] options;
    private int parsedCount;
    private CharBuffer payload;
    /// <summary>
    /// Current length of both arrays; it starts from the stored count and grows in steps of 32.
    /// </summary>
    private int capacity;
    private Argument nestedElement;
    private Argument headElement;
    private Argument firstOptional;
    private Argument secondOptional;
    private Argument listElement;
    private Argument tailElement;
    private TextHelpers tracer;
    [SpecialName]
    private TextHelpers GetTracer() {
      if (tracer == null) tracer = new TextHelpers();
      return tracer;
    }
    public ArchiveParser(ByteSource a) : base() {
      // Stays true on the success path, which returns before the failure cleanup below.
      isParsing = true;
      source = a;
      children = null;
      parsedCount = capacity = 0;
      payload = null;
      Argument r, s, u, v;
      int expected;
      source.ReadRoot(out r);
      if (!r.IsValid()) {
        TextHelpers.Trace(-1, StringLookup.GetString(1239194461 ^ 1239275567), r.GetError());
      } else {
        r.FindChild(StringLookup.GetString(1863265955 ^ 1863216411), out s);
        if (!s.IsValid()) {
          TextHelpers.Trace(-1, StringLookup.GetString(263273638 ^ 263225184), s.GetError());
        } else {
          s.FindChild(StringLookup.GetString(-308158317 ^ -308239217), out u);
          if (!u.IsNumber()) {
            TextHelpers.Trace(-1, StringLookup.GetString(1196166160 << 1 ^ -1902552054), u.GetError());
          } else {
            // expected keeps the raw stored value for the later count check, even when capacity is
            // clamped.
            capacity = expected = (int)u.GetNumber();
            u.Release();
            // the stored count only sizes the initial allocation; entries beyond it are grown below
            if (capacity < 0 || capacity > source.GetLength()) capacity = 0;
            // Example: a stored count of 5 on a source of length 3 clamps capacity to 0, so both
            // arrays start empty and grow on the first child.
            children = new SubtreeReader[capacity];
            options = new ScanOptions[capacity];
            // init positions to -1...
            for (int x = 0; x < capacity; x++) {
              children[x] = null;
              options[x] = new ScanOptions();
              options[x].Index = -1;
              options[x].Offset = -1;
            }
            CharBuffer g;
            int t;
            // Every source offset starts unseen; LoadChildren sets a slot to 1 when it accepts a
            // key at that offset.
            for (g = new CharBuffer(source.GetLength()), t = 0; t < g.Length; t++) g.SetChar(t, '\0');
            // An in-range integer attribute on the root pre-marks its offset, so a child keyed
            // there is skipped as a duplicate.
            if (r.FindAttribute(StringLookup.GetString(1882926085 ^ 1882877885), out v).HasInt() && v.GetInt() >= 0 && v.GetInt() < source.GetLength()) {
              g.SetChar(v.GetInt(), '\x01');
            }
            v.Release();
            // Returns the number of readers stored, or -1 after clearing isParsing.
            parsedCount = LoadChildren(s.GetNode(), null, 0, g);
            // A mismatch, including -1 from a failed walk, is only traced and construction carries
            // on.
            if (!(parsedCount == expected)) {
              GetTracer().Trace(-1, StringLookup.GetString(-613141462 ^ -613060426));
            }
            s.Release();
            r.FindChild(StringLookup.GetString(-1185117270 >> 1 ^ -592510761), out headElement);
            if (r.FindChild(StringLookup.GetString(unchecked(-(1370034102)) ^ -1369983654), out u).IsValid()) u.FindChild(StringLookup.GetString(-1875631097 ^ -1875549947), out nestedElement); else nestedElement = Argument.Empty();
            u.Release();
            if (r.FindChild(StringLookup.GetString(-1400845753 ^ -1400795303), out s).IsValid()) {
              if (s.FindChild(StringLookup.GetString(~1179305317 ^ -1179353166), out v).IsText()) {
                payload = v.GetText();
              }
              v.Release();
            }
            s.Release();
            r.FindChild(StringLookup.GetString(-557924822 ^ -557843682), out firstOptional);
            r.FindChild(StringLookup.GetString(unchecked(-(843182139)) ^ -843101555), out secondOptional);
            r.FindChild(StringLookup.GetString(~-508875911 ^ 508924398), out listElement);
            r.FindChild(StringLookup.GetString(unchecked(-259549219 + 2105345233) ^ 1845877202), out tailElement);
            // The code below runs only when the root, the list holder or the count was missing,
            // and it releases what each level acquired.
            r.Release();
            return;
          }
          u.Release();
        }
        s.Release();
      }
      r.Release();
      headElement = Argument.Empty();
      nestedElement = Argument.Empty();
      isParsing = false;
    }
    private int LoadChildren(NodeSource a, ParentLink b, int c, CharBuffer e) {
      Argument i, l, o;
      // Links this node to its parent's link so each reader created below can reach its ancestors.
      ParentLink r = new ParentLink(b, a);
      a.Find(StringLookup.GetString(-626712829 ^ 1850975598 ^ -1258815491), out i);
      if (!i.IsList()) {
        GetTracer().Trace(-1, StringLookup.GetString(1641758474 ^ 1641708182), c + 1, i.GetError());
      } else {
        ParentLink s;
        SubtreeReader u;
        bool failed = false;
        for (int v = 0; v < i.GetCount(); v++) {
          i.GetKey(v, out o);
          // Only integer keys within the source length are checked and marked; other keys pass
          // unchecked.
          if (o.HasInt() && o.GetInt() >= 0 && o.GetInt() < source.GetLength()) {
            // Offset already seen in this walk or pre-marked: the entry is traced and skipped, and
            // c does not advance.
            if (e.GetChar(o.GetInt()) != 0) {
              GetTracer().Trace(-1, StringLookup.GetString(1827713826 ^ 1827796690));
              o.Release();
              continue;
            }
            e.SetChar(o.GetInt(), '\x01');
          }
          i.GetValue(v, out l);
          // Named entries become readers; any other valid value is walked as a nested list with
          // the same counter.
          if (l.HasName(StringLookup.GetString(-920249536 ^ -920167080))) {
            s = new ParentLink(r, l.GetNode());
            u = new SubtreeReader(source, c + 1 /* level */, l.GetNode(), s);
            // An invalid reader aborts the walk; -1 propagates up through every recursive caller.
            if (!u.IsValid()) {
              c++;
              l.Release();
              failed = true;
              break;
            }
            // Example: with capacity 0, the reader at c = 0 grows the arrays to 32 and initialises
            // slots 0 to 31; at c = 32 they grow to 64.
            if (!(c < capacity)) { // if dynamic memory has run out
              capacity += 32; // allocate a further 32 chunks
              Array.Resize(ref children, capacity);
              Array.Resize(ref options, capacity);
              for ( int x = ( capacity - 32 ); x < capacity; x++ ) {
                children[x] = null;
                options[x] = new ScanOptions();
                options[x].Index = -1;
                options[x].Offset = -1;
              }
            }
            children[c] = u; // assign new result
            // Recorded for any integer key, including one outside the source range that skipped
            // the marker check.
            if ( o.HasInt() ) {
              options[c].Index = o.GetInt();
              options[c].Offset = o.GetShortInt();
            }
            c++; // move into next entry
          } else if (l.IsValid()) {
            // Numbering continues from c and the call returns the next free position, so nested
            // readers are stored contiguously.
            if ((c = LoadChildren(l.GetNode(), r, c, e)) < 0) {
              l.Release();
              failed = true;
              break;
            }
          } else {
            GetTracer().Trace(-1, StringLookup.GetString(470497139 ^ -233189010 ^ -300703687), c + 1, l.GetError());
          }
          l.Release();
          o.Release();
        }
        if (!failed) {
          i.Release();
          return c;
        }
      }
      i.Release();
      isParsing = false;
      return -1;
    }
    internal bool IsParsing() {
      return isParsing;
    }
    internal Argument GetListElement() {
      return listElement;
    }
    internal SubtreeReader GetChild(int a) {
      // a is 1-based; 0 or a value above the array length throws.
      return children[a - 1];
    }
    internal object GetPayload() {
      return payload;
    }
    internal int GetParsedCount() {
      return parsedCount;
    }
    internal Argument GetTailElement() {
      return tailElement;
    }
  }
}
