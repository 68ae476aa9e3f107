/*
 * Serves characters from a window of a byte stream, starting at an offset and optionally capped at
 * a length. Bytes are pulled in chunks of up to 256, widened one by one to chars in a CharBuffer,
 * and optionally passed through the post-processing callbacks. The absolute position is the
 * chunk's stream offset plus the index inside the chunk.
 */
namespace Compression.Readers
{
	using System;
	using System.IO;
	using Compression.Sources;
	using Parsing;
	using CharBuffer = CharBuffers.CharBuffer;
	using Defaults = DefaultValues.Defaults;
	using Argument = RecordModels.Argument;

	internal class WindowedStreamReader : StreamSourceBase
	{
		private uint startOffset;
		private bool limitLength;
		private uint length;
		private int bufferPosition;
		private int bufferEnd;
		private int bufferStart;
		private CharBuffer buffer;
		private bool rewound;
		private int chunkSize;

		/// <summary>
		/// Gives a MemoryStream over the whole source. Any other stream is copied from offset 0 in
		/// 1 KB pieces, and its own position is restored afterwards. A MemoryStream is rewrapped
		/// read-only over its existing buffer, so the bytes are shared, not copied.
		/// </summary>
		private MemoryStream ToMemoryStream(Stream source)
		{
			if (source == null || !(source is MemoryStream))
			{
				long position = source.Position;
				MemoryStream copy = new MemoryStream(100000);
				source.Position = 0;
				byte[] chunk = new byte[1024];
				int read;
				while ((read = source.Read(chunk, 0, chunk.Length)
				) > 0)
				{
					copy.Write(chunk, 0, read);
				}
				copy.Position = 0;
				source.Position = position;
				return copy;
			}
			 else
			{
				return new MemoryStream(((MemoryStream)source).GetBuffer(), 
				0, Convert.ToInt32(source.Length), false, true);
			}
		}

		public WindowedStreamReader(Stream 
		stream, uint offset, bool hasLength, uint 
		length, Argument parent) : base(parent)
		{
			bufferPosition = 0;
			bufferEnd = 0;
			bufferStart = 0;
			buffer = new CharBuffer(0);
			chunkSize = 256;
			InnerStream = ToMemoryStream(stream);
			startOffset = offset;
			limitLength = hasLength;
			this.length = length;
			bufferPosition = bufferEnd = buffer.Position;
			bufferStart = (int)startOffset;
			rewound = false;
			InnerStream.Position = startOffset;
		}

		/// <summary>
		/// Returns the window start, which OffsetLzwReader uses as the offset to begin reading at.
		/// </summary>
		public override uint GetChecksum()
		{
			return startOffset;
		}

		internal override void Skip(int count)
		{
			// Moves the window start forward and empties the buffer so the next read refills; the
			// inner stream's position is not changed here.
			startOffset += (uint)count;
			bufferPosition = bufferEnd = buffer.Position;
			bufferStart = (int)startOffset;
		}

		internal override void Close()
		{
			base.Close();
			rewound = false;
		}

		internal override StreamParser CreateSource(uint offset, bool hasLength, 
		uint length, Argument parent)
		{
			MemoryStream copy = ToMemoryStream(InnerStream);
			return new WindowedStreamReader(copy, offset, hasLength, 
			length, parent);
		}

		internal override void Rewind()
		{
			rewound = true;
			bufferPosition = bufferEnd = buffer.Position;
			bufferStart = (int)startOffset;
			InnerStream.Position = startOffset;
			if (callbacks != null)
				callbacks.Reset();
		}

		internal override int ReadChar()
		{
			// The refill helper returns true when it loaded at least one char, so EndOfStream
			// comes back only when the buffer is used up and no more bytes could be read.
			if (bufferPosition >= bufferEnd && !IsEndOfStream())
			{
				return Defaults.EndOfStream;
			}
			 else
			{
				int value = buffer.GetChar(bufferPosition);
				bufferPosition++;
				return value;
			}
		}

		internal override int GetPosition()
		{
			return bufferStart + bufferPosition;
		}

		internal override int PeekChar()
		{
			if (bufferPosition >= bufferEnd && !IsEndOfStream())
			{
				return Defaults.EndOfStream;
			}
			 else
			{
				int value = buffer.GetChar(bufferPosition);
				return value;
			}
		}

		protected override bool IsEndOfStream()
		{
			// Advances the absolute offset past the chunk just consumed; e.g. bufferStart 0 after
			// a full chunk of 256 becomes 256.
			bufferStart += bufferEnd - buffer.Position;
			buffer.Position = 0;
			bufferPosition = bufferEnd = buffer.Position;
			if (limitLength && !(bufferStart < (long)(startOffset + length
			)))
			{
				return false;
			}
			int count;
			// Shortens the last chunk to the bytes left in the window: startOffset 0 and length
			// 300 give chunks of 256, then 44.
			if (limitLength && bufferStart + chunkSize > (long)(startOffset + length)
			)
			{
				count = (int)((long)(startOffset + length) - bufferStart);
			}
			 else
			{
				count = chunkSize;
			}
			byte[] bytes = new byte[count];
			count = InnerStream.Read(bytes, 0, count);
			for (int index = 0; index < count; index++)
			{
				buffer.Write((char)bytes[index]);
			}
			buffer.Position = 0;
			bufferEnd = count;
			if (!(bufferPosition < bufferEnd))
			{
				return false;
			}
			// Callbacks run over the whole chunk once, when it is loaded, so both peeks and reads
			// see the processed chars.
			if (callbacks != null)
			{
				for (int index = 0; index < bufferEnd; index++)
				{
					buffer.SetChar
					(index, callbacks.Process(buffer.GetChar(index)));
				}
			}
			return true;
		}

		/// <summary>
		/// A non-negative direction seeks to the absolute position. A negative one seeks that many
		/// bytes back from the end, e.g. 30 in a 1000-byte stream lands at 970.
		/// </summary>
		internal override void SetRange(int 
		position, int direction)
		{
			if (!(direction < 0))
			{
				InnerStream.Seek(position, SeekOrigin.Begin);
				bufferStart = position;
			}
			 else
			{
				InnerStream.Seek(-position, SeekOrigin.End);
				bufferStart = (int)InnerStream.Position;
			}
			bufferPosition = bufferEnd = buffer.Position;
		}
	}
}
