/*
 * Maps Unicode code points to the byte sequence of an output encoding. A map is one of three
 * kinds: a user map that parse reads from a text file of hex entries, a resident map built from a
 * given range table, or a function map that hands each code point to a delegate. mapUnicode
 * binary-searches the range table and writes the matched code into the caller's buffer one byte
 * per char, most significant byte first. Entries longer than four bytes are stored separately in
 * eMaps. refCnt starts at 1 and is changed only by incRefCnt and decRefCnt.
 */
using System;
using System.IO;
using System.Text;

namespace Zallavio.Text.PDF.Accurate
{
	/// <summary>
	/// Code points start..end map to consecutive codes beginning at code, and each code is written
	/// as nBytes bytes.
	/// </summary>
	internal struct UnicodeMapRange
	{
		internal int start;
		internal int end;
		internal uint code;
		internal uint nBytes;

		public UnicodeMapRange(int start, int end, uint code, uint nBytes)
		{
			this.start = start;
			this.end = end;
			this.code = code;
			this.nBytes = nBytes;
		}
	}

	// An extended set of mappings, useful for one-to-many character
	// mappings.
	internal class UnicodeMapExt
	{
		const int maxExtCode = 16;
		internal int u;
		internal char[] code = new char[maxExtCode];
		internal uint nBytes;
	}



	internal class UnicodeMap
	{
		//-----------------------------------------------------------------
		internal UnicodeMapRange[] ranges;


		string encodingName;
		UnicodeMapKind kind;
		bool unicodeOut;
		/// <summary>
		/// Number of filled entries in ranges; the array itself may be longer after doubling.
		/// </summary>
		int len;
		UnicodeMapExt[] eMaps;
		int eMapsLen;
		int refCnt;//reference counter
		GlobalParams.UnicodeMapFunction func;


		ManagedHelper _managedHelp;
		ManagedHelper ManagedHelper
		{
			get
			{
				// Created on first access and kept for later calls.
				if (_managedHelp == null) _managedHelp = new ManagedHelper();
				return _managedHelp;
			}
		}

		/// <summary>
		/// Leaves ranges unset; parse allocates and fills it after calling this constructor.
		/// </summary>
		public UnicodeMap(string encodingNameA)
		{
			encodingName = encodingNameA;
			unicodeOut = false;
			kind = UnicodeMapKind.unicodeMapUser;
			len = 0;
			eMapsLen = 0;
			refCnt = 1;
		}

		public UnicodeMap(string encodingNameA, bool unicodeOutA, GlobalParams.UnicodeMapFunction funcA)
		{
			encodingName = encodingNameA;
			unicodeOut = unicodeOutA;
			kind = UnicodeMapKind.unicodeMapFunc;
			func = funcA;
			eMaps = null;
			eMapsLen = 0;
			refCnt = 1;
		}

		public UnicodeMap(string encodingNameA, bool unicodeOutA, UnicodeMapRange[] rangesA, int lenA)
		{
			encodingName = encodingNameA;
			unicodeOut = unicodeOutA;
			kind = UnicodeMapKind.unicodeMapResident;
			ranges = rangesA;
			len = lenA;
			eMaps = null;
			eMapsLen = 0;
			refCnt = 1;
		}


		//reference counting
		internal void decRefCnt() { refCnt--; }

		//called while getting cached unicode ------>match() [true]incRefCnt()
		internal bool match(String encodingNameA)
		{ return encodingNameA == encodingName; }



		internal void incRefCnt() { refCnt++; }




		//-----------------------------------------------------------------
		// UnicodeMap
		//------------------------------------------------------------------------

		// Create the UnicodeMap object by parsing a file <encodingNameA> in
		// the data directory.
		internal static UnicodeMap parse(String encodingNameA)
		{
			ManagedHelper mh = new ManagedHelper();

			StreamReader file;
			UnicodeMapRange range;
			UnicodeMapExt eMap;
			int size = 8;
			int eSize = 0;
			int line, i, x;
			String tok;
			String tok1;
			String tok2;
			String tok3;

			//tries to get the UnicodeMap file from the data path(working dir)
			file = GlobalParams.Instance.getUnicodeMapFile(encodingNameA);


			if ((null == file))
			{
				ManagedHelper.mError(-1, "Couldn't find unicodeMap file for the '%s' encoding", encodingNameA);
				return null;
			}

			UnicodeMap unicodeMap = new UnicodeMap(encodingNameA);
			size = 8;
			unicodeMap.ranges = new UnicodeMapRange[size];
			eSize = 0;

			line = 1;
			while ((tok = file.ReadLine()) != null)
			{
				//tokenize line, get first two tokens, and the rest of the line
				tok1 = mh.mStrTok(tok, " \t\r\n");
				// A line needs at least two tokens. With exactly two, such as "0041 41", the swap
				// below gives start = end = "0041" and code "41".
				if (tok1 != null && (tok2 = mh.mStrTok(null, " \t\r\n")) != null)
				{
					if ((tok3 = mh.mStrTok(null, " \t\r\n")) == null)
					{
						tok3 = tok2;
						tok2 = tok1;
					}

					// n counts bytes from the hex digits: "41" gives 1 and "c3a9" gives 2. Up to
					// four bytes goes into ranges; anything longer goes into eMaps.
					int n = tok3.Length / 2;
					if (n <= 4)// single-Unicode mapping
					{
						// The table doubles from 8 when it is full, so len always indexes a free
						// slot.
						if (unicodeMap.len == size)
						{
							size *= 2;
							unicodeMap.ranges = ManagedHelper.Resize(unicodeMap.ranges, size);

						}
						// UnicodeMapRange is a struct, so range is a copy; that is why it is
						// stored back into the array after it is filled.
						range = unicodeMap.ranges[unicodeMap.len];

						mh.mSScanF(tok1, "%x", out range.start);
						mh.mSScanF(tok2, "%x", out range.end);
						mh.mSScanF(tok3, "%x", out range.code);
						range.nBytes = (uint)n;
						unicodeMap.ranges[unicodeMap.len] = range;


						unicodeMap.len++;
					}
					else//multi-Unicode mapping
					{
						// Multi-byte entries are accepted only for a single code point, where the
						// start and end text is the same.
						if (tok2 == tok1) //ignore any entries!=start
						{
							if (unicodeMap.eMapsLen == eSize)
							{
								eSize += 16;
								unicodeMap.eMaps = (UnicodeMapExt[])ManagedHelper.Resize((object[])unicodeMap.eMaps, eSize);
							}
							eMap = unicodeMap.eMaps[unicodeMap.eMapsLen];
							mh.mSScanF(tok1, "%x", out eMap.u);
							for (i = 0; i < n; ++i)
							{
								// Each pair of hex digits becomes one char holding a byte value,
								// so "e28094" fills code[0..2] with 0xe2, 0x80 and 0x94.
								mh.mSScanF(tok3.Substring(i * 2), "%2x", out x);
								eMap.code[i] = (char)x;
							}
							eMap.nBytes = (uint)n;

							unicodeMap.eMapsLen++;
						}
						else
						{
							mh.mError(-1, "Bad line (%d) in unicodeMap file for the '%s' encoding", line, encodingNameA);
						}
					}
				}
				else
				{
					// Lines with fewer than two tokens, including blank lines, are reported and
					// skipped, and the line counter still advances.
					mh.mError(-1, "Bad line (%d) in unicodeMap file for the '%s' encoding", line, encodingNameA);
				}
				++line;
			}

			file.Close();

			return unicodeMap;
		}

		// Return the encoding name associated with this UnicodeMap.
		internal String getEncodingName()
		{
			return encodingName;
		}

		// True if this UnicodeMap is suitable for mapping 16-bit character
		// codes to Unicode.
		internal bool isUnicode()
		{
			return unicodeOut;
		}


		//from CharCodeToUnicode
		internal int mapUnicode(int u, StringBuilder buf)
		{

			if (kind == UnicodeMapKind.unicodeMapFunc)
			{
				return func(u, buf);
			}
			else
			{
				int a = 0;
				int b = len;

				// The binary search assumes ranges are sorted by ascending start and keeps a on an
				// entry whose start is at or below u. A u below the first start skips the search
				// and falls through to the single-char result.
				if (u >= ranges[a].start)
				{
					//binary search
					while (b - a > 1)
					{
						int m = (a + b) / 2;
						if (u >= ranges[m].start)
						{
							a = m;
						}
						else if (u < ranges[m].start)
						{
							b = m;
						}
					}
					if (u <= ranges[a].end)
					{
						int n = (int)ranges[a].nBytes;
						// Compares against the StringBuilder's current Length, so the caller must
						// set a large enough length first; if it is too short, nothing is written
						// and 0 is returned.
						if (n > buf.Length)
						{
							//the length of out buffer is too small
							return 0;
						}

						// Example: start 0x20, code 0x8140 and nBytes 2 with u = 0x22 give code
						// 0x8142, which is written as buf[0] = 0x81 and buf[1] = 0x42, and 2 is
						// returned.
						uint code = (uint)(ranges[a].code + (u - ranges[a].start));
						for (int i = n - 1; i >= 0; --i)
						{
							buf[i] = (char)(code & 0xff);
							code >>= 8;
						}
						return n;
					}
				}

				//0,255(x00~xff) valid, 65535(xffff) always valid in cmaps
				buf[0] = (char)u;

				return 1;

			}
		}
	}
}
