/*
 * Decodes LZW-compressed bytes pulled from an inner source. Codes of 9 to 12 bits are read most
 * significant bit first; 256 clears the dictionary, and 257 or the end of input ends the data.
 * Each code expands into a small output buffer, which reads drain before the next code is decoded.
 * With a predictor type other than 1, reads and peeks go through a NestedDecoder built over this
 * decoder.
 */
namespace Compression.Lzw
{
	using Tokens;
	using p0u2Nj5nPDjRO6LUSHCi;
	using dSe2n65nMH4grVPkbE03;
	using Parsing;
	using TextHelpers = Diagnostics2.TextHelpers;
	using Defaults = DefaultValues.Defaults;
	using StringLookup = StringTable.StringLookup;

	internal class LzwDecoder : BitSourceBase
	{
		private TextHelpers tracer;
		private NestedDecoder predictor;
		private int earlyChange;
		private bool endReached;
		private int bitBuffer;
		private int bitCount;
		/// <summary>
		/// Dictionary entries: Line is the string length, Column the prefix code and Marker the
		/// last char; codes below 258 never get an entry.
		/// </summary>
		private Token[] table;
		private int nextCode;
		private int codeLength;
		private int previousCode;
		private int firstChar;
		private char[] output;
		private int outputLength;
		private int outputPosition;
		private bool firstCode;

		private TextHelpers Tracer
		{
			get
			{
				if (tracer == null)
					tracer = new TextHelpers();
				return tracer;
			}
		}

		public LzwDecoder(StreamParser source, int predictorType, int colors, int 
		bitsPerComponent, int columns, int earlyChange) : base(source)
		{
			table = new Token[4097];
			output = new char[4097];
			if (!(predictorType == 1))
			{
				predictor = new NestedDecoder(this, predictorType, colors, bitsPerComponent, columns);
			}
			else
			{
				predictor = null;
			}
			this.earlyChange = earlyChange;
			endReached = false;
			bitCount = 0;
			ResetTable();
		}

		internal override int ReadChar()
		{
			if (predictor != null)
			{
				return predictor.ReadDecoded();
			}
			 else
			{
				if (endReached)
				{
					return Defaults.EndOfStream;
				}
				if (!(outputPosition < outputLength))
				{
					if (!FillOutput())
					{
						return Defaults.EndOfStream;
					}
				}
				return output[outputPosition++];
			}
		}

		internal override int PeekChar()
		{
			if (predictor != null)
			{
				return predictor.PeekDecoded();
			}
			 else
			{
				if (endReached)
				{
					return Defaults.EndOfStream;
				}
				if (!(outputPosition < outputLength))
				{
					if (!FillOutput())
					{
						return Defaults.EndOfStream;
					}
				}
				return output[outputPosition];
			}
		}

		/// <summary>
		/// Reads decoded bytes directly, bypassing the predictor even when one is set.
		/// </summary>
		internal override int ReadCount()
		{
			if (endReached)
			{
				return Defaults.EndOfStream;
			}
			if (!(outputPosition < outputLength))
			{
				if (!FillOutput())
				{
					return Defaults.EndOfStream;
				}
			}
			return output[outputPosition++];
		}

		internal override void Rewind()
		{
			innerSource.Rewind();
			endReached = false;
			bitCount = 0;
			ResetTable();
		}

		private bool FillOutput()
		{
			int code, length;
			if (endReached)
			{
				return false;
			}
			while (true)
			{
				code = ReadCode();
				if (code == Defaults.EndOfStream ||
					 code == 257)
				{
					endReached = true;
					return false;
				}
				if (code != 256)
				{
					break;
				}
				ResetTable();
			}
			// Dictionary full: the table is restarted before this code is interpreted.
			if (!(nextCode < 4097))
			{
				Tracer.Trace
				(GetPosition(), StringLookup.Get
				(unchecked(-1934022256 + -1290970895) ^ 1070035145));
				ResetTable();
			}
			// Length of the entry to add: the previous string plus one char.
			length = outputLength + 1;
			if (code < 256)
			{
				output[0] = (char)code;
				outputLength = 1;
			}
			 else if (code < nextCode)
			{
				// Walks the prefix chain back to front. For example, an entry 258 for AB writes B
				// at index 1, follows its prefix to 65, and puts A at index 0.
				outputLength = table[code].Line;
				int index = outputLength - 1;
				int entry = code;
				for (; index > 0; index--)
				{
					output[index] = table[entry].
					Marker;
					entry = table[entry].Column;
				}
				output[0] = (char)entry;
			}
			 else if (code == nextCode)
			{
				// The code is not yet in the table. The previous string is still in output, so
				// appending its own first char yields the new string.
				output[outputLength] = (char)firstChar;
				outputLength++;
			}
			 else
			{
				Tracer.Trace
				(GetPosition(), StringLookup.Get
				(1485122322 ^ 
				1485101490));
				endReached = true;
				return false;
			}
			firstChar = output[0];
			// The first code after a reset has no previous string, so no entry is added.
			if (firstCode)
			{
				firstCode = false;
			}
			 else
			{
				table[nextCode].Line = length;
				table[nextCode].Column = 
				previousCode;
				table[nextCode].Marker = (char)firstChar;
				nextCode++;
				// Widens codes when the next code reaches 512, 1024 or 2048, or one code earlier
				// when earlyChange is 1.
				if (nextCode + earlyChange == 512)
				{
					codeLength = 10;
				}
				 else if (nextCode + earlyChange == 1024)
				{
					codeLength = 11;
				}
				 else if (nextCode + earlyChange == 2048)
				{
					codeLength = 12;
				}
			}
			previousCode = code;
			outputPosition = 0;
			return true;
		}

		private void ResetTable()
		{
			nextCode = 258;
			codeLength = 9;
			outputPosition = outputLength = 0;
			firstCode = true;
		}

		private int ReadCode()
		{
			int value;
			while (bitCount < codeLength)
			{
				if ((value = innerSource.ReadChar()) == Defaults.EndOfStream)
				{
					return Defaults.EndOfStream;
				}
				// Bits build up in bitBuffer one byte at a time; older bits drop off the top or
				// are masked away when a code is taken.
				bitBuffer = bitBuffer << 8 | value & 255;
				bitCount += 8;
			}
			// Takes the oldest codeLength unread bits; e.g. with 16 bits buffered, a 9-bit code
			// shifts right by 7 and masks with 511.
			int code = bitBuffer >> bitCount - codeLength & (1 << 
			codeLength) - 1;
			bitCount -= codeLength;
			return code;
		}

		internal override string GetFilterDescription(int level, string separator)
		{
			// Gives no description at a level below 2, when a predictor is set, or when the inner
			// source has none; an extra lookup string is added when earlyChange is 0.
			if (level < 2 || predictor != null)
			{
				return null;
			}
			string description;
			if ((description = innerSource.GetFilterDescription(level, separator
			)) == null)
			{
				return null;
			}
			description = 
			description + separator + 
			StringLookup.Get(unchecked(-(432335029)) 
			^ -432347729);
			if (earlyChange == 0)
			{
				description = description + 
				StringLookup.Get(-1153479366 ^ 
				-1153515564);
			}
			description = 
			description + StringLookup.Get(unchecked(-764463824 
			- 
			350797695) ^ 
			-1115191647);
			return description;
		}

		internal override bool CanRewind(bool force)
		{
			// Asks the inner source with force set to true, whatever value was passed in.
			return innerSource.CanRewind(true);
		}
	}
}
