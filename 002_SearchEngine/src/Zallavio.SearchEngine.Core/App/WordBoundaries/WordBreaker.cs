using System;
using System.Globalization;
using Zallavio.SearchEngine;

namespace App.WordBoundaries
{
    /// <summary>
    /// Finds the boundaries of words within the text of a document.
    /// </summary>
    internal class WordBreaker
    {
        private bool useUnicodeWordRules;
        public char[] NonBreakingChars;
        public char[] BreakingChars;
        protected string Text;
        private int currentCharacterIndex;
        protected bool breakOnHyphen;
        protected int apostropheMode;
        public static int ApostropheModeOff = 1;
        public static int ApostropheModeOn = 2;
        /// <summary>
        /// sets properties based on a configuration
        /// </summary>
        /// <param name="config">the Configuration</param>
        internal WordBreaker(Configuration config)
        {
            useUnicodeWordRules = true;
            breakOnHyphen = false;
            apostropheMode = ApostropheModeOff;
            NonBreakingChars = config.WordNonBreakingCharacters.Replace(" ", "").ToCharArray(); //Characters within a word that do not implicate that a new word is starting
            BreakingChars = config.WordBreakingCharacters.Replace(" ", "").ToCharArray();
        }

        public virtual void Reset()
        {
            Text = "";
        }

        public virtual bool GetBreakOnHyphen()
        {
            return breakOnHyphen;
        }

        public virtual void SetBreakOnHyphen(bool a)
        {
            breakOnHyphen = a;
        }

        public virtual bool GetUseUnicodeWordRules()
        {
            return useUnicodeWordRules;
        }

        public virtual void SetUseUnicodeWordRules(bool a)
        {
            useUnicodeWordRules = a;
        }

        public virtual int GetApostropheMode()
        {
            return apostropheMode;
        }

        public virtual void SetApostropheMode(int a)
        {
            apostropheMode = a;
        }

        public virtual int GetTextLength()
        {
            currentCharacterIndex = Text.Length;
            return currentCharacterIndex;
        }


        /// <summary>
        /// Sets the document string of the Parser
        /// </summary>
        public virtual void SetText(string toThis)
        {
            Text = toThis;
            currentCharacterIndex = 0;
        }

        /// <summary>
        /// Gets the index of the first character after the run of word
        /// (or non-word) characters starting at the given index.
        /// If there is no such character, returns the length of the document.
        /// </summary>
        /// <param name="a">the index to start from</param>
        /// <returns>the index of the end of the run</returns>
        public virtual int FindNextBoundary(int a)
        {
            if (a < 0 || a > Text.Length) throw new ArgumentOutOfRangeException("Position (" + a + ") is outside the text.");
            currentCharacterIndex = a;
            bool currentIsWord = IsWordCharacter(currentCharacterIndex);
            while (currentCharacterIndex < Text.Length
                    && IsWordCharacter(currentCharacterIndex) == currentIsWord)
            {
                currentCharacterIndex++;
            }
            return currentCharacterIndex;
        }

        /// <summary>
        /// Gets the index of the start of the run of word (or non-word)
        /// characters that ends just before the given index.
        /// If the given index is 0, returns -1.
        /// </summary>
        /// <param name="a">the index to start from</param>
        /// <returns>the index of the start of the run</returns>
        public virtual int FindPreviousBoundary(int a)
        {
            if (a < 0 || a > Text.Length) throw new ArgumentOutOfRangeException("Previous position (" + a + ") is outside the text.");
            if (a == 0) return -1;
            currentCharacterIndex = a - 1;
            bool currentIsWord = IsWordCharacter(currentCharacterIndex);
            while (currentCharacterIndex >= 0
                    && IsWordCharacter(currentCharacterIndex) == currentIsWord)
            {
                currentCharacterIndex--;
            }
            currentCharacterIndex++;
            return currentCharacterIndex;
        }

        /// <summary>
        /// True if the given index is directly after the end of a word.
        /// </summary>
        /// <param name="a">the index to query</param>
        public virtual bool IsWordEnd(int a)
        {
            if ((a < Text.Length && IsBoundaryAt(a) && a > 0) || (a == Text.Length && a > 0))
            {
                return IsWordCharacter(a - 1);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True if the given index is on the beginning of a
        /// word.
        /// </summary>
        /// <param name="a">the index to query</param>
        public virtual bool IsWordStart(int a)
        {
            if (a < Text.Length && IsBoundaryAt(a) && a > 0)
            {
                return (!IsWordCharacter(a - 1) && IsWordCharacter(a));
            }
            else if (a == 0 && Text.Length > 0)
            {
                return Char.IsLetterOrDigit(Text[0]);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True if the given index is on a boundary between words and non-words.
        /// </summary>
        /// <param name="a">the index to query</param>
        public virtual bool IsBoundaryAt(int a)
        {
            if (a < 0 || a > Text.Length) throw new ArgumentOutOfRangeException("Position to test for a boundary " + a + " is outside the text of length " + Text.Length);
            if ((a == 0 || a == Text.Length))
            {
                return true;
            }
            else
            {
                return (FindNextBoundary(a - 1) == a);
            }

        }

        /// <summary>
        /// Tests whether or not the char at a given index is one of
        /// the characters that belong within a word
        /// </summary>
        /// <param name="a">the index</param>
        protected virtual bool IsInWordAt(int a)
        {
            return IsInWordAt(a, false, false, 0);
        }

        /// <summary>
        /// Checks whether the char at the given index is a non-breaking
        /// character followed by more of the word. Apostrophes followed by
        /// more of the word (when the apostrophe mode is not off) and hyphens
        /// (when breaking on hyphens) are not in the word.
        /// </summary>
        protected virtual bool IsInWordAt(int a, bool b, bool c, int e)
        {
            if (apostropheMode != ApostropheModeOff && Text[a] == '\'' && IsWordContinuation(a, b, c, e))
            {
                return false;
            }
            else if (breakOnHyphen && Text[a] == '-')
            {
                return false;
            }
            else
            {
                char currentChar = Text[a];
                if (IsNonBreakingChar(currentChar))
                {
                    return IsWordContinuation(a, b, c, e);
                }
                else if (IsBreakingChar(currentChar))
                {
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        protected bool IsBreakingChar(char t)
        {            
            for (int i = 0; i < BreakingChars.Length; i++)
            {
                if (t == BreakingChars[i]) return true;
            }
            return false;
        }

        protected bool IsNonBreakingChar(char t)
        {
            for (int i = 0; i < NonBreakingChars.Length; i++)
            {
                if (t == NonBreakingChars[i]) return true;
            }
            return false;
        }

        protected virtual bool IsWordContinuation(int a, int b)
        {
            return IsWordContinuation(a, false, false, b);
        }

        protected virtual bool IsWordContinuation(int a, bool b, bool c, int e)
        {
            if (a + 1 != Text.Length && e++ < 100 && (c || Char.IsLetterOrDigit(Text[a + 1]) || IsInWordAt(a + 1, true, false, e)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tests if the character at a given index is part of a word
        /// </summary>
        /// <param name="a">the index of the character</param>
        protected virtual bool IsWordCharacter(int a)
        {
            if (useUnicodeWordRules)
            {
                if (Char.IsLetterOrDigit(Text[a]) || (Text[a] == '+' && !IsBreakingChar('+')) || (Text[a] == '#' && !IsBreakingChar('#')) || IsInWordAt(a) || (a <= Text.Length - 4 && Text[a] == '.' && Text[a + 1] == 'N' && Text[a + 2] == 'E' && Text[a + 3] == 'T') || (!Char.IsWhiteSpace(Text[a]) && !char.IsSymbol(Text[a]) && ((CharUnicodeInfo.GetUnicodeCategory(Text[a]) == UnicodeCategory.NonSpacingMark) || (CharUnicodeInfo.GetUnicodeCategory(Text[a]) == UnicodeCategory.SpacingCombiningMark))))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (Char.IsLetterOrDigit(Text[a]) || (apostropheMode == ApostropheModeOff && Text[a] == '\'' && (a + 1 != Text.Length) && Char.IsLetterOrDigit(Text[a + 1]) && (a > 0) && Char.IsLetterOrDigit(Text[a - 1])) || (!breakOnHyphen && Text[a] == '-' && (a + 1 != Text.Length) && Char.IsLetterOrDigit(Text[a + 1]) && (a > 0) && Char.IsLetterOrDigit(Text[a - 1])))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
