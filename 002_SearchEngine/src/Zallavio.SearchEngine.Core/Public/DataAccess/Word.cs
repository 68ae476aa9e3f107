using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>A word of a document's text, with its weight for ranking.</summary>
    public class Word : IComparable<Word>
    {
        public Word(string wordContent)
        {
            WordContent = wordContent;
        }

        public string WordContent { get; set; }
        /// <summary>Number of times the word occurs (times its boost).</summary>
        public int Weight { get; set; }
        public float BoostFactor { get; set; } = 1f;
        /// <summary>Greater than 0 when the word occurs in the document's title.</summary>
        public int InTitle { get; set; }
        /// <summary>Position of the word's entry in the lexicon (term info) file.</summary>
        public int TISPosition { get; set; }

        public Word Clone()
        {
            return (Word)MemberwiseClone();
        }

        public int CompareTo(Word other)
        {
            return string.CompareOrdinal(WordContent, other.WordContent);
        }

        public override string ToString()
        {
            return WordContent;
        }
    }
}
