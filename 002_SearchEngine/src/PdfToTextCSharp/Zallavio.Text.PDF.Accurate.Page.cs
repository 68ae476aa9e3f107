using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class Page
    {
        //------------------------------------------------------------------------
        // Page
        //------------------------------------------------------------------------

        private PDFRectangle cropBox;
        private void KnownCompilerWarnings()
        {
            if (cropBox == null || mediaBox == null )
            {

            }
            cropBox = null;
            mediaBox = null;
        }
        private ManagedHelper _managedHelp = null;
        private ManagedHelper ManagedHelper
        {
            get
            {
#if !COM_VISIBLE
                if (_managedHelp == null) _managedHelp = new ManagedHelper();
#endif
                return _managedHelp;
            }
        }
        private XRef xref;
        private int num;
        private PageAttrs attrs; // could be NULL
        private bool ok;        // true if page is valid
        private PdfObject annots;
        private PdfObject contents;
        private PDFRectangle mediaBox;

        public Page(XRef xrefA, int numA, Dict pageDict, PageAttrs attrsA)
        {
            ok = true;
            xref = xrefA;
            num = numA;
            attrs = attrsA;

            // get annotations
            pageDict.lookupNF("Annots", out annots);
            if (annots.isRef() || annots.isArray() ||
                                annots.isNull())
            {
            }
            else
            {
                ManagedHelper.mError(-1, "Page annotations object (page %d) "
                        + "is wrong type (%s)",
                        num, annots.getTypeName());
                annots.free();
                goto err1;
            }

            // get contents
            pageDict.lookupNF("Contents", out contents);
            if (!(contents.isRef() || contents.isArray() ||
                                contents.isNull()))
            {
                ManagedHelper.mError(-1, "Page contents object (page %d) "
                        + "is wrong type (%s)",
                        num, contents.getTypeName());
                contents.free();
                goto err2;
            }
            return;

            // this is the error exit for all the lookups
            err1:
            annots = PdfObject.initNull();
            err2:
            contents = PdfObject.initNull();
            ok = false;
        }
        internal bool isOk()
        {
            return ok;
        }
        internal void display(TextOutputDev out_, double hDPI, double vDPI, int rotate, bool useMediaBox, bool crop, Links links, Catalog catalog, bool abortCheckCbk, object abortCheckCbkData)
        {
            displaySlice(out_, hDPI, vDPI,
                     rotate, useMediaBox, crop,
                     -1, -1, -1, -1,
                     links, catalog, abortCheckCbk, abortCheckCbkData);
        }
        void displaySlice(TextOutputDev out_,
                  double hDPI, double vDPI, int rotate,
                  bool useMediaBox, bool crop,
                  int sliceX, int sliceY, int sliceW, int sliceH,
                  Links links, Catalog catalog, bool abortCheckCbk, object abortCheckCbkData)
        {
            PDFRectangle mediaBox;
            PDFRectangle cropBox, baseBox;
            PDFRectangle box = null;
            int i;

            rotate += getRotate();
            if (rotate >= 360)
            {
                rotate -= 360;
            }
            else if (rotate < 0)
            {
                rotate += 360;
            }

            mediaBox = getMediaBox();
            cropBox = getCropBox();
            if (sliceW >= 0 && sliceH >= 0)
            {
                baseBox = useMediaBox ? mediaBox : cropBox;
                double kx = 72.0 / hDPI;
                double ky = 72.0 / vDPI;
                if (rotate == 90)
                {
                    if (out_.upsideDown())
                    {
                        box.x1 = baseBox.x1 + ky * sliceY;
                        box.x2 = baseBox.x1 + ky * (sliceY + sliceH);
                    }
                    else
                    {
                        box.x1 = baseBox.x2 - ky * (sliceY + sliceH);
                        box.x2 = baseBox.x2 - ky * sliceY;
                    }
                    box.y1 = baseBox.y1 + kx * sliceX;
                    box.y2 = baseBox.y1 + kx * (sliceX + sliceW);
                }
                else if (rotate == 180)
                {
                    box.x1 = baseBox.x2 - kx * (sliceX + sliceW);
                    box.x2 = baseBox.x2 - kx * sliceX;
                    if (out_.upsideDown())
                    {
                        box.y1 = baseBox.y1 + ky * sliceY;
                        box.y2 = baseBox.y1 + ky * (sliceY + sliceH);
                    }
                    else
                    {
                        box.y1 = baseBox.y2 - ky * (sliceY + sliceH);
                        box.y2 = baseBox.y2 - ky * sliceY;
                    }
                }
                else if (rotate == 270)
                {
                    if (out_.upsideDown())
                    {
                        box.x1 = baseBox.x2 - ky * (sliceY + sliceH);
                        box.x2 = baseBox.x2 - ky * sliceY;
                    }
                    else
                    {
                        box.x1 = baseBox.x1 + ky * sliceY;
                        box.x2 = baseBox.x1 + ky * (sliceY + sliceH);
                    }
                    box.y1 = baseBox.y2 - kx * (sliceX + sliceW);
                    box.y2 = baseBox.y2 - kx * sliceX;
                }
                else
                {
                    box.x1 = baseBox.x1 + kx * sliceX;
                    box.x2 = baseBox.x1 + kx * (sliceX + sliceW);
                    if (out_.upsideDown())
                    {
                        box.y1 = baseBox.y2 - ky * (sliceY + sliceH);
                        box.y2 = baseBox.y2 - ky * sliceY;
                    }
                    else
                    {
                        box.y1 = baseBox.y1 + ky * sliceY;
                        box.y2 = baseBox.y1 + ky * (sliceY + sliceH);
                    }
                }
            }
            else if (useMediaBox)
            {
                box = mediaBox;
            }
            else
            {
                box = cropBox;
                crop = false;
            }

            Gfx gfx = new Gfx(xref, out_, num,
                        attrs.getResourceDict(),
                        hDPI, vDPI, box,
                        crop ? cropBox : null, rotate);

            PdfObject obj;
            contents.fetch(xref, out obj);
            if (!obj.isNull())
            {
                gfx.saveState();
                gfx.display(ref obj);
                gfx.restoreState();
            }
            obj.free();

            // draw links
            if (links != null)
            {
                gfx.saveState();
                for (i = 0; i < links.getNumLinks(); ++i)
                {
                    Link link = links.getLink(i);
                    out_.drawLink(link, catalog);
                }
                gfx.restoreState();
                out_.dump();
            }

            // draw annotations
            Annots annotList = new Annots(xref, catalog, annots.fetch(xref, out obj));
            obj.free();
            if (annotList.getNumAnnots() > 0)
            {
                for (i = 0; i < annotList.getNumAnnots(); ++i)
                {
                    annotList.getAnnot(i).draw(gfx);
                }
                out_.dump();
            }
            annotList.finalize();
            gfx.finalize();
        }

        private PDFRectangle getCropBox()
        {
            return attrs.getCropBox();
        }

        private PDFRectangle getMediaBox()
        {
            return attrs.getMediaBox();
        }
        private int getRotate()
        {
            return attrs.getRotate();
        }
    }
}
