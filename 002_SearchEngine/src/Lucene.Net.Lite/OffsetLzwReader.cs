/*
 * Reads raw bytes and ignores the predictor settings. Its stream is an OffsetStreamReader over the
 * source's inner stream, given the source's GetChecksum value as the offset, which for
 * WindowedStreamReader is its window start.
 */
namespace Compression.Unpacking
{
	using dSe2n65nMH4grVPkbE03;
	using Parsing;

	internal class OffsetLzwReader : BitSourceBase
	{
		public OffsetLzwReader(StreamParser source, int 
		predictor, int colors, int 
		bitsPerComponent, int columns) : base(source)
		{
			this.InnerStream = new Compression.OffsetStreams.OffsetStreamReader(source.InnerStream, source.GetChecksum());
		}

		internal override void Close()
		{
			InnerStream.Close();
		}

		internal override int ReadChar()
		{
			return InnerStream.ReadByte();
		}

		internal override int PeekChar()
		{
			return base.PeekChar();
		}
	}
}
