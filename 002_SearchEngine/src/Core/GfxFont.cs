/*
 * Orders CID width exceptions, horizontal and vertical, by the first CID of their range. It
 * subtracts the two first fields, so a negative, zero or positive result gives ascending order by
 * first CID.
 */
using System;
using System.Collections;

namespace Zallavio.Text.PDF.Accurate {	
    internal class GfxFontCIDWidthExcepComparer : IComparer
    {
        public int Compare( Object w1, Object w2 )
        {
            return ((GfxFontCIDWidthExcep)w1).first - ((GfxFontCIDWidthExcep)w2).first;
        }
    }

    internal class GfxFontCIDWidthExcepComparerV : IComparer
    {
        public int Compare( Object w1, Object w2 )
        {
            return ((GfxFontCIDWidthExcepV)w1).first - ((GfxFontCIDWidthExcepV)w2).first;
        }
    }
}
