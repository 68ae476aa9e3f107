using System;
using System.Collections.Generic;
using System.Text;

namespace Zallavio.Text.PDF.Accurate
{
    // A line of text.
    internal class TextLine
    {
        internal TextBlock blk; // parent block
        internal int rot; // text rotation
        internal double xMin, xMax; // bounding box
        internal double yMin, yMax;
        internal double base_; // baseline x or y coordinate
        internal TextWord words; // words in line
        internal TextWord lastWord; // last word
        internal int[] text;// Unicode text of the line, including
                                //   spaces between words
        internal double[] edge; // "near" edge x or y coord of each char
                                 //   (plus one extra entry for the last char)
        internal int[] col; // starting column number of each Unicode char
        internal int len; // number of Unicode chars
        internal int convertedLen; // total number of bytes in convertedText
        internal bool hyphenated; // set if last char is a hyphen
        internal TextLine next; // next line in block

        // Inter-character spacing that triggers a new word, in em's
        private const double minCharSpacing = -0.2;

        // Inter-character spacing that will be accepted as the usual
        // kerning, in em's
        private const double maxCharSpacing = 0.03;

        // Max difference in primary font sizes on the same line
        private const double maxWordFontSizeDelta = 0.05;

        // Max spacing width on a wide character
        private const double maxWideCharSpacingMul = 1.3;
        

        // Constructor for a new, empty line with baseline <baseA>.
        public TextLine(TextBlock blkA, int rotA, double baseA)
        {
            blk = blkA;
            rot = rotA;
            xMin = yMin = 0;
            xMax = yMax = -1;
            base_ = baseA;
            words = lastWord = null;
            text = null;
            edge = null;
            col = null;
            len = convertedLen = 0;
            hyphenated = false;
            next = null;
        }



        // Add a word to this line.
        internal void addWord(TextWord word)
        {
            if (lastWord != null)
            {
                lastWord.next = word;
            }
            else
            {
                words = word;
            }
            lastWord = word;
            if (xMin > xMax)
            {
                xMin = word.xMin;
                xMax = word.xMax;
                yMin = word.yMin;
                yMax = word.yMax;
            }
            else
            {
                if (word.xMin < xMin)
                    xMin = word.xMin;
                if (word.xMax > xMax)
                    xMax = word.xMax;
                if (word.yMin < yMin)
                    yMin = word.yMin;
                if (word.yMax > yMax)
                    yMax = word.yMax;
            }
        }

        internal int cmpYX(TextLine line)
        {
            int cmp;

            if ((cmp = secondaryCmp(line)) != 0)
                return cmp;
            return primaryCmp(line);
        }

        private int primaryCmp(TextLine line)
        {
            double cmp;

            cmp = 0; // make gcc happy
            switch (rot)
            {
                case 0:
                    cmp = xMin - line.xMin;
                    break;
                case 1:
                    cmp = yMin - line.yMin;
                    break;
                case 2:
                    cmp = line.xMax - xMax;
                    break;
                case 3:
                    cmp = line.yMax - yMax;
                    break;
            }
            return cmp < 0 ? -1 : cmp > 0 ? 1 : 0;
        }

        // Return -1 if <*this> should precede <line2> in the reading
        // order, 1 if <line2> should precede <*this>, 0 if there is no
        // determined order.
        private int secondaryCmp(TextLine line)
        {
            double cmp;

            cmp = rot == 0 || rot == 3 ? base_ - line.base_ : line.base_ - base_;
            return cmp < 0 ? -1 : cmp > 0 ? 1 : 0;
        }

        private int cmpXY(TextLine line1, TextLine line2)
        {
            int cmp;

            if ((cmp = line1.primaryCmp(line2)) != 0)
                return cmp;
            return line1.secondaryCmp(line2);
        }

        internal class cmpXYComparer : System.Collections.IComparer
        {
            public int Compare(object line1O, object line2O)
            {
                int cmp;

                TextLine line1 = line1O as TextLine;
                TextLine line2 = line2O as TextLine;

                if ((cmp = line1.primaryCmp(line2)) != 0)
                    return cmp;
                return line1.secondaryCmp(line2);
            }
        }

        // Append the Unicode text and an edge coordinate array for this
        // line.  Splits words at space characters.
        internal void coalesce(UnicodeMap uMap)
        {
            TextWord word1, word2;

            double space, delta, minSpace;
            bool isUnicode;
            StringBuilder charOut = new StringBuilder(8);
            int i, j;

            // compute space threshold
            if (words.next == null)
            {
                minSpace = 0;
            }
            else
            {
                if (words.len > 1 || words.next.len > 1)
                {
                    minSpace = 0;
                }
                else
                {
                    minSpace = words.primaryDelta(words.next);
                    for (word1 = words.next, word2 = word1.next;
                      word2 != null && minSpace > 0;
                      word1 = word2, word2 = word1.next)
                    {
                        if (word2.len > 1)
                        {
                            minSpace = 0;
                        }
                        delta = word1.primaryDelta(word2);
                        if (delta < minSpace)
                            minSpace = delta;
                    }
                }
            }
            if (minSpace <= 0)
            {
                space = maxCharSpacing * words.fontSize;
            }
            else
            {
                space = maxWideCharSpacingMul * minSpace;
            }

            // insert spaces and do the final coalesce
            for (word1 = words, word2 = words.next; word2 != null; )
            {
                if (word1.primaryDelta(word2) >= space)
                {
                    word1.spaceAfter = true;
                    word1 = word2;
                    word2 = word2.next;
                }
                else if (word1.font == word2.font && Math.Abs(word1.fontSize - word2.fontSize) < maxWordFontSizeDelta * words.fontSize && word2.charPos == word1.charPos + word1.charLen)
                {
                    word1.merge(word2);
                    word1.next = word2.next;
                    word2 = word1.next;
                }
                else
                {
                    word1 = word2;
                    word2 = word2.next;
                }
            }

            isUnicode = uMap != null ? uMap.isUnicode() : false;

            // compute total text length
            len = 0;
            for (word2 = words; word2 != null; word2 = word2.next)
            {
                len += word2.len;
                if (word2.spaceAfter)
                    ++len;
            }

            // build the text and edge arrays
            text = new int[len];
            edge = new double[len + 1];
            i = 0;
            for (word2 = words; word2 != null; word2 = word2.next)
            {
                for (j = 0; j < word2.len; ++j)
                {
                    text[i] = word2.text[j];
                    edge[i] = word2.edge[j];
                    ++i;
                }
                edge[i] = word2.edge[word2.len];
                if (word2.spaceAfter)
                {
                    text[i] = ' ';
                    ++i;
                }
            }

            // compute convertedLen and col, and check for hyphen at end of line
            col = new int[len + 1];
            convertedLen = 0;
            for (i = 0; i < len; ++i)
            {
                col[i] = convertedLen;
                if (isUnicode)
                {
                    ++convertedLen;
                }
                else if (uMap != null)
                {
                    if (charOut.Length == 0) charOut.Length = 2;
                    convertedLen += uMap.mapUnicode(text[i], charOut);
                }
            }
            col[len] = convertedLen;
            hyphenated = text[len - 1] == '-';
        }

        // Return the primary coordinate delta between the end of this
        // line and <line>.
        internal double primaryDelta(TextLine line)
        {
            double delta;

            delta = 0; // make gcc happy
            switch (rot)
            {
                case 0:
                    delta = line.xMin - xMax;
                    break;
                case 1:
                    delta = line.yMin - yMax;
                    break;
                case 2:
                    delta = xMin - line.xMax;
                    break;
                case 3:
                    delta = yMin - line.yMax;
                    break;
            }
            return delta;
        }
    }
}
