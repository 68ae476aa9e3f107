/*
 * Reads font metrics text passed to the BufferReader base and lazily scans its first lines for a
 * font name and a 256-entry table of glyph names indexed by character code. GetFontName and
 * GetGlyphNames both run ParseHeader on first use and share the cached fields and the isParsed
 * flag. ParseHeader walks the text one line at a time through SkipLine. It takes the name from a
 * header line and then either reuses the shared standard table or builds a table from per-code
 * entries. ThrowUnsupported always throws, and FromCursor builds an instance from a CharBuffer's
 * text.
 */
using System;
using System.Data;
using BinaryReading;
using Diagnostics2;
using StringTable;
using CharBuffers;
using RtcCPy5SRHyKJ7U6RXtt;

namespace FontMetrics
{
	internal class FontMetricsFile : BufferReader
	{
		private string fontName;

		private string[] glyphNames;

		/// <summary>
		/// Set after the first ParseHeader pass even when nothing was found, so later calls return
		/// the cached results, which may be null, without scanning again.
		/// </summary>
		private bool isParsed;

		private TextHelpers textHelpers;

		private TextHelpers Helpers
		{
			get
			{
				if (textHelpers == null)
				{
					textHelpers = new TextHelpers();
				}
				return textHelpers;
			}
		}

		private FontMetricsFile(string source, int size, bool flag)
			: base(source, size, flag)
		{
			fontName = null;
			glyphNames = null;
			isParsed = false;
		}

		internal static FontMetricsFile ThrowUnsupported(string fileName)
		{
			// Always throws; the return type only lets callers use it where a FontMetricsFile is
			// expected, and fileName is not read.
			throw new InvalidOperationException(StringLookup.Get(-502024860 ^ -502061840));
		}

		internal static FontMetricsFile FromCursor(CharBuffer buffer, int size)
		{
			return new FontMetricsFile(buffer.ToString(), size, false);
		}

		internal string GetFontName()
		{
			if (!isParsed)
			{
				ParseHeader();
			}
			return fontName;
		}

		private void ParseHeader()
		{
			// Declared outside the loops because the inner while condition assigns it.
			string nextLine = default(string);
			int lineCount = 1;
			string line = Data;
			// Scans at most 100 lines and stops early once both the name and the table are set, or
			// when line becomes null.
			while (lineCount <= 100 && line != null && (fontName == null || glyphNames == null))
			{
				if (fontName == null && line.StartsWith(StringLookup.Get(-1020070531 ^ -447788755 ^ 645681878)))
				{
					Helpers.TakeLeft(out var header, line, 255);
					// The search for the slash starts at index 9; with no slash the name stays
					// null and a later line may still supply it.
					int slash = header.IndexOf('/', 9);
					if (slash > -1)
					{
						string name = header.Substring(slash + 1);
						// Keeps only the first token after the slash.
						name = Helpers.NextToken(name, StringLookup.Get(-539393678 ^ -539485110));
						fontName = name;
					}
					line = SkipLine(line);
				}
				else if (glyphNames == null && line.StartsWith(StringLookup.Get(-1153479366 ^ -1153522778)))
				{
					// Assigns the shared table itself, not a copy.
					glyphNames = EncodingTables.StandardEncoding;
				}
				else if (glyphNames == null && line.StartsWith(StringLookup.Get(unchecked(1347148247 - -337286841) ^ 1684512332)))
				{
					// Codes that get no entry stay null.
					glyphNames = new string[256];
					for (int i = 0; i < 256; i++)
					{
						glyphNames[i] = null;
					}
					int j = 0;
					line = SkipLine(line);
					// Reads at most 300 entries; note that line holds all remaining text, so the
					// comparison is against the whole rest of the buffer, not a single line.
					while (j < 300 && line != null && (nextLine = SkipLine(line)) != null && line != StringLookup.Get(-693357650 >> 4 ^ -43377144))
					{
						int length;
						// Length of the current line including its break, capped at 255; for "65
						// /A\nrest" with nextLine "rest" this gives 6.
						if ((length = line.Length - nextLine.Length) > 255)
						{
							length = 255;
						}
						Helpers.TakeLeft(out var entry, line, length);
						CharBuffer cursor = new CharBuffer(entry);
						while (cursor.GetChar(cursor.Position) == ' ' || cursor.GetChar(cursor.Position) == '\t')
						{
							cursor.Position++;
						}
						// Entries matching the looked-up prefix hold a decimal code and a
						// slash-prefixed name; three characters are skipped past the prefix.
						if (cursor.ToString().StartsWith(StringLookup.Get(~1654322138 ^ -1654332637)))
						{
							cursor.Position += 3;
							while (cursor.GetChar(cursor.Position) == ' ' || cursor.GetChar(cursor.Position) == '\t')
							{
								cursor.Position++;
							}
							CharBuffer token = new CharBuffer(cursor.ToString().Substring(cursor.Position));
							while (token.GetChar(token.Position) >= '0' && token.GetChar(token.Position) <= '9')
							{
								token.Position++;
							}
							// Continues only when some character follows the digits.
							if (token.GetChar(token.Position) > '\0')
							{
								char saved = token.GetChar(token.Position);
								token.SetChar(token.Position, '\0');
								int charCode = TextHelpers.ParseLeadingInt(cursor.ToString().Substring(cursor.Position));
								// Codes of 256 or more are dropped, so the index below stays in
								// range.
								if (charCode < 256)
								{
									token.SetChar(token.Position, saved);
									cursor = new CharBuffer(token.ToString().Substring(token.Position));
									while (cursor.GetChar(cursor.Position) == ' ' || cursor.GetChar(cursor.Position) == '\t')
									{
										cursor.Position++;
									}
									// The name must start with a slash, which is not stored.
									if (cursor.GetChar(cursor.Position) == '/')
									{
										cursor.Position++;
										token = new CharBuffer(cursor.ToString().Substring(cursor.Position));
										// The name ends at the first space, tab or '\0'.
										while (token.GetChar(token.Position) > '\0' && token.GetChar(token.Position) != ' ' && token.GetChar(token.Position) != '\t')
										{
											token.Position++;
										}
										token.SetChar(token.Position, '\0');
										// A later entry for the same code overwrites an earlier
										// one; "65 /A" stores "A" at index 65.
										glyphNames[charCode] = token.ToString().Substring(0, token.Position);
									}
								}
							}
						}
						else if (Helpers.NextToken(entry, StringLookup.Get(unchecked(-745514869 - -694629418) ^ -50961499)) != null && Helpers.NextToken(null, StringLookup.Get(-557924822 ^ -557898990)) == StringLookup.Get(unchecked(-1429830548 + 749293158) ^ -680641078))
						{
							// A match here ends the table scan early.
							break;
						}
						j++;
						line = nextLine;
					}
				}
				else
				{
					line = SkipLine(line);
				}
				lineCount++;
			}
			isParsed = true;
		}

		/// <summary>
		/// Returns the text after the first break, with "\r\n" treated as one break. It never
		/// returns null; with no break it returns only the last character, so "abc" yields "c".
		/// </summary>
		private string SkipLine(string text)
		{
			int i;
			for (i = 0; i < text.Length - 1; i++)
			{
				if (text[i] == '\r' || text[i] == '\n')
				{
					i++;
					if (text[i] == '\n')
					{
						i++;
					}
					break;
				}
			}
			return text.Substring(i);
		}

		internal string[] GetGlyphNames()
		{
			if (!isParsed)
			{
				ParseHeader();
			}
			return glyphNames;
		}
	}
}
