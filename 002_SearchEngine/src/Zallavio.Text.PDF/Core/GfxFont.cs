namespace Zallavio.Text.PDF.Accurate {
    internal class GfxFontCIDWidthExcep{
        public int first;			// first CID in range
        public int last;			// last CID in range
		public double width;			// width for all chars in range
    }

    internal class GfxFontCIDWidthExcepV{
        internal int first;			// first CID in range
        internal int last;			// last CID in range
        internal double height;			// height for all chars in range
        internal double vx;			// x-coord of character origin
        internal double vy;			// y-coord of character origin
    }

    // Container for the CID -> {width,height,vx,vy} mapping.
    internal class GfxFontCIDWidths {
        public double defWidth;		// default character width
        public double defHeight;		// default character height
        public double defVY;			// default character origin y-coord
        public GfxFontCIDWidthExcep[] exceps = null;	// exceptions
        public int nExceps = 0;		// number of valid entries in exceps
        public GfxFontCIDWidthExcepV[] excepsV = null;        // vertical metric exceptions
        public int nExcepsV = 0;		// number of valid entries in excepsV
    }
}
