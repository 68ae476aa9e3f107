/*
 * Base class for layered character readers: subclasses supply raw reading, peeking, tokenizing,
 * position and checksum, and this class adds line reading, rewinding, a nesting depth counter and
 * decoder chaining. WrapWithDecoders reads a filter entry and a parameter entry from a dictionary
 * argument, and AddDecoder wraps the current parser in a new parser object for each filter name.
 * The parser returned is the outermost layer of a chain that ends at this instance. Unrecognised
 * names get a pass-through wrapper, malformed entries are reported through a trace helper at the
 * current position, and arguments fetched with GetEntry or GetItem are released after they are
 * read.
 */
using System;
using System.IO;
using Compression.Deflate;
using Compression.Gzip;
using Compression.Lzw;
using Compression.LzwFiltering;
using Compression.OffsetStreams;
using Compression.PassThrough;
using Compression.Sources;
using Nodes;

namespace Parsing
{
    /// <summary>
    /// Subclasses either read from the stream field or wrap another parser that WrapWithDecoders
    /// passed to their constructor.
    /// </summary>
    internal abstract class StreamParser
    {
        /// <summary>
        /// Underlying stream that Rewind resets; it may be null, and then Rewind does nothing.
        /// </summary>
        internal Stream stream;
        /// <summary>
        /// Nesting counter that the constructor sets to 1; it changes only through IncrementDepth
        /// and DecrementDepth.
        /// </summary>
        private int depth;
        /// <summary>
        /// Stays null until the first trace message, when GetTextHelpers creates it.
        /// </summary>
        private Diagnostics2.TextHelpers textHelpers;

        /// <summary>
        /// ReadLine treats -1 as end of stream and casts every other value to char.
        /// </summary>
        internal abstract int ReadChar();

        protected abstract bool IsEndOfStream();

        /// <summary>
        /// Must return the next character without consuming it, because ReadLine uses it for the
        /// end check and for CR LF pairs.
        /// </summary>
        internal abstract int PeekChar();

        internal abstract StreamSourceBase ReadToken();

        /// <summary>
        /// WrapWithDecoders and AddDecoder pass this value as the location of their trace messages.
        /// </summary>
        internal abstract int GetPosition();

        public abstract uint GetChecksum();

        internal abstract NodeSource ParseNode();

        protected StreamParser()
        {
            depth = 1;
        }

        /// <summary>
        /// Resets reading to the start, so a parser can be read again from the beginning.
        /// </summary>
        internal virtual void Rewind()
        {
            // An OffsetStreamReader is reset by calling Initialize rather than by seeking, and any
            // other non-null stream is moved back to position 0.
            if (stream is OffsetStreamReader)
            {
                (stream as OffsetStreamReader).Initialize();
            }
            else
            {
                if (stream != null)
                {
                    stream.Position = 0;
                }
            }
        }

        private Diagnostics2.TextHelpers GetTextHelpers() => textHelpers
            ??= new Diagnostics2.TextHelpers();

        /// <summary>
        /// Pre-increment returns the new value, so the first call after construction returns 2.
        /// </summary>
        internal int IncrementDepth() => ++depth;

        internal int DecrementDepth() => --depth;

        /// <summary>
        /// Reads one line into the caller's buffer, leaves out the terminator, and returns that
        /// same buffer.
        /// </summary>
        internal CharBuffers.CharBuffer ReadLine(CharBuffers.CharBuffer buffer, int maxLength)
        {
            int endOfStream = -1;
            // Returns null only when the stream is already at its end. An empty line still returns
            // the buffer, with Length 0.
            if (PeekChar() == endOfStream)
            {
                return null;
            }
            var length = 0;
            // Stores at most maxLength - 1 characters. With maxLength 5 and input "abcdefg\n", the
            // buffer holds "abcd" and "efg\n" stays unread for the next call. With maxLength 1 or
            // less, nothing is read.
            for (; length < maxLength - 1; ++length)
            {
                var ch = ReadChar();
                if (ch == endOfStream || (char)ch == 10)
                    break;
                // A lone CR and a CR LF pair both end the line. The LF after a CR is consumed, so
                // "ab\r\ncd" gives "ab" and then "cd", not an empty line in between.
                if ((char)ch == 13)
                {
                    if ((char)PeekChar() == 10)
                        ReadChar();
                    break;
                }
                buffer.SetChar(length, (char)ch);
            }
            // Length is set after the loop, so characters left in the buffer from an earlier,
            // longer line fall beyond Length.
            buffer.Length = length;
            return buffer;
        }

        /// <summary>
        /// Does nothing by default; subclasses that hold resources can override it.
        /// </summary>
        internal virtual void Close()
        {
        }

        /// <summary>
        /// Builds the decoder chain described by the dictionary and returns its outermost parser,
        /// or this instance when no filter applies.
        /// </summary>
        internal StreamParser WrapWithDecoders(RecordModels.Argument dictionary)
        {
            RecordModels.Argument filters;
            RecordModels.Argument parameters;
            var result = this;
            dictionary.GetEntry(StringTable.StringLookup.Get(1485122322 ^ 1485092070),
                out filters);
            // If the first key holds null, that value is released and a second key is tried.
            // Parameters below use the same fallback.
            if (filters.IsNull())
            {
                filters.Release();
                dictionary.GetEntry(StringTable.StringLookup.Get(-751973687 ^ -752036849),
                    out filters);
            }
            dictionary.GetEntry(StringTable.StringLookup.Get(1711170020 ^ 1711247968),
                out parameters);
            if (parameters.IsNull())
            {
                parameters.Release();
                dictionary.GetEntry(StringTable.StringLookup.Get(-764832245 ^ 864566871 ^ -505362872),
                    out parameters);
            }
            // A single name adds one decoder, and the whole parameters value goes to it.
            if (filters.IsName())
            {
                result = AddDecoder(filters.GetName(), result, ref parameters);
            }
            else if (filters.IsArray())
            {
                // Each array element wraps the previous result, so element 0 is innermost and
                // nearest the raw data. For filters [A, B], the result is B(A(this)).
                for (int index = 0; index < filters.GetCount(); index++)
                {
                    filters.GetItem(index, out RecordModels.Argument filter);
                    RecordModels.Argument filterParameters;
                    // Parameters are matched to filters by index only when they form an array.
                    // Otherwise every filter gets a null argument, even if parameters is a
                    // dictionary.
                    if (parameters.IsArray())
                    {
                        parameters.GetItem(index, out filterParameters);
                    }
                    else
                    {
                        filterParameters = RecordModels.Argument.CreateNull();
                    }
                    if (filter.IsName())
                    {
                        result = AddDecoder(filter.GetName(), result, ref filterParameters);
                    }
                    else
                    {
                        // A non-name element is traced and still given a pass-through layer, so
                        // the chain keeps one layer per element.
                        GetTextHelpers()
                            .Trace(GetPosition(),
                                StringTable.StringLookup.Get(-368351175 ^ -368403545));
                        result = new PassThroughFilter(result);
                    }
                    filter.Release();
                    filterParameters.Release();
                }
            }
            else if (!filters.IsNull())
            {
                // A filter value that is neither a name, an array nor null is traced and adds no
                // decoder, so this instance is returned.
                GetTextHelpers()
                    .Trace(GetPosition(), StringTable.StringLookup.Get(1576176574 ^ 1576237182));
            }
            // Both values are released on every path, including when they were null.
            filters.Release();
            parameters.Release();
            return result;
        }

        /// <summary>
        /// Returns parser wrapped in one decoder chosen by name. Each branch accepts either of two
        /// looked-up strings, compared with string.Compare's default case-sensitive,
        /// culture-sensitive rules.
        /// </summary>
        private StreamParser AddDecoder(string name, StreamParser parser,
            ref RecordModels.Argument parameters)
        {
            int predictor;
            int colors;
            int bitsPerComponent;
            int earlyChange;
            int k;
            bool endOfLine;
            bool encodedByteAlign;
            bool endOfBlock;
            bool blackIs1;
            int columns;
            int rows;
            // Entry is reused for each parameter lookup and released after each read. Options is
            // read only in one branch.
            var options = RecordModels.Argument.CreateEmpty();
            var entry = RecordModels.Argument.CreateEmpty();
            if (string.Compare(name, StringTable.StringLookup.Get(1102554265 ^ 1102467229)) == 0
                || string.Compare(name,
                    StringTable.StringLookup.Get(unchecked(1915939968 + -855675457) ^ 1060351515)) == 0)
            {
                parser = new GzipFilter(parser);
            }
            else if (string.Compare(name,
                         StringTable.StringLookup.Get(unchecked(1347148247 - -337286841) ^ 1684505790)) == 0
                     || string.Compare(name, StringTable.StringLookup.Get(2020547001 ^ 2020535797)) == 0)
            {
                parser = new DeflateFilter(parser);
            }
            else if (string.Compare(name, StringTable.StringLookup.Get(-1223935155 ^ -1223831781)) == 0
                     || string.Compare(name, StringTable.StringLookup.Get(-1603215046 ^ -1603201706)) == 0)
            {
                // Defaults are replaced only by entries of integer type, so a missing key and a
                // non-integer value both leave the default. For example, if only the first key
                // holds 12, the result is LzwDecoder(parser, 12, 1, 1, 8, 1).
                predictor = 1;
                columns = 1;
                colors = 1;
                bitsPerComponent = 8;
                earlyChange = 1;
                if (parameters.IsDictionary())
                {
                    parameters.GetEntry(StringTable.StringLookup.Get(-1444704922 ^ -1444775664), out entry);
                    if (entry.IsInteger())
                    {
                        predictor = entry.GetInteger();
                    }

                    entry.Release();
                    parameters.GetEntry(StringTable.StringLookup.Get(-557924822 ^ -557888858), out entry);
                    if (entry.IsInteger())
                    {
                        columns = entry.GetInteger();
                    }

                    entry.Release();
                    parameters.GetEntry(StringTable.StringLookup.Get(506148477 ^ 506118883), out entry);
                    if (entry.IsInteger())
                    {
                        colors = entry.GetInteger();
                    }

                    entry.Release();
                    parameters.GetEntry(StringTable.StringLookup.Get(928710454 ^ 928713624), out entry);
                    if (entry.IsInteger())
                    {
                        bitsPerComponent = entry.GetInteger();
                    }

                    entry.Release();
                    parameters.GetEntry(StringTable.StringLookup.Get(-1856396549 ^ -1856481751), out entry);
                    if (entry.IsInteger())
                    {
                        earlyChange = entry.GetInteger();
                    }

                    entry.Release();
                }

                parser = new LzwDecoder(parser, predictor, columns, colors, bitsPerComponent, earlyChange);
            }
            else if (string.Compare(name,
                         StringTable.StringLookup.Get(unchecked(-(-1676134520)) ^ 1676033172)) != 0
                     && string.Compare(name,
                         StringTable.StringLookup.Get(unchecked(-745514869 - -694629418) ^ -50955845)) != 0)
            {
                if (string.Compare(name, StringTable.StringLookup.Get(-1603215046 ^ -1603202004)) == 0
                    || string.Compare(name, StringTable.StringLookup.Get(-1144721337 ^ -1144715919)) == 0)
                {
                    // These defaults are overridden only by entries of the matching type: integers
                    // for k, columns and rows, booleans for the rest.
                    k = 0;
                    endOfLine = false;
                    encodedByteAlign = false;
                    columns = 1728;
                    rows = 0;
                    endOfBlock = true;
                    blackIs1 = false;
                    if (parameters.IsDictionary())
                    {
                        parameters.GetEntry(StringTable.StringLookup.Get(-1153479366 ^ -1153536488), out entry);
                        if (entry.IsInteger())
                        {
                            k = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(-693357650 >> 4 ^ -43305350), out entry);
                        if (entry.IsBoolean())
                        {
                            endOfLine = entry.GetBoolean();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(-28659448 ^ -28621730), out entry);
                        if (entry.IsBoolean())
                        {
                            encodedByteAlign = entry.GetBoolean();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(-411593910 ^ -411670586), out entry);
                        if (entry.IsInteger())
                        {
                            columns = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(~1654322138 ^ -1654326945), out entry);
                        if (entry.IsInteger())
                        {
                            rows = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(1863265955 ^ 1863244581), out entry);
                        if (entry.IsBoolean())
                        {
                            endOfBlock = entry.GetBoolean();
                        }

                        entry.Release();
                        parameters.GetEntry(StringTable.StringLookup.Get(~1179305317 ^ -1179332860), out entry);
                        if (entry.IsBoolean())
                        {
                            blackIs1 = entry.GetBoolean();
                        }

                        entry.Release();
                    }

                    // Whatever the parameters hold, this branch wraps parser in a pass-through
                    // layer.
                    parser = new PassThroughFilter(parser);
                }
                else if (string.Compare(name, StringTable.StringLookup.Get(928710454 ^ 928713348)) == 0
                         || string.Compare(name, StringTable.StringLookup.Get(~-508875911 ^ 508895566)) == 0)
                {
                    parser = new PassThroughFilter(parser);
                }
                else if (string.Compare(name, StringTable.StringLookup.Get(23551301 << 6 ^ 1507239058)) == 0
                         || string.Compare(name, StringTable.StringLookup.Get(-1711749350 ^ -1711721738)) == 0)
                {
                    // Reads the same four integer settings with the same defaults as the earlier
                    // LZW branch, but without the early-change value, and builds an LzwFilter.
                    predictor = 1;
                    columns = 1;
                    colors = 1;
                    bitsPerComponent = 8;
                    if (parameters.IsDictionary())
                    {
                        parameters.GetEntry(StringTable.StringLookup.Get(-898398302 ^ -898468908), out entry);
                        if (entry.IsInteger())
                        {
                            predictor = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(
                            StringTable.StringLookup.Get(unchecked(-1480568325 - 1192585452) ^ 1621826947),
                            out entry);
                        if (entry.IsInteger())
                        {
                            columns = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(
                            StringTable.StringLookup.Get(unchecked(-745514869 - -694629418) ^ -50956245),
                            out entry);
                        if (entry.IsInteger())
                        {
                            colors = entry.GetInteger();
                        }

                        entry.Release();
                        parameters.GetEntry(
                            StringTable.StringLookup.Get(unchecked(-1480568325 - 1192585452) ^ 1621826977),
                            out entry);
                        if (entry.IsInteger())
                        {
                            bitsPerComponent = entry.GetInteger();
                        }

                        entry.Release();
                    }

                    parser = new LzwFilter(parser, predictor, columns, colors, bitsPerComponent);
                }
                else if (string.Compare(name, StringTable.StringLookup.Get(856988913 ^ 857041157)) == 0)
                {
                    // Options is fetched only from a dictionary; otherwise it stays the empty
                    // argument created above. It is released after wrapping.
                    if (parameters.IsDictionary())
                    {
                        parameters.GetEntry(StringTable.StringLookup.Get(1446402499 ^ 1446490061), out options);
                    }

                    parser = new PassThroughFilter(parser);
                    options.Release();
                }
                else if (string.Compare(name, StringTable.StringLookup.Get(-1869632247 ^ -1869718749)) == 0)
                {
                    parser = new PassThroughFilter(parser);
                }
                else
                {
                    // An unrecognised name is traced with the name as argument and wrapped in a
                    // pass-through, so one unknown filter does not stop the rest of the chain.
                    Diagnostics2.TextHelpers.Trace(GetPosition(),
                        StringTable.StringLookup.Get(1023641437 >> 4 ^ 64081461), name);
                    parser = new PassThroughFilter(parser);
                }
            }
            return parser;
        }

        /// <summary>
        /// This operation and the three below throw InvalidOperationException unless a subclass
        /// overrides them, so callers must only use them on parsers that support them.
        /// </summary>
        internal virtual void SetRange(int start, int end)
        {
            throw new InvalidOperationException(StringTable.StringLookup.Get(1214096208 >> 3 ^ 151667200));
        }

        internal virtual string ReadText(int position, string text) => throw new InvalidOperationException(
            StringTable.StringLookup.Get(1652812997 >> 3 ^ 206629900));

        internal virtual bool SetMode(bool value) => throw new InvalidOperationException(
            StringTable.StringLookup.Get(-1020070531 ^ -447788755 ^ 645737924));

        internal virtual int ReadCount() => throw new InvalidOperationException(
            StringTable.StringLookup.Get(-626712829 ^ 1850975598 ^ -1258861337));
    }
}
