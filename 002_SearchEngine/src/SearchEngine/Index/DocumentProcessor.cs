using System;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DA3.FS;
using IndexOutput = Zallavio.SearchEngine.DA3.FS.IndexOutput;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index
{
	/// <summary> Processes all indexable text involved with an HTMLDocument and makes it ready to
	/// be added to the index.
	/// </summary>
	internal class DocumentProcessor
	{
		
		/// <summary> This hashtable holds details of every unique word in the document that is to be indexed.
		/// The word is the key stored in occurenceEntry, with the number of occurances, each with a
		/// position in the document, being its value in occurrenceValue. The
		/// occurrence values in this hashtable are all objects of type OccurrenceValue
		/// </summary>
		private Hashtable occurrenceTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
        private Slice slice; //the slice we are indexing into...
		private DWriter dWriter; //the document info writer (index of documents id'd by id includes links to the token files)
		private int maxFieldLength = 2147483647;
		private ArrayList occurrences;
		private List<int> occurrenceIgnores = new List<int>();//the list of items in ArrayList occurrences, for which we don't store their location in the TI
		private OccurrenceSorter occurrenceSorter = new OccurrenceSorter();
        private Configuration configuration;
        private int termIndexInterval = 128;
		
		public DocumentProcessor(Slice slice,Configuration configuration)
		{
            this.slice = slice;
            this.configuration = configuration;
		}
		
		public int IndexDocument(Documents.Document doc)
		{
            using (dWriter = new DWriter(slice.Id, slice.Directory, configuration))
            {
                if (doc.DocumentId == 0) doc.DocumentId = slice.GetNewDocumentId();
                dWriter.AddDocument(doc.DocumentRecord);
                dWriter.Close();
            }
            occurrenceTable.Clear();
            int tokens = InvertDocument(doc);
            ArrayList occurrenceList = new ArrayList(occurrenceTable.Values);
            occurrenceList.Sort(occurrenceSorter);
            WriteOccurrenceList(occurrenceList);
            return tokens;
		}
		
		private int InvertDocument(Documents.Document doc)
		{
            int tokens = 0;
			occurrences = new ArrayList();
            int numTokens = 0; //number of tokens - including stopwords
            int numTokensWithoutStopWords = 0; //number of tokens in document excluding stopwords
            
			Documents.DocumentText text = doc.docText;
			
			if (text != null)
			{
				if (text.Words != null)
				{
                    //Loop the words for this doc
                    foreach (Zallavio.SearchEngine.DataAccess.Word wordObj in text.Words)
					{
                        if (!configuration.IndexNumbers && Text.IsNumber(wordObj.WordContent))
                        {
                            continue; //skip numbers 
                        }

						AddPosition(wordObj, numTokensWithoutStopWords++); //add this word to the index hashtable
                        if (++numTokens >= maxFieldLength)
						{
                            break;
						}
					}

                    if (text.Words != null) text.Words.Clear();
                    doc.FinalizeIndexing();

				}
				else
				{
					//then text was not been successfully read from the file (possibly using the base)
                    Log.WriteLogEntry("DocumentIndex", "Couldn't read file for indexing; " + doc.Uri.AbsoluteUri, configuration);
				}
				
                tokens += numTokens;
			}
			
			return tokens;
		}
        /// <summary>
        /// Add a word to the index being created... either to the terms in the index or to a position in the occurrence hashtable
        /// </summary>
        /// <param name="word"></param>
        /// <param name="position"></param>
		
		private void  AddPosition(Word word, int position)
		{
            Word w = word.Clone(); //cloned so that the calling program does not see replacements happening
            w.WordContent = w.WordContent.ToLowerInvariant();
            if (configuration.IgnoreDiacritics) w.WordContent = Text.RemoveDiacritics(w.WordContent); //removes , ~, ^ etc
            Occurrence val = (Occurrence) occurrenceTable[w.WordContent];
            if (val != null)
            {
                //Add a position to the occurrence...
                val.positions.Add(position);
                val.freq++;
				val.weight += (int) (word.Weight * w.BoostFactor);
                if (word.InTitle > 0)
                    occurrenceIgnores.Add(occurrences.Count);
                if (val.word.WordContent.CompareTo(word.WordContent) == 0)
                    occurrences.Add(val.word);
                else
                {
                    if (occurrenceTable.ContainsKey(word.WordContent))
                        occurrences.Add(((Occurrence)occurrenceTable[word.WordContent]).word);
                    else
                        occurrences.Add(val.word);
                }
            }
            else
            {
                if (word.InTitle > 0)
                    occurrenceIgnores.Add(occurrences.Count);
                //Create Token objects for each new occurence of a word...
                Occurrence occurrenceValue = new Occurrence(w, position);
				occurrenceValue.weight = (int) (w.Weight * w.BoostFactor);
                occurrenceTable[w.WordContent] = occurrenceValue;
                occurrences.Add(w);
            }
            if (!occurrenceTable.ContainsKey(word.WordContent))
            {
                Occurrence occurrenceValue = new Occurrence(word);
                occurrenceTable[word.WordContent] = occurrenceValue;
                occurrences[occurrences.Count - 1] = word;
            }
        }

        private void WriteOccurrenceList(ArrayList occurrenceList)
        {
            IndexOutput dty = null;
            IndexOutput lps = null;
            IndexOutput ocl = null;
            IndexOutput oci = null;
            LexiconEntryWriter lw = null;
            Word titleWord = null;
            try
            {
                dty = slice.Directory.CreateOutput(slice.Id + ".dty");
                lps = slice.Directory.CreateOutput(slice.Id + ".lps");
                if (configuration.CreateForwardIndex)
                {
                    ocl = slice.Directory.CreateOutput(slice.Id + ".ocl");
                    oci = slice.Directory.CreateOutput(slice.Id + ".oci");
                }
                lw = new LexiconEntryWriter(slice.Directory, slice.Id, termIndexInterval);

                LexiconEntry lexiconEntry = new LexiconEntry();
                for (int i = 0; i < occurrenceList.Count; i++)
                {
                    Occurrence oc = occurrenceList[i] as Occurrence;
                    if (oc.word.WordContent.Length > 0) // only include the entry if there is actually a term
                    {
                        lexiconEntry.Set(1, dty.GetFilePointer(), lps.GetFilePointer(), - 1);
                        lw.Add(oc.word, lexiconEntry);
                        if (
                            titleWord == null 
                            || 
                            (titleWord.WordContent.Length > oc.word.WordContent.Length 
                            && oc.word.WordContent.StartsWith(" "))
                            ) titleWord = oc.word;
                        int freqToWrite = oc.freq;
                        if (Text.IsInStopList(oc.word.WordContent, configuration))
                        {
                            freqToWrite = 0;
                        }
                        
                        //Write all the values to the token files "dty" and "lps"

                        //dty contains for each unique word
                        //  * frequency of occurrence throughout entire document(s) that were indexed
                        //  * weight/score
                        //  * pointer/position for "lps" file of unique word
                        dty.WriteVInt(0); //this unused thing used to be num docs
                        dty.WriteVInt(freqToWrite);
                        dty.WriteVInt(oc.weight);
                        dty.WriteLong(lps.GetFilePointer());
                                                
                        //lps contains for each unique word - the above frequency of occurrence value
                        // Between 1 and 'frequency of occurrence' of the following
                        //  - POSITIONS (word offsets) relative to the previous position 
                        //these two values are used to calculate the proximity of the words searched
                        int lastPos = 0;
                        ArrayList temp = oc.positions;
                        for (int p = 0; p < freqToWrite; p++)
                        {
                            int currPos = (int) temp[p];
                            lps.WriteVInt(currPos - lastPos);
                            lastPos = currPos;
                        }
                    }
                }
            }
            finally
            {
                System.IO.IOException exceptionToThrow = null;
                if (dty != null)
                {
                    try
                    {
                        dty.Close();
                    }
                    catch (System.IO.IOException e)
                    {
                        if (exceptionToThrow == null)
                            exceptionToThrow = e;
                    }
                }
                if (lps != null)
                {
                    try
                    {
                        lps.Close();
                    }
                    catch (System.IO.IOException e)
                    {
                        if (exceptionToThrow == null)
                            exceptionToThrow = e;
                    }
                }
                if (lw != null)
                {
                    try
                    {
                        lw.Close();
                    }
                    catch (System.IO.IOException e)
                    {
                        if (exceptionToThrow == null)
                            exceptionToThrow = e;
                    }
                }
                if (exceptionToThrow != null)
                {
                    throw new System.IO.IOException(exceptionToThrow.StackTrace);
                }
            }

            if (configuration.CreateForwardIndex)
            {
                bool footerFlag = false;

                //forward index
                int totalWords = 0;
                for (int i = 0; i < occurrences.Count; i++)
                {
                    Word w;
                    w = occurrences[i] as Word;

                    if (w.WordContent.Contains(
                        Documents.Parser.footerMarker))
                        footerFlag = true;
                    if ((occurrenceIgnores.BinarySearch(i) >= 0 || footerFlag) && titleWord != null)
                    {
                        totalWords++;
                        //record these terms as the title term id
                        ocl.WriteInt(titleWord.TISPosition);
                    }
                    else
                    {
                        totalWords++;
                        ocl.WriteInt(w.TISPosition);
                    }
                }
                oci.WriteVLong(0);
                oci.WriteVLong(totalWords); //WRITE TOTAL WORDS
                ocl.Close();
                oci.Close();
            }
        }
	}
}
