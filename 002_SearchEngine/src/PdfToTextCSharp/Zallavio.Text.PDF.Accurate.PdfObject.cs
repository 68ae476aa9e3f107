/*
 * Represents one parsed PDF value as a tagged object: type says which payload field holds the
 * value, and each static init method builds a new object with the tag and its payload set.
 * Predicates such as isInt and isDict test only the tag, so callers check them before using the
 * matching getter. Dictionaries, arrays and streams are reference-counted and shared between
 * copies, while free just retags the object as objNone.
 */
using System;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PdfObject
    {

        /// <summary>
        /// getTypeName indexes this table by the numeric value of type, so its order has to follow
        /// the ObjType declaration order.
        /// </summary>
        private string[] objTypeNames = new string[]{
            "boolean",
            "integer",
            "real",
            "string",
            "name",
            "null",
            "array",
            "dictionary",
            "stream",
            "ref",
            "cmd",
            "error",
            "eof",
            "none"
        };


        //------------------------------------------------------------------------
        // Object
        //------------------------------------------------------------------------
        private ObjType type;
        /// <summary>
        /// Only the field matching type is meaningful; the others keep whatever they held.
        /// </summary>
        private Streams.PdfStream stream; //formerly a union
        private int intg;
        private double real;
        private string name;
        private CRString string_;
        private string cmd;
        private bool booln;
        private Array array;
        private Dict dict;
        private Ref ref_;

        /// <summary>
        /// Creates a fresh, empty dictionary bound to xref, which the Parser fills through dictAdd.
        /// </summary>
        internal static PdfObject initDict(XRef xref)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objDict;
            tmp.dict = new Dict(xref);
            return tmp;
        }

        /// <summary>
        /// Wraps an existing dictionary and raises its reference count, since it is now shared with
        /// its other holders.
        /// </summary>
        internal static PdfObject initDict(Dict dictA)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objDict;
            tmp.dict = dictA; tmp.dict.incRef();
            return tmp;
        }

        internal static PdfObject initNull()
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objNull;
            return tmp;
        }
        /// <summary>
        /// Unlike initDict(Dict), no incRef is done on the stream passed in.
        /// </summary>
        internal static PdfObject initStream(Zallavio.Text.PDF.Accurate.Streams.PdfStream streamA)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objStream;
            tmp.stream = streamA;
            return tmp;
        }
        internal static PdfObject initInt(int xi)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objInt;
            tmp.intg = xi;
            return tmp;
        }
        internal static PdfObject initReal(double xf)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objReal;
            tmp.real = xf;
            return tmp;
        }
        internal static PdfObject initEOF()
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objEOF;
            return tmp;
        }
        /// <summary>
        /// Names and commands are kept as plain strings converted from the lexer's CRString buffer,
        /// while string values stay as CRString.
        /// </summary>
        internal static PdfObject initName(CRString name)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objName;
            tmp.name = name.ToString();
            return tmp;
        }

        internal static PdfObject initString(string s)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objString;
            tmp.string_ = new CRString(s);
            return tmp;
        }
        internal static PdfObject initCmd(CRString tokBuf)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objCmd;
            tmp.cmd = tokBuf.ToString();
            return tmp;
        }
        internal static PdfObject initError()
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objError;
            return tmp;
        }
        internal static PdfObject initBool(bool p)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objBool;
            tmp.booln = p;
            return tmp;
        }
        internal static PdfObject initArray(XRef xref)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objArray;
            tmp.array = new Array(xref);
            return tmp;
        }
        /// <summary>
        /// The pair is the object number and generation that fetch later passes to XRef.fetch.
        /// </summary>
        internal static PdfObject initRef(int num, int p)
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objRef;
            tmp.ref_ = new Ref();
            tmp.ref_.num = num;
            tmp.ref_.gen = p;
            return tmp;
        }
        internal static PdfObject initNone()
        {
            PdfObject tmp = new PdfObject();
            tmp.type = ObjType.objNone;
            return tmp;
        }
        internal ObjType getType()
        {
            return type;
        }
        internal bool isBool()
        {
            return type == ObjType.objBool;
        }

        internal bool isInt()
        {
            return type == ObjType.objInt;
        }

        internal bool isReal()
        {
            return type == ObjType.objReal;
        }

        /// <summary>
        /// True for both integers and reals; getNum reads either as a double.
        /// </summary>
        internal bool isNum()
        {
            return type == ObjType.objInt || type == ObjType.objReal;
        }

        internal bool isString()
        {
            return type == ObjType.objString;
        }

        internal bool isName()
        {
            return type == ObjType.objName;
        }

        internal bool isNull()
        {
            return type == ObjType.objNull;
        }

        internal bool isArray()
        {
            return type == ObjType.objArray;
        }

        internal bool isDict()
        {
            return type == ObjType.objDict;
        }

        internal bool isStream()
        {
            return type == ObjType.objStream;
        }

        internal bool isRef()
        {
            return type == ObjType.objRef;
        }

        internal bool isCmd()
        {
            return type == ObjType.objCmd;
        }

        internal bool isError()
        {
            return type == ObjType.objError;
        }

        internal bool isEOF()
        {
            return type == ObjType.objEOF;
        }

        internal bool isNone()
        {
            return type == ObjType.objNone;
        }

        /// <summary>
        /// Forwards to the dictionary's lookupNF, so the object must be a dictionary.
        /// </summary>
        internal PdfObject dictLookupNF(string key, out PdfObject obj)
        {
            return dict.lookupNF(key, out obj);
        }

        public Ref getRef()
        {
            return ref_;
        }

        /// <summary>
        /// getRefNum and getRefGen read ref_ directly and assume the object is a reference.
        /// </summary>
        public int getRefNum()
        {
            return ref_.num;
        }

        public int getRefGen()
        {
            return ref_.gen;
        }

        /// <summary>
        /// Only the tag changes: the payload fields and any reference counts stay as they were, and
        /// every predicate except isNone returns false afterwards.
        /// </summary>
        internal void free()
        {
            type = ObjType.objNone;
        }
    }
}
