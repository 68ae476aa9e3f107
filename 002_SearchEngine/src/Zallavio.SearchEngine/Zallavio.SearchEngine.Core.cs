/*
 * Reads OpenDocument spreadsheets by unzipping just the content.xml entry and passing it to the
 * XML parser base as UTF-8, returning null when extraction fails. Also supplies a comparer that
 * orders objects as Word instances.
 */
using System;

namespace WordComparers
{
	internal class WordComparer: System.Collections.IComparer
	{
		// Methods
		public int Compare( object x , object y )
		{
			// A non-Word or null x becomes null under as, so the CompareTo call throws.
			return ((x as Zallavio.SearchEngine.DataAccess.Word ).CompareTo(y as Zallavio.SearchEngine.DataAccess.Word ));
		}

		public WordComparer()
		{}
	}
}

namespace Zallavio.SearchEngine.Documents
{
	public class OdsDocumentParser : XmlDocumentParser
	{	
				
		public OdsDocumentParser( Configuration configuration ) : base(configuration )
		{}

		// Methods
		public override DocumentText Read( System.IO.Stream stream , Document document , System.Text.Encoding encoding )
		{
			try
			{
				Zallavio.SearchEngine.Utils.ZipExtractor extractor = new Zallavio.SearchEngine.Utils.ZipExtractor( stream );
				System.IO.Stream content = extractor.ExtractFiles( new Zallavio.SearchEngine.Utils.ZipExtractor.FileChooser(IsWantedEntry ) , (System.Collections.ArrayList)null );
				// The caller's encoding is ignored; the extracted content is always decoded as
				// UTF-8.
				return base.Read( content , document , System.Text.Encoding.UTF8 );
			}
			catch(ZipExtractionException)
			{
				// Only zip extraction errors become null; other exceptions propagate.
				return null;
			}
		}

		private bool IsWantedEntry( string entryName )
		{
			// Exact, case-sensitive match, so "Content.xml" or a nested path such as
			// "a/content.xml" is not extracted.
			if ( entryName == "content.xml") return true;
			return false;
		}
	}
}

#pragma warning restore
