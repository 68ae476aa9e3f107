/*
 * Resolves the box, rotation and resource attributes of one page-tree node, inheriting from the
 * parent node's PageAttrs when one is passed. Inherited values are taken first, then each key
 * present in the node's own dictionary overrides them, with readBox parsing and normalizing every
 * rectangle. A missing crop box falls back to the media box, and the bleed, trim and art boxes
 * fall back to the crop box. Page reads the result through the getters.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PageAttrs
    {
        //------------------------------------------------------------------------
        // PageAttrs
        //------------------------------------------------------------------------
        private bool haveCropBox;
        private PDFRectangle mediaBox = new PDFRectangle(); //The default media box if not set is 612 x 792 (8.5 x 11 inches). https://acrobatusers.com/tutorials/understanding_boxes_in_pdf_documents
        private PDFRectangle cropBox  = new PDFRectangle(); //Default return 0 0 0 0 per C++
        private PDFRectangle bleedBox = new PDFRectangle();
        private PDFRectangle trimBox  = new PDFRectangle();
        private PDFRectangle artBox   = new PDFRectangle();
        private int rotate;
        private PdfObject lastModified;
        private PdfObject boxColorInfo; //https://acrobatusers.com/tutorials/understanding_boxes_in_pdf_documents
        private PdfObject group;
        private PdfObject metadata;
        private PdfObject pieceInfo;
        private PdfObject separationInfo;
        private PdfObject resources;
        private bool ok;
        private void KnownCompilerWarnings()
        {
            if (ok)
            {
            }
            ok = false;
        }
        /// <summary>
        /// attrs is null for the root of the page tree; deeper nodes pass their parent's result.
        /// </summary>
        public PageAttrs(PageAttrs attrs, Dict dict)
        {
            PdfObject obj;

            // init inherited attributes
            if (attrs is object)
            {
                // Boxes are shared with the parent by reference; the parent is not altered later
                // because readBox assigns a new rectangle instead of writing into the existing
                // one.
                mediaBox    = attrs.mediaBox;
                cropBox     = attrs.cropBox;
                haveCropBox = attrs.haveCropBox;
                rotate      = attrs.rotate;
                attrs.resources.copy(out resources);
            }
            else
            {
                mediaBox.x1 = 0;
                mediaBox.y1 = 0;
                mediaBox.x2 = 612;
                mediaBox.y2 = 792;
                cropBox.x2 = cropBox.y2 = cropBox.x1 = cropBox.y1 = 0; //As per C++
                haveCropBox = false;
                rotate      = 0;
                resources = PdfObject.initNull();
            }

            // get attributes
            readBox(dict, "MediaBox",  ref mediaBox);
            // haveCropBox stays true when inherited, so a node without its own CropBox keeps the
            // ancestor's crop box instead of falling back to its media box.
            if (readBox(dict, "CropBox",  ref cropBox))
            {
                haveCropBox = true;
            }
            if (!haveCropBox)
            {
                // The crop box then refers to the same instance as the media box.
                cropBox = mediaBox;
            }
            // Each of these boxes starts as the crop box and is replaced only if its key holds a
            // valid rectangle.
            bleedBox = cropBox;
            readBox(dict, "BleedBox",  ref bleedBox);
            trimBox = cropBox;
            readBox(dict, "TrimBox",   ref trimBox);
            artBox = cropBox;
            readBox(dict, "ArtBox",    ref artBox);

            dict.lookup("Rotate", out obj);
            if (obj.isInt())
            {
                rotate = obj.getInt();
            }
            obj.free();
            // Rotation is brought into 0..359, so -90 becomes 270 and 450 becomes 90; a
            // non-integer Rotate keeps the inherited value.
            while (rotate < 0)
            {
                rotate += 360;
            }
            while (rotate >= 360)
            {
                rotate -= 360;
            }
            // These entries are kept as raw objects and are not inherited from the parent.
            dict.lookup("LastModified", out lastModified);
            dict.lookup("BoxColorInfo", out boxColorInfo);
            dict.lookup("Group", out group);
            dict.lookup("Metadata", out metadata);
            dict.lookup("PieceInfo", out pieceInfo);
            dict.lookup("SeparationInfo", out separationInfo);
            dict.lookup("Resources", out obj);
            // Only a dictionary replaces the inherited resources; any other value keeps them.
            if (obj.isDict())
            {
                resources.free();
                obj.copy(out resources);
            }
            obj.free();
        }

        /// <summary>
        /// Returns true and replaces box only when key maps to a four-element array of numbers;
        /// otherwise box is left untouched. Corners are swapped as needed so x1 &lt;= x2 and y1
        /// &lt;= y2, e.g. [612 792 0 0] becomes (0, 0, 612, 792).
        /// </summary>
        private bool readBox(Dict dict, string key, ref PDFRectangle box)
        {
            PDFRectangle tmp = new PDFRectangle();
            double t;
            PdfObject obj1;

            dict.lookup(key, out obj1);
            bool ret;
            PdfObject obj2;
            if (obj1.isArray() && obj1.arrayGetLength() == 4)
            {
                ret = true;
                obj1.arrayGet(0, out obj2);
                if (obj2.isNum())
                {
                    tmp.x1 = obj2.getNum();
                }
                else
                {
                    ret = false;
                }
                obj2.free();
                obj1.arrayGet(1, out obj2);
                if (obj2.isNum())
                {
                    tmp.y1 = obj2.getNum();
                }
                else
                {
                    ret = false;
                }
                obj2.free();
                obj1.arrayGet(2, out obj2);
                if (obj2.isNum())
                {
                    tmp.x2 = obj2.getNum();
                }
                else
                {
                    ret = false;
                }
                obj2.free();
                obj1.arrayGet(3, out obj2);
                if (obj2.isNum())
                {
                    tmp.y2 = obj2.getNum();
                }
                else
                {
                    ret = false;
                }
                obj2.free();
                // A single non-numeric element rejects the whole array, even though the other
                // elements were parsed.
                if (ret)
                {
                    if (tmp.x1 > tmp.x2)
                    {
                        t = tmp.x1;
                        tmp.x1 = tmp.x2;
                        tmp.x2 = t;
                    }
                    if (tmp.y1 > tmp.y2)
                    {
                        t = tmp.y1;
                        tmp.y1 = tmp.y2;
                        tmp.y2 = t;
                    }
                    box = tmp;
                }
            }
            else
            {
                ret = false;
            }
            obj1.free();
            return ret;
        }

        internal Dict getResourceDict()
        {
            // Returns null when neither this node nor any ancestor supplied a Resources
            // dictionary.
            return resources.isDict()?resources.getDict():null;
        }

        internal int getRotate()
        {
            return rotate;
        }

        internal PDFRectangle getCropBox()
        {
            return cropBox;
        }

        internal PDFRectangle getMediaBox()
        {
            return mediaBox;
        }
    }
}
