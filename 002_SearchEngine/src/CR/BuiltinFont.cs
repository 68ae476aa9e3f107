/*
 * Stores a built-in font's metrics and answers glyph-width queries by name through a chained hash
 * table. BuiltinFontWidths buckets each name/width entry by a hash of its name and threads
 * colliding entries through their next fields, so a lookup walks only one bucket's list.
 * Gfx8BitFont reads the ascent, descent, bbox and widths from these objects and scales them by
 * 0.001.
 */
using System.Xml.Schema;

namespace Zallavio.Text.PDF.Accurate
{
    internal class BuiltinFont
    {
        public BuiltinFont(string name, string[] defaultBaseEnc,
                              short ascent, short descent, short[] bbox,
                              BuiltinFontWidths widths)
        {
            this.name = name;
            this.defaultBaseEnc = defaultBaseEnc;
            this.ascent = ascent;
            this.descent = descent;
            this.bbox = bbox;
            this.widths = widths;
        }

        public string name;
        public string[] defaultBaseEnc;
        public short ascent;
        public short descent;
        public short[] bbox = new short[4];
        public BuiltinFontWidths widths;
 
    }

    internal class BuiltinFontWidth
    {
        public BuiltinFontWidth(string name, ushort width, BuiltinFontWidth next)
        {
            this.name = name;
            this.width = width;
            this.next = next;
        }

        internal string name;
        internal ushort width;
        internal BuiltinFontWidth next;
    }

    internal class BuiltinFontWidths
    {

        /// <summary>
        /// Pushes each entry onto the front of its bucket, so among entries with equal hashes the
        /// later array element is found first; the passed entries' next fields are overwritten, and
        /// the first sizeA elements of widths must exist.
        /// </summary>
        public BuiltinFontWidths(BuiltinFontWidth[] widths, int sizeA)
        {
            int i;

                size = sizeA;

                 tab = new BuiltinFontWidth[size];

                for (i = 0; i < size; ++i)
                {
                    tab[i] = null;
                }

                for (i = 0; i < sizeA; ++i)
                {
                    int h = hash(widths[i].name);
                    widths[i].next = tab[h];
                    tab[h] = widths[i];
                }
                   
        }

        /// <summary>
        /// Multiplies the running uint value by 17 and adds each character's low byte, wrapping on
        /// overflow, then reduces it modulo size; "ab" gives 17*97+98 = 1747, which lands in bucket
        /// 47 when size is 100.
        /// </summary>
        int hash(string name)
        {
                uint h;
                int i;

                h = 0;
                for (i = 0; i < name.Length; ++i)
                {
                  h = (17 * h + (uint)(name[i] & 255));
                }
                return (int)(h % size);
        }

        private BuiltinFontWidth[] tab;
        private int size;

        /// <summary>
        /// Sets width and returns true on the first exact name match in the hashed bucket;
        /// otherwise it leaves width unchanged and returns false.
        /// </summary>
        internal bool getWidth(string name, ref ushort width)
        {
            int h = hash(name);
            for (BuiltinFontWidth fw = this.tab[h]; fw!=null; fw = fw.next)
            {
                if (name == fw.name)
                {
                    width = fw.width;
                    return true;
                }
            }
            return false;
        }



    }
}
