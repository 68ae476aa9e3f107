/*
 * Supplies typed wrappers over the non-generic ArrayList for parser types, a CRString character
 * buffer with a write cursor, and ManagedHelper, a set of C-style string, number, formatting and
 * array-resizing helpers plus a cached loader for embedded CID-to-Unicode tables. The list
 * wrappers hide ArrayList's object indexer behind a typed one that casts on read; several setters
 * append when the index equals Count, so callers can grow a list by writing just past its end.
 * CRString is the buffer the Lexer reuses for every token: ptr marks where the next character
 * goes, and endString trims to it. ManagedHelper keeps strtok state per instance, while its
 * resource cache is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zallavio.Text.PDF.Accurate.Font;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal class Type1CPrivateDictList : System.Collections.ArrayList
    {
        /// <summary>
        /// Fills the list with size fresh dictionaries, so every index below size can be read
        /// without a null check.
        /// </summary>
        public Type1CPrivateDictList(int size)
        {
            for (int ii = 0; ii < size; ii++)
            {
                Add(new Type1CPrivateDict());
            }
        }

        /// <summary>
        /// Reading with as returns null for an element of another type; the setter only replaces,
        /// so the index must be below Count or ArrayList throws ArgumentOutOfRangeException.
        /// </summary>
        public new Type1CPrivateDict this[int index]
        {
            get
            {
                return base[index] as Type1CPrivateDict;
            }
            set
            {
                base[index] = value;
            }
        }
    }

    /// <summary>
    /// Keeps track of GfxFont
    /// </summary>
    internal class GfxFontList: System.Collections.ArrayList
    {
        /// <summary>
        /// The list starts empty whatever size is passed; entries arrive through the indexer
        /// setter.
        /// </summary>
        public GfxFontList(int size)
        {
            for (int ii = 0; ii < size; ii++)
            {
            }
        }

        public new GfxFont this[int index]
        {
            get
            {
                return base[index] as GfxFont;
            }
            set {
                // Writing at index Count appends, any lower index replaces, and a higher one
                // throws from ArrayList. Example: on an empty list, [0] = f appends, while [2] = f
                // throws.
                if (index == base.Count) base.Add(value);
                else base[index] = value;
            }
        }
    }

    internal class TextFlowList : System.Collections.ArrayList
    {
        /// <summary>
        /// Starts empty whatever size is passed; the setter below grows it one entry at a time.
        /// </summary>
        public TextFlowList(int size)
        {
            for (int ii = 0; ii < size; ii++)
            {
            }
        }

        public new TextFlow this[int index]
        {
            get
            {
                return base[index] as TextFlow;
            }
            set
            {
                // Same rule: index Count appends, lower replaces.
                if (index == base.Count) base.Add(value);
                else base[index] = value;
            }
        }
    }

    internal class TextBlockList : System.Collections.ArrayList
    {
        internal int ptr = 0;
        /// <summary>
        /// Starts empty whatever size is passed.
        /// </summary>
        public TextBlockList(int size)
        {
              for (int ii = 0; ii < size; ii++)
              {
              }
        }
        
        
        public new TextBlock this[int index]
        {
            get
            {
                return base[index] as TextBlock;
            }
            set
            {
                // Any index at or past Count appends at the end rather than at that index: with
                // Count 2, [5] = b stores b at index 2.
                if (index >= Count) base.Add(value);
                else base[index] = value;
            }
        }
    }

    internal class TextWordList : System.Collections.ArrayList
    {
        public TextWordList(int size)
        {
            // Fills with size nulls so indexes 0 to size-1 can be assigned directly; the setter
            // never grows the list.
            for (int ii = 0; ii < size; ii++)
            {
                Add(null);
            }
        }

        public new TextWord this[int index]
        {
            get
            {
                return base[index] as TextWord;
            }
            set
            {
                base[index] = value;
            }
        }
    }

    /// <summary>
    /// Count, get and append in the style of the callers; get returns null for an element that is
    /// not a TextFontInfo.
    /// </summary>
    internal class GList : System.Collections.ArrayList
    {
        internal int getLength() { return Count; }

        internal TextFontInfo get(int i) { return this[i] as TextFontInfo; }

        internal void append(TextFontInfo curFont)
        {
            Add(curFont);
        }
    }

    internal class DictEntryList : System.Collections.ArrayList
    {
        public DictEntryList(int size)
        {
            // Pre-filled with fresh entries, so each slot can be mutated in place.
            for (int ii = 0; ii < size; ii++)
            {
                Add(new DictEntry());
            }
        }

        public new DictEntry this[int index]
        {
            get
            {
                return base[index] as DictEntry;
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Grows only: entries are added up to size and none are removed, so Resize(2) on a list of
        /// 3 changes nothing.
        /// </summary>
        internal void Resize(int size)
        {
            for (int ii = Count; ii < size; ii++)
            {
                Add(new DictEntry());
            }
        }
    }

    internal class XRefEntryList : System.Collections.ArrayList
    {
        public new XRefEntry this[int index]
        {
            get
            {
                return base[index] as XRefEntry;
            }
            set
            {
                // Index Count appends, lower replaces.
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }

        /// <summary>
        /// base(size) only reserves capacity; Resize then adds size fresh entries so Count equals
        /// size.
        /// </summary>
        public XRefEntryList(int size) : base(size)
        {
            Resize(size);
        }

        /// <summary>
        /// Adds fresh entries until Count reaches newSize; a smaller newSize leaves the list
        /// unchanged.
        /// </summary>
        internal void Resize(int newSize)
        {
            for (int ii = Count; ii < newSize; ii++)
            {
                Add(new XRefEntry());
            }
        }

    }

    /// <summary>
    /// Values are boxed inside the ArrayList; the double[] constructor copies the array's elements
    /// in.
    /// </summary>
    internal class DoubleList : System.Collections.ArrayList
    {
        public DoubleList()
            : base()
        {
        }

        public DoubleList(int size)
            : base(size)
        {
        }

        public DoubleList(double[] col)
            : base(col)
        {
        }

        public new double this[int index]
        {
            get
            {
                // Unboxing requires the stored element to be a boxed double; one added another
                // way, such as through Add with an int, throws InvalidCastException here.
                return ((double)base[index]);
            }
            set
            {
                // Index Count appends, lower replaces.
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }
    }
    
    internal class IntList : System.Collections.ArrayList
    {
        public IntList()
            : base()
        {
        }

        public IntList(int size)
            : base(size)
        {
        }

        public IntList(int[] col): base(col)
        {
        }

        public new int this[int index]
        {
            get
            {
                // Unboxing requires a boxed Int32; other stored types throw InvalidCastException.
                return ((Int32)base[index]);
            }
            set
            {
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }
    }

    internal class PdfObjectList : System.Collections.ArrayList
    {
        public new PdfObject this[int index]
        {
            get
            {
                return base[index] as PdfObject;
            }
            set
            {
                // Index Count appends, lower replaces.
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }
    }

    internal class AnnotList : System.Collections.ArrayList
    {
        public new Annot this[int index]
        {
            get
            {
                return base[index] as Annot;
            }
            set
            {
                // Index Count appends, lower replaces.
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }
    }

    /// <summary>
    /// Mutable character buffer with a write cursor ptr. incAssign writes at ptr and advances it,
    /// and endString trims to ptr; the Length setter keeps ptr from passing the end.
    /// </summary>
    internal class CRString
    {
        private System.Text.StringBuilder _inner;
        public int ptr = 0;

        public CRString(int capacity)
        {
            _inner = new System.Text.StringBuilder(capacity);
            // Pre-filling with spaces makes Length equal capacity, so the first capacity writes
            // through incAssign overwrite rather than append.
            for (int ii = 0; ii < capacity; ii++)
                _inner.Append(" ");
        }

        public CRString(string b)
        {
            _inner = new System.Text.StringBuilder(b);
        }

        /// <summary>
        /// Overwrites at ptr, or appends when ptr is at the end, then advances. Example: "abc" with
        /// ptr 1 and 'x' gives "axc", ptr 2; with ptr 3, 'd' gives "abcd", ptr 4.
        /// </summary>
        public void incAssign (char c)
        {
            if (ptr == Length)
            {
                _inner.Append(c);
            }
            else
            {
                _inner[ptr] = c;
            }
            ptr++;
        }

        /// <summary>
        /// Adds at the end without moving ptr.
        /// </summary>
        internal void append(char p)
        {
            _inner.Append(p);
        }

        /// <summary>
        /// Drops everything at or after ptr, so leftovers of an earlier, longer content are
        /// removed.
        /// </summary>
        internal void endString()
        {
            _inner.Length = ptr;
        }

        public char this[int index]
        {
            get
            {
                return _inner[index];
            }
            set
            {
                // Writing past the end first lengthens the builder, which pads with '\0'; e.g. [2]
                // = 'x' on "a" gives "a", '\0', 'x'.
                if (_inner.Length <= index) {
                    _inner.Length = index + 1;
                }
                _inner[index] = value;
            }
        }

        public override string ToString()
        {
            return _inner.ToString();
        }

        public int Length
        {
            get
            {
                return _inner.Length;
            }
            set
            {
                // Shrinking below ptr pulls ptr back to the new end, so incAssign never writes
                // past the content.
                _inner.Length = value;
                if (ptr > Length)
                    ptr = Length;
            }
        }

        /// <summary>
        /// Character at the cursor; when ptr equals Length the StringBuilder indexer throws.
        /// </summary>
        internal char curChar()
        {
            return this[ptr];
        }
    }

    internal class ManagedHelper
    {

        /// <summary>
        /// lastTokSplit and lastTokPtr carry mStrTok's position from one call to the next.
        /// </summary>
        private string lastTokString = null;
        private string[] lastTokSplit = null;
        private int lastTokPtr = -1;

        #region sprintf, strcpy, strtok, atoi, sscanf, floatingPointFormatter


        
        /// <summary>
        /// Uses string.Format, so format needs composite placeholders such as {0}, not printf
        /// specifiers; the text comes back through buffer and the return value is 0.
        /// </summary>
        public int mSprintF(out string buffer, string format, double a, double b, double c, double d, double e, double f)
        {
            buffer = string.Format(format, a,b,c,d,e,f);
            return 0;

        }

        public int mSprintF(string buffer, string format, double a, double b, double c, double d)
        {
            buffer = string.Format(format, a, b, c, d);
            return 0;

        }

        public int mSprintF(string buffer, string format, int a, string b)
        {
            buffer = string.Format(format, a, b);
            return 0;

        }

        public int mSprintF(string buffer, string format, string a, int b)
        {
            buffer = string.Format(format, a, b);
            return 0;

        }

        public int mSprintF(string buffer, string format, string a)
        {
            buffer = string.Format(format, a);
            return 0;

        }

        public int mSprintF(string buffer, string format, double a, double b)
        {
            buffer = string.Format(format, a, b);
            return 0;

        }

        public int mSprintF(string buffer, string format, double a)
        {
            buffer = string.Format(format, a);
            return 0;

        }

        public int mSprintF(string buffer, string format)
        {
            buffer = string.Format(format);
            return 0;

        }

        /// <summary>
        /// Strings are immutable, so sharing the reference is enough.
        /// </summary>
        public string mStrCpy(out string dest, string src)
        {
            dest = src;
            return dest;
        }

        /// <summary>
        /// Builds a new StringBuilder with the same text, so later edits to one do not show in the
        /// other.
        /// </summary>
        public System.Text.StringBuilder mStrCpy(out System.Text.StringBuilder dest, System.Text.StringBuilder src)
        {
            dest = new System.Text.StringBuilder(src.ToString());
            return dest;
        }

        /// <summary>
        /// Takes the first n characters; an n larger than src.Length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string mStrNCpy(out string dest, string src, int n)
        {
            dest = src.Substring(0, n);
            return dest;
        }

        /// <summary>
        /// A non-null str splits it on any of the delimiter characters and returns the first piece;
        /// null returns the next piece, and null once all are used. Adjacent delimiters give empty
        /// pieces: "a,,b" with "," yields "a", "", "b", then null. A null str needs an earlier
        /// non-null call.
        /// </summary>
        public string mStrTok(string str, string delimeters)
        {
            if (str != null){
                lastTokString = str;
                lastTokSplit = str.Split(delimeters.ToCharArray());
                lastTokPtr = -1;
            }
            lastTokPtr++;
            if (lastTokPtr < lastTokSplit.Length)
                return lastTokSplit[lastTokPtr];
            else
                return null;

        }

        /// <summary>
        /// Parses the longest leading run of an optional sign at position 0 followed by digits,
        /// after trimming. Example: " 42px" gives "42", so 42. Text with no leading digits, such as
        /// "px", leaves an empty prefix that Convert.ToInt32 rejects with FormatException; too
        /// large a value throws OverflowException.
        /// </summary>
        internal static int ATOI(string digs)
        {
            string trimStr = digs.Trim();
            int index = trimStr.Length;
            for (int ii = 0; ii < trimStr.Length; ii++)
            {
                if ((ii != 0 || (trimStr[ii] != '+' && trimStr[ii] != '-')) && !Char.IsDigit(trimStr[ii])){
                    index = ii;
                    break;
                }
            }
            return Convert.ToInt32(trimStr.Substring(0, index));
            
        }

        internal static double ATOF(string digs)
        {
            string trimStr = digs.Trim();
            int index = trimStr.Length;
            for (int ii = 0; ii < trimStr.Length; ii++)
            {
                if (!Char.IsDigit(trimStr[ii]) && trimStr[ii] != '+' && trimStr[ii] != '-' &&
                    trimStr[ii] != '.')
                {
                    index = ii;
                    break;
                }
            }
            return Convert.ToDouble(trimStr.Substring(0, index));
        }

        /// <summary>
        /// Handles only "%x" and "%2x": returns 1 with the parsed value, or 0 with refA = 0 for
        /// empty input, another format or a parse failure. "%2x" reads the first two characters,
        /// padding a single one with a leading "0": "f" gives 15 and "1a2" gives 26.
        /// </summary>
        public int mSScanF(string buffer, string format, out uint refA)
        {
            if (buffer == null || buffer.Length == 0)
            {
                refA = 0;
                return 0;
            }
            try
            {
                if (format == "%x")
                {
                    refA = Convert.ToUInt32(buffer, 16);
                    return 1;
                }
                else if (format == "%2x")
                {
                    if (buffer.Length == 1)
                        buffer = "0" + buffer;
                    refA = Convert.ToUInt32(buffer.Substring(0,2), 16);
                    return 1;
                }
            }
            catch (Exception)
            {
                
            }
            refA = 0;
            return 0;
        }

        /// <summary>
        /// Same formats as the unsigned version; Convert.ToInt32 with base 16 reads eight digits as
        /// two's complement, so "ffffffff" gives -1.
        /// </summary>
        public int mSScanF(string buffer, string format, out int refA)
        {
            if (buffer ==null || buffer.Length == 0)
            {
                refA = 0;
                return 0;
            }

            try {
                if (format == "%x")
                {
                    refA = Convert.ToInt32(buffer, 16);
                    return 1;
                }
                else if (format == "%2x")
                {
                    if (buffer.Length == 1)
                        buffer = "0"+buffer;
                    refA = Convert.ToInt32(buffer.Substring(0, 2), 16);
                    return 1;
                }
            }
            catch (Exception){}
            refA = 0;
            return 0;
        }

        public static void mError(int pos, string msg,string arg1)
        {
        }

        public void mError(int pos, string msg, string arg1, string arg2)
        {
        }

        public void mError(int pos, string msg, string arg1, int arg2)
        {
        }

        public void mError(int pos, string msg, string arg1, string arg2, int arg3)
        {
        }

        public void mError(int pos, string msg, int arg1, string arg2)
        {
        }

        public void mError(int pos, string msg, int arg1, string arg2, string arg3)
        {
        }

        public void mError(int pos, string msg, int arg1)
        {
        }

        public void mError(int pos, string msg, int arg1, int arg2)
        {
        }

        public void mError(int pos, string msg)
        {
        }

        public bool mapNumericCharNames = true;

        /// <summary>
        /// Builds the manifest resource name from the root namespace, "CharResources" and name;
        /// GetManifestResourceStream returns null when no such resource exists.
        /// </summary>
        internal static System.IO.Stream GetCharResource(string name)
        {
                name = ROOT_NAMESPACE + ".CharResources." + name;
                return System.Reflection.Assembly.GetExecutingAssembly().
                             GetManifestResourceStream(name);
        }

        /// <summary>
        /// Returns the character at data.ptr and advances the cursor, or Utils.EOF once the cursor
        /// reaches Length.
        /// </summary>
        internal static int getCharFromString(CRString data) {
            int c = Utils.EOF;
            if (data.ptr < data.Length) {
                c = (int)(data[data.ptr]);
                data.ptr++;
            }
            return c;
        }
        #endregion
        
        #region GfxState

        /// <summary>
        /// Loads "&lt;collection&gt;.idUmap" once per collection name and caches the result in a
        /// static table; each non-empty line is one hex value, placed in line order. A missing
        /// resource caches null, so later calls return null without retrying. An IOException stops
        /// reading and keeps the lines read so far, while a line that is not hex throws
        /// FormatException out of this method.
        /// </summary>
        internal static CharCodeToUnicode getCIDToUnicode(string collection)
        {
            if (!cidToUnicodeCache.Contains(collection))
            {
                System.IO.Stream s = GetCharResource(collection + ".idUmap");
                String line;
                System.Collections.ArrayList array = new System.Collections.ArrayList(15000);
                if (s != null)
                {
                    using (System.IO.StreamReader rd = new System.IO.StreamReader(s))
                    {
                        try
                        {
                            while ((line = rd.ReadLine()) != null)
                            {
                                if (line.Length > 0)
                                    array.Add(Convert.ToInt32("0x"+line, 16));
                            }
                        }catch (System.IO.IOException) {}
                    }
                    int[] v = new int[array.Count];
                    array.CopyTo(v);
                    cidToUnicodeCache[collection] = new CharCodeToUnicode(new CRString(collection), v, (uint)v.Length, true, null, 0, 0);
                }
                else
                    cidToUnicodeCache[collection] = null;
                
                
            }
            return cidToUnicodeCache[collection] as CharCodeToUnicode;
        }

        /// <summary>
        /// Shared by every caller; holds a null entry for collections whose resource was not found.
        /// </summary>
        private static System.Collections.Hashtable cidToUnicodeCache = new System.Collections.Hashtable();
        #endregion


        private static string ROOT_NAMESPACE = "Zallavio.SearchEngine.AccuratePdfParser";

        #region Resize array
        /// <summary>
        /// Copies arr and pads with null up to newsize; a smaller newsize keeps all elements.
        /// Example: [a, b, c] with 5 gives [a, b, c, null, null]. When arr is null the result is
        /// empty whatever newsize is.
        /// </summary>
        internal static object[] Resize(object[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            if (arr != null)
            {
                for (int ii = arr.Length; ii < newsize; ii++)
                {
                    lstarr.Add(null);
                }
            }
            return lstarr.ToArray(); // Return the list as a Type() object   
        }

        /// <summary>
        /// Pads with fresh instances up to newsize, never shrinking; a null arr yields newsize new
        /// instances.
        /// </summary>
        internal static GfxFontCIDWidthExcep[] Resize(GfxFontCIDWidthExcep[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(new GfxFontCIDWidthExcep());
            }
            return (GfxFontCIDWidthExcep[])lstarr.ToArray(typeof(GfxFontCIDWidthExcep)); // Return the list as a Type() object   
        }

        /// <summary>
        /// Pads with fresh instances, never shrinking; a null arr yields newsize new instances.
        /// </summary>
        internal static TextLineFrag[] Resize(TextLineFrag[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(new TextLineFrag());
            }
            return (TextLineFrag[])lstarr.ToArray(typeof(TextLineFrag)); // Return the list as a Type() object   
        }

        /// <summary>
        /// Pads with null, never shrinking.
        /// </summary>
        internal static GfxSubpath[] Resize(GfxSubpath[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(null);
            }
            return (GfxSubpath[])lstarr.ToArray(typeof(GfxSubpath)); // Return the list as a Type() object   
        }

        /// <summary>
        /// Pads with 0.0, never shrinking; a null arr yields newsize zeros.
        /// </summary>
        internal static double[] Resize(double[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(0.0);
            }
            return (double[])lstarr.ToArray(typeof(double)); // Return the list as a Type() object   
        }

        /// <summary>
        /// Allocates exactly newsize elements and copies arr into the front, so new slots are 0;
        /// newsize must be at least arr.Length or the copy throws IndexOutOfRangeException.
        /// </summary>
        internal static System.UInt16[] Resize(System.UInt16[] arr, int newsize)
        {
            System.UInt16[] newarr = new System.UInt16[newsize];
            if (arr != null)
            {
                for (int ii = 0; ii < arr.Length; ii++)
                {
                    newarr[ii] = arr[ii];
                }
            }
            return newarr; 
        }

        /// <summary>
        /// Same as the UInt16 version: new slots are 0, and newsize below arr.Length throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static System.Int32[] Resize(System.Int32[] arr, int newsize)
        {
            System.Int32[] newarr = new System.Int32[newsize];
            if (arr != null)
            {
                for (int ii = 0; ii < arr.Length; ii++)
                {
                    newarr[ii] = arr[ii];
                }
            }
            return newarr;
        }

        /// <summary>
        /// Pads with fresh instances, never shrinking.
        /// </summary>
        internal static CharCodeToUnicodeString[] Resize(CharCodeToUnicodeString[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(new CharCodeToUnicodeString());
            }
            return (CharCodeToUnicodeString[])lstarr.ToArray(typeof(CharCodeToUnicodeString)); // Return the list as a Type() object   

        }

        /// <summary>
        /// Pads with null, never shrinking.
        /// </summary>
        internal static UnicodeMapRange[] Resize(UnicodeMapRange[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(null);
            }
            return (UnicodeMapRange[])lstarr.ToArray(typeof(UnicodeMapRange)); // Return the list as a Type() object   

        }

        /// <summary>
        /// Pads with false, never shrinking.
        /// </summary>
        internal static bool[] Resize(bool[] arr, int newsize)
        {
            System.Collections.ArrayList lstarr;
            if (arr != null)
                lstarr = new System.Collections.ArrayList(arr);
            else
                lstarr = new System.Collections.ArrayList();
            for (int ii = lstarr.Count; ii < newsize; ii++)
            {
                lstarr.Add(false);
            }
            return (bool[])lstarr.ToArray(typeof(bool)); // Return the list as a Type() object   
        }
        #endregion

    /// <summary>
    /// Returns the text before the first '\0', or all of it when there is none; e.g. "ab", '\0',
    /// "cd" gives "ab".
    /// </summary>
    internal static string NullTermStringBuilderToString(System.Text.StringBuilder tok2)
        {
            int length = 0;
            for (length = 0; length < tok2.Length; ++length)
            {
                if (tok2[length] == '\0') { break;}
            }
            return tok2.ToString(0, length);
        }
    }
}
