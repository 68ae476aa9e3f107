/*
 * Resolves CMaps by name and turns Unicode code points into byte-valued chars. GetCMap asks the
 * shared Instance's cache first and falls back to builtinLoader, and GetDefaultCMap passes it the
 * name that the static constructor set. The other members read or set per-instance state (writing
 * mode and identity flag) or map a name to a file path through the static Hashtable.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using CodeTables;
using RecentItemCache;
using Scanning;
using StringTable;

namespace FontEncoding
{
	partial class CMapCache
	{
		public CodeTable LookupCMap(string name)
		{
			return null;
		}

		/// <summary>
		/// Shared by EncodeUtf8 and EncodeUcs2BigEndian: takes a code point and a buffer, and
		/// returns the number of chars written, or 0 when nothing was written.
		/// </summary>
		internal delegate int CharEncoder(int u, StringBuilder buf);

		/// <summary>
		/// Treats the buffer's current Length as its capacity and overwrites from index 0, so the
		/// caller must size it first. Returns 0 if the sequence does not fit or the code point is
		/// above 0x10FFFF. Example: U+00E9 gives 0xC0+3 = 0xC3, then 0x80+0x29 = 0xA9, and returns
		/// 2.
		/// </summary>
		private static int EncodeUtf8(int codePoint, StringBuilder output)
		{
			int capacity = output.Length;
			if (codePoint <= 0x7F)
			{
				if (capacity < 1)
				{
					return 0;
				}
				output[0] = (char)codePoint;
				return 1;
			}
			if (codePoint <= 0x7FF)
			{
				if (capacity < 2)
				{
					return 0;
				}
				output[0] = (char)((0xC0 + (codePoint >> 6)) % 256);
				output[1] = (char)((0x80 + (codePoint & 0x3F)) % 256);
				return 2;
			}
			if (codePoint <= 0xFFFF)
			{
				if (capacity < 3)
				{
					return 0;
				}
				output[0] = (char)((0xE0 + (codePoint >> 12)) % 256);
				output[1] = (char)((0x80 + ((codePoint >> 6) & 0x3F)) % 256);
				output[2] = (char)((0x80 + (codePoint & 0x3F)) % 256);
				return 3;
			}
			if (codePoint <= 0x10FFFF)
			{
				if (capacity < 4)
				{
					return 0;
				}
				output[0] = (char)((0xF0 + (codePoint >> 18)) % 256);
				output[1] = (char)((0x80 + ((codePoint >> 12) & 0x3F)) % 256);
				output[2] = (char)((0x80 + ((codePoint >> 6) & 0x3F)) % 256);
				output[3] = (char)((0x80 + (codePoint & 0x3F)) % 256);
				return 4;
			}
			return 0;
		}

		/// <summary>
		/// Writes the high byte first, so 0x4E2D becomes 0x4E, 0x2D. Code points above 0xFFFF, or a
		/// buffer shorter than 2, return 0.
		/// </summary>
		private static int EncodeUcs2BigEndian(int codePoint, StringBuilder output)
		{
			int capacity = output.Length;
			if (codePoint <= 0xFFFF)
			{
				if (capacity < 2)
				{
					return 0;
				}
				output[0] = (char)(((codePoint >> 8) & 0xFF) % 256);
				output[1] = (char)((codePoint & 0xFF) % 256);
				return 2;
			}
			return 0;
		}

		internal Items.CacheEntry GetDefaultCMap()
		{
			return GetCMap(buildStamp);
		}

		/// <summary>
		/// The lookup goes through the shared Instance, not this object, and a miss loads the CMap
		/// from builtinLoader.
		/// </summary>
		private Items.CacheEntry GetCMap(string name)
		{
			Items.CacheEntry entry;
			if ((entry = Instance.TryGetCachedCMap(name)) == null)
			{
				entry = builtinLoader.Load(name);
			}
			return entry;
		}

		private Items.CacheEntry TryGetCachedCMap(string name)
		{
			Items.CacheEntry entry = cache2.FindEntry(name);
			if (entry != null)
			{
				entry.Touch();
			}
			return entry;
		}

		internal StreamReader OpenCMapStream(string name)
		{
			string path;
			StreamReader reader;
			// The as cast gives null both for an absent name and for a non-string value, and
			// either case returns null instead of a reader.
			if ((path = cache[name] as string) != null)
			{
				reader = new StreamReader(path);
			}
			else
			{
				reader = null;
			}
			return reader;
		}

		internal void ThrowUnsupported(string name)
		{
			throw new InvalidOperationException(StringLookup.GetString(-1144721337 ^ -1144757805));
		}

		internal Mapping.CacheEntry MapUnicode(string name, string key)
		{
			Mapping.CacheEntry entry = context.GetEntry(name, key);
			return entry;
		}

		/// <summary>
		/// Checks three table strings in turn. On no match it returns false and leaves scanMode
		/// unchanged.
		/// </summary>
		internal bool TrySetWritingMode(string mode)
		{
			if (mode == StringLookup.GetString(-1480388985 ^ -1480419085))
			{
				scanMode = ScanMode.Horizontal;
			}
			else if (mode == StringLookup.GetString(-308158317 ^ -308251117))
			{
				scanMode = ScanMode.Vertical;
			}
			else if (mode == StringLookup.GetString(555145057 ^ 555172331))
			{
				scanMode = ScanMode.Mixed;
			}
			else
			{
				return false;
			}
			return true;
		}

		internal void SetIdentityFlag(bool value)
		{
			this.isIdentity = value;
		}

		internal void ThrowUnsupportedFlag(bool value)
		{
			throw new InvalidOperationException(StringLookup.GetString(263273638 ^ 263302450));
		}

		internal int MapCharCode(string code)
		{
			return charMapper.GetCount(code);
		}

		internal ScanMode GetWritingMode()
		{
			return scanMode;
		}

		internal bool GetIdentityFlag()
		{
			return isIdentity;
		}

		internal bool IsValid()
		{
			return true;
		}

		static CMapCache()
		{
			cachedEntries = new Items.CacheEntry[4];
			builtinLoader = new ResourceCache();
			cache = new Hashtable();
			buildStamp = StringLookup.GetString(-1020070531 ^ -447788755 ^ 645671550);
			defaultInstance = null;
		}
	}
}
