/*
 * Makes the comma a word-breaking character for this parser by rewriting both character arrays of
 * the inherited word-breaker rules, after the base constructor has set them up.
 */
using System;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Documents;

namespace App.DelimiterParsing
{
    /// <summary>
    /// Text parser that always treats a comma as a word separator.
    /// </summary>
    internal class CommaDelimitedTxtParser : TxtDocumentParser
    {
        public CommaDelimitedTxtParser(Configuration config)
            : base(config)
        {
            char[] nonBreaking = WordBreakerRules.NonBreakingChars;
            int commaIndex = Array.IndexOf(nonBreaking, ',');
            // If no comma is listed as non-breaking, neither array is changed, so the comma is not
            // added as breaking either.
            if (commaIndex < 0) return;

            char[] remaining = new char[nonBreaking.Length - 1];
            Array.Copy(nonBreaking, 0, remaining, 0, commaIndex);
            // Shifts the characters after the comma one slot left, so {'.', ',', '_'} becomes
            // {'.', '_'}.
            Array.Copy(nonBreaking, commaIndex + 1, remaining, commaIndex, nonBreaking.Length - commaIndex - 1);
            WordBreakerRules.NonBreakingChars = remaining;

            char[] breaking = new char[WordBreakerRules.BreakingChars.Length + 1];
            WordBreakerRules.BreakingChars.CopyTo(breaking, 0);
            breaking[breaking.Length - 1] = ',';
            WordBreakerRules.BreakingChars = breaking;
        }
    }
}
