/*
 * When a CommaTextParser is constructed, after the TxtDocumentParser base constructor has run, the
 * first comma in yI8rbQ8v7w.McevPxamSw is moved to the end of yI8rbQ8v7w.x10vgJH5vt, and if there
 * is no comma neither array changes.
 */
using System;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Documents;

namespace TextParsing
{
    class CommaTextParser : TxtDocumentParser
    {
        public CommaTextParser(Configuration configuration) : base(configuration)
        {
            int commaIndex = Array.IndexOf<char>(yI8rbQ8v7w.McevPxamSw, ',');
            if (commaIndex >= 0)
            {
                // The two loops copy the elements on either side of the comma into an array one
                // shorter, so {'a', ',', 'b'} with index 1 becomes {'a', 'b'}.
                char[] chars = new char[yI8rbQ8v7w.McevPxamSw.Length - 1];
                for (int i = 0; i < commaIndex; i++) chars[i] = yI8rbQ8v7w.McevPxamSw[i];
                for (int i = commaIndex + 1; i < yI8rbQ8v7w.McevPxamSw.Length; i++) chars[i - 1] = yI8rbQ8v7w.McevPxamSw[i];
                yI8rbQ8v7w.McevPxamSw = chars;
                chars = new char[yI8rbQ8v7w.x10vgJH5vt.Length + 1];
                Array.Copy(yI8rbQ8v7w.x10vgJH5vt, chars, yI8rbQ8v7w.x10vgJH5vt.Length);
                chars[chars.Length - 1] = ',';
                yI8rbQ8v7w.x10vgJH5vt = chars;
            }
        }
    }
}
