/*
 * Maps a PDF font's character codes to Unicode, either from a plain 256-entry table or from a
 * ToUnicode CMap parsed from text. For parsing, getCharFromString feeds characters one at a time
 * into a PSTokenizer. parseCMap1 reads the tokens in pairs and hands each bfchar and bfrange entry
 * to addMapping. addMapping grows the code table in blocks of 256 and stores a single Unicode
 * value in map, or a multi-unit string in sMap. mapToUnicode looks in map first and only then
 * searches sMap, so the two tables must agree on which one holds a code.
 */
using System;

namespace Zallavio.Text.PDF.Accurate
{
    class CharCodeToUnicode
    {
        /// <summary>
        /// mapToUnicode treats any code at or above this value as unmapped.
        /// </summary>
        uint mapLen;		// size of map array -- this is 256 if no
                        // ToUnicode CMap is specified
        int[] map;		// maps index to Unicode (0 if no mapping)
        CRString tag;		// PDF font tag
        CharCodeToUnicodeString[] sMap;	// maps index to Unicode string
        int sMapLen;			// number of valid entries in sMap
        /// <summary>
        /// Grows by 16 at a time in addMapping; slots from sMapLen up to sMapSize are allocated but
        /// not yet in use.
        /// </summary>
        int sMapSize;			// size of allocated sMap
        private ManagedHelper _managedHelp;
        int refCnt;		// reference count

        /// <summary>
        /// Supplies PSTokenizer with the next character of the CMap text, or Utils.EOF at its end.
        /// </summary>
        internal delegate int getCharFromDelegate (CRString data);	//--- used for parseCMap1

        /// <summary>
        /// addMapping parses at most this many 4-digit units into one sMap entry.
        /// </summary>
        const int maxUnicodeString = 8;

        void KnownCompilerWarnings(){
            if (refCnt == 0){}
        }

        // Constructs an 8-bit mapping, code->Unicode = toUnicode[code].
        internal static CharCodeToUnicode make8BitToUnicode(int[] toUnicode){
            // The table is copied into a fresh 256-entry array, so later changes to toUnicode do
            // not reach this mapping; CopyTo throws if toUnicode has more than 256 entries.
            return new CharCodeToUnicode(null, toUnicode, 256, true,
						     null, 0, 0);
        }

        // Create an empty 256-entry mapping, which will be
        // filled in by parseCMap.
        internal CharCodeToUnicode(CRString tagA){
            int i;

            tag = tagA;
            // Starts with room for single-byte codes only; addMapping extends map when a CMap
            // entry uses a larger code.
            mapLen = 256;
            map = new int[mapLen];
            for (i = 0; i < (int) mapLen; ++i) {
                map[i] = 0;
            }
            sMap = null;
            sMapLen = sMapSize = 0;
            refCnt = 1;
        }

        internal CharCodeToUnicode(CRString tagA, int[]mapA, uint mapLenA, bool copyMap,
            CharCodeToUnicodeString[]sMapA, int sMapLenA, int sMapSizeA){
            tag = tagA;
            mapLen = mapLenA;
            // With copyMap false, the caller's array is used as is, so this object and the caller
            // share it.
            if (copyMap) {
                map = new int[mapLen];
                mapA.CopyTo(map,0);
            } else {
                map = mapA;
            }
            sMap = sMapA;
            sMapLen = sMapLenA;
            sMapSize = sMapSizeA;
            refCnt = 1;
        }

        // Map a CharCode to Unicode, returning the number of Unicode
	    // characters written.
        internal int mapToUnicode(uint c, int[]u, int size){

            int i;

            // sanity check
            if (!(c < mapLen)) {
                // addMapping grows map for every code it stores, so a code at or above mapLen has
                // no entry in either table and zero characters are written.
                return 0;
            }

            // look in the table of single-Unicode mappings
            if (map[c] > 0) {
                u[0] = map[c];
                return 1;
            }

            // look in the table of ligatures
            for (i = 0; i < sMapLen; ++i) {
                if (sMap[i].c == c) {
                    int j;
                    // Copies at most size units, so a longer string is cut to fit u. For example,
                    // a 3-unit string with size 2 writes and returns 2.
                    for (j = 0; j < sMap[i].len && j < size; ++j) {
                        u[j] = sMap[i].u[j];
                    }
                    return j;
                }
            }

            // no mapping found
            return 0;
        }

        internal void decRefCnt(){
            throw new InvalidOperationException("The method or operation is not implemented.");
        }

        internal void setMapping(uint p, int[] uBuf, int n)
        {
            throw new InvalidOperationException("The method or operation is not implemented.");
        }

        internal uint getLength()
        {
            throw new InvalidOperationException("The method or operation is not implemented.");
        }

        internal void mergeCMap(CRString buf, int nBits){
            // Parses a copy of buf so that only the copy's read position moves. New entries are
            // added on top of the mappings this object already holds.
            CRString data2= new CRString(buf.ToString());
            parseCMap1(new getCharFromDelegate(getCharFromString),
                     data2, nBits);
        }

        private ManagedHelper ManagedHelper
        {
            // Created on first use and then reused by all later parsing calls on this object.
            get { if (_managedHelp == null) _managedHelp = new ManagedHelper(); return _managedHelp; }
        }

        private void parseCMap1(getCharFromDelegate getCharFunc,
                     CRString data, int nBits) {
            PSTokenizer pst;
            System.Text.StringBuilder tok1= new System.Text.StringBuilder(256); tok1.Length = 256;
            System.Text.StringBuilder tok2 = new System.Text.StringBuilder(256); tok2.Length = 256;
            System.Text.StringBuilder tok3 = new System.Text.StringBuilder(256); tok3.Length = 256;
            int tok1Len, tok2Len, tok3Len;
            int nDigits;
            uint start;
            uint end;
            uint code1;
            int i;

            // Gives the number of hex digits each source code must have. For example, 16-bit codes
            // give 4 digits, so a source token such as <0041> must be 6 characters long.
            nDigits = nBits / 4;
            pst = new PSTokenizer(getCharFunc, data);
            // Tokens are read in overlapping pairs: tok1 holds the previous token and tok2 the
            // current one, so an operator arriving in tok2 finds its operand in tok1.
            pst.getToken(tok1, tok1.Length, out tok1Len);
            while (pst.getToken(tok2, tok2.Length, out tok2Len)) {
                // The usecmap operator adds no mappings here; the next token is loaded so that the
                // pairing restarts after it.
                if (ManagedHelper.NullTermStringBuilderToString(tok2) == "usecmap") {
                    if (tok1[0] == '/') {
                        String name = tok1.ToString().Substring(1);
                    }
                    pst.getToken(tok1, tok1.Length, out tok1Len);
                } else if (ManagedHelper.NullTermStringBuilderToString(tok2) == "beginbfchar") {
                    while (pst.getToken(tok1, tok1.Length, out tok1Len)) {
                        if (ManagedHelper.NullTermStringBuilderToString(tok1) == "endbfchar") {
                            break;
                        }
                        if (!pst.getToken(tok2, tok2.Length, out tok2Len) ||
                            ManagedHelper.NullTermStringBuilderToString(tok2) == "endbfchar") {
                            // A missing destination or an early endbfchar ends the whole block,
                            // not just this entry.
                            ManagedHelper.mError(-1, "Illegal entry in bfchar block in ToUnicode CMap");
                            break;
                        }
                        // The source must have exactly nDigits hex digits. The destination may be
                        // any length, because addMapping chooses between a single value and a
                        // string by its digit count.
                        if (tok1Len != 2+nDigits || tok1[0] != '<' ||
                            tok1[tok1Len-1] != '>' ||
                            tok2[0] != '<' || tok2[tok2Len-1] != '>') {
                            ManagedHelper.mError(-1, "Illegal entry in bfchar block in ToUnicode CMap");
                            continue;
                        }
                        // Overwrites both closing '>' with '\0' so the text read back stops before
                        // them; Substring(1) then drops the opening '<'.
                        tok1[tok1Len-1] = tok2[tok2Len-1] = '\0';

                        // tok2Len-2 is the number of destination hex digits, which tells
                        // addMapping whether the destination is a single unit (4 digits or fewer)
                        // or a string.
                        if(ManagedHelper.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), "%x", out code1) != 1)
                        {
                            ManagedHelper.mError(-1, "Illegal entry in bfchar block in ToUnicode CMap");
                        }
                        else
                            addMapping(code1, ManagedHelper.NullTermStringBuilderToString(tok2).Substring(1), tok2Len-2, 0);
                    }

                    // Loads the token after endbfchar into tok1 so that the pairing resumes.
                    pst.getToken(tok1, tok1.Length, out tok1Len);
            } else if(ManagedHelper.NullTermStringBuilderToString(tok2) == "beginbfrange") {
                // Each bfrange entry is <start> <end>, followed by either one destination or an
                // array of destinations.
                while (pst.getToken(tok1, tok1.Length, out tok1Len)) {
                    if(ManagedHelper.NullTermStringBuilderToString(tok1) == "endbfrange") {
                        break;
                    }
                    // An entry needs three tokens; running out or meeting endbfrange early aborts
                    // the rest of the block.
                    if (!pst.getToken(tok2, tok2.Length, out tok2Len) ||
                        ManagedHelper.NullTermStringBuilderToString(tok2).ToString() == "endbfrange" ||
                        !pst.getToken(tok3, tok3.Length, out tok3Len) ||
                        ManagedHelper.NullTermStringBuilderToString(tok3).ToString() == "endbfrange") {
                        ManagedHelper.mError(-1, "Illegal entry in bfrange block in ToUnicode CMap");
                        break;
                    }
                    // Both range bounds must have exactly nDigits hex digits; the destination is
                    // checked separately below.
                    if (tok1Len != 2+nDigits || tok1[0] != '<' ||
                        tok1[tok1Len-1] != '>' ||
                        tok2Len != 2+nDigits || tok2[0] != '<' ||
                        tok2[tok2Len-1] != '>') {
                        ManagedHelper.mError(-1, "Illegal entry in bfrange block in ToUnicode CMap");
                        continue;
                    }
                    tok1[tok1Len-1] = tok2[tok2Len-1] = '\0';
                    if (ManagedHelper.mSScanF (ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), "%x", out start) != 1 ||
                        ManagedHelper.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok2).Substring(1), "%x", out end) != 1) {
                        ManagedHelper. mError(-1, "Illegal entry in bfrange block in ToUnicode CMap");
                    } else if (ManagedHelper.NullTermStringBuilderToString(tok3).ToString() == "[") {
                        for (i = 0; pst.getToken(tok1, tok1.Length, out tok1Len) && start + (uint)i <= end; ++i) {
                            if (ManagedHelper.NullTermStringBuilderToString(tok1).ToString() == "]") {
                                break;
                            }
                            if (tok1[0] == '<' && tok1[tok1Len-1] == '>') {
                                tok1[tok1Len-1] = '\0';
                                addMapping(start+(uint)i, ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), tok1Len-2, 0);
                            } else {
                                ManagedHelper.mError(-1, "Illegal entry in bfrange block in ToUnicode CMap");
                            }
                        }
                    } else if (tok3[0] == '<' && tok3[tok3Len-1] == '>') {
                        tok3[tok3Len-1] = '\0';
                        for (i = 0; start <= end; ++start, ++i) {
                            addMapping(start, ManagedHelper.NullTermStringBuilderToString(tok3).Substring(1), tok3Len-2, i);
                        }
                    } else {
                        ManagedHelper.mError(-1, "Illegal entry in bfrange block in ToUnicode CMap");
                    }
                }
                pst.getToken(tok1, tok1.Length, out tok1Len);
             } else { //move this token along, but we don't care about it
                // Any other token just slides into tok1 so it can serve as the operand of the
                // token that follows.
                ManagedHelper.mStrCpy(out tok1,tok2);
            }
        }
    }

            //-------------------------addMapping
        private void addMapping(uint code, string uStr, int n, int offset)
        {
            // n is the destination's count of hex digits. offset is added to the final unit, which
            // is how bfrange steps through consecutive values.
            uint i, j;

            char[] buffer = new char[5];
            if (!(code <mapLen)){
                i = mapLen;
                // Rounds up to the next multiple of 256 above code, e.g. code 300 gives (300+256)
                // & ~255 = 512. The new slots are zeroed so they stay unmapped.
                mapLen = (code + 256) & (uint)~(uint)255;
                map = ManagedHelper.Resize(map, (int)mapLen);
                for (j = i; j < mapLen; ++j) {
                    map[j] = 0;
                }
            }
            // A destination of up to 4 hex digits is one UTF-16 unit and is stored directly in
            // map.
            if (n <= 4) {
                int code2;
                if (!(ManagedHelper.mSScanF(uStr, "%x", out code2) == 1)) {
                    ManagedHelper.mError(-1, "Illegal entry in ToUnicode CMap");
                } else
                    map[code] = code2 + offset;
            } else {
                // When sMap is full it grows by 16 entries.
                if (!(sMapLen < sMapSize)) {
                    sMapSize += 16;
                    sMap = ManagedHelper.Resize(sMap, sMapSize);
                }
                // Clearing map makes mapToUnicode fall through to the sMap search, so a string
                // mapping replaces an earlier single-value mapping for the same code.
                map[code] = 0;
                sMap[sMapLen].c = code;
                // Every 4 hex digits make one unit. For example, n = 8 for "00660069" gives len 2
                // with units 0x66 and 0x69; digits beyond a multiple of 4 are ignored.
                sMap[sMapLen].len = n / 4;

                for (i = 0; i < sMap[sMapLen].len && i < maxUnicodeString; ++i) {
                    string Str2;
                    ManagedHelper.mStrNCpy(out Str2, uStr.Substring((int)(i * 4)), 4);
                    buffer = Str2.ToCharArray();
                    if (!(ManagedHelper.mSScanF(new String(buffer), "%x", out sMap[sMapLen].u[i]) == 1)) {
                        ManagedHelper.mError(-1, "Illegal entry in ToUnicode CMap");
                    }
                }
                // The offset lands on the last unit only, so a range of string destinations varies
                // only in its final character.
                sMap[sMapLen].u[sMap[sMapLen].len - 1] += (int)offset;
                ++sMapLen;
            }
        }


        /// <summary>
        /// Builds a new mapping that starts from 256 empty entries and fills it from the CMap text.
        /// Unlike mergeCMap, it reads buf itself, so buf's ptr advances as the text is tokenized.
        /// </summary>
        internal static CharCodeToUnicode parseCMap(CRString buf, int nBits) {
            CharCodeToUnicode ctu;
            CRString data = buf;

            ctu = new CharCodeToUnicode(null);
            ctu.parseCMap1(new getCharFromDelegate(ctu.getCharFromString), data, nBits);
            return ctu;
        }

    /// <summary>
    /// Returns the character at data.ptr and advances ptr, or returns Utils.EOF once the text is
    /// used up.
    /// </summary>
    private int getCharFromString(CRString data)
    {
            int c = Utils.EOF;
        if (data.ptr < data.Length) {
            c = data[data.ptr];
            ++data.ptr;
        }
        return c;
    }

        internal void incRefCnt(){
            throw new InvalidOperationException("The method or operation is not implemented.");
        }
    }
}
