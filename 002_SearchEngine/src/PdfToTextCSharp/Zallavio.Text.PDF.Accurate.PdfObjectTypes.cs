/*
 * Holds the type-name lookup, numeric and dictionary helpers, and copy, which duplicates a
 * PdfObject while sharing its payload.
 */
using System;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PdfObject
    {
        private static int s;

        internal Dict getDict()
        {
            return dict;
        }


        internal string getTypeName()
        {
            return objTypeNames[(int)type];
        }
        internal PdfObject dictLookup(string key, out PdfObject obj)
        {
            return dict.lookup(key, out obj);
        }
        internal double getNum()
        {
            // Integers are widened to double; every other type yields the real field, so check
            // isNum first.
            return type == ObjType.objInt ? intg : real;
        }

        internal CRString getString()
        {
            return string_;
        }

        internal PdfObject arrayGet(int i, out PdfObject obj) { return array.get(i, out obj); }
        internal PdfObject arrayGetNF(int i, out PdfObject obj) { return array.getNF(i, out obj); }
        internal int arrayGetLength() { return array.getLength(); }
        /// <summary>
        /// Passes the type name to Dict.Is only when the object is a dictionary.
        /// </summary>
        internal bool isDict(string dictType) { return type == ObjType.objDict && dict.Is(dictType); }

        /// <summary>
        /// Copies every payload field, so the copy refers to the same Dict, Array, PdfStream,
        /// CRString and Ref instances. For dictionaries, arrays and streams the shared object's
        /// reference count is raised, and changing a CRString through the copy also changes the
        /// original.
        /// </summary>
        internal PdfObject copy(out PdfObject obj)
        {
            obj = new PdfObject();
            obj.type = type;
            obj.stream = stream;
            obj.real = real;
            obj.intg = intg;
            obj.array = array;
            obj.booln = booln;
            obj.cmd = cmd;
            obj.dict = dict;
            obj.name = name;
            obj.ref_ = ref_;
            obj.string_ = string_;

            switch (type)
            {
                case ObjType.objString: obj.string_ = string_; break;
                case ObjType.objName: obj.name = name; break;
                case ObjType.objArray: array.incRef(); break;
                case ObjType.objDict: dict.incRef(); break;
                case ObjType.objStream: stream.incRef(); break;
                case ObjType.objCmd: obj.cmd = cmd; break;
                default: break;
            }

            return obj;
        }
        internal bool isCmd(string cmdA) { return type == ObjType.objCmd && cmd.Equals(cmdA); }
    }
}
