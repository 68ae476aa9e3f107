/*
 * Decodes hexadecimal text into bytes, reading from the source held by the FilterStream base.
 * ReadDecodedByte skips characters that CharClassifier.xGUvYfe46w accepts, joins two digits into
 * one byte and stops at '>'. ReadByte calls it and counts the bytes read. The decoded byte stays
 * in currentByte and is returned again while it differs from the StreamConstants.rOiVggSrFK
 * marker. Reset rewinds the source and restores that marker and the end flag.
 */
using P6PdfIgRo11ebgQt9rU;
using O5LY5XdNf7dxfuTuRdy;
using wdRKb8gWy6EFi2EB8VQ;
using FldlHPTrhl4hjKKKODi;
using SZOT4jPDkQHNZFqDypg;
using gnMLrqOAF0BUoxnuZnM;

namespace AsciiHexFilters
{
    internal class AsciiHexDecodeStream
        : FilterStream
    {
        /// <summary>
        /// The log is created on first use, so a stream that never meets a bad digit never
        /// allocates one.
        /// </summary>
        private ErrorLog errorLog; private ErrorLog GetErrorLog() { errorLog ??= new ErrorLog(); return errorLog; }
        private int bytesRead;
        private int currentByte;
        private bool endOfData;

        public AsciiHexDecodeStream(
			StreamSource a)
			: base(a)
		{
            this.currentByte = StreamConstants.rOiVggSrFK;
			this.endOfData = false;
        }

        internal override int ReadByte()
		{
			int c = ReadDecodedByte();
			bytesRead++;
			return c;
		}

		internal override void Reset()
		{
			aSJDzO07MK.Reset();
			this.currentByte = StreamConstants.rOiVggSrFK;
			this.endOfData = false;
		}

		internal override int ReadDecodedByte()
		{
			if (currentByte != StreamConstants.rOiVggSrFK)
				return currentByte;

			if (endOfData)
			{
				currentByte = StreamConstants.rOiVggSrFK;
				return currentByte;
			}

			int a1, a2;

			do
			{
				a1 = aSJDzO07MK.ReadByte();
			}
			while (CharClassifier.xGUvYfe46w(a1));

			// A '>' before any digit ends the data without producing a byte.
			if (a1 == '>')
			{
				endOfData = true;
				currentByte = StreamConstants.rOiVggSrFK;
				return currentByte;
			}

			do
			{
				a2 = aSJDzO07MK.ReadByte();
			}
			while (CharClassifier.xGUvYfe46w(a2));


			// An odd number of digits pads the last byte with zero: '4' then '>' gives 0x40, which
			// is 64.
			if (a2 == '>')
			{
				endOfData = true;
				a2 = '0';
			}

			int b;

			// The first digit is the high nibble: "4F" gives (4 << 4) + 15 = 79.
			if (a1 >= '0' && a1 <= '9')
			{
                b = (a1 - '0') << 4;
            }
            else if (a1 >= 'A' && a1 <= 'F')
            {
                b = (a1 - 'A' + 10) << 4;
            }
            else if (a1 >= 'a' && a1 <= 'f')
            {
                b = (a1 - 'a' + 10) << 4;
            }
            else if (a1 == StreamConstants.rOiVggSrFK)
            {
                this.endOfData = true;
				b = 0;
            }
            else
            {
                // A character that is not a hex digit is logged and counts as zero.
                b = 0;
				GetErrorLog().YY4ZKw2lLh(dGUgtbNJ1yE(),Messages.galSThsmptl(125772),a1);
			}

			if (a2 >= '0' && a2 <= '9')
			{
				b += (a2 - '0');
			}
			else if (a2 >= 'A' && a2 <= 'F')
			{
				b += (a2 - 'A' + 10);
			}
			else if (a2 >= 'a' && a2 <= 'f')
			{
				b += (a2 - 'a' + 10);
			}
			else if (a2 == StreamConstants.rOiVggSrFK)
			{
				this.endOfData = true;
                b = 0;
			}
			else
			{
				// Here b keeps its high nibble, so the bad low digit counts as zero.
				GetErrorLog().YY4ZKw2lLh(dGUgtbNJ1yE(),Messages.galSThsmptl(125772),a2);
			}

            currentByte = b & 255;
			return currentByte;
		}

		internal override string ReadString(
			int  a,
            string b)
		{
			// A length below 2 returns null without reading the source.
			if (a < 2)
			{
				return null;
			}

            string c;

			if ((c = aSJDzO07MK.ReadString(a, b)) == null)
			{
				return null;
			}

			c += (b + Messages.galSThsmptl(125862));

			return c;
		}

		internal override bool HasMoreData(
			bool  a)
		{
			// The caller's flag is ignored and false is always passed on.
			return aSJDzO07MK.HasMoreData(false);
		}
    }
}
