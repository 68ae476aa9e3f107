/*
 * Provides static text checks used during indexing: a loose numeric test, a stop-word lookup
 * against the configuration, and removal of accent marks by Unicode decomposition.
 */
using System;
using System.Globalization;
using System.Text;
using Zallavio.SearchEngine;

#nullable disable
namespace Zallavio.SearchEngine.Index
{
  internal class Text
  {
    internal static bool IsNumber(string text)
    {
      // An empty string is never a number. An optional leading '-' is then followed by any mix of
      // digits and dots, so "1.2.3" and "-.5" pass.
      bool flag = text.Length > 0;
      int index = 0;
      if (flag && text[index] == '-')
        ++index;
      for (; flag && index < text.Length; ++index)
        flag &= char.IsDigit(text[index]) || text[index] == '.';
      // A single character must be a digit, so "-" and "." alone are rejected.
      if (flag && text.Length == 1)
        flag = char.IsDigit(text[0]);
      return flag;
    }

    internal static bool IsInStopList(string word, Configuration configuration)
    {
      // BinarySearch only works if StopWords is sorted and holds lowercase entries, because the
      // word is lowercased before the lookup.
      return configuration.StopWords.BinarySearch(word.ToLower()) >= 0;
    }

    internal static string RemoveDiacritics(string text)
    {
      string strB = "";
      try
      {
        // FormD splits a letter such as "é" into "e" plus a combining mark. The loop drops the
        // marks, and FormC recomposes what remains, giving "e".
        string str = text.Normalize(NormalizationForm.FormD);
        int length = str.Length;
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < length; ++index)
        {
          switch (CharUnicodeInfo.GetUnicodeCategory(str[index]))
          {
            case UnicodeCategory.NonSpacingMark:
            case UnicodeCategory.SpacingCombiningMark:
            case UnicodeCategory.EnclosingMark:
              continue;
            default:
              stringBuilder.Append(str[index]);
              continue;
          }
        }
        strB = stringBuilder.ToString().Normalize(NormalizationForm.FormC);
      }
      catch (Exception)
      {
        // If normalization throws, strB is still empty, so the original text is returned
        // unchanged.
        if (strB.Length == 0)
          return text;
      }
      return strB;
    }
  }
}
