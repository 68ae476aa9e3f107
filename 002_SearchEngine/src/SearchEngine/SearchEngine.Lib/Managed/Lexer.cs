/*
 * Turns the bytes of a PDF content stream, or of several streams read back to back, into PdfObject
 * tokens: integers, reals, literal and hex strings, names, punctuation and other commands,
 * booleans, null, EOF and error objects. The constructors collect the input streams into an Array
 * and reset the first one. getChar reads from the current stream and, when it runs dry, closes and
 * frees it and moves on to the next, while lookChar only peeks at the current stream. getObj is
 * the entry point and uses both, peeking at the character that ends a token so the next call still
 * sees it. One 128-character CRString buffer is reused by every token, and problems go to
 * ManagedHelper.mError while lexing carries on.
 */
using System;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    //------------------------------------------------------------------------
    // Lexer
    //------------------------------------------------------------------------

    class Lexer 
    {
        private void KnownCompilerWarnings()
        {
            if (freeArray) { }
            
        }

        /// <summary>
        /// Sentinel returned by getChar and lookChar when no character is available; getObj matches
        /// it as a case label, and isSpace rejects it through its lower bound check.
        /// </summary>
        const int EOF = -1;
        /// <summary>
        /// Index into streams of the entry held in curStr; getChar advances it each time a stream
        /// is exhausted.
        /// </summary>
        private int strPtr; //----- stream
        /// <summary>
        /// The stream objects, read in order as one continuous input.
        /// </summary>
        private Array streams; //----- stream
        /// <summary>
        /// True when a constructor built streams itself around a single stream, false when the
        /// array came from the caller's object.
        /// </summary>
        private bool freeArray; //----- stream
        /// <summary>
        /// Stream currently being read; lookChar, getPos, getStream and setPos act on it alone and
        /// return EOF, -1, null or nothing when it reports isNone.
        /// </summary>
        private Zallavio.Text.PDF.Accurate.PdfObject curStr; //----- stream

        private ManagedHelper _managedHelp;
        /// <summary>
        /// Created on first use, so a Lexer that never reports an error never allocates one.
        /// </summary>
        private ManagedHelper ManagedHelper
        {
            get
            {
                if (_managedHelp == null) _managedHelp = new ManagedHelper();
                return _managedHelp;
            }
        }

        /// <summary>
        /// Chunk size for tokens: literal and hex strings are flushed into a string every 128
        /// characters, while names and commands are cut off with an error at this length.
        /// </summary>
        private const int tokBufSize = 128; // size of token buffer
        /// <summary>
        /// Shared across all Lexer instances and bumped only by the PdfStream constructor.
        /// </summary>
        private static int debugCount = 0;
        /// <summary>
        /// Created holding 128 spaces and reused by every token; each branch of getObj resets ptr
        /// to 0 before writing, so characters past the current token can be left over from earlier
        /// ones.
        /// </summary>
        private CRString tokBuf = new CRString(tokBufSize);

        /// <summary>
        /// Wraps a single PdfStream in a stream object, puts a copy of it in a new one-entry Array,
        /// and calls streamReset on curStr before any read.
        /// </summary>
        public Lexer(XRef xref, Zallavio.Text.PDF.Accurate.Streams.PdfStream str)
        {
            debugCount++;

            curStr = Zallavio.Text.PDF.Accurate.PdfObject.initStream(str);
            streams = new Array(xref);
            PdfObject tmp;
            // The Array receives a copy while curStr keeps the wrapper created above, so getChar
            // reads from curStr until it runs out.
            streams.add(curStr.copy(out tmp));
            strPtr = 0;
            freeArray = true;
            curStr.streamReset();
            
            
        }

        /// <summary>
        /// Accepts either one stream object, copied into a new one-entry Array, or an array object
        /// whose entries are read in order as a single input.
        /// </summary>
        public Lexer(XRef xref, PdfObject obj)
        {
            if (obj.isStream())
            {
                streams = new Array(xref);
                freeArray = true;
                PdfObject tmp;
                streams.add(obj.copy(out tmp));
            }
            else
            {
                streams = obj.getArray();
                freeArray = false;
            }
            strPtr = 0;
            // Only when the array has at least one entry is the first one loaded into curStr and
            // reset.
            if (streams.getLength() > 0)
            {
                streams.get(strPtr,out curStr);
                curStr.streamReset();
            }
        }

        /// <summary>
        /// Reads one character; when the current stream returns EOF it is closed and freed, strPtr
        /// moves on, the next entry is loaded and reset, and the read is retried. Example: with two
        /// streams A and B, the call that hits the end of A returns B's first character, so a token
        /// may span a stream boundary. EOF comes back only once curStr reports isNone.
        /// </summary>
        private int getChar()
        {
            int c = EOF;
            while ((!curStr.isNone()) && (c = curStr.streamGetChar()) == EOF)
            {
                curStr.streamClose();
                curStr.free();
                strPtr = strPtr + 1;
                if (strPtr < streams.getLength())
                {
                    streams.get(strPtr,out curStr);
                    curStr.streamReset();
                }
            }
            return c;
        }

        /// <summary>
        /// Peeks at the next character without consuming it; unlike getChar it never moves to the
        /// next stream, so the peek sees only what curStr returns.
        /// </summary>
        private int lookChar()
        {
            if (curStr.isNone()) { return EOF; }
            return curStr.streamLookChar(); //----- stream
        }

        /// <summary>
        /// Reads the next token into obj and returns that same object. Whitespace and comments are
        /// skipped first, then the first character picks the token kind; the character that ends a
        /// number, name or command is only peeked, so it stays in the input for the next call.
        /// </summary>
        internal PdfObject getObj(out PdfObject obj)
        {
            CRString tok;
            int c, c2 = 0, c3 = 0;
            bool comment = false;

            //----- get an initial character
            while (true)
            {
                // Skips whitespace (specialChars value 1) and comments: '%' starts a comment that
                // runs to the next CR or LF, and that line end is consumed too. Example: '% note',
                // a newline, then ' 12' leaves c as '1'.
                if ((c = getChar()) == EOF)
                {
                    // End of input before any token yields an EOF object.
                    return obj = PdfObject.initEOF();
                }
                if (comment)
                {
                    if (c == '\r' || c == '\n') comment = false;
                }
                else if (c == '%')
                {
                    comment = true;
                }
                else if (Utils.specialChars[c] != 1)
                {
                    // c now holds the first character of a token; any character whose entry is not
                    // 1, delimiters included, stops the skipping.
                    break;
                }
            }

            //----- handle separation characters
            switch (c)
            {
                //----- number
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case '.':
                case '-':
                {
                    // Numbers: an optional leading '-' and decimal digits build the integer x, and
                    // a '.' switches to doReal, which adds fraction digits. Example: '-12.5' gives
                    // x = 12, then x2 = 12.0 + 0.1 * 5 = 12.5, negated to Real -12.5; '42' gives
                    // Int 42 and '.5' gives Real 0.5. A '-' with no digits after it gives Int 0,
                    // and '+' has no case here, so it reaches the command branch.
                    bool neg = false;
                    int x = 0;
                    if (c == '-')
                    {
                        neg = true;
                    }
                    else if (c == '.')
                    {
                        goto doReal;
                    }
                    else
                    {
                        x = c - '0';
                    }
                    while (true)
                    {
                        // Peek so that the character ending the number is left for the next token.
                        c = lookChar();
                        if (Utils.isdigit(c))
                        {
                            getChar();
                            x = x * 10 + (c - '0');
                        }
                        else if (c == '.')
                        {
                            getChar();
                            goto doReal;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (neg) x = -x;
                    obj = PdfObject.initInt(x);
                    break;
                    doReal:
                    double x2 = (double)(x);
                    // dx is the weight of the next fraction digit, shrinking tenfold each step:
                    // 0.1, 0.01, 0.001.
                    double dx = 0.1;
                    while (true)
                    {
                        c = lookChar();
                        // A '-' inside the fraction is reported and dropped, so '1.2-3' gives
                        // 1.23.
                        if (c == '-')
                        {
                            ManagedHelper.mError(getPos(), "Badly formatted number");
                            getChar();
                            // keep going because Acrobat does
                        }
                        else if (Utils.isdigit(c))
                        {
                            getChar();
                            x2 = x2 + dx * (c - '0');
                            dx *= 0.1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (neg) x2 = -x2;
                    obj = PdfObject.initReal(x2);
                    break;
                }

                //----- string
                case '(':
                    // Literal string: level counts unescaped parentheses so balanced inner pairs
                    // stay in the text, e.g. '(a(b)c)' gives 'a(b)c'. c2 is the character to
                    // store, or EOF when a step stores nothing. Every 128 characters the buffer is
                    // appended to allStr and reused.
                    tok = tokBuf;
                    tok.ptr = 0;
                    int tokPtr = 0;
                    int level = 1;
                    bool done = false;
                    string allStr = null;
                    do
                    {
                        c2 = -1;
                        switch (c = getChar())
                        {
                            case '(':
                                ++level;
                                c2 = c;
                                break;
                            case ')':
                                // Only the ')' that brings level back to 0 ends the string; inner
                                // ones are stored.
                                if (--level == 0)
                                {
                                    done = true;
                                }
                                else
                                {
                                    c2 = c;
                                }
                                break;
                            case '\\':
                                switch (c = getChar())
                                {
                                    case 'n':
                                        c2 = '\n';
                                        break;
                                    case 'r':
                                        c2 = '\r';
                                        break;
                                    case 't':
                                        c2 = '\t';
                                        break;
                                    case 'b':
                                        c2 = '\b';
                                        break;
                                    case 'f':
                                        c2 = '\f';
                                        break;
                                    case '\\':
                                    case '(':
                                    case ')':
                                        c2 = c;
                                        break;
                                    case '0':
                                    case '1':
                                    case '2':
                                    case '3':
                                    case '4':
                                    case '5':
                                    case '6':
                                    case '7':
                                        // Octal escape of one to three digits, each shifting the
                                        // value left three bits. Example: a backslash followed by
                                        // 101 gives 1, then (1<<3)+0 = 8, then (8<<3)+1 = 65,
                                        // which is 'A'; a backslash and a lone 0 stores a NUL
                                        // character.
                                        c2 = c - '0';
                                        c = lookChar();
                                        if (c >= '0' && c <= '7')
                                        {
                                            getChar();
                                            c2 = (c2 << 3) + (c - '0');
                                            c = lookChar();
                                            if (c >= '0' && c <= '7')
                                            {
                                                getChar();
                                                c2 = (c2 << 3) + (c - '0');
                                            }
                                        }
                                        break;
                                    // A backslash before CR, LF or CR LF joins lines: c2 stays
                                    // EOF, so nothing is stored.
                                    case '\r':
                                        c = lookChar();
                                        if (c == '\n') getChar();
                                        break;
                                    case '\n':
                                        break;
                                    case EOF:
                                        ManagedHelper.mError(getPos(), "Unterminated string");
                                        done = true;
                                        break;
                                    // Any other escaped character is kept without its backslash.
                                    default:
                                        c2 = c;
                                        break;
                                }
                                break;
                            case EOF:
                                ManagedHelper.mError(getPos(), "Unterminated string");
                                done = true;
                                break;
                            default:
                                c2 = c;
                                break;
                        }

                        if (c2 != EOF)
                        {
                            // When 128 characters are buffered, ptr and tokPtr are both 128 and
                            // the buffer holds only this string's characters, so the whole buffer
                            // is moved into allStr before the next character overwrites index 0.
                            if (tokPtr == tokBufSize)
                            {
                                if (allStr == null) allStr = tokBuf.ToString();
                                else allStr += tokBuf.ToString();
                                tok = tokBuf;
                                tok.ptr = 0;
                                tokPtr = 0;
                            }
                            tok.incAssign((Char)c2);
                            ++tokPtr;
                        }
                    } while (!done);
                    // The last chunk is cut to tokPtr because the buffer may still hold leftover
                    // characters past it; e.g. a two-character string written over the initial 128
                    // spaces keeps only its first two.
                    if (allStr == null) allStr = tokBuf.ToString().Substring(0, tokPtr);
                    else allStr += tokBuf.ToString().Substring(0, tokPtr);
                    obj = PdfObject.initString(allStr);
                    break;

                //----- name
                case '/':
                {
                     // Name: after '/' regular characters (specialChars value 0) are collected,
                     // and '#' with two hex digits stands for one character, e.g. '/A#20B' gives
                     // 'A B'. If the character after '#' is not a hex digit, the '#' itself is
                     // kept; if only the second one is bad, an error is reported, the bad
                     // character is consumed, and the first digit times 16 is used.
                     tok = tokBuf;
                     tok.ptr = 0;
                    
                    tokPtr = 0;
                                       
                    while ((c = lookChar()) != EOF && Utils.specialChars[c] == 0)
                        {                                                    
                        getChar();
                        if (c == '#' )
                            {
                                c2 = lookChar();
                                if (c2 >= '0' && c2 <= '9') c = c2 - '0';
                                else if (c2 >= 'A' && c2 <= 'F') c = c2 - 'A' + 10;
                                else if (c2 >= 'a' && c2 <= 'f') c = c2 - 'a' + 10;
                                else goto doneMainLoop;
                                getChar();
                                c <<= 4;
                                c2 = getChar();
                                if (c2 >= '0' && c2 <= '9') c += c2 - '0';
                                else if (c2 >= 'A' && c2 <= 'F') c += c2 - 'A' + 10;
                                else if (c2 >= 'a' && c2 <= 'f') c += c2 - 'a' + 10;
                                else
                                ManagedHelper.mError(getPos(), "Illegal digit in hex char in name");
                            }
                            // tokPtr is bumped before storing, so at most 127 characters are kept;
                            // the 128th is consumed and dropped, and the rest of the name is left
                            // for the next token.
                            doneMainLoop:
                            if (++tokPtr == tokBufSize)
                            {
                                ManagedHelper.mError(getPos(), "Name token too long");
                                break;
                            }
                            tok.incAssign((Char)c);
                    }
                    
                    // Trims tokBuf to ptr so characters left from earlier, longer tokens are not
                    // part of the name.
                    tok.endString();
                
                    obj = PdfObject.initName(tokBuf);
                    break;
                }
                //----- array punctuation
                case '[':
                // Brackets become one-character commands; setting Length to 1 also drops stale
                // characters.
                case ']':
                    (tokBuf[0]) = (Char)c;
                    tokBuf.Length = 1;
                    
                    obj = PdfObject.initCmd(tokBuf);
                                       
                    break;
                //----- hex string or dict punctuation
                case '<':
                {
                    // Peek to tell '<<', the dictionary start command, from a '<' that opens a hex
                    // string.
                    c = lookChar();

                    //----- dict punctuation
                    if (c == '<')
                    {
                        getChar();
                        tokBuf[0] = ('<');
                        tokBuf[1] = ('<');
                        tokBuf.Length = 2;
                        obj = PdfObject.initCmd(tokBuf);
                    }

                    //----- hex string
                    else
                    {
                        // Hex string: whitespace is ignored, each two hex digits become one
                        // character, and a character that is not a hex digit is reported but still
                        // counts as a zero digit. c2 counts digits in the current pair and c3
                        // holds their value. Example: '<41 4>' gives 'A', then the odd last digit
                        // becomes 4 << 4 = 0x40.
                        tok = tokBuf;
                        tok.ptr = 0;
                        
                        tokPtr = c2 = 0;
                        c3 = 0;
                        string allStr2 = null;
                        while (true)
                        {
                            c = getChar();
                            if (c == '>')
                            {
                                break;
                            }
                            else if (c == EOF)
                            {
                                ManagedHelper.mError(getPos(), "Unterminated hex string");
                                break;
                            }
                            else if (Utils.specialChars[c] != 1)
                            {
                                c3 <<= 4;
                                if (c >= '0' && c <= '9') c3 += c - '0';
                                else if (c >= 'A' && c <= 'F') c3 += c - 'A' + 10;
                                else if (c >= 'a' && c <= 'f') c3 += c - 'a' + 10;
                                else
                                    ManagedHelper.mError(getPos(), "Illegal character <%02x> in hex string", c);
                                if (++c2 == 2)
                                {
                                    // Same 128-character flush as for literal strings.
                                    if (tokPtr == tokBufSize)
                                    {
                                        if (allStr2 == null) allStr2 = tokBuf.ToString().Substring(0, tokBufSize);
                                        else allStr2 += tokBuf.ToString().Substring(0, tokBufSize);
                                        
                                        tok = tokBuf;
                                        tok.ptr = 0;
                                        
                                        tokPtr= 0;
                                    }
                                    tok.incAssign((Char)c3);
                                    tokPtr++;
                                    c3 = 0;
                                    c2 = 0;
                                }
                            }
                        }
                        if (allStr2 == null) allStr2 = tokBuf.ToString().Substring(0, tokPtr);
                        else allStr2 += tokBuf.ToString().Substring(0, tokPtr);
                        // An odd final digit is padded with a zero low digit.
                        if (c2 == 1)
                        {
                            allStr2 += ((Char)(c3 << 4));
                        }


                        obj = PdfObject.initString(allStr2);
                    }
                    break;
                }
                // A '>' alone is an error; '>>' is the dictionary end command.
                case '>':
                    c = lookChar();
                    if (c == '>')
                    {
                        getChar();
                        tokBuf[0] = ('>');
                        tokBuf[1] = ('>');
                        tokBuf.Length = 2;
                        
                        obj = PdfObject.initCmd(tokBuf);
                    }
                    else
                    {
                        ManagedHelper.mError(getPos(), "Illegal character '>'");
                        obj = PdfObject.initError();
                    }
                    break;

                //----- error
                case ')':
                // These characters cannot start a token here, so each yields an error object.
                case '{':
                case '}':
                    ManagedHelper.mError(getPos(), "Illegal character '%c'", c);
                    obj = PdfObject.initError();
                    break;

                //----- command
                default:
                {
                     // Command or keyword: regular characters are collected like a name, with at
                     // most 127 kept. 'true' and 'false' become booleans and 'null' becomes the
                     // null object; 'null' is compared after ToLower, so 'nULL' matches but 'NULL'
                     // does not, because the first character must be a lowercase 'n'. Anything
                     // else is a command.
                     tok = tokBuf;
                     tok.ptr = 0;
                    tok.incAssign((Char)c);
                    tokPtr = 1;
                    while ((c = lookChar()) != EOF && Utils.specialChars[c] == 0) {
                        getChar();
                        if (++tokPtr == tokBufSize) {
                            ManagedHelper.mError(getPos(), "Command token too long");
                            break;
                        }
                        tok.incAssign((Char)c);
                    }
                    
                    tok.endString();
                    
                    // Checking the first character skips building a string for most commands.
                    if (tokBuf[0] == 't' && tokBuf.ToString() == "true")
                    {
                        obj = PdfObject.initBool(true);
                    }
                    else if (tokBuf[0] == 'f' && tokBuf.ToString() == "false")
                    {
                        obj = PdfObject.initBool(false);
                    }
                    else if (tokBuf[0] == 'n' && tokBuf.ToString().ToLower() == "null")
                    {
                        obj = PdfObject.initNull();
                    }
                    else
                    {
                        obj = PdfObject.initCmd(tokBuf);
                    }
                    
                    break;
                }
            }
            
            return obj;
            
        }

        /// <summary>
        /// Position within the current stream only, or -1 when there is none.
        /// </summary>
        internal int getPos()
        {
            return curStr.isNone()?-1:(int)curStr.streamGetPos();
        }

        /// <summary>
        /// Consumes one character, moving to the next stream if needed, as getChar does.
        /// </summary>
        internal void skipChar()
        {
            getChar();
        }

        /// <summary>
        /// Consumes through the next line end, treating CR, LF or CR LF as one; stops at EOF.
        /// </summary>
        internal void skipToNextLine()
        {
            while (true)
            {
                int c = getChar();
                if (c == EOF || c == '\n')
                {
                    return;
                }
                if (c == '\r')
                {
                    if ((c = lookChar()) == '\n')
                    {
                        getChar();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Underlying stream of the current entry, or null when there is none.
        /// </summary>
        internal Zallavio.Text.PDF.Accurate.Streams.PdfStream getStream()
        {
            return curStr.isNone() ? null : curStr.getStream();
        }
        
        /// <summary>
        /// Moves within the current stream only; with no current stream it does nothing.
        /// </summary>
        internal void setPos(uint pos)
        {
            Int32 fileEnd = 0;
            if (!curStr.isNone()) curStr.streamSetPos((int)pos, fileEnd);
        }

        /// <summary>
        /// The range check keeps EOF and values above 255 from indexing specialChars; only entries
        /// equal to 1 count as space.
        /// </summary>
        internal static bool isSpace(int c)
        {
            return c >= 0 && c <= 255 && Utils.specialChars[c] == 1;
        }
    }
}
