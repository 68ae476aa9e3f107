// Example of the RapidSpell library in use: a caller keeps the user dictionary by handling
// the AddWord/RemoveWord edits a user dictionary view raises, then prints it.
//   mono UserDictionaryExample.exe +word -word ...
using System;
using System.Collections;
using Zallavio.RapidSpell.Options;

namespace UserDictionaryExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ArrayList userDictionary = new ArrayList();
            UserDictionaryEditEventHandler addWord = (s, e) => userDictionary.Add(e.Word);
            UserDictionaryEditEventHandler removeWord = (s, e) => userDictionary.Remove(e.Word);
            foreach (string arg in args)
            {
                (arg[0] == '-' ? removeWord : addWord)(null, new UserDictionaryEditEventArgs(arg.Substring(1)));
            }
            Console.WriteLine(string.Join(" ", (string[])userDictionary.ToArray(typeof(string))));
        }
    }
}
