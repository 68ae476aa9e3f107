/*
 * Collects the characters drawn on each PDF page into a TextPage and, when the page ends, writes
 * that page's text to a caller-supplied TextWriter. The constructor builds one TextPage that is
 * reused for every page. startPage resets it from the graphics state, updateFont and drawChar feed
 * it font changes and glyph positions, and endPage groups the characters into blocks and dumps
 * them through outputFunc. Calls must therefore run startPage, then the drawing callbacks, then
 * endPage for each page. Most other graphics-state callbacks are empty, so paths, colours and
 * clipping leave the extracted text unchanged. The two comparers order TextBlocks by position
 * relative to the page's primary rotation.
 */
using System;
using System.IO;

using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
	/// <summary>
	/// Pairs a vector string with a one-character type tag; the constructor stores both exactly as
	/// given.
	/// </summary>
	internal struct UnicodeMapTableEntry
	{
		internal string vector;
		internal char type;

		public UnicodeMapTableEntry(string v, char t)
		{
			this.vector = v;
			this.type = t;
		}
	}


	internal class TextOutputDev
	{

		TextPage text;
		bool physLayout;
		bool rawOrder;
		bool ok;

		bool needClose;  // set if the file is opened by TextOutputDev

		//the StreamWriter Object to write the dumping text to
		TextWriter outputStream;
 
		//Function pointer, used to when the text is dumed to the outputstream
		internal delegate void TextOutputFunc(System.IO.TextWriter stream, string text, int len);
		/// <summary>
		/// Handed to TextPage.dump in endPage, so every piece of page text reaches the writer
		/// through this delegate; the constructor sets it to outputToFile.
		/// </summary>
		TextOutputFunc outputFunc;



		void KnownCompilerWarnings()
		{
			if (needClose)
			{ }
		}

		/// <summary>
		/// Ignores len and writes the whole string after removing every NUL character, so embedded
		/// '\0' values never reach the writer.
		/// </summary>
		private static void outputToFile(System.IO.TextWriter writer, string text, int len)
		{
			writer.Write(text.Replace("\0", ""));
		}

		//defition of default CTM
		double[] defCTM = new double[6];
		/// <summary>
		/// Inverse of defCTM, recomputed by setDefaultCTM each time the default matrix is set.
		/// </summary>
		double[] defICTM = new double[6];

		//-----------------------------------------------------------------------
		// TextOutputDev
		//------------------------------------------------------------------------

		public TextOutputDev(bool physLayoutA, bool rawOrderA, bool append, TextWriter writer)
		{
			text = null;

			physLayout = physLayoutA;
			rawOrder = rawOrderA;
			ok = true;

			//output file
			needClose = false;
			outputStream = writer;

			outputFunc = outputToFile;

			// The TextPage receives the raw-order flag here, and the same instance collects every
			// page in turn.
			text = new TextPage(rawOrderA);
		}


		//------------------------------------------------------------------------
		// get info about output device
		//------------------------------------------------------------------------

		internal bool isOk()
		{

			return ok;

		}



		//------------------------------------------------------------------------
		// some abstract methods
		//------------------------------------------------------------------------

		internal void clip(GfxState state)
		{
		}


		//----- initialization and control

		internal bool upsideDown()
		{
			return true;
		}



		//  start a page....
		internal void startPage(int pageNum, GfxState state)
		{
			// pageNum is not used; only the graphics state is passed on to start the new page.
			text.startPage(state);
		}


		internal void setDefaultCTM(double[] ctm)
		{
			int i;

			for (i = 0; i < 6; ++i)
				defCTM[i] = ctm[i];
			// Inverts the 2x3 affine matrix [a b c d e f]; det is the reciprocal of the
			// determinant ad - bc, and a zero determinant makes it infinite. Example: ctm =
			// [2,0,0,2,10,20] gives det = 0.25 and defICTM = [0.5,0,0,0.5,-5,-10], since (0*20 -
			// 2*10)*0.25 = -5 and (0*10 - 2*20)*0.25 = -10.
			double det = 1 / (defCTM[0] * defCTM[3] - defCTM[1] * defCTM[2]);
			defICTM[0] = defCTM[3] * det;
			defICTM[1] = -defCTM[1] * det;
			defICTM[2] = -defCTM[2] * det;
			defICTM[3] = defCTM[0] * det;
			defICTM[4] = (defCTM[2] * defCTM[5] - defCTM[3] * defCTM[4]) * det;
			defICTM[5] = (defCTM[1] * defCTM[4] - defCTM[0] * defCTM[5]) * det;
		}


		//----- update text state

		internal void updateAll(GfxState state)
		{
			// The font is the only state this device forwards, so a full update reduces to a font
			// update.
			updateFont(state);
		}

		internal void updateFont(GfxState state)
		{
			text.updateFont(state);
		}

		internal void updateStrokeOverprint(GfxState state)
		{
		}

		internal void updateFillOverprint(GfxState state)
		{
		}

		internal void updateStrokeOpacity(GfxState state)
		{
		}

		internal void updateFillOpacity(GfxState state)
		{
		}

		internal void updateBlendMode(GfxState state)
		{
		}

		internal void updateStrokeColor(GfxState state)
		{
		}

		internal void updateStrokeColorSpace(GfxState state)
		{
		}

		internal void updateFillColor(GfxState state)
		{
		}

		internal void updateFillColorSpace(GfxState state)
		{
		}

		internal void updateLineWidth(GfxState state)
		{
		}

		internal void updateMiterLimit(GfxState state)
		{
		}

		internal void updateLineCap(GfxState state)
		{
		}

		internal void updateLineJoin(GfxState state)
		{
		}

		internal void updateFlatness(GfxState state)
		{
		}

		internal void updateLineDash(GfxState state)
		{
		}

		//----- special access

		internal void drawLink(Link link, Catalog catalog)
		{
		}


		internal void dump()
		{
		}


		// Save text state.
		internal void saveState(GfxState state)
		{
		}


		internal void updateTextMat(GfxState state)
		{
		}


		internal void endTextObject(GfxState state)
		{
		}

		internal void updateCharSpace(GfxState state) { }

		internal void updateTextPos(GfxState state) { }


		internal void updateRender(GfxState state) { }

		internal void updateWordSpace(GfxState state) { }

		internal void updateHorizScaling(GfxState state) { }

		internal void updateRise(GfxState state) { }

		internal void beginStringOp(GfxState state) { }

		internal void endStringOp(GfxState state) { }

		internal void updateTextShift(GfxState state, double p)
		{ }

		internal void stroke(GfxState state) { }

		internal void fill(GfxState state)
		{ }
		internal void eoFill(GfxState state) { }

		internal bool needNonText()
		{
			return false;
		}




		internal void psXObject(PdfStream pdfStream, PdfStream pdfStream_2)
		{
			throw new InvalidOperationException("The method or operation is not implemented.");
		}


		#region -- Partialy implement ---


		internal void updateCTM(GfxState state, double p, double p_3, double p_4, double p_5, double p_6, double p_7)
		{
		}

		/// <summary>
		/// drawString is empty, so text reaches the TextPage only through drawChar.
		/// </summary>
		internal bool useDrawChar()
		{
			return true;
		}

		// Start a string.
		internal void beginString(GfxState state, CRString s)
		{
		}

		// Check if a non-Unicode font character can be interpreted as
		// Unicode.
		internal bool interpretType3Chars()
		{
			return false;
		}

		// Type 3 font characters that are 1.) not in a text object and 2.) not cached can be interpreted as Unicode.
		internal bool beginType3Char(GfxState state, double p, double p_3, double tdx, double tdy, uint code, int[] u, int uLen)
		{
			return false;
		}

		internal void endType3Char(GfxState state)
		{
		}

		// Draw one character (of <nBytes> bytes) from a string.  <x> and
		// <y> are in text space (i.e., same space as <dx> and <dy>), but
		// pre-transformed by the first two args to drawString().
		internal void drawChar(GfxState state, double x, double y, double dx, double dy, double originX, double originY, int c, int nBytes, int[] u, int uLen)
		{
			//add the char to the current page
			text.addChar(state, x, y, dx, dy, c, nBytes, u, uLen);
		}

		internal void drawString(GfxState state, CRString s)
		{
		}

		internal void endString(GfxState state) { }


		internal void eoClip(GfxState state)
		{ }



		// Restore text state.
		internal void restoreState(GfxState state)
		{
		}
		#endregion

		internal void Close()
		{
			// Closes the writer given to the constructor. endPage writes to that same writer, so
			// it must not run after Close.
			outputStream.Close();
		}

		//  end a page....
		internal void endPage()
		{
			// Finish the page before coalescing, and coalesce before dumping, because the dump
			// walks the blocks that coalesce builds. With no writer the page is still processed
			// but nothing is written.
			text.endPage();
			text.coalesce(physLayout);
			if (outputStream != null)
			{
				text.dump(outputStream, outputFunc, physLayout);
			}
		}

	}//TextOutputDev;

	/// <summary>
	/// Orders blocks along the page's x axis first, then y, both relative to primary rotation:
	/// rotation 0 sorts by xMin then yMin ascending; 1 by yMin ascending then xMax descending; 2 by
	/// xMax descending then yMin descending; 3 by yMax descending then xMax ascending. The rotation
	/// is read from blk1 only, so both blocks are expected to come from the same page.
	/// </summary>
	internal class TextBlockcmpXYPrimaryRot : System.Collections.IComparer
	{

		public int Compare(Object blk1O, Object blk2O)
		{
			TextBlock blk1 = blk1O as TextBlock;
			TextBlock blk2 = blk2O as TextBlock;
			double cmp = 0;

			// A rotation outside 0 to 3 leaves cmp at 0, so the two blocks compare as equal.
			switch (blk1.page.primaryRot)
			{
				case 0:
					if ((cmp = blk1.xMin - blk2.xMin) == 0)
						cmp = blk1.yMin - blk2.yMin;
					break;
				case 1:
					if ((cmp = blk1.yMin - blk2.yMin) == 0)
						cmp = blk2.xMax - blk1.xMax;
					break;
				case 2:
					if ((cmp = blk2.xMax - blk1.xMax) == 0)
						cmp = blk2.yMin - blk1.yMin;
					break;
				case 3:
					if ((cmp = blk2.yMax - blk1.yMax) == 0)
						cmp = blk1.xMax - blk2.xMax;
					break;
			}

			// Maps the double difference to -1, 0 or +1; casting it to int instead would turn gaps
			// smaller than 1 into 0.
			return (cmp < 0 ? -1 : cmp > 0 ? +1 : 0);
		}



	}//TextBlockcmpXYPrimaryRot

	/// <summary>
	/// Uses the other axis first: rotation 0 sorts by yMin then xMin ascending; 1 by xMax
	/// descending then yMin ascending; 2 by yMin descending then xMax descending; 3 by xMax
	/// ascending then yMax descending.
	/// </summary>
	internal class TextBlockcmpYXPrimaryRot : System.Collections.IComparer
	{
		public int Compare(Object blk1O, Object blk2O)
		{
			TextBlock blk1 = blk1O as TextBlock;
			TextBlock blk2 = blk2O as TextBlock;

			double cmp = 0;

			switch (blk1.page.primaryRot)
			{
				case 0:
					if ((cmp = blk1.yMin - blk2.yMin) == 0)
						cmp = blk1.xMin - blk2.xMin;
					break;
				case 1:
					if ((cmp = blk2.xMax - blk1.xMax) == 0)
						cmp = blk1.yMin - blk2.yMin;
					break;
				case 2:
					if ((cmp = blk2.yMin - blk1.yMin) == 0)
						cmp = blk2.xMax - blk1.xMax;
					break;
				case 3:
					if ((cmp = blk1.xMax - blk2.xMax) == 0)
						cmp = blk2.yMax - blk1.yMax;
					break;
			}

			return (cmp < 0 ? -1 : cmp > 0 ? +1 : 0);
		}



	}//TextBlockcmpYXPrimaryRot;
}
