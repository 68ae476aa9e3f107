/*
 * Base for character sources that link a parser to a parent argument and optional post-processing
 * callbacks. Its reading members return 0, false, null or the object itself until a subclass
 * overrides them, and Skip throws NotSupportedException.
 */
namespace Compression.Sources
{
	using System;
	using TXIDMeXHsrZEV38cDsC;
	using uOkefjXqD6SytI5kbdT;
	using Parsing;
	using Argument = RecordModels.Argument;
	using StringLookup = StringTable.StringLookup;

	internal class StreamSourceBase : StreamParser
	{
		protected PostProcessorCallbacks callbacks;
		protected Argument parentSource;

		public StreamSourceBase(Argument parent)
		{
			this.parentSource = parent;
			callbacks = null;
		}

		public StreamSourceBase()
		{
			callbacks = null;
		}

		/// <summary>
		/// Delegates node parsing to the parent argument given to the constructor.
		/// </summary>
		internal override NodeSource ParseNode()
		{
			return this.parentSource.GetNode();
		}

		public override uint GetChecksum()
		{
			return 0;
		}

		internal override int ReadChar()
		{
			return 0;
		}

		internal override int GetPosition()
		{
			return 0;
		}

		internal override int PeekChar()
		{
			return 0;
		}

		protected override bool IsEndOfStream()
		{
			return false;
		}

		internal virtual StreamParser CreateSource(uint offset, 
		bool hasLength, uint 
		length, Argument parent)
		{
			return null;
		}

		internal override StreamSourceBase ReadToken()
		{
			return this;
		}

		/// <summary>
		/// Replaces any earlier callbacks; subclasses such as WindowedStreamReader apply them to
		/// each char after a refill.
		/// </summary>
		public void ConfigureCallbacks(string key, int 
		objectNumber, int 
		generationNumber, int 
		keyLength)
		{
			callbacks = new PostProcessorCallbacks
			(key, objectNumber, generationNumber, keyLength);
		}

		internal virtual void Skip(int count)
		{
			throw new NotSupportedException
			(StringLookup.Get(unchecked(1992959779 
			- 
			-2018949166) ^ 
			-283038609));
		}
	}
}
