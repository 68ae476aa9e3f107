/*
 * Tokenizes PostScript-style syntax from one or more byte streams held as Arguments and read back
 * to back. Read pulls bytes and moves to the next Argument when the current one runs dry, while
 * Peek looks ahead only inside the current one. ReadObject skips white space and % comments, then
 * chooses a token type from the first byte: numbers, literal and hex strings, names, << >> [ ]
 * delimiters, or keywords including true, false and null. Malformed input is reported through a
 * lazily created tracer together with the current offset.
 */
using Arrays;
using CharBuffers;
using DefaultValues;
using Diagnostics2;
using Parsing;
using RecordModels;
using Sources;
using StringTable;

namespace PostScriptParsing
{
	class PostScriptLexer
	{
		/// <summary>
		/// Index into arguments of the Argument now being read; Read advances it.
		/// </summary>
		private int argumentIndex;
		private ArgumentArray arguments;
		private Argument current;
		/// <summary>
		/// Scratch buffer of 128 chars reused by every token; the string readers flush it into a
		/// string at the same 128 limit.
		/// </summary>
		private CharBuffer charBuffer;
		private TextHelpers tracer;

		/// <summary>
		/// The tracer is created only when the first diagnostic is reported.
		/// </summary>
		private TextHelpers Tracer
		{
			get
			{
				if (tracer == null) tracer = new TextHelpers();
				return tracer;
			}
		}

		/// <summary>
		/// Wraps the stream as the single Argument, stores a copy in the array and opens the stream
		/// for reading at index 0.
		/// </summary>
		public PostScriptLexer(ByteSource source, StreamParser stream)
		{
			charBuffer = new CharBuffer(128);
			current = Argument.FromStream(stream);
			arguments = new ArgumentArray(source);
			Argument copied;
			arguments.Add(current.copy(out copied));
			argumentIndex = 0;
			current.OpenStream();
		}

		public PostScriptLexer(ByteSource source, Argument argument)
		{
			charBuffer = new CharBuffer(128);
			// A stream Argument becomes a one-element array, while an array Argument is used as it
			// is. current is set and opened only when there is at least one element.
			if (argument.IsStream())
			{
				arguments = new ArgumentArray(source);
				Argument copied;
				arguments.Add(argument.copy(out copied));
			}
			else
			{
				arguments = argument.GetArray();
			}
			argumentIndex = 0;
			if (arguments.GetCount() > 0)
			{
				arguments.@get(argumentIndex, out current);
				current.OpenStream();
			}
		}

		/// <summary>
		/// Returns -1 only after the loop finds current closed. A stream that is merely exhausted
		/// is closed, released and replaced by the next Argument, so reading continues across
		/// stream boundaries.
		/// </summary>
		private int Read()
		{
			int ch = -1;
			while (!current.IsClosed() && (ch = current.ReadByte()) == -1)
			{
				current.CloseStream();
				current.Release();
				argumentIndex++;
				if (argumentIndex < arguments.GetCount())
				{
					arguments.@get(argumentIndex, out current);
					current.OpenStream();
				}
			}
			return ch;
		}

		/// <summary>
		/// Does not advance to the next Argument, so a lookahead at the end of one stream sees only
		/// what that stream's PeekByte reports.
		/// </summary>
		private int Peek()
		{
			if (current.IsClosed())
			{
				return -1;
			}
			return current.PeekByte();
		}

		/// <summary>
		/// The result is both returned and written to the out parameter. End of input yields
		/// Argument.CreateEnd.
		/// </summary>
		internal Argument ReadObject(out Argument result)
		{
			int ch;
			bool inComment = false;
			while (true)
			{
				if ((ch = Read()) == -1)
				{
					return result = Argument.CreateEnd();
				}
				// A comment runs until CR or LF, and the line break itself is then skipped as
				// white space.
				if (inComment)
				{
					if (ch == '\r' || ch == '\n')
						inComment = false;
				}
				else if (ch == '%')
				{
					inComment = true;
				}
				else if (!(Defaults.CharTypes[ch] == 1))
				{
					break;
				}
			}
			switch (ch)
			{
			case '-':
			case '.':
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
				{
					// Example "-12.5": the '-' sets negative, the digits build 12, the '.'
					// switches to real, 5 adds 0.5 at scale 0.1, and the sign gives -12.5. A
					// leading '.' starts the fraction at once.
					bool negative = false;
					bool isReal = false;
					int integer = 0;
					if (ch == '-')
					{
						negative = true;
					}
					else if (ch == '.')
					{
						isReal = true;
					}
					else
					{
						integer = ch - '0';
					}
					if (!isReal)
					{
						while (true)
						{
							ch = Peek();
							if (Defaults.IsDigit(ch))
							{
								Read();
								integer = (integer * 10) + (ch - '0');
							}
							else
							{
								if (ch == '.')
								{
									Read();
									isReal = true;
								}
								break;
							}
						}
					}
					if (!isReal)
					{
						if (negative)
							integer = -integer;
						result = Argument.FromInteger(integer);
						break;
					}
					double real = integer;
					double scale = 0.1;
					while (true)
					{
						// Inside the fraction a '-' is reported and consumed without changing the
						// value, and any other non-digit ends the number.
						ch = Peek();
						if (ch == '-')
						{
							Tracer.Trace(GetPosition(), StringLookup.GetString(~-1652855125 ^ 1652885440));
							Read();
						}
						else if (!Defaults.IsDigit(ch))
						{
							break;
						}
						else
						{
							Read();
							real += scale * (ch - '0');
							scale *= 0.1;
						}
					}
					if (negative)
						real = -real;
					result = Argument.FromReal(real);
					break;
				}
			case '(':
				{
					// depth starts at 1 for the opening parenthesis. Nested balanced parentheses
					// stay in the text, and only the matching ')' ends the string.
					charBuffer.Position = 0;
					int length = 0;
					int depth = 1;
					bool done = false;
					string text = null;
					do
					{
						int value = -1;
						ch = Read();
						if (ch == -1)
						{
							// End of input inside the string is reported, and the characters read
							// so far become the string.
							Tracer.Trace(GetPosition(), StringLookup.GetString(unchecked(-1227652580 + 1138432918) ^ -89191562));
							done = true;
						}
						else if (ch == '(')
						{
							depth++;
							value = ch;
						}
						else if (ch == ')')
						{
							if (--depth == 0)
							{
								done = true;
							}
							else
							{
								value = ch;
							}
						}
						else if (ch == '\\')
						{
							ch = Read();
							switch (ch)
							{
							case -1:
								Tracer.Trace(GetPosition(), StringLookup.GetString(1679939022 ^ 466485229 ^ 2146286823));
								done = true;
								break;
							// A backslash before LF, CR or CRLF is a line continuation, so value
							// stays -1 and nothing is written.
							case '\n':
								break;
							case '\r':
								if (Peek() == '\n')
								{
									Read();
								}
								break;
							case 'n':
								value = '\n';
								break;
							case 'r':
								value = '\r';
								break;
							case 't':
								value = '\t';
								break;
							case 'b':
								value = '\b';
								break;
							case 'f':
								value = '\f';
								break;
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
								// Reads up to three octal digits. Example "\101": 1, then 1*8+0 =
								// 8, then 8*8+1 = 65, which is 'A'.
								value = ch - '0';
								ch = Peek();
								if (ch >= '0' && ch <= '7')
								{
									Read();
									value = (value << 3) + (ch - '0');
									ch = Peek();
									if (ch >= '0' && ch <= '7')
									{
										Read();
										value = (value << 3) + (ch - '0');
									}
								}
								break;
							default:
								// Any other escaped character stands for itself, so "\(" adds '('
								// without changing depth.
								value = ch;
								break;
							}
						}
						else
						{
							value = ch;
						}
						if (value != -1)
						{
							// After 128 chars the buffer is appended to text and reused, so
							// strings of any length are kept in full.
							if (length == 128)
							{
								if (text == null)
									text = charBuffer.ToString();
								else
									text = text + charBuffer.ToString();
								charBuffer.Position = 0;
								length = 0;
							}
							charBuffer.Write((char)value);
							length++;
						}
					}
					while (!done);
					// Only the first length chars of the buffer belong to this string; anything
					// after them is left over from earlier use.
					if (text == null)
						text = charBuffer.ToString().Substring(0, length);
					else
						text = text + charBuffer.ToString().Substring(0, length);
					result = Argument.FromString(text);
					break;
				}
			case '/':
				{
					charBuffer.Position = 0;
					int length = 0;
					while (true)
					{
						ch = Peek();
						// A name ends at end of input or at any character whose class is not 0,
						// and that delimiter is not consumed.
						if (ch == -1 || Defaults.CharTypes[ch] != 0)
						{
							break;
						}
						Read();
						// "#xx" with two hex digits becomes one char, so "#20" gives a space. If
						// the first char after '#' is not hex, the '#' is kept as is.
						if (ch == '#')
						{
							int value = Peek();
							bool isHex = true;
							if (value >= '0' && value <= '9')
								ch = value - '0';
							else if (value >= 'A' && value <= 'F')
								ch = (value - 'A') + 10;
							else if (value >= 'a' && value <= 'f')
								ch = (value - 'a') + 10;
							else
								isHex = false;
							if (isHex)
							{
								Read();
								ch <<= 4;
								value = Read();
								if (value >= '0' && value <= '9')
									ch += value - '0';
								else if (value >= 'A' && value <= 'F')
									ch += (value - 'A') + 10;
								else if (value >= 'a' && value <= 'f')
									ch += (value - 'a') + 10;
								else
									Tracer.Trace(GetPosition(), StringLookup.GetString(-1400845753 ^ -1400808279));
							}
						}
						// Names are capped at 127 chars. Reaching the limit is reported and ends
						// the name.
						if (++length == 128)
						{
							Tracer.Trace(GetPosition(), StringLookup.GetString(unchecked(-1934022256 + -1290970895) ^ 1070011829));
							break;
						}
						charBuffer.Write((char)ch);
					}
					charBuffer.Truncate();
					result = Argument.FromName(charBuffer);
					break;
				}
			case '[':
			case ']':
				// Single-char delimiters are passed as keywords built from the shared buffer.
				charBuffer.SetChar(0, (char)ch);
				charBuffer.Length = 1;
				result = Argument.FromKeyword(charBuffer);
				break;
			case '<':
				ch = Peek();
				// "<<" is a dictionary keyword. Otherwise '<' opens a hex string that runs to '>'.
				if (ch == '<')
				{
					Read();
					charBuffer.SetChar(1, '<');
					charBuffer.SetChar(0, '<');
					charBuffer.Length = 2;
					result = Argument.FromKeyword(charBuffer);
				}
				else
				{
					charBuffer.Position = 0;
					int digits = 0;
					int length = 0;
					int value = 0;
					string text = null;
					while (true)
					{
						ch = Read();
						if (ch == '>')
						{
							break;
						}
						if (ch == -1)
						{
							Tracer.Trace(GetPosition(), StringLookup.GetString(1860793515 ^ 1860756469));
							break;
						}
						// White space between hex digits is ignored. A non-hex digit is reported
						// but still shifts the value.
						if (!(Defaults.CharTypes[ch] == 1))
						{
							value <<= 4;
							if (ch >= '0' && ch <= '9')
								value += ch - '0';
							else if (ch >= 'A' && ch <= 'F')
								value += (ch - 'A') + 10;
							else if (ch >= 'a' && ch <= 'f')
								value += (ch - 'a') + 10;
							else
								Tracer.Trace(GetPosition(), StringLookup.GetString(1652812997 >> 3 ^ 206694920), ch);
							// Each pair of digits makes one char, so "<48 65>" gives "He".
							if (++digits == 2)
							{
								if (length == 128)
								{
									if (text == null)
										text = charBuffer.ToString().Substring(0, 128);
									else
										text = text + charBuffer.ToString().Substring(0, 128);
									charBuffer.Position = 0;
									length = 0;
								}
								charBuffer.Write((char)value);
								length++;
								value = 0;
								digits = 0;
							}
						}
					}
					if (text == null)
						text = charBuffer.ToString().Substring(0, length);
					else
						text = text + charBuffer.ToString().Substring(0, length);
					// An odd final digit is padded with a zero nibble, so "<4>" gives the char
					// 0x40.
					if (digits == 1)
					{
						text = text + ((char)(value << 4)).ToString();
					}
					result = Argument.FromString(text);
				}
				break;
			case '>':
				ch = Peek();
				if (ch == '>')
				{
					Read();
					charBuffer.SetChar(1, '>');
					charBuffer.SetChar(0, '>');
					charBuffer.Length = 2;
					result = Argument.FromKeyword(charBuffer);
				}
				else
				{
					// A lone '>' is not valid outside a hex string and produces an error token.
					Tracer.Trace(GetPosition(), StringLookup.GetString(-1869632247 ^ -1869726999));
					result = Argument.CreateError();
				}
				break;
			case ')':
			case '{':
			case '}':
				// These characters cannot start a token here, so they are reported with the
				// character and turned into an error token.
				Tracer.Trace(GetPosition(), StringLookup.GetString(unchecked(-(-1099910140)) ^ 1099879410), ch);
				result = Argument.CreateError();
				break;
			default:
				{
					// Any other byte starts a keyword that takes regular characters up to the same
					// 127-char limit used for names.
					charBuffer.Position = 0;
					charBuffer.Write((char)ch);
					int length = 1;
					while (true)
					{
						ch = Peek();
						if (ch == -1 || Defaults.CharTypes[ch] != 0)
						{
							break;
						}
						Read();
						if (++length == 128)
						{
							Tracer.Trace(GetPosition(), StringLookup.GetString(-1875631097 ^ -1875526599));
							break;
						}
						charBuffer.Write((char)ch);
					}
					charBuffer.Truncate();
					// Testing the first char first means most keywords skip the full string
					// comparison. The null check compares the lowercased text.
					if (charBuffer.GetChar(0) == 't' && charBuffer.ToString() ==
						StringLookup.GetString(853634234 ^ 853608092))
					{
						result = Argument.FromBoolean(true);
					}
					else if (charBuffer.GetChar(0) == 'f' && charBuffer.ToString() ==
						StringLookup.GetString(~1654322138 ^ -1654352821))
					{
						result = Argument.FromBoolean(false);
					}
					else if (charBuffer.GetChar(0) == 'n' && charBuffer.ToString().ToLower() ==
						StringLookup.GetString(unchecked(-1429830548 + 749293158) ^ -680637778))
					{
						result = Argument.CreateNull();
					}
					else
					{
						result = Argument.FromKeyword(charBuffer);
					}
					break;
				}
			}
			return result;
		}

		internal int GetPosition()
		{
			// -1 means there is no open stream to report an offset from.
			return current.IsClosed() ? -1 : (int)current.GetOffset();
		}

		internal void Skip()
		{
			Read();
		}

		/// <summary>
		/// Consumes through LF, CR or a CRLF pair, so the next read starts on the following line.
		/// </summary>
		internal void SkipLine()
		{
			while (true)
			{
				int ch = Read();
				if (ch == -1 || ch == '\n')
				{
					return;
				}
				if (ch == '\r')
				{
					if (Peek() == '\n')
					{
						Read();
					}
					return;
				}
			}
		}

		internal StreamParser GetNextValue() =>
			current.IsClosed() ? null : current.GetStream();

		/// <summary>
		/// Passes origin 0 to Seek and moves only within the current Argument. Nothing happens when
		/// it is closed.
		/// </summary>
		internal void SeekTo(uint offset)
		{
			int origin = 0;
			if (!current.IsClosed())
				current.Seek((int)offset, origin);
		}

		internal static bool IsWhiteSpace(int ch)
		{
			// Guards the range so that -1 and values above 255 never index CharTypes.
			return ch >= 0 && ch <= 255 && Defaults.CharTypes[ch] == 1;
		}
	}
}
