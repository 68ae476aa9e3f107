/*
 * Loads the objects packed inside a compressed object stream so later lookups need no reparsing.
 * The constructor fetches the stream through the XRef and checks its N and First entries. It then
 * reads N pairs of object number and byte offset from the header that precedes First, and parses
 * each object from its own bounded slice of the stream into objs. getObject serves those parsed
 * objects by index, checking the caller's object number against objNums.
 */
using System.Collections.Generic;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class ObjectStream
    {
        //------------------------------------------------------------------------
        // ObjectStream
        //------------------------------------------------------------------------

        public ObjectStream(XRef xref, int objStrNumA)
        {
            objStrNum = objStrNumA;
            nObjects = 0;
            objs = null;
            objNums = null;

            PdfObject objStr;
            // The stream is fetched with generation 0; anything that is not a stream leaves the
            // object empty.
            if (!xref.fetch(objStrNum, 0, out objStr).isStream())
            {
                goto err;
            }
            PdfObject obj1, obj2, obj3;
            if (!objStr.streamGetDict().lookup("N", out obj3).isInt())
            {

                obj3.free();
                goto err;
            }
            nObjects = obj3.getInt();
            obj3.free();
            if (nObjects <= 0)
            {
                goto err;
            }
            if (!objStr.streamGetDict().lookup("First", out obj3).isInt())
            {

                obj3.free();
                goto err;
            }
            int first = obj3.getInt();
            obj3.free();
            if (first < 0)
            {
                goto err;
            }

            // parse the header: object numbers and offsets
            // (the entries are collected as they are read, so storage
            // grows with the header data actually present)
            List<int> objNumList = new List<int>();
            List<int> offsetList = new List<int>();
            objStr.streamReset();
            obj1 = PdfObject.initNull();
            // The header is read through a wrapper limited to First bytes, so the parser cannot
            // read past the header into object data.
            Zallavio.Text.PDF.Accurate.Streams.PdfStream stream =
            new EmbedStream(objStr.getStream(),
                         obj1, true, (uint)first);
            // Parser's constructor already reads two tokens ahead, which is why every read in this
            // constructor goes through its own bounded wrapper.
            Parser parser = new Parser(xref, new Lexer(xref, stream), false);
            for (int i = 0; i < nObjects; ++i)
            {
                parser.getObj(out obj1);
                parser.getObj(out obj2);
                if (!obj1.isInt() || !obj2.isInt())
                {
                    obj1.free();
                    obj2.free();
                    // Resetting the count makes getObject return a null object for every index,
                    // since objs is never allocated on this path.
                    nObjects = 0;
                    goto err;
                }
                int objNum = obj1.getInt();
                int offset = obj2.getInt();
                obj1.free();
                obj2.free();
                // Offsets must not decrease, which keeps offsets[i + 1] - offsets[i] non-negative
                // before it is cast to uint for a slice length below. For example, offsets 0, 45,
                // 30 fail at the third pair.
                if (objNum < 0 || offset < 0 ||
                    (i > 0 && offset < offsetList[i - 1]))
                { // check for bogus offsets
                    nObjects = 0;
                    goto err;
                }
                objNumList.Add(objNum);
                offsetList.Add(offset);
            }
            objs = new PdfObject[nObjects];
            objNums = objNumList.ToArray();
            int[] offsets = offsetList.ToArray();
            while (!(stream.getChar() == Utils.EOF)) ;

            // skip to the first object - this shouldn't be necessary because
            // the First key is supposed to be equal to the offset of the
            // first object, but just in case ...
            for (int i = first; i < offsets[0]; ++i)
            {
                objStr.getStream().getChar();
            }

            // parse the objects
            for (int i = 0; i < nObjects; ++i)
            {
                obj1 = PdfObject.initNull();
                // The last object has no following offset, so its wrapper is unbounded and parsing
                // runs to the end of the underlying stream.
                if (i == nObjects - 1)
                {
                    stream = new EmbedStream(objStr.getStream(),
                                            obj1, false, 0);
                }
                else
                {
                    // For example, offsets 0 and 45 give the first object a 45-byte slice, so its
                    // parser's lookahead cannot consume the next object's tokens.
                    stream = new EmbedStream(objStr.getStream(),
                                            obj1, true, (uint)(offsets[i + 1] - offsets[i]));
                }
                parser = new Parser(xref,
                               new Lexer(xref, stream),
                               false);
                // Reading the rest of the slice to EOF afterwards leaves the underlying stream at
                // the start of the next object.
                parser.getObj(out objs[i]);
                while (!(stream.getChar() == Utils.EOF)) ;
            }
            // Both the success path and every failure jump release the fetched stream object here.
            err:
            objStr.free();
        }

        internal int getObjStrNum()
        {
            return objStrNum;
        }

        internal PdfObject getObject(int objIdx, int objNum, out PdfObject obj)
        {
            // An out-of-range index, or an object number that differs from the header entry,
            // yields a null object rather than an error.
            if (objIdx < 0 || objIdx >= nObjects ||
                    objNum != objNums[objIdx])
            {
                return obj = PdfObject.initNull();
            }
            // The caller gets a copy that shares any array, dictionary or stream with the cached
            // object and raises its reference count.
            return objs[objIdx].copy(out obj);
        }

    }
}
