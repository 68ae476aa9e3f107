/*
 * Holds two typed collections that turn to and from flat strings. ExpressionOperatorsCollection
 * reads a space-separated token list two tokens at a time into ExpressionOperators pairs and
 * writes each pair back as its AND value, a space, then its OR value. FileTypeCollection reads
 * comma-separated "extension-mimetype" entries into FileTypeItem objects and writes them back in
 * that same form. Both string constructors leave the collection empty when given null, and both
 * hide their typed indexer from designer serialization.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Zallavio.SearchEngine.Search;


namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// A collection of expression operators, used for specifying operators for each grouping in an expression
    /// </summary>
	public class ExpressionOperatorsCollection : CollectionBase
	{
		public ExpressionOperatorsCollection()
		{
		}
		public ExpressionOperatorsCollection(string itemsString)
		{
			if(itemsString != null)
			{
				// j flips between 0 and 1, so every second token closes a pair with the token
				// before it. For "a b c d e" this gives (a,b) and (c,d), and the unpaired trailing
				// "e" is dropped.
				string[] tmpItems = itemsString.Split(' ');
				int j=0;
				ExpressionOperators newItem;
				for(int i = 0;i<tmpItems.Length;i++)
				{
					if(j==1) 
					{
						newItem = new ExpressionOperators(tmpItems[i-1],tmpItems[i]);
						List.Add(newItem);
						j=0;
					}
					else j++;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		public ExpressionOperators this[int index] 
		{
			get
			{
				return ((ExpressionOperators)(List[index]));
			}
		}
		/// <summary>
		/// Pairs are joined by single spaces with no trailing space, for example "a b c d" for two
		/// pairs.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < List.Count; i++)
			{
				sb.Append(this[i].AND);
				sb.Append(" ");
				sb.Append(this[i].OR);
				if(i<List.Count-1) sb.Append(" ");
			}
		
			return sb.ToString();
		}
		
		public void Add(ExpressionOperators item)
		{
			List.Add(item);
		}
		public void Remove(ExpressionOperators item)
		{
			List.Remove(item);
		}
	}

	/// <summary>
	/// A collection of FileTypeItem, used to specify the mimetype for a file extension.
	/// </summary>
	public class FileTypeCollection : CollectionBase
	{
		public FileTypeCollection()
		{
		}
		public FileTypeCollection(string itemsString)
		{
			if(itemsString != null)
			{
				string[] items = itemsString.Split(',');
				string[] temp;
				FileTypeItem newItem;
				for(int i = 0;i<items.Length;i++)
				{
					// Only the first two parts of each entry are used.
					// "txt-text/plain,pdf-application/pdf" gives two items. An entry with no '-'
					// leaves temp with one element, so temp[1] throws IndexOutOfRangeException.
					temp = items[i].Split('-');
					newItem = new FileTypeItem(temp[0],temp[1]);
					List.Add(newItem);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		public FileTypeItem this[int index] 
		{
			get
			{
				return ((FileTypeItem)(List[index]));
			}
		}

		/// <summary>
		/// Writes the same "ext-mime" entries joined by commas that the string constructor reads.
		/// </summary>
		public override string ToString()
		{
			string returnString = "";
			for (int i = 0; i < List.Count; i++)
			{
				returnString += this[i].Extension;
				returnString += "-";
				returnString += this[i].MimeType;
				if(i<List.Count-1) returnString += ",";
			}
		
			return returnString;
		}
		
		public void Add(FileTypeItem item)
		{
			List.Add(item);
		}

		public void Remove(FileTypeItem item)
		{
			List.Remove(item);
		}
	}

	/// <summary>
	/// An item containing a file extension and its corresponding mimetype
	/// </summary>
	public class FileTypeItem
	{
		private string extension;
		/// <summary>
		/// The file extension, without the period.
		/// </summary>
		public string Extension
		{
			get
			{
				return extension;
			}
			set
			{
				extension = value;
			}
		}

		private string mimeType;
		/// <summary>
		/// The mimetype of the above file extension
		/// </summary>
		public string MimeType
		{
			get
			{
				return mimeType;
			}
			set
			{
				mimeType = value;
			}
		}
		
		public FileTypeItem()
		{
			extension = "";
			mimeType = "";
		}
		public FileTypeItem(string ext, string mime)
		{
			extension = ext;
			mimeType = mime;
		}

		public override string ToString()
		{
			// This display form uses " > " and differs from the "-" form that FileTypeCollection
			// reads and writes.
			return Extension+" > "+mimeType;
		}
	}
}
