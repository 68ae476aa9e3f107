using System.Collections.Generic;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class Parser
    {
        //------------------------------------------------------------------------
        // Parser
        //------------------------------------------------------------------------

        private XRef xref;

        private Lexer lexer;
        private int inlineImg;
        private PdfObject buf1;
        private PdfObject buf2;

        //Used for Error printing
        private ManagedHelper _managedHelp = null;
        private ManagedHelper ManagedHelper {
            get
            {
#if !COM_VISIBLE
                if (_managedHelp == null) _managedHelp = new ManagedHelper();
#endif
                return _managedHelp;
            }
        }

        private bool allowStreams;
        public Parser(XRef xrefA, Lexer lexerA, bool allowStreams)
        {
            this.allowStreams = allowStreams;
            xref = xrefA;
            lexer = lexerA;
            inlineImg = 0;

            lexer.getObj(out buf1);
            lexer.getObj(out buf2);
        }

        private void shift()
        {
            if (inlineImg > 0)
            { // inside inline image data
                if (inlineImg < 2)
                { // after ID, before data
                    ++inlineImg;
                }
                else
                { // after data
                    inlineImg = 0;
                }
            }
            else if (buf2.isCmd("ID"))
            { // begin inline image data
                lexer.skipChar(); // skip char after 'ID' command
                inlineImg = 1;
            }
            buf1.free();
            buf1 = buf2;
            if (inlineImg > 0)
            { // don't buffer inline image data
                buf2 = PdfObject.initNull();
            }
            else
            {
                lexer.getObj(out buf2);
            }
        }
        internal PdfObject getObj(out PdfObject obj)
        {
            return getObj(out obj, (string)null, CryptAlgorithm.cryptRC4, 0, 0, 0);
        }

        internal PdfObject getObj(out PdfObject obj, string fileKey, CryptAlgorithm encAlgorithm, int keyLength, int objNum, int objGen)
        {
            // refill buffer after inline image data
            if (inlineImg == 2)
            {
                buf1.free();
                buf2.free();
                lexer.getObj(out buf1);
                lexer.getObj(out buf2);
                inlineImg = 0;
            }
            string key;
            PdfObject tmp;
            // array
            if (buf1.isCmd("["))
            {
                shift();
                obj = PdfObject.initArray(xref);
                while (!buf1.isCmd("]") && !buf1.isEOF())
                    obj.arrayAdd(getObj(out tmp, fileKey, encAlgorithm, keyLength, objNum, objGen));
                if (buf1.isEOF())
                    ManagedHelper.mError(getPos(), "End of file inside array");
                shift();
            }

            // dictionary or stream
            else if (buf1.isCmd("<<"))
            {
                shift();
                obj = PdfObject.initDict(xref);
                while (!buf1.isCmd(">>") && !buf1.isEOF())
                {
                    if (!buf1.isName())
                    {
                        ManagedHelper.mError(getPos(),"Dictionary key must be a name object");
                        shift();
                    }
                    else
                    {
                        key = buf1.getName();
                        shift();
                        if (buf1.isEOF() || buf1.isError())
                            break;
                        obj.dictAdd(key, getObj(out tmp, fileKey, encAlgorithm, keyLength, objNum, objGen));
                    }
                }
                if (buf1.isEOF())
                    ManagedHelper.mError(getPos(), "End of file inside dictionary");

                // stream objects are not allowed inside content streams or
                // object streams
                Zallavio.Text.PDF.Accurate.Streams.PdfStream tmpStream;
                if (buf2.isCmd("stream"))
                {
                    if ((tmpStream = makeStream(obj, fileKey, encAlgorithm, keyLength, objNum, objGen)) !=null)
                    {
                        obj = PdfObject.initStream(tmpStream);
                    }
                    else
                    {
                        obj.free();
                        obj = PdfObject.initError();
                    }
                }
                else
                {
                    shift();
                }
            }

            // int or reference
            else if (buf1.isInt())
            {
                int num = buf1.getInt();
                shift();
                if (buf1.isInt() && buf2.isCmd("R"))
                {
                    obj = PdfObject.initRef(num, buf1.getInt());
                    shift();
                    shift();
                }
                else
                {
                    obj = PdfObject.initInt(num);
                }
            }

            // string
            else if (buf1.isString() && (object)fileKey != null)
            {
                buf1.copy(out obj);
                Decrypt decrypt;
                CRString s = obj.getString();
                decrypt = new Decrypt(fileKey, keyLength, objNum, objGen);
                CRString s2 = obj.getString();
                for (int i = 0; i < s.Length; ++i)
                {
                    s2[i] = decrypt.decryptByte(s2[i]);
                }

                shift();
            }

            // simple object
            else
            {
                buf1.copy(out obj);
                shift();
            }
            return obj;
        }

        private Zallavio.Text.PDF.Accurate.Streams.PdfStream makeStream(PdfObject dict, string fileKey, CryptAlgorithm encAlgorithm, int keyLength, int objNum, int objGen)
        {
            // get stream start position
            lexer.skipToNextLine();
            uint pos = (uint)lexer.getPos();

            // get length
            PdfObject obj;
            dict.dictLookup("Length", out obj);
            uint length;
            if (obj.isInt())
            {
                length = (uint)obj.getInt();
                obj.free();
            }
            else
            {
                ManagedHelper.mError(getPos(), "Bad 'Length' attribute in stream");
                obj.free();
                return null;
            }
            // check for length in damaged file
            uint endPos;
            if (xref!=null && xref.getStreamEnd(pos, out endPos))
            {
                length = endPos - pos;
            }

            // in badly damaged PDF files, we can run off the end of the input stream immediately after the "stream" token
            if (lexer.getStream() == null)
            {
                return null;
            }

            PdfBaseStream baseStr = lexer.getStream().getBaseStream();

            // skip over stream data
            lexer.setPos(pos + length);

            // refill token buffers and check for 'endstream'
            shift();  // kill '>>'

            shift();  // kill 'stream'
            if (buf1.isCmd("endstream"))
            {
                shift();
            }
            else
            {
                ManagedHelper.mError(getPos(), "Missing 'endstream'");
                // kludge for broken PDF files: just add 5k to the length, and
                // hope it's enough
                length += 5000;
            }

            PdfStream str = baseStr.makeSubStream(pos, true, length, dict);


            // handle decryption
            if ((object)fileKey != null)
            {
                str = new DecryptStream(str, fileKey, encAlgorithm, keyLength, objNum, objGen);
            }

            str = str.addFilters(dict);
            return str;
        }

        internal int getPos()
        {
            return lexer.getPos();
        }

        internal PdfStream getStream()
        {
            return lexer.getStream();
        }
    }
}
