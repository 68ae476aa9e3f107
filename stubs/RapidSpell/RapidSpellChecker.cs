// STAND-IN for the maker's separate RapidSpell spell-checker library (ZallavioS.RapidSpell.RapidSpellChecker), which
// no package registry serves. The web service's SearchSuggestionsModel checks the words of a query with it: this
// class of the same name and namespace checks them against word lists (the index's Dictionaries files, one word a
// line) and suggests the nearest listed words. 003_Web compiles it from here.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZallavioS.RapidSpell
{
    /// <summary>
    /// Spell checker over word lists: a main dictionary file and an optional user dictionary file,
    /// each holding one word per line.
    /// </summary>
    public class RapidSpellChecker
    {
        private string licenseKey;
        private string dictFilePath;
        private HashSet<string> mainWords;
        private HashSet<string> userWords = new HashSet<string>();
        private HashSet<string> anyCaseWords;
        private bool includeUserDictionaryInSuggestions;

        public RapidSpellChecker(string licenseKey)
        {
            this.licenseKey = licenseKey;
        }

        /// <summary>
        /// Path of the main dictionary (one word per line)
        /// </summary>
        public string DictFilePath
        {
            get { return dictFilePath; }
            set { dictFilePath = value; mainWords = null; }
        }

        public bool AllowAnyCase { get; set; }
        public bool IgnoreWordsWithDigits { get; set; }
        public bool LookIntoHyphenatedText { get; set; }
        public bool CheckCompoundWords { get; set; }

        public void SetUserDictionary(string path)
        {
            userWords = ReadWords(path);
            mainWords = null;
        }

        public void SetIncludeUserDictionaryInSuggestions(bool include)
        {
            includeUserDictionaryInSuggestions = include;
        }

        /// <summary>
        /// True if the word is spelt correctly
        /// </summary>
        public bool LookUp(string word)
        {
            if (word.Length == 0 || (IgnoreWordsWithDigits && word.IndexOfAny("0123456789".ToCharArray()) >= 0))
                return true;
            if (LookIntoHyphenatedText && word.Trim('-').Contains("-"))
            {
                foreach (string part in word.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries))
                    if (!LookUp(part))
                        return false;
                return true;
            }
            return IsWord(word) || (CheckCompoundWords && IsCompound(word));
        }

        /// <summary>
        /// Correct words close to the given word, best first
        /// </summary>
        public ArrayList FindSuggestions(string word)
        {
            List<KeyValuePair<int, string>> scored = new List<KeyValuePair<int, string>>();
            string lowerWord = word.ToLower();
            int threshold = word.Length < 4 ? 600 : 700;
            IEnumerable<string> words = includeUserDictionaryInSuggestions ? MainWords.Concat(userWords) : MainWords;
            foreach (string candidate in words)
            {
                int score = suggestionScore2(candidate.ToLower(), lowerWord);
                if (score > threshold)
                    scored.Add(new KeyValuePair<int, string>(score, candidate));
            }
            scored.Sort((a, b) => a.Key != b.Key ? b.Key - a.Key : string.CompareOrdinal(a.Value, b.Value));
            ArrayList suggestions = new ArrayList();
            for (int i = 0; i < scored.Count && i < 10; i++)
                if (!suggestions.Contains(scored[i].Value))
                    suggestions.Add(scored[i].Value);
            return suggestions;
        }

        /// <summary>
        /// Similarity of two words from 0 (nothing alike) to 1000 (equal), from their edit distance
        /// (insertions, deletions, substitutions and swaps of neighbouring letters)
        /// </summary>
        public int suggestionScore2(string a, string b)
        {
            int longest = Math.Max(a.Length, b.Length);
            if (longest == 0)
                return 1000;
            int[,] d = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++)
                d[i, 0] = i;
            for (int j = 0; j <= b.Length; j++)
                d[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                    if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
                        d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
                }
            }
            return 1000 * (longest - d[a.Length, b.Length]) / longest;
        }

        private HashSet<string> MainWords
        {
            get
            {
                if (mainWords == null)
                {
                    mainWords = ReadWords(dictFilePath);
                    anyCaseWords = new HashSet<string>(mainWords.Concat(userWords), StringComparer.OrdinalIgnoreCase);
                }
                return mainWords;
            }
        }

        private bool IsWord(string word)
        {
            if (MainWords.Contains(word) || userWords.Contains(word))
                return true;
            if (AllowAnyCase)
                return anyCaseWords.Contains(word);
            return false;
        }

        //a compound word is made of two or more dictionary words of at least 2 letters each
        private bool IsCompound(string word)
        {
            for (int i = 2; i <= word.Length - 2; i++)
                if (IsWord(word.Substring(0, i)) && (IsWord(word.Substring(i)) || IsCompound(word.Substring(i))))
                    return true;
            return false;
        }

        private static HashSet<string> ReadWords(string path)
        {
            HashSet<string> words = new HashSet<string>();
            if (path != null && File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Trim().Length > 0)
                        words.Add(line.Trim());
            return words;
        }
    }
}
