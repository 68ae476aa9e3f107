/*
 * Provides typed list wrappers over ArrayList, a character buffer with a write cursor, and a
 * helper class for text and array work. Each list casts items on the way out and either appends or
 * overwrites on the way in. CharBuffer keeps a Position that its own Write, Truncate and
 * ReadCurrentChar use, and that TextHelpers.ReadNextChar also reads and advances. TextHelpers
 * parses leading numbers and hex fields, tokenizes text across calls through instance state, pads
 * arrays to a size, and loads integer tables from embedded resources into a static cache shared by
 * every caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Reflection;

using System.Collections;
using System.Collections.Generic;


using System.Net.Mail;
using Microsoft.AspNetCore.Http;

namespace PartLists
{
    #region driver
   
    
    [System.Reflection.DefaultMember("Item")]
    class PartList : System.Collections.ArrayList
    {
        /// <summary>
        /// The size argument is not used, so the list starts empty and fills through SetPart.
        /// </summary>
        public PartList(int _pSize)
        {
        }
        
        public Layout.ChainBuilder GetPart(int _pIndex)
        {
            // The `as` cast yields null for an item that is not a ChainBuilder rather than
            // throwing.
            return this[_pIndex] as Layout.ChainBuilder;
        }
        
        public void SetPart(int _pIndex, Layout.ChainBuilder _pValue)
        {
            // Writing at exactly Count appends, and a lower index replaces the item. Any index
            // above Count makes the ArrayList indexer throw ArgumentOutOfRangeException, so parts
            // must be set in order.
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
    }
}
namespace CountedLists
{
    [System.Reflection.DefaultMember("Item")]
    class CountedList : System.Collections.ArrayList
    {
        internal int Counter;
        public CountedList(int _pSize)
        {
            // Counter starts at zero and is only reset here; nothing in these methods changes it.
            Counter = 0;
        }
        
        public Clustering.Cluster GetValue(int _pIndex)
        {
            return this[_pIndex] as Clustering.Cluster;
        }
        
        public void SetValue(int _pIndex, Clustering.Cluster _pValue)
        {
            // Unlike the other lists, any index at or past Count appends. On a 3-item list,
            // SetValue(10, c) stores c at index 3, not 10.
            if (_pIndex >= this.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
    }
}
namespace SlotLists
{
    [System.Reflection.DefaultMember("Item")]
    class SlotList : System.Collections.ArrayList
    {
        public SlotList(int _pSize)
        {
            // The list is filled with size nulls so that SetSlot can write to any index below size
            // without appending first.
            for (int x = 0; x < _pSize; x++)
                this.Add(null);
        }
        
        public EdgeModel.EdgeNode GetSlot(int _pIndex)
        {
            return this[_pIndex] as EdgeModel.EdgeNode;
        }
        
        public void SetSlot(int _pIndex, EdgeModel.EdgeNode _pValue)
        {
            // There is no append branch, so the index must be below the size given to the
            // constructor.
            this[_pIndex] = _pValue;
        }
    }
}
namespace ResultLists
{
    class ResultList : System.Collections.ArrayList
    {
        /// <summary>
        /// This is the same as Count and is kept as a method for callers in this program.
        /// </summary>
        internal int GetCount()
        {
            return this.Count;
        }
        internal FillStyles.FillBinding GetAt(int i)
        {
            return this[i] as FillStyles.FillBinding;
        }
        internal void Append(FillStyles.FillBinding item)
        {
            Add(item);
        }
        public ResultList()
        {
        }

    }
}
namespace CellLists
{
    [System.Reflection.DefaultMember("Item")]
    class CellList : System.Collections.ArrayList
    {
        public CellList(int _pSize)
        {
            // Each slot gets its own new Cell, so GetCell returns a usable object for every index
            // below size.
            for (int x = 0; x < _pSize; x++)
                this.Add(new CellModels.Cell());
        }
        
        public CellModels.Cell GetCell(int _pIndex)
        {
            return this[_pIndex] as CellModels.Cell;
        }
        
        public void SetCell(int _pIndex, CellModels.Cell _pValue)
        {
            this[_pIndex] = _pValue;
        }
        internal void Grow(int size)
        {
            // Grow adds new Cells from the current Count up to size. It never removes any, so a
            // smaller size does nothing.
            for (int i = this.Count; i < size; i++)
            {
                this.Add(new CellModels.Cell());
            }
        }
    }
}
namespace TokenLists
{
    [System.Reflection.DefaultMember("Item")]
    class TokenList : System.Collections.ArrayList
    {
        
        public StateModel.Snapshot GetToken(int _pIndex)
        {
            return this[_pIndex] as StateModel.Snapshot;
        }
        
        public void SetToken(int _pIndex, StateModel.Snapshot _pValue)
        {
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
        /// <summary>
        /// base(capacity) only reserves room. Grow then adds capacity new Snapshots, so Count
        /// equals capacity after construction.
        /// </summary>
        public TokenList(int capacity)
            : base(capacity)
        {
            Grow(capacity);
        }
        internal void Grow(int size)
        {
            for (int i = this.Count; i < size; i++)
            {
                this.Add(new StateModel.Snapshot());
            }
        }
    }
}
namespace DoubleLists
{
    [System.Reflection.DefaultMember("Item")]
    class DoubleList : System.Collections.ArrayList
    {
        public DoubleList()
            : base()
        {
        }
        public DoubleList(int _pDefaultSize)
            : base(_pDefaultSize)
        {
        }
        public DoubleList(double[] _pDefaultValues)
            : base(_pDefaultValues)
        {
        }
        
        public double GetDouble(int _pIndex)
        {
            // Items are stored boxed, and unboxing here needs an actual double. The double[]
            // constructor and SetDouble both store doubles.
            return (double)(this[_pIndex]);
        }
        
        public void SetDouble(int _pIndex, double _pValue)
        {
            // As in the other lists, an index equal to Count appends and a lower index replaces.
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
    }
}
namespace IntLists
{
    [System.Reflection.DefaultMember("Item")]
    class IntList2 : System.Collections.ArrayList
    {
        public IntList2()
            : base()
        {
        }
        public IntList2(int _pDefaultSize)
            : base(_pDefaultSize)
        {
        }
        public IntList2(int[] _pDefaultValues)
            : base(_pDefaultValues)
        {
        }
        
        public int GetInt(int _pIndex)
        {
            // The unbox needs a boxed int, which the int[] constructor and SetInt both provide.
            return (int)(this[_pIndex]);
        }
        
        public void SetInt(int _pIndex, int _pValue)
        {
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
    }
}
namespace RecordLists
{
    [System.Reflection.DefaultMember("Item")]
    class RecordList : System.Collections.ArrayList
    {
        
        public RecordModels.Argument GetRecord(int _pIndex)
        {
            return this[_pIndex] as RecordModels.Argument;
        }
        
        public void SetRecord(int _pIndex, RecordModels.Argument _pValue)
        {
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
        public RecordList()
        {
        }
    }
}
namespace UnitLists
{
    [System.Reflection.DefaultMember("Item")]
    class UnitList : System.Collections.ArrayList
    {
        
        public UnitModels.Unit GetUnit(int _pIndex)
        {
            return this[_pIndex] as UnitModels.Unit;
        }
        
        public void SetUnit(int _pIndex, UnitModels.Unit _pValue)
        {
            if (_pIndex == base.Count)
                this.Add(_pValue);
            else
                this[_pIndex] = _pValue;
        }
        public UnitList()
        {
        }
    }
}
namespace CharBuffers
{
    [System.Reflection.DefaultMember("Item")]
    class CharBuffer
    {
        /// <summary>
        /// The StringBuilder holds the text, and Position is the cursor used by Write, Truncate and
        /// ReadCurrentChar.
        /// </summary>
        private StringBuilder buffer;
        public int Position;
        public CharBuffer(int capacity)
        {
            Position = 0;
            buffer = new System.Text.StringBuilder(capacity);
            // The buffer is pre-filled with capacity copies of a looked-up string, so it starts
            // with content rather than empty.
            for (int i = 0; i < capacity; i++)
                buffer.Append(StringTable.StringLookup.GetString(98603251 ^ 98609591));
        }
        public CharBuffer(string initial)
        {
            Position = 0;
            buffer = new System.Text.StringBuilder(initial);
        }
        
        public void Write(char value)
        {
            // At the end of the text the character is appended; elsewhere it overwrites in place.
            // Position then moves past it either way, so writing "ab" from 0 into "xyz" gives
            // "abz" with Position 2.
            if (Position == Length)
                buffer.Append(value);
            else
                buffer[Position] = value;
            Position++;
        }
        internal void AppendChar(char value)
        {
            // This appends at the end without touching Position.
            this.buffer.Append(value);
        }
        internal void Truncate()
        {
            // Truncate drops everything from the cursor on. After writing "ab" over "xyz", it
            // leaves "ab".
            buffer.Length = Position;
        }
        
        public char GetChar(int index)
        {
            return buffer[index];
        }
        
        public void SetChar(int index, char value)
        {
            // Setting StringBuilder.Length beyond the text pads with '\0', so SetChar(5, 'q') on
            // "ab" gives "ab\0\0\0q".
            if (buffer.Length <= index)
                buffer.Length = index + 1;
            buffer[index] = value;
        }
        
        public override string ToString()
        {
            return buffer.ToString();
        }
        
        public int Length
        {
            get
            {
                return buffer.Length;
            }
            set
            {
                buffer.Length = value;
                // Shortening the text pulls Position back to the new end so the cursor never
                // points past the text.
                if (this.Position > this.Length)
                    this.Position = this.Length;
            }
        }
        internal char ReadCurrentChar()
        {
            // This reads at Position without advancing. When Position equals Length, the
            // StringBuilder indexer throws.
            return GetChar(Position);
        }
    }
}
#endregion
namespace Diagnostics2
{
    internal class TextHelpers
    {
        // ------------ Functions ------------ //
        public int FormatSixValues(out string outString, string format, double lBOUNDS,double rBOUNDS,double tBOUNDS,double bBOUNDS,double sBOUNDS,double bias)
        {
            // The format string may use {0} to {5}, in the order of the parameters. The method
            // always returns 0.
            outString = string.Format(format, lBOUNDS, rBOUNDS, tBOUNDS, bBOUNDS,sBOUNDS,bias);
            return 0;
        }

        public int FormatFourValues(string outString, string format, double lBOUNDS, double rBOUNDS, double tBOUNDS, double bBOUNDS)
        {
            outString = string.Format(format, lBOUNDS, rBOUNDS, tBOUNDS, bBOUNDS);
            return 0;
        }
        public int FormatIntString(string outString, string format, int a1, string a2)
        {
            outString = string.Format(format, a1, a2);
            return 0;
        }

        public int FormatStringInt(string outString, string format, string a1, int a2)
        {
            outString = string.Format(format, a1, a2);
            return 0;
        }

        public int FormatOneString(string outString, string format, string a1)
        {
            outString = string.Format(format, a1);
            return 0;
        }

        public int FormatTwoDoubles(string outString, string format, double width, double height)
        {
            outString = string.Format(format, width, height);
            return 0;
        }

        public int FormatOneDouble(string outString, string format, double intensity)
        {
            outString = string.Format(format, intensity);
            return 0;
        }

        public int FormatNoArgs(string outString, string format)
        {
            outString = string.Format(format, new object[0]);
            return 0;
        }

        public string PassThroughString(out string outString, string stringBuffer)
        {
            outString = stringBuffer;
            return outString;
        }


        public System.Text.StringBuilder PassThroughBuilder(out System.Text.StringBuilder outString, System.Text.StringBuilder stringBuffer)
        {
            // A new StringBuilder is built from the input's text, so later edits to either one do
            // not affect the other.
            outString = new System.Text.StringBuilder(stringBuffer.ToString());
            return outString;
        }
        public string TakeLeft(out string outString, string str, int n)
        {
            // Substring throws ArgumentOutOfRangeException when n is larger than str's length.
            // TakeLeft("hello", 3) gives "hel".
            outString = str.Substring(0, n);
            return outString;
        }
        /// <summary>
        /// These hold tokenizer state between NextToken calls: the split words and the index of the
        /// last token returned.
        /// </summary>
        string[] words;
        int currentIndex;
        string allText;

        public TextHelpers()
        {
            allText = null;
            words = null;
            // Starting at -1 lets the first NextToken increment to index 0.
            currentIndex = -1;
            Enabled = true;
            
        }

        public string NextToken(string text, string delimeter)
        {
            // Non-null text starts a new split, and null continues through the previous one.
            // NextToken("a,b", ",") gives "a", then NextToken(null, ",") gives "b", then null.
            if (text != null)
            {
                allText = text;
                // Each character of delimeter separates tokens on its own, and empty entries are
                // kept, so "a,,b" yields "a", "", "b".
                words = text.Split(delimeter.ToCharArray());
                currentIndex = -1;
                
            }
            currentIndex++;
            // After the last token, every further call returns null; currentIndex keeps growing
            // until new text is passed.
            if (currentIndex < words.Length)
                return words[currentIndex];
            return null;
        }

        internal static int ParseLeadingInt(string value)
        {
            String sIn = value.Trim();
            int k = sIn.Length;
            for (int i = 0; i < sIn.Length; i++)
            {
                // A sign is accepted only as the first character, and digits anywhere in the run.
                // The loop stops at the first other character.
                if ((i == 0 && (sIn[i] == '+' || sIn[i] == '-')) || Char.IsDigit(sIn[i]))
                {
                }
                else
                {
                    k = i;
                    break;
                }
            }
            // For "  -42px" the trimmed text is "-42px", k becomes 3, and -42 is returned. If no
            // digits lead the text, Convert.ToInt32 throws FormatException.
            return System.Convert.ToInt32(sIn.Substring(0, k));
        }
internal static double ParseLeadingDouble(string value){
String sIn = value.Trim();
int k = sIn.Length;
for (int i = 0; i < sIn.Length; i++)
{
// This scan keeps digits, signs and dots and stops at any other character. "3.5kg" gives k = 3 and
// the value 3.5.
if (!Char.IsDigit(sIn[i]) && (sIn[i] != '+' && sIn[i] != '-') && sIn[i] != '.')
{
k = i;
break;
}
}
return System.Convert.ToDouble(sIn.Substring(0, k));
}
        public bool Enabled;
        public int TryParseHexUint(string str, string unit, out uint Result)
{
// Null or empty input reports failure (0) with Result 0, without comparing the unit.
if (str == null || str.Length == 0)
{
Result = 0;
return 0;
}
try
{
// The unit is compared with looked-up strings. In this branch the whole string is read as base-16,
// so "ff" gives 255 and the method returns 1.
if (unit == StringTable.StringLookup.GetString(-726126360 ^ -726045924))
{
Result = System.Convert.ToUInt32(str, 16);
return 1;
}
if (unit == StringTable.StringLookup.GetString(639614834 ^ 639510522))
{
// This branch reads only the first two characters as hex. A single character is first given a
// looked-up prefix so that Substring(0, 2) has two characters, and "ff00" gives 255.
if (str.Length == 1)
str = StringTable.StringLookup.GetString(-1784367522 ^ -1784379472) + str;
Result = System.Convert.ToUInt32(str.Substring(0, 2), 16);
return 1;
}
}
catch (System.Exception e)
{
}
// This point is reached for an unrecognised unit or a conversion that threw. Either way Result is
// 0 and 0 is returned.
Result = 0;
return 0;
}
public int TryParseHexInt(string str, string unit, out int Result){
if (str == null || str.Length == 0)
{
Result = 0;
return 0;
}
try
{
if (unit == StringTable.StringLookup.GetString(-726126360 ^ -726045924))
{
// Convert.ToInt32 with base 16 reads the value as 32-bit two's complement, so "ffffffff" gives -1
// rather than failing.
Result = System.Convert.ToInt32(str, 16);
return 1;
}
if (unit == StringTable.StringLookup.GetString(~1142606915 ^ -1142641868))
{
if (str.Length == 1)
str = StringTable.StringLookup.GetString(~1179305317 ^ -1179317388) + str;
// As in the unsigned version, only the first two hex characters count, after a one-character input
// gets its prefix.
Result = System.Convert.ToInt32(str.Substring(0, 2), 16);
return 1;
}
}
catch (System.Exception e)
{
}
Result = 0;
return 0;
}


        public static void Trace(int threadid, string filename, string mode)
        {
 
        }
        public void Trace(int threadid, string filename, string mode, string charset)
        {

        }
        public void Trace(int threadid, string filename, string mode, int charset)
        {

        }
        public void Trace(int threadid, string filename, string mode, string charset, int buffering)
        {

        }
        public void Trace(int threadid, string filename, int mode, string charset) 
        {

        }
        public void Trace(int threadid, string filename, int mode, string charset, string newline)
        {

        }
        public void Trace(int threadid, string filename, int mode)
        {
 
        }
        public void Trace(int threadid, string filename, int mode, int charset)
        {

        }

        public void Trace(int threadid, string filename)
        {

        }

        
        // ------------STATIC VARIABLES------------ // 
        internal static System.IO.Stream OpenResource(string filename)
        {
            // The manifest resource name is resourcePrefix, then a looked-up separator, then
            // filename. GetManifestResourceStream returns null when no resource has that name.
            filename = resourcePrefix + StringTable.StringLookup.GetString(-1875631097 ^ -1875526507) + filename;
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(filename);
        }

        private static string resourcePrefix = StringTable.StringLookup.GetString(~1142606915 ^ -1142641806);

        // ------------HELPER FUNCTIONS------------ // 
        /// <summary>
        /// returns int from the buffer, and increments the index. If there is no error, returns the int, otherwise returns the end-of-input marker
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        internal static int ReadNextChar(CharBuffers.CharBuffer buffer)
        {
            // The end-of-input marker is returned, and Position is left unchanged, when the cursor
            // is already at Length.
            int retint = DefaultValues.Defaults.EOFMarker;
            if (buffer.Position < buffer.Length)
            {
                // The char widens to its code, so for buffer "ab" at Position 1 this returns 98
                // and moves Position to 2.
                retint = buffer.GetChar(buffer.Position);
                buffer.Position++;
            }
            return retint;
        }

 
        internal static CodeTables.CodeTable LoadCodeTable(string filename)
        {
            // Contains is checked instead of a null lookup, so a missing resource caches null once
            // and later calls return null without opening it again.
            if (!gColumnCache.Contains(filename))
            {
                // The resource name is the table name plus a looked-up suffix.
                Stream Mfile = OpenResource(filename + StringTable.StringLookup.GetString(-2132857070 ^ -2132887642));
                string str;
                ArrayList ar = new ArrayList(15000);
                if (Mfile != null)
                {
                    using (StreamReader Mreader = new StreamReader(Mfile))
                    {
                        try
                        {
                            while ((str = Mreader.ReadLine()) != null)
                            {
                                // Empty lines are skipped. Each other line gets a looked-up prefix
                                // and is parsed as base-16, and a line that is not hex throws out
                                // of this method, since only IOException is caught.
                                if (str.Length > 0)
                                    ar.Add(System.Convert.ToInt32((StringTable.StringLookup.GetString(-1185117270 >> 1 ^ -592454381) + str), 16));
                            }
                        }
                        catch (IOException e)
                        {


                        }
                    }
                    // Values read before an IOException are kept, so a table can be partial. The
                    // ArrayList is copied into an exact-size int[] for CodeTable.
                    int[] temparray = new int[ar.Count];
                    ar.CopyTo(temparray);

                    // The table gets a CharBuffer holding the file name, the values, their count
                    // as uint, and fixed remaining arguments.
                    gColumnCache[filename] = new CodeTables.CodeTable(new CharBuffers.CharBuffer(filename),
                            temparray, (uint)temparray.Length, true, null, 0, 0);

                }
                else
                    gColumnCache[filename] = null;
            }
            return gColumnCache[filename] as CodeTables.CodeTable;
        }

        internal static ushort[] ResizeUShorts(ushort[] src, int size)
        {
            // The new array is zero-filled, and src is copied into its front: src {5, 7} with size
            // 4 gives {5, 7, 0, 0}. A size below src.Length throws IndexOutOfRangeException in the
            // copy loop.
            ushort[] retarray = new ushort[size];
            if (src != null)
            {
                for (int i = 0; i < src.Length; i++)
                {
                    retarray[i] = src[i];
                }
            }
            return retarray;
        }

        internal static int[] ResizeInts(int[] src, int size)
        {
            int[] retarray = new int[size];
            if (src != null)
            {
                for (int i = 0; i < src.Length; i++)
                {
                    retarray[i] = src[i];
                }
            }
            return retarray;
        }

 
        internal static Object[] ResizeObjects(Object[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            if (src != null)
            {
                // Nulls are added from src.Length up to size, so {a} with size 3 gives {a, null,
                // null}.
                for (int i = src.Length; i < size; i++)
                {
                    arrayList.Add(null);
                }
            }
            return arrayList.ToArray();
        }

        internal static PointModels.Point[] ResizePoints(PointModels.Point[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            // Padding starts at the current count and each new slot gets a new Point. A size at or
            // below src.Length adds nothing and the full src length is kept.
            for (int i = arrayList.Count; i < size; i++)
            {
                arrayList.Add(new PointModels.Point());
            }
            // ToArray with a type builds a typed Point[] rather than object[], which the cast
            // needs.
            return (PointModels.Point[])arrayList.ToArray(typeof(PointModels.Point));
        }

        internal static EdgeSorting.EdgeSegment[] ResizeFlags(EdgeSorting.EdgeSegment[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            // Each new slot gets its own EdgeSegment, and existing entries keep their positions.
            for (int i = arrayList.Count; i < size; i++)
            {
                arrayList.Add(new EdgeSorting.EdgeSegment());
            }
            return (EdgeSorting.EdgeSegment[])arrayList.ToArray(typeof(EdgeSorting.EdgeSegment));
        }

        internal static Geometry.Subpath[] ResizeSegments(Geometry.Subpath[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            for (int i = arrayList.Count; i < size; i++)
            {
                // Subpath slots are padded with null rather than new objects, so callers must
                // create them before use.
                arrayList.Add(null);
            }
            return (Geometry.Subpath[])arrayList.ToArray(typeof(Geometry.Subpath));
        }

        internal static double[] ResizeDoubles(double[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            for (int i = arrayList.Count; i < size; i++)
            {
                // Padding adds boxed 0.0 values so that ToArray(typeof(double)) can unbox them
                // into a double[].
                arrayList.Add(0.0);
            }
            return (double[])arrayList.ToArray(typeof(double));
        }
 
        /// <summary>
        /// works out length of stringbuilder string. So its the string up to the first terminating character
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        internal static string ToNullTerminated(StringBuilder sb)
        {
            int len = 0;
            for (len = 0; len < sb.Length; len++)
            {
                // The scan stops at the first '\0', so "abc\0de" gives "abc". Text with no '\0' is
                // returned whole, and an empty builder gives "".
                if (sb[len] == 0)
                {
                    break;
                }
            }
            return (sb.ToString(0, len));
        }

        internal static PairModels.Pair[] ResizePairs(PairModels.Pair[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            for (int i = arrayList.Count; i < size; i++)
            {
                // Each added slot gets a new Pair. With null src the result is size new Pairs.
                arrayList.Add(new PairModels.Pair());
            }
            return (PairModels.Pair[])arrayList.ToArray(typeof(PairModels.Pair));
        }



        internal static ShapeModels.CharRange[] ResizeShapes(ShapeModels.CharRange[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            for (int i = arrayList.Count; i < size; i++)
            {
                // CharRange slots are padded with null.
                arrayList.Add(null);
            }
            return (ShapeModels.CharRange[])arrayList.ToArray(typeof(ShapeModels.CharRange));
        }

        internal static bool[] ResizeBools(bool[] src, int size)
        {
            ArrayList arrayList;
            if (src != null)
            {
                arrayList = new ArrayList(src);
            }
            else
            {
                arrayList = new ArrayList();
            }
            for (int i = arrayList.Count; i < size; i++)
            {
                // The padding is false: {true} with size 3 gives {true, false, false}.
                arrayList.Add(false);
            }
            return (bool[])arrayList.ToArray(typeof(bool));
        }

        
        /// <summary>
        /// The cache maps a table name to its CodeTable, or to null when the resource was missing.
        /// It is static, so every caller shares it for the life of the process.
        /// </summary>
        private static Hashtable gColumnCache = new Hashtable();
    }
}
