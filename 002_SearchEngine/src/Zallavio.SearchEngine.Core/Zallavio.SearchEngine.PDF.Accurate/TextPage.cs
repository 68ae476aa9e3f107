/*
 * Turns the characters drawn on one PDF page into extracted text. A caller resets state with
 * startPage, reports font changes through updateFont and each drawn glyph through addChar, and
 * then calls endPage, coalesce and dump in that order. addChar groups characters into TextWord
 * objects. endWord then hands each finished word either to a drawing-order chain or to one of four
 * TextPool objects keyed by rotation. coalesce drains the pools into TextBlock objects, sorts
 * them, numbers their columns and chains them into TextFlow objects. dump then writes raw words,
 * line fragments or flows, depending on the mode.
 */
using System;
using System.IO;
using System.Text;
using static Zallavio.Text.PDF.Accurate.TextOutputDev;

namespace Zallavio.Text.PDF.Accurate
{
    /// <summary>
    /// Holds the extraction state for one page at a time. startPage calls clear before reading the
    /// page size, so one instance can be driven through several pages in turn. Each page goes
    /// through the same sequence of calls.
    /// </summary>
    internal class TextPage
    {
        private void KnownCompilerWarnings() 
        {
            if (nTinyChars != 0 && lastFindYMin != 0 && !haveLastFind && textPoolStep != 0 &&
                maxWordSpacing != 0 && maxWordFontSizeDelta != 0 && minCharSpacing != 0 && maxCharSpacing != 0
                && maxWideCharSpacingMul != 0)
            {

            }
        }

        /// <summary>
        /// When true, words stay in drawing order in the rawWords chain and no pools are allocated.
        /// In that case coalesce only fixes primaryRot to 0 and primaryLR to true, and dump writes
        /// the words in the order they were drawn.
        /// </summary>
        private bool rawOrder;

        /// <summary>
        /// Word being assembled by addChar, or null between words. beginWord creates one only when
        /// this is null. endWord passes it to addWord and resets it to null, unless nest shows that
        /// a nested begin is pending.
        /// </summary>
        private TextWord curWord;
        /// <summary>
        /// Running byte offset into the page's text-drawing codes. addChar advances it by nBytes
        /// for every code, including codes discarded as off-page, and beginWord stamps the current
        /// value onto each new word as its starting offset.
        /// </summary>
        private int charPos;
        /// <summary>
        /// Cached font record that matched the graphics state at the last updateFont call.
        /// beginWord passes it into every new TextWord.
        /// </summary>
        private TextFontInfo curFont;
        /// <summary>
        /// Effective size from updateFont, with a further correction for Type 3 fonts. addChar
        /// compares it for exact equality with the open word's size, so any change in size closes
        /// the word.
        /// </summary>
        private double curFontSize;
        /// <summary>
        /// Counts beginWord calls made while a word was already open. Each matching endWord only
        /// decrements this count and leaves the outer word open, instead of filing it.
        /// </summary>
        private int nest;

        private int nTinyChars;

        /// <summary>
        /// Set when the previous character overlapped its predecessor as a duplicate. It also
        /// forces the following character into a new word, so that each duplicated glyph ends up in
        /// a word of its own.
        /// </summary>
        private bool lastCharOverlap;

        /// <summary>
        /// Font records for the current page. updateFont scans it linearly with matches and appends
        /// on a miss, and clear replaces it with an empty list.
        /// </summary>
        private GList fonts = new GList();

        /// <summary>
        /// One TextPool per rotation quadrant 0 to 3, indexed by TextWord.rot. These pools exist
        /// only when rawOrder is false.
        /// </summary>
        private TextPool[] pools;

        private double textPoolStep = 4;

        /// <summary>
        /// Largest forward gap after a word's end, as a fraction of the word's font size, at which
        /// a new character still joins that word. With a 10-point word the limit is a gap of 1.0.
        /// </summary>
        private double minWordBreakSpace = 0.1;

        /// <summary>
        /// How far a character may start before the word's end and still join it, as a fraction of
        /// font size. With a 10-point font, a start of -2.0 is accepted and -2.5 breaks the word.
        /// </summary>
        private double minDupBreakOverlap = 0.2;

        /// <summary>
        /// Multiplied by the seed word's font size in coalesce to give the baseline distance
        /// searched above and below a block. For 10-point text that distance is 15 units.
        /// </summary>
        private double maxLineSpacingDelta = 1.5;

        /// <summary>
        /// Font-size tolerance, relative to the seed word, for words pulled in from directly above
        /// or below the block. At 10 points the sizes must differ by less than 0.5.
        /// </summary>
        private double maxBlockFontSizeDelta1 = 0.05;
        /// <summary>
        /// Looser tolerance, 60 percent of the seed size, used in the sideways pass within
        /// maxBlockSpace of the block's baseline range.
        /// </summary>
        private double maxBlockFontSizeDelta2 = 0.6;
        /// <summary>
        /// Tolerance of 20 percent of the seed size, used in the wider left and right searches that
        /// run only when the other passes found nothing.
        /// </summary>
        private double maxBlockFontSizeDelta3 = 0.2;

        private double maxWordFontSizeDelta = 0.05;

        /// <summary>
        /// Fraction of font size used in two places. coalesce uses it as the margin around the
        /// block's baseline range for the sideways passes. dump uses it as the largest baseline
        /// difference at which two words or fragments count as the same line.
        /// </summary>
        private double maxIntraLineDelta = 0.5;

        /// <summary>
        /// In raw-order output, two words on the same line get a space between them only if the gap
        /// exceeds this fraction of the first word's font size.
        /// </summary>
        private double minWordSpacing = 0.15;
        private double maxWordSpacing = 1.5;

        /// <summary>
        /// Margin, as a fraction of the seed font size, by which the sideways pass widens the
        /// block's extent on both sides when testing overlap.
        /// </summary>
        private double minColSpacing1 = 0.3;
        /// <summary>
        /// Largest distance, one seed font size, that a word may lie to the left or right of the
        /// block and still be taken by the fallback searches.
        /// </summary>
        private double minColSpacing2 = 1;

        /// <summary>
        /// While flows are built, a candidate block lying more than this many font sizes past the
        /// current block on the secondary axis stops the search.
        /// </summary>
        private double maxBlockSpacing = 2.5;

        private double minCharSpacing = -0.2;
        private double maxCharSpacing = 0.03;

        private double maxWideCharSpacingMul = 1.3;

        /// <summary>
        /// A character counts as a duplicate when its distance from edge[len - 1] is under this
        /// fraction of the word's font size, and its baseline also passes the dupMaxSecDelta test.
        /// </summary>
        private double dupMaxPriDelta = 0.1;
        /// <summary>
        /// Baseline tolerance for the duplicate test. At 10 points the two baselines must differ by
        /// less than 2.0.
        /// </summary>
        private double dupMaxSecDelta = 0.2;

        /// <summary>
        /// Built by coalesce in non-raw mode. flows[0] heads a chain linked through TextFlow.next,
        /// and the reading-order branch of dump walks that chain.
        /// </summary>
        private TextFlowList flows;
        /// <summary>
        /// All blocks built by coalesce, left in its final YX reading order. The physical-layout
        /// branch of dump gathers its lines from here.
        /// </summary>
        private TextBlockList blocks;

        /// <summary>
        /// In raw order, the list itself holds only the first word. addWord links every later word
        /// behind it through TextWord.next.
        /// </summary>
        private TextWordList rawWords;
        /// <summary>
        /// Tail of the raw chain. Keeping it lets each new word be appended without walking the
        /// chain.
        /// </summary>
        private TextWord rawLastWord;

        private double lastFindXMin;
        private double lastFindYMin;
        private bool haveLastFind;

        /// <summary>
        /// Page size taken from the graphics state. addChar discards any character whose
        /// device-space origin lies outside 0..pageWidth by 0..pageHeight. A null state in
        /// startPage sets both to 0.
        /// </summary>
        internal double pageWidth;
        internal double pageHeight;
        /// <summary>
        /// Rotation quadrant holding the most characters after coalesce, or 0 in raw order. Column
        /// assignment switches on it to pick which edges and axis to compare.
        /// </summary>
        internal int primaryRot;
        /// <summary>
        /// True when characters of type L are at least as many as those of type R across all
        /// blocks. dumpFragment uses it to choose the direction of output.
        /// </summary>
        private bool primaryLR;
        /// <summary>
        /// Number of blocks coalesce built across all four rotations. It sets the size of both the
        /// blocks list and the sorted array used for flows.
        /// </summary>
        private int nBlocks;

        /// <summary>
        /// Two-level class table indexed by the high byte of a 16-bit code point. An entry with a
        /// null vector gives one class to all 256 codes under that high byte. An entry marked X
        /// supplies a 256-character string indexed by the low byte.
        /// </summary>
        private static readonly UnicodeMapTableEntry[] typeTable;
        /// <summary>
        /// Fills typeTable once, before first use. getType indexes the array with values 0 to 255,
        /// so every one of those positions must have an entry.
        /// </summary>
        static TextPage()
        {
            typeTable = new UnicodeMapTableEntry[]
            {
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLNNNNNNNNNNLNNNNLNNNNNLLLLLLLLLLLLLLLLLLLLLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLNNNNNNNNNNNNNNLLNNNNNNNNNNNNNNLLLLLNNNNNNNNNLNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLNNNNNNNNNNNLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNRNRNNRNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRR",
                    'X'),
                new UnicodeMapTableEntry(
                    "RRRRNNNNNNNNNRNNNNNNNNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNRRRNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNNNNNNRNNNNNNNRRNNNNNNNRRNNNNNNNNNNRRRRRR",
                    'X'),
                new UnicodeMapTableEntry(
                    "RRRRRRRRRRRRRRNNRNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNNNNNNNNNNNNNNNNNNNNNNNNNNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNNNNNNNNNNRNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(
                    "NNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLNNNNNNNNLLLLNLLLNNNNLLLLLLLLLLLLLNNLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLNNNNLLLLLLLLNLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLNNLLLLLLLNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLNNNNNNNNLLLLNLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLNLNNNLLLLLLLLLNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLLLLLLLLLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNLLLLNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLLLLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNLLLLLLLNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLNNNNNNNNNNNNLLLLLLLNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLNNNNNNNNNLLLLLLLLLLNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLNLNLNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNLNNNNNLNNLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNLNNNNNNLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNLLLLLLLLNLLNNNNNNNNNNNLLLLLLLNLNLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNLLLLNNNNNLLLLLLNLLLLLLNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLNNNLLLLLLLLLLLNNNLLLLLLLLLLLLNNNNLLLLLLLLLLLLLNNNLLLLLLLLLLLLLNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNLRNNNNNNNNNNNNNNNNNNNNNNNNNNLRNLRNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLNNNNNNNNNNNNNLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNLNNNNLNNLLLLLLLLLLNLNNNLLLLLNNNNNNLNLNLNLLLLNLLLNLLLLLLLNNLLLLNNNNNLLLLLNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(null, 'N'),
                new UnicodeMapTableEntry(
                    "NNNNNLLLNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLNNNNNNNLLLLLNNLLLLLNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNLLLNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNLLLLLLLLLLLLNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLN",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL",
                    'X'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(null, 'L'),
                new UnicodeMapTableEntry(
                    "LLLLLLLLLLLLLLLLLLLLLLLLRRRRRRNRRRRRRRRRRNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRR",
                    'X'),
                new UnicodeMapTableEntry(null, 'R'),
                new UnicodeMapTableEntry(
                    "RRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRNNN",
                    'X'),
                new UnicodeMapTableEntry(
                    "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNLL",
                    'X')
            };
        }

        /// <summary>
        /// Sets every counter and reference to its empty state. In non-raw mode it also allocates
        /// the four rotation pools, so that words can be filed before the first clear.
        /// </summary>
        public TextPage(bool rawOrderA)
        {
            rawOrder = rawOrderA;
            curWord = null;
            charPos = 0;
            curFont = null;
            curFontSize = 0;
            nest = 0;
            nTinyChars = 0;
            lastCharOverlap = false;
            // Only the layout path needs the pools; raw order sends words straight to the rawWords
            // chain.
            if (!rawOrder)
            {
                pools = new TextPool[4];
                for (int rot = 0; rot < 4; ++rot)
                {
                    pools[rot] = new TextPool();
                }
            }
            flows = null;
            blocks = null;
            rawWords = null;
            rawLastWord = null;
            fonts = new GList();
            lastFindXMin = lastFindYMin = 0;
            haveLastFind = false;
        }

        /// <summary>
        /// Resets all per-page state through clear, then records the page size that addChar clips
        /// against. A null state gives a page of 0 by 0.
        /// </summary>
        internal void startPage(GfxState state)
        {
            clear();
            if (state != null)
            {
                pageWidth = state.getPageWidth();
                pageHeight = state.getPageHeight();
            }
            else
            {
                pageWidth = pageHeight = 0;
            }
        }





        /// <summary>
        /// Drops the open word, the flows, the blocks and the raw chain. In non-raw mode it also
        /// gives the page four new pools, and every page gets a new font cache. charPos, nest and
        /// the other counters used by addChar and beginWord return to zero.
        /// </summary>
        internal void clear()
        {
            if (curWord != null)
            {
                curWord = null;
            }
            if (rawOrder)
            {

                for (int i = 0; i < rawWords.Count; i++)
                    rawWords[i] = null;
            }
            else
            {
                for (int rot = 0; flows != null && rot < flows.Count; ++rot)
                    flows[rot] = null;
            }
            curWord = null;
            charPos = 0;
            curFont = null;
            curFontSize = 0;
            nest = 0;
            nTinyChars = 0;
            // New TextPool objects replace the old ones rather than being emptied, so no word
            // linked in during the previous page can remain reachable from them.
            if (!rawOrder)
            {
                for (int rot = 0; rot < 4; ++rot)
                {
                    pools[rot] = new TextPool();
                }
            }
            flows = null;
            blocks = null;
            rawWords = null;
            rawLastWord = null;
            fonts = new GList();
        }





        /// <summary>
        /// Chooses curFont and curFontSize for the current graphics state. It reuses a cached
        /// TextFontInfo whose matches accepts the state, or creates and caches a new one, and then
        /// derives the size, with an extra correction for Type 3 fonts.
        /// </summary>
        internal void updateFont(GfxState state)
        {
            GfxFont gfxFont;
            double[] m;
            string name;
            int cMax, wMax, hMax;
            double w;

            // check for an existing font
            curFont = null;
            // A linear search. curFont is reset to null after each miss, so after the loop it is
            // null exactly when no cached entry matched.
            for (int i = 0; i < fonts.getLength(); ++i)
            {
                curFont = fonts.get(i);
                if (curFont.matches(state))
                {
                    break;
                }
                curFont = null;
            }
            if (curFont == null)
            {
                curFont = new TextFontInfo(state);
                fonts.append(curFont);
            }

            // adjust the font size
            gfxFont = state.getFont();
            // The transformed size from the state is used unchanged for every font that is not
            // Type 3.
            curFontSize = state.getTransformedFontSize();
            if (gfxFont != null && gfxFont.getType() == GfxFontType.fontType3)
            {
                // This is a hack which makes it possible to deal with some Type 3
                // fonts.  The problem is that it's impossible to know what the
                // base coordinate system used in the font is without actually
                // rendering the font.  This code tries to guess by looking at the
                // width of the character 'm', then of any letter, then of any
                // glyph with a width.
                cMax = wMax = hMax = -1;
                // Scans all 256 codes of the 8-bit font. cMax is overwritten on each hit, so it
                // ends at the last code whose name is just m. wMax and hMax keep the first
                // single-letter name and the first named glyph with a positive width.
                for (int i = 0; i < 256; ++i)
                {
                    name = ((Gfx8BitFont)gfxFont).getCharName(i);
                    // A name counts as one character if its length is 1 or its second character is
                    // a NUL.
                    if (name != null && name[0] == 'm' &&
                        (name.Length == 1 || name[1] == '\0'))
                    {
                        cMax = i;
                    }
                    if (wMax < 0 && name != null &&
                        (name.Length == 1 || name[1] == '\0') &&
                        ((name[0] >= 'A' && name[0] <= 'Z') ||
                         (name[0] >= 'a' && name[0] <= 'z')))
                    {
                        wMax = i;
                    }
                    if (hMax < 0 && name != null &&
                        ((Gfx8BitFont)gfxFont).getWidth(i) > 0)
                    {
                        hMax = i;
                    }
                }
                // Rescales by the chosen glyph's width against a nominal width of 0.6 for m and
                // 0.5 otherwise. If m has width 0.3, the factor is 0.3 / 0.6 = 0.5, so a size of
                // 12 becomes 6. When no candidate has a positive width, the size is left
                // unchanged.
                if (cMax >= 0 &&
                    (w = ((Gfx8BitFont)gfxFont).getWidth(cMax)) > 0)
                {
                    curFontSize *= w / 0.6;

                }
                else if (wMax >= 0 &&
                        (w = ((Gfx8BitFont)gfxFont).getWidth(wMax)) > 0)
                {
                    curFontSize *= w / 0.5;

                }
                else if (hMax >= 0 &&
                        (w = ((Gfx8BitFont)gfxFont).getWidth(hMax)) > 0)
                {
                    curFontSize *= w / 0.5;
                }
                // Finally multiplies by the ratio of the font matrix's vertical to horizontal
                // scale, skipped when m[0] is 0 to avoid a division by zero. A matrix with m[0] =
                // 0.001 and m[3] = 0.002 doubles the size.
                m = gfxFont.getFontMatrix();
                if (m[0] != 0)
                {
                    curFontSize *= System.Math.Abs(m[3] / m[0]);
                }
            }
        }




        /// <summary>
        /// Handles one character code drawn at text-space point (x, y) with advance (dx, dy). u
        /// holds uLen Unicode values and nBytes is the code's length in the content stream. The
        /// method strips spacing from the advance, discards off-page codes and ends the word at
        /// spaces. It then decides whether the character continues curWord and adds each Unicode
        /// value as its own evenly spaced character.
        /// </summary>
        internal void addChar(GfxState state, double x, double y,
                     double dx, double dy,
                     int c, int nBytes, int[] u, int uLen)
        {
            double x1, y1, w1, h1;
            double sp;


            // subtract char and word spacing from the text displacement
            sp = state.getCharSpace();
            if (c == (int)' ')
            {
                sp += state.getWordSpace();
            }
            // Converts the spacing, scaled horizontally, through the text matrix and subtracts it,
            // so that dx and dy cover only the glyph and not the gap added after it.
            state.textTransformDelta(sp * state.getHorizScaling(), 0, out w1, out h1);
            dx -= w1;
            dy -= h1;

            // throw away characters that are not on the page
            state.transformDelta(dx, dy, out w1, out h1);
            state.transform(x, y, out x1, out y1);
            // Discarded codes still advance charPos, so the words that follow keep correct
            // offsets.
            if (x1 < 0 || x1 > pageWidth || y1 < 0 || y1 > pageHeight)
            {
                charPos += nBytes;
                return;
            }

            // space characters end the current word
            if (uLen == 1 && u[0] == (int)' ')
            {
                if (curWord != null)
                {
                    ++curWord.charLen;
                }
                charPos += nBytes;
                endWord();
                return;
            }

            // Only a word that already holds characters can be continued. base_ is the new
            // character's baseline coordinate, start is its gap past the word's extent along the
            // reading axis, and lastEnd is its distance from edge[len - 1].
            if (curWord != null && curWord.len > 0)
            {
                // start a new word if:
                // (1) this character doesn't fall in the right place relative to
                //     the end of the previous word (this places upper and lower
                //     bounds on the spacing between words in a line); or
                // (2) this character overlaps the previous one (duplicated text); or
                // (3) the previous character was an overlap (we want each duplicated
                //     character to be in a word by itself); or
                // (4) the font size has changed.

                double start, lastEnd, base_;
                bool overlap;

                base_ = start = lastEnd = 0;
                // Each rotation reads along a different axis: rot 0 along +x, rot 1 along +y, rot
                // 2 along -x and rot 3 along -y. The subtraction order flips so that a gap after
                // the word is positive in every case.
                switch (curWord.rot)
                {
                    case 0:
                        base_ = y1;
                        start = x1 - curWord.xMax;
                        lastEnd = x1 - curWord.edge[curWord.len - 1];
                        break;
                    case 1:
                        base_ = x1;
                        start = y1 - curWord.yMax;
                        lastEnd = y1 - curWord.edge[curWord.len - 1];
                        break;
                    case 2:
                        base_ = y1;
                        start = curWord.xMin - x1;
                        lastEnd = curWord.edge[curWord.len - 1] - x1;
                        break;
                    case 3:
                        base_ = x1;
                        start = curWord.yMin - y1;
                        lastEnd = curWord.edge[curWord.len - 1] - y1;
                        break;
                }
                // Duplicate test. For a 10-point word the character must lie within 1.0 of
                // edge[len - 1] and within 2.0 of the word's baseline.
                overlap = System.Math.Abs(lastEnd) < dupMaxPriDelta * curWord.fontSize &&
                          System.Math.Abs(base_ - curWord.base_) < dupMaxSecDelta * curWord.fontSize;
                // The word continues only if there is no overlap now or on the previous character,
                // the gap lies in [-2, 1] for 10-point text, the baseline moved by at most 0.5,
                // and the size is identical. Any other case closes the word.
                if (!overlap && !lastCharOverlap &&
                    start >= -minDupBreakOverlap * curWord.fontSize &&
                    start <= minWordBreakSpace * curWord.fontSize &&
                    System.Math.Abs(base_ - curWord.base_) <= 0.5 &&
                    curFontSize == curWord.fontSize)
                {
                }
                else
                {
                    endWord();
                }
                // Remembered so that the character after a duplicate also starts a fresh word.
                lastCharOverlap = overlap;
            }
            else
            {
                // There is no open word, or it holds no characters, so nothing can overlap.
                lastCharOverlap = false;
            }
            // A code with no Unicode values adds no characters, but its bytes are still counted
            // below.
            if (uLen != 0)
            {
                // start a new word if necessary
                if (curWord == null)
                {
                    // The word is started at the untransformed text-space point; beginWord
                    // receives x and y as they are.
                    beginWord(state, x, y);
                }

                // page rotation and/or transform matrices can cause text to be
                // drawn in reverse order -- in this case, swap the begin/end
                // coordinates and start a new word
                if ((curWord.rot == 0 && w1 < 0) ||
                    (curWord.rot == 1 && h1 < 0) ||
                    (curWord.rot == 2 && w1 > 0) ||
                    (curWord.rot == 3 && h1 > 0))
                {
                    endWord();
                    beginWord(state, x + dx, y + dy);
                    x1 += w1;
                    y1 += h1;
                    w1 = -w1;
                    h1 = -h1;
                }

                // add the characters
                w1 /= uLen;
                h1 /= uLen;
                for (int i = 0; i < uLen; ++i)
                {
                    curWord.addChar(state, x1 + i * w1, y1 + i * h1, w1, h1, u[i]);
                }
            }

            // update the current character
            if (curWord != null)
            {
                curWord.charLen += nBytes;
            }
            charPos += nBytes;
        }

        // Start a new word.
        private void beginWord(GfxState state, double x0, double y0)
        {
            double[] m;
            double[] m0 = new double[4];
            double[] m1 = new double[4];

            // This check is needed because Type 3 characters can contain
            // text-drawing operations.
            if (curWord != null)
            {
                // Raising nest makes the matching endWord leave the outer word open.
                ++nest;
                return;
            }

            // For Type 3 fonts the glyph's own font matrix is multiplied in first, so that the
            // quadrant reflects how the glyphs are actually placed.
            state.getFontTransMat(out m0[0], out m0[1], out m0[2], out m0[3]);
            if (state.getFont().getType() == GfxFontType.fontType3)
            {
                m = state.getFont().getFontMatrix();
                m1[0] = m[0] * m0[0] + m[1] * m0[2];
                m1[1] = m[0] * m0[1] + m[1] * m0[3];
                m1[2] = m[2] * m0[0] + m[3] * m0[2];
                m1[3] = m[2] * m0[1] + m[3] * m0[3];
                m0[0] = m1[0];
                m0[1] = m1[1];
                m0[2] = m1[2];
                m0[3] = m1[3];
            }

            // determine the rotation quadrant of the text rendering matrix:
            //   0 = upright
            //   1 = clockwise
            //   2 = upside down
            //   3 = counterclockwise
            int rot;
            // Whichever diagonal product dominates decides between the horizontal quadrants 0 and
            // 2 and the vertical quadrants 1 and 3; the sign of one entry then picks the
            // direction. A matrix [10, 0, 0, -10] gives 100 > 0 with m0[3] < 0, so rot 0.
            if (System.Math.Abs(m0[0] * m0[3]) > System.Math.Abs(m0[1] * m0[2]))
            {
                rot = (m0[3] < 0) ? 0 : 2;
            }
            else
            {
                rot = (m0[2] > 0) ? 1 : 3;
            }
            // The word records charPos as its starting offset, along with the current font and
            // size that addChar compares against later.
            curWord = new TextWord(state, rot, x0, y0, charPos, curFont, curFontSize);
        }

        // End the current word, sort it into the list of words.
        private void endWord()
        {
            // This check is needed because Type 3 characters can contain
            // text-drawing operations.
            if (nest > 0)
            {
                // Balances the increment made in beginWord, so the outer word can be closed by a
                // later call.
                --nest;
                return;
            }

            if (curWord != null)
            {
                addWord(curWord);
                curWord = null;
            }
        }

        // Add a complete word to the pool.
        private void addWord(TextWord word)
        {
            // throw away zero-length words -- they don't have valid xMin/xMax
            // values, and they're useless anyway
            if (word.len == 0)
            {
                return;
            }

            if (rawOrder)
            {
                // The first word becomes the list's only element, and every later word is linked
                // through next.
                if (rawLastWord != null)
                {
                    rawLastWord.next = word;
                }
                else
                {
                    rawWords.Add(word);
                }
                rawLastWord = word;
            }
            else
            {
                pools[word.rot].addWord(word);
            }
        }

        /// <summary>
        /// Flushes the word still open when drawing stops; without this call the page's last word
        /// would not reach the pools. If nest is above zero, the call only lowers nest.
        /// </summary>
        internal void endPage()
        {
            if (curWord != null)
            {
                endWord();
            }
        }

        /// <summary>
        /// Builds reading order from the pooled words. For each rotation it repeatedly seeds a
        /// block with the top-most word and grows it by pulling matching words out of the pool. It
        /// then picks the dominant rotation and direction, sorts the blocks, numbers their columns
        /// and chains them into flows.
        /// </summary>
        internal void coalesce(bool physLayout)
        {
            UnicodeMap uMap;
            TextPool pool;
            TextWord word0, word1, word2;
            TextLine line;
            TextBlock blk, blk0, blkList, lastBlk, subBlk0, subBlk1, subBlk2;
            TextBlock[] sorted;
            TextFlow flow;
            TextFlow lastFlow;
            double fontSize, lineSpacing, maxBlockSpace, maxSep;
            double minColSpace1, minColSpace2;
            double shift, xMin, yMin;
            bool found;

            int col, firstRest, nRest;
            int[] colCounts = new int[4];
            int minJ, n;

            // Raw order has no blocks or flows; only the two direction settings read later by dump
            // are fixed here.
            if (rawOrder)
            {
                primaryRot = 0;
                primaryLR = true;
            }
            else
            {
                // The text encoding is passed to every TextBlock.coalesce call, and the reference
                // is released with decRefCnt at the end.
                uMap = GlobalParams.Instance.getTextEncoding();

                // build blocks for each rotation value
                blkList = null;
                lastBlk = null;
                nBlocks = 0;
                primaryRot = -1;
                // Rotations are processed 0 to 3, so blkList holds its blocks grouped by rotation
                // in that order.
                for (int rot = 0; rot < 4; ++rot)
                {
                    pool = pools[rot];
                    // minJ moves upward through the baseline buckets; buckets found empty are not
                    // revisited for this rotation.
                    minJ = pool.minBaseIdx;

                    colCounts[rot] = 0;

                    // process blocks top-to-bottom by starting type at the top of the page
                    while (true)
                    {
                        // remove first word from first non-null list
                        while (minJ <= pool.maxBaseIdx && pool.getPool(minJ) == null)
                        {
                            ++minJ;
                        }
                        // Every bucket of this rotation is empty, so no seed remains.
                        if (minJ > pool.maxBaseIdx)
                        {
                            break;
                        }
                        // Among that bucket and up to three following ones, the head word that
                        // primaryCmp ranks first becomes the seed, so a word slightly lower but
                        // earlier along the line can start the block. Only the heads of the
                        // buckets are compared.
                        n = minJ;
                        for (int j = minJ + 1; j < minJ + 4 && j <= pool.maxBaseIdx; ++j)
                        {
                            if (pool.getPool(j) == null)
                            {
                                continue;
                            }
                            if (pool.getPool(j).primaryCmp(pool.getPool(n)) < 0)
                            {
                                n = j;
                            }
                        }
                        word0 = pool.getPool(n);
                        // The seed is unlinked from its bucket before it is added to the new
                        // block, so it cannot be taken again.
                        pool.setPool(n, word0.next);
                        word0.next = null;
                        blk = new TextBlock(this, rot);
                        blk.addWord(word0);
                        fontSize = word0.fontSize;

                        // add words to the block
                        yMin = word0.base_;
                        xMin = word0.base_;
                        // All distances scale with the seed's font size. At 10 points, lines may
                        // be 15 apart, the sideways search reaches 5 beyond the baseline range,
                        // and the column margins are 3 and 10.
                        minColSpace1 = word0.fontSize * minColSpacing1;
                        minColSpace2 = word0.fontSize * minColSpacing2;
                        lineSpacing = word0.fontSize * maxLineSpacingDelta;
                        maxBlockSpace = word0.fontSize * maxIntraLineDelta;
                        // All passes repeat while any pass added a word, because each added word
                        // widens the block and may bring further words into range.
                        do
                        {
                            found = false;

                            // look above
                            shift = yMin;
                            int k = pool.getBaseIdx(yMin);
                            // Buckets are scanned from yMin's bucket down to the one holding yMin
                            // - lineSpacing.
                            for (int j = k; j >= pool.getBaseIdx(yMin - lineSpacing); j--)
                            {
                                word1 = null;
                                word2 = pool.getPool(j);
                                // Linked-list removal. word1 trails word2 so that a match can be
                                // spliced out, or the bucket head replaced when the match is first
                                // in its bucket.
                                while (word2 != null)
                                {
                                    if (word2.base_ < yMin &&
                                        word2.base_ >= yMin - lineSpacing &&
                                        ((rot == 0 || rot == 2) ?
                                         word2.xMin < blk.xMax && word2.xMax > blk.xMin :
                                         word2.yMin < blk.yMax && word2.yMax > blk.yMin) &&
                                        System.Math.Abs(word2.fontSize - fontSize) <
                                            maxBlockFontSizeDelta1 * fontSize)
                                    {
                                        // remove word2 from the pool
                                        word0 = word2;
                                        if (word1 != null)
                                        {
                                            word1.next = word2.next;
                                        }
                                        else
                                        {
                                            pool.setPool(j, word2.next);
                                        }
                                        word2 = word2.next;
                                        word0.next = null;
                                        blk.addWord(word0);
                                        found = true;
                                        shift = word0.base_;
                                    }
                                    else
                                    {
                                        word1 = word2;
                                        word2 = word2.next;
                                    }
                                }
                            }
                            yMin = shift;

                            // look below
                            shift = xMin;
                            k = pool.getBaseIdx(xMin);
                            for (int j = k; j <= pool.getBaseIdx(xMin + lineSpacing); j++)
                            {
                                word1 = null;
                                word2 = pool.getPool(j);
                                while (word2 != null)
                                {
                                    if (word2.base_ > xMin &&
                                        word2.base_ <= xMin + lineSpacing &&
                                        ((rot == 0 || rot == 2) ?
                                         word2.xMin < blk.xMax && word2.xMax > blk.xMin :
                                         word2.yMin < blk.yMax && word2.yMax > blk.yMin) &&
                                        System.Math.Abs(word2.fontSize - fontSize) <
                                            maxBlockFontSizeDelta1 * fontSize)
                                    {
                                        // remove word2 from the pool
                                        word0 = word2;
                                        if (word1 != null)
                                        {
                                            word1.next = word2.next;
                                        }
                                        else
                                        {
                                            pool.setPool(j, word2.next);
                                        }
                                        word2 = word2.next;
                                        word0.next = null;
                                        blk.addWord(word0);
                                        found = true;
                                        shift = word0.base_;
                                    }
                                    else
                                    {
                                        word1 = word2;
                                        word2 = word2.next;
                                    }
                                }
                            }
                            xMin = shift;

                            // look in the perpendicular direction
                            k = pool.getBaseIdx(yMin - maxBlockSpace);
                            for (int j = k; j <= pool.getBaseIdx(xMin + maxBlockSpace); j++)
                            {
                                word1 = null;
                                word2 = pool.getPool(j);
                                while (word2 != null)
                                {
                                    if (word2.base_ >= yMin - maxBlockSpace &&
                                        word2.base_ <= xMin + maxBlockSpace &&
                                        ((rot == 0 || rot == 2) ?
                                         word2.xMin < blk.xMax + minColSpace1 &&
                                           word2.xMax > blk.xMin - minColSpace1 :
                                         word2.yMin < blk.yMax + minColSpace1 &&
                                           word2.yMax > blk.yMin - minColSpace1) &&
                                        System.Math.Abs(word2.fontSize - fontSize) <
                                            maxBlockFontSizeDelta2 * fontSize)
                                    {
                                        // remove word2 from the pool
                                        word0 = word2;
                                        if (word1 != null)
                                        {
                                            word1.next = word2.next;
                                        }
                                        else
                                        {
                                            pool.setPool(j, word2.next);
                                        }
                                        word2 = word2.next;
                                        word0.next = null;
                                        blk.addWord(word0);
                                        found = true;
                                    }
                                    else
                                    {
                                        word1 = word2;
                                        word2 = word2.next;
                                    }
                                }
                            }
                            // Nothing joined in this round, so the search looks just left of the
                            // block, within minColSpace2. The first loop counts the buckets
                            // holding at least one such word, stopping at the first hit in each
                            // bucket.
                            if (!found)
                            {
                                // look in the perpendicular direction, with a larger
                                // maximum distace, looking only at things to the left
                                // of the block
                                int nThisDir = 0;
                                for (int j = pool.getBaseIdx(yMin - maxBlockSpace);
                                     j <= pool.getBaseIdx(xMin + maxBlockSpace); j++)
                                {
                                    word2 = pool.getPool(j);
                                    while (word2 != null)
                                    {
                                        if (word2.base_ >= yMin - maxBlockSpace &&
                                            word2.base_ <= xMin + maxBlockSpace &&
                                            ((rot == 0 || rot == 2) ?
                                             word2.xMax <= blk.xMin &&
                                               word2.xMax > blk.xMin - minColSpace2 :
                                             word2.yMax <= blk.yMin &&
                                               word2.yMax > blk.yMin - minColSpace2) &&
                                            System.Math.Abs(word2.fontSize - fontSize) <
                                                maxBlockFontSizeDelta3 * fontSize)
                                        {
                                            ++nThisDir;
                                            break;
                                        }
                                        else
                                        {
                                            word2 = word2.next;
                                        }
                                    }
                                }
                                // Only when 1 to 3 buckets have candidates does the second loop
                                // take one word from each such bucket, extending yMin or xMin if
                                // that word's baseline lies outside them. With more candidates,
                                // nothing is taken on this side.
                                if (nThisDir > 0 && nThisDir <= 3)
                                {
                                    for (int j = pool.getBaseIdx(yMin - maxBlockSpace);
                                         j <= pool.getBaseIdx(xMin + maxBlockSpace); j++)
                                    {
                                        word1 = null;
                                        word2 = pool.getPool(j);
                                        while (word2 != null)
                                        {
                                            if (word2.base_ >= yMin - maxBlockSpace &&
                                                word2.base_ <= xMin + maxBlockSpace &&
                                                ((rot == 0 || rot == 2) ?
                                                 word2.xMax <= blk.xMin &&
                                                   word2.xMax > blk.xMin - minColSpace2 :
                                                 word2.yMax <= blk.yMin &&
                                                   word2.yMax > blk.yMin - minColSpace2) &&
                                                System.Math.Abs(word2.fontSize - fontSize) <
                                                    maxBlockFontSizeDelta3 * fontSize)
                                            {
                                                // remove word2 from the pool
                                                word0 = word2;
                                                if (word1 != null)
                                                {
                                                    word1.next = word2.next;
                                                }
                                                else
                                                {
                                                    pool.setPool(j, word2.next);
                                                }
                                                word2 = word2.next;
                                                word0.next = null;
                                                blk.addWord(word0);
                                                if (word0.base_ < yMin)
                                                {
                                                    yMin = word0.base_;
                                                }
                                                else if (word0.base_ > xMin)
                                                {
                                                    xMin = word0.base_;
                                                }
                                                found = true;
                                                break;
                                            }
                                            else
                                            {
                                                word1 = word2;
                                                word2 = word2.next;
                                            }
                                        }
                                    }
                                }

                                // look in the other perpendicular direction, with a
                                // larger maximum distace, looking only at things to the
                                // right of the block
                                nThisDir = 0;
                                for (int j = pool.getBaseIdx(yMin - maxBlockSpace);
                                     j <= pool.getBaseIdx(xMin + maxBlockSpace); j++)
                                {
                                    word2 = pool.getPool(j);
                                    while (word2 != null)
                                    {
                                        if (word2.base_ >= yMin - maxBlockSpace &&
                                            word2.base_ <= xMin + maxBlockSpace &&
                                            ((rot == 0 || rot == 2) ?
                                             word2.xMin >= blk.xMax &&
                                             word2.xMin < blk.xMax + minColSpace2 :
                                             word2.yMin >= blk.yMax &&
                                             word2.yMin < blk.yMax + minColSpace2) &&
                                            System.Math.Abs(word2.fontSize - fontSize) <
                                                maxBlockFontSizeDelta3 * fontSize)
                                        {
                                            ++nThisDir;
                                            break;
                                        }
                                        else
                                        {
                                            word2 = word2.next;
                                        }
                                    }
                                }
                                if (nThisDir > 0 && nThisDir <= 3)
                                {
                                    for (int j = pool.getBaseIdx(yMin - maxBlockSpace);
                                         j <= pool.getBaseIdx(xMin + maxBlockSpace); j++)
                                    {
                                        word1 = null;
                                        word2 = pool.getPool(j);
                                        while (word2 != null)
                                        {
                                            if (word2.base_ >= yMin - maxBlockSpace &&
                                                word2.base_ <= xMin + maxBlockSpace &&
                                                ((rot == 0 || rot == 2) ?
                                                 word2.xMin >= blk.xMax &&
                                                   word2.xMin < blk.xMax + minColSpace2 :
                                                 word2.yMin >= blk.yMax &&
                                                   word2.yMin < blk.yMax + minColSpace2) &&
                                                System.Math.Abs(word2.fontSize - fontSize) <
                                                    maxBlockFontSizeDelta3 * fontSize)
                                            {
                                                // remove word2 from the pool
                                                word0 = word2;
                                                if (word1 != null)
                                                {
                                                    word1.next = word2.next;
                                                }
                                                else
                                                {
                                                    pool.setPool(j, word2.next);
                                                }
                                                word2 = word2.next;
                                                word0.next = null;
                                                blk.addWord(word0);
                                                if (word0.base_ < yMin)
                                                {
                                                    yMin = word0.base_;
                                                }
                                                else if (word0.base_ > xMin)
                                                {
                                                    xMin = word0.base_;
                                                }
                                                found = true;
                                                break;
                                            }
                                            else
                                            {
                                                word1 = word2;
                                                word2 = word2.next;
                                            }
                                        }
                                    }
                                }
                            }
                        } while (found);
                        // The block is coalesced with the text encoding before its lines and
                        // charCount are read below.
                        blk.coalesce(uMap);

                        // add the block to the blkList
                        if (lastBlk != null)
                        {
                            lastBlk.next = blk;
                        }
                        else
                        {
                            blkList = blk;
                        }
                        lastBlk = blk;

                        // count the characters for each rotation value to pick the
                        // primary rotation
                        colCounts[rot] += blk.charCount;
                        if (primaryRot < 0 || colCounts[rot] > colCounts[primaryRot])
                        {
                            primaryRot = rot;
                        }

                        ++nBlocks;
                    }
                }

                // determine whether the text is primarily left-to-right or
                // right-to-left -- this matters when putting the blocks into
                // reading order
                int rotCount = 0;
                for (blk = blkList; blk != null; blk = blk.next)
                {
                    for (line = blk.lines; line != null; line = line.next)
                    {
                        for (word0 = line.words; word0 != null; word0 = word0.next)
                        {
                            for (int i = 0; i < word0.len; ++i)
                            {
                                if (unicodeTypeL(word0.text[i]))
                                {
                                    ++rotCount;
                                }
                                else if (unicodeTypeR(word0.text[i]))
                                {
                                    --rotCount;
                                }
                            }
                        }
                    }
                }
                primaryLR = (rotCount >= 0);


                // build the blocks array and sort it into reading order
                blocks = new TextBlockList(nBlocks);
                {
                    int i = 0;
                    for (blk = blkList; blk != null; blk = blk.next, ++i)
                    {
                        blocks[i] = blk;
                    }
                }
                blocks.Sort(new TextBlockcmpXYPrimaryRot());

                // assign columns to the blocks
                for (int i = 0; i < nBlocks; ++i)
                {
                    blk = blocks[i];
                    col = 0;
                    for (int j = 0; j < i; ++j)
                    {
                        blk0 = blocks[j];
                        int col1 = 0;
                        switch (primaryRot)
                        {
                            case 0:
                                if (blk.xMin > blk0.xMax)
                                {
                                    col1 = blk0.col + blk0.nColumns + 3;
                                }
                                else if (blk0.xMax == blk0.xMin)
                                {
                                    col1 = blk0.col;
                                }
                                else
                                {
                                    // Worked example: an earlier block at col 0 with 10 columns
                                    // spanning x 100 to 200, and this block starting at x 150,
                                    // gives col1 = 0 + (int)(0.5 * 10) = 5.
                                    col1 = blk0.col + (int)(((blk.xMin - blk0.xMin) /
                                                            (blk0.xMax - blk0.xMin)) *
                                                                    blk0.nColumns);
                                }
                                break;
                            case 1:
                                if (blk.yMin > blk0.yMax)
                                {
                                    col1 = blk0.col + blk0.nColumns + 3;
                                }
                                else if (blk0.yMax == blk0.yMin)
                                {
                                    col1 = blk0.col;
                                }
                                else
                                {
                                    col1 = blk0.col + (int)(((blk.yMin - blk0.yMin) /
                                                            (blk0.yMax - blk0.yMin)) *
                                                                    blk0.nColumns);
                                }
                                break;
                            // For rot 2 the reading direction runs toward smaller x, so xMax is
                            // the leading edge and the fraction uses xMin - xMax as its span.
                            case 2:
                                if (blk.xMax < blk0.xMin)
                                {
                                    col1 = blk0.col + blk0.nColumns + 3;
                                }
                                else if (blk0.xMin == blk0.xMax)
                                {
                                    col1 = blk0.col;
                                }
                                else
                                {
                                    col1 = blk0.col + (int)(((blk.xMax - blk0.xMax) /
                                                            (blk0.xMin - blk0.xMax)) *
                                                                    blk0.nColumns);
                                }
                                break;
                            case 3:
                                if (blk.yMax < blk0.yMin)
                                {
                                    col1 = blk0.col + blk0.nColumns + 3;
                                }
                                else if (blk0.yMin == blk0.yMax)
                                {
                                    col1 = blk0.col;
                                }
                                else
                                {
                                    col1 = blk0.col + (int)(((blk.yMax - blk0.yMax) /
                                                            (blk0.yMin - blk0.yMax)) *
                                                                    blk0.nColumns);
                                }
                                break;
                        }
                        if (col1 > col)
                        {
                            col = col1;
                        }
                    }
                    // Every column entry of each line is shifted by the block's column, making
                    // line positions page-wide. The loop touches len + 1 entries of line.col.
                    blk.col = col;
                    for (line = blk.lines; line != null; line = line.next)
                    {
                        for (int j = 0; j <= line.len; ++j)
                        {
                            line.col[j] += col;
                        }
                    }
                }

                // re-sort the blocks into reading order
                blocks.Sort(new TextBlockcmpYXPrimaryRot());

                // update the block min/max values based on the column widths (in
                // order to make the minimum column widths meaningful in subsequent
                // calculations)
                for (int i = 0; i < nBlocks; ++i)
                {
                    blk = blocks[i];
                    for (int j = 0; j < nBlocks; ++j)
                    {
                        blk0 = blocks[j];
                        if (blk0 != blk)
                        {
                            // Each ordered pair of distinct blocks is visited, so the cost grows
                            // with the square of nBlocks.
                            blk.updatePriMinMax(blk0);
                        }
                    }
                }

                // build the flows
                sorted = new TextBlock[nBlocks];
                for (int i = 0; i < nBlocks; ++i) sorted[i] = blocks[i];
                flows = null;
                lastFlow = null;
                firstRest = 0;
                nRest = nBlocks;
                while (nRest > 0)
                {

                    // find the upper-left-most block in the rest list
                    while (sorted[firstRest] == null)
                    {
                        ++firstRest;
                    }
                    int p = firstRest;
                    subBlk0 = sorted[p];
                    // Scans forward until a block lies strictly past the current candidate on the
                    // secondary axis, keeping the block that primaryCmp ranks first as the new
                    // flow's start.
                    for (int i = firstRest + 1; i < nBlocks; ++i)
                    {
                        subBlk1 = sorted[i];
                        if (subBlk1 == null)
                        {
                            continue;
                        }
                        if (subBlk0 != null && subBlk0.secondaryDelta(subBlk1) > 0)
                        {
                            break;
                        }
                        if (subBlk1.primaryCmp(subBlk0) < 0)
                        {
                            p = i;
                            subBlk0 = subBlk1;
                        }
                    }

                    // create a new flow, starting with the upper-left block
                    sorted[p] = null;
                    --nRest;
                    subBlk0.next = null;
                    // Each flow begins with this block. flows[0] holds the first flow, and later
                    // flows are linked through next.
                    flow = new TextFlow(this, subBlk0);
                    if (lastFlow != null)
                    {
                        lastFlow.next = flow;
                    }
                    else
                    {
                        if (flows == null)
                            flows = new TextFlowList(1);
                        flows[0] = flow;
                    }
                    lastFlow = flow;

                    // find blocks that fit in after the flow
                    fontSize = subBlk0.lines.words.fontSize;
                    // stackNext forms a stack of blocks already in the flow. When no block fits
                    // after the top one, the search backs up to the block beneath it, and the loop
                    // ends when the stack is empty.
                    subBlk0.stackNext = null;
                    subBlk1 = subBlk0;
                    while (subBlk1 != null)
                    {
                        // Search limit on the secondary axis: 2.5 times the size of the first word
                        // of the block's first line, which is 25 units at 10 points.
                        maxSep = maxBlockSpacing * subBlk1.lines.words.fontSize;
                        subBlk0 = null;
                        p = -1;
                        for (int i = firstRest; i < nBlocks; ++i)
                        {
                            subBlk2 = sorted[i];
                            if (subBlk2 == null)
                            {
                                continue;
                            }
                            // The scan stops at the first block farther than maxSep, or at one
                            // lying past the best candidate found so far.
                            if (subBlk1.secondaryDelta(subBlk2) > maxSep)
                            {
                                break;
                            }
                            if (subBlk0 != null && subBlk0.secondaryDelta(subBlk2) > 0)
                            {
                                break;
                            }
                            // A candidate must lie below subBlk1 according to isBelow, and among
                            // those the one primaryCmp ranks first wins.
                            if (subBlk2.isBelow(subBlk1) != null &&
                                (subBlk0 == null || subBlk2.primaryCmp(subBlk0) < 0))
                            {
                                p = i;
                                subBlk0 = subBlk2;
                            }
                        }
                        // If flow.blockFits accepts the candidate, it is removed from the rest,
                        // added to the flow and pushed onto the stack, so the next search starts
                        // below it.
                        if (subBlk0 != null && flow.blockFits(subBlk0, subBlk1))
                        {
                            sorted[p] = null;
                            --nRest;
                            subBlk0.next = null;
                            flow.addBlock(subBlk0);
                            fontSize = subBlk0.lines.words.fontSize;
                            subBlk0.stackNext = subBlk1;
                            subBlk1 = subBlk0;
                        }
                        else
                        {
                            // No fitting block was found after the top block, so it is popped and
                            // the search resumes from the block under it.
                            subBlk1 = subBlk1.stackNext;
                        }
                    }
                }

                // Releases the reference taken from getTextEncoding at the start.
                if (uMap != null)
                {
                    uMap.decRefCnt();
                }
            }
        }

        /// <summary>
        /// Direction tests built on getType. A code whose class is N or X counts as neither L nor
        /// R.
        /// </summary>
        private bool unicodeTypeR(int c) => getType(c) == 'R';
        private bool unicodeTypeL(int c) => getType(c) == 'L';

        /// <summary>
        /// Looks up a code point's class in typeTable. Codes above 0xFFFF get X. Other codes use
        /// the entry for their high byte, and an entry of X defers to its string indexed by the low
        /// byte: for 0x0641, entry 0x06 is read and, if it is X, position 0x41 of its string.
        /// </summary>
        private char getType(int c)
        {

            if (c > 0xffff)
            {
                return 'X';
            }
            int ub = (c >> 8) & 0xff;
            char t = typeTable[ub].type;
            if (t == 'X')
            {
                t = typeTable[ub].vector[c & 0xff];
            }

            return t;
        }

        /// <summary>
        /// Writes the page's text through outputFunc in one of three modes: raw drawing order,
        /// physical layout built from line fragments, or reading order from the flows made by
        /// coalesce. It first prepares the encoded space, end-of-line and end-of-page strings. It
        /// returns early, writing nothing, when no text encoding is available.
        /// </summary>
        internal void dump(TextWriter outputStream, TextOutputFunc outputFunc, bool physLayout)
        {
            // output text
            StringBuilder space = new StringBuilder(8);
            StringBuilder eol = new StringBuilder(16);
            StringBuilder eop = new StringBuilder(8);


            // large enough for any UTF-8 char
            space.Length = 8;
            // to be determined below
            eol.Length = 17;
            eol[16] = ' ';
            eop.Length = 8;

            UnicodeMap uMap = GlobalParams.Instance.getTextEncoding();
            if (uMap == null)
            {
                return;
            }
            // spaceLen, the encoded size of U+0020, is passed to outputFunc alongside the space
            // string.
            int spaceLen = uMap.mapUnicode(0x20, space);


            int eolLen = 0;
            // The end-of-line style follows the global setting. Unix maps U+000A and Mac maps
            // U+000D through the encoding, while DOS writes CR LF into the builder directly.
            switch (GlobalParams.Instance.getTextEOL())
            {
                case EndOfLineKind.eolUnix:
                    eolLen = uMap.mapUnicode(0x0a, eol);
                    break;
                case EndOfLineKind.eolDOS:
                    eol[0] = '\x0d';
                    eol[1] = '\x0a';
                    eol.Length = 2;
                    break;
                case EndOfLineKind.eolMac:
                    eolLen = uMap.mapUnicode(0x0d, eol);
                    break;
            }
            eop.Append("ENDOFPAGE");
            int eopLen = eop.Length;

            // When page breaks are enabled, the eop string is written after all of the page's
            // text.
            var pageBreaks = GlobalParams.Instance.getTextPageBreaks();

            if (rawOrder)
            {
                // Raw mode walks the chain from its first word. Words whose baselines differ by
                // less than half a font size share a line and get a space only if the gap exceeds
                // 0.15 font sizes; any other next word, or none, gets a line break. At 10 points,
                // a next word at x 103 after an xMax of 100 gets a space, since 103 > 101.5.
                for (TextWord word = rawWords[0]; word != null; word = word.next)
                {
                    string s = "";
                    dumpFragment(word.text, 0, word.len, uMap, ref s);
                    outputFunc(outputStream, s, s.Length);
                    if (word.next != null &&
                        System.Math.Abs(word.next.base_ - word.base_) < maxIntraLineDelta * word.fontSize)
                    {
                        if (word.next.xMin > word.xMax + minWordSpacing * word.fontSize)
                        {
                            outputFunc(outputStream, space.ToString(), spaceLen);
                        }
                    }
                    else
                    {
                        outputFunc(outputStream, eol.ToString(), eolLen);
                    }
                }
            }
            else if (physLayout)
            {
                // Physical layout collects one fragment per line from every block, starting with
                // an array of 256 fragments, and then sorts them top to bottom.
                int n = 256;
                TextLineFrag[] frags = new TextLineFrag[n];
                for (int i = 0; i < n; i++)
                    frags[i] = new TextLineFrag();

                int nFrags = 0;
                for (int primaryRot = 0; primaryRot < nBlocks; primaryRot++)
                {
                    TextBlock blk = blocks[primaryRot];
                    for (TextLine line = blk.lines; line != null; line = line.next)
                    {
                        // When the array is full it doubles, for example from 256 to 512. The new
                        // slots get fresh fragment objects so that init can be called on them.
                        if (nFrags == n)
                        {
                            n *= 2;
                            frags = ManagedHelper.Resize(frags, n);
                            for (int i = nFrags; i < n; i++)
                                frags[i] = new TextLineFrag();
                        }
                        // Each fragment spans the whole line, from 0 to line.len, and
                        // computeCoords runs before the sort that orders the fragments.
                        frags[nFrags].init(line, 0, line.len);
                        frags[nFrags].computeCoords(true);
                        ++nFrags;
                    }
                }
                Array.Sort(frags, 0, nFrags, new TextLineFrag.cmpYXPrimaryRotComparer());

                // colsSoFar counts the columns already written on the current output line. Spaces
                // pad it up to the fragment's col, so text lines up with its position on the page.
                int colsSoFar = 0;
                for (int i = 0; i < nFrags; i++)
                {
                    TextLineFrag f = frags[i];
                    while (colsSoFar < f.col)
                    {
                        outputFunc(outputStream, space.ToString(), spaceLen);
                        ++colsSoFar;
                    }

                    string s = "";
                    // The count returned by dumpFragment advances the column position by the
                    // amount the fragment produced.
                    colsSoFar += dumpFragment(new IntList(f.line.text), f.start, f.len, uMap, ref s);
                    outputFunc(outputStream, s, s.Length);

                    // A next fragment whose baseline is within half the font size, and which
                    // starts at or after the current column, continues the same output line with
                    // no line break.
                    if (i < nFrags - 1 && frags[i + 1].col >= colsSoFar &&
                        System.Math.Abs(frags[i + 1].base_ - f.base_) <= maxIntraLineDelta * f.line.words.fontSize)
                    {
                        continue;
                    }
                    int nEOL;
                    if (i < nFrags - 1)
                    {
                        // Otherwise the number of line breaks follows the baseline gap measured in
                        // font sizes, clamped to the range 1 to 5. With 10-point text, a gap of 34
                        // gives 3 breaks and a gap of 80 gives 5.
                        nEOL = (int)((frags[i + 1].base_ - f.base_) / f.line.words.fontSize);
                        if (nEOL < 1)
                        {
                            nEOL = 1;
                        }
                        else if (nEOL > 5)
                        {
                            nEOL = 5;
                        }
                    }
                    else
                    {
                        nEOL = 1;
                    }
                    for (; nEOL > 0; --nEOL)
                    {
                        outputFunc(outputStream, eol.ToString(), eolLen);
                    }
                    colsSoFar = 0;
                }
            }
            else
            {
                // Reading-order mode walks each flow, then its blocks, then their lines.
                if (flows != null)
                {
                    for (TextFlow flow = flows[0]; flow != null; flow = flow.next)
                    {
                        for (TextBlock blk = flow.blocks[0]; blk != null; blk = blk.next)
                        {
                            for (TextLine line = blk.lines; line != null; line = line.next)
                            {
                                int n = line.len;
                                // A hyphenated line drops its last character unless it is the last
                                // line of the flow's last block. No space follows it either, so
                                // the word runs straight on into the next line.
                                if (line.hyphenated && (line.next != null || blk.next != null))
                                {
                                    --n;
                                }
                                string s = "";
                                dumpFragment(new IntList(line.text), 0, n, uMap, ref s);
                                outputFunc(outputStream, s, s.Length);
                                // After an unhyphenated line, a space follows if another line
                                // comes next in the block. At the end of a block, a space follows
                                // if the next block's first word has the same font size, and a
                                // line break otherwise. The flow's last line gets nothing here.
                                if (!line.hyphenated)
                                {
                                    if (line.next != null)
                                    {
                                        outputFunc(outputStream, space.ToString(), spaceLen);
                                    }
                                    else if (blk.next != null) {
                                        if (blk.next.lines.words.fontSize == blk.lines.words.fontSize)
                                        {
                                            outputFunc(outputStream, space.ToString(), spaceLen);
                                        }
                                        else
                                        {
                                            outputFunc(outputStream, eol.ToString(), eolLen);
                                        }
                                    }
                                }
                                
                            }
                        }
                        // Two line breaks follow every flow, including the last one.
                        outputFunc(outputStream, eol.ToString(), eolLen);
                        outputFunc(outputStream, eol.ToString(), eolLen);
                    }
                }
            }
            if (pageBreaks)
            {
                outputFunc(outputStream, eop.ToString(), eopLen);
            }

            // Releases the encoding reference; the early return above is taken only when no
            // reference was obtained.
            uMap.decRefCnt();
        }


        /// <summary>
        /// Encodes len characters of text, appends them to s, and returns a count of what it wrote.
        /// With a Unicode encoding, runs of the opposite direction are reversed and wrapped in
        /// embedding marks. Otherwise characters are written in order, or all reversed when the
        /// page is right-to-left.
        /// </summary>
        private int dumpFragment(IntList text, int start, int len, UnicodeMap uMap, ref string s)
        {
            StringBuilder lre = new StringBuilder(8);
            StringBuilder rle = new StringBuilder(8);
            StringBuilder rcrlf = new StringBuilder(8);
            StringBuilder out_ = new StringBuilder(8);

            // large enough for any UTF-8 char
            out_.Length = 8;

            // RCRLF will be only printed out if there is a right to left character
            rcrlf.Length = 8;

            int n;

            int bs;

            int nDigits;
            int nUsed = 0;
            // With a Unicode encoding, the three directional marks are each encoded once before
            // the text is processed.
            if (uMap.isUnicode())
            {
                n = uMap.mapUnicode(0x202a, lre);  // Left-to-Right Embedding
                int lreLen = n;

                n = uMap.mapUnicode(0x202b, rle); // Right-to-Left Embedding
                int rleLen = n;

                n = uMap.mapUnicode(0x202c, rcrlf); // Pop Directional Formatting
                int rcrlfLen = n;


                // Left-to-right page. The loop alternates between a run of non-R characters,
                // written as they are, and a run of non-L characters, written reversed between RLE
                // and PDF. For a, b, R1, R2 the output is a b RLE R2 R1 PDF.
                if (primaryLR)
                {
                    int i = 0;
                    while (i < len)
                    {
                        //Print all characters before the first right-to-left
                        //character, there will be no output if start char is
                        //right-to-left type
                        for (n = i; n < len && !unicodeTypeR(text[n]); ++n)
                        {
                        }
                        for (int k = i; k < n; ++k)
                        {
                            bs = uMap.mapUnicode(text[k], out_);
                            // Only the first bs characters of out_ belong to this character's
                            // encoding.
                            s += out_.ToString(0, bs);
                            ++nUsed;
                        }

                        i = n;

                        //Print the following chars up to the next left-to-right char
                        //in reverse order, surrounded with Unicode 202b-202c
                        //(RLE - PDF  Right-to-Left Embedding Pop Directional Format)
                        for (n = i; n < len && !unicodeTypeL(text[n]); ++n)
                        {
                        }
                        if (n > i)
                        {
                            s = s + rle.ToString();
                            for (int k = n - 1; k >= i; --k)
                            {
                                bs = uMap.mapUnicode(text[k], out_);
                                s += out_.ToString(0, bs);
                                ++nUsed;
                            }
                            s = s + rcrlf.ToString();
                            i = n;
                        }
                    }
                }
                else
                {
                    // Right-to-left page. The whole fragment is wrapped in RLE and PDF and scanned
                    // from the end: runs of non-L characters are written reversed, and runs of
                    // non-R characters are written forward between LRE and PDF. For R1, R2, L1, L2
                    // the output is RLE LRE L1 L2 PDF R2 R1 PDF.
                    s = s + rle.ToString();

                    int i = len - 1;
                    while (i >= 0)
                    {

                        for (n = i; n >= 0 && !unicodeTypeL(text[n]); --n)
                        {
                        }
                        for (int k = i; k > n; --k)
                        {
                            bs = uMap.mapUnicode(text[k], out_);
                            s += out_.ToString(0, bs);
                            ++nUsed;
                        }

                        i = n;

                        for (n = i; n >= 0 && !unicodeTypeR(text[n]); --n)
                        {
                        }
                        if (n < i)
                        {
                            s = s + lre.ToString();
                            for (int k = n + 1; k <= i; ++k)
                            {
                                bs = uMap.mapUnicode(text[k], out_);
                                s += out_.ToString(0, bs);
                                ++nUsed;
                            }
                            s = s + rcrlf.ToString();
                            i = n;
                        }
                    }
                    s = s + rcrlf.ToString();
                }
            }
            else
            {
                // Without a Unicode encoding, each character is mapped into out_ resized to 2.
                // Results whose first character is NUL are skipped, and nUsed grows by the number
                // of characters appended.
                if (primaryLR)
                {
                    for (int i = 0; i < len; ++i)
                    {
                        out_.Length = 2;
                        nDigits = uMap.mapUnicode(text[i], out_);
                        if (nDigits > 0)
                        {
                            if (out_.ToString(0, nDigits)[0] != 0)
                            {
                                s = s + out_.ToString(0, nDigits);
                                nUsed += nDigits;
                            }
                        }
                    }
                }
                else
                {
                    // Right-to-left pages are written in reverse character order, with no
                    // directional marks.
                    for (int i = len - 1; i >= 0; --i)
                    {
                        out_.Length = 2;
                        nDigits = uMap.mapUnicode(text[i], out_);
                        if (nDigits > 0)
                        {
                            if (out_.ToString(0, nDigits)[0] != 0)
                            {

                                s = s + out_.ToString(0, nDigits);
                                nUsed += nDigits;
                            }
                        }
                    }
                }
            }
            // In the Unicode path the count grows by one per source character; the directional
            // marks and multi-unit encodings do not add to it.
            return nUsed;
        }




    }
}
