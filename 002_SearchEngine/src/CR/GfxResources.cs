/*
 * Holds a page's or form's resource dictionaries and resolves names against them, falling back
 * through a chain of enclosing resources. The constructor builds a font dictionary object from the
 * Font entry and keeps the XObject, ColorSpace, Pattern, Shading and ExtGState entries as objects.
 * Each lookup walks from this level through next until one level's dictionary holds the name, so
 * inner resources shadow outer ones with the same name.
 */
using System;
namespace Zallavio.Text.PDF.Accurate
{
  internal class GfxResources
  {

       public GfxResources(XRef xref, Dict resDict, GfxResources nextA)
       {
         if (resDict != null) {
           fonts = null;
           PdfObject fontObj;
           // Font is read unfetched so that, when it is a reference, the reference can be passed
           // to GfxFontDict along with the fetched dictionary; a direct dictionary passes a null
           // reference.
           resDict.lookupNF("Font", out fontObj);
           if (fontObj.isRef()) {
             PdfObject obj1;
             fontObj.fetch(xref, out obj1);
             if (obj1.isDict()) {
                Ref ref1 = fontObj.getRef();
               fonts = new GfxFontDict(xref, ref ref1, obj1.getDict());
             }
             obj1.free();
           } else if (fontObj.isDict()) {
             Ref f1 = null;
             fonts = new GfxFontDict(xref, ref f1, fontObj.getDict());
           }
           fontObj.free();
           
           resDict.lookup("XObject", out xObjDict);
           resDict.lookup("ColorSpace", out colorSpaceDict);
           resDict.lookup("Pattern", out patternDict);
           resDict.lookup("Shading", out shadingDict);
           resDict.lookup("ExtGState", out gStateDict);
         } else {
           // With no resource dictionary, every entry is a null object, so this level is skipped
           // during lookups and only next is searched.
           fonts = null;
           xObjDict = PdfObject.initNull();
           colorSpaceDict = PdfObject.initNull();
           patternDict = PdfObject.initNull();
           shadingDict = PdfObject.initNull();
           gStateDict = PdfObject.initNull();
         }
         next = nextA;
       }


  

       /// <summary>
       /// Returns the first font found along the chain; when none has it, logs an error and returns
       /// null.
       /// </summary>
       internal GfxFont lookupFont(String name) {
    GfxFont font;
    GfxResources resPtr;
    for (resPtr = this; resPtr != null; resPtr = resPtr.next) {
      if (resPtr.fonts != null) {
         if ((font = resPtr.fonts.lookup(name))!=null)
        return font;
      }
    }
    ManagedHelper.mError(-1, "Unknown font " + name, name);
    return null;
  }

  /// <summary>
  /// Unlike the other lookups, this logs nothing and leaves obj as a null object when no level
  /// defines the name.
  /// </summary>
  internal void lookupColorSpace(String name, out PdfObject obj) {
    GfxResources resPtr;

    for (resPtr = this; resPtr != null; resPtr = resPtr.next) {
      if (resPtr.colorSpaceDict.isDict()) {
         if (!resPtr.colorSpaceDict.dictLookup(name, out obj).isNull()) {
        return;
      }
         obj.free();
      }
    }
    obj = PdfObject.initNull();
  }



  /// <summary>
  /// Resolves the name through the chain and returns true with the found object; otherwise it logs
  /// an error and returns false.
  /// </summary>
  internal bool lookupXObject(String name, ref PdfObject obj) {
    GfxResources resPtr;

      for (resPtr = this; resPtr != null; resPtr = resPtr.next) {
          if (resPtr.xObjDict.isDict()) {
              if (!resPtr.xObjDict.dictLookup(name, out obj).isNull())
                  return true;
              obj.free();
          }
      }
    ManagedHelper.mError(-1, "XObject '%s' is unknown", name);
    return false;
  }

  /// <summary>
  /// Uses the unfetched lookup, so a reference entry counts as found without being resolved.
  /// </summary>
  internal bool lookupXObjectNF(String name, PdfObject obj) {
      GfxResources resPtr;

      for (resPtr = this; resPtr != null; resPtr = resPtr.next) {
          if (resPtr.xObjDict.isDict()) {
              if (!resPtr.xObjDict.dictLookupNF(name, out obj).isNull())
                  return true;
              obj.free();
          }
      }
    ManagedHelper.mError(-1, "XObject '%s' is unknown", name);
    return false;
  }


   

    internal GfxPattern lookupPattern(string p)
    {
        throw new InvalidOperationException("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns true with the named graphics-state object from the nearest level that has it;
    /// otherwise it logs an error and returns false.
    /// </summary>
    internal bool lookupGState(string name, ref PdfObject obj)
    {
      GfxResources resPtr;

      for (resPtr = this; resPtr != null; resPtr = resPtr.next) {
        if (resPtr.gStateDict.isDict()) {
           if (!resPtr.gStateDict.dictLookup(name, out obj).isNull()) {
            return true;
          }
           obj.free();
        }
      }
      ManagedHelper.mError(-1, "ExtGState '%s' is unknown", name);
      return false;
    }



#region privates

GfxFontDict	fonts;
  PdfObject	xObjDict;
  PdfObject	colorSpaceDict;
  PdfObject	patternDict;
  PdfObject	shadingDict;
  PdfObject	gStateDict;
  /// <summary>
  /// Enclosing resources searched when this level lacks a name; null ends the chain.
  /// </summary>
  GfxResources	next;
#endregion
}
}
