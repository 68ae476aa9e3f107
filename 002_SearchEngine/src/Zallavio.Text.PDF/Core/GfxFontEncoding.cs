/*
 * Maps the bytes of a CID-keyed font's text to CIDs, using either the built-in Identity mappings
 * or a CMap read from a bundled resource. The mapping is a tree of 256-entry tables, one byte per
 * level. Entries with isVector set point to the next level; all others hold a CID. parse reads the
 * CMap as token pairs: begincodespacerange blocks build the table levels through addCodeSpace, and
 * cidchar and cidrange blocks fill leaf CIDs through addCIDs, so a multi-byte codespace must
 * appear before the CIDs that use it. usecmap first copies in another cached CMap's tree, and
 * getCID walks the tree one character code at a time.
 */
namespace Zallavio.Text.PDF.Accurate
{
    class CMap
    {
        private string collection;
        private string cMapName;
        private int wMode;
        /// <summary>
        /// Null for the Identity CMaps, which getCID treats as plain two-byte codes.
        /// </summary>
        private CMapVectorEntry[] vector;	// a complex data structure used to
                        // represent the CMap (mapping from char
                        // code to CID)
        private int refCnt;			// reference count

        /// <summary>
        /// Starts with one level of 256 leaves, all CID 0, so single-byte codes resolve even before
        /// any codespace is added.
        /// </summary>
        private CMap(string collectionA, string cMapNameA) {
            collection = collectionA;
            cMapName = cMapNameA;
            wMode = 0;
            vector = new CMapVectorEntry[256];
            for (int i = 0; i < 256; ++i) {
                vector[i].isVector = false;
                vector[i].cid = 0;
            }
            refCnt = 1;
        }

        /// <summary>
        /// Identity form: there is no tree at all, and wMode selects horizontal (0) or vertical (1)
        /// writing.
        /// </summary>
        private CMap(string collectionA, string cMapNameA,int wModeA) {
            collection = collectionA;
            cMapName = cMapNameA;
            wMode = wModeA;
            vector = null;
            refCnt = 1;
        }

        /// <summary>
        /// Two CMaps match only when both their collection and their name are equal.
        /// </summary>
        internal bool match(string collectionA, string cMapNameA) {
            return collection == collectionA &&
                cMapName == cMapNameA;
        }

        internal void incRefCnt() {
            ++refCnt;
        }

        /// <summary>
        /// Compares the token text held in s1 with s2.
        /// </summary>
        private static bool CmpStrgs(System.Text.StringBuilder s1, string s2)
        {
            return ManagedHelper.NullTermStringBuilderToString(s1) == s2;
        }
        // Parse a CMap file.
        internal static CMap parse(CMapCache cache, string collectionA,
            string cMapNameA) {
                ManagedHelper mH = new ManagedHelper();
            CMap cMap;
            PSTokenizer pst;
            System.Text.StringBuilder tok1 = new System.Text.StringBuilder(256); tok1.Length = 256;
            System.Text.StringBuilder tok2 = new System.Text.StringBuilder(256); tok2.Length = 256;
            System.Text.StringBuilder tok3 = new System.Text.StringBuilder(256); tok3.Length = 256;
            int tok1Len, tok2Len, tok3Len;
            int code1;
            int code2;
            int n;

            cMap = null;

            // The Identity names are answered without reading any resource.
            if (cMapNameA == "Identity" || cMapNameA == "Identity-H") {
                return new CMap(collectionA, cMapNameA, 0);
            } else if(cMapNameA == "Identity-V") {
                return new CMap(collectionA, cMapNameA, 1);
            }

            // When no resource exists under this name, cMap stays null and parse returns null.
            System.IO.Stream r = ManagedHelper.GetCharResource(cMapNameA);
            if (r != null)
            {
                CRString f;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(r))
                {
                    f = new CRString(sr.ReadToEnd());
                }
                cMap = new CMap(collectionA, cMapNameA);
                pst = new PSTokenizer(new CharCodeToUnicode.getCharFromDelegate(ManagedHelper.getCharFromString), f);
                // tok1 holds the previous token and tok2 the current one, so an operator arriving
                // in tok2 finds its operand in tok1.
                pst.getToken(tok1,tok1.Capacity,out tok1Len);
                while (pst.getToken(tok2, tok2.Capacity, out tok2Len)) {
                    // The named CMap's tree is merged in at this point, so entries parsed
                    // afterwards are added on top of it.
                    if (CmpStrgs(tok2,"usecmap")) {
                        if (tok1[0] == '/') {
                            cMap.useCMap(cache,  ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1, tok1.Length - 1));
                        }
                        pst.getToken(tok1, tok1.Capacity, out tok1Len);
                    } else if (CmpStrgs(tok1,"/WMode")) {
                        cMap.wMode = ManagedHelper.ATOI(ManagedHelper.NullTermStringBuilderToString(tok2));
                        pst.getToken(tok1, tok1.Capacity, out tok1Len);
                    } else if (CmpStrgs(tok2,"begincodespacerange")) {
                        while (pst.getToken(tok1, tok1.Capacity, out tok1Len)) {
                            if (CmpStrgs(tok1, "endcodespacerange")) {
                                break;
                            }
                            if (!pst.getToken(tok2, tok2.Capacity, out tok2Len) ||
                                CmpStrgs(tok2,"endcodespacerange")) {
                                    ManagedHelper.mError(-1, "Bad codespacerange block in CMap", "");
                                break;
                            }
                            if (tok1[0] != '<' || tok2[0] != '<' ||
                                tok1Len != tok2Len || tok1Len < 4 ||
                                (tok1Len & 1) != 0) {
                                continue;
                            }
                            tok1[tok1Len-1] = tok2[tok2Len-1] = '\0';
                            mH.mSScanF( ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), "%x", out code1);
                            mH.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok2).Substring(1), "%x", out code2);
                            // Converts the token length to a byte count, e.g. <8140> is 6
                            // characters, so (6-2)/2 = 2 bytes.
                            tok1Len = (tok1Len - 2) / 2;
                            cMap.addCodeSpace(cMap.vector, code1, code2, tok1Len);
                        }
                        pst.getToken(tok1, tok1.Capacity, out tok1Len);
                    } else if (CmpStrgs(tok2,"begincidchar")) {
                        while (pst.getToken(tok1, tok1.Capacity, out tok1Len)) {
                            if (CmpStrgs(tok1,"endcidchar")) {
                                break;
                            }
                            if (!pst.getToken(tok2, tok2.Capacity, out tok2Len) ||
                                CmpStrgs(tok2, "endcidchar")) {
                                    ManagedHelper.mError(-1, "Bad entry in cidchar block in CMap", "");
                                break;
                            }
                            if (tok1[0] != '<' ||
                                tok1[tok1Len-1] != '>' ||
                                tok1Len < 4 ||
                                (tok1Len & 1) != 0) {
                                    ManagedHelper.mError(-1, "Bad entry in cidchar block in CMap", "");
                                continue;
                            }
                            tok1[tok1Len-1] = '\0';
                            if (mH.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), "%x", out n) != 1) {
                                    ManagedHelper.mError(-1, "Bad entry in cidchar block in CMap", "");
                                continue;
                            }
                            tok1Len = (tok1Len - 2) / 2;
                            // A single code is stored as a range of one.
                            cMap.addCIDs(n, n,
				 tok1Len, (uint)ManagedHelper.ATOI(ManagedHelper.NullTermStringBuilderToString(tok2)));
                        }
                        pst.getToken(tok1, tok1.Capacity, out tok1Len);
                    } else if (CmpStrgs(tok2,"begincidrange")) {
                        while (pst.getToken(tok1, tok1.Capacity, out tok1Len)) {
                            if (CmpStrgs(tok1, "endcidrange")) {
                                break;
                            }
                            if (!pst.getToken(tok2, tok2.Capacity, out tok2Len) ||
                                CmpStrgs(tok2, "endcidrange") ||
                                !pst.getToken(tok3, tok3.Capacity, out tok3Len) ||
                                CmpStrgs(tok3,"endcidrange")) {
                                    ManagedHelper.mError(-1, "Bad entry in cidrange block in CMap", "");
                                break;
                            }
                            if (tok1[0] != '<' ||
                                tok2[0] != '<' ||
                                tok2Len != tok1Len ||
                                tok1Len < 4 || (tok1Len & 1) != 0) {
                                continue;
                            }
                            tok1[tok1Len-1] = tok2[tok2Len-1] = '\0';
                            mH.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok1).Substring(1), "%x", out code1);
                            mH.mSScanF(ManagedHelper.NullTermStringBuilderToString(tok2).Substring(1), "%x", out code2);
                            tok1Len = (tok1Len - 2) / 2;
                            cMap.addCIDs(code1, code2, tok1Len, (uint)ManagedHelper.ATOI(ManagedHelper.NullTermStringBuilderToString(tok3)));
                        }
                        pst.getToken(tok1, tok1.Capacity, out tok1Len);
                    } else {
                        // Any other token shifts into tok1 so it can serve as the next operand.
                        tok1 = new System.Text.StringBuilder(ManagedHelper.NullTermStringBuilderToString(tok2));
                    }
                }
            }

                return cMap;
            }

        /// <summary>
        /// Descends through the high bytes of start. If any level is not a table, the code lies
        /// outside every codespace and the entry is dropped.
        /// </summary>
        private void addCIDs(int start, int end, int nBytes, uint firstCID) {
            uint cid;
            int i;

            CMapVectorEntry[] vec = vector;
            for (int j = nBytes - 1; j >= 1; --j) {
                i = (int)((start >> (8 * j))) & 0xff;
                if (!vec[i].isVector)
                    return;
                vec = vec[i].vector;
            }

            cid = firstCID;
            // Only the low bytes of start and end bound the loop, so a range must stay within one
            // last-level table. For example, <8140> <817E> 633 gives entries 0x40 to 0x7E the CIDs
            // 633 to 695.
            for (i = start & 0xff; i <= (end & 0xff); ++i) {
                // Entries that hold a subtable keep it, but cid still advances so the codes after
                // them get their intended CIDs.
                if (!vec[i].isVector) {
                    vec[i].cid = cid;
                }
                ++cid;
            }
        }

        /// <summary>
        /// Creates table levels for a codespace. For each top-byte value from start to end, it
        /// makes a 256-entry subtable if one is missing and recurses on the remaining bytes; with
        /// one byte left nothing is needed, since the leaves already exist.
        /// </summary>
        private void addCodeSpace(CMapVectorEntry[] vec, int start, int end,
                       int nBytes) {
            int start1, end1;

            if (nBytes > 1) {
                int startIndex = (start >> (8 * (nBytes - 1))) &0xff;
                int endIndex = (end >> (8 * (nBytes - 1))) & 0xff;
                // Strips the top byte. For example, <8140>..<9FFC> gives top bytes 0x81 to 0x9F,
                // and remainders 0x40 to 0xFC under each of them.
                start1 = start & ((1 << (8 * (nBytes - 1))) - 1);
                end1 = end & ((1 << (8 * (nBytes - 1))) - 1);
                for (int i = startIndex; i <= endIndex; ++i) { 
                    if (!vec[i].isVector) {
                        vec[i].isVector = true;
                        vec[i].vector = new CMapVectorEntry[256];
                        for (int j = 0; j < 256; ++j) {
                            vec[i].vector[j].isVector = false;
                            vec[i].vector[j].cid = 0;
                        }
                    }
                    // The same lower bounds apply under every top byte, so a codespace covers a
                    // block of byte values rather than one continuous span of codes.
                    addCodeSpace(vec[i].vector, start1, end1, nBytes - 1);
                }
            }
        }

        private void useCMap(CMapCache cache, string useName) {
            // A name the cache cannot supply is ignored, and this map is left unchanged.
            CMap subCMap = cache.getCMap(collection, useName);
            if (subCMap == null) return;
            copyVector(vector, subCMap.vector);
            subCMap.decRefCnt();
        }

        /// <summary>
        /// Merges src into dest. Subtables are created where dest lacks them and filled
        /// recursively, and leaf CIDs overwrite dest's leaves. A src leaf where dest already has a
        /// subtable is reported as a bad usecmap and skipped.
        /// </summary>
        private void copyVector(CMapVectorEntry[] dest, CMapVectorEntry[] src) {
            int i;

            for (i = 0; i < 256; ++i) {
                if (src[i].isVector) {
                    if (!dest[i].isVector) {
                        dest[i].isVector = true;
                        dest[i].vector = new CMapVectorEntry[256];

                        for (int k = 0; k < 256; ++k) {
                            dest[i].vector[k].isVector = false;
                            dest[i].vector[k].cid = 0;
                        }
                    }
                    copyVector(dest[i].vector, src[i].vector);
                } else {
                    if (dest[i].isVector) {
                        ManagedHelper.mError(-1, "Bad usecmap", "");
                    } else {
                        dest[i].cid = src[i].cid;
                    }
                }
            }
        }

        internal void decRefCnt() {
            CMap c = this;
                --c.refCnt;
        }

        /// <summary>
        /// Reads one character code from s starting at s.ptr without moving ptr; nUsed tells the
        /// caller how many bytes the code took.
        /// </summary>
        internal uint getCID(CRString s, int len, out int nUsed) {
            int c;
            CMapVectorEntry[] vec;

            vec = vector;
            // Identity: the code is two bytes, big-endian, so 0x12 0x34 gives CID 0x1234. With
            // fewer than two bytes it returns 0, but nUsed is still 2.
            if (vec == null) {
                nUsed = 2;
                if (len < 2) {
                    return 0;
                }
                return ((s[s.ptr] & 0xffu) << 8) + (s[1 + s.ptr] & 0xffu);
            }
            int i;
            // Each byte selects an entry at the current level. The first leaf ends the code, and
            // its CID is returned with nUsed set to the number of bytes read.
            for (i = 0; i < len; ++i) {
                c = s[i + s.ptr] & 0xff;
                if (!vec[c].isVector) {
                    nUsed = i + 1;
                    return vec[c].cid;
                }
                vec = vec[c].vector;
            }
            // The input ran out inside a multi-byte code, so all len bytes are reported as used
            // and CID 0 is returned.
            nUsed = i;
            return 0;
        }

        internal int getWMode() { return wMode; }

        internal string getCollection() { return collection; }
    }
}
