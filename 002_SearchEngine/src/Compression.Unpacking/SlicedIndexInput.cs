/*
 * Wraps a stream at a fixed start offset. Initialize resets the decoder state, seeks the stream to
 * that offset and builds the input buffer over it.
 */
namespace Compression.OffsetStreams
{
	using System.IO;
	using M9Mlwbye69nHW0hwmK8;

	internal class OffsetStreamReader : StreamWrapperBase
	{
		private uint offset;

		public OffsetStreamReader(Stream baseStream, uint startOffset) : base(baseStream)
		{
			this.offset = 0;
			this.offset = startOffset;
		}

		public void Initialize()
		{
			this.state = new STTAninqVHvWflU4CWV.DecoderState();
			this.innerStream.Position = offset;
			this.input = new aij2Tn8PGmr2ogmPSLr.InputBuffer
			(this.innerStream);
		}
	}
}
