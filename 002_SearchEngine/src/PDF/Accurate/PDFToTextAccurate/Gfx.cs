/*
 * Interprets PDF content streams one operator at a time, keeping a graphics and text state and
 * passing the text-relevant parts of it to a TextOutputDev. Each constructor sets up the resources
 * and a GfxState for a page or sub-page, then clips to the crop box if one is given. display
 * builds a Parser over the content, and go gathers operand objects until a command arrives. execOp
 * then looks the command up in the sorted opTab through findOp and calls its handler. Handlers
 * change the shared state and notify out_, and every text-showing operator goes through
 * doShowText. Form XObjects, annotation appearances and Type 3 glyph procedures run nested content
 * through display, saving and restoring parser, res, state and baseMatrix around it; formDepth
 * bounds how deep this goes.
 */
using System;
using Zallavio.Text.PDF.Accurate.Fonts;
using Zallavio.Text.PDF.Accurate.Streams;
using Zallavio.Text.PDF.Accurate.BuiltinFonts;
using Zallavio.Text.PDF.Accurate.BuiltinFonts.Data;
using Zallavio.Text.PDF.Accurate;
using Zallavio.Text.PDF.Accurate.GFXFunctions;
using Zallavio.Text.PDF.Accurate.CMap;

namespace Zallavio.Text.PDF.Accurate {
	/// <summary>
	/// A single instance owns one current parser, resource set and state, so nested content has to
	/// swap these fields out and put them back before the outer stream can continue.
	/// </summary>
	internal class Gfx {
        private ManagedHelper _managedHelp;

        private void KnownCompilerWarnings() {
            this.abortCheckCbk = false;
            this.abortCheckCbkData = false;
        }

        /// <summary>
        /// Creates the helper on first use and reuses it afterwards; the operator handlers report
        /// errors through it along with the parser position from getPos.
        /// </summary>
        private ManagedHelper ManagedHelper {
            get {
                if (this._managedHelp == null) this._managedHelp = new ManagedHelper();
                return this._managedHelp;
            }
        }

        /// <summary>
        /// Filled by CreateOps. findOp runs a binary search with ordinal comparison, so entries
        /// must stay sorted by name in ordinal order, or lookups will return null for operators
        /// that exist.
        /// </summary>
        Operator[] opTab;
        const int funcMaxInputs = 8;
        const int funcMaxOutputs = 32;

        internal const int gfxColorMaxComps = 32;
        /// <summary>
        /// Fixed-point scale for a colour component of 1.0; dblToCol multiplies by the same 65536.
        /// </summary>
        const int gfxColorComp1 = 65536;  

        /// <summary>
        /// Parser for the stream being interpreted now. display replaces it and sets it to null
        /// when done, so any nested caller saves it and restores it afterwards; getPos returns -1
        /// while it is null.
        /// </summary>
        Parser parser;
        /// <summary>
        /// Output device that receives every state change and every drawn string or character.
        /// </summary>
        TextOutputDev out_;
        XRef xref;
        /// <summary>
        /// True only when built by the sub-page constructor; finalize calls endPage only when this
        /// is false.
        /// </summary>
        bool subPage;
        /// <summary>
        /// Current resource set used for font, XObject and ExtGState lookups. Nested content saves
        /// this reference and assigns it back afterwards, so resources pushed for a form or glyph
        /// stop applying once that content ends.
        /// </summary>
        GfxResources res;
        GfxState state;
        /// <summary>
        /// Set by operators that change the font, text matrix, horizontal scaling or CTM. The next
        /// show operator calls out_.updateFont once and clears it, so several changes in a row
        /// cause only one font update.
        /// </summary>
        bool fontChanged;
        /// <summary>
        /// Clip mode left pending by W or W*. The clip is applied only by doEndPath at the next
        /// path-ending operator, which then resets this to clipNone.
        /// </summary>
        GfxClipType clip;
        /// <summary>
        /// Nesting count of BX/EX sections; while it is above zero, execOp skips unknown operators
        /// without logging them.
        /// </summary>
        int ignoreUndef;
        /// <summary>
        /// Nesting depth shared by form XObjects and Type 3 glyph procedures; nested content is
        /// skipped once the depth passes 20.
        /// </summary>
        int formDepth;
        /// <summary>
        /// When this flag is set and abortCheckCbkData is non-null, go leaves its loop at the first
        /// check made more than 10 update units after the previous one.
        /// </summary>
        bool abortCheckCbk;
        object abortCheckCbkData;
        /// <summary>
        /// Work counter. go adds 1 per operator and doShowText adds 10 per string byte; once it
        /// reaches 20000 go calls out_.dump and resets it to zero.
        /// </summary>
        int updateLevel;

        /// <summary>
        /// W only records the mode. The actual clip is taken from the current path by doEndPath
        /// when the next painting or n operator ends the path.
        /// </summary>
        void opClip(PdfObject[] args, int numArgs) {
            this.clip = GfxClipType.clipNormal;
        }
        void opEOClip(PdfObject[] args, int numArgs) {
            this.clip = GfxClipType.clipEO;
        }
        /// <summary>
        /// BT resets the text matrix to identity and the line and text positions to the origin,
        /// then tells the device. The font is marked changed because the text matrix affects how
        /// glyphs map to the page.
        /// </summary>
        void opBeginText(PdfObject[] args, int numArgs) {
            this.state.setTextMat(1, 0, 0, 1, 0, 0);
            this.state.textMoveTo(0, 0);
            this.out_.updateTextMat(this.state);
            this.out_.updateTextPos(state);
            this.fontChanged = true;
        }
        void opEndText(PdfObject[] args, int numArgs) {
            this.out_.endTextObject(this.state);
        }
        /// <summary>
        /// Tc character spacing is stored in state; doShowText adds it to every glyph advance.
        /// </summary>
        void opSetCharSpacing(PdfObject[] args, int numArgs) {
            this.state.setCharSpace(args[0].getNum());
            this.out_.updateCharSpace(this.state);
        }
        /// <summary>
        /// Tf looks up the font by resource name; an unknown name returns with the previous font
        /// and size left in place. args[1] is the font size.
        /// </summary>
        void opSetFont(PdfObject[] args, int numArgs) {
            GfxFont font;
            if ((font = res.lookupFont(args[0].getName())) == null) {
                return;
            }
            this.state.setFont(font, args[1].getNum());
            this.fontChanged = true;
        }
        /// <summary>
        /// TL only stores the leading. T*, ' and " subtract it from the line Y, and the device is
        /// not notified.
        /// </summary>
        void opSetTextLeading(PdfObject[] args, int numArgs) {
            this.state.setLeading(args[0].getNum());
        }
        void opSetTextRender(PdfObject[] args, int numArgs) {
            this.state.setRender(args[0].getInt());
            this.out_.updateRender(this.state);
        }
        /// <summary>
        /// Ts rise is used by doShowText as a baseline offset (0, rise), mapped through the text
        /// matrix before it is added to each glyph origin.
        /// </summary>
        void opSetTextRise(PdfObject[] args, int numArgs) {
            this.state.setRise(args[0].getNum());
            this.out_.updateRise(this.state);
        }
        void opSetWordSpacing(PdfObject[] args, int numArgs) {
            this.state.setWordSpace(args[0].getNum());
            this.out_.updateWordSpace(this.state);
        }
        /// <summary>
        /// Tz changes the horizontal scaling factor that doShowText multiplies horizontal advances
        /// by, and it changes glyph shape, so the font is marked changed.
        /// </summary>
        void opSetHorizScaling(PdfObject[] args, int numArgs) {
            this.state.setHorizScaling(args[0].getNum());
            this.out_.updateHorizScaling(this.state);
            this.fontChanged = true;
        }
        /// <summary>
        /// Td moves relative to the start of the current line, not to the current point. Example:
        /// line start (100,700) and Td 0 -12 give a new line start of (100,688).
        /// </summary>
        void opTextMove(PdfObject[] args, int numArgs) {
            double tx = this.state.getLineX() + args[0].getNum();
            double ty = this.state.getLineY() + args[1].getNum();
            this.state.textMoveTo(tx, ty);
            this.out_.updateTextPos(state);
        }
        /// <summary>
        /// TD behaves like Td but also sets leading to -ty, and it does this before ty is offset by
        /// the line Y. Example: TD 0 -14 sets leading to 14, so a following T* moves down 14 more.
        /// </summary>
        void opTextMoveSet(PdfObject[] args, int numArgs) {
            double tx = this.state.getLineX() + args[0].getNum();
            double ty = args[1].getNum();
            this.state.setLeading(-ty);
            ty += this.state.getLineY();
            this.state.textMoveTo(tx, ty);
            this.out_.updateTextPos(state);
        }
        /// <summary>
        /// Tm replaces the text matrix rather than multiplying it in, and it resets the position to
        /// the new matrix origin; the font is marked changed because glyph mapping changed.
        /// </summary>
        void opSetTextMatrix(PdfObject[] args, int numArgs) {
            this.state.setTextMat(args[0].getNum(), args[1].getNum(),
                      args[2].getNum(), args[3].getNum(), args[4].getNum(),
                      args[5].getNum());
            this.state.textMoveTo(0, 0);
            this.out_.updateTextMat(this.state);
            this.out_.updateTextPos(this.state);
            this.fontChanged = true;
        }
        /// <summary>
        /// T* keeps the line X and lowers the line Y by the leading. Example: line Y 700 and
        /// leading 14 give 686.
        /// </summary>
        void opTextNextLine(PdfObject[] args, int numArgs) {
            double tx = this.state.getLineX();
            double ty = this.state.getLineY() - this.state.getLeading();
            this.state.textMoveTo(tx, ty);
            this.out_.updateTextPos(this.state);
        }
        /// <summary>
        /// With no font set, Tj logs an error and draws nothing. A pending font change is sent
        /// before beginStringOp so the device sees the current font for the whole string.
        /// </summary>
        void opShowText(PdfObject[] args, int numArgs) {
            if (this.state.getFont() == null) {
                this.ManagedHelper.mError(this.getPos(), "No font in show");
                return;
            }
            if (this.fontChanged) {
                this.out_.updateFont(this.state);
                this.fontChanged = false;
            }
            this.out_.beginStringOp(this.state);
            this.doShowText(args[0].getString());
            this.out_.endStringOp(this.state);
        }
        /// <summary>
        /// Advances the current point over one string in one of three ways. If the font is Type 3
        /// and the device interprets Type 3 glyphs, each glyph procedure is run as nested content.
        /// If the device draws per character, each code is passed to drawChar. Otherwise the whole
        /// string is measured and passed to drawString once. Every path moves the current point by
        /// the total displacement, and each charges 10 work units per byte.
        /// </summary>
        void doShowText(CRString s) {
            GfxFont font;
            int wMode;
            double riseX = 0, riseY = 0;
            uint code;
            // Buffer for the CIDs of one code; getNextChar receives it by ref along with its
            // length as the capacity.
            int[] cids = new int[8];
            int n, uLen;
            double x, y, dx, dy, ox, oy, tdx, tdy, tox, toy;
            double originX = 0, originY = 0;
            double[] m = new double[6], m1 = new double[6];
            double[] mat;
            PdfObject charProc;
            Dict resDict;

            // Callers check for a null font before calling, so font is non-null here.
            font = this.state.getFont();            
            wMode = font.getWMode();
            // beginString and endString bracket the string only for devices that draw per
            // character.
            if (this.out_.useDrawChar()) {
                this.out_.beginString(this.state, s);
            }

            // Type 3 path: every glyph runs as a small content stream with its own CTM, built from
            // the text state.
            if (font.getType() == GfxFontType.fontType3 && this.out_.interpretType3Chars()) {
                // The CTM is copied into m so its values stay fixed while the per-glyph CTM
                // replaces it in the saved state below.
                mat = this.state.getCTM();                
                for (int i = 0; i < 6; ++i) m[i] = mat[i];
                mat = this.state.getTextMat();
                // m1 combines the linear parts of the text matrix and CTM, then of the font matrix
                // with that result, all computed in place.
                m1[0] = mat[0] * m[0] + mat[1] * m[2];
                m1[1] = mat[0] * m[1] + mat[1] * m[3];
                m1[2] = mat[2] * m[0] + mat[3] * m[2];
                m1[3] = mat[2] * m[1] + mat[3] * m[3];
                mat = font.getFontMatrix();
                m1[0] = mat[0] * m1[0] + mat[1] * m1[2];
                m1[1] = mat[0] * m1[1] + mat[1] * m1[3];
                m1[2] = mat[2] * m1[0] + mat[3] * m1[2];
                m1[3] = mat[2] * m1[1] + mat[3] * m1[3];
                // The combined matrix is scaled by the font size on all four entries, and by
                // horizontal scaling only on entries 0 and 2, the x components.
                m1[0] *= this.state.getFontSize();
                m1[1] *= this.state.getFontSize();
                m1[2] *= this.state.getFontSize();
                m1[3] *= this.state.getFontSize();
                m1[0] *= this.state.getHorizScaling();
                m1[2] *= this.state.getHorizScaling();
                // Turns the rise offset (0, rise) into a displacement through the text matrix, so
                // rise follows any rotation of the text.
                this.state.textTransformDelta(0, this.state.getRise(), out riseX, out riseY);
                originX = this.state.getCurX();
                originY = this.state.getCurY();

                // The line start is saved so textSetPos can put it back after each glyph. Later
                // line-relative moves such as Td and T* then keep measuring from the line origin
                // the string started on.
                double tOriginX = this.state.getLineX();
                double tOriginY = this.state.getLineY();
                // display sets this.parser to a new parser and then to null for each glyph
                // procedure, so the outer parser is saved here and restored after the loop.
                Parser oldParser = this.parser;

                // s2 is a copy with a ptr cursor. getNextChar returns n, the number of bytes used
                // by one code, which moves the cursor forward and reduces len until the string is
                // used up.
                CRString s2 = new CRString(s.ToString());
                int len = s.Length;
                while (len > 0) {
                    n = font.getNextChar(s2, len, out code,
                                         ref cids, cids.Length,
                                         out uLen, out dx, out dy,
                                         out ox, out oy);
                    // Advance in text space is width × size + Tc, plus Tw only for a one-byte
                    // space, and the result is then multiplied by horizontal scaling. Example:
                    // width 0.5, size 10, Tc 1, Tw 2 on a space give 8 before scaling.
                    dx = dx * this.state.getFontSize() + this.state.getCharSpace();
                    // Word spacing applies only when the code took exactly one byte and that byte
                    // is a space (32); multibyte codes never get it.
                    if (n == 1 && s2[s2.ptr] == ' ') {
                        dx += this.state.getWordSpace();
                    }
                    dx *= this.state.getHorizScaling();
                    dy *= this.state.getFontSize();
                    this.state.textTransformDelta(dx, dy, out tdx, out tdy);
                    // The glyph origin, with rise added, is mapped to device space and becomes the
                    // translation part of the glyph's CTM.
                    this.state.transform(originX + riseX, originY + riseY, out x, out y);
                    // State is saved before setCTM, so the glyph CTM and anything the glyph
                    // procedure changes are dropped by restoreState at the end of the iteration.
                    saveState();
                    this.state.setCTM(m1[0], m1[1], m1[2], m1[3], x, y);

                    // A true result from beginType3Char means the device has handled the glyph, so
                    // its procedure is not run; the origin still advances below.
                    if (!this.out_.beginType3Char(this.state, originX + riseX, originY + riseY, tdx, tdy, code, cids, uLen)) {
                        ((Gfx8BitFont)font).getCharProc(code, out charProc);
                        // The outer resources are saved and assigned back after the glyph, so
                        // glyph resources are never used by later glyphs or operators.
                        GfxResources oldRes = this.res;
                        if ((resDict = ((Gfx8BitFont)font).getResources())!=null) {
                            pushResources(resDict);
                        }
                        if (charProc.isStream()) {
                            // Glyph procedures share the form nesting limit: a procedure is run
                            // only while formDepth is at most 20. try/finally keeps the count
                            // correct if display throws; a skipped procedure still gets
                            // endType3Char.
                            if (this.formDepth <= 20) {
                                this.formDepth++;
                                try {
                                    display(ref charProc, false);
                                } finally {
                                    this.formDepth--;
                                }
                            }
                        } else {
                            this.ManagedHelper.mError(this.getPos(), "Missing or bad Type3 CharProc entry");
                        }
                        this.out_.endType3Char(this.state);

                        if (resDict!=null) {
                            popResources();
                        }
                        this.res = oldRes;
                        charProc.free();
                    }
                    
                    this.restoreState();
                    
                    // The origin moves by the transformed advance in user space, and the current
                    // point is placed there explicitly because the restored state holds the point
                    // from before the glyph.
                    originX += tdx;
                    originY += tdy;
                    this.state.moveTo(originX, originY);
                    this.state.textSetPos(tOriginX, tOriginY);
                    s2.ptr += n;
                    len -= n;
                }
                this.parser = oldParser;
            } else if (this.out_.useDrawChar()) {
                this.state.textTransformDelta(0, this.state.getRise(), out riseX, out riseY);
                CRString s2 = new CRString(s.ToString());
                int len = s.Length;
                while (len > 0) {
                    n = font.getNextChar(s2, len, out code,
                                         ref cids, cids.Length,
                                         out uLen, out dx, out dy,
                                         out ox, out oy);
                    // In vertical writing mode the advance runs along y: Tc and Tw are added to dy
                    // and horizontal scaling is not applied. In horizontal mode they are added to
                    // dx, which is then scaled.
                    if (wMode > 0) {
                        dx *= this.state.getFontSize();
                        dy = dy * this.state.getFontSize() + this.state.getCharSpace();
                        if (n == 1 && s2[s2.ptr] == ' ') {
                            dy += this.state.getWordSpace();
                        }
                    } else {
                        dx = dx * this.state.getFontSize() + this.state.getCharSpace();
                        if (n == 1 && s2[s2.ptr] == ' ') {
                            dx += this.state.getWordSpace();
                        }
                        dx *= this.state.getHorizScaling();
                        dy *= this.state.getFontSize();
                    }
                    this.state.textTransformDelta(dx, dy, out tdx, out tdy);
                    // The glyph origin offset (ox, oy) is scaled by font size and mapped through
                    // the text matrix, then passed to the device as tox/toy next to the advance.
                    ox *= this.state.getFontSize();
                    oy *= this.state.getFontSize();
                    this.state.textTransformDelta(ox, oy, out tox, out toy);
                    // The device gets the current point plus the rise offset as the glyph
                    // position, the code as an int, its byte count n and the decoded CIDs.
                    this.out_.drawChar(this.state, this.state.getCurX() + riseX, this.state.getCurY() + riseY, tdx, tdy, tox, toy, (int)code, n, cids, uLen);
                    // shift moves the current point by the transformed advance, so the next
                    // character starts where this one ends.
                    this.state.shift(tdx, tdy);
                    s2.ptr += n;
                    len -= n;
                }
            } else {                
                dx = dy = 0;
                CRString s2 = new CRString(s.ToString());
                int len = s.Length;
                int charsCt = 0;
                int spaceCt = 0;
                while (len > 0) {
                    n = font.getNextChar(s2, len, out code,
                                          ref cids, cids.Length,
                                          out uLen, out tdx, out tdy,
                                          out ox, out oy);
                    dx += tdx;
                    dy += tdy;
                    if (n == 1 && s2[s2.ptr] == ' ') {
                        ++spaceCt;
                    }
                    ++charsCt;
                    s2.ptr += n;
                    len -= n;
                }
                // The same vertical and horizontal split as the per-character path, applied to the
                // totals: spacing is multiplied by the character and space counts.
                if (wMode > 0) {
                    dx *= this.state.getFontSize();
                    dy = dy * this.state.getFontSize() + charsCt * this.state.getCharSpace() + spaceCt * this.state.getWordSpace();
                } else {
                    dx = dx * this.state.getFontSize() + charsCt * this.state.getCharSpace() + spaceCt * this.state.getWordSpace();
                    dx *= this.state.getHorizScaling();
                    dy *= this.state.getFontSize();
                }
                this.state.textTransformDelta(dx, dy, out tdx, out tdy);
                // drawString is called before shift, so the device sees the starting position of
                // the string.
                this.out_.drawString(this.state, s);
                this.state.shift(tdx, tdy);
            }
            if (this.out_.useDrawChar()) {
                this.out_.endString(this.state);
            }
            // Each byte of the string counts as 10 work units toward the dump threshold in go.
            this.updateLevel += 10 * s.Length;
        }
        private void popResources() {
        }
        /// <summary>
        /// Puts a new resource set in front of the current one, passing the current set as the
        /// parent argument. Callers save res beforehand and assign it back afterwards.
        /// </summary>
        private void pushResources(Dict resDict) {
            res = new GfxResources(xref, resDict, res);
        }

        /// <summary>
        /// The ' operator moves to the next line as T* does and then shows its string. The pending
        /// font update is sent before the move.
        /// </summary>
        void opMoveShowText(PdfObject[] args, int numArgs) {
            if (this.state.getFont() == null) {
                this.ManagedHelper.mError(this.getPos(), "No font in move/show");
                return;
            }
            if (this.fontChanged) {
                this.out_.updateFont(this.state);
                this.fontChanged = false;
            }
            double tx = this.state.getLineX();
            double ty = this.state.getLineY() - this.state.getLeading();
            this.state.textMoveTo(tx, ty);
            this.out_.updateTextPos(this.state);
            this.out_.beginStringOp(this.state);
            this.doShowText(args[0].getString());
            this.out_.endStringOp(this.state);
        }
        /// <summary>
        /// The " operator sets word spacing from args[0] and character spacing from args[1] before
        /// moving to the next line, so the string in args[2] is laid out with the new values.
        /// </summary>
        void opMoveSetShowText(PdfObject[] args, int numArgs) {
            if (this.state.getFont() == null) {
                this.ManagedHelper.mError(this.getPos(), "No font in move/set/show");
                return;
            }
            if (this.fontChanged) {
                this.out_.updateFont(this.state);
                this.fontChanged = false;
            }
            this.state.setWordSpace(args[0].getNum());
            this.state.setCharSpace(args[1].getNum());
            double tx = this.state.getLineX();
            double ty = this.state.getLineY() - this.state.getLeading();
            this.state.textMoveTo(tx, ty);
            this.out_.updateWordSpace(this.state);
            this.out_.updateCharSpace(this.state);
            this.out_.updateTextPos(this.state);
            this.out_.beginStringOp(this.state);
            this.doShowText(args[2].getString());
            this.out_.endStringOp(this.state);
        }
        /// <summary>
        /// TJ shows strings in order and treats numbers as position adjustments in thousandths of
        /// the font size. A positive number moves left, or down in vertical mode. Example: -250 at
        /// size 12 moves 3 units right. The absolute font size is used, so a negative size does not
        /// reverse the direction.
        /// </summary>
        void opShowSpaceText(PdfObject[] args, int numArgs) {
            if (this.state.getFont() == null) {
                this.ManagedHelper.mError(this.getPos(), "No font in show/space");
                return;
            }
            if (this.fontChanged) {
                this.out_.updateFont(this.state);
                this.fontChanged = false;
            }
            this.out_.beginStringOp(this.state);
            Array a;
            PdfObject obj;
            int wMode = (int)this.state.getFont().getWMode();
            a = args[0].getArray();
            for (int i = 0; i < a.getLength(); ++i) {
                a.get(i, out obj);
                if (obj.isNum()) {
                    if (wMode > 0) {
                        this.state.textShift(0, -obj.getNum() * 0.001 * Math.Abs(this.state.getFontSize()));
                    } else {
                        this.state.textShift(-obj.getNum() * 0.001 * Math.Abs(this.state.getFontSize()), 0);
                    }
                    // The device receives the raw array number with the state already shifted.
                    this.out_.updateTextShift(this.state, obj.getNum());
                } else if (obj.isString()) {
                    this.doShowText(obj.getString());
                } else {
                    // Elements that are neither numbers nor strings are logged and skipped; the
                    // rest of the array is still processed.
                    this.ManagedHelper.mError(this.getPos(), "Element of show/space array must be number or string");
                }
                obj.free();
            }
            this.out_.endStringOp(this.state);
        }		
        /// <summary>
        /// B only ends the path through doEndPath, which applies any pending clip. Nothing is sent
        /// to the device as a fill or stroke.
        /// </summary>
        void opFillStroke(PdfObject[] args, int numArgs) {
            this.doEndPath();
        }
        void doPatternFill(bool p) {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        /// <summary>
        /// The pending clip is applied only when a current point exists; normal and even-odd modes
        /// go to different device calls. clip is always reset and the path cleared afterwards, so a
        /// W with no path is dropped.
        /// </summary>
        void doEndPath() {
            if (this.state.isCurPt() && (uint)(int)this.clip!=0) {
                this.state.clip();
                if (this.clip == GfxClipType.clipNormal) {
                    this.out_.clip(this.state);
                } else {
                    this.out_.eoClip(this.state);
                }
            }
            this.clip = GfxClipType.clipNone;
            this.state.clearPath();
        }

        void opEOFillStroke(PdfObject[] args, int numArgs) {
            this.doEndPath();
        }
        void opBeginMarkedContent(PdfObject[] args, int numArgs) {
            
        }
        /// <summary>
        /// BI reads the inline image dictionary, hands the stream to doImage, then skips raw bytes
        /// until the pair 'E','I' or end of stream. The parser can then resume after the image data
        /// instead of parsing binary bytes as operators.
        /// </summary>
        void opBeginImage(PdfObject[] args, int numArgs) {
            PdfStream str;

            if ((str = this.buildImageStream())!=null) {
                doImage(null, str, true);
                
                int c1 = str.getBaseStream().getChar();
                int c2 = str.getBaseStream().getChar();
                // A two-byte sliding window: each step moves c2 into c1 and reads a new c2.
                // Example: for bytes "xEI" the window holds x,E and then E,I, where it stops.
                while ((c1 != 'E' || c2 != 'I') && c2 != Utils.EOF) 
                {
                    c1 = c2;
                    c2 = str.getBaseStream().getChar();
                }
            }
        }
        void doImage(object p, PdfStream str, bool p_3) {
        }
        /// <summary>
        /// Reads name/value pairs from the content stream into a new dictionary until the ID
        /// command. A key that is not a name is logged and dropped, and reading goes on with the
        /// next object.
        /// </summary>
        private PdfStream buildImageStream() {
            PdfObject imgDict = PdfObject.initDict(this.xref);
            PdfObject obj;
            parser.getObj(out obj);
            while (!obj.isCmd("ID") && !obj.isEOF()) {
                if (!obj.isName()) {
                    this.ManagedHelper.mError(this.getPos(), "Inline image dictionary key must be a name object");
                    obj.free();
                } else {
                    string key = obj.getName();
                    obj.free();
                    parser.getObj(out obj);
                    // Breaking out on an EOF value reaches the EOF check below, which returns
                    // null.
                    if (obj.isEOF() || obj.isError()) {
                        break;
                    }
                    imgDict.dictAdd(key, obj);
                }
                parser.getObj(out obj);
            }
            // When the stream ends before ID, no image stream is built and the caller skips the
            // image.
            if (obj.isEOF()) {
                this.ManagedHelper.mError(this.getPos(), "End of file in inline image");
                obj.free();
                imgDict.free();
                return null;
            }
            obj.free();

            // The image data is read from the parser's own stream, embedded in the content, and
            // addFilters is applied with the same dictionary.
            PdfStream str = new EmbedStream(parser.getStream(), imgDict, false, 0);
            str = str.addFilters(imgDict);
            return str;
        }

        void opEndMarkedContent(PdfObject[] args, int numArgs) {
            
        }

        void opMarkPoint(PdfObject[] args, int numArgs) {
            
        }
        void opBeginIgnoreUndef(PdfObject[] args, int numArgs) {
            ++this.ignoreUndef;
        }
        /// <summary>
        /// An unmatched EX is ignored, so the counter never goes below zero.
        /// </summary>
        void opEndIgnoreUndef(PdfObject[] args, int numArgs) {
            if (this.ignoreUndef > 0) --this.ignoreUndef;
        }
        void opSetStrokeColorSpace(PdfObject[] args, int numArgs) {
            
        }

        /// <summary>
        /// opBeginImage reads the image data through to EI, so an EI that reaches the dispatcher
        /// has no matching BI and is logged.
        /// </summary>
        void opEndImage(PdfObject[] args, int numArgs) {
            this.ManagedHelper.mError(this.getPos(), "Internal: got \'EI\' operator");
        }

        /// <summary>
        /// With no current point, f returns early and leaves any pending clip and the path in
        /// place.
        /// </summary>
        void opFill(PdfObject[] args, int numArgs) {
            if (!this.state.isCurPt()) {
                return;
            }
            this.doEndPath();
        }
        void opEOFill(PdfObject[] args, int numArgs) {
            this.doEndPath();
        }
        /// <summary>
        /// Do looks up the named XObject in the current resources and returns silently when
        /// lookupXObject fails. Image XObjects go to doImage only when the device asks for non-text
        /// content. Form XObjects run through doForm, and PostScript XObjects go to psXObject with
        /// their optional Level1 stream.
        /// </summary>
        void opXObject(PdfObject[] args, int numArgs) {           
            PdfObject xObj, xObj2, obj1, refObj;
            xObj = PdfObject.initNone();
            xObj2 = PdfObject.initNone();
            obj1 = PdfObject.initNone();
            refObj = PdfObject.initNone();

            if (!this.res.lookupXObject(args[0].getName(), ref xObj)) 
                return;
            // An XObject that is not a stream is logged and skipped.
            if (!xObj.isStream()) {
                Zallavio.Text.PDF.Accurate.ManagedHelper.mError(this.getPos(), "XObject '%s' is wrong type", args[0].getName());
                xObj.free();
                return;
            }
            xObj.streamGetDict().lookup("Subtype", out xObj2);
            if (xObj2.isName("Image")) {
                if (out_.needNonText()) {
                    res.lookupXObjectNF(args[0].getName(), refObj);
                    doImage(refObj, xObj.getStream(), false);
                    refObj.free();
                }
            } else if (xObj2.isName("Form")) {
                doForm(xObj);
            } else if (xObj2.isName("PS")) {
                xObj.streamGetDict().lookup("Level1", out obj1);
                out_.psXObject(xObj.getStream(),
                                obj1.isStream() ? obj1.getStream() : null);
            } else if (xObj2.isName()) {
                Zallavio.Text.PDF.Accurate.ManagedHelper.mError(this.getPos(), "Unknown XObject subtype '%s'", xObj2.getName());
            } else {
                this.ManagedHelper.mError(this.getPos(), "XObject subtype is missing or wrong type");
            }
            xObj2.free();
            xObj.free();
        }
        /// <summary>
        /// Runs a form XObject: returns at once when formDepth is above 20. A FormType other than
        /// absent or 1 is logged but the form is still processed. A BBox that is not an array skips
        /// the form. A missing Matrix means identity, and Resources is optional.
        /// </summary>
        void doForm(PdfObject str) {
            Dict dict;
            PdfObject obj, obj2;
            double[] matrix = new double[6];
            double[] bbox = new double[6];

            if (formDepth > 20) return;
            dict = str.streamGetDict();
            PdfObject obj1;
            Dict resDict;
            dict.lookup("FormType", out obj2);
            if (!obj2.isNull() && !(obj2.isInt() && obj2.getInt() == 1)) {
                this.ManagedHelper.mError(this.getPos(), "Unknown form type");
            }
            obj2.free();
            dict.lookup("BBox", out obj);
            if (!obj.isArray()) {
                this.ManagedHelper.mError(this.getPos(), "Bad form bounding box");
            } else {
                // Only the first four BBox entries are read; bbox has six slots but doForm1 uses
                // indexes 0 to 3.
                for (int i = 0; i < 4; ++i) {
                    obj.arrayGet(i, out obj1);
                    bbox[i] = obj1.getNum();
                    obj1.free();
                }
                obj.free();

                dict.lookup("Matrix", out obj);
                if (obj.isArray()) {
                    for (int i = 0; i < 6; ++i) {
                        obj.arrayGet(i, out obj1);
                        matrix[i] = obj1.getNum();
                        obj1.free();
                    }
                } else {
                    // A missing or non-array Matrix falls back to identity, so the form is drawn
                    // in the caller's coordinate space.
                    matrix[0] = 1;
                    matrix[1] = 0;
                    matrix[2] = 0;
                    matrix[3] = 1;
                    matrix[4] = 0;
                    matrix[5] = 0;
                }
                obj.free();

                dict.lookup("Resources", out obj);
                resDict = obj.isDict() ? obj.getDict() : null;
                // Depth is raised only around doForm1, so nested forms inside it see the higher
                // count.
                this.formDepth++;
                doForm1(str, resDict, matrix, bbox);
                this.formDepth--;
                obj.free();
            }
        }

        void opRestore(PdfObject[] args, int numArgs) {
            this.restoreState();
        }
        /// <summary>
        /// G sets the stroke colour space to DeviceGray, clears any stroke pattern and notifies the
        /// device of the space before the colour, whose single component is converted by dblToCol.
        /// </summary>
        void opSetStrokeGray(PdfObject[] args, int numArgs) {
            GfxColor color = new GfxColor(); 
            this.state.setStrokePattern(null);
            this.state.setStrokeColorSpace(new GfxDeviceGrayColorSpace());
            this.out_.updateStrokeColorSpace(this.state);
            color.c[0] = this.dblToCol(args[0].getNum());
            this.state.setStrokeColor(color);
            this.out_.updateStrokeColor(this.state);
        }
        /// <summary>
        /// Converts a 0..1 component to fixed point by multiplying by 65536 and truncating toward
        /// zero. Examples: 0.5 gives 32768, 1.0 gives 65536, 0.3 gives 19660.
        /// </summary>
        int dblToCol(double x) {
            return (int)(x * 65536);
        }
        void opSetLineCap(PdfObject[] args, int numArgs) {
            this.state.setLineCap(args[0].getInt());
            this.out_.updateLineCap(this.state);
        }
        /// <summary>
        /// K sets a DeviceCMYK stroke space and four components, with the same order of
        /// notifications as G.
        /// </summary>
        void opSetStrokeCMYKColor(PdfObject[] args, int numArgs) {
            GfxColor color = new GfxColor();
            this.state.setStrokePattern(null);
            this.state.setStrokeColorSpace(new GfxDeviceCMYKColorSpace());
            this.out_.updateStrokeColorSpace(this.state);
            for ( int i = 0; i < 4; ++i) {
                color.c[i] = this.dblToCol(args[i].getNum());
            }
            this.state.setStrokeColor(color);
            this.out_.updateStrokeColor(this.state);
        }
        void opSetMiterLimit(PdfObject[] args, int numArgs) {
            this.state.setMiterLimit(args[0].getNum());
            this.out_.updateMiterLimit(this.state);
        }

        void opSetStrokeColorN(PdfObject[] args, int numArgs) {

        }
        void opSetStrokeRGBColor(PdfObject[] args, int numArgs) {
            
        }
        void opCloseFillStroke(PdfObject[] args, int numArgs) {
            this.doEndPath();
        }
        void opCloseEOFillStroke(PdfObject[] args, int numArgs) {
            this.doEndPath();
        }

        void opImageData(PdfObject[] args, int numArgs) {
            this.ManagedHelper.mError(this.getPos(), "Internal: got \'ID\' operator");
        }
        /// <summary>
        /// Without a current point, S returns early and leaves the path and pending clip untouched.
        /// Otherwise the device strokes only if the path has segments, then doEndPath applies any
        /// pending clip and clears the path.
        /// </summary>
        void opStroke(PdfObject[] args, int numArgs) {
            if (!this.state.isCurPt()) {
                return;
            }
            if (this.state.isPath()) this.out_.stroke(state);
            doEndPath();
        }
        /// <summary>
        /// SC keeps the current stroke colour space and fills as many components as operands were
        /// given (the table allows up to four); unused slots keep the defaults of a new GfxColor.
        /// </summary>
        void opSetStrokeColor(PdfObject[] args, int numArgs) {
            GfxColor color = new GfxColor();
            this.state.setStrokePattern(null);
            for (int i = 0; i < numArgs; ++i) {
                color.c[i] = this.dblToCol(args[i].getNum());
            }
            this.state.setStrokeColor(color);
            this.out_.updateStrokeColor(this.state);
        }
        void opCurveTo(PdfObject[] args, int numArgs) {}
        /// <summary>
        /// cm multiplies the CTM by the operand matrix. The device receives the resulting state
        /// along with the six operands, and the font is marked changed because glyph mapping
        /// depends on the CTM.
        /// </summary>
        void opConcat(PdfObject[] args, int numArgs) {
            this.state.concatCTM(args[0].getNum(), args[1].getNum(),
                            args[2].getNum(), args[3].getNum(),
                            args[4].getNum(), args[5].getNum());
            this.out_.updateCTM(this.state, args[0].getNum(), args[1].getNum(),
                           args[2].getNum(), args[3].getNum(),
                           args[4].getNum(), args[5].getNum());
            this.fontChanged = true;
        }

        
        void opSetFillColorSpace(PdfObject[] args, int numArgs) {
            
        }

        void opSetDash(PdfObject[] args, int numArgs) {
           
        }
        void opSetCharWidth(PdfObject[] args, int numArgs) {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }
        void opSetCacheDevice(PdfObject[] args, int numArgs) {
            
        }

        void opSetFillGray(PdfObject[] args, int numArgs) {
            
        }

        /// <summary>
        /// gs looks up a named ExtGState dictionary; a failed lookup returns silently and a
        /// non-dictionary is logged. Then BM, ca (fill opacity), CA (stroke opacity), op and OP are
        /// applied, each only when present with a value of the expected type.
        /// </summary>
        void opSetExtGState(PdfObject[] args, int numArgs) {
            PdfObject obj1, obj2, obj3, resObj;
            GfxBlendMode mode = GfxBlendMode.gfxBlendNormal;
            bool haveFillOP;

            obj1 = PdfObject.initNone();
            obj2 = PdfObject.initNone();
            obj3 = PdfObject.initNone();
            resObj = PdfObject.initNone();

            if (!this.res.lookupGState(args[0].getName(), ref resObj)) {
                return;
            }
            if (!resObj.isDict()) {
                Zallavio.Text.PDF.Accurate.ManagedHelper.mError(getPos(), "ExtGState '%s' is wrong type", args[0].getName());
                resObj.free();
                return;
            }

            // transparency support: blend mode, fill/stroke opacity
            if (!(resObj.dictLookup("BM", out obj1)).isNull()) {
                if (this.state.parseBlendMode(obj1, mode)) {
                    this.state.setBlendMode(mode);
                    this.out_.updateBlendMode(this.state);
                } else {
                    this.ManagedHelper.mError(this.getPos(), "Invalid blend mode in ExtGState");
                }
            }
            obj1.free();
            if ((resObj.dictLookup("ca", out obj1)).isNum()) {
                this.state.setFillOpacity(obj1.getNum());
                this.out_.updateFillOpacity(this.state);
            }
            obj1.free();
            if ((resObj.dictLookup("CA", out obj1)).isNum()) {
                this.state.setStrokeOpacity(obj1.getNum());
                this.out_.updateStrokeOpacity(this.state);
            }
            obj1.free();

            // fill/stroke overprint
            if ((haveFillOP = (resObj.dictLookup("op", out obj1)).isBool())) {
                this.state.setFillOverprint(obj1.getBool());
                this.out_.updateFillOverprint(this.state);
            }
            obj1.free();
            if ((resObj.dictLookup("OP", out obj1)).isBool()) {
                this.state.setStrokeOverprint(obj1.getBool());
                this.out_.updateStrokeOverprint(this.state);
                if (!haveFillOP) {
                    this.state.setFillOverprint(obj1.getBool());
                    this.out_.updateFillOverprint(this.state);
                }
            }
            obj1.free();
            resObj.free();
        }

        void opClosePath(PdfObject[] args, int numArgs) {
            
        }
        /// <summary>
        /// i stores flatness truncated to an integer, so 1.9 becomes 1.
        /// </summary>
        void opSetFlat(PdfObject[] args, int numArgs) {
            this.state.setFlatness((int)args[0].getNum());
            this.out_.updateFlatness(this.state);
        }
        void opSetLineJoin(PdfObject[] args, int numArgs) {
            
        }

        void opSetFillCMYKColor(PdfObject[] args, int numArgs) {
            
        }      
        void opLineTo(PdfObject[] args, int numArgs) {
            
        }
        /// <summary>
        /// m sets the current point in state; opFill and opStroke check for it through isCurPt.
        /// </summary>
        void opMoveTo(PdfObject[] args, int numArgs) {
            this.state.moveTo(args[0].getNum(), args[1].getNum());
        }
        void opEndPath(PdfObject[] args, int numArgs) {
            this.doEndPath();
            
        }
        void opSave(PdfObject[] args, int numArgs) {
            this.saveState();
            
        }
        /// <summary>
        /// re builds a closed four-corner path from x, y, width and height. Example: 10 20 30 40
        /// goes (10,20), (40,20), (40,60), (10,60), then closes.
        /// </summary>
        void opRectangle(PdfObject[] args, int numArgs) {
            double x = args[0].getNum();
            double y = args[1].getNum();
            double w = args[2].getNum();
            double h = args[3].getNum();
            this.state.moveTo(x, y);
            this.state.lineTo(x + w, y);
            this.state.lineTo(x + w, y + h);
            this.state.lineTo(x, y + h);
            this.state.closePath();
        }
        void opSetFillRGBColor(PdfObject[] args, int numArgs) {
            
        }
        void opSetRenderingIntent(PdfObject[] args, int numArgs) {
            
        }
        void opCloseStroke(PdfObject[] args, int numArgs) {
            
        }

        /// <summary>
        /// sc keeps the current fill colour space, clears the fill pattern and converts each
        /// operand with dblToCol, like SC for stroking.
        /// </summary>
        void opSetFillColor(PdfObject[] args, int numArgs) {
            GfxColor color = new GfxColor();
            this.state.setFillPattern(null);
            for (int i = 0; i < numArgs; ++i) {
                color.c[i] = this.dblToCol(args[i].getNum());
            }
            this.state.setFillColor(color);
            this.out_.updateFillColor(this.state);
        }
        void opSetFillColorN(PdfObject[] args, int numArgs) {
           
        }

        void opShFill(PdfObject[] args, int numArgs) {
            
        }

        void opSetLineWidth(PdfObject[] args, int numArgs) {
            
        }

        void opCurveTo1(PdfObject[] args, int numArgs) {
            
        }
        void opCurveTo2(PdfObject[] args, int numArgs) {
            
        }

        /// <summary>
        /// Each entry gives the operator name, an operand count and expected operand types, and the
        /// handler. A non-negative count means exactly that many operands are used; a negative
        /// count means at most its absolute value. The table must stay sorted in ordinal order for
        /// findOp.
        /// </summary>
        private void CreateOps() {
            // SCN and scn declare up to 33 operands of number-or-name type, but go collects at
            // most maxArgs (8) operands before a command.
            this.opTab = new Operator[] {
                new Operator(
                	"\"", 3,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkString},
                    new GfxOperatorDelegate(opMoveSetShowText)),
                new Operator(
                	"'", 1,
                	new TchkType[] {TchkType.tchkString},
                    new GfxOperatorDelegate(opMoveShowText)),
                new Operator(
                	"B", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opFillStroke)),
                new Operator(
                	"B*", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEOFillStroke)),
                new Operator(
                	"BDC", 2,
                	new TchkType[] {TchkType.tchkName,TchkType.tchkProps},
                    new GfxOperatorDelegate(opBeginMarkedContent)),
                new Operator(
                	"BI", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opBeginImage)), 
                new Operator(
                	"BMC", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opBeginMarkedContent)),
                new Operator(
                	"BT", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opBeginText)),
                new Operator(
                	"BX", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opBeginIgnoreUndef)),
                new Operator(
                	"CS", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opSetStrokeColorSpace)),
                new Operator(
                	"DP", 2,
                	new TchkType[] {TchkType.tchkName,TchkType.tchkProps},
                    new GfxOperatorDelegate(opMarkPoint)),
                new Operator(
                	"Do", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opXObject)),
                new Operator(
                	"EI", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEndImage)), 
                new Operator(
                	"EMC", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEndMarkedContent)),
                new Operator(
                	"ET", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEndText)),
                new Operator(
                	"EX", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEndIgnoreUndef)),
                new Operator(
                	"F", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opFill)),
                new Operator(
                	"G", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetStrokeGray)),
                new Operator(
                	"ID", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opImageData)), 
                new Operator(
                	"J", 1,
                	new TchkType[] {TchkType.tchkInt},
                    new GfxOperatorDelegate(opSetLineCap)),
                new Operator(
                	"K", 4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetStrokeCMYKColor)),
                new Operator(
                	"M", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetMiterLimit)),
                new Operator(
                	"MP", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opMarkPoint)),
                new Operator(
                	"Q", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opRestore)),
                new Operator(
                	"RG", 3,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetStrokeRGBColor)),
                new Operator(
                	"S", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opStroke)), 
                new Operator(
                	"SC", -4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetStrokeColor)),
                new Operator(
                	"SCN", -33,
                	new TchkType[] {TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN},
                    new GfxOperatorDelegate(opSetStrokeColorN)),
                new Operator(
                	"T*", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opTextNextLine)),
                new Operator(
                	"TD", 2,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opTextMoveSet)),
                new Operator(
                	"TJ", 1,
                	new TchkType[] {TchkType.tchkArray},
                    new GfxOperatorDelegate(opShowSpaceText)),
                new Operator(
                	"TL", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetTextLeading)),
                new Operator(
                	"Tc", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetCharSpacing)),
                new Operator(
                	"Td", 2,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opTextMove)),
                new Operator(
                	"Tf", 2,
                	new TchkType[] {TchkType.tchkName,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFont)),
                new Operator(
                	"Tj", 1,
                	new TchkType[] {TchkType.tchkString},
                    new GfxOperatorDelegate(opShowText)),
                new Operator(
                	"Tm", 6,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,
                TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetTextMatrix)),
                new Operator(
                	"Tr", 1,
                	new TchkType[] {TchkType.tchkInt},
                    new GfxOperatorDelegate(opSetTextRender)),
                new Operator(
                	"Ts", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetTextRise)),
                new Operator(
                	"Tw", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetWordSpacing)),
                new Operator(
                	"Tz", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetHorizScaling)),
                new Operator(
                	"W", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opClip)),
                new Operator(
                	"W*", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEOClip)),
                new Operator(
                	"b", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opCloseFillStroke)),
                new Operator(
                	"b*", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opCloseEOFillStroke)),
                new Operator(
                	"c", 6,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,
                TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opCurveTo)),
                new Operator(
                	"cm", 6,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,
                TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opConcat)),
                new Operator(
                	"cs", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opSetFillColorSpace)),
                new Operator(
                	"d", 2,
                	new TchkType[] {TchkType.tchkArray,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetDash)),
                new Operator(
                	"d0", 2,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetCharWidth)),
                new Operator(
                	"d1", 6,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,
                TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetCacheDevice)),
                new Operator(
                	"f", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opFill)),
                new Operator(
                	"f*", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEOFill)),
                new Operator(
                	"g", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFillGray)),
                new Operator(
                	"gs", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opSetExtGState)),
                new Operator(
                	"h", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opClosePath)),
                new Operator(
                	"i", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFlat)),
                new Operator(
                	"j", 1,
                	new TchkType[] {TchkType.tchkInt},
                    new GfxOperatorDelegate(opSetLineJoin)),
                new Operator(
                	"k", 4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFillCMYKColor)),
                new Operator(
                	"l", 2,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opLineTo)),
                new Operator(
                	"m", 2,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opMoveTo)), 
                new Operator(
                	"n", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opEndPath)),
                new Operator(
                	"q", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opSave)), 
                new Operator(
                	"re", 4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opRectangle)),
                new Operator("rg", 3,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFillRGBColor)),
                new Operator(
                	"ri", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opSetRenderingIntent)),
                new Operator(
                	"s", 0,
                	new TchkType[] {TchkType.tchkNone},
                    new GfxOperatorDelegate(opCloseStroke)),
                new Operator(
                	"sc", -4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetFillColor)),
                new Operator(
                	"scn", -33,
                	new TchkType[] {TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,TchkType.tchkSCN,
                TchkType.tchkSCN},
                    new GfxOperatorDelegate(opSetFillColorN)),
                new Operator(
                	"sh", 1,
                	new TchkType[] {TchkType.tchkName},
                    new GfxOperatorDelegate(opShFill)),
                new Operator(
                	"v", 4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opCurveTo1)),
                new Operator(
                	"w", 1,
                	new TchkType[] {TchkType.tchkNum},
                    new GfxOperatorDelegate(opSetLineWidth)),
                new Operator(
                	"y", 4,
                	new TchkType[] {TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum,TchkType.tchkNum},
                    new GfxOperatorDelegate(opCurveTo2))
            };
        }


        /// <summary>
        /// CTM of the page, or of the form currently running, as a reference frame. drawAnnot maps
        /// annotation corners through it, and doForm1 saves it, replaces it and restores it around
        /// each form.
        /// </summary>
        double[] baseMatrix = new double[6];
        /// <summary>
        /// Most operands go keeps for one command; more are logged and dropped as they arrive.
        /// </summary>
        int maxArgs=8;
        int debugCount = 0;
        int ggg = 0;
        /// <summary>
        /// Page constructor: builds the operator table and a root resource set. It creates state
        /// from the DPI, page box, rotation and the device's upside-down flag, starts the page on
        /// the device, gives it the default CTM and all state, and records that CTM as baseMatrix.
        /// </summary>
        public Gfx(XRef xrefA,  TextOutputDev outA, int pageNum, Dict resDict, double hDPI, double vDPI, PDFRectangle box, PDFRectangle cropBox, int rotate) {
            CreateOps();
			this.xref = xrefA;
			this.subPage = false;
            this.res = new GfxResources(xref, resDict, null);
            this.out_ = outA;
            this.state = new GfxState(hDPI, vDPI, box, rotate, this.out_.upsideDown()?true:false);
            this.fontChanged = false;
            this.clip = GfxClipType.clipNone;
            this.ignoreUndef = 0;

            this.out_.startPage(pageNum, this.state);
            this.out_.setDefaultCTM(this.state.getCTM());
            this.out_.updateAll(this.state);
            for (int i = 0; i < 6; ++i) {
                this.baseMatrix[i] = this.state.getCTM()[i];
            }

            this.formDepth = 0;

            // A crop box becomes a rectangle clip on both state and device. The path is then
            // cleared so the rectangle is not picked up by the first path in the content.
            if (cropBox!=null) {
                this.state.moveTo(cropBox.x1, cropBox.y1);
                this.state.lineTo(cropBox.x2, cropBox.y1);
                this.state.lineTo(cropBox.x2, cropBox.y2);
                this.state.lineTo(cropBox.x1, cropBox.y2);
                this.state.closePath();
                this.state.clip();
                this.out_.clip(this.state);
                this.state.clearPath();
            }
        }

        /// <summary>
        /// Sub-page constructor: fixed 72 DPI, no rotation, not upside down. It does not call
        /// startPage or updateAll, and subPage is set so finalize does not end a page.
        /// </summary>
        public Gfx(XRef xrefA,  TextOutputDev outA, Dict resDict, PDFRectangle box, PDFRectangle cropBox) {
            CreateOps();      
			this.xref = xrefA;
			this.subPage = true;
            this.res = new GfxResources(xrefA, resDict, null);
            this.out_ = outA;
            this.state = new GfxState(72, 72, box, 0, false);
            this.fontChanged = false;
            this.clip = GfxClipType.clipNone;
            this.ignoreUndef = 0;
            for (int i = 0; i < 6; ++i) {
                this.baseMatrix[i] = this.state.getCTM()[i];
            }

            this.formDepth = 0;

            if (cropBox!=null) {
                this.state.moveTo(cropBox.x1, cropBox.y1);
                this.state.lineTo(cropBox.x2, cropBox.y1);
                this.state.lineTo(cropBox.x2, cropBox.y2);
                this.state.lineTo(cropBox.x1, cropBox.y2);
                this.state.closePath();
                this.state.clip();
                this.out_.clip(this.state);
                this.state.clearPath();
            }
        }

        /// <summary>
        /// The device sees the state being saved before state.save returns the new current state;
        /// restoreState notifies in the opposite order, after the switch.
        /// </summary>
        internal void saveState() {
            this.out_.saveState(this.state);
            this.state = this.state.save();
        }

        /// <summary>
        /// Checks that content is a stream or an array made only of streams; anything else is
        /// logged with position -1 and nothing runs. It then parses the whole object, runs go, and
        /// leaves parser null, so nested callers must restore their own parser.
        /// </summary>
        internal void display(ref PdfObject obj, bool topLevel) {
            PdfObject obj2 = PdfObject.initNone();

            if (obj.isArray()) {
                for (int i = 0; i < obj.arrayGetLength(); ++i) {
                    obj.arrayGet(i, out obj2);
                    if (!obj2.isStream()) {
                        this.ManagedHelper.mError(-1, "Unexpected page content");
                        obj2.free();
                        return;
                    }
                    obj2.free();
                }
            } else if (!obj.isStream()) {
                this.ManagedHelper.mError(-1, "Unexpected page content");
                return;
            }
            // The Lexer receives the object itself, stream or array, so an array of streams is
            // read as one continuous content sequence.
            this.parser = new Parser(xref, new Lexer(xref, obj), false);
            this.go(topLevel);
            this.parser = null;
        }

        /// <summary>
        /// The previous state is restored first and the device is then given the restored state.
        /// </summary>
        internal void restoreState() {
            this.state = this.state.restore();
            this.out_.restoreState(this.state);
        }

        /// <summary>
        /// Main interpretation loop. Non-command objects collect as operands. A command runs
        /// through execOp, after which the command and its operands are freed and the operand count
        /// resets. StreamNotProcessedException from a handler is caught, so a failing operator does
        /// not stop the rest of the stream.
        /// </summary>
        private void go(bool topLevel) {
            PdfObject obj = PdfObject.initNone();
            PdfObject[] args = new PdfObject[this.maxArgs];
            int numArgs, i;
            int lastAbortCheck;

            // The work counter and abort check start from zero for every stream, including nested
            // ones.
            this.updateLevel = lastAbortCheck = 0;
           
            numArgs = 0;
            this.parser.getObj(out obj);
            while (!obj.isEOF()) {
                if (obj.isCmd()) 
                {
                    DebugLog.WriteMesg(obj.getCmd());
                    DebugLog.WriteMesg("\r\n");
                    try
                    {
                        debugCount++;
                        this.execOp(obj, args, numArgs);

                    }
                    catch (Zallavio.Text.PDF.Accurate.Streams.StreamNotProcessedException)
                    {
                        
                    }                   
                    obj.free();
                    for (i = 0; i < numArgs; ++i) args[i].free();
                    numArgs = 0;
                    // Every 20000 work units the device is asked to dump what it has collected so
                    // far.
                    if (++this.updateLevel >= 20000) {
                        this.out_.dump();
                        this.updateLevel = 0;
                    }
                    if (this.abortCheckCbk) {
                        if (this.updateLevel - lastAbortCheck > 10) {
                            if (this.abortCheckCbkData != null) {
                                break;
                            }
                            lastAbortCheck = this.updateLevel;
                        }
                    }
                } else if (numArgs < this.maxArgs) {
                    // Operands past maxArgs are logged and dropped one by one; the command that
                    // follows still runs with the first eight.
                    args[numArgs++] = obj;
                } else {
                    this.ManagedHelper.mError(this.getPos(), "Too many args in content stream");
                    obj.free();
                }
                this.parser.getObj(out obj);
            }
            obj.free();

            // Operands left after the last command have no operator and are logged and freed.
            if (numArgs > 0) {
                this.ManagedHelper.mError(this.getPos(), "Leftover args in content stream");
                for (i = 0; i < numArgs; ++i) args[i].free();
            }

            // Only the outermost call does the final dump, and only when work was counted since
            // the last periodic dump.
            if (topLevel && this.updateLevel > 0) {
                this.out_.dump();
            }
        }

        /// <summary>
        /// Finds the operator and fits the operands to its table entry. Unknown names are logged
        /// only outside BX/EX. For a fixed count, too few operands is an error and extra leading
        /// operands are skipped. For a variable count, more than the maximum is an error. The
        /// handler receives the operands from the first used one onward.
        /// </summary>
        void execOp(PdfObject cmd, PdfObject[] args, int numArgs) {
            Operator op;
            string name;
            int i, j;

            i = 0;
            name = cmd.getCmd();
            if ((op = this.findOp(name)) == null) {
                if (this.ignoreUndef == 0)
                    Zallavio.Text.PDF.Accurate.ManagedHelper.mError(this.getPos(), "Unknown operator '%s'" + name, name);
                return;
            }

            i = 0;
            if (op.numArgs >= 0) {
                if (numArgs < op.numArgs) {
                    this.ManagedHelper.mError(this.getPos(), "Too few (%d) args to '%s' operator", numArgs, name);
                    return;
                }
                // Extra operands are dropped from the front, keeping the last ones. Example: Tf
                // with three operands sets i to 1 and numArgs to 2, so args[1] and args[2] are
                // used.
                if (numArgs > op.numArgs) {
                    
                    i += (numArgs - op.numArgs);
                    numArgs = op.numArgs;
                }
            } else {
                if (numArgs > -op.numArgs) {
                    this.ManagedHelper.mError(this.getPos(), "Too many (%d) args to '%s' operator",numArgs, name);
                    return;
                }
            }
            for (j = 0; j < numArgs; ++j) {
                ggg++;
                if (this.checkArg(args[i+j], op.tchk[j])==null) {
                    this.ManagedHelper.mError(this.getPos(), "Arg #%d to '%s' operator is wrong type (%s)",j, name, args[i+j].getTypeName());
                    return;
                }
            }
            // The copy runs from the first used operand to the end of the fixed-size args buffer,
            // so handlers should read only the first numArgs entries.
            PdfObject[] newArray = new PdfObject[args.Length - i];
            for (int k = 0; k < newArray.Length; k++)
                newArray[k] = args[i + k];
            op.func(newArray, numArgs);
        }

        /// <summary>
        /// Maps each operand type to a check on the object: tchkProps accepts a dictionary or a
        /// name, tchkSCN a number or a name, and tchkNone and unknown types give false.
        /// </summary>
        object checkArg(PdfObject arg, TchkType type) {
            switch (type) {
                case TchkType.tchkBool:   return arg.isBool();
                case TchkType.tchkInt:    return arg.isInt();
                case TchkType.tchkNum:    return arg.isNum();
                case TchkType.tchkString: return arg.isString();
                case TchkType.tchkName:   return arg.isName();
                case TchkType.tchkArray:  return arg.isArray();
                case TchkType.tchkProps:  return arg.isDict() || arg.isName();
                case TchkType.tchkSCN:    return arg.isNum() || arg.isName();
                case TchkType.tchkNone:   return false;
                default: return false;  
            }
        }

        /// <summary>
        /// Binary search over open bounds (a, b), starting with a = -1 and b = length. A match sets
        /// a = b = m, which ends the loop with cmp = 0. A loop that narrows to adjacent bounds ends
        /// with the last non-zero cmp, so null is returned. Example: a name lower than every entry
        /// shrinks b to 0, and the result is null.
        /// </summary>
        Operator findOp(string name) {
            int a, b, m;
            int cmp = 0;
            a = -1;
            b = this.opTab.Length;
            while (b - a > 1) {
                m = (a + b) / 2;
                cmp = String.Compare(opTab[m].name, name, StringComparison.Ordinal);
                if (cmp < 0) {
                    a = m;
                } else if (cmp > 0) {
                    b = m;
                } else {
                    a = b = m;
                }
            }
            if (cmp !=0 ) {
                return null;
            }
            return opTab[a];
        }

        /// <summary>
        /// Byte position in the current content for error messages, or -1 when no parser is active.
        /// </summary>
        int getPos() {
            return this.parser != null ? this.parser.getPos() : -1;
        }

		/// <summary>
		/// Entry point for top-level content, so go does the final dump.
		/// </summary>
		internal void display(ref PdfObject obj) {
			display(ref obj, true);
		}
		/// <summary>
		/// Pops every save still open, notifying the device each time, so the device's save stack
		/// is balanced. Only a page-level instance then ends the page, and the remaining state is
		/// finalized last.
		/// </summary>
		internal void finalize(){
			while(state.hasSaves()){
				this.restoreState();
			}
            if (!subPage) {
                this.out_.endPage();
            }
            if (this.state!=null) {
                this.state.finalize();
            }
		}

        /// <summary>
        /// Draws an annotation appearance stream so that it fills the rectangle given in base
        /// coordinates. It maps the rectangle into current user space, places the form's
        /// matrix-transformed BBox onto it by scaling and translating, and runs it through doForm1.
        /// A non-stream appearance or a bad BBox draws nothing.
        /// </summary>
        internal void drawAnnot(PdfObject str, object borderStyle, double xMin, double yMin, double xMax, double yMax)
        {
            Dict dict;
            PdfObject obj1, obj2, resObj, obj3;
            double[] m = new double[6], bbox = new double[6], m1 = new double[6];
            Dict resDict;

            // get the form transformation matrix
            
            double[] ctm = this.state.getCTM();
            // m becomes the inverse of the current CTM. Example: CTM [2 0 0 2 10 20] gives det 1/4
            // and inverse [0.5 0 0 0.5 -5 -10], which maps (10,20) back to (0,0).
            double det = 1 / (ctm[0] * ctm[3] - ctm[1] * ctm[2]);
            m[0] = ctm[3] * det;
            m[1] = -ctm[1] * det;
            m[2] = -ctm[2] * det;
            m[3] = ctm[0] * det;
            m[4] = (ctm[2] * ctm[5] - ctm[3] * ctm[4]) * det;
            m[5] = (ctm[1] * ctm[4] - ctm[0] * ctm[5]) * det;
            
            // Each corner is mapped from base space through baseMatrix to device space, then
            // through the inverse CTM into the current user space.
            double x = this.baseMatrix[0] * xMin + this.baseMatrix[2] * yMin + this.baseMatrix[4];
            double y = this.baseMatrix[1] * xMin + this.baseMatrix[3] * yMin + this.baseMatrix[5];
            double xa = m[0] * x + m[2] * y + m[4];
            double ya = m[1] * x + m[3] * y + m[5];
            
            x = this.baseMatrix[0] * xMax + this.baseMatrix[2] * yMax + this.baseMatrix[4];
            y = this.baseMatrix[1] * xMax + this.baseMatrix[3] * yMax + this.baseMatrix[5];
            double xb = m[0] * x + m[2] * y + m[4];
            double yb = m[1] * x + m[3] * y + m[5];
            
            // Corners are sorted so that (xa, ya) is the minimum and (xb, yb) the maximum,
            // whatever the orientation of the matrices.
            if (xa > xb) {
                x = xa;
                xa = xb;
                xb = x;
            }
            if (ya > yb) {
                y = ya;
                ya = yb;
                yb = y;
            }
            double xScale, yScale;
            if (str.isStream()) {
                dict = str.streamGetDict();
                
                            
                dict.lookup("BBox", out obj2);
                
                if (!obj2.isArray()) {
                    obj2.free();
                    this.ManagedHelper.mError(this.getPos(), "Bad form bounding box");
                } else {
                    
                    
                    for (int i = 0; i < 4; ++i) {
                        obj2.arrayGet(i, out obj3);
                        bbox[i] = obj3.getNum();
                        obj3.free();
                    }
                    obj2.free();
                    
                    dict.lookup("Matrix", out obj1);
                    
                    if (obj1.isArray()) {
                        for (int i = 0; i < 6; ++i) {
                            obj1.arrayGet(i, out obj3);
                            m[i] = obj3.getNum();
                            obj3.free();
                        }
                    } else {
                        m[0] = 1;
                        m[1] = 0;
                        m[2] = 0;
                        m[3] = 1;
                        m[4] = 0;
                        m[5] = 0;
                    }
                    obj1.free();
                    
                    // Two opposite BBox corners are transformed by the form matrix and then
                    // sorted, giving the form's extent in its own output space.
                    double mXMin = bbox[0] * m[0] + bbox[1] * m[2] + m[4];
                    double mYMin = bbox[0] * m[1] + bbox[1] * m[3] + m[5];
                    double mXMax = bbox[2] * m[0] + bbox[3] * m[2] + m[4];
                    double mYMax = bbox[2] * m[1] + bbox[3] * m[3] + m[5];
                    
                    if (mXMin > mXMax) {
                        x = mXMin;
                        mXMin = mXMax;
                        mXMax = x;
                    }
                    if (mYMin > mYMax) {
                        y = mYMin;
                        mYMin = mYMax;
                        mYMax = y;
                    }
                    // A zero-width or zero-height extent uses a scale of 1 instead of dividing by
                    // zero. Example: an annotation 100 wide over a 50-wide extent gives xScale 2.
                    if (mXMax == mXMin) {
                        xScale = 1;
                    } else {
                        xScale = (xb - xa) / (mXMax - mXMin);
                    }
                    if (mYMax == mYMin) {
                        yScale = 1;
                    } else {
                        yScale = (yb - ya) / (mYMax - mYMin);
                    }
                    
                    // draw the form
                    m[0] *= xScale;
                    // Scaling the x column and setting the x translation to (m4 - mXMin) × xScale
                    // + xa puts the form's minimum x exactly on xa; the y lines do the same with
                    // yScale and ya.
                    m[2] *= xScale;
                    m[4] = (m[4] - mXMin) * xScale + xa;
                    m[1] *= yScale;
                    m[3] *= yScale;
                    m[5] = (m[5] - mYMin) * yScale + ya;
                    
                    
                    dict.lookup("Resources", out resObj);
                    resDict = resObj.isDict() ? resObj.getDict() : null;
                    this.doForm1(str, resDict, m, bbox);
                    resObj.free();
                }
            }
        }
        
        /// <summary>
        /// Runs form content in its own scope. It pushes resources and saves state, then
        /// concatenates the form matrix and makes the new CTM the baseMatrix. It clips to the BBox
        /// in form space and displays the stream as nested content. Afterwards baseMatrix, parser,
        /// state and resources are put back, so nothing the form changes reaches the caller.
        /// </summary>
        void doForm1(PdfObject str, Dict resDict, double[] matrix, double[] bbox)
        {
            Parser oldParser;
            double[] savedBaseMatrix = new double[6];
            int i;
            GfxResources oldRes = this.res;

            this.pushResources(resDict);
            this.saveState();
            // The path is cleared in the fresh saved state so the BBox rectangle below starts a
            // new path, separate from any path pending in the outer content.
            this.state.clearPath();
            oldParser = this.parser;
            this.state.concatCTM(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
            this.out_.updateCTM(this.state, matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
            for (i = 0; i < 6; ++i) {
                savedBaseMatrix[i] = this.baseMatrix[i];
                // While the form runs, baseMatrix is the form's CTM, so an annotation drawn inside
                // it is placed relative to the form.
                this.baseMatrix[i] = this.state.getCTM()[i];
            }
            this.state.moveTo(bbox[0], bbox[1]);
            this.state.lineTo(bbox[2], bbox[1]);
            this.state.lineTo(bbox[2], bbox[3]);
            this.state.lineTo(bbox[0], bbox[3]);
            this.state.closePath();
            this.state.clip();
            this.out_.clip(this.state);
            this.state.clearPath();

            // Nested content: not top-level, so no final dump, and parser is null afterwards until
            // it is restored just below.
            this.display(ref str, false);
           
            for (i = 0; i < 6; ++i) {
                this.baseMatrix[i] = savedBaseMatrix[i];
            }
            this.parser = oldParser;
            // restoreState drops the form matrix and BBox clip before the outer resources are
            // reinstated.
            this.restoreState();
            this.popResources();
            this.res = oldRes;
        }
    }

}
