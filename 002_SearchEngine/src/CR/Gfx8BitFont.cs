/*
 * Builds a simple one-byte-per-code PDF font from its font dictionary. The constructor settles the
 * metrics from a built-in table and the FontDescriptor, then chooses a base encoding and applies
 * any Differences. Next it derives a code-to-Unicode map from the glyph names, merges a ToUnicode
 * CMap and an optional Unicode-to-Unicode table into it, and fills a 256-entry width table.
 * getNextChar, getWidth, getCharName and getCharProc then read the enc, widths, ctu, charProcs and
 * resources fields that the constructor filled, so the constructor must complete before any of
 * them is used. Clone re-runs the whole constructor from the stored xref and dictionary.
 */
using Zallavio.Text.PDF.Accurate.Font;

namespace Zallavio.Text.PDF.Accurate
{

    internal class Gfx8BitFont : GfxFont
    {
        /// <summary>
        /// Code-to-Unicode map built at the end of the constructor and read by getNextChar.
        /// </summary>
        private CharCodeToUnicode ctu;

        #region Constructors

        /// <summary>
        /// Set when the font dictionary names a known encoding or has a Differences array, or when
        /// a non-embedded built-in font's default encoding is used.
        /// </summary>
        bool hasEncoding;
        bool usesMacRomanEnc;
        /// <summary>
        /// Kept so that Clone can rebuild the font from the same sources.
        /// </summary>
        XRef __xref;
        Dict __fontDict;

        void KnownCompilerWarnings()
        {
            if (hasEncoding == false && usesMacRomanEnc == false && fontSymbolic != 0 && fontItalic != 0 && fontBold!=0)
            {
                //Noop - To quieten lint warnings
            }
        }

        private int strlen(string g)
        {
            return g.Length;
        }

        private bool isdigit(char c)
        {
            return char.IsDigit(c);
        }

        private bool isalpha(char c)
        {
            return char.IsLetter(c);
        }

        private bool isxdigit(char c)
        {
            return char.IsDigit(c) || ('a' <= char.ToLower(c) && char.ToLower(c) <= 'f');
        }

        /// <summary>
        /// Follows C strcmp truthiness: it returns true when the strings differ and false when they
        /// are equal.
        /// </summary>
        private bool strcmp(string a, string b)
        {
            if (a.Equals(b))
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Always consumes exactly one byte. The byte at s.ptr is masked to 0..255 and used as the
        /// code, ctu maps it into u, and dx is the width-table entry for that code. The other
        /// displacements are zero, and the return value of 1 is the number of bytes read.
        /// </summary>
        internal override int getNextChar(CRString s, int len, out uint code, ref int[] u, int uSize, out int uLen,
             out double dx, out double dy, out double ox, out double oy)
        {
            int c;

            c = s[s.ptr] & 255;

            code = (uint)c;
            uLen=ctu.mapToUnicode(code, u, uSize);
            dx = widths[c];
            dy = ox = oy = 0;

            return 1;
        }

        PdfObject charProcs = PdfObject.initNone();
        PdfObject resources = PdfObject.initNone();
        /// <summary>
        /// Glyph name for each code 0..255; null means the code has no name.
        /// </summary>
        private string[] enc = new string[256];
        /// <summary>
        /// True for entries taken from an embedded font file's own encoding or set by Differences.
        /// </summary>
        bool[] encFree = new bool[256];
        /// <summary>
        /// Advance width per code, already scaled from glyph units into text-space units.
        /// </summary>
        double[] widths = new double[256];
        /// <summary>
        /// Bit masks tested against flags; the fixed-width bit is also set and cleared by the
        /// Widths pass below.
        /// </summary>
        const int fontFixedWidth = 1;
        const int fontSerif = 2;
        const int fontSymbolic = 4;
        const int fontItalic = 64;
        const int fontBold = 262144;

        private static int debugCount;

        public Gfx8BitFont(XRef xref, string tagA, Ref idA, string nameA,
                 GfxFontType typeA,
             Dict fontDict)
              : base(tagA, idA, nameA)
        {
            __xref = (xref);
            __fontDict = (fontDict);
            BuiltinFont builtin;
            string[] baseEnc;
            bool baseEncFree;
            CRString tmpString;
            int tmpStringLen;
            FoFiType1 t1FontFile;
            FoFiType1C ft1cFontFile;
            int i, j, code;
            int n, u;
            string charName;
            bool hex, gotOne, nonZero;
            int[] toUnicode = new int[256];
            CharCodeToUnicode toUnicodeCMap;
            CharCodeToUnicode ctu2;
            int[] uBuf = new int[8];
            double mul;
            int firstChar;
            int lastChar;
            ushort w = 0;

            type = typeA;
            ctu = null;


            // The name is normalised before the built-in table is searched, so later null checks
            // and the Unicode-to-Unicode lookup use the normalised name.
            name = Utils.GetStdFontName(name);
            builtin = null;
            if (name != null)
            {
                // Linear search for an exact name match; the first match wins.
                for (i = 0; i < BuiltInFontTables.nBuiltinFonts; ++i)
                {
                    if (name.Equals(BuiltInFontTables.builtinFonts[i].name))
                    {
                        builtin = BuiltInFontTables.builtinFonts[i];
                        break;
                    }
                }
            }

            if (builtin != null)
            {
                // Built-in metrics are in thousandths of an em, so a stored ascent of 718 becomes
                // 0.718; these are set before the descriptor is read so the descriptor can replace
                // them.
                ascent = 0.001 * builtin.ascent;
                descent = 0.001 * builtin.descent;
                fontBBox[0] = 0.001 * builtin.bbox[0];
                fontBBox[1] = 0.001 * builtin.bbox[1];
                fontBBox[2] = 0.001 * builtin.bbox[2];
                fontBBox[3] = 0.001 * builtin.bbox[3];
            }
            else
            {
                // this is technically an error -- the Ascent, Descent, and
                // FontBBox entries are required for non-base-14 fonts --
                // but certain PDF generators apparently don't include
                // them.
                ascent = 0.95;
                // Fallback metrics used when no built-in font matches; readFontDescriptor may
                // still replace them.
                descent = -0.35;
                fontBBox[0] = fontBBox[1] = fontBBox[2] = fontBBox[3] = 0;
            }

            // get info from font descriptor
            readFontDescriptor(xref, fontDict);

            // for non-embedded fonts, don't trust the ascent, descent
            // and FontBBox
            if (builtin != null && embFontID.num < 0)
            {
                // Restores the built-in metrics over any values from the descriptor when no
                // embedded font file was found (embFontID.num stays -1).
                ascent = 0.001 * builtin.ascent;
                descent = 0.001 * builtin.descent;
                fontBBox[0] = 0.001 * builtin.bbox[0];
                fontBBox[1] = 0.001 * builtin.bbox[1];
                fontBBox[2] = 0.001 * builtin.bbox[2];
                fontBBox[3] = 0.001 * builtin.bbox[3];
            }

            // Runs before the Type 1 and Type 1C branches below, which test extFontFile.
            findExtFontFile();

            // get font matrix
            fontMat[0] = fontMat[3] = 1;
            // Starts from the identity matrix, so a missing or short FontMatrix leaves the
            // remaining entries at identity values.
            fontMat[1] = fontMat[2] = fontMat[4] = fontMat[5] = 0;
            PdfObject tmp0;
            // Copies at most six entries; a non-numeric entry keeps the default in its slot.
            if (fontDict.lookup("FontMatrix", out tmp0).isArray())
            {
                for (i = 0; i < 6 && i < tmp0.arrayGetLength(); ++i)
                {
                    PdfObject tmp1;
                    if (tmp0.arrayGet(i, out tmp1).isNum())
                    {
                        fontMat[i] = tmp1.getNum();
                    }
                    tmp1.free();
                }
            }
            tmp0.free();

            if (type == GfxFontType.fontType3)
            {
                PdfObject tmp2;
                // For Type 3 fonts the FontBBox from the font dictionary is stored unscaled,
                // unlike the descriptor's, and replaces whatever the descriptor set.
                if (fontDict.lookup("FontBBox", out tmp2).isArray())
                {
                    for (i = 0; i < 4 && i < tmp2.arrayGetLength(); ++i)
                    {
                        PdfObject tmp3;
                        if (tmp2.arrayGet(i, out tmp3).isNum())
                        {
                            fontBBox[i] = tmp3.getNum();
                        }
                        tmp3.free();
                    }
                }
                tmp2.free();
                
                // CharProcs is kept in the field that getCharProc reads; when it is absent or not
                // a dictionary, an error is logged and glyph lookups return null objects.
                if (!fontDict.lookup("CharProcs", out charProcs).isDict())
                {
                    ManagedHelper.mError(-1, "Missing or invalid CharProcs dictionary in Type 3 font");
                    charProcs.free();
                }
                
                // Kept for getResources, which returns null when this is not a dictionary.
                if (!fontDict.lookup("Resources", out resources).isDict())
                {
                    resources.free();
                }
            }

            hasEncoding = false;
            usesMacRomanEnc = false;
            baseEnc = null;
            baseEncFree = false;
            PdfObject encodingObj;
            // Encoding may be a bare name or a dictionary whose BaseEncoding names one of the same
            // three tables; any other value leaves baseEnc null for the fallbacks below.
            fontDict.lookup("Encoding", out encodingObj);
            if (encodingObj.isDict())
            {
                PdfObject baseEncName;
                encodingObj.dictLookup("BaseEncoding", out baseEncName);
                if (baseEncName.isName("MacRomanEncoding"))
                {
                    hasEncoding = true;
                    usesMacRomanEnc = true;
                    baseEnc = FontEncodingTables.macRomanEncoding;
                }
                else if (baseEncName.isName("MacExpertEncoding"))
                {
                    hasEncoding = true;
                    baseEnc = FontEncodingTables.macExpertEncoding;
                }
                else if (baseEncName.isName("WinAnsiEncoding"))
                {
                    hasEncoding = true;
                    baseEnc = FontEncodingTables.winAnsiEncoding;
                }
                baseEncName.free();
            }
            else if (encodingObj.isName("MacRomanEncoding"))
            {
                hasEncoding = true;
                usesMacRomanEnc = true;
                baseEnc = FontEncodingTables.macRomanEncoding;
            }
            else if (encodingObj.isName("MacExpertEncoding"))
            {
                hasEncoding = true;
                baseEnc = FontEncodingTables.macExpertEncoding;
            }
            else if (encodingObj.isName("WinAnsiEncoding"))
            {
                hasEncoding = true;
                baseEnc = FontEncodingTables.winAnsiEncoding;
            }

            t1FontFile = null;
            ft1cFontFile = null;
            tmpString = null;
            // A Type 1 font file, whether external or embedded, supplies its font name and, when
            // no named encoding was found, its own built-in encoding; baseEncFree records that the
            // encoding came from the file.
            if (type == GfxFontType.fontType1 && (extFontFile!=null || !(embFontID.num < 0)))
            {
                if (extFontFile!=null)
                {
                    t1FontFile = FoFiType1.load(extFontFile);
                }
                else
                {
                    tmpString = readEmbFontFile(xref, out tmpStringLen);
                    t1FontFile = FoFiType1.make(tmpString, tmpStringLen);
                }
                if (t1FontFile!=null)
                {
                    if (t1FontFile.getName()!=null)
                    {
                        embFontName = t1FontFile.getName();
                    }
                    if (baseEnc == null)
                    {
                        baseEnc = t1FontFile.getEncoding();
                        baseEncFree = true;
                    }
                }
            }
            else if (type == GfxFontType.fontType1C && (extFontFile!=null || !(embFontID.num < 0)))
            {
                if (extFontFile!=null)
                {
                    ft1cFontFile = FoFiType1C.load(extFontFile);
                }
                else
                {
                    tmpString = readEmbFontFile(xref, out tmpStringLen);
                    ft1cFontFile = FoFiType1C.make(tmpString, tmpStringLen);
                }
                if (ft1cFontFile!=null)
                {
                    // The CFF file's font name replaces the one taken from the descriptor.
                    if (ft1cFontFile.getName()!=null)
                    {
                        if (embFontName!=null)
                        {
                            embFontName=null;
                        }
                        embFontName = ft1cFontFile.getName();
                    }
                    if (baseEnc == null)
                    {
                        baseEnc = ft1cFontFile.getEncoding();
                        baseEncFree = true;
                    }
                }
            }


            // Fallback order when nothing above supplied an encoding: a non-embedded built-in
            // font's default encoding, then WinAnsiEncoding for TrueType, then StandardEncoding.
            if (baseEnc == null)
            {
                if (builtin!=null && embFontID.num<0)
                {
                    baseEnc = builtin.defaultBaseEnc;
                    hasEncoding = true;
                }
                else if (type == GfxFontType.fontTrueType)
                {
                    baseEnc = FontEncodingTables.winAnsiEncoding;
                }
                else
                {
                    baseEnc = FontEncodingTables.standardEncoding;
                }
            }

            // Copies all 256 names from the base table into enc and marks each slot with whether
            // the table came from the font file.
            for (j = 0; j < 256; ++j)
            {
                enc[j] = baseEnc[j];
                if ((encFree[j] = baseEncFree))
                {
                    if (enc[j]!=null)
                    {
                        enc[j] = baseEnc[j];
                    }
                }
            }

            // Runs only when the encoding came from an embedded or external CFF file; filled slots
            // are marked as not coming from the file.
            if ((type == GfxFontType.fontType1C &&
                 (extFontFile != null || !(embFontID.num < 0))) &&
                baseEncFree)
            {

                // fill the gaps in the font's own encoding from StandardEncoding
                for (j = 0; j < 256; ++j)
                {
                    if (enc[j] == null &&
                          FontEncodingTables.standardEncoding[j] != null)
                    {
                        enc[j] = FontEncodingTables.standardEncoding[j];
                        encFree[j] = false;
                    }
                }
            }

            PdfObject differencesObj;
            if (encodingObj.isDict())
            {
                // Differences pairs a starting code with a run of names: an integer resets the
                // code, and each name is stored at the current code, which then advances. For
                // example, [32 /space /exclam 65 /A] sets codes 32, 33 and 65.
                encodingObj.dictLookup("Differences", out differencesObj);
                if (differencesObj.isArray())
                {
                    hasEncoding = true;
                    code = 0;
                    for (i = 0; i < differencesObj.arrayGetLength(); ++i)
                    {
                        PdfObject tmp4;
                        differencesObj.arrayGet(i, out tmp4);
                        if (tmp4.isInt())
                        {
                            code = tmp4.getInt();
                        }
                        else if (tmp4.isName())
                        {
                            // A code outside 0..255 is skipped, but the counter still advances, so
                            // later names keep their positions.
                            if (code >= 0 && code < 256)
                            {
                                enc[code] = tmp4.getName();
                                encFree[code] = true;
                            }
                            ++code;
                        }
                        else
                        {
                            ManagedHelper.mError(-1, "Wrong type in font encoding resource differences (%s)",
                                    tmp4.getTypeName());
                        }
                        tmp4.free();

                    }
                }
                differencesObj.free();
            }
            encodingObj.free();

            // construct char code --> Unicode mapping object.
            gotOne = false;
            nonZero = false;
            // First pass: every named code that is not .notdef and has no table entry sets gotOne,
            // and a name that looks like hex sets nonZero for the numeric pass.
            for (code = 0; code < 256; ++code)
            {
                if ((charName = enc[code]) != null)
                {
                    if ((toUnicode[code] =
                GlobalParams.Instance.mapNameToUnicode(charName)) == 0 &&
                        strcmp(charName, ".notdef"))
                    {
                        // if it isn't in the name-to-Unicode table, check for a
                        // name that looks like 'Axx' or 'xx' with hex digits
                        if (strlen(charName) == 3 &&
                            isalpha(charName[0]) &&
                            isxdigit(charName[1]) && isxdigit(charName[2]) &&
                            (((charName[1] >= 'a' && charName[1] <= 'f') ||
                              (charName[1] >= 'A' && charName[1] <= 'F')) ||
                             ((charName[2] >= 'a' && charName[2] <= 'f') ||
                              (charName[2] >= 'A' && charName[2] <= 'F'))) ||
                            (strlen(charName) == 2 &&
                             isxdigit(charName[0]) && isxdigit(charName[1]) &&
                             ((charName[0] >= 'a' && charName[0] <= 'f') ||
                              (charName[0] >= 'A' && charName[0] <= 'F') ||
                              (charName[1] >= 'a' && charName[1] <= 'f') ||
                              (charName[1] >= 'A' && charName[1] <= 'F'))))
                        {
                            // "A1f" (a letter plus two hex digits, one of them a-f) or "3F" counts
                            // as hex; "A12" does not, because it has no a-f digit.
                            hex = true;
                        }
                        else
                        {
                            hex = false;
                        }
                        if (hex)
                        {
                            nonZero = true;
                        }
                        gotOne = true;
                    }
                }
                else
                {
                    toUnicode[code] = 0;
                }
            }

            // Second pass, only when at least one name was unmapped: tries to read a number out of
            // each unmapped name, with nonZero choosing hex over decimal for the short forms.
            if (gotOne && ManagedHelper.mapNumericCharNames)
            {
                for (code = 0; code < 256; ++code)
                {
                    charName = enc[code];
                    if (charName != null && toUnicode[code] == 0 &&
                        strcmp(charName, ".notdef"))
                    {
                        // if no Unicode map entry, try to map the name to a numeric value
                        n = strlen(charName);
                        u = -1;
                        if (nonZero && n == 3 && isalpha(charName[0]) &&
                            isxdigit(charName[1]) && isxdigit(charName[2]))
                        {
                            // With hex-looking names present, "A1f" is read from its last two
                            // characters as hex 0x1f = 31.
                            ManagedHelper.mSScanF(charName.Substring(1), "%x", out u);
                        }
                        else if (nonZero && n == 2 &&
                         isxdigit(charName[0]) && isxdigit(charName[1]))
                        {
                            // "3F" reads as hex 0x3F = 63.
                            ManagedHelper.mSScanF(charName, "%x", out u);
                        }
                        else if (!nonZero && n >= 2 && n <= 4 &&
                         isdigit(charName[0]) && isdigit(charName[1]))
                        {
                            // With no hex-looking names, a name of two to four characters starting
                            // with two digits is taken as decimal, so "65" gives 65.
                            u = ManagedHelper.ATOI(charName);
                        }
                        else if (n >= 3 && n <= 5 &&
                           isdigit(charName[1]) && isdigit(charName[2]))
                        {
                            debugCount++;
                            // Skips one leading character: "g123" gives 123.
                            u = ManagedHelper.ATOI(charName.Substring(1));
                        }
                        else if (n >= 4 && n <= 6 &&
                            isdigit(charName[2]) && isdigit(charName[3]))
                        {
                            // Skips two leading characters: "ab12" gives 12, because "ab12" fails
                            // the one-character form on its 'b'.
                            u = ManagedHelper.ATOI(charName.Substring(2));
                        }
                        // Results outside 0..255 are discarded, so "g300" stays unmapped.
                        if (u >= 0 && u <= 0xff)
                        {
                            toUnicode[code] = u;
                        }
                    }
                }
            }
            else if (gotOne && GlobalParams.Instance.getMapUnknownCharNames())
            {
                // if it doesn't have a Unicode map or a numeric name, use
                // the character itself
                for (code = 0; code < 256; ++code)
                {
                    // Identity mapping for every code still at zero, including codes with no glyph
                    // name.
                    if (toUnicode[code] == 0)
                    {
                        toUnicode[code] = code;
                    }
                }
            }


            // The table becomes the base map, and readToUnicodeCMap then lays any ToUnicode CMap
            // over it.
            ctu = CharCodeToUnicode.make8BitToUnicode(toUnicode);
            readToUnicodeCMap(fontDict, 8, ref ctu);

            // merge in a ToUnicode CMap, if there is one -- this overwrites
            // existing entries in ctu, i.e., the ToUnicode CMap takes
            // precedence, but the other encoding info is allowed to fill in any
            // holes

            // look for a Unicode-to-Unicode mapping
            if (name!=null && (ctu2 = GlobalParams.Instance.getUnicodeToUnicode(name))!=null) {
                // With a Unicode-to-Unicode table for this font name, the map is rebuilt from
                // scratch: each code is first mapped through ctu, and the first resulting value is
                // then mapped through ctu2.
                for (i = 0; i < 256; ++i) {
                    toUnicode[i] = 0;
                }
                toUnicodeCMap = CharCodeToUnicode.make8BitToUnicode(toUnicode);
                for (i = 0; i < 256; ++i) {
                    // Only uBuf[0] from ctu's result is passed to ctu2, and ctu2's result (up to 8
                    // values) becomes the new mapping for code i; codes that either map leaves
                    // empty stay unmapped.
                    if ((n = ctu.mapToUnicode((uint)i, uBuf, 8)) > 0) {
                      if ((n = ctu2.mapToUnicode((uint)uBuf[0], uBuf, 8)) > 0) {
                          toUnicodeCMap.setMapping((uint)i, uBuf, n);
                      }
                    }
                  }
                // Drops the reference obtained from getUnicodeToUnicode once the composed map is
                // built.
                ctu2.decRefCnt();
                ctu = toUnicodeCMap;
            }


  
            // get default char widths
            for (i = 0; i < 256; ++i) {
                // Every code starts at MissingWidth, so a MissingWidth of 250 gives 0.25; widths
                // from Widths or a built-in table then override it.
                widths[i] = missingWidth * 0.001;
            }

            PdfObject firstCharObj;
            PdfObject lastCharObj;
            PdfObject widthsObj;
            PdfObject widthObj;

            fontDict.lookup("FirstChar", out firstCharObj);
            // A missing, non-integer or out-of-range FirstChar becomes 0.
            firstChar = firstCharObj.isInt() ? firstCharObj.getInt() : 0;
            firstCharObj.free();
            if (firstChar < 0 || firstChar > 255)
            {
                firstChar = 0;
            }
            fontDict.lookup("LastChar", out lastCharObj);
            // A missing, non-integer or out-of-range LastChar becomes 255.
            lastChar = lastCharObj.isInt() ? lastCharObj.getInt() : 255;
            lastCharObj.free();
            if (lastChar < 0 || lastChar > 255)
            {
                lastChar = 255;
            }
            // Type 3 widths are in glyph space and scaled by the font matrix's first entry; the
            // others are in thousandths.
            mul = (type == GfxFontType.fontType3) ? fontMat[0] : 0.001;
            fontDict.lookup("Widths", out widthsObj);
            if (widthsObj.isArray()) {
                // Assumes fixed width until some entry differs from the width at firstChar.
                flags |= fontFixedWidth;
                if (widthsObj.arrayGetLength() < lastChar - firstChar + 1) {
                    // A short Widths array shortens the range: FirstChar 32, LastChar 126 and 50
                    // widths give lastChar 81.
                    lastChar = firstChar + widthsObj.arrayGetLength() - 1;
                }
                for (i = firstChar; i <= lastChar; ++i) {
                    widthsObj.arrayGet(i - firstChar, out widthObj);
                    if (widthObj.isNum()) {
                        widths[i] = widthObj.getNum() * mul;
                        if (widths[i] != widths[firstChar]) {
                            flags &= ~fontFixedWidth;
                        }
                    }
                    widthObj.free();
                }
            }
            else if (builtin != null) {

                // Without Widths, a matched built-in font gives widths by glyph name: code 32
                // takes the space width, then every encoded name found in the table overrides its
                // code.
                if (builtin.widths.getWidth("space", ref w)) {
                    widths[32] = 0.001 * w;
                }
                for (i = 0; i < 256; ++i) {
                    if (enc[i]!=null &&builtin.widths.getWidth(enc[i], ref w)) {
                        widths[i] = 0.001 * w;
                    }
                }
            }
            else {
                if (isFixedWidth())
                {
                    // Index into builtinFontSubst: 0 for fixed width, 8 for serif, otherwise 4,
                    // plus 2 for bold and 1 for italic, so a serif bold italic font gives 11.
                    j = 0;
                }
                else if (isSerif())
                {
                    j = 4 * 2;
                }
                else
                {
                    j = 4;
                }
                if (isBold())
                {
                    j += 2;
                }
                if (isItalic())
                {
                    ++j;
                }
                builtin = builtinFontSubst[j];
                if (builtin.widths.getWidth("space", ref w))
                {
                    widths[32] = 0.001 * w;
                }
                for (i = 0; i < 256; ++i)
                {
                    if (enc[i] != null && builtin.widths.getWidth(enc[i], ref w))
                    {
                        widths[i] = 0.001 * w;
                    }
                }
            }
            widthsObj.free();

            // Marks construction as complete.
            ok = true;
        }


        bool isItalic()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        bool isBold()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        bool isSerif()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        bool isFixedWidth()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        internal override GfxFont Clone()
        {

  // Cloning re-parses the stored dictionary through the constructor and then copies the base
  // members onto the new font.
  GfxFont f = new Gfx8BitFont(__xref, tag, id,name, type, __fontDict);
  CopyMembers(f);
  return f;
}

        #endregion constructors

        #region publics

        /// <summary>
        /// Reads the FontDescriptor into flags, the embedded font reference, the font name,
        /// MissingWidth and the metrics, and may correct type to match the embedded file's kind.
        /// FontFile, FontFile2 and FontFile3 are tried in that order, and each later one is
        /// consulted only while embFontID.num is still -1.
        /// </summary>
        internal override void readFontDescriptor(XRef xref, Dict fontDict)
        {
            PdfObject fontDesc = PdfObject.initNone();
            PdfObject obj = PdfObject.initNone();
            PdfObject obj2 = PdfObject.initNone();
            PdfObject obj3 = PdfObject.initNone();
            // Defaults when there is no descriptor: serif flag only, no embedded font (-1/-1), and
            // a MissingWidth of zero.
            flags = fontSerif;
            embFontID.num = (-1);
            embFontID.gen = (-1);
            missingWidth = 0;
            if (fontDict.lookup("FontDescriptor", out fontDesc).isDict()) {

                //-----------------Flags---------------
                if (fontDesc.dictLookup("Flags", out obj).isInt()) {
                    flags = obj.getInt();
                }
                obj.free();
                //-----------------/Flags---------------

                //-----------------FontName---------------
                fontDesc.dictLookup("FontName", out obj);
                if (obj.isName()) {
                    embFontName = obj.getName();
                }
                obj.free();
                //-----------------/FontName---------------

                //---------------FontFile-----------------
                if (fontDesc.dictLookupNF("FontFile", out obj).isRef()) {
                    // A FontFile stream is Type 1, so any other declared type is corrected to
                    // fontType1 after an error is logged.
                    embFontID = obj.getRef();
                    if (!(type == GfxFontType.fontType1)) {
                        ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                        type = GfxFontType.fontType1;
                    }
                }
                obj.free();
                //---------------/FontFile----------------

                //-----------------FontFile2--------------
                if (embFontID.num == -1 && fontDesc.dictLookupNF("FontFile2", out obj).isRef()) {
                    // A FontFile2 stream is TrueType: a CIDType0 font becomes CIDType2, and any
                    // other non-TrueType font becomes TrueType.
                    embFontID = obj.getRef();
                    if (type != GfxFontType.fontTrueType && !(type == GfxFontType.fontCIDType2)) {
                        ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                        type = type == GfxFontType.fontCIDType0 ? GfxFontType.fontCIDType2 : GfxFontType.fontTrueType;
                    }
                }
                obj.free();
                //-----------------/FontFile2--------------

                //------------FontFile3-------------------
                if (embFontID.num == -1 && fontDesc.dictLookupNF("FontFile3",out obj).isRef()) {
                    // FontFile3 must be fetched, because its kind comes from the stream
                    // dictionary's Subtype.
                    if (obj.fetch(xref, out obj2).isStream()) {
                        obj2.streamGetDict().lookup("Subtype", out obj3);
                        if (obj3.isName("Type1")) {
                            embFontID = obj.getRef();
                            if (!(type == GfxFontType.fontType1)) {
                                ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                                type = GfxFontType.fontType1;
                            }
                        }
                        else if (obj3.isName("Type1C"))
                        {
                            embFontID = obj.getRef();
                            if (type != GfxFontType.fontType1 && !(type == GfxFontType.fontType1C)) {
                                ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                            }
                            // Type1C always sets the type, even when an error was logged for a
                            // Type 1 font.
                            type = GfxFontType.fontType1C;
                        }
                        else if (obj3.isName("TrueType"))
                        {
                            embFontID = obj.getRef();
                            if (!(type == GfxFontType.fontTrueType)) {
                                ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                                type = GfxFontType.fontTrueType;
                            }
                        }
                        else if (obj3.isName("CIDFontType0C"))
                        {
                            embFontID = obj.getRef();
                            if (!(type == GfxFontType.fontCIDType0)) {
                                ManagedHelper.mError(-1, "Mismatch between font type and embedded font file");
                            }
                            // CIDFontType0C always sets the type to fontCIDType0C.
                            type = GfxFontType.fontCIDType0C;
                        }
                        else
                        {
                            ManagedHelper.mError(-1, "Unknown embedded font type '%s'", obj3.isName() ? obj3.getName() : "???");
                        }
                        obj3.free();
                    }
                    obj2.free();
                }
                obj.free();
                //--------------/FontFile3------------------------

                //---------------MissingWidth------------------
                fontDesc.dictLookup("MissingWidth", out obj);
                if (obj.isNum()) {
                    // Stored in glyph units; the constructor scales it by 0.001.
                    missingWidth = obj.getNum();
                }
                obj.free();
                //-------------/MissingWidth----------------

                //-----------------ASCENT-------------------
                fontDesc.dictLookup("Ascent", out obj);
                double t;
                if (obj.isNum()) {
                    // A zero Ascent is ignored, so the earlier value stays.
                    t = .001 * obj.getNum();
                    if (t != 0)
                        ascent = t;
                }
                obj.free();
                //-------------/ASCENT-----------------

                //--------------DESCENT---------------
                fontDesc.dictLookup("Descent", out obj);
                if (obj.isNum()) {
                    t = .001 * obj.getNum();
                    if (t != 0)
                        descent = t;
                    // Descent is forced negative, so 200 becomes -0.2.
                    if (descent > 0) {
                        descent = -descent;
                    }
                }
                obj.free();
                //-------------/DESCENT--------------

                //-----------FONT BBOX---------------
                fontDesc.dictLookup("FontBBox", out obj);
                if (obj.isArray()) {
                    for (int i = 0; i < 4 && i < obj.arrayGetLength(); ++i) {
                        if (obj.arrayGet(i, out obj2).isNum()) {
                            // Descriptor bbox entries are scaled by 0.001; non-numeric entries
                            // keep their previous values.
                            fontBBox[i] = .001 * obj2.getNum();
                        }
                        obj2.free();
                    }
                }
                obj.free();
                //-------------/FONT BBOX-------------
            }
            fontDesc.free();
        }

        internal string getCharName(int code)
        {
            // Returns the glyph name from the final encoding, or null for an unnamed code.
            return enc[code];
        }

        internal double getWidth(int c)
        {
            // Returns the scaled advance width set in the constructor.
            return widths[c];
        }

        internal PdfObject getCharProc(uint code, out PdfObject proc)
        {
            // Looks up the code's glyph name in CharProcs; a code with no name, or a font with no
            // CharProcs dictionary, yields a null object, which is also the return value.
            if ((enc[code])!=null && charProcs.isDict())
            {
                charProcs.dictLookup(enc[code],  out proc);
            }
            else
            {
                proc = PdfObject.initNull();
            }
            return proc;
        }


        internal Dict getResources()
        {
            return resources.isDict() ? resources.getDict() : null;
        }
        #endregion
    }
}
