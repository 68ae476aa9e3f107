/*
 * Adds getters and forwarders that reach into the payload of a PdfObject, passing stream calls to
 * the PdfStream and array and dictionary calls to Array and Dict. None of them checks type, so
 * each relies on the caller having tested the matching predicate first.
 */
using System;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PdfObject
    {

        internal Zallavio.Text.PDF.Accurate.Streams.PdfStream getStream()
        {
            return stream;
        }
        internal void streamReset()
        {
            stream.reset();
        }

        internal Array getArray()
        {
            return array;
        }

        internal int streamGetChar()
        {
            // s is a static counter shared by all objects, counting each character read through
            // this method.
            s++;
            return stream.getChar();
        }

        internal void streamClose()
        {
            stream.close();
        }

        internal int streamLookChar()
        {
            return stream.lookChar();
        }
        internal void arrayAdd(PdfObject elem)
        {
            array.add(elem);
        }

        internal string getName()
        {
            return name;
        }

        internal int getInt()
        {
            return intg;
        }

        internal void dictAdd(string key, PdfObject val)
        {
            dict.add(key, val);
        }

        internal long streamGetPos()
        {
            return stream.getPos();
        }

        /// <summary>
        /// A reference is resolved through XRef only when xref is given; any other object, or a
        /// reference with a null xref, comes back as a copy.
        /// </summary>
        internal PdfObject fetch(XRef xref, out PdfObject obj)
        {
            return type == ObjType.objRef && xref != null ?
              xref.fetch(ref_.num, ref_.gen, out obj) :
              copy(out obj);
        }

        internal Dict streamGetDict()
        {
            return stream.getDict();
        }

        /// <summary>
        /// Compares the stored name with nameA by Equals, only after the tag confirms a name.
        /// </summary>
        internal bool isName(object nameA)
        {
            return type == ObjType.objName && name.Equals(nameA);
        }

        internal bool getBool()
        {
            return booln;
        }

        internal void streamSetPos(int pos, int dir)
        {
            stream.setPos(pos, dir);
        }

        internal string getCmd()
        {
            return cmd;
        }

    }
}
