using System;
using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PDFDoc
    {
        //------------------------------------------------------------------------
        // PDFDoc
        //------------------------------------------------------------------------

        private double pdfVersion;

        private Zallavio.Text.PDF.Accurate.Streams.PdfBaseStream str = null;

        private bool ok;

        private PdfError errCode = PdfError.errNone;

        private XRef xref = null;
        private Catalog catalog = null;
        private Links links = null;
        private Outline outline = null;

        //Used for Error printing
        private ManagedHelper _managedHelp = null;
        private ManagedHelper ManagedHelper {
            get
            {
#if !COM_VISIBLE
                if (_managedHelp == null) _managedHelp = new ManagedHelper();
#endif
                return _managedHelp;
            }
        }
        public PDFDoc(System.IO.Stream pdfFileStream, string ownerPassword, string userPassword)
        {
            ok = false;
            errCode = PdfError.errNone;

            str = null;
            xref = null;
            catalog = null;
            links = null;
            outline = null;

            // create stream
            PdfObject obj = PdfObject.initNull();
            str = new PdfFileStream(pdfFileStream, 0, false, 0, obj);


            ok = setup(ownerPassword, userPassword);
        }

        private int headerSearchSize = 1024;
        private double supportedPDFVersionNum = 1.7;
        private string supportedPDFVersionStr = "1.7";
        private bool setup(string ownerPassword, string userPassword)
        {

            str.reset();

            // check header
            checkHeader();

            // read xref table
            xref = new XRef(str);
            if (!(xref.isOk()))
            {
                ManagedHelper.mError(-1, "Couldn't read xref table");
                errCode = xref.getErrorCode();
                return false;
            }

            // check for encryption
            if (!checkEncryption(ownerPassword, userPassword))
            {
                errCode = PdfError.errEncrypted;
                return false;
            }

            // read catalog
            catalog = new Catalog(xref);
            if (!catalog.isOk())
            {
                ManagedHelper.mError(-1, "Couldn't read page catalog");
                errCode = PdfError.errBadCatalog;
                return false;
            }

            // read the outline dictionary
            outline = new Outline(catalog.getOutline(), xref);


            // done
            return true;
        }
        private bool checkEncryption(String ownerPassword,String userPassword)
        {
            PdfObject encrypt;
            SecurityHandler secHdlr;
            bool ret;

            xref.getTrailerDict().dictLookup("Encrypt", out encrypt);
            if (encrypt.isDict())
            {
                if ((secHdlr = SecurityHandler.make(this, encrypt)) !=null)
                {
                    if (secHdlr.checkEncryption(ownerPassword, userPassword))
                    {
                        xref.setEncryption(secHdlr.getPermissionFlags(),
                                            secHdlr.getOwnerPasswordOk(),
                                            secHdlr.getFileKey(),
                                            secHdlr.getFileKeyLength(),
                                            secHdlr.getEncVersion(),
                                            secHdlr.getEncAlgorithm());
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    ret = false;
                }
            }
            else
            {
                ret = true;
            }
            encrypt.free();
            return ret;
        }
        private void checkHeader()
        {
            pdfVersion = 0;
            char[] hdrBuf = new char[headerSearchSize];

            int i;
            for (i = 0; i < headerSearchSize; ++i)
            {
                hdrBuf[i] = (char)str.getChar();
            }

            for (i = 0; i < headerSearchSize - 5 && (hdrBuf.Length >= 5 && new string(hdrBuf).Substring(i, 5) != "%PDF-"); ++i) ;

            if (!(i < headerSearchSize - 5))
            {
                ManagedHelper.mError(-1, "May not be a PDF file (continuing anyway)");
            }
            else
            {
                str.moveStart(i);

                string toksOut;
                if ((toksOut = ManagedHelper.mStrTok(new string(hdrBuf).Substring(i + 5), " \t\n\r") )== null)
                {
                    ManagedHelper.mError(-1, "May not be a PDF file (continuing anyway)");
                }
                else
                {
                    pdfVersion = Zallavio.Text.PDF.Accurate.ManagedHelper.ATOF(toksOut);
                    if (!(hdrBuf[i + 5] >= '0' && hdrBuf[i + 5] <= '9') || pdfVersion > (supportedPDFVersionNum + 0.0001))
                    {
                        ManagedHelper.mError(-1, "PDF version %s -- xpdf supports version %s"
           + " (continuing anyway)",
           toksOut,supportedPDFVersionStr);
                    }
                }
            }
        }

        internal void displayPages(TextOutputDev out_, int firstPage, int lastPage, double hDPI, double vDPI, int rotate, bool useMediaBox, bool crop, bool doLinks)
        {
            bool abortCheckCbkOld = false;
            object abortCheckCbkDataOld= null;
            for (int page = firstPage; page <= lastPage; ++page)
            {
                displayPage(out_, page, hDPI, vDPI, rotate, useMediaBox, crop,
                  doLinks, abortCheckCbkOld, abortCheckCbkDataOld);
            }
        }
        private void displayPage(TextOutputDev out_, int page, double hDPI, double vDPI, int rotate, bool useMediaBox, bool crop, bool doLinks, bool abortCheckCbk, object abortCheckCbkData)
        {
            Page page_ = catalog.getPage(page);

            if (doLinks)
            {
                if (links != null)
                { }
                getLinks(page_);
                page_.display(out_, hDPI, vDPI, rotate, useMediaBox, crop, links, catalog, abortCheckCbk, abortCheckCbkData);
            }
            else
            {
                page_.display(out_, hDPI, vDPI, rotate, useMediaBox, crop, null, catalog, abortCheckCbk, abortCheckCbkData);
            }
        }

        private void getLinks(Page page)
        {
            links = null;
        }

        internal int getNumPages()
        {
            return catalog.getNumPages();
        }

        internal bool isOk()
        {
            return ok;
        }

        internal XRef getXRef()
        {
            return xref;
        }
    }
}
