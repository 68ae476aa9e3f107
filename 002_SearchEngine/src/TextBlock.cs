using System;

namespace Zallavio.Text.PDF.Accurate
{
    class TextBlock
    {
        internal TextPage page; // parent page
        private int rot; // rotation
        internal double xMin, xMax; // bounding box in farthest-clockwise
        internal double yMin, yMax; // coordinate system
        internal double priMin, priMax; // column min/max primary coordinates
        private TextPool pool; // pool of words
        internal TextLine lines; // linked list of lines
        private TextLine curLine; // most recently added line
        private int nLines; // number of lines
        internal int charCount; // number of characters
        internal int col; // starting column
        internal int nColumns; // number of columns
        internal TextBlock next; // next block in list
        internal TextBlock stackNext; // next block on stack

        // Max difference in primary coordinates of duplicated words, in em's
        private const double dupMaxPriDelta = 0.1;

        // Max difference in secondary coordinates of duplicated words, in em's
        private const double dupMaxSecDelta = 0.2;

        // Max distance of a word's baseline from the line's baseline, in em's
        private const double maxIntraLineDelta = 0.5;

        // Inter-character spacing that triggers a new word, in em's
        private const double minCharSpacing = -0.2;

        // Inter-word spacing that ends a line, in em's
        private const double maxWordSpacing = 1.5;

        //------------------------------------------------------------------------
        // TextBlock
        //------------------------------------------------------------------------

        public TextBlock(TextPage pageA, int rotA)
        {
            page = pageA;
            rot = rotA;
            yMin = xMin = 0.0;
            yMax = xMax = -1.0;
            priMin = 0;
            priMax = page.pageWidth;
            pool = new TextPool();
            lines = null;
            curLine = null;
            next = null;
            stackNext = null;
        }



        // Add <word> to this block.
        internal void addWord(TextWord word)
        {
            pool.addWord(word);
            if (xMin > xMax) {
                xMin = word.xMin;
                xMax = word.xMax;
                yMin = word.yMin;
                yMax = word.yMax;
            } else {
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



        // Coalesce the blocks, so that it can be read correctly in one
        // linear pass.
        internal void coalesce(UnicodeMap uMap)
        {
            TextWord word0, word1, word2, prev, bestWord0, bestWord1;
            TextLine line, line1, line2;
            int i, j, k, n, nd, top, startBase, bottom, bestWordBaseIdx;
            double minBase, maxBase, fontSize, dx;
            bool found;
            TextLine[] lineArray;

            // discard duplicated text (fake boldface, shadowed text, ...)
            for (n = pool.minBaseIdx; n <= pool.maxBaseIdx; ++n) {
                word0 = pool.getPool(n);
                while (word0 != null) {
                    double dupPriThresh = dupMaxPriDelta * word0.fontSize;
                    double dupSecThresh = dupMaxSecDelta * word0.fontSize;
                    if (rot == 0 || rot == 3) {
                        top = pool.getBaseIdx(word0.base_ + dupSecThresh);
                    } else {
                        top = pool.getBaseIdx(word0.base_ - dupSecThresh);
                    }

                    found = false;
                    word1 = null;
                    word2 = null;
                    for (i = n; i <= top; ++i) {
                        if (i == n) {
                            word1 = word0;
                            word2 = word0.next;
                        } else {
                            word1 = null;
                            word2 = pool.getPool(i);
                        }
                        for (; word2 != null; word2 = word2.next) {
                            if (word2.len == word0.len &&
                                !memcmp(word2.text, word0.text))
                            {
                                switch (rot) {
                                case 0:
                                    found = (Math.Abs(word0.xMin - word2.xMin) < dupPriThresh &&
                                             Math.Abs(word0.xMax - word2.xMax) < dupPriThresh &&
                                             Math.Abs(word0.yMin - word2.yMin) < dupSecThresh &&
                                             Math.Abs(word0.yMax - word2.yMax) < dupSecThresh);
                                    break;
                                case 1:
                                    found = (Math.Abs(word0.xMin - word2.xMin) < dupSecThresh &&
                                             Math.Abs(word0.xMax - word2.xMax) < dupSecThresh &&
                                             Math.Abs(word0.yMin - word2.yMin) < dupPriThresh &&
                                             Math.Abs(word0.yMax - word2.yMax) < dupPriThresh);
                                    break;
                                case 2:
                                    found = (Math.Abs(word0.xMin - word2.xMin) < dupPriThresh &&
                                             Math.Abs(word0.xMax - word2.xMax) < dupPriThresh &&
                                             Math.Abs(word0.yMin - word2.yMin) < dupSecThresh &&
                                             Math.Abs(word0.yMax - word2.yMax) < dupSecThresh);
                                    break;
                                case 3:
                                    found = (Math.Abs(word0.xMin - word2.xMin) < dupSecThresh &&
                                             Math.Abs(word0.xMax - word2.xMax) < dupSecThresh &&
                                             Math.Abs(word0.yMin - word2.yMin) < dupPriThresh &&
                                             Math.Abs(word0.yMax - word2.yMax) < dupPriThresh);
                                    break;
                                }
                            }
                            if (found) break;
                            word1 = word2;
                        }
                        if (found) break;
                    }
                    if (found) {
                        if (word1 != null)
                            word1.next = word2.next;
                        else
                            pool.setPool(i, word2.next);
                    } else {
                        word0 = word0.next;
                    }
                }
            }

            curLine = null;
            i = pool.minBaseIdx;
            charCount = 0;
            nLines = 0;
            while (true) {

                // find the first non-empty line
                while (i <= pool.maxBaseIdx && pool.getPool(i) == null)
                    ++i;
                if (i > pool.maxBaseIdx)
                    break;

                // look for the left-most word within the next few lines --
                // this avoids starting a new column just because of one
                // odd word near the top
                j = i;
                for (k = i + 1;
                     k <= pool.maxBaseIdx && k < i + 4;
                     ++k)
                {
                    if (pool.getPool(k) != null &&
                        pool.getPool(k).primaryCmp(pool.getPool(j)) < 0)
                        j = k;
                }

                // remove the leftmost word from the pool
                word0 = pool.getPool(j);
                pool.setPool(j, word0.next);
                word0.next = null;

                // start a new line
                line = new TextLine(this, word0.rot, word0.base_);

                // add the leftmost word to the new line
                line.addWord(word0);
                prev = word0;

                fontSize = word0.fontSize;
                minBase = word0.base_ - maxIntraLineDelta * fontSize;
                maxBase = word0.base_ + maxIntraLineDelta * fontSize;
                startBase = pool.getBaseIdx(minBase);
                bottom = pool.getBaseIdx(maxBase);

                // build the line
                while (true) {
                    // find the left-most word whose baseline is in range and
                    // which follows the previous word closely enough
                    bestWordBaseIdx = 0;
                    bestWord0 = null;
                    bestWord1 = null;
                    for (j = startBase; j <= bottom; ++j) {
                        word0 = null;
                        for (word1 = pool.getPool(j); word1 != null; word1 = word1.next) {
                            if (word1.base_ >= minBase && word1.base_ <= maxBase &&
                                (dx = prev.primaryDelta(word1)) >= minCharSpacing * fontSize) {
                                if (dx < maxWordSpacing * fontSize &&
                                    (bestWord1 == null || word1.primaryCmp(bestWord1) < 0)) {
                                    bestWordBaseIdx = j;
                                    bestWord0 = word0;
                                    bestWord1 = word1;
                                }
                                break;
                            }
                            word0 = word1;
                        }
                    }
                    if (bestWord1 == null)
                        break;

                    // remove it from the pool and add it to the line
                    if (bestWord0 != null) {
                        bestWord0.next = bestWord1.next;
                    } else {
                        pool.setPool(bestWordBaseIdx, bestWord1.next);
                    }
                    bestWord1.next = null;
                    line.addWord(bestWord1);
                    prev = bestWord1;
                }

                // sort the line into the list (in the rotated coordinate system)
                if (curLine != null && line.cmpYX(curLine) > 0) {
                    line1 = curLine;
                    line2 = curLine.next;
                } else {
                    line1 = null;
                    line2 = lines;
                }
                for (; line2 != null && line.cmpYX(line2) > 0; line2 = line2.next)
                {
                    line1 = line2;
                }

                if (line1 != null)
                {
                    line1.next = line;
                }
                else
                {
                    lines = line;
                }
                line.next = line2;
                curLine = line;

                // coalesce the line, split words at spaces
                line.coalesce(uMap);
                charCount += line.len;
                ++nLines;
            }

            // build the line list
            lineArray = new TextLine[nLines];
            for (i = 0, line = lines; line != null; ++i, line = line.next) {
                lineArray[i] = line;
            }

            // sort the line list into xy order
            Array.Sort(lineArray, new TextLine.cmpXYComparer());

            // sort lines into columns: scan through the page looking at
            // each pair of lines
            nColumns = 0;
            for (i = 0; i < nLines; ++i) {
                line1 = lineArray[i];
                nd = 0;

                for (j = 0; j < i; ++j) {
                    line2 = lineArray[j];
                    if (line2.primaryDelta(line1) >= 0) {
                        n = line2.col[line2.len] + 1;
                    } else {
                        k = 0;
                        switch (rot) {
                        case 0:
                            for (k = 0; k < line2.len && line1.xMin >= 0.5 * (line2.edge[k] + line2.edge[k+1]); ++k)
                                ;
                            break;
                        case 1:
                            for (k = 0; k < line2.len && line1.yMin >= 0.5 * (line2.edge[k] + line2.edge[k+1]); ++k)
                                ;
                            break;
                        case 2:
                            for (k = 0; k < line2.len && line1.xMax <= 0.5 * (line2.edge[k] + line2.edge[k+1]); ++k)
                                ;
                            break;
                        case 3:
                            for (k = 0; k < line2.len && line1.yMax <= 0.5 * (line2.edge[k] + line2.edge[k+1]); ++k)
                                ;
                            break;
                        }
                        n = line2.col[k];
                    }
                    if (n > nd)
                        nd = n;
                }

                for (k = 0; k <= line1.len; ++k)
                    line1.col[k] += nd;
                if (line1.col[line1.len] > nColumns)
                    nColumns = line1.col[line1.len];
            }
        }



        private bool memcmp(IntList list, IntList list_2) {
            if (list.Count != list_2.Count)
                return true;
            for (int i = 0; i < list.Count; i++)
                if (list[i] != list_2[i])
                    return true;
            return false;
        }

        // Update the priMin, priMax variables.  The region between priMin
        // and priMax is the multi-column part of the page space, i.e., all
        // column divisions are entirely contained in this region.
        internal void updatePriMinMax(TextBlock blk)
        {
            double minA, maxA;
            bool haveMinA, haveMaxA;

            haveMinA = haveMaxA = false;
            minA = maxA = 0;		// make gcc happy
            switch (page.primaryRot) {
            case 0:
            case 2:
                if (blk.yMin < yMax && blk.yMax > yMin) {
                    if (blk.xMin < xMin) {
                        minA = blk.xMax;
                        haveMinA = true;
                    }
                    if (blk.xMax > xMax) {
                        maxA = blk.xMin;
                        haveMaxA = true;
                    }
                }
                break;
            case 1:
            case 3:
                if (blk.xMin < xMax && blk.xMax > xMin) {
                    if (blk.yMin < yMin) {
                        minA = blk.yMax;
                        haveMinA = true;
                    }
                    if (blk.yMax > yMax) {
                        maxA = blk.yMin;
                        haveMaxA = true;
                    }
                }
                break;
            }
            if (haveMinA) {
                if (minA > xMin)
                    minA = xMin;
                if (minA > priMin)
                    priMin = minA;
            }
            if (haveMaxA) {
                if (maxA < xMax)
                    maxA = xMax;
                if (maxA < priMax)
                    priMax = maxA;
            }
        }



        // Return the secondary coordinate difference between this block
        // and <blk>.  This will be negative when <*this> is aligned
        // above or to the left of <blk>.
        internal double secondaryDelta(TextBlock blk)
        {
            double delta;

            delta = 0;			// make gcc happy
            switch (rot) {
            case 0:
                delta = blk.yMin - yMax;
                break;
            case 1:
                delta = xMin - blk.xMax;
                break;
            case 2:
                delta = yMin - blk.yMax;
                break;
            case 3:
                delta = blk.xMin - xMax;
                break;
            }
            return delta;
        }



        // Return -1 if <*this> should precede <blk> in the reading
        // order, 1 if <blk> should precede <*this>, 0 if there is no
        // determined order.
        internal int primaryCmp(TextBlock blk)
        {
            double cmp;

            cmp = 0; // make gcc happy
            switch (rot) {
            case 0:
                cmp = xMin - blk.xMin;
                break;
            case 1:
                cmp = yMin - blk.yMin;
                break;
            case 2:
                cmp = blk.xMax - xMax;
                break;
            case 3:
                cmp = blk.yMax - yMax;
                break;
            }
            return cmp < 0 ? -1 : cmp > 0 ? 1 : 0;
        }

        internal void finalize()
        {
            throw new InvalidOperationException("The method or operation is not implemented.");
        }

        internal object isBelow(TextBlock blk) {
            bool below = false; // make GCC happy
            switch (page.primaryRot) {
            case 0:
                below = xMin >= blk.priMin && xMax <= blk.priMax && yMin > blk.yMin;
                break;
            case 1:
                below = yMin >= blk.priMin && yMax <= blk.priMax && xMax < blk.xMax;
                break;
            case 2:
                below = xMin >= blk.priMin && xMax <= blk.priMax && yMax < blk.yMax;
                break;
            case 3:
                below = yMin >= blk.priMin && yMax <= blk.priMax && xMin > blk.xMin;
                break;
            }
            return below;
        }
    }
}
