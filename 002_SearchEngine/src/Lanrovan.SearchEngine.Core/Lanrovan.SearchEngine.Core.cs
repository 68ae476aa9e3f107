/*
 * Three value types hold fixed-size buffers and counters, and CodecState bundles one WindowState
 * and one TableState, both built through their int constructors.
 */
namespace Codec.Window
{
using System; using Codec.Window; using Codec.Tables; using Codec.Context;

    internal struct WindowState
    {
        public char[] Chars;
        public char Head;
        public char Marker;
        public int Position;
        /// <summary>
        /// The argument is ignored; only this constructor allocates Chars, since
        /// default(WindowState) leaves it null.
        /// </summary>
        public WindowState(int unused) {
            Chars = new char[256];
            Head = '\0';
            Marker = '\0';
            Position = 0;
        }
    }
}
namespace Codec.Tables
{
using System; using Codec.Window; using Codec.Tables; using Codec.Context;

    internal struct TableState
    {
        public uint[] Words;
      public char[]  Keys;
      public  char[] Symbols, Alphabet;
        public int     Count;
        /// <summary>
        /// Copying this struct copies the array references, so copies share array contents.
        /// </summary>
        public TableState(int unused) {
            Words = new uint[44];
            Keys = new char[16];  
            Symbols = new char[16];
           Alphabet = new char[16];
            Count = 0;
        }
    }
}
namespace Codec.Context
{
using System; using Codec.Window; using Codec.Tables; using Codec.Context;

    internal struct CodecState
    {
        public WindowState Window;
        public TableState Tables;
        /// <summary>
        /// Both nested constructors must run here or their arrays stay null.
        /// </summary>
        public CodecState(int unused) {
            Window = new WindowState(unused);
            Tables = new TableState(unused);
        }
    }
}
