// IMPORTS
using System;

namespace Layout2 {
    internal struct Tile
    {
        public String Label;
        public int Width;
        public int Height;
        public djI2ZjxqHakva1edspZ.Anchor Style;
        public int Flags;

        // CONSTRUCTOR
        public Tile(String label, int width, int height, djI2ZjxqHakva1edspZ.Anchor style, int flags)
        {
            Label = label;
            Width = width;
            Height = height;
            Style = style;
            Flags = flags;
        } // END CONSTRUCTOR
    } // END STRUCT DEFINITION Tile
    
} // END NAMESPACE Layout2
